#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    #region State

    #region State Class
    ///
    /// The internal representation of a state in the state machine. Super states are
    /// to have their IsComposite parameter set to true.
    ///
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Classes using an instance of this class are responsible for proper disposal")]
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]     
    public class State : Vertex
    {
        #region protected members
        protected State _initialState;
        protected ActionFunction _entryAction;
        protected ActionFunction _exitAction;
        protected bool _isComposite;
        /// <summary>
        /// A new Timer is created on each entry and disposed on exit, so this holds only the timer
        /// of the current visit.
        /// </summary>
        protected Timer _stateTimerRef;
        protected double _stateTimerInterval;
        protected EventHandler<ElapsedEventArgs> _timeoutHandler;
        protected AfterTransition _afterTransitionRef;
        #endregion

        #region public properties
        ///
        /// The composite state property.
        ///
        public bool IsComposite
        {
            get { return _isComposite; }
            set { _isComposite = value; }
        }
        ///
        /// The initial state property - If "IsComposite" = "true", then this would
        /// hold the sub-state that is the initial state of the composite state.
        ///
        public State InitialState
        {
            get { return _initialState; }
        }
        ///
        /// Contains the exit action for the state.
        ///
        public ActionFunction ExitAction
        {
            get { return _exitAction; }
        }
        ///
        /// Contains the entry action for the state.
        ///
        public ActionFunction EntryAction
        {
            get { return _entryAction; }
        }
        #endregion

        #region public methods (constructor,destructor and methods)
        ///
        /// The constructor - Creates an instance of this class, stores the entry and
        /// exit actions and marks the parent state (if any) as composite.
        ///
        public State(
            string stateName,        //the name of the state
            ActionFunction entryAction,   //the state's entry action
            ActionFunction exitAction,    //the state's exit action
            State parentState):base(stateName, parentState)
        {
            _entryAction = entryAction;
            _exitAction = exitAction;
            if (parentState != null)
            {
                // Adding any child turns the parent composite, so it then needs an initial state
                // to pass Validate and can no longer be a start state.
                parentState.IsComposite = true;
            }
        }
        /// <summary>
        /// Destructor for State
        /// </summary>
        ~State()
        {
            // The finalizer runs on the finalizer thread and disposes the timer as a last resort;
            // timers are normally released on exit or reset.
            ReleaseTimers();
        }
        ///
        /// Defines a composite state's initial state.
        ///
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not using property because of rule checking/exception throwing")]
        public void SetInitialState(State initialState)
        {
            if (initialState == null)
            {
                throw new ArgumentNullException("initialState");
            }
            if (IsComposite == false)
            {
                throw new StateMachineException(
                    "This State \"" + VertexName + "\" Is Not A Composite State");
            }
            if (initialState.ParentVertex != this)
            {
                throw new ArgumentException("Initial State Not Immediate Descendant of This State", "initialState");
            }
            _initialState = initialState;
        }
        ///
        /// Assign an internal transition
        ///
        public void AddInternalTransition(
            int eventID,
            GuardFunction guard,
            ActionFunction action)
        {
            // A null destination marks this as internal; the engine then runs only the action and
            // keeps the current state.
            transitionList.Add(
                new EventTransition(eventID, guard, action, null));
        }
        ///
        /// A state may only have Event or After Transitions assigned through this method.
        ///
        public override void AddTransition(
            GuardFunction guard, ActionFunction action, Vertex nextVertex)
        {
            throw new InvalidOperationException(
                        "States can be assigned only Event or After Transitions");
        }
        ///
        /// A state may only have Event or After Transitions assigned through this method.
        ///
        public void AddEventTransition(
            int eventID,
            GuardFunction guard,
            ActionFunction action,
            Vertex nextVertex)
        {
            if (nextVertex == null)
            {
                throw new ArgumentNullException("nextVertex");
            }
            transitionList.Add(new EventTransition(eventID, guard, action, nextVertex));
        }
        ///
        /// A state may only have one AfterTransition assigned.  This method
        /// ties a timer with a state so that exit/entry functions can properly
        /// handle the creation and destruction of the timers.
        ///
        public void AddAfterTransition(
            double interval,
            EventHandler<ElapsedEventArgs> timeoutHandler,
            ActionFunction action,
            Vertex nextVertex)
        {
            // A set timeout handler marks an existing after transition, so a second one is refused
            // before its arguments are checked.
            if (_timeoutHandler != null)
            {
                throw new InvalidOperationException(
                    "A State may have only one AfterTransition assigned");
            }
            if (nextVertex == null)
            {
                throw new ArgumentNullException("nextVertex");
            }
            if (timeoutHandler == null)
            {
                throw new ArgumentNullException("timeoutHandler",
                    "After Transitions MUST have an AfterEventHandler specified");
            }
            if (interval <= 0.0)
            {
                throw new ArgumentOutOfRangeException("interval",
                    "The timer interval MUST be greater than 0.");
            }
            // The after transition has no guard; it is matched by the identity of its timer
            // instead.
            AfterTransition transitionRef =
                new AfterTransition(null, action, nextVertex);
            transitionList.Add(transitionRef);
            _stateTimerInterval = interval;
            _timeoutHandler = timeoutHandler;
            _afterTransitionRef = transitionRef;
        }
        ///
        /// Verification method which ensures that object structure of the state machine
        /// is valid - call after the completion of building the state machine.
        ///
        public override void Validate()
        {
            if (_isComposite && _initialState == null)
            {
                throw new StateMachineException("Composite State " + VertexName +
                    " Does Not Have Initial State Assigned");
            }
        }
        ///
        /// This method for a specific "Trigger" searches for the first "Transition" that
        /// can handle this trigger. If the trigger can be found the transtion is returned.
        ///
        public Transition FindTransition(Trigger trigger)
        {
            if (trigger == null)
            {
                throw new ArgumentNullException("trigger");
            }
            Transition returnTransition = null;
            if (trigger is EventTrigger)
            {
                returnTransition = FindEventTransition((EventTrigger)trigger);
            }
            else if (trigger is AfterTrigger)
            {
                returnTransition = FindAfterTransition((AfterTrigger)trigger);
            }
            else
            {
                throw new ArgumentException("Trigger was not an After or Event Trigger", "trigger");
            }
            return returnTransition;
        }
        ///
        /// This method for a specific "EventTriger" searches for the first "EventTransition" that
        /// can handle this event trigger. If the trigger can be found the transtion is returned.
        ///
        protected Transition FindEventTransition(EventTrigger trigger)
        {
            Transition returnTransition = null;
            foreach (Transition transition in transitionList)
            {
                if (transition.GetType() == typeof(EventTransition) &&
                    ((EventTransition)transition).EventID == trigger.EventID)
                {
                    // An unguarded match is remembered but the search goes on, so a later guard
                    // that passes wins; if none pass, the last unguarded match is used.
                    if (transition.GuardFunction == null)
                    {
                        returnTransition = transition;
                    }
                    else if (transition.GuardFunction())
                    {
                        returnTransition = transition;
                        break;
                    }
                }
            }
            return returnTransition;
        }
        ///
        /// This method for a specific "AfterTrigger" searches for the first "AfterTransition" that
        /// can handle the trigger. If the trigger can be found the transtion is returned.
        ///
        protected Transition FindAfterTransition(AfterTrigger trigger)
        {
            Transition returnTransition = null;
            foreach (Transition transition in transitionList)
            {
                if (transition.GetType() == typeof(AfterTransition) &&
                    ((AfterTransition)transition).TransitionTimer == trigger.SourceTimer)
                {
                    returnTransition = transition;
                    break;
                }
            }
            return returnTransition;
        }
        ///
        /// This method starts a state's internal interval timer if it has been configured
        ///
        public void StartStateTimer()
        {
            if (_timeoutHandler != null)
            {
                _stateTimerRef = new Timer(_stateTimerInterval);
                // One-shot: the timer fires once per entry into the state.
                _stateTimerRef.AutoReset = false;
                // The user handler gets the Elapsed event on a thread-pool thread and is expected
                // to raise the after trigger carrying this timer.
                _stateTimerRef.Elapsed += new ElapsedEventHandler(_timeoutHandler);
                _afterTransitionRef.TransitionTimer = _stateTimerRef;
                _stateTimerRef.Start();
            }
        }
        ///
        /// This method stops a state's internal interval timer if it has been configured
        ///
        public void StopStateTimer()
        {
            if (_stateTimerRef != null)
            {
                _stateTimerRef.Stop();
                ReleaseTimers();
                // Clearing the reference makes late elapsed events from the old timer match no
                // transition.
                _afterTransitionRef.TransitionTimer = null;
            }
        }

        /// <summary>
        /// releases all timers.
        /// </summary>
        private void ReleaseTimers()
        {
            if (_stateTimerRef != null)
            {
                _stateTimerRef.Dispose();
                _stateTimerRef = null;
            }
        }
        #endregion
    }
    #endregion

    #endregion
}
