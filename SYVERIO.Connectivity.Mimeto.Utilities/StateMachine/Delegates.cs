namespace SYVERIO.Connectivity.Mimeto.Utilities.StateMachine 
{
	///<summary>
	///Defines a state machine action function, no arguments and returns no values. 
	///Called in two situations:
	/// - when the state machine enters the state (entry actions called as state
	///   entered)
	/// - when the state machine exits the state (exit actions called after the
	///   state has exited)
	/// This is void method, it asserts that the state entry/exit logic is performed.
	/// This method must not throw StateMachineExceptions, low level exceptions must
	/// be logged and acted on reasonably.
	///</summary>
    public delegate void Action();

	///<summary>
	///Defines a state machine guard, a function that takes no arguments and returns true if the entry/exit
	///guard condition is true. If false is returned the state machine remains in the source state or remains
	///in the currently entered state if it is not yet exited. This method must not throw StateMachineExceptions,
	///low level exceptions must be logged and acted on reasonably.
	///</summary>
    public delegate bool Guard();
}
