/*
 * Checks Generator's temporary passwords. A password is 16 characters long. It is accepted for the
 * same firm number when made now or 10 minutes ago. It is refused for another firm number, when
 * made 20 minutes ago, or when lowercased. ShortenHalf keeps the characters at even indexes.
 */
using System;
using CyvaVio.Authenticator.Desktop.PasswordGenerator;
using Xunit;

namespace Program.Tests.P012
{
    public class GeneratorTests
    {
        [Fact]
        public void TemporaryPasswordIsAcceptedForItsFirmWithinFifteenMinutesOnly()
        {
            string current = Generator.GeneratePassword(DateTime.UtcNow, "12345");
            Assert.Equal(16, current.Length);
            Assert.True(Generator.ValidatePassword(current, "12345"));
            Assert.True(Generator.ValidatePassword(Generator.GeneratePassword(DateTime.UtcNow.AddMinutes(-10), "12345"), "12345"));

            Assert.False(Generator.ValidatePassword(current, "54321"));
            // Twenty minutes is past the fifteen-minute window, while ten minutes is inside it.
            Assert.False(Generator.ValidatePassword(Generator.GeneratePassword(DateTime.UtcNow.AddMinutes(-20), "12345"), "12345"));
            Assert.False(Generator.ValidatePassword(current.ToLowerInvariant(), "12345"));
        }

        [Fact]
        public void ShortenHalfKeepsTheCharactersAtEvenPositions()
        {
            // "ABCDEF" keeps indexes 0, 2 and 4, which gives "ACE".
            Assert.Equal("ACE", Generator.ShortenHalf("ABCDEF"));
        }
    }
}
