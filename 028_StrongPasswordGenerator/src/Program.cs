using System;
using System.Security.Cryptography;
using System.Web.Security; // Add reference to System.Web to use Membership class

namespace StrongPasswordGenerator
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            int count = 1;
            int minLength = 40;
            int maxLength = 50;
            int numberOfNonAlphanumericCharacters = 10;

            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                for (int counter = 0; counter < count; counter++)
                {
                    byte[] buffer = new byte[4];
                    random.GetBytes(buffer);
                    // Maps a random 32-bit value onto 40..50 inclusive (11 values); 2^32 is not a
                    // multiple of 11, so lower lengths are very slightly more likely.
                    int length = minLength + (int)(BitConverter.ToUInt32(buffer, 0) % (uint)(maxLength - minLength + 1));

                    string password;

                    // Regenerates until every set matches; since each character set needs only one
                    // hit, a 40+ character password rarely takes more than a few tries.
                    do
                    {
                        password = Membership.GeneratePassword(length, numberOfNonAlphanumericCharacters); // Generate a random password
                    } while (!MeetsCriteria(password)); // for making sure character sequences present, as GeneratePassword doesn't care

                    Console.WriteLine(password);
                }
            }

            return 0;
        }

        private static bool MeetsCriteria(string password)
        {
            // The symbol set must overlap GeneratePassword's punctuation, otherwise the loop above
            // could never end.
            char[][] requiredCharSets = {
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray(),
            "abcdefghijklmnopqrstuvwxyz".ToCharArray(),
            "0123456789".ToCharArray(),
            "!@#$%^&*()_-+=[]{}|\\/;':\",.<>?".ToCharArray()
            };

            foreach (char[] charSet in requiredCharSets)
            {
                // A return of -1 for any set fails the check.
                if (password.IndexOfAny(charSet) < 0) // No characters of at least one character set are in the password, as IndexOfAny returns -1 if none are present.
                    return false;
            }

            return true;
        }
    }
}
