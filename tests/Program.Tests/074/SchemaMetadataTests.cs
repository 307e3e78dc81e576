/*
 * Builds an in-memory DataSet shaped like the result sets of a catalog query for a two-table
 * schema, loads it into SchemaMetadata through a data reader, and checks what the loaded schema
 * reports. Each test calls CatalogResultSets.Load for a fresh schema, so no state is shared
 * between tests. The tests cover table, key, identity and foreign-key descriptors, the tables that
 * generated values come from, a DataContract round trip, parent-first sorting, rejection of an
 * unsupported table kind, and the column names in the embedded query text.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using TelveTro.Common.DataAccess.Server;
using Xunit;

namespace Program.Tests.P074
{
    /// <summary>The result sets a SQL Server catalog query returns for a two-table schema (Client, Invoice).</summary>
    public static class CatalogResultSets
    {
        /// <summary>
        /// Each column spec is either "name" or "name:type". A spec without a colon gives a string
        /// column, ":int" gives int, and any other suffix gives bool, so "IS_NULLABLE:bool" is a
        /// bool column and "COLUMN_PRECISION:int" an int one.
        /// </summary>
        private static DataTable Table(string name, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (var column in columns)
            {
                var parts = column.Split(':');
                table.Columns.Add(parts[0], parts.Length == 1 ? typeof(string) : parts[1] == "int" ? typeof(int) : typeof(bool));
            }
            return table;
        }

        /// <summary>
        /// clientTableType goes into TABLE_TYPE only for Client's three rows, so a test can make
        /// just that table an unsupported kind while Invoice stays a base table.
        /// </summary>
        public static DataSet Build(string clientTableType = "BASE TABLE")
        {
            var data = new DataSet();
            var keys = Table("keys", "TABLE_NAME", "CONSTRAINT_NAME", "COLUMN_NAME");
            keys.Rows.Add("Client", "PK_Client", "client_KEY");
            keys.Rows.Add("Invoice", "PK_Invoice", "invoice_KEY");
            var uniqueIds = Table("uniqueIds", "table_name", "column_name");
            uniqueIds.Rows.Add("Invoice", "invoice_KEY");
            var columns = Table("columns", "TABLE_NAME", "TABLE_TYPE", "COLUMN_NAME", "IS_AUTO_NUM:bool", "ON_INSERT", "TYPE_NAME",
                "COLUMN_PRECISION:int", "COLUMN_SCALE:int", "COLUMN_COLLATION", "IS_NULLABLE:bool");
            // client_KEY is Client's auto-number column, and its ON_INSERT is "Disallowed".
            columns.Rows.Add("Client", clientTableType, "client_KEY", true, "Disallowed", "int", 10, 0, null, false);
            columns.Rows.Add("Client", clientTableType, "client_name", false, "Required", "nvarchar", 100, 0, "Latin1_General_CI_AS", false);
            columns.Rows.Add("Client", clientTableType, "update_date", false, "Optional", "datetime", 23, 3, null, true);
            columns.Rows.Add("Invoice", "BASE TABLE", "invoice_KEY", false, "Required", "int", 10, 0, null, false);
            columns.Rows.Add("Invoice", "BASE TABLE", "client_KEY", false, "Optional", "int", 10, 0, null, true);
            columns.Rows.Add("Invoice", "BASE TABLE", "amount", false, "Required", "decimal", 19, 2, null, false);
            var foreignKeys = Table("foreignKeys", "CONSTRAINT_NAME", "TABLE_NAME", "COLUMN_NAME", "REFERENCED_TABLE_NAME", "REFERENCED_COLUMN_NAME");
            foreignKeys.Rows.Add("FK_Invoice__Client", "Invoice", "client_KEY", "Client", "client_KEY");
            var procedures = Table("procedures", "SPECIFIC_NAME", "PARAMETER_NAME");
            procedures.Rows.Add("dp_Close_Invoice", "@invoice_KEY");
            // typeKeys stays empty, so the KeyList table type has no key constraint.
            var typeKeys = Table("typeKeys", "TABLE_TYPE_NAME", "CONSTRAINT_NAME", "COLUMN_NAME");
            var typeColumns = Table("typeColumns", "TABLE_TYPE_NAME", "COLUMN_NAME", "COLUMN_INDEX:int", "IS_AUTO_NUM:bool", "TYPE_NAME",
                "COLUMN_PRECISION:int", "COLUMN_SCALE:int", "COLUMN_COLLATION", "IS_NULLABLE:bool");
            typeColumns.Rows.Add("KeyList", "value", 0, false, "int", 10, 0, null, false);
            // CreateDataReader yields these tables as consecutive result sets in the order they
            // are added here.
            data.Tables.AddRange(new[] { keys, uniqueIds, columns, foreignKeys, procedures, typeKeys, typeColumns });
            return data;
        }

        public static SchemaMetadata Load(string clientTableType = "BASE TABLE")
        {
            // The reader is disposed as soon as the constructor returns, so SchemaMetadata has to
            // read everything it needs while it is being constructed.
            using (var reader = Build(clientTableType).CreateDataReader())
                return new SchemaMetadata(reader);
        }
    }

    public class SchemaMetadataTests
    {
        [Fact]
        public void TheCatalogResultSetsDescribeTablesKeysIdentitiesAndForeignKeys()
        {
            SchemaMetadata schema = CatalogResultSets.Load();

            Assert.True(schema.TryGetTableDescriptor("Client", out var client));
            Assert.Equal("client_KEY", client.AutoNumColumnName);
            Assert.Equal(new[] { "client_KEY" }, client.Keys.Single());
            Assert.Equal(ColumnValueOnAdd.Disallowed, client.Columns["client_KEY"].ValueOnAdd);
            Assert.True(client.Columns["client_KEY"].Immutable);
            // The 100 comes straight from client_name's COLUMN_PRECISION in the columns set.
            Assert.Equal(100, client.Columns["client_name"].Type.Precision);
            Assert.Equal("Latin1_General_CI_AS", client.Columns["client_name"].Type.Collation);
            // The update_date row says "Optional" and nullable, yet the schema is expected to
            // report Required with a non-null default expression, and this test pins that mapping.
            Assert.Equal(ColumnValueOnAdd.Required, client.Columns["update_date"].ValueOnAdd);
            Assert.NotNull(client.Columns["update_date"].DefaultExpression);

            Assert.True(schema.TryGetTableDescriptor("Invoice", out var invoice));
            Assert.Equal("invoice_KEY", invoice.UniqueIdentifierColumnName);
            var foreignKey = schema.GetForeignKeyConstraintsOf("Invoice").Single();
            Assert.Equal("Client", foreignKey.KeyTableName);
            // Invoice.client_KEY is nullable in the columns set, and the foreign key over it is
            // expected to be optional.
            Assert.True(foreignKey.IsOptional);
            Assert.True(schema.TryGetProcedureDescriptor("dp_Close_Invoice", out _));
            Assert.True(schema.TryGetTableTypeDescriptor("KeyList", out var keyList));
            Assert.Equal(TableType.NamedType, keyList.Type);
        }

        [Fact]
        public void AKeyColumnTakesItsGeneratedValuesFromTheTableWhoseIdentityItReferences()
        {
            SchemaMetadata schema = CatalogResultSets.Load();

            // Invoice.client_KEY references Client.client_KEY, which is Client's auto-number
            // column, so its source is Client. invoice_KEY has no foreign key but is listed in
            // uniqueIds, so it names Invoice itself. amount is neither, so the result is null.
            Assert.Equal("Client", schema.GetGeneratedColumnValueSourceTableName("Invoice", "client_KEY"));
            Assert.Equal("Invoice", schema.GetGeneratedColumnValueSourceTableName("Invoice", "invoice_KEY"));
            Assert.Null(schema.GetGeneratedColumnValueSourceTableName("Invoice", "amount"));
        }

        [Fact]
        public void ASchemaReadBackFromItsDataContractAnswersForeignKeyLookups()
        {
            // The schema is written to a memory stream and read back, so the lookups below run on
            // a deserialized copy.
            var serializer = new DataContractSerializer(typeof(SchemaMetadata));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, CatalogResultSets.Load());
            // Rewinds the stream to the start, because ReadObject would otherwise begin at the end
            // of what was just written.
            stream.Position = 0;
            var schema = (SchemaMetadata)serializer.ReadObject(stream);

            Assert.Equal("Client", schema.GetForeignKeyConstraintsOf("Invoice").Single().KeyTableName);
            Assert.Equal("Client", schema.GetGeneratedColumnValueSourceTableName("Invoice", "client_KEY"));
        }

        [Fact]
        public void TableNamesListedTwiceAreSortedParentFirstAndYieldedOnce()
        {
            SchemaMetadata schema = CatalogResultSets.Load();

            // Invoice comes first and appears twice in the input. Client still comes out first
            // because Invoice's foreign key references it, and the duplicate Invoice is dropped.
            Assert.Equal(new[] { "Client", "Invoice" }, schema.SortTableNames(new[] { "Invoice", "Client", "Invoice" }));
        }

        [Fact]
        public void ATableOfAnyKindButBaseTableOrViewStopsTheLoad()
        {
            // "SYNONYM" changes only Client's rows, so the load is expected to throw and the
            // message should name Client.
            var error = Assert.Throws<InvalidOperationException>(() => CatalogResultSets.Load("SYNONYM"));
            Assert.Contains("Client", error.Message);
        }

        [Fact]
        public void TheEmbeddedCatalogQueryReturnsTheColumnsTheLoaderReads()
        {
            // Reads the catalog query text from the server assembly's resources by name. The loop
            // only checks that each listed column name appears somewhere in that text.
            var sql = new ResourceManager("TelveTro.Common.DataAccess.Server.Properties.Resources", typeof(SchemaMetadata).Assembly).GetString("LoadSchemaMetadata");

            foreach (var column in new[] { "TABLE_TYPE", "IS_AUTO_NUM", "ON_INSERT", "COLUMN_COLLATION", "REFERENCED_COLUMN_NAME", "PARAMETER_NAME", "TABLE_TYPE_NAME", "COLUMN_INDEX" })
                Assert.Contains(column, sql);
        }
    }
}
