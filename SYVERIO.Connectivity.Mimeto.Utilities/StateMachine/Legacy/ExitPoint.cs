/*
 * Legacy exit point pseudostate that leads out of its parent composite state: AddTransition admits
 * only destinations outside that parent, and Validate applies the same one-unguarded-transition
 * rule as the legacy choice.
 */
namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System;

    /// <summary>
    /// A vertex to exit a composite state along a transition.
    /// </summary>
    [Ignore]
    public class ExitPoint : Vertex
    {
        ///<summary>
        /// Creates an Exit Point.
        ///</summary>
        /// <param name="vertexName">Name of Exit Point</param>
        /// <param name="parentState">Composite State which contains Exit Point</param>
        public ExitPoint(string vertexName, State parentState) : base(vertexName, parentState)
        {
            // Checked after the base constructor, so name errors surface first.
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
                throw new ArgumentException("Destination of an Exit Point's transition CANNOT be itself", "nextVertex");
            }

            // The self check above comes first, so the ancestor lookup is never asked to pair the
            // exit point with itself.
            State commonAncestor = StateMachineEngine.GetLeastCommonAncestor(this, nextVertex);
            
            if (commonAncestor == null)
            {
                throw new StateMachineException("Common Ancestor Not Found");
            }
            
            // A least common ancestor equal to the parent means the destination lies inside the
            // composite state this exit point leaves, which would keep the transition from
            // exiting.
            if (ReferenceEquals(ParentVertex, commonAncestor))
            {
                throw new ArgumentException("Transition from an Exit Point CANNOT be to a vertex IN the containing composite state", "nextVertex");
            }

            transitionList.Add(new Transition(guard, action, nextVertex));
        }

        public override void Validate()
        {
            if (transitionList.Count < 1)
            {
                throw new StateMachineException("ExitPoint " + VertexName + " MUST have at least 1 transition");
            }
            var unconditionalTransitionsFound = 0;
            foreach (var transition in transitionList)
            {
                if (transition.GuardFunction == null)
                {
                    ++unconditionalTransitionsFound;
                }
            }
            // As with the choice vertex, FindTransition falls back on the last unguarded
            // transition, so exactly one keeps that default unique; an empty list already failed
            // above.
            if (unconditionalTransitionsFound != 1)
            {
                throw new StateMachineException("ExitPoint " + VertexName + " MUST have 1 unguarded transition");
            }
        }
        #endregion
    }
}
