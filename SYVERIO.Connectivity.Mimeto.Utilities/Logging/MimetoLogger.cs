using System;

namespace SYVERIO.Connectivity.Mimeto.Utilities.Logging
{
    /// <summary>
    /// Every method body is empty, so calls are accepted and produce no output.
    /// </summary>
    [Ignore]
    public static class MimetoLogger
    {
        ///<summary>
        /// Initializes the Mimeto Logger.
        ///</summary>
        ///<param name="filename"></param>
        public static void Initialize(string filename)
        {
        }

        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="message"></param>
        public static void Log(string message)
        {
        }


        public static void Log(string message, Exception e)
        {
        }

        public static void Log(Guid deviceGuid, string message)
        {
        }


    }
}
