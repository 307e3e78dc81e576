/*
 * Builds named queries of the mobile data source and compiles one to SQL text with an offline SQL
 * provider and a catalog holding only the Firm table. Other tests check sort order, the default
 * post-processor, refusal of unknown names, and that hierarchical descriptors expand parent first.
 * A hierarchical descriptor with an unknown subquery fails when its result is enumerated.
 */
using System;
using System.Data;
using System.Linq;
using CyvaVio.MobileCs.Common.DataServiceContracts;
using TelveTro.PracticeMobileCs.Support;
using TelveTro.Common.DataAccess.Server;
using Xunit;

namespace Program.Tests.P024
{
    /// <summary>The named queries of the mobile data source, built and compiled to SQL without a server.</summary>
    public class MobileCsQueryTests
    {
        /// <summary>A catalog holding only the Firm table, as a SQL Server catalog query returns it.</summary>
        private static SchemaMetadata FirmSchema()
        {
            // Two column rows and one key row describe a Firm table with an int firm_KEY as its
            // primary key and an nvarchar name_1 column.
            var data = Program.Tests.P074.CatalogResultSets.Build();
            var columns = data.Tables["columns"];
            columns.Rows.Add("Firm", "BASE TABLE", "firm_KEY", true, "Disallowed", "int", 10, 0, null, false);
            columns.Rows.Add("Firm", "BASE TABLE", "name_1", false, "Required", "nvarchar", 100, 0, "Latin1_General_CI_AS", false);
            data.Tables["keys"].Rows.Add("Firm", "PK_Firm", "firm_KEY");
            // The reader is disposed as soon as the constructor returns, so SchemaMetadata must
            // read everything it needs while the reader is open.
            using (var reader = data.CreateDataReader())
                return new SchemaMetadata(reader);
        }

        [Fact]
        public void TheFirmQueryReadsTheFirmNameUnderTheNameTheAppAsksFor()
        {
            var query = MobileCsDataSource.GetQuery("Firm", null);
            Assert.Equal("Firm", query.TableName);

            var provider = new Program.Tests.P042.OfflineSqlProvider(FirmSchema(), "Mobile1");
            // Line endings are normalized and trailing whitespace is trimmed, so the comparison
            // does not depend on the platform newline.
            string sql = provider.ExpressionToQueryText(query.QueryExpression).Replace("\r\n", "\n").TrimEnd();

            // The expected text selects name_1 aliased as firm_name from the Firm table, in a
            // single batch with NOCOUNT set.
            Assert.Equal("-- Batch 1\nSET NOCOUNT ON;\nSELECT _T1.\"name_1\" AS \"firm_name\"\nFROM dbo.\"Firm\" AS _T1;", sql);
        }

        [Fact]
        public void ActiveClientsAreSortedByDescriptionThenClientId()
        {
            var query = MobileCsDataSource.ActiveClients();

            Assert.Equal("ActiveClients", query.TableName);
            // Two ascending sort keys: the description column first, then the client id. Each
            // Order expression must be a FieldReference, and Assert.IsAssignableFrom returns it
            // cast so its Name can be read.
            Assert.Equal(2, query.Order.Count);
            Assert.All(query.Order, o => Assert.True(o.IsAscending));
            Assert.Equal(new[] { "galsavelscription", "client_id" },
                query.Order.Select(o => Assert.IsAssignableFrom<TelveTro.Common.DataService.FieldReference>(o.Expression).Name));
        }

        [Fact]
        public void AQueryWithoutAPostProcessorGetsOneThatDoesNothing()
        {
            var query = MobileCsDataSource.GetQuery("TrueTable", null);
            var table = new DataTable("TrueTable");
            table.Columns.Add("x");
            table.Rows.Add("kept");

            // The default post-processor is expected to leave the table unchanged and to require
            // no columns.
            query.PostProcessor.PostProcessingMethod(table);

            Assert.Empty(query.PostProcessor.RequiredColumns);
            Assert.Equal("kept", table.Rows[0][0]);
        }

        [Fact]
        public void AnUnknownQueryNameIsRefused()
        {
            var e = Assert.Throws<ArgumentOutOfRangeException>(() => MobileCsDataSource.GetQuery("NoSuchTable", null));
            // The exception names the query-name parameter.
            Assert.Equal("mobileCsQueryName", e.ParamName);
        }

        /// <summary>
        /// A subquery descriptor with no extra strings and no child subqueries.
        /// </summary>
        private static HierarchicalSubQueryDescriptor Sub(string name) =>
            new HierarchicalSubQueryDescriptor(name, new string[0], new HierarchicalSubQueryDescriptor[0]);

        [Fact]
        public void AHierarchicalQueryIsBuiltParentFirstAndAnUnknownSubqueryIsAnError()
        {
            var top = new HierarchicalQueryDescriptor("Firm", new[] { Sub("TrueTable") });
            // The parent query comes first, followed by its subquery.
            Assert.Equal(new[] { "Firm", "TrueTable" }, MobileCsDataSource.GetQueries(top, null).Select(q => q.TableName));

            var bad = new HierarchicalQueryDescriptor("Firm", new[] { Sub("Nope") });
            // ToList forces enumeration, so the missing subquery is looked up inside the
            // assertion.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => MobileCsDataSource.GetQueries(bad, null).ToList());
        }
    }
}
