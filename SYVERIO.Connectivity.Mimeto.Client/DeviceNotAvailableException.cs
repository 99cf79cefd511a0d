using System;
using SYVERIO.Connectivity.Mimeto.Utilities;

namespace SYVERIO.Connectivity.Mimeto.Client
{
    /// <summary>
    /// Exception for device interactions.
    /// </summary>
    [Feature(Feature.CAT_2_Status)]
    [Feature(Feature.Errors)]
    public class DeviceNotAvailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceNotAvailableException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public DeviceNotAvailableException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceNotAvailableException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">Inner exception</param>
        public DeviceNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
