using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Mimeto
{
    /// <summary>
    /// Helpers for inspecting the processes running on this machine.
    /// </summary>
    internal static class ProcessHelper
    {
        /// <summary>
        /// Counts the running instances of the device configuration tool.
        /// </summary>
        internal static uint CountConfigurationProcesses()
        {
            uint count = 0u;
            // Only processes on the local machine are listed; "." names this computer.
            Process[] processes = Process.GetProcesses(".");
            // The match is case-insensitive and unanchored, so any process whose name merely
            // contains this text is counted as well.
            Regex pattern = new Regex("AC360DeviceConfiguration", RegexOptions.IgnoreCase);

            for (int i = 0; i < processes.Length; ++i)
            {
                // ProcessName carries no ".exe" extension, so the pattern is tested against the
                // bare name.
                if (pattern.IsMatch(processes[i].ProcessName))
                {
                    // The count starts at zero and stays zero when no instance runs.
                    ++count;
                }
            }
            return count;
        }
    }
}
