/*
 * Reads the pause duration configuration into a PauseDuration object and prints it. It then builds
 * a two-state machine, Running and Paused, joined by the Pause and Resume events, and feeds it
 * each command-line argument as an event, printing the current state after each one.
 */
using System;
using System.Xml.Serialization;
using SYVERIO.Connectivity.Mimeto.Utilities;
using SYVERIO.Connectivity.Mimeto.Utilities.ConfigSystem;
using SYVERIO.Connectivity.Mimeto.Utilities.StateMachine;

namespace Example
{
    /// <summary>
    /// The pause duration configuration.
    /// </summary>
    [XmlRoot("PauseDurationConfig")]
    public class PauseDuration
    {
        /// <summary>
        /// Filled from the Minutes child of the PauseDurationConfig root; the tests read the
        /// shipped value as 15, so Main prints "Pause duration: 15 minutes".
        /// </summary>
        public int Minutes;
    }

    /// <summary>
    /// Events of the example's state machine.
    /// </summary>
    public enum PauseEvent
    {
        Pause,
        Resume
    }

    /// <summary>
    /// Reads the pause duration, then triggers each event named on the command line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PauseDuration pause = Deserializer.FromDocument<PauseDuration>(ConfigReader.PauseDurationConfig);
            Console.WriteLine("Pause duration: " + pause.Minutes + " minutes");

            var machine = new StateMachine<PauseEvent>("Mimeto");
            var running = machine.CreateSubstate("Running");
            var paused = machine.CreateSubstate("Paused");
            machine.SetInitialState(running);
            running.SetAsStartState();
            running.AddTransition(PauseEvent.Pause, paused);
            paused.AddTransition(PauseEvent.Resume, running);
            machine.Validate();

            foreach (string name in args)
            {
                PauseEvent pauseEvent;
                // Enum.TryParse also accepts numbers and ignores case, so "resume" or "1" gives
                // Resume, but "7" gives an undefined value that IsDefined rejects.
                if (!Enum.TryParse(name, true, out pauseEvent) || !Enum.IsDefined(typeof(PauseEvent), pauseEvent))
                {
                    Console.WriteLine("Unknown event: " + name);
                    continue;
                }
                machine.TriggerEvent(pauseEvent);
                Console.WriteLine(name + ": " + machine.CurrentState);
            }
        }
    }
}
