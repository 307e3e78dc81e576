/*
 * Expects EntryPoint.Run with StringToHashCode to return the hash of the first argument, ignoring
 * any later ones, and to return 0 when given no argument.
 */
using Xunit;

namespace Program.Tests.P004
{
    public class StringToHashCodeTests
    {
        [Fact]
        public void ExitCodeIsTheHashOfTheFirstArgumentAndZeroWithNone()
        {
            Assert.Equal("FirmName".GetHashCode(), EntryPoint.Run("TelveTro.Common.StringToHashCode", "FirmName", "ignored"));
            Assert.Equal(0, EntryPoint.Run("TelveTro.Common.StringToHashCode"));
        }
    }
}
