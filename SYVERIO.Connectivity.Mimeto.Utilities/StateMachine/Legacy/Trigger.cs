namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    /// <summary>Trigger events from one vertex to the current one.</summary>
    public class Trigger
    {
        /// <summary>The trigger action to perform when the transition vertex fires.</summary>
        private object eventData;

        /// <summary>
        /// Gets the event data passed to the trigger's action function.
        /// </summary>
        public object EventData
        {
            get
            {
                return eventData;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="Trigger"/> class.</summary>
        /// <param name="eventData">The data passed to the trigger's action function.</param>
        public Trigger(object eventData)
        {
            // The event data may be null, for example when it comes from the single-argument
            // EventTrigger or AfterTrigger constructors.
            this.eventData = eventData;
        }
    }
}
