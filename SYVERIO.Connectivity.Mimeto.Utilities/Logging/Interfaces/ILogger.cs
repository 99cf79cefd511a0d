/*
 * Disposable logging contract with a read-only last error and file name, a settable Enabled flag,
 * and a Log method taking one message string.
 */
using System;

namespace SYVERIO.Connectivity.Mimeto.Utilities.Logging.Interfaces
{
	public interface ILogger : IDisposable
    {
        string LastErrorMessage
        {
            get;
        }

        string FileName
        {
            get;
        }

        bool Enabled
        {
            get;
            set;
        }

        void Log(string message);
    }
}
