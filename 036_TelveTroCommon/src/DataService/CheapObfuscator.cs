/*
 * Encodes a string as three-digit decimal groups and decodes it back: each character code c
 * becomes (256 - c) mod 256, and applying the same negation again restores it.
 */
using System;
using System.Globalization;
using System.Text;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Just for slightly obscuring data strings in the database.
    /// </summary>
    public sealed class CheapObfuscator
    {
        private CheapObfuscator()
        {
        }

        public static string Obfuscate(string plaintext)
        {
            // Inspired by XKCD from August 24, 2007, http://xkcd.com/#53
            StringBuilder sb = new StringBuilder();
            foreach (char ch in plaintext)
            {
                int c = Convert.ToInt32(ch, CultureInfo.InvariantCulture);
                // NOT followed by an increment is two's complement negation, and the byte cast
                // keeps only the low eight bits. For 'A' (65), ~65 is -66, which casts to 190 and
                // increments to 191, written "191".
                byte b = unchecked( (byte) (~ c) );
                unchecked { ++b; }
                string s = b.ToString("D3", CultureInfo.InvariantCulture);
                sb.Append(s);
            }
            return sb.ToString();
        }

        public static string Clarify(string obfuscated)
        {
            StringBuilder sb = new StringBuilder();
            byte b = 0;
            for (int i = 0; i < obfuscated.Length; i = unchecked( i + 3 ))
            {
                // Requires a length that is a multiple of three, because Substring needs three
                // characters at each step. "191" gives 64 after the NOT and 65 ('A') after the
                // increment.
                b = Convert.ToByte(obfuscated.Substring(i, 3), CultureInfo.InvariantCulture);
                b = unchecked( (byte) (~ b) );
                unchecked { ++b; }
                sb.Append(Convert.ToChar(b, CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }
    }
}
