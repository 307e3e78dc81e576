/*
 * Covers three helpers: clearing a table whose relation was made without constraints, a gzip round
 * trip of non-ASCII text, and turning empty XML elements with attributes into table rows.
 */
using System.Data;
using System.Linq;
using TelveTro.Common;
using Xunit;

namespace Program.Tests.P017
{
    public class DataTransferTests
    {
        [Fact]
        public void ClearingATableAlsoWorksWhenItsRelationHasNoConstraints()
        {
            var dataSet = new DataSet();
            var clients = dataSet.Tables.Add("Client");
            clients.Columns.Add("client_key", typeof(int));
            var notes = dataSet.Tables.Add("Note");
            notes.Columns.Add("client_key", typeof(int));
            // The false argument creates the relation without a foreign key constraint, so
            // clearing the client rows leaves the note row in place.
            dataSet.Relations.Add("Client_Note", clients.Columns[0], notes.Columns[0], false);
            clients.Rows.Add(7);
            notes.Rows.Add(7);

            DataSetTools.ClearTableAlertRowBinding(clients);

            Assert.Equal(0, clients.Rows.Count);
            Assert.Equal(1, notes.Rows.Count);
        }

        [Fact]
        public void ZippedTextWithAccentsComesBackUnchanged()
        {
            string text = "a" + new string('\u00e9', 5000);
            Assert.Equal(text, GZipUtility.Unzip(GZipUtility.Zip(text)));
        }

        [Fact]
        public void EmptyElementsWithAttributesBecomeRowsOfTheirTable()
        {
            var dataSet = new SimpleXmlParser().DataSetFromXml("<Users><User name=\"ann\"/><User name=\"bob\"/></Users>");

            Assert.Equal(new[] { "ann", "bob" }, dataSet.Tables["User"].Rows.Cast<DataRow>().Select(row => (string)row["name"]));
            // The root element becomes a table of its own as well, holding a single row.
            Assert.Equal(1, dataSet.Tables["Users"].Rows.Count);
        }
    }
}
