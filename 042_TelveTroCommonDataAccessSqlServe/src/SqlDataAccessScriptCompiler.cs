/*
 * Compiles a data-access script into a T-SQL script, given as a list-form expression plus named,
 * typed parameters, and returns either an executor or the script's text. Each declared parameter
 * is first bound to a numbered T-SQL parameter with a scalar or table representation, and two
 * per-batch variables are added for rows changed and the last identity value. The expression is
 * then rewritten by the rewrite rules, a sub-query mover and a literal parameterizer, and the
 * literals lifted out become batch variables. Statement forms are then dispatched by their head
 * symbol. The SqlScript value is reassigned after each step and threaded through, so each step
 * must build on the script the previous one returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;

using JetBrains.Annotations;

using SqlCompiler = TelveTro.Common.DataAccess.Server.SqlCompiler;
using TableType = TelveTro.Common.DataService.CommonTableType;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal sealed partial class SqlDataAccessScriptCompiler
    {
        /// <summary>
        /// Line terminator for generated statements; a few statements hard-code the same "\r\n"
        /// sequence.
        /// </summary>
        public const string SQL_NEW_LINE = "\r\n";

        /// <summary>
        /// Declared in every compiled script as an uninitialized per-batch temporary variable.
        /// </summary>
        private static readonly TSqlBinding.ScalarBinding _rowsChangedBinding;
        /// <summary>
        /// Declared in every compiled script as a per-batch int variable whose DECLARE counts as a
        /// significant initializer.
        /// </summary>
        private static readonly TSqlBinding.ScalarBinding _lastIdentityValue;
        /// <summary>
        /// Maps a statement's head symbol to its compiler; a form whose head is not a key is
        /// compiled as a stored procedure call.
        /// </summary>
        private readonly IDictionary<Symbol, Func<SingleList, SqlScript, TSqlScriptGenerationContext, SqlScript>> _statementCompilers;
        /// <summary>
        /// Used by CompileComment to find line breaks so that each line of comment text gets its
        /// own "-- " prefix.
        /// </summary>
        private static readonly Regex _lineBreakRegex;
        private static readonly Symbol _scalarColumn;
        /// <summary>
        /// Supplies options, which choose the table parameter representation, and the static schema
        /// metadata searched for matching table types.
        /// </summary>
        private readonly SqlDataAccessProvider _accessProvider;
        private static readonly IDictionary<DbType, string> _dbTypeToTSqlTypeName;
        /// <summary>
        /// Applied repeatedly to the script expression before sub-queries are moved and literals
        /// are parameterized.
        /// </summary>
        private static readonly RewriteRuleCollection _expressionRewritingRules;

        #region INITIALIZATION  .................................

        /// <summary>
        /// A null server version is treated as "0.0.0" and so is rejected by the major-version
        /// check. A string that Version cannot parse throws from the Version constructor.
        /// </summary>
        public SqlDataAccessScriptCompiler(SqlDataAccessProvider dataAccessProvider, string serverVersion)
        {
            _accessProvider = dataAccessProvider;

            var version = new Version(serverVersion ?? "0.0.0");

            // Only major version 10 and above is accepted: "9.0.5000" throws here, while
            // "10.50.1600" passes.
            if (version.Major < 10)
                throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_DatabaseServerNotSupported, serverVersion));

            // Built per instance because the table holds delegates to instance methods such as
            // CompileLetStatement.
            _statementCompilers = GetStatementCompilers();
        }

        #endregion

        /// <summary>
        /// Compiles to an SqlScript and wraps it in an executor; CompileScriptToText runs the same
        /// pipeline but returns text.
        /// </summary>
        public DataAccessScriptReaderExecutor CompileScript(DataAccessScript script,
                                                            CommonDalOptions options)
        {
            var sqlScript = CompileScriptToSqlScript(script, options);

            return sqlScript.MakeScriptExecutor();
        }

        public string CompileScriptToText(DataAccessScript script,
                                          CommonDalOptions options)
        {
            return CompileScriptToSqlScript(script, options).ToText();
        }

        /// <summary>
        /// Runs the whole pipeline: parameter binding, per-batch variables, expression rewriting,
        /// literal lifting, then statement compilation. The compilation context is built twice
        /// because the literal bindings exist only after rewriting.
        /// </summary>
        private SqlScript CompileScriptToSqlScript(DataAccessScript script,
                                                   CommonDalOptions options)
        {
            // We start with parameters to the script that were passed in as initialized variables.

            int nextArgNumber = 1;
            // Parameter names follow the enumeration order of script.Parameters: the third entry
            // becomes @_P3 whatever its type.
            var argBindings = new List<TSqlBinding>();
            foreach (var entry in script.Parameters)
            {
                var name = entry.Key;
                var scalarTypeSpecifier = entry.Value as CommonScalarType;
                var paramName = InvariantCulture.Format("@_P{0}", nextArgNumber++);
                if (scalarTypeSpecifier != null)
                {
                    // The validation flag for arguments comes from the options passed to this
                    // compile call, not from the provider's options.
                    var argBinding = new TSqlBinding.ScalarBinding(name, paramName, scalarTypeSpecifier,
                                                                   options.ValidateDataAccessScriptArguments,
                                                                   true);
                    argBindings.Add(argBinding);
                }
                else
                {
                    var tableTypeSpecifier = entry.Value as CommonTableType;
                    if (tableTypeSpecifier != null)
                    {
                        // The table representation (table-valued parameter, XML or value
                        // constructor) is chosen by CreateTableParameterBinding.
                        var tableBinding = CreateTableParameterBinding(name, paramName, tableTypeSpecifier);
                        argBindings.Add(tableBinding);
                    }
                    else
                    {
                        // Any specifier that is neither scalar nor table type stops compilation,
                        // and the message names the specifier's runtime type.
                        throw new ArgumentException(
                            InvariantCulture.Format(DoNotTranslate.ErrorFormat_ParameterTypeSpecifierNotRecognized,
                                                    entry.Value.GetType().Name),
                            "script");
                    }
                }
            }

            // The script starts with the argument bindings; the rows-changed and last-identity
            // variables are then declared per batch for every script.
            var sqlScript = new SqlScript(options, argBindings);
            sqlScript = sqlScript
                .DefineUninitializedScalarPerBatchTemporaryVariable(_rowsChangedBinding)
                .DefinePerBatchVariableWithSignificantInitializer(_lastIdentityValue,
                                                                  "DECLARE @_last_identity_value int;\r\n",
                                                                  Enumerable.Empty<TSqlBinding>());
            // The foreach expression is evaluated once, so the loop walks the original script's
            // bindings while sqlScript is reassigned. Each binding adds its own declarations or
            // setup code to the script.
            foreach (var binding in sqlScript.ParameterBindings)
                sqlScript = binding.AddScriptSupport(sqlScript);

            var expressionRewritingRules = _expressionRewritingRules;

            // Counter for lifted literals: the first generated name is P0, then P1, and so on,
            // each created as an uninterned symbol.
            int varyingParameterNumber = 0;
            Func<Symbol> generateSym = () =>
            {
                var name = Symbol.CreateUninterned(InvariantCulture.Format("P{0}", varyingParameterNumber));
                varyingParameterNumber += 1;
                return name;
            };

            // Collects (symbol, literal) pairs; prepending means the list ends up in reverse order
            // of allocation.
            var parameterizedLiteralDefinitions = SingleList.EmptyList;
            // Parameterization is enabled by the option flag and limited by the maximum scalar
            // arguments allowed for an IN predicate. A null symbol from AllocateSymbolForLiteral
            // tells the parameterizer to leave that literal inline.
            var literalParameterizer = new LiteralParameterizer(options.AutomaticallyParameterizeExpressionQueries,
                                                                (obj, scalar) =>
                {
                    var sym = AllocateSymbolForLiteral(obj, scalar, generateSym);
                    if (sym == null) return null;
                    SingleList acons = SingleList.Make(sym, obj);
                    parameterizedLiteralDefinitions = SingleList.Prepend(acons, parameterizedLiteralDefinitions);
                    return sym;
                },
                                                                options.TsqlMaxScalarArgsForInPredicate);

            // This first context holds only the argument and per-batch bindings; the sub-query
            // mover uses it to resolve atom columns.
            TSqlScriptGenerationContext parameterContext = MakeScriptCompilationContext(sqlScript);

            // Order matters: the rewrite rules run to a fixed point first, sub-queries are moved
            // next, and literals are lifted last, so the parameterizer sees the final shape of the
            // expression.
            var expression = new Expression(script.GetScriptAsForm());

            expression = expressionRewritingRules.MaybeRewriteExpressionRepeatedly(expression);

            expression = new SubQueryMover(atom => AtomColumns(atom, _accessProvider, (SymbolValueContext) parameterContext)).MaybeRewriteExpression(expression);

            expression = literalParameterizer.MaybeRewriteExpression(expression);

            // Each lifted literal gets a fresh batch variable named by the script, and the
            // literal's value is recorded as its initializer.
            foreach (SingleList acons in parameterizedLiteralDefinitions)
            {
                var name = (Symbol)acons.First;
                object literalValue = acons.Second;

                string tsqlBatchVariable;
                sqlScript = sqlScript.MakeBatchVariableName(out tsqlBatchVariable);

                // If we encounter embedded TVP temporary tables, we bind those
                // instead.

                var literalTable = literalValue as DataTable;
                // A DataTable literal becomes a table binding whose type is inferred from the
                // table's columns. It then needs the same script support as a table argument.
                if (literalTable != null)
                {
                    TSqlBinding tableBinding = CreateTableParameterBinding(
                        name,
                        tsqlBatchVariable,
                        TableType.InferTypeForDataTable(literalTable)
                    );
                    sqlScript = sqlScript.DefineParameterizedLiteral(tableBinding, literalValue);
                    sqlScript = tableBinding.AddScriptSupport(sqlScript);
                }
                else
                {
                    // Other literals become scalar bindings typed by LiteralToParameterType, with
                    // both flags set to true.
                    var literalBinding = new TSqlBinding.ScalarBinding(
                        name,
                        tsqlBatchVariable,
                        LiteralToParameterType(literalValue),
                        true, true);

                    sqlScript = sqlScript.DefineParameterizedLiteral(literalBinding, literalValue);
                }
                
            }
            // The context is rebuilt so that statement compilers can resolve the symbols bound to
            // lifted literals; the earlier context predates them.
            parameterContext = MakeScriptCompilationContext(sqlScript);

            sqlScript = CompileStatementForm(expression.Data, sqlScript, parameterContext);
            return sqlScript;
        }

        /// <summary>
        /// Prefers a table-valued parameter when the option is on and a compatible user table type
        /// exists. Otherwise the configured representation decides, and an unrecognized
        /// representation value throws ArgumentOutOfRangeException.
        /// </summary>
        private TSqlBinding CreateTableParameterBinding(Symbol name,
                                                        string paramName,
                                                        TableType tableType)
        {
            // It would be dead simple to refactor all compiler code to work
            // exactly the same for all types of binding representation and
            // have dimensions like {variable | parameter} x {scalar |
            // table}. That's not how we've structured the code, so we choose
            // the effective representation for the kind of parameter here, and
            // generate code accordingly.

            TableDescriptor tableTypeDescriptor;
            IDictionary<Symbol, string> columnMatches;
            if (_accessProvider.Options.TsqlUseTableValuedParameters &&
                TryFindMatchingTableType(tableType, out tableTypeDescriptor, out columnMatches))
            {
                return new TSqlBinding.TableValuedParameterBinding(name,
                                                                   paramName,
                                                                   tableType,
                                                                   tableTypeDescriptor,
                                                                   columnMatches,
                                                                   true);
            }

            switch (_accessProvider.Options.TsqlTableArgumentRepresentation)
            {
                case CommonDalOptions.TsqlTableRepresentation.XmlWithXmlPrepareDocument:
                    return new TSqlBinding.XmlTableParameterWithXmlPrepareDocBinding(name,
                                                                                     paramName,
                                                                                     tableType,
                                                                                     true);
                case CommonDalOptions.TsqlTableRepresentation.XmlWithXQuery:
                    return new TSqlBinding.XmlTableParameterWithXQueryBinding(name,
                                                                              paramName,
                                                                              tableType,
                                                                              true);
                case CommonDalOptions.TsqlTableRepresentation.TableValueConstructor:
                    return new TSqlBinding.DynamicSqlParameterTableBinding(name,
                                                                           paramName,
                                                                           tableType,
                                                                           true);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Searches the schema's table types for one whose columns can hold every column of the
        /// expression's heading. Only types whose names start with COMMON_TVP_ and that have
        /// exactly as many columns are considered. Each expression column takes the first unused
        /// table column that passes every check, and the first candidate that matches every column
        /// wins.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Hard to break up.")]
        private bool TryFindMatchingTableType([NotNull] TableType tableType,
                                              out TableDescriptor tableTypeDescriptor,
                                              out IDictionary<Symbol, string> columnMatches)
        {
            var heading = tableType.Heading.ToArray();
            var matchesByHeadingName = new Dictionary<Symbol, string>();
            foreach (var candidateDescriptor in _accessProvider.StaticSchemaMetadata.AllTableTypeDescriptors)
            {
                // Our table type matching algorithm is able to map the expression types to any type that can
                // accommodate the values from the expression types.

                if (!candidateDescriptor.Name.StartsWith("COMMON_TVP_") ||
                    candidateDescriptor.Columns.Count != heading.Length)
                    continue;
                // The same dictionary is reused for each candidate; it is returned right after a
                // full match, so no later Clear affects the returned instance.
                matchesByHeadingName.Clear();
                foreach (var expressionColumn in heading)
                {
                    foreach (var tableColumn in candidateDescriptor.Columns)
                    {
                        // Each table column can be matched by at most one expression column.
                        if (matchesByHeadingName.Values.Contains(tableColumn.Name))
                            continue;
                        var expressionType = expressionColumn.Value;
                        var candidateType = tableColumn.Type;
                        // CLR types must be identical; no widening, such as int to long, is
                        // attempted.
                        if (expressionType.ClrType != candidateType.ClrType)
                            continue;
                        // A nullable expression column cannot go into a non-null table column; a
                        // non-null expression column fits either kind.
                        if (!candidateType.AllowsNull && expressionType.AllowsNull)
                            continue;
                        // When both scales are known the table's must be at least as large: an
                        // expression decimal of scale 2 fits a column of scale 4 but not one of
                        // scale 1. Precision below follows the same rule.
                        if (candidateType.Scale != null && expressionType.Scale != null &&
                            candidateType.Scale < expressionType.Scale)
                            continue;
                        if (candidateType.Precision != null && expressionType.Precision != null &&
                            candidateType.Precision < expressionType.Precision)
                            continue;
                        // Collations are compared only when both are given, using an exact ordinal
                        // string comparison.
                        if (expressionType.Collation != null && candidateType.Collation != null &&
                            !String.Equals(expressionType.Collation, candidateType.Collation, StringComparison.Ordinal))
                            continue;
                        matchesByHeadingName.Add(expressionColumn.Key, tableColumn.Name);
                        // First fit: once a column qualifies, the search for this expression
                        // column stops.
                        break;
                    }
                }

                // Success requires every heading column to have found a table column.
                if (matchesByHeadingName.Count == heading.Length)
                {
                    tableTypeDescriptor = candidateDescriptor;
                    columnMatches = matchesByHeadingName;
                    return true;
                }
            }
            // No candidate matched, so both out values are null and the caller falls back to the
            // configured representation.
            tableTypeDescriptor = null;
            columnMatches = null;
            return false;
        }

        /// <summary>
        /// Dispatches one statement form by its head symbol. Compiler errors raised as
        /// SubFormException are rethrown as argument exceptions that carry the whole form.
        /// </summary>
        private SqlScript CompileStatementForm(object form, SqlScript script, TSqlScriptGenerationContext context)
        {
            try
            {
                var formAsList = form as SingleList;
                // A form that is not a list, or an empty list, yields a null head and is rejected
                // below.
                var statementTypeInAssociateExpression = formAsList?.FirstOrDefault() as Symbol;
                if (statementTypeInAssociateExpression == null)
                {
                    throw new ApplicationException(
                        InvariantCulture.Format(DoNotTranslate.ErrorFormat_BadExpressionForDataAccessScript,
                                                form));
                }

                Func<SingleList, SqlScript, TSqlScriptGenerationContext, SqlScript> statementCompiler;
                if (_statementCompilers.TryGetValue(statementTypeInAssociateExpression, out statementCompiler))
                {
                    return statementCompiler(formAsList, script, context);
                }
                else
                {
                    // Any unknown head symbol is taken as the name of a stored procedure to call.
                    return CompileCallProcedure(formAsList, script, context);
                }
            }
            catch (SqlCompiler.SubFormException error)
            {
                throw error.AsArgException(new Expression(form));
            }
        }

        private IDictionary<Symbol, Func<SingleList, SqlScript, TSqlScriptGenerationContext, SqlScript>>
            GetStatementCompilers()
        {
            return new Dictionary<Symbol, Func<SingleList, SqlScript, TSqlScriptGenerationContext, SqlScript>>
            {
                { Symbols.Comment, CompileComment },

                { Symbols.Delete, CompileDelete },
                { Symbols.ExecuteLiterally, CompileExecuteLiterally },

                { Symbols.Insert, CompileInsert },
                { Symbols.InsertRow,      CompileInsertRow },

                { Symbols.Let,            CompileLetStatement },

                { Symbols.ReadQueries,    CompileReadQueries },

                { Symbols.Update,         CompileUpdate },
            };
        }

        /// <summary>
        /// Compiles (name arg...) into an EXEC statement. Arguments that are neither simple
        /// literals nor symbols are first bound by a let to generated symbols, and the rewritten
        /// call is compiled again. For example, (P 5 (f x)) becomes (let ((G (f x))) (P 5 G)), with
        /// G a generated symbol.
        /// </summary>
        private SqlScript CompileCallProcedure(SingleList form, SqlScript script, TSqlScriptGenerationContext context)
        {
            var target = (Symbol)form.First;

            // Call procedure clause
            // <call-proc-form>   := (<target-name> <proc-argument>*)
            // <target-name>      := symbol
            // <proc-argument>    := <scalar-form-or-symbol-as-literal>

            SingleList args = form.Rest;

            // The fold builds two lists by prepending: Item1 holds the let definitions and Item2
            // the argument list, both in reverse order.
            var canonicalizedArgs =
                args.Aggregate(
                    Tuple.Create(SingleList.EmptyList, SingleList.EmptyList),
                    (accum, arg) =>
                    {
                        // Literal values and symbols are left alone.

                        if (SqlCompiler.SqlCompiler.IsSimpleLiteralType(arg) || arg is Symbol)
                            return Tuple.Create(accum.Item1, SingleList.Prepend(arg, accum.Item2));

                        // Other forms are bound to a symbol, and the
                        // symbol used in the arg list.

                        var symbol = Symbol.Generate("G");
                        return
                            Tuple.Create(
                                SingleList.Prepend(SingleList.Make(symbol, arg),
                                                   accum.Item1),
                                SingleList.Prepend(symbol, accum.Item2));
                    }
                    );

            string argsClause;

            // If any argument needed a binding, the call goes through the let statement. That
            // compiles the definitions into batch variables, then compiles the body, which comes
            // back here with only literals and symbols.
            if (!canonicalizedArgs.Item1.IsEmpty())
            {
                // Item2 is reversed to restore the original argument order; the order of the
                // definitions in Item1 does not affect the call.
                var canonicalizedForm =
                    SingleList.Prepend(target, canonicalizedArgs.Item2.ReverseDestructively());
                return CompileLetStatement(
                    SingleList.Make(Symbols.Let, canonicalizedArgs.Item1, canonicalizedForm),
                    script,
                    context);
            }

            // Each argument is compiled in the current context, so symbols resolve to parameter or
            // variable bindings.
            var generatedArgs =
                (from arg in args select context.CompileForm(arg) as SqlCompiler.ScalarSqlTextGenerator).ToArray();

            // A call with no arguments gets an empty argument clause and no referenced bindings.
            argsClause =
                generatedArgs
                    .Select(arg => arg.GetScalarText())
                    .DefaultIfEmpty(string.Empty)
                    .Aggregate((lhs, t) => lhs + $",{SQL_NEW_LINE}" + t);

            // Bindings referenced by several arguments are listed only once.
            var valueBindings =
                generatedArgs
                    .SelectMany(arg => arg.ReferencedBindings)
                    .Distinct()
                    .ToArray();

            // Procedures are always called in the dbo schema, with the name quoted and the
            // arguments separated by a comma and a line break.
            var scriptText = new StringBuilder("EXEC ");
            scriptText.Append("dbo." + SqlCompiler.SqlCompiler.ToQuotedSqlIdentifier(target.Name));
            scriptText.AppendBlockWithHangingIndent(argsClause);

            return script.AppendStatements(scriptText.ToString(), valueBindings);
        }

        /// <summary>
        /// The text argument is emitted as a T-SQL line comment and added as a non-essential
        /// statement.
        /// </summary>
        private static SqlScript CompileComment(SingleList form, SqlScript script, TSqlScriptGenerationContext context)
        {
            SingleList args = form.Rest;
            var text = SqlCompiler.SqlCompiler.PopCastArg<string>(Symbols.Comment,
                                                                "text",
                                                                ref args);
            // Every line break found by the regex becomes CRLF followed by "-- ", so text with
            // line breaks stays inside comment lines; int.MaxValue replaces all matches.
            var commentText = "-- " +
                              _lineBreakRegex.Replace(text, "\r\n-- ", int.MaxValue) +
                              SQL_NEW_LINE;
            return script.AppendNonEssentialStatements(commentText);
        }

        /// <summary>
        /// Compiles (delete table [which]) into DELETE against the dbo table; without a predicate
        /// every row is deleted.
        /// </summary>
        private static SqlScript CompileDelete(SingleList form, SqlScript script, TSqlScriptGenerationContext context)
        {
            // Delete clause:
            // <delete-form>      := (delete <table-expr> [<predicate-expr-or-symbol-as-literal>])

            SingleList args = form.Rest;
            // The table argument is compiled to a generator that exposes the table descriptor,
            // column bindings and referenced bindings.
            var target = SqlCompiler.SqlCompiler.PopCompileTableArg(Symbols.Delete, "table", ref args, context);
            object whichArg = SingleList.Pop(ref args);
            // A third argument after the predicate is rejected.
            SqlCompiler.SqlCompiler.RequireEmptyArgList(Symbols.Delete, args);

            string targetName = SqlCompiler.SqlCompiler.ToQuotedSqlIdentifier(target.TableDescriptor.Name);

            // A null predicate argument produces a DELETE without a WHERE clause.
            if (whichArg == null)
            {
                var deleteEverything = InvariantCulture.Format("DELETE dbo.{0};{1}", targetName, SQL_NEW_LINE);

                return script.AppendStatements(deleteEverything, target.ReferencedBindings);
            }

            // The predicate is compiled in a context that also binds the target's columns, so
            // column symbols in it name the deleted table's columns.
            var whichContext = new SymbolValueContext(context, target.ColumnBindings);
            var which = SqlCompiler.SqlCompiler.CompileScalarArg(Symbols.Delete, "which", whichArg, whichContext);
            var sqlStatement = new StringBuilder();
            sqlStatement.AppendFormat("DELETE dbo.{0}{1}", targetName, SQL_NEW_LINE);
            sqlStatement.Append("WHERE ");
            sqlStatement.AppendBlockWithHangingIndent(which.GetPredicateText());
            sqlStatement.Append(";\r\n");

            // The statement depends on the bindings of both the table expression and the
            // predicate.
            return
                script.AppendStatements(
                    sqlStatement.ToString(), 
                    target.ReferencedBindings.Union(which.ReferencedBindings)
                );
        }

        /// <summary>
        /// Appends the string argument as a statement, as is, followed by a line break; any further
        /// argument is rejected.
        /// </summary>
        private static SqlScript CompileExecuteLiterally(SingleList form, SqlScript script, TSqlScriptGenerationContext context)
        {
            // Execute literally clause
            // <execute-l-form>   := (execute-literally <literal-sql-text-expr>)
            // <literal-sql-text> := scalar

            SingleList args = form.Rest;
            var value =
                SqlCompiler.SqlCompiler
                    .PopCastArg<string>(Symbols.ExecuteLiterally, "statement", ref args);
            SqlCompiler.SqlCompiler.RequireEmptyArgList(Symbols.ExecuteLiterally, args);
            return script.AppendStatements(value + "\r\n");
        }

        /// <summary>
        /// Compiles (let ((name value)...) body...). All definitions are gathered first and
        /// compiled against the outer context, so one definition cannot refer to another. The body
        /// then runs with the new bindings, and their variables are released afterward.
        /// </summary>
        private SqlScript CompileLetStatement(SingleList form, SqlScript script, TSqlScriptGenerationContext context)
        {
            // <let-st-form> ::= (let (<let-defn>*) <body-form>*)

            SingleList args = form.Rest;

            var definitions = SqlCompiler.SqlCompiler.PopCastArg<SingleList>(Symbols.Let, "definitions", ref args);

            var extendedBindings = default(SinglyLinkedList<TSqlBinding>);

            var symbolValues = new Dictionary<Symbol, object>();
            foreach (SingleList def in definitions)
            {
                // Variable definition semantics:
                // <let-defn> ::= (name value)

                // If <value> is a simple literal, we bind it as a batch-level parameter.
                // A query value gets a table variable, any other value a scalar batch variable.

                var expressionDef = def;
                // Each definition must be exactly a name and an initializer; extra elements are
                // rejected.
                var name = SqlCompiler.SqlCompiler.PopCastArg<Symbol>(Symbols.Let, "name", ref expressionDef);
                object valueExpression = SqlCompiler.SqlCompiler.PopArg(Symbols.Let, "initializer", ref expressionDef);
                SqlCompiler.SqlCompiler.RequireEmptyArgList(Symbols.Let, expressionDef);
                // A name defined twice in one let makes Dictionary.Add throw.
                symbolValues.Add(name, valueExpression);
            }

            SqlScript result = script;
            foreach (KeyValuePair<Symbol, Object> pair in symbolValues)
            {
                Symbol name = pair.Key;
                object value = pair.Value;
                // A non-null type means the value is a literal; it is bound as a batch variable
                // with the literal recorded as its value, and no SET is generated.
                CommonScalarType valueType = LiteralToParameterType(value);
                if (valueType != null)
                {
                    string tsqlBatchVariableName;
                    result = result.MakeBatchVariableName(out tsqlBatchVariableName);
                    var newBinding = new TSqlBinding.ScalarBinding(
                        name,
                        tsqlBatchVariableName,
                        valueType,
                        true, true);

                    result = result.DefineParameterizedLiteral(newBinding, value);
                    extendedBindings.Push(newBinding);
                    continue;
                }

                // A query-form initializer is compiled into a table generator and stored in a
                // declared table variable.
                if (ExpressionTools.IsQueryForm(value, context))
                {
                    var tableGenerator = SqlCompiler.SqlCompiler.CompileQueryArg(Symbols.Let, "initializer", value, context);
                    TSqlBinding newBinding;
                    result = DeclareScriptTableVariable(result, name, tableGenerator, context, out newBinding);
                    extendedBindings.Push(newBinding);
                    continue;
                }

                // Any other value is compiled as a scalar expression and stored in a new batch
                // variable whose T-SQL type is inferred from the generator.
                var valueGenerator = SqlCompiler.SqlCompiler.CompileScalarArg(Symbols.Let, "initializer", value, context);
                string tsqlVariable;
                result = result.MakeBatchVariableName(out tsqlVariable);

                // Produces text of the form "DECLARE v type;" then "SET v = expr;", with v the
                // generated batch variable name and each statement ending in CRLF.
                string initialization = InvariantCulture.Format("DECLARE {0} {1};{2}SET {0} = {3};{2}",
                                                                tsqlVariable,
                                                                CommonDataTypeToSqlTypeNameString(
                                                                    context.InferScalarType(valueGenerator)),
                                                                SQL_NEW_LINE,
                                                                valueGenerator.GetScalarText());
                // The binding counts as constant only when its initializer expression is constant.
                var oldBinding = new TSqlBinding.ScalarBinding(name, tsqlVariable, valueGenerator.ScalarType,
                                                               true, valueGenerator.IsConstantExpression);
                // Records the declaration with the bindings its initializer references, so those
                // bindings are available wherever the variable is declared.
                result = result.DefinePerBatchVariableWithSignificantInitializer(oldBinding, initialization,
                                                                                 valueGenerator.ReferencedBindings);
                extendedBindings.Push(oldBinding);
            }

            // The body's context layers the new bindings over the outer context, so a let name
            // shadows an outer binding of the same name.
            var newContext = new SymbolValueContext(context, extendedBindings, result);
            // Body forms are compiled in order, each building on the script returned by the
            // previous one.
            result = args.Aggregate(result, (current, arg) => CompileStatementForm(arg, current, newContext));

            // Release the variables defined by this statement.
            result = extendedBindings.Aggregate(result, (current, binding) => current.ReleaseVariable(binding));

            return result;
        }
    }
}
