/*
 * Derives a 16-character uppercase hex password from a minute-level timestamp plus a firm ID, and
 * checks a given password against a recent window of minutes. GeneratePassword hashes the
 * formatted time and ID with SHA-256, then ShortenHalf keeps halving the result. ValidatePassword
 * regenerates the password for the current UTC minute and earlier minutes and compares each one.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

namespace CyvaVio.Authenticator.Desktop.PasswordGenerator
{
    public class Generator
    {
        /// <summary>
        /// Number of earlier minutes ValidatePassword tries. The loop bound is inclusive, so 15
        /// means 16 timestamps: now, and each minute back to now minus 15.
        /// </summary>
        private static readonly Int32 s_passwordExpireTimeout = 15;

        public static string GeneratePassword(DateTime dt, string firmId)
        {
            // The format drops seconds, so any two times in the same minute give the same
            // password. The invariant culture keeps the string identical on every machine.
            string rawData = dt.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture) + firmId;
            rawData = ComputeSha256Hash(rawData).ToUpper();
            // The hex digest is 64 characters, so two halvings run: 64 to 32 to 16.
            while (rawData.Length > 16)
            {
                rawData = ShortenHalf(rawData);
            }

            return rawData;
        }

        private static string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));
                var builder = new StringBuilder();
                for (var i = 0; i < bytes.Length; i++)
                {
                    builder.Append(bytes[i].ToString("x2", CultureInfo.InvariantCulture));
                }
                return builder.ToString();
            }
        }
        
        public static bool ValidatePassword(string password, string firmId)
        {
            DateTime validationTime = DateTime.UtcNow;
            for (int index = 0; index <= s_passwordExpireTimeout; index++)
            {
                string pass = GeneratePassword(validationTime.AddMinutes(-1 * index), firmId);
                // The comparison is case-sensitive, so lowercase input never matches the
                // uppercased output.
                if (password == pass)
                {
                    return true;
                }
            }
            return false;
        }

        public static string ShortenHalf(string src)
        {
            string shorter = "";
            for (int index = 0; index < src.Length; index++)
            {
                // Keeps only even indexes: "a1b2c3" becomes "abc". An odd length keeps the last
                // character, so 5 characters become 3.
                if (index % 2 == 0)
                {
                    shorter += src[index];
                }
            }
            return shorter;
        }
    }
}
