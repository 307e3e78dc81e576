/*
 * Runs the password generator through the entry point with standard output captured. It expects
 * exit code 0 and a single password of 40 to 50 characters that contains upper case, lower case,
 * digits and at least one other character.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.P028
{
    public class StrongPasswordGeneratorTests
    {
        [Fact]
        public void PrintsOnePasswordOfFortyToFiftyCharactersWithEveryCharacterSet()
        {
            var output = new StringWriter();
            TextWriter saved = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, EntryPoint.Run("StrongPasswordGenerator"));
            }
            finally
            {
                // The console writer is restored in finally, so later tests still write to the
                // real output.
                Console.SetOut(saved);
            }

            // Trim removes the line break after the password, which would otherwise count toward
            // the length.
            string password = output.ToString().Trim();
            Assert.InRange(password.Length, 40, 50);
            Assert.Contains(password, char.IsUpper);
            Assert.Contains(password, char.IsLower);
            Assert.Contains(password, char.IsDigit);
            Assert.Contains(password, c => !char.IsLetterOrDigit(c));
        }
    }
}
