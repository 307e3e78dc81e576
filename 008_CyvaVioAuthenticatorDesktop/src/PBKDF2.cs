using System;
using System.Security.Cryptography;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// Helper class to create and verify PBKDF2 hashed values.
    /// </summary>
    /// <remarks>
    /// The Password-Based Key Derivation Function 2 (PBKDF2)
    /// produces a cryptographically strong hash of data and
    /// based on the number of iterations specified.
    /// Hashed values in the form: &lt;hashed value&gt;|&lt;salt&gt;|&lt;iteration count&gt;
    /// Base64 encoded values.
    /// Example:
    /// GCRKxiUVZEegwINvlZL5Ew==|NLRJ5kI1neD0wXYo5aZPnRzeu+AEMTJWn8AEaYznW/E=|AQAAAA==
    /// </remarks>
    /// <since>13.1.0</since>
    internal static class PBKDF2
    {
        /// <summary>
        /// The default iteration count is just 1 since Auth0 DB connection uses PBKDF2 with 1 iteration.
        /// </summary>
        private const int DefaultIterationCount = 1;

        /// <summary>
        /// The default salt size matches the Auth0 DB connection's specification.
        /// </summary>
        private const int DefaultSaltSize = 32;

        /// <summary>
        /// The default length actually should be 10 bytes; but the Auth0 server-side implementation
        /// is a bit bugged, so its hashed value is actually 20 bytes.
        /// </summary>
        private const int DefaultHashLength = 20;

        /// <summary>
        /// Delimiter which separates the hashed value, salt and iteration count values.
        /// </summary>
        private const char Delimiter = '|';

        /// <summary>
        /// Returns "&lt;hash&gt;|&lt;salt&gt;|&lt;count&gt;", each part Base64. Rfc2898DeriveBytes
        /// picks a fresh random 32-byte salt, so hashing the same value twice gives different
        /// strings and only Verify can compare them. A null or empty value throws.
        /// </summary>
        public static string HashValue(string val)
        {
            if (string.IsNullOrEmpty(val)) { throw new ArgumentException("val"); }
            var PBKDF2 = new Rfc2898DeriveBytes(val, DefaultSaltSize, DefaultIterationCount);
            // The count is stored as the raw BitConverter bytes in machine byte order. For a count
            // of 1 on a little-endian machine that is 01 00 00 00, encoded as "AQAAAA==".
            return Convert.ToBase64String(PBKDF2.GetBytes(DefaultHashLength)) + Delimiter +
                   Convert.ToBase64String(PBKDF2.Salt) + Delimiter +
                   Convert.ToBase64String(BitConverter.GetBytes(PBKDF2.IterationCount));
        }

        public static bool Verify(string val, string hashedVal)
        {
            if (string.IsNullOrEmpty(val)) { throw new ArgumentException("val"); }
            if (string.IsNullOrEmpty(hashedVal))
            {
                log.LogError("Verify IsNullOrEmpty, return false");
                return false;
            }

            // Parts after the third are ignored.
            var hashedParts = hashedVal.Split(Delimiter);
            if (hashedParts.Length < 3)
            {
                log.LogError($"Verify {nameof(hashedVal)}.Split = {hashedParts.Length}, return false");
                return false;
            }

            // Malformed Base64 throws FormatException rather than returning false. A count part
            // shorter than 4 bytes also throws, from ToInt32.
            var hashedBytes = Convert.FromBase64String(hashedParts[0]);
            var hashedSalt = Convert.FromBase64String(hashedParts[1]);
            var hashedIterations = BitConverter.ToInt32(Convert.FromBase64String(hashedParts[2]), 0);
            if (hashedBytes.Length == 0 ||
                hashedSalt.Length == 0 ||
                hashedIterations <= 0)
            {
                log.LogError($"Verify {nameof(hashedBytes)}.Length = {hashedBytes.Length}, " +
                             $"{nameof(hashedSalt)}.Length = {hashedSalt.Length}, " +
                             $"{nameof(hashedIterations)} = {hashedIterations}, " +
                             "return false");
                return false;
            }

            // Rederives with the stored salt and count and asks for exactly as many bytes as were
            // stored, so a stored hash of any length can be checked.
            var PBKDF2 = new Rfc2898DeriveBytes(val, hashedSalt, hashedIterations);
            return Compare(PBKDF2.GetBytes(hashedBytes.Length), hashedBytes);
        }

        // Used this instead of SequenceEqual to avoid additional references
        private static bool Compare(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) { return false; }

            for (var i = 0; i != a.Length; i++)
            {
                if (a[i] != b[i]) { return false; }
            }
            return true;
        }

        private static readonly Log log = new Log(typeof(PBKDF2));
    }
}
