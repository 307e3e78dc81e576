/*
 * Compiles query expressions into SQL Server text without contacting a server. OfflineSqlProvider
 * fills the provider's static version cache through reflection, so the server's version is already
 * known, and each test uses its own catalog name. Tests either take the query text directly or
 * compile a script against an unconnected SqlCommand. The command refuses to run with
 * InvalidOperationException once its text and parameters are filled in, and the test then inspects
 * that command.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using Xunit;

namespace Program.Tests.P042
{
    /// <summary>The SQL Server provider over a known schema; the server's version is taken as known, so no server is asked.</summary>
    internal sealed class OfflineSqlProvider : SqlDataAccessProvider
    {
        /// <summary>
        /// This server name is the key under which the version is cached, and it goes into every
        /// connection string.
        /// </summary>
        private const string Server = "offline-test-server";

        /// <summary>
        /// A static constructor runs once before the first instance, so the version is cached
        /// before the base constructor can need it.
        /// </summary>
        static OfflineSqlProvider()
        {
            // _versionCache is a private static field of SqlServerAccessProvider, keyed by server
            // name.
            var versions = (ConcurrentDictionary<string, string>)typeof(SqlServerAccessProvider)
                .GetField("_versionCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            versions[Server] = "13.0.4001.0";
        }

        public OfflineSqlProvider(ISchemaMetadata schema, string catalog)
            : base("Data Source=" + Server + ";Initial Catalog=" + catalog, schema, new IDataConstraintTestScheduler[0], null)
        {
        }

        /// <summary>
        /// No formula engine is needed to compile these queries.
        /// </summary>
        protected override CommonFormulaEngine CreateFormulaEngine(CommonFormulaEngine oldFormulaEngine) => null;
    }

    public class QueryCompilerTests
    {
        [Fact]
        public void AFilteredQueryBecomesTheSelectTextSentToSqlServer()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice1");
            var name = new FieldReference("client_name");
            // The overloaded == and > operators, joined with &, build the filter expression, and
            // DropAllBut keeps only client_name in the select list.
            var query = new TableReference("Client").Restrict(name == "Acme" & new FieldReference("client_KEY") > 10).DropAllBut(name);

            string sql = provider.ExpressionToQueryText(query);

            // Line endings are normalized and trailing whitespace trimmed, so the comparison does
            // not depend on how the text is terminated.
            Assert.Equal("-- Batch 1\nSET NOCOUNT ON;\nSELECT _T1.\"client_name\"\nFROM dbo.\"Client\" AS _T1\n" +
                "WHERE ((_T1.\"client_name\" = N'Acme') AND (_T1.\"client_KEY\" > 10));", sql.Replace("\r\n", "\n").TrimEnd());
        }

        [Fact]
        public void AScriptRunAgainstTheServerSendsItsLiteralValuesAsParameters()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice2");
            var script = provider.CreateScript();
            // The apostrophe in the value would need escaping if it were written into the SQL
            // text.
            script.ReadQuery(new TableReference("Client").Restrict(new FieldReference("client_name") == "O'Neil"));
            var command = new System.Data.SqlClient.SqlCommand();

            // No connection: the command is filled in, then refused when it is about to run.
            Assert.Throws<InvalidOperationException>(() => provider.CompileScriptReader(script)(command, new object[0]));

            // The literal is absent from the text and present as a parameter whose name the text
            // uses.
            Assert.DoesNotContain("O'Neil", command.CommandText);
            var parameter = Assert.Single(command.Parameters.Cast<System.Data.SqlClient.SqlParameter>(), p => "O'Neil".Equals(p.Value));
            Assert.Contains(parameter.ParameterName, command.CommandText);
        }

        [Fact]
        public void AQueryOnATableTheSchemaDoesNotKnowIsRefused()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice3");

            // A table the schema does not know fails during compilation.
            Assert.ThrowsAny<Exception>(() => provider.ExpressionToQueryText(new TableReference("Nowhere")));
        }

        /// <summary>The text the compiled script sends; with no connection the command is refused once filled in.</summary>
        private static string CommandTextOf(SqlDataAccessProvider provider, DataAccessScript script)
        {
            var command = new System.Data.SqlClient.SqlCommand();
            Assert.Throws<InvalidOperationException>(() => provider.CompileScriptReader(script)(command, new object[0]));
            return command.CommandText;
        }

        [Fact]
        public void AScriptCallsAStoredProcedureThatTakesNoArguments()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice4");
            var script = provider.CreateScript();
            script.CallProcedure(Symbol.Intern("dp_Client_refresh"));

            Assert.Contains("EXEC dbo.\"dp_Client_refresh\"", CommandTextOf(provider, script));
        }

        [Fact]
        public void ARowInsertedWithAColumnTheTableLacksSendsOnlyTheTablesColumns()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice5");
            var script = provider.CreateScript();
            // TrueTable extended three times gives a one-row value with three columns, and
            // scratch_note is not a column of Invoice.
            script.InsertRow(new PhysicalTableReference("Invoice"), Expression.TrueTable.Extend(new FieldReference("invoice_KEY"), 7)
                .Extend(new FieldReference("amount"), 12.5m).Extend(new FieldReference("scratch_note"), "x"));

            string sql = CommandTextOf(provider, script);
            Assert.Contains("INSERT dbo.\"Invoice\"", sql);
            // The values inserted are the select list before any FROM: the extra column may be read, not inserted.
            Assert.DoesNotContain("scratch_note", sql.Split(new[] { "FROM" }, StringSplitOptions.None)[0]);
        }

        [Fact]
        public void ADateMovedOnByDaysIsWrittenAsIsoTextWhenReadAsText()
        {
            var provider = new OfflineSqlProvider(Program.Tests.P074.CatalogResultSets.Load(), "Practice6");
            var script = provider.CreateScript();
            var due = new FieldReference("due_text");
            script.ReadQuery(new TableReference("Client")
                .Extend(due, new FieldReference("update_date").AddDays(30).Coerce(CommonScalarType.LargeString)).DropAllBut(due));

            // The 30 days travel as the parameter @_V1, and CONVERT style 126 writes the date as
            // ISO 8601 text.
            Assert.Contains("CONVERT(nvarchar(max), DATEADD(day, @_V1, _T1.\"update_date\"), 126)", CommandTextOf(provider, script));
        }
    }
}
