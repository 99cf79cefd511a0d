/*
 * Declares a disposable logger that takes a device Guid and writes incoming and outgoing messages;
 * as shown, its constructors and methods keep no state and write nothing.
 */
using System;
using SYVERIO.Common;

namespace SYVERIO.Connectivity.Mimeto.Utilities.Logging
{
    ///<summary>
    ///Class to Log the Continua Messages.
    ///</summary>
    [Ignore]
	public sealed class ContinuaMessageLogger : IDisposable
	{
        public int MaxFileCount { get; set; }
        public string LogFileDirectory { get; set; }
        public ContinuaMessageLogger(Guid deviceGuid)
        {
        }

        /// <summary>
        /// The directory and count arguments are not copied into LogFileDirectory or MaxFileCount,
        /// which stay null and 0 unless set afterwards.
        /// </summary>
        public ContinuaMessageLogger(Guid deviceGuid, string logFileDirectory, int maxFileCount)
        {
        }

        public void LogOutgoingMessage(string message)
        {
        }


        public void LogIncomingMessage(string message)
        {
        }

        public void Dispose()
        {
        }
    }
}
