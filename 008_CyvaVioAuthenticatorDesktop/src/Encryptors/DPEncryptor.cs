using System.Security.Cryptography;

namespace CyvaVio.Authenticator.Desktop.Encryptors
{
    /// <summary>
    /// Windows data protection (DPAPI) for secrets kept on disk for one user or machine.
    /// </summary>
    internal static class DPEncryptor
    {
        public static byte[] Encrypt(byte[] data, DataProtectionScope scope)
        {
            return ProtectedData.Protect(data, null, scope);
        }

        public static byte[] Decrypt(byte[] data, DataProtectionScope scope)
        {
            return ProtectedData.Unprotect(data, null, scope);
        }
    }
}
