namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine
{
    /// <summary>Defines a choice pseudostate without substates.</summary>
    [Ignore]
    public class Choice : NonCompositeVertex
    {
        /// <summary>Initializes a new instance of the <see cref="Choice"/> class.</summary>
        /// <param name="name">The name the state.</param>
        /// <param name="parentName">The name of the parent state.</param>
        /// <param name="sm">The state machine engine that will execute the machine.</param>
        internal Choice(string name, string parentName, Legacy.StateMachineEngine sm)
            : base(name, parentName, sm)
        {
            // Registering in the constructor means creating the object is enough to add the vertex
            // to the engine.
            sm.AddChoice(name, parentName);
        }
    }
}
