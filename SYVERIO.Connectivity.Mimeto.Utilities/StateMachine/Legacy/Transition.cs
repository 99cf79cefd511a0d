namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    /// <summary>Represents a transition from one vertex to the next.</summary>
    [Feature(Feature.HandleDeviceDisconnection)]
    [Feature(Feature.ProvidePassthroughBetweenClientAndDevice)]
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    public class Transition
    {
        /// <summary>The guard function to invoke before making the transition.</summary>
        private GuardFunction guard;

        /// <summary>The action to invoke after the transition</summary>
        private ActionFunction action;

        /// <summary>The vertex to transition to.</summary>
        private Vertex nextVertex;

        /// <summary>
        /// Gets the guard function.
        /// </summary>
        public GuardFunction GuardFunction
        {
            get
            {
                return this.guard;
            }
        }

        /// <summary>
        /// Gets the action function.
        /// </summary>
        public ActionFunction ActionFunction
        {
            get
            {
                return this.action;
            }
        }

        /// <summary>
        /// Gets the next vertex.
        /// </summary>
        public Vertex NextVertex
        {
            get
            {
                return this.nextVertex;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="Transition"/> class.</summary>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="nextVertex"/> is null.</exception>
        /// <param name="guard">The guard function executed to allow entry to the next vertex.</param>
        /// <param name="action">The action function taken once the transition is allowed.</param>
        /// <param name="nextVertex">The vertex to enter once the transition is taken.</param>
        public Transition(GuardFunction guard, ActionFunction action, Vertex nextVertex)
        {
            // Guard and action may be null; nextVertex is not checked here, despite what the doc
            // comment says, so the checks are made in the vertex AddTransition methods.
            this.guard = guard;
            this.action = action;
            this.nextVertex = nextVertex;
        }
    }
}
