namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for all vertices of the legacy state machine.
    /// </summary>
    public abstract class Vertex
    {
        /// <summary>The parent vertex, may be null if this is the root.</summary>
        private readonly Vertex _parentVertex;

        /// <summary>The transitions leaving this vertex.</summary>
        protected List<Transition> transitionList;

        /// <summary>The name of the vertex.</summary>
        private readonly string _vertexName = "";

        /// <summary>Initializes a new instance of the <see cref="Vertex"/> class.</summary>
        /// <param name="vertexName">The name of the vertex.</param>
        /// <param name="parent">The parent vertex.</param>
        protected Vertex(string vertexName, Vertex parent)
        {
            // The list is created before the argument checks, so it is never null in a vertex that
            // was built successfully.
            transitionList = new List<Transition>();

            if (vertexName == null)
            {
                throw new ArgumentNullException("vertexName");
            }

            if (vertexName == string.Empty)
            {
                throw new ArgumentException("Name cannot be empty", "vertexName");
            }

            _vertexName = vertexName;
            _parentVertex = parent;
        }

        /// <summary>
        /// Gets the name of the vertex.
        /// </summary>
        public string VertexName
        {
            get { return _vertexName; }
        }

        /// <summary>
        /// Gets the parent vertex.
        /// </summary>
        public Vertex ParentVertex
        {
            get { return _parentVertex; }
        }

        /// <summary>Adds a transition from this vertex to another one.</summary>
        /// <param name="guard">The guard function, may be null.</param>
        /// <param name="action">The action function, may be null.</param>
        /// <param name="nextVertex">The vertex to transition to.</param>
        public abstract void AddTransition(GuardFunction guard, ActionFunction action, Vertex nextVertex);

        /// <summary>Checks that the vertex is well formed.</summary>
        public abstract void Validate();

        /// <summary>
        /// Finds the transition to take: the first one whose guard passes, otherwise the last unguarded one.
        /// </summary>
        /// <returns>The transition to take, or null if there is none.</returns>
        public Transition FindTransition()
        {
            Transition found = null;

            // The first guard that passes wins at once; an unguarded transition is kept only as a
            // fallback, and if there are several, the last one wins.
            foreach (var transition in transitionList)
            {
                if (transition.GuardFunction == null)
                {
                    found = transition;
                }
                else if (transition.GuardFunction.Invoke())
                {
                    found = transition;
                    break;
                }
            }

            return found;
        }

        /// <summary>Determines whether this vertex is an ancestor of the given vertex.</summary>
        /// <param name="descendant">The possible descendant.</param>
        /// <returns>True if this vertex is an ancestor of <paramref name="descendant"/>.</returns>
        public bool IsAncestorOf(Vertex descendant)
        {
            if (descendant == null)
            {
                throw new ArgumentNullException("descendant");
            }

            var current = descendant;

            // The vertex's own parent is checked first, so a vertex is never its own ancestor, and
            // passing a root returns false.
            do
            {
                if (ReferenceEquals(this, current.ParentVertex))
                {
                    return true;
                }

                current = current.ParentVertex;
            }
            while (current != null);

            return false;
        }
    }
}
