/*
 * Tests report variables of the practice formula engine without a database. A RealProxy stands in
 * for IDataService and answers each call from its return type alone. A stub schema gives one
 * client-key column set for six tables. The module initializer hands that schema to
 * VariableDefinitionLoader before any test runs. Each test then builds an engine through Engine(),
 * which sets an en-US culture and loads the definitions first. The tests check in-memory
 * evaluation of formula text and the T-SQL a variable emits, including quote escaping, wrong
 * parameter kinds and counting date boundaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TelveTro.Common.DataAccess.Server;
using ForeignKeyConstraint = TelveTro.Common.DataAccess.Server.ForeignKeyConstraint;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using Xunit;

namespace Program.Tests.P078
{
    /// <summary>A data service with no server: its firm tables hold one row, other members give empty values.</summary>
    internal class OfflineDataService : RealProxy
    {
        public OfflineDataService(Type type) : base(type) { }

        /// <summary>
        /// Callers get an IDataService whose member calls all reach Invoke below, so no
        /// IDataService implementation is needed.
        /// </summary>
        public static IDataService Create() => (IDataService)new OfflineDataService(typeof(IDataService)).GetTransparentProxy();

        /// <summary>
        /// The result depends only on the declared return type. A DataSet gets one table per name
        /// in a string[] first argument, each table with one blank row. Cultures and format
        /// providers are en-US, and strings are empty. Interfaces get a further proxy of this kind,
        /// so chained calls keep working. Other value types get their default. Void and any
        /// unlisted reference type return null.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = null;
            if (type == typeof(DataSet))
            {
                var ds = new DataSet();
                // A missing first argument, or one that is not a string[], gives an empty DataSet
                // instead of an exception.
                foreach (string name in (call.InArgs.Length > 0 ? call.InArgs[0] as string[] : null) ?? new string[0])
                    ds.Tables.Add(name).Rows.Add(ds.Tables[name].NewRow());
                result = ds;
            }
            else if (type == typeof(CultureInfo) || type == typeof(IFormatProvider))
                result = new CultureInfo("en-US");
            else if (type == typeof(string))
                result = string.Empty;
            else if (type.IsInterface)
                result = new OfflineDataService(type).GetTransparentProxy();
            else if (type.IsValueType && type != typeof(void))
                result = Activator.CreateInstance(type);
            // No out arguments are passed back: the array is null and its count is zero.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>Schema facts the variable loader reads: the six tables that get child-table row variables each have one client key.</summary>
    internal class ClientKeyedSchema : ISchemaMetadata
    {
        /// <summary>
        /// Array.IndexOf matches names with ordinary string equality, so a name in other casing
        /// gets no descriptor.
        /// </summary>
        private static readonly string[] Keyed = { "Engagement", "Interaction_Phone_Number", "Invoice", "Invoice_Office", "Project", "Task" };

        public bool TryGetTableDescriptor(string tableName, out TableDescriptor tableDescriptor)
        {
            tableDescriptor = Array.IndexOf(Keyed, tableName) < 0 ? null
                : new TableDescriptor(tableName, TableType.BaseTable, new ColumnDescriptor[0], new[] { new[] { "Client_KEY" } }, null, null);
            return tableDescriptor != null;
        }

        /// <summary>
        /// Every other query finds nothing or yields an empty sequence, so only the six tables
        /// above are known.
        /// </summary>
        public bool TryGetProcedureDescriptor(string procedureName, out ProcedureDescriptor procedureDescriptor) { procedureDescriptor = null; return false; }
        public bool TryGetTableTypeDescriptor(string tableTypeName, out TableDescriptor tableDescriptor) { tableDescriptor = null; return false; }
        public IEnumerable<ForeignKeyConstraint> GetForeignKeyConstraintsOf(string tableName) => new ForeignKeyConstraint[0];
        public bool TryGetForeignKeyConstraintByName(string constraintName, out ForeignKeyConstraint constraint) { constraint = null; return false; }
        public IEnumerable<TableDescriptor> AllTableDescriptors => new TableDescriptor[0];
        public IEnumerable<ForeignKeyConstraint> AllForeignKeyConstraints => new ForeignKeyConstraint[0];
        public IEnumerable<ProcedureDescriptor> AllProcedures => new ProcedureDescriptor[0];
        public IEnumerable<TableDescriptor> AllTableTypeDescriptors => new TableDescriptor[0];
        public string GetGeneratedColumnValueSourceTableName(string tableName, string columnName) => null;
    }

    internal static class SchemaAtStart
    {
        /// <summary>
        /// As the program does at start-up (Gateway), before any formula engine loads variables: every part's
        /// tests then see this part's variables, found by file name beside the test assembly.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize() => VariableDefinitionLoader.Initialize(new ClientKeyedSchema());
    }

    public class ReportVariableTests
    {
        /// <summary>
        /// Each call gives a new engine over a new proxy. The culture is set and
        /// LoadForFormulaEngine is called every time, before the engine is built.
        /// </summary>
        private static PracticeFormulaEngine Engine()
        {
            TelveTro.Common.Formatter.InitializeCurrentCulture(new CultureInfo("en-US"));
            VariableDefinitionLoader.LoadForFormulaEngine();
            return new PracticeFormulaEngine(OfflineDataService.Create());
        }

        [Fact]
        public void AVariableIsEvaluatedInMemoryAndEmitsItsSqlExpression()
        {
            PracticeFormulaEngine engine = Engine();
            // The double-quoted argument is text, so evaluating in memory gives it back unchanged.
            using (var formula = new TextWithFormulas("[Unit Test Output(\"It's\")]", new GeneralFormat(), engine))
                Assert.Equal("It's", FormulaEngine.EvaluateResult(formula.Value));

            // The quote is doubled: the text goes into the query as a T-SQL literal.
            Assert.Equal("'It''s'", CommonVariable.GetDataColumnExpression("[Unit Test Output(\"It's\")]", engine));
        }

        /// <summary>
        /// Example: 90 stored minutes give 90 / 60.00 = 1.50 hours. The .00 makes T-SQL divide as
        /// decimals, where 90 / 60 would give 1.
        /// </summary>
        [Fact]
        public void DerivedVariablesEmitSqlOverTheirTablesColumns()
        {
            // One engine per report: its first row variable is the report's base table.
            Assert.Equal("Client.referred_by__description", CommonVariable.GetDataColumnExpression("[Client referred by  description(Client)]", Engine()));
            // Minutes in the table; the variable gives hours, divided as decimals.
            Assert.Equal("(Schedule_Entry.schedule_entry_duration / 60.00)", CommonVariable.GetDataColumnExpression("[Schedule Entry Duration Hours(Schedule Entry)]", Engine()));
            // Activity method 1 is time.
            Assert.Equal("(case when Sheet_Entry.activity__activity_method_KEY = 1 then 1 else 0 end)", CommonVariable.GetDataColumnExpression("[Sheet Entry Activity Method Is Time(Sheet Entry)]", Engine()));
        }

        [Fact]
        public void AParameterOfTheWrongKindGivesAFormulaErrorAndNoSql()
        {
            PracticeFormulaEngine engine = Engine();
            // The number 12 stands where this variable takes text. In memory this gives an error
            // value rather than an exception.
            using (var formula = new TextWithFormulas("[Unit Test Output(12)]", new GeneralFormat(), engine))
                Assert.IsAssignableFrom<FormulaErrorBase>(FormulaEngine.EvaluateResult(formula.Value));

            // The SQL path instead throws. ThrowsAny accepts any exception type, derived ones
            // included.
            Assert.ThrowsAny<Exception>(() => CommonVariable.GetDataColumnExpression("[Unit Test Output(12)]", engine));
        }

        /// <summary>
        /// Both spans last a day or less of clock time, so counting elapsed whole weeks or days
        /// would give 0, not the 1 expected. Add Days with zero leaves each instant unchanged.
        /// </summary>
        [Fact]
        public void ADateSpanCountsTheBoundariesCrossedWhateverTheTimeOfDay()
        {
            // As DATEDIFF counts on the server: Saturday 10:00 to Sunday 09:00 crosses one week
            // start, and 23:00 to 01:00 the next day crosses one midnight.
            foreach (var span in new[] { "\"week\", Add Days(2024-03-02 10:00, 0), Add Days(2024-03-03 09:00, 0)", "\"day\", Add Days(2024-03-02 23:00, 0), Add Days(2024-03-03 01:00, 0)" })
                using (var formula = new TextWithFormulas("[Date Span(" + span + ")]", new GeneralFormat(), Engine()))
                    Assert.Equal(1, Convert.ToInt32(FormulaEngine.EvaluateResult(formula.Value)));
        }

        [Fact]
        public void TextForSqlIsQuotedAndEscaped()
        {
            // The inner quote is doubled and the whole value is wrapped in single quotes, as in
            // the variable's SQL above.
            Assert.Equal("'O''Brien'", PracticeFormula.GetStringForSql("O'Brien"));
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's module-initializer marker, which .NET Framework 4.8 lacks.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
