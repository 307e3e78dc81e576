/*
 * Encrypts strings with AES in CBC mode with PKCS7 padding and carries the result as Base64 text.
 * Decryption reverses both steps with the same key string. Each call builds its own Aes object
 * from the key, so calls share no state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TelveTro.Common
{
    public static class EncryptionTools
    {
        public static readonly string DefaultKey = @"PLACEHOLDER_DEFAULT_KEY_32_BYTES";

        /// <summary>
        /// The ciphertext is the UTF-8 byte count rounded up to whole 16-byte blocks, always adding
        /// at least one byte of padding: 5 bytes give 16 bytes (24 Base64 characters), and 16 bytes
        /// give 32.
        /// </summary>
        public static string EncryptAndEncodeAES(this string plainText, string key)
        {
            var encryptedValue = Encrypt(plainText, key);
            return Convert.ToBase64String(encryptedValue);
        }

        public static string DecodeAndDecrpytAES(this string value, string key)
        {
            // Non-Base64 input throws FormatException here. A wrong key or damaged data usually
            // surfaces as a CryptographicException from the padding check.
            var encodedValue = Convert.FromBase64String(value);
            return Decrypt(encodedValue, key);
        }

        private static Aes GetAesObject(string key)
        {
            // The key string's UTF-8 bytes become the AES key, so they must total 16, 24 or 32
            // bytes. 32 ASCII characters select AES-256, and any other length makes the Key setter
            // throw.
            var bytes = Encoding.UTF8.GetBytes(key);
            var iv = new byte[16];

            var aesObject = Aes.Create("AES");
            aesObject.Key = bytes;
            aesObject.IV = iv;
            aesObject.Mode = CipherMode.CBC;
            aesObject.Padding = PaddingMode.PKCS7;
            return aesObject;
        }

        private static byte[] Encrypt(string plainText, string key)
        {
            var aesObject = GetAesObject(key);
            return EncryptStringToBytesAES(plainText, aesObject);
        }

        private static byte[] EncryptStringToBytesAES(string plainText, SymmetricAlgorithm aesObject)
        {
            byte[] encrypted;

            var encryptor = aesObject.CreateEncryptor(aesObject.Key, aesObject.IV);
            using (var memoryStream = new MemoryStream())
            {
                // Disposing the writer closes the crypto stream, which writes the final padded
                // block. ToArray runs only after that, or the last block would be missing.
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(plainText);
                    }
                }
                encrypted = memoryStream.ToArray();
            }
            return encrypted;
        }

        private static string Decrypt(byte[] encryptedValue, string key)
        {
            var aesObject = GetAesObject(key);
            return DecryptStringFromBytesAES(encryptedValue, aesObject);
        }

        private static string DecryptStringFromBytesAES(byte[] cipherText, Aes aesObject)
        {
            string plaintext;

            var decryptor = aesObject.CreateDecryptor(aesObject.Key, aesObject.IV);
            using (var memoryStream = new MemoryStream(cipherText))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    using (var streamReader = new StreamReader(cryptoStream))
                    {
                        plaintext = streamReader.ReadToEnd();
                    }
                }
            }
            return plaintext;
        }
    }
}
