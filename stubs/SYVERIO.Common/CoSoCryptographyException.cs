// Stand-in for SYVERIO.Common's cryptography exception: only the constructor this code calls.
namespace SYVERIO.Common
{
    /// <summary>
    /// Thrown when a configuration node cannot be decrypted.
    /// </summary>
    public class CoSoCryptographyException : CoSoException
    {
        public CoSoCryptographyException(string message) : base(message)
        {
        }
    }
}
