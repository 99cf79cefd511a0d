namespace SYVERIO.Connectivity.Mimeto.Utilities.ConfigSystem
{
    using System;
    using SYVERIO.Common;

    /// <summary>
    /// Thrown by ConfigReader when a configuration file cannot be read, decrypted, verified or validated.
    /// </summary>
    [Feature(Feature.HandleUnrecoverableErrors)]
    public class ConfigException : CoSoException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public ConfigException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">Inner exception</param>
        public ConfigException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
