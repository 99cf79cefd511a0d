namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Base class for states without substates.</summary>
    [Ignore]
    public abstract class NonCompositeVertex : Vertex
    {
        /// <summary>Initializes a new instance of the <see cref="NonCompositeVertex"/> class.</summary>
        /// <param name="name">The name of the vertex.</param>
        /// <param name="parentName">The name of the parent state.</param>
        /// <param name="sm">The state machine engine associated with this vertex.</param>
        protected NonCompositeVertex(string name, string parentName, Legacy.StateMachineEngine sm)
            : base(name, parentName, sm)
        {
        }

        /// <summary>Defines a transition from this vertex to a subsequent vertex.</summary>
        /// <param name="destination">The vertex to transition to.</param>
        public void AddTransition(Vertex destination)
        {
            // A transition with neither a guard nor an action acts as the unguarded default in the
            // legacy FindTransition.
            this.AddTransitionAllowingNulls(null, null, destination);
        }

        /// <summary>Defines a guarded transition from this vertex to a subsequent vertex.</summary>
        /// <param name="guard">The condition necessary to enable the transition.</param>
        /// <param name="destination">The vertex to transition to.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "ArgumentNullException is thrown in AddTransitionAllowingNulls.")]
        public void AddTransition(Guard guard, Vertex destination)
        {
            // The public overloads reject null so that only the parameterless overload can create
            // an unguarded transition.
            if (guard == null)
            {
                throw new ArgumentNullException("guard");
            }

            this.AddTransitionAllowingNulls(guard, null, destination);
        }

        /// <summary>Defines a transition with an action from this vertex to a subsequent vertex.</summary>
        /// <param name="action">The action to execute on transition.</param>
        /// <param name="destination">The vertex to transition to.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "ArgumentNullException is thrown in AddTransitionAllowingNulls.")]
        public void AddTransition(Action action, Vertex destination)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            this.AddTransitionAllowingNulls(null, action, destination);
        }

        /// <summary>Defines a guarded transition with an action from this vertex to a subsequent vertex.</summary>
        /// <param name="guard">The condition necessary to enable the transition.</param>
        /// <param name="action">The action to execute on transition.</param>
        /// <param name="destination">The vertex to transition to.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "ArgumentNullException is thrown in AddTransitionAllowingNulls.")]
        public void AddTransition(Guard guard, Action action, Vertex destination)
        {
            if (guard == null)
            {
                throw new ArgumentNullException("guard");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            this.AddTransitionAllowingNulls(guard, action, destination);
        }

        /// <summary>Defines a guarded transition with an action from this vertex to a subsequent vertex.</summary>
        /// <param name="guard">The (potentially null) condition necessary to enable the transition.</param>
        /// <param name="action">The (potentially null) action to execute on transition.</param>
        /// <param name="destination">The vertex to transition to.</param>
        private void AddTransitionAllowingNulls(Guard guard, Action action, Vertex destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // Transitions are registered by name, so the destination must already be registered
            // with the same engine under that name.
            this._sm.AddTransition(_name, Convert(guard), Convert(action), destination.Name);
        }
    }
}
