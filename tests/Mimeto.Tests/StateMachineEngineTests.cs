/*
 * Drives the legacy state machine engine through its build, run and reset phases. Actions write to
 * a shared log that is compared with the expected order of exit, transition and entry actions. The
 * other tests check which build calls the engine refuses and with which exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using SYVERIO.Connectivity.Mimeto.Utilities.StateMachine.Legacy;
using Xunit;

namespace Mimeto.Tests
{
    public class StateMachineEngineTests
    {
        private readonly List<string> _log = new List<string>();

        private ActionFunction Log(string text)
        {
            // The after-transition's handler runs on a timer thread, so its action can add to the
            // log off the test thread.
            return () => { lock (_log) { _log.Add(text); } };
        }

        [Fact]
        public void TheEngineMovesOnEventsAndTimersAndResets()
        {
            var engine = new StateMachineEngine();
            var timedOut = new ManualResetEventSlim();
            engine.AddState("Off", Log("enter Off"), Log("exit Off"), "");
            engine.AddState("On", Log("enter On"), null, "");
            engine.AddState("Timed", null, null, "");
            engine.AddEventTransition("Off", 1, null, Log("switch on"), "On");
            engine.AddInternalTransition("On", 2, null, Log("ping"));
            engine.AddEventTransition("On", "timed", null, null, "Timed");
            // The handler gets the engine's timer as sender, wraps it in an AfterTrigger and hands
            // it back to the engine; timedOut is set only after that call returns, so the wait
            // below ends after the move to Off.
            engine.AddAfterTransition("Timed", 200, (sender, args) =>
            {
                engine.HandleTrigger(new AfterTrigger((System.Timers.Timer)sender));
                timedOut.Set();
            }, Log("timeout"), "Off");
            engine.SetStartState("Off");
            engine.ValidateStructure();

            // Event 1 in Off logs exit, transition action and entry in that order; event 2 is an
            // internal transition of On, so it logs only ping and keeps its data as the current
            // trigger's.
            engine.HandleTrigger(new EventTrigger(1));
            engine.HandleTrigger(new EventTrigger(2, "data"));
            Assert.True(engine.IsInState("On"));
            Assert.Equal("data", engine.CurrentTrigger.EventData);
            Assert.Equal(new[] { "exit Off", "switch on", "enter On", "ping" }, _log);

            // The transition was added under the name "timed" and is fired with that string's hash
            // code as the event number.
            engine.HandleTrigger(new EventTrigger("timed".GetHashCode()));
            Assert.Equal("Timed", engine.GetCurrentStateName());
            Assert.True(timedOut.Wait(5000));
            Assert.True(engine.IsInState("Off"));
            Assert.Contains("timeout", _log);

            timedOut.Reset();
            engine.HandleTrigger(new EventTrigger(1));
            engine.HandleTrigger(new EventTrigger("timed".GetHashCode()));
            // Reset is expected to return to the start state and stop the pending 200 ms timer, so
            // no timeout arrives within 500 ms.
            engine.Reset();
            Assert.True(engine.IsInState("Off"));
            Assert.False(timedOut.Wait(500));
        }

        [Fact]
        public void IsInStateCountsTheEnclosingStates()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Outer", null, null, "");
            // The last argument names the enclosing state; an empty string puts a state at the top
            // level.
            engine.AddState("Inner", null, null, "Outer");
            engine.AddState("Other", null, null, "");
            engine.SetStartState("Inner");

            Assert.True(engine.IsInState("Outer"));
            Assert.False(engine.IsInState("Other"));
        }

        [Fact]
        public void NoStructuralChangeOnceRunning()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Off", null, null, "");
            engine.SetStartState("Off");
            // Event 1 has no transition here, yet after this first trigger the structural calls
            // throw.
            engine.HandleTrigger(new EventTrigger(1));

            Assert.Throws<InvalidOperationException>(() => engine.AddState("On", null, null, ""));
            Assert.Throws<InvalidOperationException>(() => engine.SetStartState("Off"));
        }

        [Fact]
        public void DuplicateAndUnknownNamesAreRefused()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Off", null, null, "");

            Assert.Throws<ArgumentException>(() => engine.AddState("Off", null, null, ""));
            Assert.Throws<ArgumentException>(() => engine.AddState("On", null, null, "Missing"));
            Assert.Throws<ArgumentException>(() => engine.AddEventTransition("Off", 1, null, null, "Missing"));
            Assert.Throws<ArgumentException>(() => engine.AddEventTransition("Missing", 1, null, null, "Off"));
            Assert.Throws<ArgumentException>(() => engine.SetStartState("Missing"));
            Assert.Throws<ArgumentException>(() => engine.IsInState("Missing"));
        }

        [Fact]
        public void TheStartStateMustBeSimple()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Outer", null, null, "");
            engine.AddState("Inner", null, null, "Outer");

            // Outer has a substate, so it is refused as start state; with none set,
            // ValidateStructure is expected to fail.
            Assert.Throws<ArgumentException>(() => engine.SetStartState("Outer"));
            Assert.Throws<StateMachineException>(() => engine.ValidateStructure());
        }

        [Fact]
        public void EntryAndExitPointsAreReachedFromTheRightSide()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Outer", null, null, "");
            engine.AddState("Inner", null, null, "Outer");
            engine.AddState("Other", null, null, "");
            engine.AddEntryPoint("In", "Outer");
            engine.AddExitPoint("Out", "Outer");

            // An entry point may only be a target from outside its state, and an exit point only
            // from inside it.
            Assert.Throws<ArgumentException>(() => engine.AddEventTransition("Inner", 1, null, null, "In"));
            Assert.Throws<ArgumentException>(() => engine.AddEventTransition("Other", 1, null, null, "Out"));
            engine.AddEventTransition("Other", 1, null, null, "In");
            engine.AddEventTransition("Inner", 1, null, null, "Out");
        }

        [Fact]
        public void AStateHasOneAfterTransitionAtMost()
        {
            var engine = new StateMachineEngine();
            engine.AddState("Off", null, null, "");
            engine.AddState("On", null, null, "");
            engine.AddAfterTransition("Off", 1000, (sender, args) => { }, null, "On");

            // Refused even though the delay and target are the same as the first one.
            Assert.Throws<InvalidOperationException>(
                () => engine.AddAfterTransition("Off", 1000, (sender, args) => { }, null, "On"));
        }
    }
}
