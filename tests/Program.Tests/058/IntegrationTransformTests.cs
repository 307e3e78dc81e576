/*
 * Converts integration XML to typed DataSets and back, and checks the import queue. The shared
 * invoice XML, made of a header element and two invoice records, is fed to IntegrationTransform.
 * The tests then check the typed tables, the error list, and the IntegrationDocument built from
 * the result. One test builds a nested DataSet by hand, writes it out with TransformDataSet and
 * reads it back with TransformXml. The import-queue test reads the manager's private lane by
 * reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using TelveTro.Practice.Com;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Import;
using Xunit;

namespace Program.Tests.P058
{
    public class IntegrationTransformTests
    {
        /// <summary>
        /// The first invoice has three decimal places and an empty Discount; the second has a whole
        /// amount and a Discount, so both type conversion and empty-to-null are covered.
        /// </summary>
        private const string InvoiceXml =
            "<IntegrationData ApplicationID=\"2024 Writeup\" UserID=\"jdoe\" DateTime=\"2024-03-01T10:30:00\">" +
            "<SimpleInvoice><ClientID>0042</ClientID><InvoiceNumber>17</InvoiceNumber><InvoiceDate>2024-02-28T00:00:00</InvoiceDate>" +
            "<TimeAmountBilled>120.505</TimeAmountBilled><Discount></Discount></SimpleInvoice>" +
            "<SimpleInvoice><ClientID>0043</ClientID><InvoiceNumber>18</InvoiceNumber><InvoiceDate>2024-02-29T00:00:00</InvoiceDate>" +
            "<TimeAmountBilled>7</TimeAmountBilled><Discount>1.25</Discount></SimpleInvoice>" +
            "</IntegrationData>";

        /// <summary>
        /// Wraps the UTF-8 bytes of the text in a stream, as TransformXml expects a file stream.
        /// </summary>
        private static Stream Xml(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void ImportFileBecomesTypedDataSetAndDocument()
        {
            var transform = new IntegrationTransform(IntegrationDataType.SimpleInvoice);
            // The result is expected to be typed by the invoice schema: TimeAmountBilled as
            // decimal and InvoiceDate as DateTime.
            var ds = transform.TransformXml(Xml(InvoiceXml));

            Assert.False(transform.HasErrors);
            var invoices = ds.Tables["SimpleInvoice"];
            Assert.Equal(2, invoices.Rows.Count);
            Assert.Equal("0042", invoices.Rows[0]["ClientID"]);
            Assert.Equal(typeof(decimal), invoices.Columns["TimeAmountBilled"].DataType);
            // 120.505 is expected back with all three decimals, so no rounding to cents takes
            // place.
            Assert.Equal(120.505m, invoices.Rows[0]["TimeAmountBilled"]);
            Assert.Equal(new DateTime(2024, 2, 29), invoices.Rows[1]["InvoiceDate"]);
            // An empty element is expected to load as DBNull, not as zero.
            Assert.True(invoices.Rows[0].IsNull("Discount"));

            // The document takes ApplicationID, UserID and DateTime from the header row and counts
            // the two invoices as its contents.
            var document = new IntegrationDocument(IntegrationDataType.SimpleInvoice, ds);
            Assert.Equal("2024 Writeup", document.ApplicationID);
            Assert.Equal("jdoe", document.UserID);
            Assert.NotNull(document.DateTimeUtc);
            Assert.Equal(2, System.Linq.Enumerable.Count(document.Contents));
        }

        [Fact]
        public void ExportedDataSetReadsBack()
        {
            var data = new DataSet("Export");
            // The header table carries IntegrationData_Id so that the nested relation below can
            // join each client to it.
            var header = data.Tables.Add("IntegrationData");
            header.Columns.Add("ApplicationID");
            header.Columns.Add("UserID");
            header.Columns.Add("DateTime", typeof(DateTime));
            var id = header.Columns.Add("IntegrationData_Id", typeof(int));
            var clients = data.Tables.Add("SimpleClient");
            clients.Columns.Add("ClientID");
            clients.Columns.Add("DaysToDueDate", typeof(int));
            var parentId = clients.Columns.Add("IntegrationData_Id", typeof(int));
            // With Nested set, each SimpleClient is written inside its IntegrationData element,
            // which is the shape TransformXml reads back.
            data.Relations.Add("IntegrationData_SimpleClient", id, parentId).Nested = true;
            header.Rows.Add("Practice", "me", new DateTime(2000, 1, 1), 0);
            clients.Rows.Add("C1", 30, 0);

            var transform = new IntegrationTransform(IntegrationDataType.SimpleClient);
            using (var stream = transform.TransformDataSet(data))
            {
                var back = transform.TransformXml(stream);
                Assert.False(transform.HasErrors);
                Assert.Equal("C1", back.Tables["SimpleClient"].Rows[0]["ClientID"]);
                Assert.Equal(30, back.Tables["SimpleClient"].Rows[0]["DaysToDueDate"]);
                Assert.Equal(new DateTime(2000, 1, 1), back.Tables["IntegrationData"].Rows[0]["DateTime"]);
            }
        }

        [Fact]
        public void BadValueIsReportedAndLeftEmpty()
        {
            var transform = new IntegrationTransform(IntegrationDataType.SimpleInvoice);
            // Only the second invoice's amount is made unreadable; the error is expected to name
            // the column and leave that cell null.
            var ds = transform.TransformXml(Xml(InvoiceXml.Replace("<TimeAmountBilled>7<", "<TimeAmountBilled>seven<")));

            Assert.True(transform.HasErrors);
            Assert.Contains("TimeAmountBilled", transform.Errors[0]);
            Assert.True(ds.Tables["SimpleInvoice"].Rows[1].IsNull("TimeAmountBilled"));
        }

        [Fact]
        public void MissingContentTypeIsAnErrorAndTheDocumentRefusesIt()
        {
            // A client status transform given invoice XML finds no content of its own type.
            var transform = new IntegrationTransform(IntegrationDataType.ClientStatusEvent);
            var ds = transform.TransformXml(Xml(InvoiceXml));

            Assert.True(transform.HasErrors);
            // The document constructor refuses a DataSet that has no content of the requested
            // type.
            Assert.Throws<ArgumentException>(() => new IntegrationDocument(IntegrationDataType.ClientStatusEvent, ds));
        }

        [Fact]
        public void ImportLaneIsBusyAsSoonAsItsRunStartsSoALaterRequestWaits()
        {
            // Instance is a singleton, so this lane is shared with any other use of the manager in
            // the test run.
            var manager = FileImportManager.Instance;
            var lane = typeof(FileImportManager).GetField("_normalPriorityOperation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            // Reads the lane's IsRunning or IsDone property by name, since the lane's type is
            // private.
            bool State(string name) => (bool)lane.GetType().GetProperty(name).GetValue(lane);

            manager.AddRequest(new FileImportRequest(@"C:\import\clients.xml", IntegrationDataType.SimpleClient));

            // Right after AddRequest the lane must already report running or done, never idle, so
            // a request added at that moment waits.
            Assert.True(State("IsRunning") || State("IsDone"));
            // The test waits up to ten seconds for the run to finish and does not check the
            // SpinUntil result.
            System.Threading.SpinWait.SpinUntil(() => State("IsDone"), 10000);
        }

        [Fact]
        public void NotXmlOrNoHeaderFailsToLoad()
        {
            var transform = new IntegrationTransform(IntegrationDataType.SimpleInvoice);
            // ThrowsAny also accepts types derived from ApplicationException; both text that is
            // not XML and a root other than the header are refused.
            Assert.ThrowsAny<ApplicationException>(() => transform.TransformXml(Xml("this is not xml")));
            Assert.ThrowsAny<ApplicationException>(() => transform.TransformXml(Xml("<Other><SimpleInvoice><A>1</A></SimpleInvoice></Other>")));
            // An empty data type name and a DataSet without the expected tables are refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new IntegrationTransform(""));
            Assert.Throws<ArgumentException>(() => transform.TransformDataSet(new DataSet()));
        }
    }
}
