/*
 * Opens a new firm, then checks that the invoice and statement layouts it is given each name their
 * subreport by a fixed GUID attribute in the layout text.
 */
using TelveTro.Practice.Reports.CustomLayout;
using Xunit;

namespace Program.Tests.P070
{
    public class StandardLayoutTests
    {
        [Fact]
        public void ANewFirmGetsTheInvoiceAndStatementLayoutsWithTheirSubReportsLinked()
        {
            new P037.Firm("Firm").Open();

            Assert.Contains("SubReportGuid=\"416E16BF-EF96-44A6-A313-F74722940B74\"", CustomReportLayout.NewInvoiceLayoutForNewFirm);
            Assert.Contains("SubReportGuid=\"085C85C6-664F-43D2-9105-3858FA6DE92B\"", CustomReportLayout.NewStatementLayoutForNewFirm);
        }
    }
}
