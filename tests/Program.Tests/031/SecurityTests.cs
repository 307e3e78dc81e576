/*
 * A SaltedHash built from the same password and salt must repeat its hash, while a change of
 * letter case must not. A new SaltedHash must draw a fresh salt. An authorization string with only
 * three bar-separated fields must throw SecurityException.
 */
using System.Security;
using TelveTro.Common.Security;
using Xunit;

namespace Program.Tests.P031
{
    public class SecurityTests
    {
        [Fact]
        public void APasswordMatchesItsStoredSaltedHashAndNoOtherDoes()
        {
            var stored = new SaltedHash("Correct horse");

            Assert.Equal(stored.Hash, new SaltedHash("Correct horse", stored.Salt).Hash);
            Assert.NotEqual(stored.Hash, new SaltedHash("correct horse", stored.Salt).Hash);
            Assert.NotEqual(stored.Salt, new SaltedHash("Correct horse").Salt);
        }

        [Fact]
        public void AnAuthorizationStringWithMissingFieldsIsRefused()
        {
            Assert.Throws<SecurityException>(() => new AuthorizationToken("a|b|c"));
        }
    }
}
