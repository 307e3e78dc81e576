/*
 * Checks the static TIN validator against accepted and rejected digit groupings, and that deleting
 * the TIN list rejects an empty path but tolerates a missing folder.
 */
using System;
using System.IO;
using TelveTro.Common.Datasharing;
using Xunit;

namespace Program.Tests.P033
{
    public class DatasharingServiceTests
    {
        [Theory]
        [InlineData("123-45-6789", true)]
        [InlineData("12-3456789", true)]
        [InlineData("123456789", false)]
        [InlineData("12-345-6789", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void OnlySocialSecurityAndEmployerNumberFormsAreSharedTins(string tin, bool valid)
        {
            Assert.Equal(valid, DatasharingService.IsValidTin(tin));
        }

        [Fact]
        public void DeletingTheTinListNeedsAPathAndSkipsAFolderThatIsNotThere()
        {
            Assert.Throws<ArgumentException>(() => DatasharingService.DeleteTinList(""));
            // A fresh GUID under the temp path names a folder that does not exist, and the call
            // must return without throwing.
            DatasharingService.DeleteTinList(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        }
    }
}
