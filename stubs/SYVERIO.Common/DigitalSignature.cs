// Stand-in for SYVERIO.Common's XML signature helpers, over System.Security.Cryptography.Xml.
using System.Security.Cryptography.Xml;
using System.Xml;

namespace SYVERIO.Common
{
    /// <summary>
    /// Checks and removes the enveloped signature of an XML document.
    /// </summary>
    public static class DigitalSignature
    {
        /// <summary>
        /// True when the document holds one signature and it verifies with the key in its KeyInfo.
        /// </summary>
        public static bool VerifyXml(XmlDocument document)
        {
            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
            {
                return false;
            }
            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signatures[0]);
            return signedXml.CheckSignature();
        }

        /// <summary>
        /// Removes the signature element from the document.
        /// </summary>
        public static void DeleteSignature(XmlDocument document)
        {
            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count > 0)
            {
                signatures[0].ParentNode.RemoveChild(signatures[0]);
            }
        }
    }
}
