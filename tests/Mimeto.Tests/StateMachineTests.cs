/*
 * xUnit tests that build hierarchical state machines keyed by the Ev enum. They use an action log
 * to check the order in which exit actions, transition actions and entry actions run. Each test
 * adds states, pseudostates and transitions, sets initial and start states and calls Validate. It
 * then triggers events and asserts the log, CurrentState and CurrentEventData. Other tests cover
 * what Validate refuses, events raised inside an action, disposal, a failing action and null
 * arguments.
 */
using System;
using System.Collections.Generic;
using SYVERIO.Connectivity.Mimeto.Utilities.StateMachine;
using Action = SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Action;
using StateMachineException = SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy.StateMachineException;
using Xunit;

namespace Mimeto.Tests
{
    public class StateMachineTests
    {
        public enum Ev
        {
            Start,
            Next,
            Ping,
            Choose,
            Leave,
            Resume
        }

        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with an empty
        /// log.
        /// </summary>
        private readonly List<string> _log = new List<string>();

        /// <summary>
        /// Returns a deferred action, so the text is logged only when the machine runs it as an
        /// entry, exit or transition action.
        /// </summary>
        private Action Log(string text)
        {
            return () => _log.Add(text);
        }

        [Fact]
        public void AMachineIsDrivenThroughItsStatesAndPseudostates()
        {
            var stopped = new List<string>();
            bool backToA = false;
            var sm = new StateMachine<Ev>("Machine");
            var idle = sm.CreateSubstate("Idle", Log("enter Idle"), Log("exit Idle"));
            var busy = sm.CreateSubstate("Busy", Log("enter Busy"), Log("exit Busy"));
            var a = busy.CreateSubstate("A", Log("enter A"), Log("exit A"));
            var b = busy.CreateSubstate("B", Log("enter B"), Log("exit B"));
            var done = sm.CreateSubstate("Done", Log("enter Done"));
            busy.SetInitialState(a);
            sm.SetInitialState(idle);
            idle.SetAsStartState();
            idle.AddTransition(Ev.Start, () => true, Log("start"), busy);
            a.AddTransition(Ev.Next, b);
            a.AddInternalTransition(Ev.Ping, Log("ping"));
            var choice = busy.CreateChoice();
            choice.AddTransition(() => backToA, a);
            choice.AddTransition(done);
            b.AddTransition(Ev.Choose, choice);
            var exit = busy.CreateExitPoint();
            exit.AddTransition(Log("exit point"), done);
            b.AddTransition(Ev.Leave, exit);
            var entry = busy.CreateEntryPoint();
            entry.AddTransition(b);
            done.AddTransition(Ev.Resume, entry);
            sm.Validate();
            sm.MachineStopped += (sender, args) => stopped.Add(args.CurrentState);

            // Idle's exit action runs before the transition action, and entering Busy continues
            // into its initial substate A.
            sm.TriggerEvent(Ev.Start);
            Assert.Equal(new[] { "exit Idle", "start", "enter Busy", "enter A" }, _log);
            _log.Clear();
            // An internal transition runs only its action, so A is neither exited nor re-entered.
            sm.TriggerEvent(Ev.Ping, 42);
            Assert.Equal(new[] { "ping" }, _log);
            Assert.Equal(42, sm.CurrentEventData);
            sm.TriggerEvent(Ev.Next);
            // Event data belongs to the latest event, so triggering Next without data resets it to
            // null.
            Assert.Null(sm.CurrentEventData);
            backToA = true;
            // The choice tries its guarded transition first; with backToA true it returns to A,
            // otherwise its unguarded default leads to Done.
            sm.TriggerEvent(Ev.Choose);
            Assert.Equal("A", sm.CurrentState);
            sm.TriggerEvent(Ev.Next);
            backToA = false;
            sm.TriggerEvent(Ev.Choose);
            Assert.Equal("Done", sm.CurrentState);
            // The entry point enters Busy at B rather than at Busy's initial state A.
            sm.TriggerEvent(Ev.Resume);
            Assert.Equal("B", sm.CurrentState);
            _log.Clear();
            sm.TriggerEvent(Ev.Leave);
            // Leaving through the exit point exits B, then Busy, then runs the exit point's action
            // before entering Done.
            Assert.Equal(new[] { "exit B", "exit Busy", "exit point", "enter Done" }, _log);
            // One entry per triggered event: Start A, Ping A, Next B, Choose A, Next B, Choose
            // Done, Resume B, Leave Done.
            Assert.Equal(new[] { "A", "A", "B", "A", "B", "Done", "B", "Done" }, stopped);
        }

        [Fact]
        public void OnlyEnumEventsAreAccepted()
        {
            // The constructor throws for int, since the event type must be an enum.
            Assert.Throws<StateMachineException>(() => new StateMachine<int>("Machine"));
        }

        [Fact]
        public void ValidateRefusesACompositeStateWithoutInitialStateAndAChoiceWithoutDefault()
        {
            var sm = new StateMachine<Ev>("Machine");
            var idle = sm.CreateSubstate("Idle");
            // Giving Idle a substate makes it composite, but it has no initial state.
            idle.CreateSubstate("Inner");
            var other = sm.CreateSubstate("Other");
            sm.SetInitialState(other);
            other.SetAsStartState();
            Assert.Throws<StateMachineException>(() => sm.Validate());

            var sm2 = new StateMachine<Ev>("Machine");
            var first = sm2.CreateSubstate("First");
            sm2.SetInitialState(first);
            first.SetAsStartState();
            var choice = sm2.CreateChoice();
            // The choice has only a guarded transition and no unguarded default.
            choice.AddTransition(() => true, first);
            Assert.Throws<StateMachineException>(() => sm2.Validate());
        }

        /// <summary>
        /// Validated Idle/Busy machine where Start runs onStart and moves to Busy, and Next returns
        /// to Idle; only entry actions are logged.
        /// </summary>
        private StateMachine<Ev> TwoStates(Action onStart)
        {
            var sm = new StateMachine<Ev>("Machine");
            var idle = sm.CreateSubstate("Idle", Log("enter Idle"));
            var busy = sm.CreateSubstate("Busy", Log("enter Busy"));
            sm.SetInitialState(idle);
            idle.SetAsStartState();
            idle.AddTransition(Ev.Start, onStart, busy);
            busy.AddTransition(Ev.Next, idle);
            sm.Validate();
            return sm;
        }

        [Fact]
        public void AnEventTriggeredFromAnActionIsHandledAfterTheCurrentOne()
        {
            StateMachine<Ev> sm = null;
            // The action triggers Next before logging, yet "start" is logged first, so the nested
            // event is queued until Start completes.
            sm = TwoStates(() => { sm.TriggerEvent(Ev.Next); _log.Add("start"); });

            sm.TriggerEvent(Ev.Start);

            Assert.Equal(new[] { "start", "enter Busy", "enter Idle" }, _log);
            Assert.Equal("Idle", sm.CurrentState);
        }

        [Fact]
        public void EventsAreDroppedAfterDispose()
        {
            var sm = TwoStates(Log("start"));
            sm.Dispose();

            // After Dispose the event is ignored without an exception, so no action runs and the
            // state stays Idle.
            sm.TriggerEvent(Ev.Start);

            Assert.Equal("Idle", sm.CurrentState);
            Assert.Empty(_log);
        }

        [Fact]
        public void AfterAnActionThrowsLaterEventsThrow()
        {
            var sm = TwoStates(() => { throw new InvalidOperationException("broken"); });

            // The action's exception reaches the caller, later events fail with
            // StateMachineException, and the state stays Idle because the transition never
            // completed.
            Assert.Throws<InvalidOperationException>(() => sm.TriggerEvent(Ev.Start));
            Assert.Throws<StateMachineException>(() => sm.TriggerEvent(Ev.Next));
            Assert.Equal("Idle", sm.CurrentState);
        }

        [Fact]
        public void NullArgumentsAreRefused()
        {
            var sm = new StateMachine<Ev>("Machine");
            var idle = sm.CreateSubstate("Idle");

            // The casts select the overload; a null target, a null guard and a null entry action
            // are each refused.
            Assert.Throws<ArgumentNullException>(() => idle.AddTransition(Ev.Start, (Vertex)null));
            Assert.Throws<ArgumentNullException>(() => idle.AddTransition(Ev.Start, (Guard)null, sm));
            Assert.Throws<ArgumentNullException>(() => sm.CreateSubstate("Busy", null));
            Assert.Throws<ArgumentException>(() => sm.CreateSubstate(""));
        }
    }
}
