using SYVERIO.Connectivity.Mimeto.Utilities;
using System;

namespace SYVERIO.Connectivity.Mimeto.Client
{
    /// <summary>
    /// Unlike DeviceNotAvailableException, this type is marked serializable, and its only
    /// constructor takes both a message and an inner exception.
    /// </summary>
    [Serializable]
    [Feature(Feature.CAT_3_Configuration)]
    [Feature(Feature.Errors)]
    public class MimetoServerNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MimetoServerNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">Inner exception</param>
        public MimetoServerNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
