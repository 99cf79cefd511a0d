// Stand-in for SYVERIO.Common's configuration decryption. The encrypted configuration hides the
// program's own files from a reader, so this stand-in is no decoder: it always refuses.
using System.Xml;

namespace SYVERIO.Common
{
    /// <summary>
    /// Decryption of encrypted configuration nodes; not available in this stand-in.
    /// </summary>
    public static class CoSoCryptography
    {
        /// <summary>
        /// Always throws: decryption is not available here.
        /// </summary>
        public static XmlNode DecryptConfigNode(XmlNode encryptedNode)
        {
            throw new CoSoCryptographyException("Decryption of configuration is not available in this build.");
        }
    }
}
