namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    /// <summary>Trigger events of one type from one vertex to the current one.</summary>
    [Feature(Feature.HandleDeviceDisconnection)]
    [Feature(Feature.ProvidePassthroughBetweenClientAndDevice)]
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    public class EventTrigger : Trigger
    {
        /// <summary>The trigger event ID to check for when the transition vertex fires.</summary>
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

        /// <summary>Initializes a new instance of the <see cref="EventTrigger"/> class.</summary>
        /// <param name="eventID">The ID to check for before the state machine engine executes an action.</param>
        /// <param name="eventData">The data passed to the trigger's action function.</param>
        public EventTrigger(int eventID, object eventData) : base(eventData)
        {
            this.eventID = eventID;
        }

        /// <summary>Initializes a new instance of the <see cref="EventTrigger"/> class.</summary>
        /// <param name="eventID">The ID to check for before the state machine engine executes an action.</param>
        public EventTrigger(int eventID) : base(null)
        {
            // Null event data means the actions receive no payload.
            this.eventID = eventID;
        }
    }
}
