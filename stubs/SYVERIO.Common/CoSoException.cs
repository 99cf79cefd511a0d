// Stand-in for SYVERIO.Common's base exception: only the constructors this code calls.
using System;

namespace SYVERIO.Common
{
    /// <summary>
    /// Base class of the exceptions thrown by this product's libraries.
    /// </summary>
    public class CoSoException : Exception
    {
        public CoSoException(string message) : base(message)
        {
        }

        public CoSoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
