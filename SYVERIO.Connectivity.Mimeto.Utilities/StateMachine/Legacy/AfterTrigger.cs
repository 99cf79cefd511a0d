namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System;
    using System.Timers;

    /// <summary>
    /// A trigger that is intended to be fired by a timer.
    /// </summary>
    [Ignore]
    public class AfterTrigger : Trigger
    {
        /// <summary>
        /// The timer that triggered the transition.
        /// </summary>
        private System.Timers.Timer sourceTimer;

        /// <summary>
        /// Gets the source timer that generated the trigger event.
        /// </summary>
        public System.Timers.Timer SourceTimer
        {
            get { return this.sourceTimer; }
        }

        /// <summary>Initializes a new instance of the <see cref="AfterTrigger"/> class.</summary>
        /// <param name="sourceTimer">The source timer that generated the event to be triggered by.</param>
        public AfterTrigger(System.Timers.Timer sourceTimer) 
            : this(sourceTimer, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="AfterTrigger"/> class.</summary>
        /// <param name="sourceTimer">The source timer that generated the event to be triggered by.</param>
        /// <param name="eventData">The data to be provided to the trigger's actions.</param>
        public AfterTrigger(System.Timers.Timer sourceTimer, object eventData) : base(eventData)
        {
            // Unlike the base data, a timer is required, since it is what identifies which
            // AfterTransition fired.
            if (sourceTimer == null)
            {
                throw new ArgumentNullException("sourceTimer");
            }

            this.sourceTimer = sourceTimer;
        }
    }
}
