using System;
using System.Security.Cryptography;
using System.Text;

namespace CyvaVio.Authenticator.Desktop.Encryptors
{
    /// <summary>
    /// AES-CBC (PKCS7) of UTF-8 text with a caller's key. EncryptedData holds the 16-byte IV
    /// followed by the cipher text, which is what Decrypt reads.
    /// </summary>
    internal static class AESEncryptor
    {
        internal sealed class Result
        {
            public byte[] EncryptedData { get; set; }
        }

        public static Result Encrypt(string data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(data ?? string.Empty);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    var all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return new Result { EncryptedData = all };
                }
            }
        }

        public static string Decrypt(byte[] data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                var iv = new byte[aes.BlockSize / 8];
                if (data == null || data.Length < iv.Length)
                {
                    throw new CryptographicException("The encrypted data is too short.");
                }
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
