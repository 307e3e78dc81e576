/*
 * Builds the custom formats screen and checks that its control tree, searched recursively, holds
 * exactly one control named _propertyGrid.
 */
using TelveTro.Practice.Reports.Design;
using Xunit;

namespace Program.Tests.P015
{
    public class CustomFormatScreenTests
    {
        [Fact]
        public void TheCustomFormatsScreenIsMadeWithItsPropertyGrid()
        {
            using (var screen = new CustomFormatScreen())
                Assert.Single(screen.Controls.Find("_propertyGrid", true));
        }
    }
}
