/*
 * Legacy choice pseudostate: it needs a parent state, takes transitions whose guard and action may
 * be null, and Validate demands at least one transition with exactly one unguarded, which gives
 * Vertex.FindTransition a single fallback when no guard passes.
 */
namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System;

    /// <summary>
    /// A pseudostate that guides transitions.
    /// </summary>
    [Ignore]
    public class Choice : Vertex
    {
        /// <summary>Initializes a new instance of the <see cref="Choice"/> class.</summary>
        /// <param name="vertexName">The name of the choice vertex.</param>
        /// <param name="parentState">The parent state.</param>
        public Choice(string vertexName, State parentState) : base(vertexName, parentState)
        {
            // The base constructor runs first, so a null or empty name is reported before a
            // missing parent.
            if (parentState == null) throw new ArgumentNullException("parentState");
        }

        public override void AddTransition(GuardFunction guard, ActionFunction action, Vertex nextVertex)
        {
            if (nextVertex == null)
            {
                throw new ArgumentNullException("nextVertex");
            }

            transitionList.Add(new Transition(guard, action, nextVertex));
        }

        public override void Validate()
        {
            if (transitionList.Count < 1)
            {
                throw new StateMachineException("Choice Vertex " + VertexName + " MUST have at least 1 transition");
            }

            int unconditionalTransitionsFound = 0;

            foreach (var transition in transitionList)
            {
                if (transition.GuardFunction == null)
                {
                    ++unconditionalTransitionsFound;
                }
            }

            // FindTransition takes the first passing guard, else the last unguarded transition;
            // guards {g1, null, null} count 2 and {g1, g2} count 0, and both throw here.
            if (unconditionalTransitionsFound != 1)
            {
                throw new StateMachineException("Choice Vertex " + VertexName + " MUST have 1 unguarded transition");
            }
        }
    }
}
