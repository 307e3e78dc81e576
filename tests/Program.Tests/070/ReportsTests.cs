/*
 * Tests report code by reaching types and members by name through reflection, with binding flags
 * that include non-public ones. It covers four areas: building and validating report requests from
 * a definition row, running a branded report over a data set into pages, exporting a generated
 * report to a text file, and the multi-report viewer's page box. The static constructor registers
 * a brand resource manager once if none is set. New and RunOver create report objects from the
 * reports assembly for the tests to use.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DataDynamics.ActiveReports;
using TelveTro.Common;
using TelveTro.Practice.AppCommon.Constants;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using Xunit;

namespace Program.Tests.P070
{
    public class ReportsTests
    {
        private static readonly Assembly Reports = typeof(ReportRequestBuilder).Assembly;
        /// <summary>
        /// Public and non-public, static and instance, so New and the method lookups find members
        /// whatever their access.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        static ReportsTests()
        {
            // Registers only when no brand exists yet, so one already set by another test class is
            // kept.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", CommonStrings.ResourceManager);
        }

        /// <summary>
        /// true makes GetType throw on an unknown name; Any lets Activator use a non-public
        /// constructor that matches args.
        /// </summary>
        private static object New(string type, params object[] args) =>
            Activator.CreateInstance(Reports.GetType(type, true), Any, null, args, null);

        // A branded report with a detail line bound to the "name" column of the data source.
        private static ActiveReport RunOver(DataSet data)
        {
            var report = (ActiveReport)New("TelveTro.Practice.Reports.Custom.BrandedReport");
            // One detail text box bound to the name column prints each data row's name.
            var detail = report.Sections.Add(SectionType.Detail, "Detail");
            detail.Controls.Add(new TextBox { Name = "Name", DataField = "name" });
            report.DataSource = data;
            // Generate is called through reflection with the report, the title and false; the
            // title becomes the document name checked later.
            typeof(ReportExtensionMethods).GetMethod("Generate", Any).Invoke(null, new object[] { report, "Client List", false });
            return report;
        }

        private static DataSet Clients(int rows)
        {
            var ds = new DataSet();
            var t = ds.Tables.Add("Client");
            t.Columns.Add("name");
            // Names run from Client 1 to Client N, so three rows end with Client 3.
            for (int i = 1; i <= rows; i++) t.Rows.Add("Client " + i);
            return ds;
        }

        [Fact]
        public void ReportRequestBuilder_BuildsARequest()
        {
            var definitions = ReportRequestBuilder.BuildReportInformation(NewDefinitionRow());
            // With no request rows yet, the definitions count as missing requests and fail
            // validation.
            Assert.True(ReportRequestBuilder.MissingReportRequests(definitions));
            Assert.Throws<InvalidOperationException>(() => ReportRequestBuilder.ValidateReportRequests(definitions));

            var options = new UserReportOptions { ReportDateOption = ReportDateOption.Custom, ReportDate = new DateTime(2024, 3, 31) };
            var requests = definitions.Tables[ReportRequestEntity._TableName];
            // Chooses the AddRequest overload by its six parameters: table, definition key 42,
            // title, report date, source data and options.
            typeof(ReportRequestBuilder).GetMethods(Any).Single(m => m.Name == "AddRequest" && m.GetParameters().Length == 6)
                .Invoke(null, new object[] { requests, 42, "Client List", options.ReportDate, new ReportSourceData(), options });

            ReportRequestBuilder.ValidateReportRequests(definitions);
            DataRow request = requests.Rows[0];
            Assert.Equal(42, Convert.ToInt32(request["report_definition_KEY"]));
            Assert.Equal(new DateTime(2024, 3, 31), (DateTime)request["report_date"]);
            Assert.Contains("Client List", (string)request["report_title"]);
            Assert.False(string.IsNullOrEmpty((string)request["user_options"]));
        }

        private static DataRow NewDefinitionRow()
        {
            var ds = new DataSet();
            ReportDefinitionEntity.Instance.FillSchema(ds, false);
            var t = ds.Tables[ReportDefinitionEntity._TableName];
            var row = t.NewRow();
            // Only columns that reject nulls and are not auto-increment get values: "x" for
            // strings, a new Guid, today's date, otherwise 1 converted to the column type (1 for
            // an int column, true for a bool), enough for Rows.Add to accept the row.
            foreach (DataColumn c in t.Columns)
                if (!c.AllowDBNull && !c.AutoIncrement)
                    row[c] = c.DataType == typeof(string) ? (object)"x" : c.DataType == typeof(Guid) ? Guid.NewGuid() : c.DataType == typeof(DateTime) ? DateTime.Today : Convert.ChangeType(1, c.DataType);
            t.Rows.Add(row);
            return row;
        }

        [Fact]
        public void CustomReport_RunsOverADataSetIntoPages()
        {
            var report = RunOver(Clients(120));
            // 120 one-line rows take more than one page.
            Assert.True(report.Document.Pages.Count > 1);
            Assert.Equal("Client List", report.Document.Name);
        }

        [Fact]
        public void Export_WritesItsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "p070_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Wraps a three-row report; the second constructor argument is null.
                var cached = New("TelveTro.Practice.Reports.ReportOutput.CachedGeneratedReport", RunOver(Clients(3)), null);
                Reports.GetType("TelveTro.Practice.Reports.ReportOutput.ReportOutputUtility", true).GetMethods(Any).First(m => m.Name == "OutputToFile" && m.GetParameters().Length == 5)
                    .Invoke(null, new object[] { cached, ReportExportType.TextExport, ReportExportDestination.File, folder, null });
                // The folder was new, so Single proves the export wrote exactly one file.
                string file = Directory.GetFiles(folder).Single();
                Assert.Contains("Client 3", File.ReadAllText(file));
            }
            finally { Directory.Delete(folder, true); }
        }

        [Fact]
        public void APageTypedInThePageBoxIsShownHoweverTheBoxWasLeftBefore()
        {
            // Not disposed: disposing reaches into fields of the outside viewer that its stand-in lacks.
            var viewer = new TelveTro.Practice.Reports.ReportViewer.MultiReportViewer();
            var document = new DataDynamics.ActiveReports.Document.Document();
            for (int i = 0; i < 10; i++) document.Pages.Add(new DataDynamics.ActiveReports.Document.Page());
            viewer.Document = document;
            // The page box is the only text box in the viewer's only tool strip.
            var box = viewer.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.OfType<System.Windows.Forms.ToolStripTextBox>().Single();
            // Calls the host's protected On methods by name, raising focus events in a chosen
            // order without real focus.
            void Raise(params string[] events) { foreach (var e in events) typeof(System.Windows.Forms.ToolStripControlHost).GetMethod("On" + e, Any).Invoke(box, new object[] { EventArgs.Empty }); }

            // Left by mouse (LostFocus, then Leave) with the page unchanged.
            Raise("Enter", "GotFocus", "LostFocus", "Leave");
            // Then a page typed and left by keyboard (Leave, then LostFocus), twice.
            foreach (var page in new[] { 7, 9 })
            {
                Raise("Enter", "GotFocus");
                box.Text = page.ToString();
                Raise("Leave", "LostFocus");
                // The typed page is shown whichever of Leave and LostFocus came first.
                Assert.Equal(page, viewer.ReportViewer.CurrentPage);
            }
        }
    }
}
