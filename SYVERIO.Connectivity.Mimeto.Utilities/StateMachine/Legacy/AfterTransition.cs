namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System.Timers;

    /// <summary>
    /// This transition has no guard, so FindTransition treats it as unguarded; it is taken only
    /// when its timer fires.
    /// </summary>
    [Ignore]
    public class AfterTransition : Transition
    {
        private System.Timers.Timer transitionTimer;

        /// <summary>Gets or sets the system timer.</summary>
        /// <value>The system timer.</value>
        public System.Timers.Timer TransitionTimer
        {
            get
            {
                return this.transitionTimer;
            }

            set
            {
                this.transitionTimer = value;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="AfterTransition"/> class.</summary>
        /// <param name="timerHandle">The callback function.</param>
        /// <param name="action">The action function taken once the transition is allowed.</param>
        /// <param name="nextVertex">The vertex to enter once the transition is taken.</param>
        public AfterTransition(System.Timers.Timer timerHandle, ActionFunction action, Vertex nextVertex) : base(null, action, nextVertex)
        {
            // The timer is only stored, not started or stopped here; the owner controls its
            // lifetime.
            this.transitionTimer = timerHandle;
        }
    }
}
