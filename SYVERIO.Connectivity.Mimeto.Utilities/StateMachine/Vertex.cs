namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    using System;
    using SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy;

    /// <summary>
    /// Base class for states with one or fewer inbound edges.
    /// </summary>
    public abstract class Vertex
    {
        /// <summary>
        /// The friendly name of the Vertex.
        /// </summary>
        protected string _name;

        /// <summary>
        /// The name of the parent, may be null if this is the root state.
        /// </summary>
        protected string _parentName;

        /// <summary>
        /// A reference to the associated state machine engine.
        /// </summary>
        protected StateMachineEngine _sm;

        /// <summary>
        /// Initializes a new instance of the <see cref="Vertex"/> class.
        /// </summary>
        /// <param name="name">The name of the vertex.</param>
        /// <param name="parentName">The name of the parent.</param>
        /// <param name="sm">The state machine engine.</param>
        protected Vertex(string name, string parentName, StateMachineEngine sm)
        {
            // The names and the engine are only stored here; registering with the engine is left
            // to the derived constructors.
            this._name = name;
            this._parentName = parentName;
            this._sm = sm;
        }

        /// <summary>
        /// Gets the name of the vertex.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Converts a fluent action into a legacy action.
        /// </summary>
        /// <param name="a">The action to convert.</param>
        /// <returns>A new <c>ActionFunction</c> corresponding to the <c>Action</c>.</returns>
        protected static ActionFunction Convert(Action a)
        {
            // A null delegate maps to null, so an absent guard or action stays absent in the
            // legacy engine.
            return a == null ? null : new ActionFunction(a.Invoke);
        }

        /// <summary>
        /// Converts a fluent guard into a legacy guard.
        /// </summary>
        /// <param name="g">The guard to convert.</param>
        /// <returns>A new <c>GuardFunction</c> corresponding to the <c>Guard</c>.</returns>
        protected static GuardFunction Convert(Guard g)
        {
            return g == null ? null : new GuardFunction(g.Invoke);
        }
    }
}
