using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
    /// <summary>
    /// Small helpers shared by the sign-in code: PKCE verifier and challenge (RFC 7636, S256),
    /// base64url decoding of JWT parts, and typed settings read from environment variables.
    /// </summary>
    internal static class CommonHelpers
    {
        /// <summary>
        /// 32 random bytes as base64url text (43 characters).
        /// </summary>
        public static string GenerateCodeVerifier()
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Base64UrlEncode(bytes);
        }

        /// <summary>
        /// The base64url SHA-256 of the verifier's ASCII text.
        /// </summary>
        public static string GetCodeChallenge(string codeVerifier)
        {
            using (var sha256 = SHA256.Create())
            {
                return Base64UrlEncode(sha256.ComputeHash(Encoding.ASCII.GetBytes(codeVerifier)));
            }
        }

        public static string Base64UrlEncode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Decodes base64url (or plain base64) text, padding it as needed, into UTF-8 text.
        /// </summary>
        public static string DecodeBase64(string base64)
        {
            var s = base64.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        /// <summary>
        /// The variable converted to T, or defaultValue when it is unset or cannot be converted (the
        /// latter is logged).
        /// </summary>
        public static T GetEnvironmentVariable<T>(string name, T defaultValue, Log log)
        {
            var value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
            catch (Exception e)
            {
                log?.LogWarning($"Environment variable {name} has an invalid value: {e.Message}");
                return defaultValue;
            }
        }
    }
}
