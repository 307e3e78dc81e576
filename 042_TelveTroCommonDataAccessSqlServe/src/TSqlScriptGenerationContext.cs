/*
 * Compiles table and query references into SQL Server text for a script, and infers result types
 * by asking the database itself. Type inference wraps the generated query in a script between SET
 * FMTONLY ON and OFF, fills every parameter with a placeholder default and runs it through the
 * data access provider in a read-uncommitted transaction. The reader's schema table is then turned
 * into Symbol and CommonScalarType pairs. Child contexts built from a parent share its provider,
 * and the script passed in supplies the context statements that run before the inference query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal class TSqlScriptGenerationContext : SqlGenerationContextBase
    {
        /// <summary>
        /// Supplies table descriptors, the connection string, connections and commands; the
        /// protected constructor copies it from the parent so nested contexts use the same
        /// database.
        /// </summary>
        protected readonly SqlDataAccessProvider _accessProvider;

        private const string SQL_NEW_LINE = "\r\n";

        protected TSqlScriptGenerationContext(TSqlScriptGenerationContext parentContext, SqlScript script)
            : this(parentContext, parentContext._accessProvider, script){}

        public TSqlScriptGenerationContext(SqlGenerationContextBase parentContext, SqlDataAccessProvider accessProvider, SqlScript script)
            : base(parentContext)
        {
            _accessProvider = accessProvider;
            Script = script;
        }

        public SqlScript Script { get; private set; }

        protected override bool TryCompileLiteral(SqlGenerationContextBase componentsContext, object form, out ISqlGenerationResult result)
        {
            result = null;
            TableReference tableRef;
            // Table references resolve through the provider's descriptor and are always written in
            // the dbo schema with a quoted name.
            if((object)(tableRef = form as TableReference) != null) {
                TableDescriptor tableDesc = _accessProvider.GetTableDescriptor(tableRef);
                result =
                    new TableRefSqlTextGenerator(
                        tableDesc,
                        "dbo." + SqlCompiler.ToQuotedSqlIdentifier(tableDesc.Name));
                return true;
            }
            QueryReference queryRef;
            // A query reference keeps its SQL text as is, but its column types are read from the
            // database at compile time, which opens a connection for each such literal.
            if((object)(queryRef = form as QueryReference) != null) {
                var commonQueryType = DetermineQueryType(_accessProvider, queryRef.Sql);
                result = new QueryRefSqlTextGenerator(0, queryRef.Sql, commonQueryType);
                return true;
            }
            return false;
        }

        public CommonScalarType InferScalarType(ScalarSqlTextGenerator generator)
        {
            if(generator.ScalarType != null) {
                return generator.ScalarType;
            }
            // An untyped expression is typed by running it as the only column of a query over the
            // first popped binding source. Each source popped after that takes the previous query,
            // in parentheses, as an untyped scalar subquery under the same temp column, so
            // references to those sources stay valid. With no sources a degenerate select is used.
            var tempColumnName = Symbol.CreateUninterned("_INFER_TYPE_");

            // Build a query by successively stacking generators as a stack, popping them off for extension.
            var compilerStack = BindingSources.ToSinglyLinkedList();
            var query = SqlCompiler.AsExtensibleQuery(compilerStack.IsEmpty ? new DegenerateSelectSqlTextGenerator() : compilerStack.Pop(), this)
                .Extend(tempColumnName, generator)
                .DropAllBut(new[] { tempColumnName });
            while(!compilerStack.IsEmpty) {
                var queryGenerator = compilerStack.Pop();
                var bindingTextBuilder = new StringBuilder("(");
                bindingTextBuilder.AppendBlockWithHangingIndent(query.GetQueryText(true));
                bindingTextBuilder.Append(')');
                var bindingSuffixGenerator = new ScalarSqlTextGenerator(
                    query.LastCorrelationNameSuffixUsed,
                    bindingTextBuilder.ToString(),
                    type: null,
                    referencedBindings: query.ReferencedBindings);
                query = SqlCompiler.AsExtensibleQuery(queryGenerator, this)
                    .Extend(tempColumnName, bindingSuffixGenerator)
                    .DropAllBut(new[] { tempColumnName });
            }

            // FMTONLY makes SQL Server return only result metadata, so the query is described
            // rather than run, and the context script's statements come first.
            var inferenceScript = Script.GetContextScript()
                .AppendStatements("SET FMTONLY ON;\r\n")
                .AppendQuery(InvariantCulture.Format("{0};{1}", query.GetQueryText(true), SQL_NEW_LINE), query.ReferencedBindings)
                .AppendStatements("SET FMTONLY OFF;\r\n");

            // Parameters still need values to bind, so each gets the default value of its CLR type
            // (an empty string or array for those types); any binding not backed by a scalar
            // generator with a CommonScalarType makes the cast throw.
            var bindingValues = inferenceScript.ParameterBindings
                .Select(x => x.ReferenceGenerator)
                .Cast<ScalarSqlTextGenerator>()
                .Select(x => x.CommonType)
                .Cast<CommonScalarType>()
                .Select(x => x.ClrType)
                .Select(DefaultValueFor)
                .ToArray();
            var executor = inferenceScript.MakeScriptExecutor();
            using (DbConnection connection = _accessProvider.CreateConnection(_accessProvider.ConnectionString))
            {
                connection.Open();
                // The connection, transaction and command exist only for this one inference and
                // are disposed once the first column's type is read.
                using (DbTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                {
                    using (DbCommand command = _accessProvider.CreateCommand(transaction))
                    {
                        using (
                            var reader = executor(command, bindingValues))
                        {
                            // Only the first schema column is read, which is the temp column since
                            // DropAllBut keeps only it; the heading is enumerated here while the
                            // reader is still open.
                            return HeadingFromDataReaderSchemaTable(reader.GetSchemaTable()).First().Value;
                        }
                    }
                }
            }
        }

        public CommonTableType InferTableType(QuerySqlTextGenerator generator)
        {
            // When every column type is already known the database isn't asked, and the result
            // gets an empty list of keys.
            if(generator.Heading.All(pair => pair.Value != null)) {
                return new CommonTableType(generator.Heading, new IEnumerable<Symbol>[0]);
            }
            // Unlike InferScalarType, no wrapping over binding sources is done here; any binding
            // source makes inference unsupported.
            if(BindingSources.Any()) {
                throw new NotSupportedException(DoNotTranslate.ErrorMessage_CannotInferTheSubQueryType);
            }

            
            var inferenceScript = Script.GetContextScript()
                .AppendStatements("SET FMTONLY ON;\r\n")
                .AppendQuery(InvariantCulture.Format("{0};{1}", generator.GetQueryText(true), SQL_NEW_LINE), generator.ReferencedBindings)
                .AppendStatements("SET FMTONLY OFF;\r\n");

            var bindingValues = inferenceScript.ParameterBindings
                .Select(x => x.ReferenceGenerator)
                .Cast<ScalarSqlTextGenerator>()
                .Select(x => x.CommonType)
                .Cast<CommonScalarType>()
                .Select(x => x.ClrType)
                .Select(DefaultValueFor)
                .ToArray();
            var executor = inferenceScript.MakeScriptExecutor();
            using(DbConnection connection = _accessProvider.CreateConnection(_accessProvider.ConnectionString))
            {
                connection.Open();
                using(DbTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted)) {
                    using(DbCommand command = _accessProvider.CreateCommand(transaction))
                    {
                        using(
                            var reader = executor(command, bindingValues))
                        {
                            // The full schema table becomes the heading, in column order, before
                            // the reader is disposed.
                            return new CommonTableType(HeadingFromDataReaderSchemaTable(reader.GetSchemaTable()), new IEnumerable<Symbol>[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Placeholder values only need the right type: int gives 0 and byte[] gives an empty
        /// byte[0]; other reference types need a public parameterless constructor, or Activator
        /// throws.
        /// </summary>
        private static object DefaultValueFor(Type type)
        {
            if(type == typeof(string)) {
                return string.Empty;
            }
            if(type.IsArray) {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Runs the query with SchemaOnly and no transaction, so only column metadata comes back;
        /// ToDictionary throws if two columns share a name, and the resulting type gets null keys.
        /// </summary>
        private static CommonTableType DetermineQueryType(SqlDataAccessProvider provider, string query)
        {
            using (DbConnection connection = provider.CreateConnection(provider.ConnectionString)) {
                using (DbCommand command = connection.CreateCommand()) {
                    connection.Open();
                    command.Connection = connection;
                    command.CommandText = query + ";";
                    using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly)) {
                        return new CommonTableType(
                            HeadingFromDataReaderSchemaTable(reader.GetSchemaTable())
                                .ToDictionary(x => x.Key, x => x.Value),
                            null);
                    }
                }
            }
        }

        internal static IEnumerable<KeyValuePair<Symbol, CommonScalarType>> HeadingFromDataReaderSchemaTable(DataTable schemaTable)
        {
            // Reads the ADO.NET schema table columns by name; the result is a deferred LINQ query,
            // so rows are read only when the caller enumerates it and the table must still be
            // valid then.
            DataColumn nameColumn = schemaTable.Columns["ColumnName"];
            DataColumn sizeColumn = schemaTable.Columns["ColumnSize"];
            DataColumn precColumn = schemaTable.Columns["NumericPrecision"];
            DataColumn scaleColumn = schemaTable.Columns["NumericScale"];
            DataColumn allowNullColumn = schemaTable.Columns["AllowDBNull"];
            DataColumn clrTypeNameColumn = schemaTable.Columns["DataType"];
            // The size passed on is ColumnSize when NumericPrecision is 255, otherwise the
            // precision: a row with precision 255 and size 50 gives 50, and one with precision 18
            // gives 18. Scale is kept only for decimal columns.
            var columns = 
                from DataRow row in schemaTable.Rows
                select new {
                    row,
                    name = (string)row[nameColumn]} into a
                let clrType = (Type)a.row[clrTypeNameColumn]
                let size = (int)a.row[sizeColumn]
                let prec = (short)(a.row[precColumn] ?? 255)
                let scale = a.row[scaleColumn] as short?
                let allowNull = (bool)(a.row[allowNullColumn] ?? true)
                select new KeyValuePair<Symbol, CommonScalarType>(Symbol.Intern(a.name), new CommonScalarType(
                    clrType,
                    (prec == 255 ? size : prec),
                    clrType == typeof (decimal) ? scale : null,
                    allowNull));
            return columns;
        }
    }
}
