namespace SYVERIO.Connectivity.Mimeto.Utilities.Extensions.Strings
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>A collection of extension methods on the string class.</summary>
    public static class StringExtensions
    {
        /// <summary>One chraracter ellipsis.</summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "This is more convenient than many calls to char.")]
        private const string Ellipsis = "…";

        /// <summary>Concatenates an ellipsis to value if it is longer than the given maximum string length.</summary>
        /// <param name="value">The value to extended the ellipsis method on.</param>
        /// <param name="maxStringLength">The maximum length of the string.</param>
        /// <returns>The value with or without an ellipsis, depending on whether it is longer than maxStringLength.</returns>
        public static string WithEllipsis(this string value, int maxStringLength)
        {
            // maxStringLength must be at least 2, so at least one original character is kept next
            // to the ellipsis.
            if (maxStringLength <= Ellipsis.Length)
            {
                throw new ArgumentOutOfRangeException("maxStringLength", maxStringLength, "The maximum string length is too small. It must be greater than the length of the ellipsis.");
            }

            // A null value throws NullReferenceException here; it is not checked.
            if (value.Length <= maxStringLength)
            {
                return value;
            }
            
            // For example, "abcdef" with a maximum of 4 gives "abc…", which is exactly 4
            // characters long.
            return value.Substring(0, maxStringLength - Ellipsis.Length) + Ellipsis;
        }
    }
}
