/*
 * Binds script symbols to SQL Server batch variables and command parameters. Each binding supplies
 * a reference generator that emits the SQL text standing for the symbol, a SQL parameter type, and
 * a way to fill a DbParameter from a runtime value. Scalars travel as typed parameters. Tables
 * travel in one of four ways: as xml read through XQuery, as xml shredded by OPENXML into a table
 * variable, as a table-valued parameter, or as nvarchar(max) query text run by sp_executesql into
 * a table variable. The two table-variable bindings put their setup SQL into the script through
 * AddScriptSupport. The xml forms share DataTableToXmlString, which writes each row as a DT
 * element under DocumentElement with one attribute per column.
 */
namespace TelveTro.Common.DataAccess.SqlServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using TelveTro.Common.Collections;
    using TelveTro.Common.DataAccess.Server;
    using TelveTro.Common.DataAccess.Server.SqlCompiler;
    using TelveTro.Common.DataService;
    using TelveTro.Common.PrettyPrinting;
    using JetBrains.Annotations;

    /// <summary>
    /// Base for all bindings: holds the script symbol and the batch variable name, and leaves the
    /// transport of the value (reference SQL, parameter type, parameter setup) to each subclass.
    /// </summary>
    internal abstract class TSqlBinding : ISymbolValueBinding
    {
        protected TSqlBinding(Symbol name, string batchVariableName)
        {
            this.BatchVariableName = batchVariableName;
            this.Name = name;
        }

        public Symbol Name { get; private set; }

        public abstract ISqlGenerationResult ReferenceGenerator { get; }

        public string BatchVariableName { get; private set; }

        /// <summary>
        /// Default adds nothing to the script; bindings that need a table variable filled before
        /// use override this to add their setup SQL.
        /// </summary>
        public virtual SqlScript AddScriptSupport(SqlScript script)
        {
            return script;
        }

        // Implements the ISymbolValueBinding.SqlParameterType contract.
        public abstract string SqlParameterType { get; }

        // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
        public abstract void InitializeCommandParameter(DbParameter parameter, object value);

        /// <summary>
        /// Builds a temporary-table descriptor named sqlName: each heading entry becomes a required
        /// column of its scalar type, and each key becomes a list of its column names. A null key
        /// list gives a table with no keys.
        /// </summary>
        private static TableDescriptor MakeDescriptorFor(CommonTableType tableType, string sqlName)
        {
            var keys = tableType.Keys != null ?
                       from key in tableType.Keys
                       select from col in key
                              select col.Name
                      : Enumerable.Empty<IList<string>>();
            return new TableDescriptor(sqlName,
                TableType.Temporary,
                from c in tableType.Heading select new ColumnDescriptor(c.Key.Name, ColumnValueOnAdd.Required, c.Value),
                keys, null, null);
        }

        /// <summary>
        /// Rejects a value that is not a DataTable, and rejects a table that lacks any heading name
        /// among its column names. Extra DataTable columns are allowed, and names compare
        /// case-sensitively. Example: heading {A, B} with columns {A, B, C} gives an intersection
        /// of 2, equal to the heading count, so it passes; columns {A, C} give 1, so it throws.
        /// </summary>
        [UsedImplicitly]
        private static void AssertDataTableArgumentCorrectness(Symbol symbol, CommonTableType commonTableType, object value)
        {
            var dataTable = value as DataTable;
            if (dataTable == null)
            {
                throw new ArgumentException(Translate.DeveloperInfo("Expected script argument of type DataTable."), symbol.Name);
            }

            if (commonTableType.Heading.Keys.Select(k => k.Name).Intersect(dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName)).Count() != commonTableType.Heading.Count)
            {
                throw new ArgumentException("Heading names of DataTable script argument are incorrect.");
            }
        }

        /// <summary>
        /// Parses an attribute value in the invariant culture and rewrites it in the sortable
        /// pattern, year through seconds with a 'T' separator, so fractional seconds are dropped.
        /// Text that does not parse is returned unchanged.
        /// </summary>
        private static string ReformatDateTime(string representation)
        {
            DateTime dateTime;
            return DateTime.TryParse(representation, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime)
                       ? dateTime.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern, CultureInfo.InvariantCulture)
                       : representation;
        }

        /// <summary>
        /// Serializes the table as attribute-centric XML for the xml bindings. It changes the table
        /// it is given: the table name is restored afterwards, but every column's ColumnMapping
        /// stays Attribute after the call.
        /// </summary>
        internal static string DataTableToXmlString(DataTable table)
        {
            string oldTableName = table.TableName;
            // Rows are written as elements named after the table, so renaming to DT makes them
            // match the "/DocumentElement/DT" path used by the XQuery and OPENXML bindings.
            table.TableName = "DT";

            try
            {
                using (var writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    using (var reformattingWriter = new AttributeReformattingXmlTextWriter(writer))
                    {
                        foreach (DataColumn column in table.Columns)
                        {
                            // Attribute mapping puts each row on one DT element with one attribute
                            // per column, the shape OPENXML flag 1 (attribute-centric) reads.
                            column.ColumnMapping = MappingType.Attribute;
                            // DateTime columns get a reformatter keyed by column name, which the
                            // writer applies when it writes that attribute's value.
                            if (column.DataType == typeof(DateTime))
                            {
                                // Assumption: DateTime values cannot be directly converted to string without newer framework (3.5 SP1).
                                reformattingWriter.AddReformatter(column.ColumnName, ReformatDateTime);
                            }
                        }

                        // IgnoreSchema writes only the rows, without an inline schema that would
                        // sit inside the document the row paths address.
                        table.WriteXml(reformattingWriter, XmlWriteMode.IgnoreSchema);
                        return writer.ToString();
                    }
                }
            }
            finally
            {
                // Runs even when writing throws, so the caller's table always gets its name back.
                table.TableName = oldTableName;
            }
        }

        /// <summary>
        /// Basic <see cref="TSqlBinding"/>.
        /// </summary>
        public class ScalarBinding : TSqlBinding
        {
            /// <summary>
            /// When false, InitializeCommandParameter skips the null, DBNull and CLR type checks
            /// and passes the value as it is.
            /// </summary>
            private readonly bool _validateArgType;

            /// <summary>
            /// The reference generator is built with this binding as its only dependency, so SQL
            /// that uses the symbol is tied to this parameter; isConstantExpression is passed
            /// through to it unchanged.
            /// </summary>
            public ScalarBinding(Symbol name, string batchVariableName, CommonScalarType type, bool validateArgType = true, bool isConstantExpression = false)
                : base(name, batchVariableName)
            {
                this._validateArgType = validateArgType;
                this.ScalarReferenceGenerator = new ScalarSqlTextGenerator(
                    0,
                    batchVariableName,
                    type,
                    new[] { this },
                    false,
                    isConstantExpression);
                this.Name = name;
            }

            public ScalarSqlTextGenerator ScalarReferenceGenerator { get; private set; }

            public override string ToString()
            {
                return InvariantCulture.Format("scalar parameter binding {0}=>{1}", this.Name, this.BatchVariableName);
            }

            // Implements the ISymbolValueBinding.ReferenceGenerator contract.
            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.ScalarReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                // The SQL type name comes from the scalar type held by the generator, so it always
                // agrees with the type checked in InitializeCommandParameter.
                get { return SqlDataAccessScriptCompiler.CommonDataTypeToSqlTypeNameString(this.ScalarReferenceGenerator.ScalarType); }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                CommonScalarType parameterType = this.ScalarReferenceGenerator.ScalarType;
                if (parameterType == null)
                {
                    throw new InvalidOperationException(Translate.DeveloperInfo("Script parameter type unknown."));
                }

                if (this._validateArgType)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    else if (value == DBNull.Value)
                    {
                        if (!parameterType.AllowsNull)
                        {
                            throw new ArgumentException(Translate.DeveloperInfo("DBNull value supplied for non-nullable script parameter."), this.Name.Name);
                        }
                    }
                    else if (!parameterType.ClrType.IsInstanceOfType(value))
                    {
                        throw new ArgumentException(
                            InvariantCulture.Format(
                                "Expected type {0} for script argument, but argument is of type {1}.",
                                parameterType.ClrType.Name,
                                value.GetType().Name),
                            this.Name.Name);
                    }
                }

                // Parameter name, DbType and value all derive from this binding, so the parameter
                // matches the variable named in the generated SQL.
                parameter.ParameterName = this.BatchVariableName;
                parameter.DbType = SqlDataAccessScriptCompiler.ClrTypeToDbType(parameterType.ClrType);
                parameter.Value = value;

                // A string parameter that is DBNull or shorter than 4000 characters gets Size
                // 4000, so all short strings share one declared size. Example: a 12-character
                // string gets Size 4000, while a 5000-character string keeps the provider's
                // default size handling.
                if (parameterType.ClrType == typeof(string))
                {
                    if (value == DBNull.Value || ((string)value).Length < 4000)
                    {
                        parameter.Size = 4000;
                    }
                }
            }
        }

        /// <summary>
        /// Stands for an existing table variable referenced by name. It cannot be sent as a command
        /// parameter, so both parameter members throw NotSupportedException. The two table-variable
        /// bindings below use it to register the table variable they fill.
        /// </summary>
        public class TableBinding : TSqlBinding
        {
            public TableBinding(Symbol name, string batchVariableName, TableDescriptor tableDescriptor)
                : base(name, batchVariableName)
            {
                this.TableReferenceGenerator = new TableRefSqlTextGenerator(tableDescriptor, batchVariableName, new[] { this });
            }

            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.TableReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                get { throw new NotSupportedException(Translate.DeveloperInfo("A temporary table binding cannot be a parameter.")); }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                throw new NotSupportedException(Translate.DeveloperInfo("A temporary table binding cannot be a parameter."));
            }

            public QuerySqlTextGenerator TableReferenceGenerator { get; private set; }
        }

        /// <summary>
        /// Sends a DataTable as a single xml parameter. Its reference generator reads rows directly
        /// from that xml at "/DocumentElement/DT", the path DataTableToXmlString produces, so no
        /// setup SQL is needed.
        /// </summary>
        public class XmlTableParameterWithXQueryBinding : TSqlBinding
        {
            private readonly CommonTableType _tableType;
            private readonly bool _validateArgType;

            public XmlTableParameterWithXQueryBinding(Symbol name, string batchVariableName, CommonTableType tableType, bool validateArgType = true)
                : base(name, batchVariableName)
            {
                this._tableType = tableType;
                this._validateArgType = validateArgType;
                this.TableReferenceGenerator = new XmlXQueryTableReferenceGenerator(this, tableType, "/DocumentElement/DT");
            }

            public QuerySqlTextGenerator TableReferenceGenerator { get; private set; }

            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.TableReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                get { return "xml"; }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                parameter.ParameterName = this.BatchVariableName;
                parameter.DbType = DbType.Xml;
                if (this._validateArgType)
                {
                    AssertDataTableArgumentCorrectness(this.Name, this._tableType, value);
                }

                parameter.Value = DataTableToXmlString((DataTable)value);
            }
        }

        /// <summary>
        /// Sends a DataTable as xml and, in setup SQL, shreds it with OPENXML into a table
        /// variable. SQL that uses the symbol reads that table variable, not the xml.
        /// </summary>
        public class XmlTableParameterWithXmlPrepareDocBinding : TSqlBinding
        {
            /// <summary>
            /// One handle binding shared by every instance of this class; AddScriptSupport declares
            /// it in a script only once, however many of these bindings the script holds.
            /// </summary>
            private static readonly ScalarBinding _xmlHandleBinding = new ScalarBinding(
                Symbol.CreateUninterned("_xml_handle"),
                "@_xml_handle",
                CommonScalarType.Integer);

            private static readonly IEnumerable<KeyValuePair<Symbol, CommonScalarType>> _dummyHeading = new[]
                                                                                                            {
                                                                                                                new KeyValuePair
                                                                                                                    <Symbol, CommonScalarType>(
                                                                                                                    Symbol.Intern("_IDC_"),
                                                                                                                    CommonScalarType.Integer)
                                                                                                            };

            private readonly CommonTableType _tableType;
            private readonly bool _validateArgType;
            private readonly string _tableVariableName;
            private readonly TableBinding _tableVariableBinding;

            public XmlTableParameterWithXmlPrepareDocBinding(Symbol name, string batchVariableName, CommonTableType tableType, bool validateArgType = true)
                : base(name, batchVariableName)
            {
                this._tableType = tableType;
                this._validateArgType = validateArgType;
                // The table variable is named after the parameter plus "T", so a parameter "@p1"
                // fills "@p1T".
                this._tableVariableName = batchVariableName + "T";
                TableDescriptor tableDefinition = MakeDescriptorFor(this._tableType, this._tableVariableName);
                // References to the symbol go to the table variable; the xml parameter is used
                // only by the setup SQL.
                this.TableReferenceGenerator = new TableRefSqlTextGenerator(tableDefinition, this._tableVariableName, new[] { this });
                // Registered with the script in AddScriptSupport together with the SQL that fills
                // it.
                this._tableVariableBinding = new TableBinding(this.Name, this._tableVariableName, tableDefinition);
            }

            public QuerySqlTextGenerator TableReferenceGenerator { get; private set; }

            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.TableReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                get { return "xml"; }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                parameter.ParameterName = this.BatchVariableName;
                parameter.DbType = DbType.Xml;
                if (this._validateArgType)
                {
                    AssertDataTableArgumentCorrectness(this.Name, this._tableType, value);
                }

                parameter.Value = DataTableToXmlString((DataTable)value);
            }

            /// <summary>
            /// Emits, in order: the table variable declaration, sp_xml_preparedocument into the
            /// handle, INSERT ... SELECT ... FROM OPENXML, then sp_xml_removedocument. The order
            /// matters because the handle must exist before OPENXML reads it and stay valid until
            /// the insert ends. The text is registered with this binding and the handle binding as
            /// its dependencies.
            /// </summary>
            public override SqlScript AddScriptSupport(SqlScript sqlScript)
            {
                // The comparison is by reference, so a second binding of this class finds the
                // shared handle already declared and does not declare it again.
                if (!sqlScript.AccessibleBindings.Any(b => b == _xmlHandleBinding))
                {
                    sqlScript = sqlScript.DefineUninitializedScalarPerBatchTemporaryVariable(_xmlHandleBinding);
                }

                using (var writer = new StringWriter())
                {
                    using (var fragment = writer.LogicalBlock(null, 0, null, null, null, null, null, null, null, null, null, null, null, null, null, SqlCompiler.DispatchTable))
                    {
                        SqlDataAccessScriptCompiler.WriteTableVariableDefinition(this._tableVariableName, fragment, this._tableType);
                        fragment.WriteNewline(NewlineKind.Linear);
                        fragment.Write("EXEC sp_xml_preparedocument ");
                        fragment.Write(_xmlHandleBinding.BatchVariableName);
                        fragment.Write(" OUTPUT, ");
                        fragment.Write(this.BatchVariableName);
                        fragment.Write("; ");
                        fragment.WriteNewline(NewlineKind.Linear);

                        // Assign no default values; let NULL get automatically assigned as necessary.
                        // Doing the above requires information otherwise thrown away (it is not necessary to retain it to just pass a table!), but without specifying columns
                        // the INSERT statement would fail due to the possible WITH DEFAULT columns.
                        // Thus, generate a dummy column for the purpose.
                        var explicitValueColumns = this._tableType.Heading.Any() ? this._tableType.Heading.Keys : new Symbol[] { Symbol.Intern("_IDC_") };
                        fragment.Write("INSERT INTO ");
                        fragment.Write(this._tableVariableName);
                        fragment.Write(" ");
                        fragment.LinearSequence(explicitValueColumns, true, ", ");
                        fragment.WriteNewline(NewlineKind.Linear);

                        fragment.Write("SELECT ");
                        // With an empty heading, the select yields the constant 1 as _IDC_ for
                        // each row OPENXML returns, so the row count is kept. Example: three DT
                        // elements give three rows, each with _IDC_ = 1.
                        if (this._tableType.Heading.Any())
                        {
                            fragment.LinearSequence(explicitValueColumns, false, ", ");
                        }
                        else
                        {
                            fragment.Write("1 AS _IDC_");
                        }
                        fragment.WriteNewline(NewlineKind.Linear);

                        // Reads through the parsed document's handle, not the xml parameter
                        // itself.
                        WriteOpenXmlStatement(fragment, _xmlHandleBinding.BatchVariableName, this._tableType);
                        fragment.Write("; ");
                        fragment.WriteNewline(NewlineKind.Linear);

                        // Frees the parsed document held by sp_xml_preparedocument once the insert
                        // has copied its rows.
                        fragment.Write("EXEC sp_xml_removedocument ");
                        fragment.Write(_xmlHandleBinding.BatchVariableName);
                        fragment.Write("; ");
                        fragment.WriteNewline(NewlineKind.Linear);
                    }

                    sqlScript = sqlScript.DefinePerBatchTemporaryVariable(
                        this._tableVariableBinding,
                        writer.ToString(),
                        new ISymbolValueBinding[] { this, _xmlHandleBinding });
                }

                return sqlScript;
            }

            /// <summary>
            /// Writes the OPENXML source: row path "/DocumentElement/DT", flag 1 for
            /// attribute-centric mapping, and a WITH clause listing each heading column with its
            /// SQL type name. Example: heading {Id integer} gives WITH (Id followed by the SQL name
            /// of the integer type).
            /// </summary>
            private static void WriteOpenXmlStatement(PrettyTextWriter writer, string xmlHandleName, CommonTableType tableType)
            {
                writer.Write("FROM OPENXML(");
                writer.Write(xmlHandleName);
                writer.Write(", '/DocumentElement/DT', 1)");
                writer.WriteNewline(NewlineKind.Linear);
                using (var columns = writer.LogicalBlock(tableType.Heading.Any() ? tableType.Heading : _dummyHeading, "WITH (", null, ")"))
                {
                    for (;;)
                    {
                        var item = (KeyValuePair<Symbol, CommonScalarType>) columns.Pop();
                        writer.Write(item.Key);
                        writer.Write(" ");
                        writer.Write(SqlDataAccessScriptCompiler.CommonDataTypeToSqlTypeNameString(item.Value));

                        if (columns.CheckSequenceExhausted())
                        {
                            break;
                        }

                        writer.Write(", ");
                        writer.WriteNewline(NewlineKind.Miser);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a DataTable as a SQL Server table-valued parameter of a named table type. A SELECT
        /// over the parameter renames its columns back to the script's symbol names.
        /// </summary>
        public class TableValuedParameterBinding : TSqlBinding
        {
            private readonly TableDescriptor _tableTypeDescriptor;
            private readonly bool _validateArgType;
            private readonly string[] _orderedDataColumnNames;

            /// <summary>
            /// columnMatches maps each heading symbol to the SQL column name in the table type, and
            /// each heading key must have an entry. The cached column order follows the table
            /// type's column indexes. Example: heading {B, A} where the type has A at index 0 and B
            /// at index 1 gives ["A", "B"].
            /// </summary>
            public TableValuedParameterBinding(Symbol name, string batchVariableName, CommonTableType tableType, TableDescriptor tableTypeDescriptor,
                IDictionary<Symbol, string> columnMatches, bool validateArgType = true)
                : base(name, batchVariableName)
            {
                // Only a named table type can be declared as a table-valued parameter, so other
                // descriptor kinds are refused at construction.
                if (tableTypeDescriptor.Type != TableType.NamedType)
                {
                    throw new ArgumentOutOfRangeException("tableTypeDescriptor");
                }

                // Naive listing would be in table heading (column name) order, but the heading is a dictionary, which should not be presumed
                // (we should not assume those data structure details). Order by "SQL equivalent column order" instead, to ensure that
                // all inputs are obtained even if the heading order does not directly match the column order, and that all fields load into
                // all the right places regardless.
                this._orderedDataColumnNames = tableType.Heading.Keys.Select(c => new { c, Index = (int?)tableTypeDescriptor.Columns[columnMatches[c]].Index })
                                                        .OrderBy(a => a.Index)
                                                        .Select(a => a.c.Name)
                                                        .ToArray();

                this._tableTypeDescriptor = tableTypeDescriptor;
                this._validateArgType = validateArgType;

                // Each match becomes "v.<sql column> AS <symbol name>", both quoted. Example:
                // {Amount -> amt} over parameter @p gives SELECT v.<amt> AS <Amount> FROM @p AS v,
                // with both names quoted.
                string columns = string.Join(", ", columnMatches.Select(c => InvariantCulture.Format("v.{0} AS {1}", SqlCompiler.ToQuotedSqlIdentifier(c.Value), SqlCompiler.ToQuotedSqlIdentifier(c.Key.Name))));
                var queryGenerator = new QueryRefSqlTextGenerator(
                    0,
                    new[] { this },
                    InvariantCulture.Format("SELECT {0} FROM {1} AS v", columns, this.BatchVariableName),
                    tableType);
                this.TableReferenceGenerator = queryGenerator;
            }

            public QuerySqlTextGenerator TableReferenceGenerator { get; private set; }

            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.TableReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                // The parameter is declared with the table type's name rather than a built-in SQL
                // type.
                get { return this._tableTypeDescriptor.Name; }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                parameter.ParameterName = this.BatchVariableName;
                // The cast requires a SqlClient parameter; any other DbParameter makes it throw
                // InvalidCastException.
                var sqlParameter = (SqlParameter)parameter;
                sqlParameter.SqlDbType = SqlDbType.Structured;
                sqlParameter.TypeName = this._tableTypeDescriptor.Name;

                var dataTable = value as DataTable;
                if (dataTable == null)
                {
                    throw new ArgumentException(Translate.DeveloperInfo("Expected DataTable argument."), "value");
                }

                // Projects the table onto the cached column names in table-type order, because
                // table-valued parameter columns are matched by position. Columns not in the list
                // are dropped, and a listed name the table lacks makes ToTable throw.
                var view = new DataView(dataTable);
                dataTable = view.ToTable(false, this._orderedDataColumnNames);

                if (this._validateArgType)
                {
                    // Validation runs on the projected copy, so it checks the columns actually
                    // sent rather than the caller's original table.
                    AssertDataTableArgumentCorrectness(this.Name, this.TableReferenceGenerator.TableType, dataTable);
                }

                parameter.Value = dataTable;
            }
        }

        /// <summary>
        /// Sends a DataTable as nvarchar(max) text of a query that yields its rows. Setup SQL runs
        /// that text with sp_executesql and inserts the result into a table variable, which SQL
        /// that uses the symbol then reads.
        /// </summary>
        public class DynamicSqlParameterTableBinding : TSqlBinding
        {
            /// <summary>
            /// A handle binding distinct from the one in XmlTableParameterWithXmlPrepareDocBinding,
            /// though it has the same name and variable; it is listed as a dependency of the setup
            /// SQL in AddScriptSupport.
            /// </summary>
            private static readonly ScalarBinding _xmlHandleBinding = new ScalarBinding(
                Symbol.CreateUninterned("_xml_handle"),
                "@_xml_handle",
                CommonScalarType.Integer);

            private readonly CommonTableType _tableType;
            private readonly bool _validateArgType;
            private readonly string _tableVariableName;
            private readonly TableBinding _tableVariableBinding;

            public DynamicSqlParameterTableBinding(Symbol name, string batchVariableName, CommonTableType tableType, bool validateArgType = true)
                : base(name, batchVariableName)
            {
                this._tableType = tableType;
                this._validateArgType = validateArgType;
                this._tableVariableName = batchVariableName + "T";
                TableDescriptor tableDefinition = MakeDescriptorFor(this._tableType, this._tableVariableName);
                this.TableReferenceGenerator = new TableRefSqlTextGenerator(tableDefinition, this._tableVariableName, new[] { this });
                this._tableVariableBinding = new TableBinding(this.Name, this._tableVariableName, tableDefinition);
            }

            public QuerySqlTextGenerator TableReferenceGenerator { get; private set; }

            public override ISqlGenerationResult ReferenceGenerator
            {
                get { return this.TableReferenceGenerator; }
            }

            // Implements the ISymbolValueBinding.SqlParameterType contract.
            public override string SqlParameterType
            {
                get { return "nvarchar(max)"; }
            }

            // Implements the ISymbolValueBinding.InitializeCommandParameter contract.
            public override void InitializeCommandParameter(DbParameter parameter, object value)
            {
                parameter.ParameterName = this.BatchVariableName;
                parameter.DbType = DbType.String;
                // Size Int32.MaxValue pairs with the nvarchar(max) declaration so the query text
                // is not cut short.
                parameter.Size = Int32.MaxValue;

                var dataTable = value as DataTable;
                if (this._validateArgType)
                {
                    AssertDataTableArgumentCorrectness(this.Name, this._tableType, dataTable);
                }

                // The DataTable is compiled into literal query text that produces its rows; that
                // text, not the table, becomes the parameter value.
                var generator = (QuerySqlTextGenerator)TSqlGenerationContext.Instance.CompileLiteral(dataTable, true);
                parameter.Value = generator.GetQueryText();
            }

            /// <summary>
            /// Declares the table variable, then fills it with INSERT INTO ... EXEC sp_executesql
            /// on the parameter, so the dynamic query's result rows land in the table variable
            /// before any reference to the symbol.
            /// </summary>
            public override SqlScript AddScriptSupport(SqlScript sqlScript)
            {
                using (var writer = new StringWriter())
                {
                    using (var fragment = writer.LogicalBlock(null, 0, null, null, null, null, null, null, null, null, null, null, null, null, null, SqlCompiler.DispatchTable))
                    {
                        SqlDataAccessScriptCompiler.WriteTableVariableDefinition(this._tableVariableName, fragment, this._tableType);
                        fragment.WriteNewline(NewlineKind.Linear);
                        fragment.Write("INSERT INTO ");
                        fragment.Write(this._tableVariableName);
                        fragment.Write(" ");
                        // INSERT ... EXEC matches columns by position, so the literal query's
                        // columns have to line up with the table variable's columns.
                        fragment.Write("EXEC sp_executesql ");
                        fragment.Write(this.BatchVariableName);
                        fragment.Write("; ");
                        fragment.WriteNewline(NewlineKind.Linear);
                    }

                    sqlScript = sqlScript.DefinePerBatchTemporaryVariable(
                        this._tableVariableBinding,
                        writer.ToString(),
                        new ISymbolValueBinding[] { this, _xmlHandleBinding });
                }

                return sqlScript;
            }
        }

        /// <summary>
        /// XmlTextWriter that can rewrite attribute values by attribute name; DataTableToXmlString
        /// uses it to normalise DateTime column values.
        /// </summary>
        private class AttributeReformattingXmlTextWriter : XmlTextWriter
        {
            /// <summary>
            /// Fallback for attributes with no registered reformatter, so values pass through
            /// unchanged.
            /// </summary>
            private static readonly Func<string, string> _identityFunction = x => x;
            private readonly IDictionary<string, Func<string, string>> _reformatters;
            /// <summary>
            /// Chosen in WriteStartAttribute and applied by each following WriteString, so
            /// attribute text is reformatted by the function picked for the attribute currently
            /// open.
            /// </summary>
            private Func<string, string> _currentReformatter;

            public AttributeReformattingXmlTextWriter(TextWriter writer)
                : base(writer)
            {
                this._reformatters = new Dictionary<string, Func<string, string>>();

                // Indented formatting with zero indentation puts each element on its own line
                // without leading spaces.
                this.Formatting = Formatting.Indented;
                this.Indentation = 0;
            }

            public void AddReformatter(string attributeName, Func<string, string> reformatter)
            {
                // Keys are attribute local names, which in DataTableToXmlString are column names.
                // Adding the same name twice throws, as Dictionary.Add does.
                this._reformatters.Add(attributeName, reformatter);
            }

            public override void WriteStartAttribute(string prefix, string localName, string ns)
            {
                // TryGetValue writes straight into the field and leaves it null on a miss, so the
                // identity function replaces that null.
                if (!this._reformatters.TryGetValue(localName, out this._currentReformatter))
                {
                    this._currentReformatter = _identityFunction;
                }

                base.WriteStartAttribute(prefix, localName, ns);
            }

            public override void WriteString(string text)
            {
                base.WriteString(this._currentReformatter(text));
            }
        }
    }
}
