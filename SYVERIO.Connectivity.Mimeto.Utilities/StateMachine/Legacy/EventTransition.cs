namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    /// <summary>Represents a transition from one vertex to the next guarded by an event.</summary>
    [Feature(Feature.HandleDeviceDisconnection)]
    [Feature(Feature.ProvidePassthroughBetweenClientAndDevice)]
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    public class EventTransition : Transition
    {
        /// <summary>The ID an event must match for the transition to be used.</summary>
        private int eventID;

        /// <summary>
        /// Gets the event ID.
        /// </summary>
        public int EventID
        {
            get
            {
                return this.eventID;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="EventTransition"/> class.</summary>
        /// <param name="eventID">The ID of the kind of event which can trigger the transition.</param>
        /// <param name="guard">The rule for determining if the transition allowed.</param>
        /// <param name="action">The action function taken once the transition is allowed.</param>
        /// <param name="nextVertex">The vertex to enter once the transition is taken.</param>
        public EventTransition(int eventID, GuardFunction guard, ActionFunction action, Vertex nextVertex)
            : base(guard, action, nextVertex)
        {
            // The ID is a plain int with no range check; it must equal EventTrigger.EventID for
            // this transition to match.
            this.eventID = eventID;
        }
    }
}
