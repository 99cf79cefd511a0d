namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using SYVERIO.Connectivity.Mimeto.Utilities.Logging;
    using SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy;

    /// <summary>
    /// A StateMachine is composed of a set of states, starting with an initial state and proceeding
    /// to make transitions between states based on events delivered to the state machine.
    /// </summary>
    /// <typeparam name="TEvent">Enumeration type describing the events that will trigger transitions</typeparam>
    /// <remarks>
    /// <para>
    /// Subclasses of this state machine need only be concerned about the events, states and
    /// transitions that will occur in the execution of the state machine. It is necessary to create
    /// a state machine class for each internal state machine used by an application. This promotes
    /// clarity and avoids state and event clutter.
    /// </para>
    /// </remarks>
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
    public class StateMachine<TEvent> : State<TEvent>, IDisposable
    {
        #region Fields
        private readonly object _eventLock = new object();

        /// <summary>
        /// The queue of events pending processing.
        /// </summary>
        private readonly Queue<EventTrigger> _pendingEvents = new Queue<EventTrigger>();
        private volatile bool _disposed;

        /// <summary>
        /// Toggle to determine if events are being processed in the Trigger method.
        /// </summary>
        private readonly Toggle _handlingEvents = new Toggle();
        public event EventHandler<StateMachineStoppedEventArgs> MachineStopped;
        #endregion

        #region Properties

        public string CurrentState { get { return _sm.GetCurrentStateName(); } }
        /// <summary>
        /// Reflects the trigger the engine handled most recently, which may be null data for events
        /// sent without a payload.
        /// </summary>
        public object CurrentEventData { get { return _sm.CurrentTrigger.EventData; } }
        public bool Disposed { get { return _disposed; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StateMachine&lt;TEvent&gt;"/> class.
        /// </summary>
        public StateMachine(string machineName) : base(machineName, string.Empty, null, null, new StateMachineEngine())
        {
            // Events are carried to the engine as int through a boxing cast, so only enum type
            // arguments are accepted; the check runs once per construction and throws before the
            // machine can be used.
            if (typeof(TEvent).BaseType != typeof(Enum))
            {
                throw new StateMachineException("Generic type parameter is not an enum type!");
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Performs a validation of the configured state machine.
        /// </summary>
        public void Validate()
        {
            _sm.ValidateStructure();
        }

        public void TriggerEvent(TEvent eventId)
        {
            TriggerEvent(eventId, null);
        }


        public void TriggerEvent(TEvent eventId, object data)
        {
            var newTrigger = new EventTrigger((int) (object) eventId, data);
            Trigger(newTrigger);
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Trigger an event to advance the state machine.
        /// </summary>
        /// <param name="newTrigger">Event trigger</param>
        private void Trigger(EventTrigger newTrigger)
        {
            // After disposal new events are dropped silently; an in-progress drain still finishes
            // its queue.
            if (_disposed)
            {
                return;
            }
            bool lockTaken = false;
            try
            {
                // All enqueue and drain work happens under this one lock, so events from different
                // threads are handled strictly one at a time in arrival order.
                Monitor.Enter(_eventLock, ref lockTaken);
                // queue the event
                _pendingEvents.Enqueue(newTrigger);

                // if the state machine is handling events currently the newly queued event
                // will be picked up by the currently executing handler, otherwise
                // initiate the event handler
                if (_handlingEvents.IsSet)
                {
                    return;
                }

                // The toggle is cleared by the using block even if a handler throws, so a failed
                // event never leaves the machine stuck as busy; the remaining queued events stay
                // queued.
                using (_handlingEvents.Set())
                {
                    // mark the state machine as handling events so no further events are promptly executed
                    // handle first pending event until no more pending events
                    while (_pendingEvents.Count > 0)
                    {
                        // get eventId
                        var eventTrigger = _pendingEvents.Dequeue();
                        _sm.HandleTrigger(eventTrigger);
                    }
                }
                // Raised only after the queue is empty and still inside the lock, so subscribers
                // see the settled state; a subscriber that triggers an event starts a new drain on
                // the same thread.
                OnMachineStopped();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_eventLock);
                }
            }
        }
        #endregion

        private void OnMachineStopped()
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation.
            EventHandler<StateMachineStoppedEventArgs> machineStopped = MachineStopped;
            if (machineStopped != null)
            {
                machineStopped(this, new StateMachineStoppedEventArgs(CurrentState));
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Only stops further triggers; no resources are released and subscribers stay
            // attached.
            _disposed = true;
        }

        #endregion

        #region Helper classes
        /// <summary>
        /// Allows a state machine to process events without overlapping with other events being processed.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This class acts as a semaphore for the generation of state machine events that are handled
        /// in the Trigger method.  Each instantiation of this class represents a continuation of events
        /// relative to the particular state machine.
        /// </para>
        /// </remarks>
        [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
        [FeatureAttribute(Feature.HandleDeviceDisconnection)]
        [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
        private sealed class Toggle
        {
            /// <summary>
            /// Returns <c>true</c> if this event handler is currently being set.
            /// </summary>
            public bool IsSet { get; private set; }

            /// <summary>
            /// Returns a disposable object, that when disposed toggles the setting removed from the associated
            /// dispatcher.
            /// </summary>
            /// <returns></returns>
            public IDisposable Set()
            {
                return new Helper(this);
            }

            #region Helper classes

            /// <summary>
            /// A helper class to toggle the setting of a <see cref="Toggle"/>.
            /// </summary>
            [FeatureAttribute(Feature.HandleDeviceDisconnection)]
            [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
            [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
            private sealed class Helper : IDisposable
            {
                #region Constructors
                /// <summary>
                /// Initializes a new instance of the Toggle.Helper class.
                /// </summary>
                public Helper(Toggle toggle)
                {
                    _toggle = toggle;
                    _toggle.IsSet = true;
                }
                #endregion

                #region IDisposable Members

                /// <summary>
                /// Clears the setting of the associated toggle.
                /// </summary>
                public void Dispose()
                {
                    _toggle.IsSet = false;
                }
                #endregion

                #region Fields
                private readonly Toggle _toggle;
                #endregion
            }
            #endregion
        }
        #endregion
    }

    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    public class StateMachineStoppedEventArgs : EventArgs
    {
        public string CurrentState { get { return currentState; } }

        private string currentState;

        public StateMachineStoppedEventArgs(string currentState)
        {
            this.currentState = currentState;
        }
    }
}
