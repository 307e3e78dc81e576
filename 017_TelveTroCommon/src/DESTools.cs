using System.IO;
using System.Security.Cryptography;

namespace TelveTro.Common {
    /// <summary>
    /// This class provides methods designed to make use of the .NET framework easier for DES (Data Encryption Standard) encryption/decryption routines.
    /// </summary>
    /// <include file='Examples/P_ZENLELIX_Tools_DESTools.xml' path='API/Member[@name="P_ZENLELIX_Tools_DESTools"]/*'/>
    public static class DESTools {
        /// <summary>
        /// This method creates a deterministic DES cryptography provider, useful for decryption of data passed back
        /// from some other source.  Note that the same key is used for validation and encryption, and is provided rather than
        /// generated.
        /// </summary>
        /// <param name="key">an eight element byte array to use to build the DES cryptography provider.</param>
        /// <returns>a DES cryptography provider using the key passed in as well as the default cryptography settings</returns>
        /// <example><para>The following example decrypts an encrypted byte array using a key created by an external system.  Note that this specific technique can be especially useful when one disparate systems must read data encrypted by some other application.</para>
        /// <code lang="C#">DESTools.Decrypt(cypherText, DESTools.CreateDeterministicProvider(key));</code></example>
        public static DESCryptoServiceProvider CreateDeterministicProvider(byte[] key) {
            // Length in bytes times 8 gives bits, so an 8-byte key gives 64. A null key throws
            // NullReferenceException here, before the size check.
            var keySize = key.Length * 8;
            // DES takes only a 64-bit key, so only an array of exactly 8 bytes gets past this
            // check.
            if (keySize != 64) {
                throw new System.ArgumentException("The key must be a byte array of exactly 8 elements, for a total of 64 bits.");
            }

            // The IV is taken from the key bytes, so a given key and plain text always give the
            // same cipher text. Data encrypted here can only be read back with the same key and
            // the IV set to that key.
            var des = new DESCryptoServiceProvider { KeySize = keySize, Key = key, IV = key };

            return des;
        }

        /// <summary>
        /// Encryption method which uses the <see cref="DESCryptoServiceProvider"/> class
        /// </summary>
        /// <param name="plainText">unencrypted string data to be encrypted</param>
        /// <param name="key">encryption key used to encrypt the String data</param>
        /// <returns>encrypted byte array of binary data</returns>
        public static byte[] Encrypt(string plainText, byte[] key) {
            var des = CreateDeterministicProvider(key);
            return Encrypt(plainText, des);
        }

        /// <summary>
        /// Encrypts a simple string to a byte array using a cryptography provider
        /// </summary>
        /// <param name="plainText">The string to encrypt</param>
        /// <param name="cryptoProvider">The cryptography provider to use for encryption.  Be sure to set the Key and IV properties before encrypting in order to ensure proper encryption.</param>
        /// <returns>a byte array representing the encrypted version of the <paramref name="plainText"/> using the <paramref name="cryptoProvider"/></returns>
        /// <example><para>This example encrypts a basic string using an already constructed cryptography service object, <c>provider</c>, which has already been properly initialized.</para>
        /// <code lang="C#">DESTools.Encrypt ("I want a burrito.", provider);</code></example>
        public static byte[] Encrypt (string plainText, SymmetricAlgorithm cryptoProvider) {
            MemoryStream cypherStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream (cypherStream, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter (cryptoStream);
            // WriteLine adds Environment.NewLine after the text. Decrypt strips one trailing line
            // break to undo this.
            writer.WriteLine (plainText);
            // Closing the writer flushes it and closes the CryptoStream, which writes the final
            // padded block. Reading cypherStream before this would lose the last block.
            writer.Close();
            cryptoStream.Close();
            // MemoryStream.ToArray still works after the stream chain has been closed.
            byte[] result = cypherStream.ToArray();
            cypherStream.Close();

            return result;
        }

        /// <summary>
        /// Decryption method which uses a deterministic <see cref="DESCryptoServiceProvider"/> generated from a <paramref name="key"/>.
        /// </summary>
        /// <param name="cypherText">binary data to be converted to string data using DES decryption that is building with the passed in <paramref name="key"/>.</param>
        /// <param name="key">Key used to build the <see cref="DESCryptoServiceProvider"/> used to decrypt the data.</param>
        /// <returns>decrypted version of the <paramref name="cypherText"/></returns>
        public static string Decrypt(byte[] cypherText, byte[] key) {
            var des = CreateDeterministicProvider(key);
            return Decrypt(cypherText, des);
        }

        /// <summary>
        /// Decrypts a byte array using the passed in provider
        /// </summary>
        /// <param name="cypherText">an already encrypted block of data, in the form of a byte array</param>
        /// <param name="cryptoProvider">The cryptography provider to use to decrypt the data.  Be sure to set the Key and IV properties before decrypting in order to ensure proper encryption.</param>
        /// <returns>the decrypted version of <paramref name="cypherText"/>, according to <paramref name="cryptoProvider"/> settings</returns>
        /// <example><para>This example decrypts an encrypted byte array using the <see cref="CreateDeterministicProvider"/> factory method to create a <see cref="DESCryptoServiceProvider"/> for decryption.  The encrypted data is created prior to the decryption routine by an unspecified external system.  Note that this specific technique can be especially useful when one disparate systems must read data encrypted by some other application</para>
        /// <code lang="C#">DESTools.Decrypt(cypherText, DESTools.CreateDeterministicProvider(key));</code></example>
        public static string Decrypt (byte[] cypherText, SymmetricAlgorithm cryptoProvider) {
            MemoryStream cypherStream = new MemoryStream (cypherText);
            CryptoStream cryptoStream = new CryptoStream (cypherStream, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader m_reader = new StreamReader (cryptoStream);
            // The string is decrypted to the end before the trailing line break is trimmed.
            string plainText = m_reader.ReadToEnd();
            // Null is returned only when the decrypted stream is empty. An empty string that went
            // through Encrypt decrypts to a line break and comes back as "".
            if (plainText.Length == 0) {
                plainText = null;
            } else if (plainText.EndsWith("\r\n", System.StringComparison.Ordinal)) {
                plainText = plainText.Substring(0, plainText.Length - 2);
            } else if (plainText.EndsWith("\n", System.StringComparison.Ordinal) || plainText.EndsWith("\r", System.StringComparison.Ordinal)) {
                plainText = plainText.Substring(0, plainText.Length - 1);
            }

            m_reader.Close();
            cryptoStream.Close();
            cypherStream.Close();

            return plainText;
        }
    }
}
