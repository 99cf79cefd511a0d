/*
 * Wraps the legacy StateMachineEngine in a typed builder. Each State<TEvent> registers itself with
 * the engine when it is built, then forwards every transition, substate and pseudo-vertex request
 * to it by name. Event values are turned into the engine's int IDs, Action and Guard delegates go
 * through Vertex.Convert, and destinations are passed by Name so the engine finds them in its own
 * vertex list. Substates are created through their parent, which makes the engine mark that parent
 * composite.
 */
namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    using System;

    /// <summary>
    /// Summary description for State.
    /// </summary>
    [FeatureAttribute(Feature.HandleDeviceDisconnection)]
    [FeatureAttribute(Feature.HandleDeviceConnectionAndAssociation)]
    [FeatureAttribute(Feature.ProvidePassthroughBetweenClientAndDevice)]
    public class State<TEvent> : Vertex
    {
        #region Data Memebrs

        /// <summary>
        /// Counts generated pseudo-vertices of this state. Choices, entry points and exit points
        /// share it, so each generated name within this state is different.
        /// </summary>
        private int _numChildren;

        #endregion

        #region Ctor 

        protected State(string name, string parentName, Action entryAction, Action exitAction, Legacy.StateMachineEngine sm)
            : base(name, parentName, sm)
        {
            // The engine sees the state as soon as it is built. It throws if the name is empty or
            // already used, if the parent name is null or unknown, or if the machine is already
            // running. An empty parent name attaches the state to the engine's top state.
            sm.AddState(name, Vertex.Convert(entryAction), Vertex.Convert(exitAction), parentName);
        }

        #endregion

        #region Exposed API

        // External Transitions
        // None

        // Internal Transition

        public void AddInternalTransition(TEvent eventId)
        {
            AddInternalTransitionAllowingNulls(eventId, null, null);
        }

        public void AddInternalTransition(TEvent eventId, Guard guard)
        {
            if (guard == null)
                throw new ArgumentNullException("guard");

            AddInternalTransitionAllowingNulls(eventId, guard, null);
        }

        public void AddInternalTransition(TEvent eventId, Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            AddInternalTransitionAllowingNulls(eventId, null, action);
        }

        public void AddInternalTransition(TEvent eventId, Guard guard, Action action)
        {
            if (guard == null)
                throw new ArgumentNullException("guard");

            if (action == null)
                throw new ArgumentNullException("action");

            AddInternalTransitionAllowingNulls(eventId, guard, action);
        }

        private void AddInternalTransitionAllowingNulls(TEvent id, Guard guard, Action action)
        {
            // (int)(Object)id boxes the event and unboxes it as int, so TEvent must be int or an
            // enum backed by int; any other type throws InvalidCastException. With no destination,
            // the engine later runs only the action, with no exit or entry actions.
            this._sm.AddInternalTransition(this._name, (int)(Object)id, Vertex.Convert(guard), Vertex.Convert(action));
        }

        // Local Transitions
        // None

        // Event Transitions
        public void AddTransition(TEvent eventId, Vertex destination)
        {
            AddTransitionAllowingNulls(eventId, null, null, destination);
        }

        public void AddTransition(TEvent eventId, Guard guard, Vertex destination)
        {
            if (guard == null)
                throw new ArgumentNullException("guard");

            AddTransitionAllowingNulls(eventId, guard, null, destination);
        }

        public void AddTransition(TEvent eventId, Action action, Vertex destination)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            AddTransitionAllowingNulls(eventId, null, action, destination);
        }

        public void AddTransition(TEvent eventId, Guard guard, Action action, Vertex destination)
        {
            if (guard == null)
                throw new ArgumentNullException("guard");

            if (action == null)
                throw new ArgumentNullException("action");

            AddTransitionAllowingNulls(eventId, guard, action, destination);
        }

        private void AddTransitionAllowingNulls(TEvent id, Guard guard, Action action, Vertex destination)
        {
            // The engine looks up destination.Name, so the destination must already exist in the
            // same engine. It also rejects an exit point outside this state's composite, and an
            // entry point whose composite contains this state.
            if (destination == null)
                throw new ArgumentNullException("destination");

            this._sm.AddEventTransition(this._name, (int)(Object)id, Vertex.Convert(guard), Vertex.Convert(action), destination.Name);
        }

        // Substates
        public State<TEvent> CreateSubstate(string name)
        {
            return CreateSubStateAllowingNulls(name, null, null);
        }

        public State<TEvent> CreateSubstate(string name, Action entryAction)
        {
            if (entryAction == null)
                throw new ArgumentNullException("entryAction");
            return CreateSubStateAllowingNulls(name, entryAction, null);
        }

        public State<TEvent> CreateSubstate(string name, Action entryAction, Action exitAction)
        {
            if (exitAction == null)
                throw new ArgumentNullException("exitAction");

            return CreateSubStateAllowingNulls(name, entryAction, exitAction);
        }

        private State<TEvent> CreateSubStateAllowingNulls(string name, Action entry, Action exit)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("State name is null or empty.", "name");

            // Naming this state as parent makes the engine mark it composite. It then needs
            // SetInitialState before ValidateStructure, and it can no longer be a start state.
            return new State<TEvent>(name, this._name, entry, exit, this._sm);
        }

        // Vertices
        public Choice CreateChoice()
        {
            // The engine accepts choices, entry points and exit points only under a composite
            // state, so at least one substate must be created before these calls.
            return new Choice(CreateVertexName("Choice"), this._name, _sm);
        }

        public EntryPoint CreateEntryPoint()
        {
            return new EntryPoint(CreateVertexName("EntryPoint"), this._name, this._sm);
        }

        public ExitPoint CreateExitPoint()
        {
            return new ExitPoint(CreateVertexName("ExitPoint"), this._name, this._sm);
        }

        private string CreateVertexName(string vertexType)
        {
            this._numChildren++;

            // For a state named Idle, a first CreateChoice gives Idle_Choice_1, and a following
            // CreateExitPoint gives Idle_ExitPoint_2.
            return this._name + "_" + vertexType + "_" + this._numChildren;
        }

        // High Level SM
        public void SetAsStartState()
        {
            // The engine refuses a composite state here, and its Reset later returns the current
            // state to this one.
            this._sm.SetStartState(this._name);
        }

        /// <summary>
        /// Defines a composite state's initial state.
        /// </summary>
        /// <param name="s"></param>
        public void SetInitialState(State<TEvent> s)
        {
            // s must already be an immediate substate of this state. Otherwise the engine throws
            // ArgumentException, or StateMachineException if this state has no substates.
            this._sm.SetInitialState(this._name, s.Name);
        }

        #endregion
    }
}
