#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    #region StateMachineEngine Class
    ///
    /// The StateMachineEngine class is the main class in the framework. This provides
    /// all the features and actions that need to be supported for transitioning from
    /// one state to another. This applies the concept of hierarchical state machines
    /// developed by David Harel. Custom Actions and Guards can also be executed during
    /// transition from one state to another. Guards are specified during the specification
    /// of the different states and bind your functions using delegates that are executed
    /// when appropriate.
    ///
    #endregion
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]    
    public class StateMachineEngine
    {
        #region private / protected members
        protected State _currentState;
        protected bool _isRunning;
        protected bool _fatalException;
        protected List<Vertex> _vertexList;
        /// <summary>
        /// The top state sits at index 0 of _vertexList and is skipped by name lookup and
        /// validation, so this name can never be found or reused through the public API.
        /// </summary>
        private const string TopStateName = "Top State";
        protected Trigger _currentTrigger;
        private State _startState;
        #endregion

        #region Public Properties
        /// <summary>
        /// The trigger that was handled by the state machine
        /// </summary>
        public Trigger CurrentTrigger
        {
            get
            {
                return _currentTrigger;
            }
        }
        #endregion
        #region public methods
        /// <summary>
        /// Creates an instance of the StateMachine class
        /// </summary>
        public StateMachineEngine()
        {
            // The top state has no parent, which lets ancestor walks end at null; every state
            // added with an empty parent name hangs under it.
            _isRunning = false;
            _vertexList = new List<Vertex>();
            // Add the top-most state.
            _vertexList.Add(
                new State(TopStateName, null, null, null));
        }

        ///
        /// This methods gets the name of the current state. For CompositeStates this method,
        /// gets the deepest simple sub-state that is in the hierarchy.
        ///
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not using property because of rule checking/exception throwing")]
        public string GetCurrentStateName()
        {
            if (_currentState == null)
            {
                throw new InvalidOperationException("The current state has not been set");
            }
            return _currentState.VertexName;
        }

        ///
        /// To start the state machine, the start state needs to be specified. This method
        /// specifies that state as the start state. The start state HAS to be
        /// simple state. Starting state machine in a composite state can cause undefined
        /// behaviour.
        ///
        /// <param name="stateName">
        /// name of the start state for the statemachine.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not using property because of rule checking/exception throwing")]
        public void SetStartState(string stateName)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot set start state when state machine is running");
            }
            State state = null;
            try
            {
                // A matching vertex that is not a State, such as a choice, fails the cast and is
                // reported as not being in the machine.
                state = (State)FindVertexByName(stateName);
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException("State Not In State Machine", "stateName");
            }
            if (state == null)
            {
                throw new ArgumentException("State Not In State Machine", "stateName");
            }
            if (state.IsComposite)
            {
                throw new ArgumentException("Start State is Not a Simple State", "stateName");
            }
            // The start state is kept apart from the current state so Reset can go back to it
            // after triggers have moved the machine.
            _startState = state;
            _currentState = state;
        }

        ///
        /// This specifies the initial state for a composite state. The initial state HAS
        /// to be a immediate sub-state of the composite state as specified in the first
        /// parameter.
        ///
        public void SetInitialState(
            string stateName,
            string initialState)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot set start state when state machine is running");
            }
            Vertex vertex = FindVertexByName(stateName);
            if (vertex == null)
            {
                throw new ArgumentException("State Not In State Machine", "stateName");
            }
            if (!(vertex is State))
            {
                throw new ArgumentException("Vertex specified is not a state", "stateName");
            }
            State state = (State)vertex;
            vertex = FindVertexByName(initialState);
            if (vertex == null)
            {
                throw new ArgumentException("State Not In State Machine", "initialState");
            }
            if (!(vertex is State))
            {
                throw new ArgumentException("Initial State is not a state", "initialState");
            }
            state.SetInitialState((State)vertex);
        }

        /// <summary>
        /// Used to reset the current state of the state machine. This will not reset the 
        /// startstate.
        /// </summary>
        public void Reset()
        {
            if (_startState == null)
            {
                throw new InvalidOperationException("No start state specified for the state machine");
            }

            //stop all state timers
            foreach (Vertex vertex in _vertexList)
            {
                // Exact type match: only plain State instances are visited, so every running timer
                // is stopped before the machine jumps back to the start state.
                if (vertex.GetType() == typeof(State))
                {
                    ((State)vertex).StopStateTimer();
                }
            }
            // No entry or exit actions run on reset, and the start state's own timer is not
            // restarted.
            _currentState = _startState;
        }

        ///
        /// This method enabled the user of this library to add new states to the state
        /// machine. This takes in the state name, entry action for the state and the
        /// exit action for the state as parameters.
        ///
        /// If the states being added are composite states, the parent state has to specified.
        /// For all other states, the parent state can be null or String.Empty. Entry actions
        /// and exit actions are delegate of type "ActionFunction" and these gets executed
        /// when state changes to these states or when the state machine exits these states
        /// at run time.
        ///
        /// <param name="stateName">
        /// name of the state being added
        /// </param>
        /// <param name="parentState">
        /// name of the parent state of this state
        /// </param>
        public void AddState(
            string stateName,
            ActionFunction entryAction,
            ActionFunction exitAction,
            string parentState)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add state when state machine is running");
            }
            ValidateVertexParameters(stateName);
            // LocateParentState throws on a null parent, so a top-level state must be given an
            // empty string, not null.
            State parentStateRef = LocateParentState(parentState);
            _vertexList.Add(new State(stateName, entryAction,
                                      exitAction, parentStateRef));
        }

        public void AddChoice(
            string choiceName,
            string parentState)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add choice when state machine is running");
            }
            ValidateVertexParameters(choiceName);
            State parentStateRef = LocateParentState(parentState);
            // A parent becomes composite only once a State has been added under it, so a choice or
            // point can only go into a state that already has a child state.
            if (parentStateRef.IsComposite == false)
            {
                throw new ArgumentException("Parent of a Choice Vertex Must Be a Composite State");
            }
            _vertexList.Add(new Choice(choiceName, parentStateRef));
        }

        public void AddEntryPoint(
            string vertexName,
            string compositeStateName)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add entry point when state machine is running");
            }
            ValidateVertexParameters(vertexName);
            if (String.IsNullOrEmpty(compositeStateName))
            {
                throw new ArgumentException("Entry Point must have a parent state", "compositeStateName");
            }
            State parentStateRef = LocateParentState(compositeStateName);
            if (parentStateRef.IsComposite == false)
            {
                throw new ArgumentException("Parent of a Entry Point Must Be a Composite State");
            }
            _vertexList.Add(
                new EntryPoint(vertexName, parentStateRef));
        }

        /// <param name="compositeStateName">
        /// name of the composite state that is going to be parent of the exit point
        /// </param>
        public void AddExitPoint(
            string vertexName,
            string compositeStateName)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add exit point when state machine is running");
            }
            ValidateVertexParameters(vertexName);
            if (String.IsNullOrEmpty(compositeStateName))
            {
                throw new ArgumentException("Exit Point must have a parent state",
                    "compositeStateName");
            }
            State parentStateRef = LocateParentState(compositeStateName);
            if (parentStateRef.IsComposite == false)
            {
                throw new ArgumentException("Parent of a Exit Point Must Be a Composite State");
            }
            _vertexList.Add(
                new ExitPoint(vertexName, parentStateRef));
        }

        /// <summary>
        /// This method enabled in adding event based transitions to the state machine. External
        /// transitions are added like this. For internal transitions to a composite state,
        /// the last param "destinationVertexName" would be the child state of the composite
        /// state. This does not hold good for internal transition to a simple state.
        /// </summary>
        public void AddEventTransition(
            string sourceVertexName,
            int eventID,
            GuardFunction guard,
            ActionFunction action,
            string destinationVertexName)
        {
            Vertex sourceVertex = null;
            Vertex destinationVertex = null;
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add transition when state machine is running");
            }
            sourceVertex = FindVertexByName(sourceVertexName);
            if (sourceVertex == null)
            {
                throw new ArgumentException("Vertex \"" + sourceVertexName +
                    "\" Does Not Exist", "sourceVertexName");
            }
            // Exact type check, so only plain State vertices can own event transitions; choices
            // and points are rejected.
            if (sourceVertex.GetType() != typeof(State))
            {
                throw new ArgumentException("Event Triggered Transitions Can Be Assigned Only to States",
                    "sourceVertexName");
            }
            destinationVertex = FindVertexByName(destinationVertexName);
            if (destinationVertex == null)
            {
                throw new ArgumentException("Vertex \"" + destinationVertexName +
                    "\" Does Not Exist", "destinationVertexName");
            }
            CheckTransitionDestinationRules(sourceVertex, destinationVertex);
            ((State)sourceVertex).AddEventTransition(
                eventID, guard, action, destinationVertex);
        }

        /// <summary>
        /// This method enabled in adding event based transitions to the state machine. External
        /// transitions are added like this. For internal transitions to a composite state,
        /// the last param "destinationVertexName" would be the child state of the composite
        /// state. This does not hold good for internal transition to a simple state.
        /// </summary>
        public void AddEventTransition(
            string sourceVertexName,
            string eventMsg,
            GuardFunction guard,
            ActionFunction action,
            string destinationVertexName)
        {
            //create a hash code for the string and add

            AddEventTransition(sourceVertexName,
                                eventMsg.GetHashCode(),
                                guard,
                                action,
                                destinationVertexName);
        }

        ///
        /// This method adds a timer based transition for a timer based transition, the source
        /// vertex cannot be a composite state.
        ///
        public void AddAfterTransition(
            string sourceVertexName,
            double interval,
            System.EventHandler<ElapsedEventArgs> timeoutHandler,
            ActionFunction action,
            string destinationVertexName)
        {
            Vertex sourceVertex = null;
            Vertex destinationVertex = null;
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add transition when state machine is running");
            }
            sourceVertex = FindVertexByName(sourceVertexName);
            if (sourceVertex == null)
            {
                throw new ArgumentException("Vertex \"" + sourceVertexName +
                    "\" Does Not Exist", "sourceVertexName");
            }
            destinationVertex = FindVertexByName(destinationVertexName);
            if (destinationVertex == null)
            {
                throw new ArgumentException("Vertex \"" + destinationVertexName +
                    "\" Does Not Exist", "destinationVertexName");
            }
            // Both names are looked up before the source type is checked, so a missing destination
            // is reported ahead of a wrong source type.
            if (sourceVertex.GetType() != typeof(State))
            {
                throw new ArgumentException("Timer Triggered Transitions Can Be Assigned Only to States",
                    "sourceVertexName");
            }
            CheckTransitionDestinationRules(sourceVertex, destinationVertex);
            ((State)sourceVertex).AddAfterTransition(
                interval,
                timeoutHandler,
                action,
                destinationVertex);
        }

        ///
        /// This method is used to add an unconditional transition. This unconditional transition
        /// will get executed when that state is reached. You can specify an action that needs
        /// to be performed during this transition.
        ///
        public void AddTransition(
            string sourceVertexName,
            GuardFunction guard,
            ActionFunction action,
            string destinationVertexName)
        {
            Vertex sourceVertex = null;
            Vertex destinationVertex = null;
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add transition when state machine is running");
            }
            sourceVertex = FindVertexByName(sourceVertexName);
            if (sourceVertex == null)
            {
                throw new ArgumentException("Vertex \"" + sourceVertexName +
                    "\" Does Not Exist", "sourceVertexName");
            }
            destinationVertex = FindVertexByName(destinationVertexName);
            if (destinationVertex == null)
            {
                throw new ArgumentException("Vertex \"" + destinationVertexName +
                    "\" Does Not Exist", "destinationVertexName");
            }
            CheckTransitionDestinationRules(sourceVertex, destinationVertex);
            // Plain State overrides AddTransition to throw, so this path works only for non-state
            // vertices such as choices and points.
            sourceVertex.AddTransition(guard, action, destinationVertex);
        }

        /// <summary>
        /// This method enables adding Internal transitions in a state.
        /// </summary>
        /// <param name="stateName">the state in which you wish to add an internal transition</param>
        /// <param name="eventID">event which will trigger internal transition</param>
        /// <param name="guard">guard which will decide what will be executed next</param>
        /// <param name="action">The action that need to be executed when the mentioned event occurs.</param>
        public void AddInternalTransition(
            string stateName,
            int eventID,
            GuardFunction guard,
            ActionFunction action)
        {
            if (_isRunning)
            {
                throw new InvalidOperationException("Cannot add transition when state machine is running");
            }
            Vertex state = FindVertexByName(stateName);
            if (state == null ||
                state.GetType() != typeof(State))
            {
                throw new ArgumentException("State Does Not Exist", "stateName");
            }
            ((State)state).AddInternalTransition(
                eventID, guard, action);
        }

        public void AddInternalTransition(string stateName, string eventMsg,
            GuardFunction guard,
            ActionFunction action)
        {
            AddInternalTransition(stateName, eventMsg.GetHashCode(), guard, action);
        }

        ///
        /// This method is one of the most important methods in this class. This method
        /// is used to specify that an event has occured and the state machine is supposed to
        /// react accordingly. The State machine looks up in the current state for a transition
        /// that can handle this event. If a transition (with appropriate guard condition)
        /// is found, all relevant actions are invoked.
        ///
        public void HandleTrigger(Trigger trigger)
        {
            // After any exception inside handling, the machine refuses every further trigger;
            // there is no way here to clear the flag.
            if (_fatalException)
            {
                throw new StateMachineException(
                    "The state machine has encountered an exception and cannot continue executing");
            }
            Transition transition;
            State searchState;
            Vertex destinationVertex = _currentState;
            if (trigger == null)
            {
                throw new ArgumentNullException("trigger");
            }
            _currentTrigger = trigger;
            // From the first trigger on, the machine counts as running and all structural Add and
            // Set calls throw.
            _isRunning = true;
            //searching from the state that we are currently in
            searchState = _currentState;
            try
            {
                do
                {
                    //from the current state we search upwards in the
                    //hierarchy until we find a transition that can
                    //be executed.
                    transition = searchState.FindTransition(trigger);
                    // Walks up the parents until a transition matches; the cast relies on every
                    // parent being a State, and the search stops after the top state.
                    if (transition == null)
                    {
                        searchState = (State)searchState.ParentVertex;
                    }

                } while ((transition == null) && (searchState != null));

                if (transition != null)
                {
                    // A null NextVertex marks an internal transition: only its action runs and the
                    // current state is kept, with no exit or entry actions.
                    if (transition.NextVertex == null)
                    {
                        destinationVertex = ExecuteActions(
                            _currentState, transition);
                    }
                    else
                    {
                        //if we found that the transition is internal and
                        //from a non self state, we need to execute all
                        //exit states by assigning ParentVsertex to source vertex
                        if (transition.NextVertex.GetType() == typeof(State) &&
                            transition.NextVertex == searchState &&
                            searchState.IsComposite)
                        {
                            ExecuteExitActions(_currentState, searchState);
                            destinationVertex = searchState;
                        }

                        //we need this loop to execute actions
                        do
                        {
                            destinationVertex = ExecuteActions(
                                destinationVertex, transition);
                            //if we have ended at a non state vertex, then
                            //we need to find a transition from the new source state
                            //and try to find a destination from there.
                            if (destinationVertex.GetType() != typeof(State))
                            {
                                transition = destinationVertex.FindTransition();
                                if (transition == null &&
                                    destinationVertex.GetType() != typeof(State))
                                {
                                    throw new StateMachineException(
                                        "HandleTrigger Ended At A Non State Vertex");
                                }
                            }
                        } while ((destinationVertex.GetType() != typeof(State)) &&
                                    (transition != null));
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including one from a user action or guard, marks the machine as
                // broken before the exception is rethrown.
                _fatalException = true;
                throw;
            }
            // Skipped if an exception was thrown, so the current state stays where it was before
            // the trigger; if no transition matched, the state is unchanged.
            _currentState = (State)destinationVertex;
        }
        #endregion

        #region protected members

        protected Vertex ExecuteActions(Vertex sourceVertex, Transition transition)
        {
            State commonAncestor = null;
            Vertex targetVertex = null;
            if (sourceVertex == null)
            {
                throw new ArgumentNullException("sourceVertex");
            }
            if (transition == null)
            {
                throw new ArgumentNullException("transition");
            }

            //special case for if the transition has no destination
            if ((sourceVertex.GetType() == typeof(State)) &&
                transition.NextVertex == null)
            {
                if (transition.ActionFunction != null)
                {
                    ActionFunction actionFunc = transition.ActionFunction;
                    actionFunc();
                }
                targetVertex = sourceVertex;
            }
            else
            {
                // The least common ancestor is neither exited nor entered, so a move between
                // siblings runs only their own exit and entry actions.
                commonAncestor = GetLeastCommonAncestor(
                    sourceVertex, transition.NextVertex);
                if (commonAncestor == null ||
                    commonAncestor.GetType() != typeof(State))
                {
                    throw new StateMachineException(
                      "Common Ancestor Not Found Or Was Not A State");
                }
                ExecuteExitActions(sourceVertex, commonAncestor);
                targetVertex = transition.NextVertex;
                //if the target vertex is composite, work your way down the composite chain
                //until you find a simple state
                while ((targetVertex.GetType() == typeof(State)) &&
                        ((State)targetVertex).IsComposite)
                {
                    targetVertex = ((State)targetVertex).InitialState;
                }
                // Order is exit actions, then the transition action, then entry actions from the
                // outside in.
                if (transition.ActionFunction != null)
                {
                    ActionFunction actionFunc = transition.ActionFunction;
                    actionFunc();
                }
                ExecuteEntryActions(targetVertex, commonAncestor);
            }
            return targetVertex;
        }

        /// <summary>
        /// Executes all the exit actions for transitions from the source vertex to the
        /// common ancestor. The exit function for the parent is called last.
        /// </summary>
        /// <param name="commonAncestor"> nearest common ancestor on the hierarchy between source and destination state.</param>
        protected void ExecuteExitActions(
            Vertex sourceVertex, State commonAncestor)
        {
            ActionFunction actionFunc = null;
            if (sourceVertex == null)
            {
                throw new ArgumentNullException("sourceVertex");
            }
            if (commonAncestor == null)
            {
                throw new ArgumentNullException("commonAncestor");
            }

            //for each state (from the source up to the common ancestor)
            do
            {
                // Non-state vertices keep the previous state's exit action, since actionFunc is
                // not reset, so that action can run again for a choice or point.
                if (sourceVertex is State)
                {
                    State exitState = ((State)sourceVertex);
                    //stop and release the timer associated with the state
                    exitState.StopStateTimer();
                    actionFunc = exitState.ExitAction;
                }
                if (actionFunc != null)
                {
                    actionFunc();
                }
                // Loops until the common ancestor is reached; if it is not an ancestor of the
                // source, the walk runs past the top state and fails on null.
                sourceVertex = sourceVertex.ParentVertex;
            } while (sourceVertex != commonAncestor);
        }

        /// <summary>
        /// Executes the entry function, starting with the last state and working
        /// down the path to the target state.
        /// </summary>
        /// <param name="commonAncestor"> nearest common ancestor on the hierarchy between source and destination state.</param>
        protected void ExecuteEntryActions(
            Vertex targetVertex, State commonAncestor)
        {
            if (targetVertex == null)
            {
                throw new ArgumentNullException("targetVertex");
            }
            if (commonAncestor == null)
            {
                throw new ArgumentNullException("commonAncestor");
            }
            // Recurses to the outermost state below the common ancestor first, so entry actions
            // run parent before child and each state's timer starts on entry.
            if (commonAncestor != targetVertex.ParentVertex)
            {
                ExecuteEntryActions(targetVertex.ParentVertex, commonAncestor);
            }
            if (targetVertex is State)
            {
                State targetState = (State)targetVertex;
                ActionFunction actionFunc = targetState.EntryAction;
                if (actionFunc != null)
                {
                    actionFunc();
                }
                targetState.StartStateTimer();
            }
        }

        /// Performs verification that the vertex being added has valid inputs.
        protected void ValidateVertexParameters(
            string vertexName)
        {
            if (vertexName == null)
            {
                throw new ArgumentNullException("vertexName");
            }
            if (vertexName.Length == 0)
            {
                throw new ArgumentException("Invalid Name", "vertexName");
            }
            if (FindVertexByName(vertexName) != null)
            {
                throw new ArgumentException("Vertex \"" + vertexName +
                    "\" Already Exists", "vertexName");
            }
        }

        /// Performs verification that the proposed transition meets the criteria for the destination vertex
        protected void CheckTransitionDestinationRules(
            Vertex sourceVertex, Vertex destinationVertex)
        {
            if (destinationVertex == null)
            {
                throw new ArgumentNullException("destinationVertex");
            }
            // ParentVertex of an exit point is its composite state, so the source must lie inside
            // that state.
            if ((destinationVertex.GetType() == typeof(ExitPoint)) &&     //if the destination is an exit point, the source MUST be in the same composite state//
                (!(destinationVertex.ParentVertex.IsAncestorOf(sourceVertex))))
            {
                //we get here if the destination is not in the same composite state as the source
                throw new ArgumentException("Source of transition '" + sourceVertex.VertexName +
                    "' to Exit Point '" + destinationVertex.VertexName + "' MUST be in same composite state",
                    "sourceVertex");
            }
            if (destinationVertex.GetType() == typeof(EntryPoint))     //if the destination vertex is an entry point, the source MUST be outside the composite state containing the entry point//
            {
                // A transition from the composite state itself to its own entry point is also
                // rejected.
                if (destinationVertex.ParentVertex.IsAncestorOf(sourceVertex) ||
                    destinationVertex.ParentVertex == sourceVertex)
                {
                    //we get here if the source is in the same composite state as the entry point.
                    throw new ArgumentException("Source of transition to Entry Point MUST be outside the composite state",
                    "sourceVertex");
                }
            }
        }

        protected State LocateParentState(string parentStateName)
        {
            State parentStateRef = null;      //parent vertex is sent as "" incase of the top level state//
            if (parentStateName == null)
            {
                throw new ArgumentNullException("parentStateName");
            }
            if (parentStateName.Length != 0)     //if the parent is not the top level state, locate the parent state//
            {
                Vertex vertex = FindVertexByName(parentStateName);
                if (vertex == null || (!(vertex is State)))
                {
                    throw new ArgumentException("Specified Parent State Does Not Exist",
                        "parentStateName");
                }
                parentStateRef = (State)vertex;
            }
            else
            {
                // An empty parent name means the top state, which always sits at index 0.
                parentStateRef = (State)_vertexList[0];    //else, the parent State is chosen to be the topmost state
            }
            return parentStateRef;
        }

        #endregion

        #region Validation Methods
        /// <summary>
        /// This method is used to check whether the states and transition are correctly specified or not. This
        /// method has to called only once before using HandleTrigger for the first time.
        /// </summary>
        public void ValidateStructure()
        {

            if (_currentState == null)
            {
                throw new StateMachineException("Start State for State Machine Not Specified");
            }
            if (_currentState.IsComposite)
            {
                throw new StateMachineException(
                    "Start State for State Machine Is Not a Simple State Use a simple state as the parameter to SetStartState()");
            }

            // Starts at 1 so the top state, which never gets an initial state, is not validated.
            for (int index = 1; index < _vertexList.Count; index++)
            {
                _vertexList[index].Validate();
            }
        }
        #endregion

        #region static methods (utility functions)
        ///
        /// This static method gets the least common ancestor between two vertices.
        ///
        public static State GetLeastCommonAncestor(
            Vertex vertexA, Vertex vertexB)
        {
            Vertex returnVertex = null;
            bool commonAncestorFound = false;
            if (vertexA == null)
            {
                throw new ArgumentNullException("vertexA");
            }
            if (vertexB == null)
            {
                throw new ArgumentNullException("vertexB");
            }

            do
            {
                // Reaching null on either side ends the search with no ancestor; the caller treats
                // a null result as an error.
                if (vertexA == null || vertexB == null)
                {
                    commonAncestorFound = true;
                }
                else if (vertexA == vertexB)
                {
                    commonAncestorFound = true;
                    // For a self transition the parent is used, so the state itself is exited and
                    // entered again.
                    returnVertex = vertexA.ParentVertex;
                }
                else if (vertexA.IsAncestorOf(vertexB))
                {
                    returnVertex = vertexA;
                    commonAncestorFound = true;
                }
                else if (vertexB.IsAncestorOf(vertexA))
                {
                    returnVertex = vertexB;
                    commonAncestorFound = true;
                }
                else if (vertexA.ParentVertex == vertexB.ParentVertex)
                {
                    returnVertex = vertexA.ParentVertex;
                    commonAncestorFound = true;
                }
                else
                {
                    // Both sides climb one level together, so vertices at different depths rely on
                    // the IsAncestorOf checks to meet.
                    vertexA = vertexA.ParentVertex;
                    vertexB = vertexB.ParentVertex;
                }
            } while ((!commonAncestorFound) && (returnVertex == null));

            // Throws InvalidCastException if the ancestor found is not a State.
            return (State)returnVertex;
        }

        ///
        /// This method checks whether the state machine is currently in the state passed in,
        /// directly or through one of its sub-states.
        ///
        public bool IsInState(string stateName)
        {
            Vertex vertex = FindVertexByName(stateName);
            if (vertex == null ||
                vertex.GetType() != typeof(State))
            {
                throw new ArgumentException(
                    "State does not exist, or vertex is not a State",
                    "stateName");
            }
            if (vertex == _currentState)
            {
                return true;
            }
            return ((State)vertex).IsAncestorOf(_currentState);
        }

        ///
        /// Looks up a vertex by name. Returns null if not found.
        ///
        protected Vertex FindVertexByName(string vertexName)
        {
            Vertex returnVertex = null;
            if (vertexName == null)
            {
                throw new ArgumentNullException("vertexName");
            }
            // Linear search from index 1, so the top state is never found by name; the first match
            // wins, which is why names are kept unique.
            for (int index = 1; index < _vertexList.Count; index++)
            {
                if (_vertexList[index].VertexName == vertexName)
                {
                    returnVertex = _vertexList[index];
                    break;
                }
            }
            return returnVertex;
        }
        #endregion
    }

    #region StateMachineException Class
    /// The StateMachineException class is an exception that can be thrown when there are
    /// usage errors.
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
    [SuppressMessage("Microsoft.Security", "CA2117:AptcaTypesShouldOnlyExtendAptcaBaseTypes")]
    public class StateMachineException : SYVERIO.Common.CoSoException
    {
        public StateMachineException(string message)
            : base(message)
        {

        }
    }
    #endregion
}
