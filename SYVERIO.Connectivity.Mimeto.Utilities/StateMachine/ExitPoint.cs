namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    /// <summary>Defines an exit point pseudostate without substates.</summary>
    [Ignore]
    public class ExitPoint : NonCompositeVertex
    {
        /// <summary>Initializes a new instance of the <see cref="ExitPoint"/> class.</summary>
        /// <param name="name">The name the state.</param>
        /// <param name="parentName">The name of the parent state.</param>
        /// <param name="sm">The state machine engine that will execute the machine.</param>
        internal ExitPoint(string name, string parentName, Legacy.StateMachineEngine sm)
            : base(name, parentName, sm)
        {
            // The engine is told about this vertex as soon as it is built, so the parent name must
            // already be known to it.
            sm.AddExitPoint(name, parentName);
        }
    }
}
