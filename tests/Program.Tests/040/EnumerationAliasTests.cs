using System.Globalization;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P040
{
    public class EnumerationAliasTests
    {
        [Fact]
        public void AValueWithAliasesIsDescribedByItsFirstMember()
        {
            // Without a description resource the member name is shown (lists, titles), whichever alias the code named.
            Assert.Equal("StandardReport", CultureInfo.InvariantCulture.GetDescription(ReportType.Reports));
            Assert.Equal("ScheduledPhoneCall", CultureInfo.InvariantCulture.GetDescription(ScheduleItemType.PhoneCall));
        }
    }
}
