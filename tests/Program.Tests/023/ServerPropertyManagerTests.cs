using SqlPrereqchk;
using Xunit;

namespace Program.Tests.P023
{
    public class ServerPropertyManagerTests
    {
        [Fact]
        public void AnUnreachableInstanceGivesNull()
        {
            // Nothing listens on port 1 of this machine; the manager's catch turns the failure into null.
            Assert.Null(new ServerPropertyManager().GetStringProperty("127.0.0.1,1", "ProductVersion"));
        }
    }
}
