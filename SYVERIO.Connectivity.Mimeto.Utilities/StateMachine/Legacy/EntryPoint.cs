/*
 * Defines a vertex that lets a transition enter a composite state directly. The constructor
 * requires a containing state. AddTransition stores a transition only after rejecting targets that
 * are null, the entry point itself, the containing state, or any whose least common ancestor with
 * the entry point is not its parent. Validate runs separately over the stored list.
 */
namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System;

    /// <summary>
    /// A vertex to allow transitions to direct entry to an orthogonal region ('sub-state').
    /// </summary>
    [Ignore]
    public class EntryPoint : Vertex
    {
        public EntryPoint(string vertexName, State parentState) : base(vertexName, parentState)
        {
            // The null check guarantees a parent, which AddTransition later compares with the
            // common ancestor.
            if (parentState == null) throw new ArgumentNullException("parentState");
        }

        #region Overrides of VertexState

        public override void AddTransition(GuardFunction guard, ActionFunction action, Vertex nextVertex)
        {
            if (nextVertex == null)
            {
                throw new ArgumentNullException("nextVertex");
            }

            if (ReferenceEquals(nextVertex, this))
            {
                throw new ArgumentException("Destination of an Entry Point's transition CANNOT be itself", "nextVertex");
            }

            // A null ancestor means the two vertices share no containing state.
            State commonAncestor = StateMachineEngine.GetLeastCommonAncestor(this, nextVertex);

            if (commonAncestor == null)
            {
                throw new StateMachineException("Common Ancestor Not Found");
            }
            
            if (nextVertex is State && ReferenceEquals(commonAncestor, nextVertex))
            {
                throw new ArgumentException("Transition from an Entry Point CANNOT be to the containing composite state", "nextVertex");
            }
            
            // The containing state must be the common ancestor, which keeps the target inside it.
            if (!ReferenceEquals(ParentVertex, commonAncestor))
            {
                throw new ArgumentException("Transition from an Entry Point MUST be to a vertex IN the containing composite state", "nextVertex");
            }
            
            // Only transitions that passed every check reach the list that Validate inspects.
            transitionList.Add(new Transition(guard, action, nextVertex));
        }

        public override void Validate()
        {
            // The rule is the same as for Choice and ExitPoint: at least one transition, of which
            // exactly one is unguarded.
            if (transitionList.Count < 1) 
            {
                throw new StateMachineException("Entry Point " + VertexName + " MUST have at least 1 transition");
            }

            // Each null guard counts as an unguarded transition.
            var unconditionalTransitionsFound = 0;

            foreach (var transition in transitionList)
            {
                if (transition.GuardFunction == null)
                {
                    ++unconditionalTransitionsFound;
                }                
            }
            
            // For example, two guarded transitions plus one unguarded pass, while two unguarded,
            // or all guarded, throw.
            if (unconditionalTransitionsFound != 1)
            {
                throw new StateMachineException("EntryPoint " + VertexName + " MUST have 1 unguarded transition");
            }
        }

        #endregion
    }
}
