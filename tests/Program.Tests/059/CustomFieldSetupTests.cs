using TelveTro.Practice.Presentation.Setup;
using Xunit;

namespace Program.Tests.P059
{
    public class CustomFieldSetupTests
    {
        [Fact]
        public void ACustomFieldScreenIsTitledAfterItsTable()
        {
            // A null second argument leaves the title made from the table name alone.
            Assert.Equal("Client Custom Fields", CustomFieldSetupControl.GetTitle("Client", null));
        }
    }
}
