namespace SYVERIO.Connectivity.Mimeto.Utilities
{
    using System;

    /// <summary>
    /// Declares that the given element should be ignored when its usage is computed.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    [Ignore]
    public sealed class IgnoreAttribute : Attribute
    {
    }
}
