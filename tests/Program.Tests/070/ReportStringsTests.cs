/*
 * Checks that report text is looked up rather than taken as stored. One test reads layout captions
 * by resource name. The other builds a small in-memory report definition table and asks for the
 * descriptions of a standard report, a subreport and a standard chart file.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P070
{
    public class ReportStringsTests
    {
        [Fact]
        public void ALayoutUpdateReadsItsCaptionsByResourceName()
        {
            Assert.Equal("Legend", ReportUtility.GetLayoutStringResource("Header_Legend"));
            Assert.Equal("Page [Page Number] of [Page Count]", ReportUtility.GetLayoutStringResource("Formula_PageNumber_PageCount"));
        }

        [Fact]
        public void StandardReportsAndTheirSubreportsAreNamedByGuid()
        {
            var table = new DataTable();
            table.Columns.Add("report_type_KEY", typeof(int));
            table.Columns.Add("report_definition_guid", typeof(Guid));
            table.Columns.Add("license__report_definition_guid", typeof(Guid));
            table.Columns.Add("description", typeof(string));
            table.Columns.Add("parent__report_definition_KEY", typeof(int));
            // The stored description "stored" is not what comes back: for a standard report the
            // test expects the text tied to the report's GUID.
            DataRow standard = table.Rows.Add((int)ReportType.StandardReport, ReportDefinition.InvoiceJournalGuid, Guid.Empty, "stored", DBNull.Value);
            // This row has a parent key of 1 and stores the subreport's description constant,
            // which is expected to come back as the translated caption.
            DataRow subReport = table.Rows.Add((int)ReportType.Invoice, Guid.Empty, Guid.Empty, ReportDefinition.InvoiceARAgingSubReportDescription, 1);

            Assert.Equal("Invoice Journal", ReportDefinition.GetDescription(standard, CultureInfo.InvariantCulture));
            Assert.Equal("A/R Aging", ReportDefinition.GetDescription(subReport, CultureInfo.InvariantCulture));
            // A standard chart is described from its file name alone.
            Assert.Equal("Client Key Totals", CultureInfo.InvariantCulture.GetStandardChartDescription("Client_KeyTotals.xml"));
        }
    }
}
