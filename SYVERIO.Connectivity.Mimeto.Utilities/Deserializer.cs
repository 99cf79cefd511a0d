namespace SYVERIO.Connectivity.Mimeto.Utilities
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>Transforms one representation to another.</summary>
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    [Feature(Feature.HandleUnrecoverableErrors)]
    public static class Deserializer
    {
        /// <summary>Transforms an XmlDocument into the given result type using XmlSerializer.</summary>
        /// <typeparam name="T">The result type (must be a reference type).</typeparam>
        /// <param name="document">The document to deserialize.</param>
        /// <returns>The deserialized document (or null if it is not of the result type).</returns>
        public static T FromDocument<T>(XmlDocument document)
            where T : class
        {
            if (document == null)
            {
                throw new ArgumentNullException("document", "The XmlDocument must not be null.");
            }

            object result;

            using (Stream writer = new MemoryStream())
            {
                // Round-tripping through a stream lets XmlSerializer read the document; the
                // position must be reset to 0, or Deserialize would start at the end.
                document.Save(writer);
                writer.Position = 0;

                var serializer = new XmlSerializer(typeof(T));
                result = serializer.Deserialize(writer);
            }

            // A root that maps to another type gives null rather than an exception.
            return result as T;
        }
    }
}
