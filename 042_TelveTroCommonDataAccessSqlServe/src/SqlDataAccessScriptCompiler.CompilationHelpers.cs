/*
 * Compiles parts of a Lisp-like script language into T-SQL text for SQL Server, and holds the
 * helpers that the script compiler needs for this. The Compile* methods check and pop their
 * argument lists, compile each argument in the generation context they are given, and wrap the
 * results in SQL text generators. Other helpers write table-variable declarations, build the root
 * binding context for a script, find the columns of a table atom, and decide whether a literal is
 * inlined or sent as a typed parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using TelveTro.Common.PrettyPrinting;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal sealed partial class SqlDataAccessScriptCompiler
    {
        /// <summary>
        /// Builds nested ISNULL calls for coalesce. Argument types decide how many arguments
        /// survive, and the result type is the mutual supertype of the arguments that are kept.
        /// </summary>
        private static ISqlGenerationResult CompileCoalesce(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
        {
            SqlCompiler.CheckOptions(options);
            SqlCompiler.RequireNonEmptyArgList(Symbols.Coalesce, argExprs);
            var args = argExprs.Select(argExpr =>
                SqlCompiler.CompileScalarArg(Symbols.Coalesce, "expr", argExpr, context)).ToList();
            // TakeWhile keeps the arguments up to and including the first one whose type cannot be
            // null, because later arguments could never be reached. For types [nullable, not-null,
            // nullable], the first two pass and the third is dropped, since the flag checked is
            // the one set by the argument before it. An argument with no scalar type counts as
            // nullable.
            var nullable = true;
            args = args.TakeWhile(x =>
                                  {
                                      var result = nullable;
                                      nullable = x.ScalarType == null || x.ScalarType.AllowsNull;
                                      return result;
                                  }).ToList();
            // If only one argument is left, whether it was given alone or all later ones were
            // dropped, it is returned as it is, with no ISNULL wrapper.
            if (args.Count == 1)
                return args[0];
            var sb = new StringBuilder("ISNULL(");
            // For a, b, c this gives "ISNULL(a, ISNULL(b", then ", c", then one ')' for each
            // argument before the last: "ISNULL(a, ISNULL(b, c))".
            sb.Append(args.Take(args.Count - 1).Select(x => x.GetScalarText()).Aggregate(
                (accumulator, element) => accumulator + ", ISNULL(" + element));
            sb.Append(", ");
            sb.Append(args[args.Count - 1].GetScalarText());
            for (var i = 0; i < args.Count - 1; ++i)
                sb.Append(')');
            return new ScalarSqlTextGenerator(
                args.Max(x => x.LastCorrelationNameSuffixUsed),
                sb.ToString(),
                CoalesceScalarTypes(args.Select(x => x.ScalarType)),
                SqlCompiler.UnionOfReferencedBindings(args),
                false,
                args.All(g => g.IsConstantExpression));
        }

        /// <summary>
        /// Folds from a null seed with GetMutualSuperType, so the first type is combined with null
        /// before the others are combined in.
        /// </summary>
        private static CommonScalarType CoalesceScalarTypes(IEnumerable<CommonScalarType> types)
        {
            return types.Aggregate<CommonScalarType, CommonScalarType>(null,
                                                                       CommonScalarType.GetMutualSuperType);
        }


        /// <summary>
        /// Maps a CLR type to a DbType by asking the DbType type converter to parse the CLR type's
        /// simple name, so Int32 gives DbType.Int32. byte[] is handled on its own, and an enum is
        /// first replaced by its underlying integer type.
        /// </summary>
        internal static System.Data.DbType ClrTypeToDbType(Type clrType)
        {
            if (clrType == typeof (byte[]))
                return System.Data.DbType.Binary;
            if (clrType.IsSubclassOf(typeof (Enum)))
                clrType = Enum.GetUnderlyingType(clrType);
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof (System.Data.DbType));
            if (converter == null)
                throw new NotSupportedException(DoNotTranslate.ErrorMessage_ConversionCannotBePerformed);
            var r = converter.ConvertFrom(clrType.Name);
            if (r == null)
                throw new NotSupportedException(DoNotTranslate.ErrorMessage_ConversionCannotBePerformed);
            return (System.Data.DbType) r;
        }

        /// <summary>
        /// Writes "DECLARE name TABLE (columns, keys); " through the pretty printer. The column
        /// list is parenthesised by an inner logical block, and line breaks are filled where they
        /// fit.
        /// </summary>
        public static void WriteTableVariableDefinition(string variableName, TextWriter sw,
                                                        CommonTableType tableType)
        {
            using (var pw = PrettyPrinter.LogicalBlock(sw, null, 0, null, null, null,
                                                       null, null, null, null, null, null, null, null, null, null,
                                                       SqlCompiler.DispatchTable))
            {
                pw.Write("DECLARE ");
                pw.Write(variableName);
                pw.Write(" TABLE ");
                pw.Indent(IndentationKind.Block, 0);
                using (var ppw = pw.LogicalBlock(null, "(", null, ")"))
                {
                    // A table type with no columns still gets a single column, _IDC_ int DEFAULT
                    // 1, so the declaration always lists at least one column.
                    if (!tableType.Heading.Any())
                    {
                        pw.Write("_IDC_");
                        pw.Write(" int DEFAULT 1");
                    }
                    else
                    {
                        using (var headingWriter = ppw.LogicalBlock(tableType.Heading))
                            while (true)
                            {
                                // Pops one heading entry at a time and writes its column
                                // definition. The exhaustion check comes after the write, so a
                                // separator follows every column except the last.
                                var kvp = (KeyValuePair<Symbol, CommonScalarType>) headingWriter.Pop();
                                var type = kvp.Value;
                                headingWriter.Write(MakeSqlTableColumnDefinition(kvp.Key.Name, type));
                                if (headingWriter.CheckSequenceExhausted())
                                    break;
                                headingWriter.Write(", ");
                                headingWriter.WriteNewline(NewlineKind.Fill);
                            }
                        if ((tableType.Keys != null) && tableType.Keys.Any())
                        {
                            // The first key set, if it is not empty, becomes the PRIMARY KEY.
                            // Every later key set becomes a UNIQUE constraint, even when the first
                            // key set was empty.
                            var keys = tableType.Keys.First();
                            if (keys.Any())
                            {
                                pw.Write(", ");
                                pw.WriteNewline(NewlineKind.Miser);
                                pw.Write("PRIMARY KEY ");
                                PrettyPrinter.LinearSequence(pw, keys, true);
                            }
                            foreach (var key in tableType.Keys.Skip(1))
                            {
                                pw.Write(", ");
                                pw.WriteNewline(NewlineKind.Miser);
                                pw.Write("UNIQUE ");
                                PrettyPrinter.LinearSequence(pw, key, true);
                            }
                        }
                    }
                }
                pw.Write("; ");
            }
        }

        /// <summary>
        /// Builds the root binding context for a script. The built-in true and false tables come
        /// first, followed by the script's own accessible bindings.
        /// </summary>
        private SymbolValueContext MakeScriptCompilationContext(SqlScript script)
        {
            // The predicate (1=0) is never true, so restricting the degenerate select with it
            // makes the false table return no rows.
            var falseTable = new ScalarSqlTextGenerator(0, "(1=0)",
                                                        new CommonScalarType(typeof (bool), null, null, true),
                                                        new ISymbolValueBinding[] {},
                                                        true, true);
            return new SymbolValueContext(
                new TSqlOperatorContext(TSqlGenerationContext.Instance, _accessProvider, script),
                new ISymbolValueBinding[]
                {
                    new TableBinding(Symbols.TrueTable, new DegenerateSelectSqlTextGenerator()),
                    new TableBinding(Symbols.FalseTable, new DegenerateSelectSqlTextGenerator().Restrict(falseTable))
                }.Concat(script.AccessibleBindings));
        }

        /// <summary>
        /// Returns the column symbols for a table atom. A table reference is looked up in the
        /// schema metadata. A symbol yields the heading of its bound table type, or null when its
        /// binding is not a table type. Any other atom type throws.
        /// </summary>
        private static IEnumerable<Symbol> AtomColumns(object atom, IDataAccessProvider accessProvider,
                                                       SymbolValueContext scriptCompilationContext)
        {
            var tableReference = atom as TableReference;
            // The cast to object makes this a plain reference null check, so any == operator that
            // TableReference overloads is not used.
            if ((object) tableReference != null)
            {
                TableDescriptor tableDescriptor;
                if (
                    !accessProvider.SchemaMetadata.TryGetTableDescriptor(tableReference.Name,
                                                                         out tableDescriptor))
                    throw new ArgumentOutOfRangeException(
                        InvariantCulture.Format(DoNotTranslate.ErrorFormat_UnrecognizedTableReference,
                                                tableReference.Name));
                return tableDescriptor.Columns.Select(c => Symbol.Intern(c.Name)).ToArray();
            }
            var symbol = atom as Symbol;
            if (symbol != null)
            {
                var headingType = scriptCompilationContext.GetValueBindingType(symbol) as CommonTableType;
                return headingType == null ? null : headingType.Heading.Select(x => x.Key);
            }
            throw new NotSupportedException(InvariantCulture.Format(
                DoNotTranslate.ErrorFormat_CannotInferColumnsForType,
                atom.GetType().Name));
        }

        /// <summary>
        /// A null result means the literal is inlined. A symbol from the generator means it is sent
        /// as a parameter. A DataTable is parameterized when it varies or when the provider option
        /// forces it. Other values are parameterized only when they vary, are not bool, and have a
        /// known parameter type.
        /// </summary>
        private Symbol AllocateSymbolForLiteral(object value, bool varying, Func<Symbol> symbolGenerator)
        {
            if ((value is System.Data.DataTable) && (varying || _accessProvider.Options.TsqlAlwaysParameterizeTableValues))
                return symbolGenerator();
            if (!varying)
                return null;
            if (value is bool)
                return null;
            if (LiteralToParameterType(value) == null)
                return null;
            return symbolGenerator();
        }

        /// <summary>
        /// Picks the declared parameter type for a literal, or null if the value's type is not
        /// supported. Sizes are rounded up to a few fixed buckets, so values of different sizes
        /// share the same declared type.
        /// </summary>
        private static CommonScalarType LiteralToParameterType(object value)
        {
            CommonScalarType scalarType = null;
            if (value is string)
            {
                var s = (string) value;
                // Strings of up to 4000 characters all get length 4000. Longer strings get the
                // large, not-null string type.
                if (s.Length > 4000)
                    scalarType = CommonScalarType.LargeStringNotNull;
                else
                    scalarType = new CommonScalarType(typeof (string), 4000);
            }
            else if (value is decimal)
            {
                int p, s;
                CommonScalarType.GetDecimalValuePrecisionAndScale((decimal) value, out p, out s);
                // Precision becomes 19 or 38. A scale below 2 is raised to 2, a scale of 2 or 3 is
                // raised to 4, and a larger scale is kept. For example, 12.5 (p=3, s=1) becomes
                // (19, 2), and a value with p=25, s=6 becomes (38, 6).
                if (p < 19)
                    p = 19;
                else
                    p = 38;
                if (s < 2)
                    s = 2;
                else if (s < 4)
                    s = 4;
                scalarType = new CommonScalarType(typeof (decimal), p, s);
            }
            else if ((value is bool) || (value is int) || (value is double) || (value is DateTime) ||
                     (value is Enum) || (value is Guid))
                scalarType = new CommonScalarType(value.GetType());
            return scalarType;
        }

        /// <summary>
        /// A direct table reference reuses its real descriptor. Any other query gets a view
        /// descriptor named sqlName, built from its inferred heading, with one key made of all the
        /// query's column names.
        /// </summary>
        private static TableDescriptor MakeDescriptorForQueryExpression(QuerySqlTextGenerator table, TSqlScriptGenerationContext context, string sqlName)
        {
            var directTable = table as TableRefSqlTextGenerator;
            if (directTable != null)
                return directTable.TableDescriptor; // We can produce clean numbering, keys, foreign keys, etc.
            var columns = context.InferTableType(table).Heading.Select(pair => new ColumnDescriptor(pair.Key.Name, ColumnValueOnAdd.Optional, pair.Value));
            return new TableDescriptor(sqlName, TableType.View, columns,
                                       new[] {table.ColumnNames.Select(x => x.Name).ToArray()},
                                       null, null);
        }

        /// <summary>
        /// Compiles (let ((name initializer) ...) body). Each initializer is compiled in the
        /// enclosing context, so definitions cannot refer to one another. Only the body sees the
        /// new alias bindings.
        /// </summary>
        private static ISqlGenerationResult CompileLetExpression(SingleList argExprs,
                                                                 TSqlScriptGenerationContext context,
                                                                 params Symbol[] options)
        {
            var letDefinitions = SqlCompiler.PopCastArg<SingleList>(Symbols.Let, "definitions",
                                                                    ref argExprs);
            var bodyForm = SqlCompiler.PopArg(Symbols.Let, "bodyForm", ref argExprs);
            SqlCompiler.RequireEmptyArgList(Symbols.Let, argExprs);

            var definitionBindings = new SinglyLinkedList<ISymbolValueBinding>();
            var definitions = new Dictionary<Symbol, object>();
            // All definitions are parsed before any is compiled. Dictionary.Add throws when a name
            // is repeated, so duplicate names fail at this point.
            foreach (SingleList definition in letDefinitions)
            {
                var xs = definition;
                var name = SqlCompiler.PopCastArg<Symbol>(Symbols.Let, "name", ref xs);
                var rawInitializer = SqlCompiler.PopArg(Symbols.Let, "initializer", ref xs);
                SqlCompiler.RequireEmptyArgList(Symbols.Let, xs);
                definitions.Add(name, rawInitializer);
            }
            foreach (var kvp in definitions)
            {
                var symbol = kvp.Key;
                var rawInitializer = kvp.Value;
                var initializer = context.CompileForm(rawInitializer);
                var binding = new AliasBindingInfo(symbol, initializer);
                definitionBindings.Push(binding);
            }
            return new SymbolValueContext(context,
                                          definitionBindings).CompileForm(bodyForm);
        }

        /// <summary>
        /// Compiles a quota, meaning the first n rows of a query, with n at least 1. When no sort
        /// specifications follow, the compiled query is returned unchanged.
        /// </summary>
        private static ISqlGenerationResult CompileQuota(SingleList argExprs,
                                                         SqlGenerationContextBase context,
                                                         params Symbol[] options)
        {
            SqlCompiler.CheckOptions(options);
            var query = SqlCompiler.PopCompileQueryArg(Symbols.Quota, "query", ref argExprs, context);
            var count = SqlCompiler.PopCastArg<int>(Symbols.Quota, "n", ref argExprs);
            if (count < 1)
                throw new ArgumentException(DoNotTranslate.ErrorMessage_QuotaNumberOutOfRange);
            if (argExprs.IsEmpty())
                return query;
            var subquery = SqlCompiler.AsSelect(query, context);
            // Sort specifications are compiled in a context that combines the outer context with
            // the wrapped subquery, so they can refer to the subquery's columns.
            var subqueryContext = new CompositeGenerationContext(context, subquery);
            var sortValues = argExprs.Select(
                arg => SqlCompiler.CompileSortSpecificationArg(Symbols.Quota, "sortSpecification",
                                                               arg, subqueryContext));
            return new QuotaQuerySqlTextGenerator(
                subquery, count, SqlCompiler.MakeSqlOrderByClause(sortValues));
        }

        /// <summary>
        /// Like quota, but the query must be followed by at least one sort specification, otherwise
        /// it throws. The sort specifications build the ORDER BY clause used by the limit
        /// generator.
        /// </summary>
        private static ISqlGenerationResult CompileLimit(SingleList argExprs,
                                                         SqlGenerationContextBase context,
                                                         params Symbol[] options)
        {
            SqlCompiler.CheckOptions(options);
            var query = SqlCompiler.PopCompileQueryArg(Symbols.Limit, "query", ref argExprs, context);
            var count = SqlCompiler.PopCastArg<int>(Symbols.Limit, "n", ref argExprs);
            if (count < 1)
                throw new ArgumentException(DoNotTranslate.ErrorMessage_LimitNumberOutOfRange);
            if (argExprs.IsEmpty())
                throw new ArgumentException(DoNotTranslate.ErrorMessage_SortOrderNotSpecified);
            var subquery = SqlCompiler.AsSelect(query, context);
            var subqueryContext = new CompositeGenerationContext(context, subquery);
            var sortValues = argExprs.Select(
                arg => SqlCompiler.CompileSortSpecificationArg(Symbols.Limit, "sortSpecification",
                                                               arg, subqueryContext));
            return new SimpleLimitQuerySqlTextGenerator(subquery, count,
                                                        SqlCompiler.MakeSqlOrderByClause(sortValues));
        }
    }
}
