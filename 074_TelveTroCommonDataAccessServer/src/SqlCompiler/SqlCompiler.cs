/*
 * Compiles list-shaped expression forms, each an operator symbol followed by its arguments, into
 * SQL text generators for scalar values, predicates and queries. TryCompileCallForm looks the
 * operator up in a static table of per-operator compilers. Each compiler pops its arguments off
 * the SingleList, compiles them recursively through the context's CompileForm, checks argument
 * counts and column names, and builds a ScalarSqlTextGenerator or a query generator.
 * TryCompileLiteral handles constants and DataTables. Each result carries the highest
 * correlation-name suffix it used and the bindings it references, so an enclosing form can
 * allocate fresh aliases and collect dependencies. Aggregate operators live in a nested context
 * that SummarizeBy installs, not in the main table; static helpers also render SELECT clauses and
 * quoted identifiers.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using TelveTro.Common.PrettyPrinting;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler;

#endregion

/// <summary> A context for compiling SQL scalar fragments.
/// This is the 'designated' implementation, which is to say that
/// the virtual compilation functions descend to it when not handled
/// by a subclass. </summary>

public class SqlCompiler : SqlGenerationContextBase {
	/// <summary>
	/// Passes a null parent to the base, making this the root of a context chain; the shared
	/// Instance below is created through this constructor.
	/// </summary>
	protected SqlCompiler() : base(null) { }

	/// <summary> Throws an ArgumentException if the given symbols are not in the acceptable list. </summary>

	public static void CheckOptions(IEnumerable<Symbol> options, params Symbol[] optionsAllowed) {
		// Every supplied option must appear in optionsAllowed. When a caller passes no allowed
		// list, any option at all throws, so most compilers call CheckOptions(options) to reject
		// every option.
		foreach (var opt in options) {
			if (!optionsAllowed.Contains(opt))
				throw new ArgumentException(Translate.DeveloperInfo("Unsupported option " + opt), nameof(optionsAllowed));
		}
	} /*CheckOptions*/

	/// <summary>
	/// Not passes this option down to In, Exists and IsNull so that they emit their own negated SQL
	/// (NOT IN, NOT EXISTS, IS NOT NULL) instead of being wrapped in NOT (...).
	/// </summary>
	public static Symbol NegatePredicate => Symbol.Intern("NegatePredicate");

	/// <summary>
	/// Receives the arguments that follow the operator symbol (form.Rest), the context their
	/// sub-forms are compiled in, and the options for this call.
	/// </summary>
	private delegate ISqlGenerationResult CallFormCompiler(
		SingleList arguments,
		SqlGenerationContextBase context,
		params Symbol[] options
	);

	/// <summary>
	/// Operator table consulted by TryCompileCallForm. Sum, Max, Min and Count are absent here;
	/// they are registered in AggregatingExtensionContext, which SummarizeBy installs for its
	/// column definitions.
	/// </summary>
	static readonly IDictionary<Symbol, CallFormCompiler> _callFormCompilers = new Dictionary<Symbol, CallFormCompiler> {
			{Symbols.Constant,
				(args, context, options) => {
					// Constant compiles its single argument in the same context and with the same
					// options, rejects any further argument, and returns the argument's result as
					// is.
					CheckOptions(options);
					var arg = PopArg(Symbols.Constant, "expression", ref args);
					var result = context.CompileForm(arg, options);
					RequireEmptyArgList(Symbols.Constant, args);
					return result;
				}
			}, //[Constant]

			{Symbols.Scalar, CompileScalarConversion}, //[Scalar]

			{Symbols.Add,
				(argExprs, context, options) => {
					CheckOptions(options);
					// Zero arguments give the additive identity: the literal 0, typed short,
					// marked constant and not a predicate. One argument is returned compiled but
					// unchanged, and two or more become a parenthesised chain.
					if (argExprs.IsEmpty()) // [Add]	<- Zero
						return new ScalarSqlTextGenerator(0, "0", new CommonScalarType(typeof(short)), null, false, true);

					else if (argExprs.Rest.IsEmpty()) // [Add expr1] <- [expr1]
						return PopCompileScalarArg(Symbols.Subtract, "expr1", ref argExprs, context);

					else // [Add expr1 expr2 . . . exprn]	<- ([expr1] + [expr2] + . . . + exprn]) Result is non-nullable
						return CompileRepeatingInfixExpression("+", argExprs, context);
				}
			}, //[+]

			{Symbols.Subtract,
				(argExprs, context, options) => {
					CheckOptions(options);
					// A single argument becomes unary minus: "- " is put in front of the compiled
					// text, and the argument's type, bindings and constant flag are kept. For
					// example, [Subtract x] gives "- x".
					if (argExprs.Rest.IsEmpty()) { // [Subtract expr]	<- -[expr] Result is non-nullable
						var arg = PopCompileScalarArg(Symbols.Subtract, "expr1", ref argExprs, context);
						return new ScalarSqlTextGenerator(context.LastCorrelationNameSuffixUsed, "- " + arg.GetScalarText(), arg.ScalarType, arg.ReferencedBindings, false, arg.IsConstantExpression);
					}
					else // [Subtract expr1 expr2 . . . exprn]	<- ([expr1] - [expr2] - . . . - exprn]) Result is non-nullable
						return CompileRepeatingInfixExpression("-", argExprs, context);
				}
			}, //[-]

			{Symbols.Multiply,
				(argExprs, context, options) => {
					CheckOptions(options);
					// Zero arguments give the multiplicative identity 1, typed short. One argument
					// is returned unchanged, and more are joined with "*".
					if (argExprs.IsEmpty()) // [Multiply]	<- One
						return new ScalarSqlTextGenerator(0, "1", new CommonScalarType(typeof(short)), null, false, true);

					else if (argExprs.Rest.IsEmpty()) // [Multiply expr1] <- [expr1]
						return PopCompileScalarArg(Symbols.Multiply, "expr[0]", ref argExprs, context);

					else // [Multiply expr1 expr2 . . . exprn]	<- ([expr1] * [expr2] * . . . * [exprn]) Result is non-nullable
						return CompileRepeatingInfixExpression("*", argExprs, context);
				}
			}, //[*]

			{Symbols.Divide,
				(argExprs, context, options) => {
					CheckOptions(options);
					// A single argument is returned as it is, not as a reciprocal. Several
					// arguments give "(a / b / c)", which SQL evaluates left to right as (a / b) /
					// c.
					if (argExprs.Rest.IsEmpty()) // [Divide expr1]	<- [expr1]
						return PopCompileScalarArg(Symbols.Divide, "expr1", ref argExprs, context);
					else // [Divide expr1 expr2 . . . exprn]	<- ([expr1] / [expr2] / . . . / exprn]) Result is non-nullable (NOTE: no divide-by-zero protection)
						return CompileRepeatingInfixExpression("/", argExprs, context);
				}
			}, //[/]

			{Symbols.Remainder, CompileRemainder}, //[Remainder]

			{Symbols.Equal, (argExprs, context, options) => { return CompileComparisonExpression(Symbols.Equal, "=", argExprs, context, options); } }, //[=]

			{Symbols.NotEqual, (argExprs, context, options) => { return CompileComparisonExpression(Symbols.NotEqual, "<>", argExprs, context); } }, //[<>]

			{Symbols.LessThan, (argExprs, context, options) => {	return CompileComparisonExpression(Symbols.LessThan, "<", argExprs, context); } }, //[<]

			{Symbols.GreaterThan, (argExprs, context, options) => { return CompileComparisonExpression(Symbols.GreaterThan, ">", argExprs, context); } }, //[>]

			{Symbols.LessThanEqual, (argExprs, context, options) => { return CompileComparisonExpression(Symbols.LessThanEqual, "<=", argExprs, context); } }, //[<=]

			{Symbols.GreaterThanEqual, (argExprs, context, options) => { return CompileComparisonExpression(Symbols.GreaterThanEqual, ">=", argExprs, context); } }, //[>=]

			{Symbols.And,
				(argExprs, context, options) => {
					// Builds "(p1 AND p2 ...)" from the predicate text of each operand; see
					// CompileRepeatingBooleanInfixExpression.
					CheckOptions(options);
					return CompileRepeatingBooleanInfixExpression(Symbols.And, "AND", argExprs, context);
				}
			}, //[And]

			{Symbols.Or,
				(argExprs, context, options) => {
					// Same as And, joined with OR.
					CheckOptions(options);
					return CompileRepeatingBooleanInfixExpression(Symbols.Or, "OR", argExprs, context);
				}
			}, //[Or]

			{Symbols.Not, CompileNot}, //[Not]

			{Symbols.In, CompileIn}, //[In]

			{Symbols.Exists, CompileExists}, //[Exists]

			{Symbols.IsNull, CompileIsNull}, //[IsNull]

			{Symbols.Like, CompileLike}, //[Like]

			{Symbols.Case, CompileCase}, //[Case]

			{Symbols.Coalesce, CompileCoalesce}, //[Coalesce]

			{Symbols.Collate, CompileCollate}, //[Collate]

			{Symbols.Substring, CompileSubstring}, //[Substring]

			{Symbols.DateDiffDays, CompileDateDiffDays}, //[DateDiffDays]

			{Symbols.Drop, CompileDrop}, //[Drop]

			{Symbols.DropAllBut, CompileDropAllBut}, //[DropAllBut]

			{Symbols.Join, CompileNaturalInnerJoin}, //[NaturalInnerJoin]

			{Symbols.LeftJoin, CompileNaturalLeftJoin}, //[NaturalLeftJoin]

			{Symbols.RightJoin, CompileNaturalRightJoin}, //[NaturalRightJoin]

			{Symbols.FullOuterJoin, CompileNaturalFullOuterJoin}, //[NaturalFullOuterJoin]

			{Symbols.Union, CompileUnion}, //[Union]

			{Symbols.Restrict, CompileRestrict}, //[Restrict]

			{Symbols.Rename, CompileRename}, //[Rename]

			{Symbols.Redefine, CompileRedefine}, //[Redefine]

			{Symbols.Extend, CompileExtend}, //[Extend]

			{Symbols.Prefix, CompilePrefix}, //[Prefix]

			{Symbols.SummarizeBy, CompileSummarizeBy}, //[SummarizeBy]

			{Symbols.Sort, CompileSort}, //[Sort/order]
		}; /*_callFormCompilers*/

	/// <summary>
	/// Turns a query into a parenthesised scalar subquery. The query must have at least one column.
	/// Without an explicit column it must have exactly one column; with one, DropAllBut narrows the
	/// query to that column first.
	/// </summary>
	private static ISqlGenerationResult CompileScalarConversion(
		SingleList args,
		SqlGenerationContextBase context,
		params Symbol[] options
	) {
		CheckOptions(options);
		var queryTerm = PopCompileQueryArg(Symbols.Scalar, "this", ref args, context);
		var column = PopCastOptionalArg<Symbol>(Symbols.Scalar, "column", ref args);
		// The enumerator is advanced at most twice. That is enough to tell zero, one or several
		// columns apart without walking the whole column list.
		var columnEnum = queryTerm.ColumnNames.GetEnumerator();
		if (!columnEnum.MoveNext())
			throw new ArgumentException("Scalar conversion was applied to a query expression that has no columns.");
		if (column == null) {
			if (columnEnum.MoveNext())
				throw new ArgumentException("Scalar conversion with implied column selection was applied to a query expression that has multiple columns.");
		}
		else {
			// The query is made extensible so DropAllBut can be applied; the named column is
			// checked by DropAllBut's caller path, not here.
			queryTerm = AsExtensibleQuery(queryTerm, context).DropAllBut(new[] {column});
		}
		var text = new StringBuilder("(");
		StringTools.AppendIndentedBlock(queryTerm.GetQueryText(), text);
		text.Append(')');
		// The scalar type is left null (unknown), and the result is not flagged as a predicate.
		// Suffix, bindings and constant flag come from the query.
		return new ScalarSqlTextGenerator(queryTerm.LastCorrelationNameSuffixUsed, text.ToString(), null, queryTerm.ReferencedBindings, false, queryTerm.IsConstantExpression);
	} /*CompileScalarConversion*/

	/// <summary>
	/// Compiles with the given options and demands a scalar result. CompileRepeatingInfixExpression
	/// uses this, so its error message names no argument.
	/// </summary>
	public static ScalarSqlTextGenerator CompileScalarForm(object form, SqlGenerationContextBase context, params Symbol[] options) {
		var result = context.CompileForm(form, options) as ScalarSqlTextGenerator;
		if (result == null)
			throw new ArgumentException("Expected a scalar expression.");
		return result;
	} /*CompileScalarForm*/

	/// <summary> Renders a string as a quoted SQL string literal. </summary>

	public static string QuoteString(string str) {
		// Emits a Unicode (N-prefixed) SQL literal and doubles embedded single quotes; for
		// example, O'Brien becomes N'O''Brien'.
		return "N'" + str.Replace("'", "''") + "'";
	}

	/// <summary> Determines whether the given object should be represented as a literal
	/// directly, or whether it is a composite literal requiring decomposition or some
	/// other composite literal handling. </summary>

	public static bool IsSimpleLiteralType(object obj) {
		// Type test only, listing string, char, byte, int, double, decimal, any enum, bool and
		// DBNull.
		return obj is string || obj is char || obj is byte || obj is int || obj is double || obj is decimal || obj is Enum || obj is bool || obj is DBNull;
	} /*IsSimpleLiteralType*/

	/// <summary>
	/// Maps a CLR value to a constant scalar generator with suffix 0 and no bindings. Types it does
	/// not handle, such as long, short or float, return null, which makes TryCompileLiteral report
	/// that the form is not a literal.
	/// </summary>
	private static ScalarSqlTextGenerator LiteralToTextGenerator(object obj) {
		if (obj is string str)
			return new ScalarSqlTextGenerator(0, QuoteString(str), CommonScalarType.LargeStringNotNull, null, false, true);

		// A char is re-dispatched as a one-character string, so it gets the N'...' quoting and the
		// large-string type.
		if (obj is char c)
			return LiteralToTextGenerator(c.ToString());

		if (obj is byte b)
			return new ScalarSqlTextGenerator(0, ToCultureInvariantString(b), new CommonScalarType(typeof(byte)), null, false, true);

		if (obj is int i)
			return new ScalarSqlTextGenerator(0, ToCultureInvariantString(i), new CommonScalarType(typeof(int)), null, false, true);

		// The E16 format keeps full double precision in invariant exponent notation; for example,
		// 1.5 renders as 1.5000000000000000E+000.
		if (obj is double fpn)
			return new ScalarSqlTextGenerator(0, fpn.ToString("E16", CultureInfo.InvariantCulture), new CommonScalarType(typeof(double)), null, false, true);

		if (obj is decimal d) {
			int p, s;
			// Precision and scale come from the value itself, so the literal's type matches its
			// digits exactly.
			CommonScalarType.GetDecimalValuePrecisionAndScale(d, out p, out s);
			return new ScalarSqlTextGenerator(0, ToCultureInvariantString(d), new CommonScalarType(typeof(decimal), p, s), null, false, true);
		}

		// Enums become their numeric value, with the member name in a trailing SQL comment; see
		// EnumToTextGenerator.
		if (obj is Enum en) {
			return EnumToTextGenerator(en);
		}

		// DBNull renders as NULL with a null scalar type, so the surrounding expression decides
		// the type.
		if (obj is DBNull) {
			return new ScalarSqlTextGenerator(0, "NULL", null, null, false, true);
		}

		if (obj is bool bol) {
			// Booleans use the SQL TRUE/FALSE keywords rather than 1/0.
			return new ScalarSqlTextGenerator(0, (bol ? "TRUE" : "FALSE"), new CommonScalarType(typeof(bool)), null, false, true);
		}

		if (obj is DateTime dt) {
			string text;
			// A value whose time of day is exactly midnight becomes a DATE literal; any other time
			// becomes a TIMESTAMP literal.
			if (dt.TimeOfDay == TimeSpan.Zero) {
				text = StringFormatter.Format("DATE '{0}'", dt.ToString("yyyy-MM-dd ", CultureInfo.InvariantCulture));
			}
			else {
				// Local values are written without an offset. Other kinds get an offset appended
				// through the zzz format specifier.
				if (dt.Kind == DateTimeKind.Local) {
					// No UTC designation, in this case.
					text = StringFormatter.Format("TIMESTAMP '{0}'", dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				}
				else {
					text = StringFormatter.Format("TIMESTAMP '{0}'", dt.ToString("yyyy-MM-dd HH:mm:sszzz", CultureInfo.InvariantCulture));
				}
			}
			// Every branch shares the DateTime scalar type, whether it produced DATE or TIMESTAMP
			// text.
			return new ScalarSqlTextGenerator(0, text, new CommonScalarType(typeof(DateTime)), null, false, true);
		}

		// Null here tells TryCompileLiteral that the object is not a literal this compiler can
		// render.
		return null;
	} /*LiteralToTextGenerator*/

	private static string ToCultureInvariantString(object obj) {
		// Invariant culture keeps the decimal separator a period whatever the server culture is;
		// for example, 3.5m renders as 3.5.
		return String.Format(CultureInfo.InvariantCulture, "{0}", obj);
	} /*ToCultureInvariantString*/

	private static ScalarSqlTextGenerator EnumToTextGenerator(object obj) {
		var e = (Enum)obj;
		var enumType = Enum.GetUnderlyingType(e.GetType());
		return new ScalarSqlTextGenerator(0, StringFormatter.Format("{0} /* {1} */", e.ToString("D"), e.ToString()), new CommonScalarType(enumType), null, false, true);
	} /*EnumToTextGenerator*/

	/// <summary> The default SqlCompiler instance. </summary>

	public static SqlGenerationContextBase Instance { get; private set; } = new SqlCompiler();

	/// <summary> Generates properly indented SQL code for an arbitrary object. </summary>

	public static PrintDispatchTable DispatchTable { get; private set; } = new PrintDispatchTable();
		/// <summary>
		/// Registers writers on DispatchTable, which WriteSqlSelectClause prints through. Symbols
		/// then come out as quoted identifiers and strings as raw SQL text. Static field
		/// initializers run before this body, so DispatchTable already exists.
		/// </summary>
		static SqlCompiler() {
			DispatchTable.AddPrettyWriter<Symbol>(WriteSymbolAsSqlReference);
			DispatchTable.AddPrettyWriter<string>(WriteUnquotedString);
		}
		/// <summary>
		/// Strings given to the pretty printer are emitted verbatim, not quoted. They are treated
		/// as ready-made SQL fragments.
		/// </summary>
		private static void WriteUnquotedString(string value, PrettyTextWriter writer) {
			writer.Write(value);
		}
		/// <summary>
		/// Symbol names become double-quoted identifiers through ToQuotedSqlIdentifier.
		/// </summary>
		private static void WriteSymbolAsSqlReference(Symbol sym, PrettyTextWriter writer) {
			writer.Write(ToQuotedSqlIdentifier(sym.Name));
		}

	/// <summary>
	/// A null argument is reported as missing. An argument of the wrong type is reported with its
	/// printed value, so the caller can see the offending form.
	/// </summary>
	[NotNull]
	public static T CastArg<T>(Symbol opName, string argName, object arg) {
		if (arg == null)
			throw new ArgumentException(StringFormatter.Format("Missing required argument {0} in call to {1}.", argName, opName.Name));
		if (!(arg is T))
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected argument {0} to be of type {1} in call to {2} instead of this:\n  {3}",
				argName, typeof(T).Name, opName.Name, arg
			));
		return (T)arg;
	} /*CastArg*/

	/// <summary> Pops the head of the given argument list; throws an ArgumentException
	/// if it is null. </summary>

	[NotNull]
	public static object PopArg(Symbol opName, string argName, ref SingleList args) {
		// Pop returns the head and advances the caller's list through the ref parameter. A null
		// head is reported as a missing argument.
		var result = SingleList.Pop(ref args);
		if (result == null)
			throw new ArgumentException(StringFormatter.Format("Missing required argument {0} in call to {1}.", argName, opName.Name));
		return result;
	} /*PopArg*/

	/// <summary> Pops the head of the given argument list and casts it to the desired type;
	/// throws an ArgumentException if it is null, or if it is not the desired type. </summary>

	public static T PopCastArg<T>(Symbol opName, string argName, ref SingleList args) {
		// Pops and casts in one step, with both checks of PopArg and CastArg applied.
		return CastArg<T>(opName, argName, PopArg(opName, argName, ref args));
	} /*PopCastArg*/

	/// <summary> Pops the head of the given argument list and casts it to the desired type or null;
	/// throws an ArgumentException if it is not the desired type. </summary>

	public static T PopCastOptionalArg<T>(Symbol op, string argName, ref SingleList args) where T : class {
		// A null head gives null instead of an error, but a non-null head must still have the
		// requested type.
		var arg = SingleList.Pop(ref args);
		if (arg == null)
			return null;
		return CastArg<T>(op, argName, arg);
	} /*PopCastOptionalArg*/

	/// <summary> Pops the head of the given argument list and compiles it as a query context. </summary>

	[NotNull]
	public static QuerySqlTextGenerator PopCompileQueryArg(Symbol opName, string argName, ref SingleList args, SqlGenerationContextBase context) {
		// The argument is compiled in the given context without options, then must be a query
		// generator; a scalar or table result throws.
		var arg = PopArg(opName, argName, ref args);
		var result = context.CompileForm(arg) as QuerySqlTextGenerator;
		if (result == null)
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected query expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
		return result;
	} /*PopCompileQueryArg*/

	/// <summary> Compiles the given form as a query context. </summary>

	[NotNull]
	public static QuerySqlTextGenerator CompileQueryArg(Symbol opName, string argName, object arg, SqlGenerationContextBase context) {
		// Same check as PopCompileQueryArg for an argument that has already been taken from its
		// list, as Union does with each element.
		var result = context.CompileForm(arg) as QuerySqlTextGenerator;
		if (result == null)
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected query expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
		return result;
	} /*CompileQueryArg*/

	/// <summary> Compiles the given form as a scalar context. </summary>

	[NotNull]
	public static ScalarSqlTextGenerator CompileScalarArg(Symbol opName, string argName, object arg, SqlGenerationContextBase context) {
		// Compiles without options and requires a scalar generator. It is used for elements of
		// variable-length lists such as In values, Coalesce and the boolean chains.
		var result = context.CompileForm(arg) as ScalarSqlTextGenerator;
		if (result == null)
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected scalar expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
		return result;
	} /*CompileScalarArg*/

	/// <summary> Pops the head of the given argument list and compiles it as a scalar context. </summary>

	[NotNull]
	public static ScalarSqlTextGenerator PopCompileScalarArg(Symbol opName, string argName, ref SingleList args, SqlGenerationContextBase context) {
		// Pop-then-compile form of CompileScalarArg; this is the usual way fixed-position scalar
		// arguments are read.
		var arg = PopArg(opName, argName, ref args);
		var result = context.CompileForm(arg) as ScalarSqlTextGenerator;
		if (result == null)
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected scalar expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
		return result;
	} /*PopCompileScalarArg*/

	/// <summary> Pops the head of the given argument list and compiles it as a relation context. </summary>

	[NotNull]
	public static TableRefSqlTextGenerator PopCompileTableArg(Symbol opName, string argName, ref SingleList args, SqlGenerationContextBase context) {
		// Requires a TableRefSqlTextGenerator, which is narrower than the query generators the
		// other helpers accept.
		var arg = PopArg(opName, argName, ref args);
		var result = context.CompileForm(arg) as TableRefSqlTextGenerator;
		if (result == null)
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected table expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
		return result;
	} /*PopCompileTableArg*/

	/// <summary> Compiles the given form as rhs SQL code for a sort specification. </summary>

	[NotNull]
	public static SortSpecificationSqlTextGenerator CompileSortSpecificationArg(Symbol opName, string argName, object arg, SqlGenerationContextBase context) {
		// Accepts exactly a two-element list headed by Ascending or Descending. The second element
		// is compiled as a scalar in the given context, which CompileSort sets up so that column
		// names resolve. For example, [Descending Amount] pairs Amount's text with "DESC"; any
		// other shape throws.
		var form = arg as SingleList;
		if (form != null && !form.IsEmpty()) {
			var opSym = form.First as Symbol;
			if ((opSym == Symbols.Ascending || opSym == Symbols.Descending) && (form.Count() == 2)) {
				return new SortSpecificationSqlTextGenerator(
					CompileScalarArg(opName, argName, form.Second, context),
					(opSym == Symbols.Ascending ? "ASC" : "DESC")
				);
			}
		}
		throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
				"Expected sort specification expression for argument {0} in call to {1} instead of this:\n  {2}",
				argName, opName.Name, arg
			));
	} /*CompileSortSpecificationArg*/

	/// <summary> Throws an ArgumentException if the given SingleList has any elements. </summary>

	public static void RequireEmptyArgList(Symbol opName, SingleList args) {
		// Used after the last expected argument has been popped, so surplus arguments are
		// rejected.
		if (!args.IsEmpty())
			throw new ArgumentException(StringFormatter.Format("Extraneous arguments passed in call to {0}.", opName.Name));
	} /*RequireEmptyArgList*/

	/// <summary> Throws an ArgumentException if the given SingleList has no elements. </summary>

	public static void RequireNonEmptyArgList(Symbol opName, SingleList args) {
		// Used by forms that need at least one argument.
		if (args.IsEmpty())
			throw new ArgumentException(StringFormatter.Format("No arguments passed in call to {0}.", opName.Name));
	} /*RequireNonEmptyArgList*/

	/// <summary> Constructs a correlation name based on the given integer. </summary>

	public static string MakeCorrelationName(int suffix) {
		// Builds an alias from a suffix number; for example, 3 gives "_T3".
		return string.Format(CultureInfo.InvariantCulture, "_T{0}", suffix);
	} /*MakeCorrelationName*/

	/// <summary>
	/// Drop takes a query followed by bare column symbols. Every symbol must name an existing
	/// column, and all unknown names are reported together before anything is dropped.
	/// </summary>
	private static ISqlGenerationResult CompileDrop(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var query = PopCompileQueryArg(Symbols.Drop, "query", ref argExprs, context);
		var names = argExprs.Select(
			x => {
				var symbol = x as Symbol;
				if (symbol == null)
					throw new ArgumentException("Expected a symbol in a Drop form to identify a column.");
				return symbol;
			}
		).ToList();
		// Except also collapses duplicate names, so a repeated unknown name is listed once.
		var invalidNames = names.Except(query.ColumnNames).ToList();
		if (invalidNames.Count != 0) {
			throw new ArgumentException(StringFormatter.Format(
				"Bad column reference(s) in call to Drop: {0}", StringTools.ToSeparatedList(invalidNames, ", ")
			));
		}
		return AsExtensibleQuery(query, context).Drop(names);
	} /*CompileDrop*/

	/// <summary>
	/// Same validation as Drop, but keeps only the listed columns.
	/// </summary>
	private static ISqlGenerationResult CompileDropAllBut(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var query = PopCompileQueryArg(Symbols.DropAllBut, "query", ref argExprs, context);
		var names = argExprs.Select(
			x => {
				var symbol = x as Symbol;
				if (symbol == null)
					throw new ArgumentException("Expected a symbol in a DropAllBut form to identify a column.");
				return symbol;
			}
		).ToList();
		var invalidNames = names.Except(query.ColumnNames).ToList();
		if (invalidNames.Count != 0) {
			throw new ArgumentException(StringFormatter.Format(
				"Bad column reference(s) in call to DropAllBut: {0}", StringTools.ToSeparatedList(invalidNames, ", ")
			));
		}
		return AsExtensibleQuery(query, context).DropAllBut(names);
	} /*CompileDropAllBut*/

	/// <summary>
	/// Only runs when a join-field list is given. It requires the list to equal exactly the set of
	/// column names the two sides share. For example, with left {A,B,C} and right {B,C,D} the
	/// common set is {B,C}: listing (B,D) fails the first check on D, and listing only (B) fails
	/// the second check on C, because C would collide in the result. A null list skips both checks.
	/// </summary>
	private static void VerifyNaturalJoinColumns(string joinDescription, QuerySqlTextGenerator leftTerm, QuerySqlTextGenerator rightTerm, SingleList specifiedJoinFields) {
		if (specifiedJoinFields == null) return;
		var actualCommonColumns = SingleList.SetIntersection(leftTerm.ColumnNames, rightTerm.ColumnNames);
		if (SingleList.SetDifference(specifiedJoinFields, actualCommonColumns) != SingleList.EmptyList) {
			throw new ArgumentException(StringFormatter.Format(@"{0} specifies one or more join columns that are not present in both input terms:
  Column(s) specified in join:  {1}
  Actual common column name(s): {2}
  Column(s) in error:           {3}",
				joinDescription,
				StringTools.ToSeparatedList(specifiedJoinFields, ", "),
				StringTools.ToSeparatedList(actualCommonColumns, ", "),
				StringTools.ToSeparatedList(SingleList.SetDifference(specifiedJoinFields, actualCommonColumns), ", ")
			));
		}
		if (SingleList.SetDifference(actualCommonColumns, specifiedJoinFields) != SingleList.EmptyList) {
			throw new ArgumentException(StringFormatter.Format(@"{0}'s input terms contain columns which are not specified as join columns, but whose names collide and thus cannot be included as distinct columns of the result:
  Column(s) specified in join:  {1}
  Actual common column name(s): {2}
  Column(s) in error:           {3}",
				joinDescription,
				StringTools.ToSeparatedList(specifiedJoinFields, ", "),
				StringTools.ToSeparatedList(actualCommonColumns, ", "),
				StringTools.ToSeparatedList(SingleList.SetDifference(actualCommonColumns, specifiedJoinFields), ", ")
			));
		}
	} /*VerifyNaturalJoinColumns*/

	/// <summary>
	/// The left term is compiled and turned into a select first. The right term is then compiled in
	/// a SqlCorrelationNameAllocationContext seeded with the left term's last suffix, so the two
	/// sides get distinct aliases. Reordering these steps would break that seeding.
	/// </summary>
	private static ISqlGenerationResult CompileNaturalInnerJoin(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var leftTerm = AsSelect(PopCompileQueryArg(Symbols.Join, "left", ref argExprs, context), context);
		var rightTermContext = new SqlCorrelationNameAllocationContext(context, leftTerm.LastCorrelationNameSuffixUsed);
		var rightTerm = AsSelect(PopCompileQueryArg(Symbols.Join, "right", ref argExprs, rightTermContext), rightTermContext);
		var joinFields = PopCastOptionalArg<SingleList>(Symbols.Join, "joinFields", ref argExprs);
		RequireEmptyArgList(Symbols.Join, argExprs);
		// Verification runs after both terms are compiled, because it needs their column names.
		// The join itself joins on the shared names.
		VerifyNaturalJoinColumns("Natural inner join", leftTerm, rightTerm, joinFields);
		return leftTerm.NaturalInnerJoin(rightTerm);
	} /*CompileNaturalInnerJoin*/

	/// <summary>
	/// Same sequence as the inner join, ending in a left outer join.
	/// </summary>
	private static ISqlGenerationResult CompileNaturalLeftJoin(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var leftTerm = AsSelect(PopCompileQueryArg(Symbols.LeftJoin, "left", ref argExprs, context), context);
		var rightTermContext = new SqlCorrelationNameAllocationContext(context, leftTerm.LastCorrelationNameSuffixUsed);
		var rightTerm = AsSelect(PopCompileQueryArg(Symbols.LeftJoin, "right", ref argExprs, rightTermContext), rightTermContext);
		var joinFields = PopCastOptionalArg<SingleList>(Symbols.LeftJoin, "joinFields", ref argExprs);
		RequireEmptyArgList(Symbols.LeftJoin, argExprs);
		VerifyNaturalJoinColumns("Natural left outer join", leftTerm, rightTerm, joinFields);
		return leftTerm.NaturalLeftOuterJoin(rightTerm);
	} /*CompileNaturalLeftJoin*/

	/// <summary>
	/// Same sequence as the other joins, but the join-field list is read with PopCastArg, so it is
	/// required here.
	/// </summary>
	private static ISqlGenerationResult CompileNaturalRightJoin(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var leftTerm = AsSelect(PopCompileQueryArg(Symbols.RightJoin, "left", ref argExprs, context), context);
		var rightTermContext = new SqlCorrelationNameAllocationContext(context, leftTerm.LastCorrelationNameSuffixUsed);
		var rightTerm = AsSelect(PopCompileQueryArg(Symbols.RightJoin, "right", ref argExprs, rightTermContext), rightTermContext);
		var joinFields = PopCastArg<SingleList>(Symbols.RightJoin, "joinFields", ref argExprs);
		RequireEmptyArgList(Symbols.RightJoin, argExprs);
		VerifyNaturalJoinColumns("Natural right outer join", leftTerm, rightTerm, joinFields);
		// A right join is produced by swapping the sides into a left outer join.
		return rightTerm.NaturalLeftOuterJoin(leftTerm);
	} /*CompileNaturalRightJoin*/

	/// <summary>
	/// Same sequence as the inner join, ending in a full outer join; the join-field list is
	/// optional.
	/// </summary>
	private static ISqlGenerationResult CompileNaturalFullOuterJoin(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var leftTerm = AsSelect(PopCompileQueryArg(Symbols.FullOuterJoin, "left", ref argExprs, context), context);
		var rightTermContext = new SqlCorrelationNameAllocationContext(context, leftTerm.LastCorrelationNameSuffixUsed);
		var rightTerm = AsSelect(PopCompileQueryArg(Symbols.FullOuterJoin, "right", ref argExprs, rightTermContext), rightTermContext);
		var joinFields = PopCastOptionalArg<SingleList>(Symbols.FullOuterJoin, "joinFields", ref argExprs);
		RequireEmptyArgList(Symbols.FullOuterJoin, argExprs);
		VerifyNaturalJoinColumns("Natural full outer join", leftTerm, rightTerm, joinFields);
		return leftTerm.NaturalFullOuterJoin(rightTerm);
	} /*CompileNaturalFullOuterJoin*/

	/// <summary>
	/// Every argument is compiled as a query in the same context, and all terms must have the same
	/// set of column names. With no arguments the terms array is empty and the header check is
	/// skipped.
	/// </summary>
	private static ISqlGenerationResult CompileUnion(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		QuerySqlTextGenerator[] terms = argExprs.Select(x => CompileQueryArg(Symbols.Union, "expr", x, context)).ToArray();
		var headers = from t in terms where t != null select t.ColumnNames;
		if (headers.FirstOrDefault() != null) {
			// Aggregate(Enumerable.Intersect) folds the intersection across all headers. For
			// example, {A,B} and {A,B,C} give the common set {A,B}; the second term's extra C then
			// triggers the error, listed as " 1 C", because "{0,2}" right-aligns a counter that
			// runs across all terms.
			var commonNames = headers.Select(t => from n in t select n).Aggregate(Enumerable.Intersect).ToArray();
			if (headers.Any(t => t.Except(commonNames).Any())) {
				int ix = 0;
				throw new ArgumentException(StringFormatter.Format(
					@"Union terms do not have matching sets of columns:
  Columns common to all terms: {0}
  Extra columns appearing in one or more terms:
    {1}",
					string.Join(", ", from s in commonNames select "" + s),
					string.Join("    ", from t in terms
						select string.Join(", ",
							from n in t.ColumnNames.Except(commonNames)
							select string.Format(CultureInfo.InvariantCulture, "{0,2} {1}", ++ix, n)
						)
					)
				));
			}
		}
		// The union generator receives the terms in argument order.
		return new UnionSqlTextGenerator(terms);
	} /*CompileUnion*/

	/// <summary>
	/// The predicate is compiled in a CompositeGenerationContext that includes the query, so the
	/// query's column names resolve inside it.
	/// </summary>
	private static ISqlGenerationResult CompileRestrict(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var query = AsExtensibleQuery(PopCompileQueryArg(Symbols.Restrict, "query", ref argExprs, context), context);
		SqlGenerationContextBase extendedContext = new CompositeGenerationContext(context, query);
		var predicateExpr = PopArg(Symbols.Restrict, "predicate", ref argExprs);
		var result = CompileScalarArg(Symbols.Restrict, "predicate", predicateExpr, extendedContext);
		// An int-typed predicate is recompiled as (= 1 predicate), so a flag column x becomes "(1
		// = x)" and produces a boolean.
		if (result.ScalarType != null && result.ScalarType.ClrType == typeof(int)) {
			predicateExpr = SingleList.Make(Symbols.Equal, 1, predicateExpr);
			result = CompileScalarArg(Symbols.Restrict, "predicate", predicateExpr, extendedContext);
		}
		// After that conversion the predicate must be boolean. A null (unknown) type is let
		// through.
		if (result.ScalarType != null && result.ScalarType.ClrType != typeof(bool))
			throw new ArgumentException(StringFormatter.Format("Expected boolean expression for argument 'predicateExpr' in call to Restrict."));
		return query.Restrict(result);
	} /*CompileRestrict*/

	/// <summary>
	/// Arguments after the query are (old new) pairs, applied in order so that each pair sees the
	/// earlier renames. For example, (A B) followed by (B C) ends with the column named C.
	/// </summary>
	private static ISqlGenerationResult CompileRename(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var query = AsExtensibleQuery(PopCompileQueryArg(Symbols.Rename, "query", ref argExprs, context), context);
		while (!argExprs.IsEmpty()) {
			var pair = PopCastOptionalArg<SingleList>(Symbols.Rename, "namePair", ref argExprs);
			var oldName = PopCastArg<Symbol>(Symbols.Rename, "oldName", ref pair);
			var newName = PopCastArg<Symbol>(Symbols.Rename, "newName", ref pair);
			// Each pair must have exactly two elements.
			if (!pair.IsEmpty())
				throw new ArgumentException("Ill-formed Rename argument.");
			if (!query.ColumnNames.Contains(oldName))
				throw new ArgumentException(StringFormatter.Format("Rename cannot find a column named {0}.", oldName.ToString()));
			// Renaming a column to its own name is accepted and does nothing. Otherwise the new
			// name must not already exist.
			if (newName != oldName) {
				if (query.ColumnNames.Contains(newName))
					throw new ArgumentException(StringFormatter.Format(
						"Rename cannot change a column name to {0} because a column by that name is already defined.", newName.ToString()
					));
				query = query.Rename(oldName, newName);
			}
		}
		return query;
	} /*CompileRename*/

	/// <summary>
	/// Each argument is a (name expression) pair. The expression is compiled in a context over the
	/// query extended so far, so a definition can use columns added by earlier definitions in the
	/// same call.
	/// </summary>
	private static ISqlGenerationResult CompileExtend(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var query = AsExtensibleQuery(PopCompileQueryArg(Symbols.Extend, "query", ref args, context), context);
		SqlGenerationContextBase subContext = new CompositeGenerationContext(context, query);
		foreach (var definitionExpr in args) {
			var definition = definitionExpr as SingleList;
			if (definition == null)
				throw new ArgumentException("Expected (name expression) pairs as arguments to Extend.");
			var @name = PopCastArg<Symbol>(Symbols.Extend, "name", ref definition);
			var expr = PopCompileScalarArg(Symbols.Extend, "expr", ref definition, subContext);
			// The duplicate-name check runs after the expression is compiled, against the query as
			// it stands at that point.
			if (query.ColumnNames.Contains(name))
				throw new ArgumentException(StringFormatter.Format(
					"Extend cannot add a column named {0} because a column by that name is already defined.", name.ToString()
				));
			query = query.Extend(name, expr);
			// The context is rebuilt around the newly extended query so the next definition can
			// see the new column.
			subContext = new CompositeGenerationContext(context, query);
		}
		return query;
	} /*CompileExtend*/

	/// <summary>
	/// Redefine replaces a column's value while keeping its name and its place in the relation's
	/// column set.
	/// </summary>
	private static ISqlGenerationResult CompileRedefine(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		// arg1: relation whose column must be redefined
		// arg2: name of existing column to be redefined
		// last arg (3): expression to be evaluated to produce the new value
		// The existing column is replaced by a column of the same name holding the new value.

		var relationTerm = PopCompileQueryArg(Symbols.Redefine, "relation", ref argExprs, context);
		var columnName = PopCastArg<Symbol>(Symbols.Redefine, "name", ref argExprs);
		var subjectTerm = AsExtensibleQuery(relationTerm, context);
		SqlGenerationContextBase subContext = new CompositeGenerationContext(context, subjectTerm);
		// The defining expression is compiled against the relation before the change, so it can
		// refer to the column's old value.
		var redefiningExpr = PopCompileScalarArg(Symbols.Redefine, "definingExpr", ref argExprs, subContext);
		if (!subjectTerm.ColumnNames.Contains(columnName))
			throw new ArgumentException(StringFormatter.Format("Redefine cannot find a column named {0}.", columnName.ToString()));
		var tempName = Symbol.Intern("$Redefine$");
		// Adds the new value under a temporary name, drops the old column, then gives the
		// temporary column the original name.
		return subjectTerm.Extend(tempName, redefiningExpr).Drop(new[] { columnName }).Rename(tempName, columnName);
	} /*CompileRedefine*/

	/// <summary>
	/// Collects the columns whose names start with oldPrefix (ordinal, so case-sensitive) and
	/// renames each one, swapping the prefix. For example, old "Src" and new "Dst" turn SrcId into
	/// DstId. An empty oldPrefix matches every column and simply prepends newPrefix.
	/// </summary>
	private static ISqlGenerationResult CompilePrefix(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var queryTerm = PopCompileQueryArg(Symbols.Prefix, "query", ref argExprs, context);
		var oldPrefix = PopCastArg<string>(Symbols.Prefix, "oldPrefix", ref argExprs);
		var newPrefix = PopCastArg<string>(Symbols.Prefix, "newPrefix", ref argExprs);
		SingleList symbols = SingleList.EmptyList;
		foreach (var sym in queryTerm.ColumnNames) {
			if (sym.Name.StartsWith(oldPrefix, StringComparison.Ordinal))
				SingleList.Push(sym, ref symbols);
		}
		// Push builds the list in reverse, but renames of distinct columns do not depend on order.
		// Each rename is applied to the result of the previous one.
		var extendedQueryTerm = AsExtensibleQuery(queryTerm, context);
		// Rename each collected column, replacing the old prefix with the new one.
		return ((IEnumerable)symbols).Cast<Symbol>().Aggregate(extendedQueryTerm, (current, symbol) => current.Rename(symbol, Symbol.Intern(newPrefix + symbol.Name.Remove(0, oldPrefix.Length))));
	} /*CompilePrefix*/

	/// <summary>
	/// Arguments after the query are sort specifications. With none, the query is returned
	/// untouched.
	/// </summary>
	private static ISqlGenerationResult CompileSort(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var queryTerm = PopCompileQueryArg(Symbols.Sort, "query", ref argExprs, context);
		if (argExprs.IsEmpty())
			return queryTerm;
		var resultText = new StringBuilder();
		// A union is wrapped in an outer SELECT before the ORDER BY clause is appended.
		if (queryTerm.GetType() == typeof(UnionSqlTextGenerator)) {
			resultText.Append("SELECT *\r\nFROM (");
			StringBuilderExtensions.AppendBlockWithHangingIndent(resultText, queryTerm.GetQueryText());
			resultText.Append(") _SORT_TABLE_");
		}
		else{
			queryTerm = new SelectQuerySqlTextGenerator(queryTerm);
			resultText.Append(queryTerm.GetQueryText());
		}

		// Sort keys are compiled in a context that includes the query being sorted, so column
		// names resolve there.
		var orderByContext = new CompositeGenerationContext(context, queryTerm);
		var orderBy = MakeSqlOrderByClause(
			argExprs.Select(arg => CompileSortSpecificationArg(Symbols.Sort, "sortSpecification", arg, orderByContext))
		);
		resultText.Append(orderBy.GetClauseText());
		// The result keeps the sorted query's table type. It takes the larger of the two suffixes
		// and the union of bindings from the query and the ORDER BY clause.
		return new QueryRefSqlTextGenerator(
			Math.Max(queryTerm.LastCorrelationNameSuffixUsed, orderBy.LastCorrelationNameSuffixUsed),
			queryTerm.ReferencedBindings.Union(orderBy.ReferencedBindings),
			resultText.ToString(), queryTerm.TableType
		);
	} /*CompileSort*/

	/// <summary>
	/// Takes a query, a list of grouping columns, and any number of (newName expression)
	/// definitions, which become the aggregate columns of the grouped result.
	/// </summary>
	private static ISqlGenerationResult CompileSummarizeBy(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var queryTerm = PopCompileQueryArg(Symbols.SummarizeBy, "query", ref argExprs, context);
		var groupingColumns = PopCastArg<SingleList>(Symbols.SummarizeBy, "by", ref argExprs);
		// Every grouping column must exist in the query; all missing ones are listed together.
		var missingColumns = SingleList.SetDifference(groupingColumns, queryTerm.ColumnNames);
		if (!missingColumns.IsEmpty())
			throw new ArgumentException("Bad field references in call to SummarizeBy: " + StringTools.ToSeparatedList(missingColumns, ", "));
		var groupedTerm = GroupedQuerySqlTextGenerator.Make(queryTerm, groupingColumns, context);
		SqlGenerationContextBase subContext = new CompositeGenerationContext(context, groupedTerm);
		// A second context over the grouped term's base query is built. Sum, Max and Min compile
		// their own argument there, so the aggregated expression refers to the ungrouped rows.
		SqlGenerationContextBase badAggregateSubContext = new CompositeGenerationContext(context, groupedTerm.BaseQuery);
		// AggregatingExtensionContext adds the aggregate operators on top of the context over the
		// grouped term, so other names in a definition resolve against the grouped result.
		subContext = new AggregatingExtensionContext(subContext, badAggregateSubContext);
		ExtensibleQuerySqlTextGenerator result = groupedTerm;
		while (!argExprs.IsEmpty()) {
			var definition = PopCastArg<SingleList>(Symbols.SummarizeBy, "columnDefinition", ref argExprs);
			var newColName = PopCastArg<Symbol>(Symbols.SummarizeBy, "newColumnName", ref definition);
			var compiledDefinition = PopCompileScalarArg(Symbols.SummarizeBy, "columnDefinition", ref definition, subContext);
			// Each definition must be exactly (name expression).
			RequireEmptyArgList(Symbols.SummarizeBy, definition);
			result = result.Extend(newColName, compiledDefinition);
		}
		return result;
	} /*CompileSummarizeBy*/

	/// <summary> Compiles an In predicate, either against a single query or scalar value,
	/// or against a list of values. </summary>

	private static ISqlGenerationResult CompileIn(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options, NegatePredicate);
		var target = PopCompileScalarArg(Symbols.In, "item", ref argExprs, context);
		// An empty value list compiles a boolean literal: nothing is in the empty set, so the
		// result is false, or true when negated.
		if (argExprs.IsEmpty())
			return context.CompileForm((options.Contains(NegatePredicate) ? true : false));// any(x in {}) == false, !any(x in {}) == true
		IEnumerable<ISymbolValueBinding> bindings;
		bool isConstantExpression;
		int lastSuffix;
		var resultText = new StringBuilder();
		// With exactly one value, a query value gives a subquery membership test, while a scalar
		// value degrades to = or <>.
		if (argExprs.Rest.IsEmpty()) { // Unary operand case: similar to binary equals
			var value = PopArg(Symbols.In, "value", ref argExprs);
			var valueTerm = context.CompileForm(value);
			if( valueTerm is QuerySqlTextGenerator queryTerm) {
				var column = queryTerm.ColumnNames.GetEnumerator();
				// True when the query has zero columns or more than one. Only a single-column
				// subquery can feed IN.
				if (!column.MoveNext() || column.MoveNext())
					throw new ArgumentException(StringFormatter.Format(
						"Query argument to In must have exactly one column.\n Columns: {0}", StringTools.ToSeparatedList(queryTerm.ColumnNames, ", ")
					));
				resultText.Append('(');
				resultText.Append(target.GetScalarText());
				resultText.Append(options.Contains(NegatePredicate) ? " NOT IN (" : " IN (");
				StringTools.AppendIndentedBlock(queryTerm.GetQueryText(), resultText);
				resultText.Append("))");
				lastSuffix = target.LastCorrelationNameSuffixUsed;
			}
			else {
				var scalarTerm = (ScalarSqlTextGenerator)valueTerm;
				// For example, [In x 5] gives "x = 5", and the negated form gives "x <> 5".
				resultText.Append(StringFormatter.Format("{0} {1} {2}", target.GetScalarText(), options.Contains(NegatePredicate) ? "<>" : "=", scalarTerm.GetScalarText()));
				lastSuffix = scalarTerm.LastCorrelationNameSuffixUsed;

			}
			bindings = target.ReferencedBindings.Union(valueTerm.ReferencedBindings);
			isConstantExpression = target.IsConstantExpression && valueTerm.IsConstantExpression;
		}
		else {
			// List-of-operands case: In [foo bar baz] --> 'foo IN(bar,baz)'
			resultText.AppendFormat("({0}{1} IN (", target.GetScalarText(), options.Contains(NegatePredicate) ? " NOT" : "");
			var list = (
				from x in argExprs
				select CompileScalarArg(Symbols.In, "values", x, context)
			).ToList();
			resultText.Append(list.Select(x => x.GetScalarText())
			.Aggregate((accumulator, element) => accumulator + ", " + element));
			resultText.Append("))");
			lastSuffix = list.Max(x => x.LastCorrelationNameSuffixUsed);
			bindings = target.ReferencedBindings.Union(UnionOfReferencedBindings(list));
			isConstantExpression = target.IsConstantExpression && list.All(g => g.IsConstantExpression);
		}
		// The result's nullability follows the target alone: it is nullable when the target's type
		// is unknown or allows null.
		var resultType = new CommonScalarType(typeof(bool), null, null, target.ScalarType == null || target.ScalarType.AllowsNull);
		return new ScalarSqlTextGenerator(lastSuffix, resultText.ToString(), resultType, bindings, true, isConstantExpression);
	} /*CompileIn*/

	/// <summary>
	/// Exists takes exactly one query argument and accepts NegatePredicate.
	/// </summary>
	private static ISqlGenerationResult CompileExists(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options, NegatePredicate);
		var recordsetTerm = PopCompileQueryArg(Symbols.Exists, "relation", ref argExprs, context);
		RequireEmptyArgList(Symbols.Exists, argExprs);
		// The selected columns are irrelevant to EXISTS, so all of them are dropped.
		var correlatedRecordsetTerm = AsExtensibleQuery(recordsetTerm, context).DropAllBut(new Symbol[] { });
		var resultText = new StringBuilder();
		if (options.Contains(NegatePredicate))
			resultText.Append("NOT ");
		resultText.Append("EXISTS (");
		StringTools.AppendIndentedBlock(correlatedRecordsetTerm.GetQueryText(true), resultText);
		resultText.Append(')');
		return new ScalarSqlTextGenerator(
			correlatedRecordsetTerm.LastCorrelationNameSuffixUsed, resultText.ToString(),
			new CommonScalarType(typeof(bool)), correlatedRecordsetTerm.ReferencedBindings, true, correlatedRecordsetTerm.IsConstantExpression
		);
	} /*CompileExists*/

	/// <summary>
	/// Takes value and pattern, plus an optional third escape argument. The value is parenthesised
	/// in the output.
	/// </summary>
	private static ISqlGenerationResult CompileLike(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var value = PopCompileScalarArg(Symbols.Like, "value", ref argExprs, context);
		var pattern = PopCompileScalarArg(Symbols.Like, "pattern", ref argExprs, context);
		// The result is nullable when either the value or the pattern has an unknown or nullable
		// type. The escape argument does not affect this.
		var resultNullable = value.ScalarType == null || value.ScalarType.AllowsNull || pattern.ScalarType == null || pattern.ScalarType.AllowsNull;
		if (argExprs.IsEmpty()) {
			var lastSuffix = MaxCorrelationNameSuffixUsed(value, pattern);
			var resultText = StringFormatter.Format("({0}) LIKE {1}", value.GetScalarText(), pattern.GetScalarText());
			var bindings = UnionOfReferencedBindings(new[] { value, pattern });
			return new ScalarSqlTextGenerator(lastSuffix, resultText, new CommonScalarType(typeof(bool), null, null, resultNullable), bindings, true, value.IsConstantExpression && pattern.IsConstantExpression);
		}
		else {
			var escape = PopCompileScalarArg(Symbols.Like, "escape", ref argExprs, context);
			var lastSuffix = MaxCorrelationNameSuffixUsed(value, pattern, escape);
			var resultText = StringFormatter.Format("({0}) LIKE {1} ESCAPE {2}", value.GetScalarText(), pattern.GetScalarText(), escape.GetScalarText());
			var bindings = UnionOfReferencedBindings(new[] { value, pattern, escape });
			return new ScalarSqlTextGenerator(lastSuffix, resultText, new CommonScalarType(typeof(bool), null, null, resultNullable), bindings, true, (value.IsConstantExpression && pattern.IsConstantExpression && escape.IsConstantExpression));
		}
	} /*CompileLike*/

	/// <summary>
	/// Not takes exactly one argument.
	/// </summary>
	private static ISqlGenerationResult CompileNot(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var arg = PopArg(Symbols.Not, "arg", ref argExprs);
		RequireEmptyArgList(Symbols.Not, argExprs);
		var form = arg as SingleList;
		if (form != null && !form.IsEmpty()) {
			Symbol opSym;
			// Tests the head symbol of the argument form. In, Exists and IsNull are recompiled
			// with NegatePredicate added, so [Not [IsNull x]] becomes "(x IS NOT NULL)" rather
			// than NOT (...). The Union keeps the option from appearing twice.
			if ((opSym = form.First as Symbol) == Symbols.In || (opSym = form.First as Symbol) == Symbols.Exists || (opSym = form.First as Symbol) == Symbols.IsNull) {
				return context.CompileForm(arg, options.Union(new[] { NegatePredicate }).ToArray());
			}
		}
		var result = context.CompileForm(arg, options) as ScalarSqlTextGenerator;
		if (result == null)
			throw new ArgumentException("Expected boolean expression in call to Not.");
		// Any other operand must be scalar, and its predicate text is wrapped in NOT ( ... ).
		// Nullability carries over from the operand.
		var text = new StringBuilder("NOT (");
		StringTools.AppendIndentedBlock(result.GetPredicateText(), text);
		text.Append(')');
		bool resultNullable = result.ScalarType == null || result.ScalarType.AllowsNull;
		var lastSuffix = result.LastCorrelationNameSuffixUsed;
		var resultText = text.ToString();
		return new ScalarSqlTextGenerator(lastSuffix, resultText, new CommonScalarType(typeof(bool), null, null, resultNullable), result.ReferencedBindings, true, result.IsConstantExpression);
	} /*CompileNot*/

	/// <summary>
	/// Arguments alternate predicate, result, predicate, result. A predicate that is the literal
	/// true turns its result into the ELSE branch and must be last. For example, [Case p1 r1 p2 r2
	/// true r3] gives "CASE WHEN (p1) THEN r1 WHEN (p2) THEN r2 ELSE r3 END". A predicate without a
	/// following result throws as a missing argument.
	/// </summary>
	private static ISqlGenerationResult CompileCase(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var text = new StringBuilder("CASE ");
		var predicate = PopCompileScalarArg(Symbols.Case, "predicate", ref argExprs, context);
		var result = PopCompileScalarArg(Symbols.Case, "result", ref argExprs, context);
		var lastSuffix = MaxCorrelationNameSuffixUsed(predicate, result);
		var bindings = Enumerable.Empty<ISymbolValueBinding>();
		var resultType = result.ScalarType;
		while (true) {
			text.AppendFormat("WHEN ({0}) THEN {1} ", predicate.GetPredicateText(), result.GetScalarText());
			bindings = bindings.Union(predicate.ReferencedBindings).Union(result.ReferencedBindings);
			if (argExprs.IsEmpty())
				break;
			var nextArg = SingleList.Pop(ref argExprs);
			result = PopCompileScalarArg(Symbols.Case, "result", ref argExprs, context);
			// The result type widens to the mutual supertype of every branch's result.
			resultType = CommonScalarType.GetMutualSuperType(resultType, result.ScalarType);
			lastSuffix = Math.Max(lastSuffix, result.LastCorrelationNameSuffixUsed);
			// The raw form is compared with boxed true before any compilation, so only a literal
			// true triggers ELSE, not an expression that evaluates to true.
			if (object.Equals(nextArg, true)) {
				bindings = bindings.Union(result.ReferencedBindings);
				text.Append("ELSE ");
				text.Append(result.GetScalarText());
				RequireEmptyArgList(Symbols.Case, argExprs);
				break;
			}
			predicate = CompileScalarArg(Symbols.Case, "predicate", nextArg, context);
			lastSuffix = Math.Max(lastSuffix, predicate.LastCorrelationNameSuffixUsed);
		}
		text.Append(" END");
		// The result is not flagged as a predicate and is never marked constant, whatever its
		// branches are.
		return new ScalarSqlTextGenerator(lastSuffix, text.ToString(), resultType, bindings.ToArray(), false, false);
	} /*CompileCase*/

	/// <summary>
	/// Compiles every argument as a scalar and emits "COALESCE(a, b, ...)". With no arguments, the
	/// unseeded Aggregate throws InvalidOperationException.
	/// </summary>
	private static ISqlGenerationResult CompileCoalesce(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var text = new StringBuilder("COALESCE(");
		var list = (
			from x in argExprs
			select CompileScalarArg(Symbols.Coalesce, "expr", x, context)
		).ToList();
		text.Append(list.Select(x => x.GetScalarText())
			.Aggregate((accumulator, element) => accumulator + ", " + element));
		text.Append(")");
		// The type starts from null and widens through GetMutualSuperType across all arguments.
		var resultType = list.Aggregate((CommonScalarType)null, (t, g) => CommonScalarType.GetMutualSuperType(t, g.ScalarType));
		// If any argument is known non-nullable, COALESCE cannot yield null, so the widened type
		// is copied with AllowsNull set to false.
		if (resultType != null && resultType.AllowsNull) {
			if (list.Any(g => g.ScalarType != null && !g.ScalarType.AllowsNull))
				resultType = new CommonScalarType(resultType, allowsNull: false);
		}
		return new ScalarSqlTextGenerator(
			list.Max(x => x.LastCorrelationNameSuffixUsed),
			text.ToString(), resultType,
			UnionOfReferencedBindings(list),
			false, list.All(g => g.IsConstantExpression)
		);
	} /*CompileCoalesce*/

	/// <summary>
	/// Takes a string, a zero-based start and an optional length. The result keeps the string
	/// argument's type.
	/// </summary>
	private static ISqlGenerationResult CompileSubstring(
		SingleList argExprs,
		SqlGenerationContextBase context,
		params Symbol[] options
	) {
		CheckOptions(options);
		var stringArg = PopCompileScalarArg(Symbols.Substring, "stringArg", ref argExprs, context);
		var start = PopCompileScalarArg(Symbols.Substring, "start", ref argExprs, context);

		if (argExprs.IsEmpty()) {
			// Without a length, 2147483647 (the largest int) is emitted as the length text so the
			// substring runs to the end. The start index is zero-based, so 1 is added; for example,
			// start 0 becomes SQL position 1.
			return new ScalarSqlTextGenerator(MaxCorrelationNameSuffixUsed(stringArg, start), StringFormatter.Format("SUBSTRING({0}, ({1}) + 1, 2147483647)",
			stringArg.GetScalarText(), start.GetScalarText()), stringArg.ScalarType, UnionOfReferencedBindings(new[] { stringArg, start }), false, stringArg.IsConstantExpression && start.IsConstantExpression);
		}
		// With a length, the same start translation applies; for example, start 2 and length 3
		// give SUBSTRING(s, (2) + 1, 3).
		var length = PopCompileScalarArg(Symbols.Substring, "length", ref argExprs, context);
		RequireEmptyArgList(Symbols.Substring, argExprs);
		return new ScalarSqlTextGenerator(MaxCorrelationNameSuffixUsed(stringArg, start, length), StringFormatter.Format("SUBSTRING({0}, ({1}) + 1, {2})",
			stringArg.GetScalarText(), start.GetScalarText(), length.GetScalarText()), stringArg.ScalarType, UnionOfReferencedBindings(new[] { stringArg, start, length }), false, stringArg.IsConstantExpression && start.IsConstantExpression && length.IsConstantExpression);
	} /*CompileSubstring*/

	/// <summary>
	/// Emits DATEDIFF(day, start, end) with an unknown (null) result type. It reads exactly two
	/// arguments.
	/// </summary>
	private static ISqlGenerationResult CompileDateDiffDays(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var startDateArg = PopCompileScalarArg(Symbols.DateDiffDays, "startDate", ref argExprs, context);
		var endDateArg = PopCompileScalarArg(Symbols.DateDiffDays, "endDate", ref argExprs, context);
		return new ScalarSqlTextGenerator(
			MaxCorrelationNameSuffixUsed(startDateArg, endDateArg),
			StringFormatter.Format("DATEDIFF(day, {0}, {1})", startDateArg.GetScalarText(), endDateArg.GetScalarText()), null,
			UnionOfReferencedBindings(new[] { startDateArg, endDateArg }), false, startDateArg.IsConstantExpression && endDateArg.IsConstantExpression
		);
	} /*CompileDateDiffDays*/

	/// <summary>
	/// The collation name must be a string, and it is placed into the SQL as written, without
	/// quoting.
	/// </summary>
	private static ISqlGenerationResult CompileCollate(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var arg = PopCompileScalarArg(Symbols.Collate, "expr", ref argExprs, context);
		var collate = PopCastArg<string>(Symbols.Collate, "collationName", ref argExprs);
		return new ScalarSqlTextGenerator(
			arg.LastCorrelationNameSuffixUsed,
			StringFormatter.Format("({0}) COLLATE {1}", arg.GetScalarText(), collate), arg.ScalarType,
			arg.ReferencedBindings, false, arg.IsConstantExpression
		);
	} /*CompileCollate*/

	/// <summary>
	/// Gives "(x IS NULL)", or "(x IS NOT NULL)" under NegatePredicate. The result is a
	/// non-nullable boolean, because IS NULL never yields null.
	/// </summary>
	private static ISqlGenerationResult CompileIsNull(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options, NegatePredicate);
		var arg = PopCompileScalarArg(Symbols.IsNull, "arg", ref argExprs, context);
		return new ScalarSqlTextGenerator(
			arg.LastCorrelationNameSuffixUsed,
			StringFormatter.Format("({0} IS{1} NULL)", arg.GetScalarText(), options.Contains(NegatePredicate) ? " NOT" : ""),
			new CommonScalarType(typeof(bool), allowsNull: false),
			arg.ReferencedBindings, true, arg.IsConstantExpression
		);
	} /*CompileIsNull*/

	/// <summary> Should only be run inside a Summarize_By, verified by the secondary compilation context. </summary>

	private static ISqlGenerationResult CompileSum(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		// Reached only through AggregatingExtensionContext, whose lambda supplies the base-query
		// context as this method's context. The result type is unknown (null), and it is never
		// marked constant.
		CheckOptions(options);
		var results = PopCompileScalarArg(Symbols.Sum, "expr", ref args, context);
		RequireEmptyArgList(Symbols.Sum, args);
		return new ScalarSqlTextGenerator(results.LastCorrelationNameSuffixUsed, "SUM(" + results.GetScalarText() + ")", null, results.ReferencedBindings, false, false);
	} /*CompileSum*/

	/// <summary> Should only be run inside a Summarize_By, verified by the secondary compilation context. </summary>

	private static ISqlGenerationResult CompileMax(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		// Like Sum, but the result keeps the argument's type, since MAX returns one of its inputs.
		CheckOptions(options);
		var args2 = PopCompileScalarArg(Symbols.Max, "expr", ref args, context);
		RequireEmptyArgList(Symbols.Max, args);
		return new ScalarSqlTextGenerator(args2.LastCorrelationNameSuffixUsed, "MAX(" + args2.GetScalarText() + ")", args2.ScalarType, args2.ReferencedBindings, false, false);
	} /*CompileMax*/

	/// <summary> Should only be run inside a Summarize_By, verified by the secondary compilation context. </summary>

	private static ISqlGenerationResult CompileMin(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		// Like Max, emitting MIN and keeping the argument's type.
		CheckOptions(options);
		var results = PopCompileScalarArg(Symbols.Min, "expr", ref args, context);
		RequireEmptyArgList(Symbols.Min, args);
		return new ScalarSqlTextGenerator(results.LastCorrelationNameSuffixUsed, "MIN(" + results.GetScalarText() + ")", results.ScalarType, results.ReferencedBindings, false, false);
	} /*CompileMin*/

	/// <summary>
	/// Exactly two arguments, dividend then divisor, emitted as MOD(a, d) with an unknown result
	/// type.
	/// </summary>
	private static ISqlGenerationResult CompileRemainder(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var op = Symbols.Remainder;
		var a = PopCompileScalarArg(op, "dividend", ref args, context);
		var d = PopCompileScalarArg(op, "divisor", ref args, context);
		RequireEmptyArgList(op, args);
		return new ScalarSqlTextGenerator(
			MaxCorrelationNameSuffixUsed(a, d),
			"MOD(" + a.GetScalarText() + ", " + d.GetScalarText() + ")",
			null, UnionOfReferencedBindings(new[] { a, d }),
			false, a.IsConstantExpression && d.IsConstantExpression
		);
	} /*CompileRemainder*/

	/// <summary> Just a count. </summary>

	private static ISqlGenerationResult CompileCount(SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		// Takes no arguments. It emits COUNT(*) with suffix 0, no bindings and an unknown type.
		CheckOptions(options);
		RequireEmptyArgList(Symbols.Count, args);
		return new ScalarSqlTextGenerator(0, "COUNT(*)", null, null, false, false);
	} /*CompileCount*/

	/// <summary>
	/// Shared by =, &lt;&gt;, &lt;, &gt;, &lt;= and &gt;=, and it takes exactly two operands. For
	/// example, [LessThan a 5] gives "(a &lt; 5)". Only Equal's table entry forwards its options
	/// here; the other comparisons call it without options.
	/// </summary>
	private static ScalarSqlTextGenerator CompileComparisonExpression(Symbol op, string operatorText, SingleList args, SqlGenerationContextBase context, params Symbol[] options) {
		CheckOptions(options);
		var arg1 = PopCompileScalarArg(op, "expr1", ref args, context);
		var arg2 = PopCompileScalarArg(op, "expr2", ref args, context);
		if (!args.IsEmpty())
			throw new ArgumentException("Operator " + operatorText + " requires exactly two arguments.");
		var text = "(" + arg1.GetScalarText() + " " + operatorText + " " + arg2.GetScalarText() + ")";
		// The comparison is nullable when either operand's type is unknown or allows null.
		var resultNullable = arg1.ScalarType == null || arg1.ScalarType.AllowsNull || arg2.ScalarType == null || arg2.ScalarType.AllowsNull;
		var lastSuffix = Math.Max(arg1.LastCorrelationNameSuffixUsed, arg2.LastCorrelationNameSuffixUsed);
		return new ScalarSqlTextGenerator(lastSuffix, text, new CommonScalarType(typeof(bool), null, null, resultNullable), arg1.ReferencedBindings.Union(arg2.ReferencedBindings), true, arg1.IsConstantExpression && arg2.IsConstantExpression);
	} /*CompileComparisonExpression*/

	/// <summary>
	/// Compiles every operand as a scalar and joins them with the operator inside one pair of
	/// parentheses; for example, [Add a b c] gives "(a + b + c)". The result type is left unknown,
	/// and the result is constant only when every operand is.
	/// </summary>
	private static ScalarSqlTextGenerator CompileRepeatingInfixExpression(string op, IEnumerable<object> forms, SqlGenerationContextBase context) {
		var list = forms.Select(
				x => CompileScalarForm(x, context)
			).ToList();
		if (list.Count == 0)
			throw new ArgumentException("No arguments given for operator " + op);
		var text = new StringBuilder();
		text.Append('(');
		text.Append(list.Select(x => x.GetScalarText())
			.Aggregate((accumulator, element) => accumulator + " " + op + " " + element));
		text.Append(')');
		var lastSuffix = list.Max(x => x.LastCorrelationNameSuffixUsed);
		return new ScalarSqlTextGenerator(lastSuffix, text.ToString(), null, UnionOfReferencedBindings(list), false, list.All(g => g.IsConstantExpression));
	} /*CompileRepeatingInfixExpression*/

	/// <summary>
	/// Joins the operands' predicate text with AND or OR inside parentheses. The result is a
	/// boolean that is nullable if any operand's type is unknown or nullable.
	/// </summary>
	private static ScalarSqlTextGenerator CompileRepeatingBooleanInfixExpression(Symbol opSymbol, string opString, IEnumerable<object> forms, SqlGenerationContextBase context) {
		var list = forms.Select(
				x => CompileScalarArg(opSymbol, "arg", x, context)
			).ToList();
		if (list.Count == 0)
			throw new ArgumentException("No arguments given for operator " + opSymbol.Name);
		var text = "(" + list.Select(x => x.GetPredicateText())
				.Aggregate((accumulator, element) => accumulator + " " + opString + " " + element) + ")";
		var lastSuffix = list.Max(x => x.LastCorrelationNameSuffixUsed);
		var resultNullable = list.Any(x => x.ScalarType == null || x.ScalarType.AllowsNull);
		return new ScalarSqlTextGenerator(lastSuffix, text, new CommonScalarType(typeof(bool), null, null, resultNullable), UnionOfReferencedBindings(list), true, list.All(g => g.IsConstantExpression));
	} /*CompileRepeatingBooleanInfixExpression*/

	/// <summary>
	/// Wraps a name in double quotes and doubles any embedded double quote; for example, a"b
	/// becomes "a""b".
	/// </summary>
	public static string ToQuotedSqlIdentifier(string name) {
		return '"' + name.Replace("\"", "\"\"") + '"';
	} /*ToQuotedSqlIdentifier*/

	/// <summary>
	/// Pretty-prints a SELECT clause through DispatchTable, with an optional word written between
	/// SELECT and the list. Plain column references that keep their name print as just the
	/// identifier; everything else prints as "expr AS name".
	/// </summary>
	public static void WriteSqlSelectClause(
		TextWriter writer,
		IEnumerable<SymbolColumnBinding> bindings,
		string qualifier = null
	) {
		// The bindings are materialised once, because both Any() and the logical block read them.
		bindings = bindings as ICollection<SymbolColumnBinding> ?? bindings.ToArray();
		using (var text = PrettyPrinter.LogicalBlock(writer, bindings, dispatchTable: DispatchTable)) {
			text.Write("SELECT ");
			text.Indent(IndentationKind.Block, 0);
			if (!string.IsNullOrEmpty(qualifier)) {
				text.Write(qualifier);
				text.Write(' ');
			}
			// An empty binding list still needs a select item, so the dummy "1 AS _IDC_" item is
			// written.
			if (!bindings.Any()) {
				writer.Write("1 AS ");
				writer.Write(DUMMY_COLUMN_NAME);
				return;
			}
			do {
				// Pop takes the next binding from the sequence handed to LogicalBlock.
				var col = (SymbolColumnBinding)text.Pop();
				if (col.ReferenceGenerator is ColumnReferenceSqlTextGenerator cr && cr.ColumnName == col.Name) {
					text.WriteObject(cr.ColumnName);
				}
				else {
					text.Write(col.ReferenceGenerator.GetScalarText());
					text.Write(" AS ");
					text.WriteObject(col.Name);
				}
				// Stops before writing a separator after the last item. The linear newline lets
				// the printer break the list across lines when it does not fit.
				if (text.CheckSequenceExhausted()) break;
				text.Write(", ");
				text.WriteNewline(NewlineKind.Linear);
			} while (true);
		}
	} /*WriteSqlSelectClause*/

	/// <summary>
	/// Placeholder column name, used where a select list or a DataTable literal would otherwise
	/// have no columns.
	/// </summary>
	public const string DUMMY_COLUMN_NAME = "_IDC_";

	public const string DUMMY_SELECT_LIST = "1 AS " + DUMMY_COLUMN_NAME;

	/// <summary>
	/// A null collection gives "*" and an empty one gives the dummy item. Otherwise the items are
	/// ordered by name and joined with a comma and a newline.
	/// </summary>
	private static string MakeSqlSelectList(ICollection<SymbolColumnBinding> names) {
		if (names == null)
			return "*";
		if (!names.Any())
			return DUMMY_SELECT_LIST;
		return (
			from x in names.OrderBy(x => x.Name)
			select MakeSqlSelectListItem(x.Name, x.ReferenceGenerator)
		).Aggregate((accumulator, element) => accumulator + ",\r\n" + element);
	} /*MakeSqlSelectList*/

	/// <summary>
	/// A column reference under its own name needs no alias. Anything else gets AS with a quoted
	/// identifier.
	/// </summary>
	private static string MakeSqlSelectListItem(Symbol name, ScalarSqlTextGenerator definition) {
		if (definition is ColumnReferenceSqlTextGenerator cr && cr.ColumnName == name) {
			return cr.GetScalarText();
		}
		return StringFormatter.Format(
			"{0} AS {1}", definition.GetScalarText(), ToQuotedSqlIdentifier(name.Name)
		);
	} /*MakeSqlSelectListItem*/

	/// <summary>
	/// Puts the optional word after SELECT, then the select list as an indented block.
	/// </summary>
	public static string MakeSqlSelectClause(string selectModifier, ICollection<SymbolColumnBinding> names) {
		var sb = new StringBuilder("SELECT ");
		if (!String.IsNullOrEmpty(selectModifier)) {
			sb.Append(selectModifier);
			sb.Append(' ');
		}
		StringTools.AppendIndentedBlock(MakeSqlSelectList(names), sb);
		return sb.ToString();
	} /*MakeSqlSelectClause*/

	/// <summary>
	/// Returns null, not an empty string, when there are no names. Callers can then leave the
	/// column list out.
	/// </summary>
	public static string MakeSqlColumnNameList(IEnumerable<Symbol> names) {
		names = names as ICollection<Symbol> ?? names.ToArray();
		if (names.Any()) {
			return StringTools.ToSeparatedList(names.Select(name => ToQuotedSqlIdentifier(name.Name)), ", ");
		}
		return null;
	} /*MakeSqlColumnNameList*/

	/// <summary>
	/// Wraps the compiled sort specifications in an ORDER BY clause generator.
	/// </summary>
	public static OrderByClauseSqlTextGenerator MakeSqlOrderByClause(IEnumerable<SortSpecificationSqlTextGenerator> generators) {
		return new OrderByClauseSqlTextGenerator(generators);
	} /*MakeSqlOrderByClause*/

	/// <summary>
	/// Returns the generator unchanged only when its exact runtime type is
	/// SelectQuerySqlTextGenerator, not a subclass. Anything else is wrapped with a new suffix one
	/// above the larger of the generator's and the context's suffixes; for example, 3 and 5 give 6.
	/// The checked addition throws OverflowException at int.MaxValue.
	/// </summary>
	public static SelectQuerySqlTextGenerator AsSelect(QuerySqlTextGenerator generator, SqlGenerationContextBase context) {
		return generator.GetType() == typeof(SelectQuerySqlTextGenerator)
			? (SelectQuerySqlTextGenerator)generator
			: new SelectQuerySqlTextGenerator(generator, checked(Math.Max(generator.LastCorrelationNameSuffixUsed, context.LastCorrelationNameSuffixUsed) + 1));
	} /*AsSelect*/

	/// <summary>
	/// Like AsSelect, but any ExtensibleQuerySqlTextGenerator, subclasses included, passes through
	/// without wrapping.
	/// </summary>
	public static ExtensibleQuerySqlTextGenerator AsExtensibleQuery(QuerySqlTextGenerator generator, SqlGenerationContextBase context) {
		return generator as ExtensibleQuerySqlTextGenerator ?? new SelectQuerySqlTextGenerator(generator, checked(Math.Max(generator.LastCorrelationNameSuffixUsed, context.LastCorrelationNameSuffixUsed) + 1));
	}

	/// <summary>
	/// Max over the arguments' suffixes; at least one generator must be passed, or Max throws on
	/// the empty array.
	/// </summary>
	public static int MaxCorrelationNameSuffixUsed(params ScalarSqlTextGenerator[] args) {
		return args.Max(x => x.LastCorrelationNameSuffixUsed);
	} /*MaxCorrelationNameSuffixUsed*/

	/// <summary>
	/// Unions the bindings with default equality, so duplicates appear once. ToArray evaluates the
	/// chained Union calls a single time.
	/// </summary>
	public static IEnumerable<ISymbolValueBinding> UnionOfReferencedBindings<T>(IEnumerable<T> generators) where T : ISqlGenerationResult {
		return generators.Aggregate(
			Enumerable.Empty<ISymbolValueBinding>(),
			(current, generator) => current.Union(generator.ReferencedBindings)
		).ToArray();
	} /*UnionOfReferencedBindings*/

	/// <summary>
	/// Installed by SummarizeBy. It adds Sum, Max, Min and Count on top of a parent context over
	/// the grouped query. Sum, Max and Min ignore the context they are handed and compile their
	/// argument in aggregatingContext, which is the context over the ungrouped base query.
	/// </summary>
	private class AggregatingExtensionContext : SqlGenerationContextBase {
		private readonly IDictionary<Symbol, CallFormCompiler> _operatorDefinitions;

		public AggregatingExtensionContext(SqlGenerationContextBase parentContext, SqlGenerationContextBase aggregatingContext) : base(parentContext) {
			_operatorDefinitions = new Dictionary<Symbol, CallFormCompiler> {
					{Symbols.Sum, (args, subContext, options1) => {return CompileSum(args, aggregatingContext, options1);}}, //[Sum]

					{Symbols.Max, (args, subContext, options1) => { return CompileMax(args, aggregatingContext, options1); } }, //[Max]

					{Symbols.Min, (args, subContext, options1) => { return CompileMin(args, aggregatingContext, options1); } }, //[Min]

					{Symbols.Count, CompileCount}, //[Count]
				}; /*_operatorDefinitions*/
		} /*constructor*/

		/// <summary>
		/// Reports not handled for any operator outside its four aggregates.
		/// </summary>
		protected override bool TryCompileCallForm(SqlGenerationContextBase argsContext, Symbol operatorName, SingleList form, Symbol[] options,
			out ISqlGenerationResult result
		) {
			result = null;
			if (!_operatorDefinitions.TryGetValue(operatorName, out var compiler))
				return false;
			// The operator symbol is stripped, and only the arguments are passed to the compiler.
			result = compiler(form.Rest, argsContext, options);
			return true;
		} /*TryCompileCallForm*/
	}

	/// <summary> Compiles a call form using the built-in operator table. </summary>

	protected override bool TryCompileCallForm(SqlGenerationContextBase argsContext, Symbol operatorName, SingleList form, Symbol[] options, out ISqlGenerationResult result) {
		// Passes the arguments, without the operator symbol, to the matching compiler, with
		// argsContext as the context their sub-forms compile in. Unknown operators report not
		// handled.
		if (_callFormCompilers.TryGetValue(operatorName, out var compiler)) {
			result = compiler(form.Rest, argsContext, options);
			return true;
		}
		result = null;
		return false;
	} /*TryCompileCallForm*/

	/// <summary>
	/// DataTables become table-value generators, and everything else goes to
	/// LiteralToTextGenerator.
	/// </summary>
	protected override bool TryCompileLiteral(SqlGenerationContextBase componentsContext, object form, out ISqlGenerationResult result) {
		if (form is DataTable tab) {
			var needDynamicData = tab.Columns.Count == 0;
			// A table with no columns is copied so the caller's table is not changed. It is given
			// a dummy int column whose expression yields 0, and that column is dropped again after
			// the table value is built.
			if (needDynamicData) {
				tab = tab.Copy();
				tab.Columns.Add(DUMMY_COLUMN_NAME, typeof(int), "0");
			}
			var tabType = CommonTableType.InferTypeForDataTable(tab);
			// With no rows, one all-DBNull row is emitted so the table value has a row to carry
			// its columns. A Restrict on the literal false then filters that row out.
			var needBogusRow = tab.Rows.Count == 0;
			IEnumerable<object[]> contentForSQL = needBogusRow
				? new[] { Enumerable.Repeat(DBNull.Value, tab.Columns.Count).ToArray() }
				: tab.Rows.Cast<DataRow>().Select(row => tabType.Heading.Keys.Select(colName => row[colName.Name]).ToArray());
			// Each cell is compiled through componentsContext.CompileForm, so it goes through
			// normal literal dispatch. The sequence is lazy.
			var rows = contentForSQL.Select(row => CompileLiterals(componentsContext, row).ToArray());
			QuerySqlTextGenerator tableVal = new TableValueGenerator(tabType, rows);
			if (needDynamicData)
				tableVal = AsExtensibleQuery(tableVal, componentsContext).Drop(new[] { Symbol.Intern(DUMMY_COLUMN_NAME) });
			if (needBogusRow) // filter out bogus row (see TableValueGenerator construction above)
				tableVal = AsExtensibleQuery(tableVal, componentsContext).Restrict((ScalarSqlTextGenerator)componentsContext.CompileForm(false));

			result = tableVal;
			return true;
		}
		result = LiteralToTextGenerator(form);
		return result != null;
	} /*TryCompileLiteral*/

	/// <summary>
	/// Yields lazily, so a value that cannot be represented throws only when the rows are
	/// enumerated. Each value must compile to a scalar.
	/// </summary>
	private static IEnumerable<ScalarSqlTextGenerator> CompileLiterals(SqlGenerationContextBase context, IEnumerable<object> literals) {
		foreach (var obj in literals) {
			var compiled = context.CompileForm(obj) as ScalarSqlTextGenerator;
			if (compiled == null)
				throw new ArgumentException("Cannot represent this literal as a scalar SQL fragment: " + obj);
			yield return compiled;
		}
	} /*CompileLiterals(2)*/
} /*SqlCompiler*/
