namespace SYVERIO.Connectivity.Mimeto.Utilities
{
    using System;

    /// <summary>Marks a class or struct as having a specific application-level feature.</summary>
    /// <remarks>Inspired by http://stackoverflow.com/questions/1896518/marking-all-classes-with-custom-attributes </remarks>
    [Ignore]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        /// <summary>
        /// Gets the name of the feature attribute.
        /// </summary>
        public Feature Name { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureAttribute"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the feature.
        /// </param>
        public FeatureAttribute(Feature name)
        {
            // AllowMultiple lets one type carry several features, as ConfigReader does with five.
            this.Name = name;
        }
    }
}
