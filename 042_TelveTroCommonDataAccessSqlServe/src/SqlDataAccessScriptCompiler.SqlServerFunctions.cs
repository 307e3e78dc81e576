/*
 * Turns expression calls into T-SQL text for operations specific to SQL Server, maps common scalar
 * types to T-SQL type names, and builds rewrite rules from text patterns. Each handler pops its
 * arguments in a fixed order, compiles them into scalar or query generators, rejects leftover
 * arguments, and wraps the argument text in a T-SQL fragment. The result carries the highest
 * correlation-name suffix used, the union of referenced bindings, and whether every input was
 * constant. The rewrite helpers parse a replacement template once and, on each match, substitute
 * "?name" variables and splice "?name*" segment lists into a fresh copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.Common.DataAccess.SqlServer
{
	// This class contains supporting methods used by SqlDataAccessProvider.  This class uses
	// SqlCompiler, which provides support for compiling SQL expressions into TSQL inline views, and
	// it adds logic to support higher-level operations such as CREATE TABLE.  It also adds call
	// handlers supporting functions that are specific to SQL Server's expression capabilities.

	internal sealed partial class SqlDataAccessScriptCompiler
	{
		#region SQL Function Handlers (Custom for SQL Server)

		// Compiles relational difference expression: ((e1) EXCEPT (e2))

		private static ISqlGenerationResult CompileExcept(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);

			// The minuend is compiled to a SELECT first so that its column names and last
			// correlation suffix are known. The suffix seeds a new allocation context, so names
			// allocated while reading the subtrahend continue after those the minuend already
			// used.
			SelectQuerySqlTextGenerator querySql =
				SqlCompiler.AsSelect(SqlCompiler.PopCompileQueryArg(Symbols.Except, "minuend", ref argExprs, context), context);
			SqlCorrelationNameAllocationContext correlationNameContext = 
				new SqlCorrelationNameAllocationContext(context, querySql.LastCorrelationNameSuffixUsed);
			// The subtrahend stays an uncompiled Expression because it is embedded inside the
			// EXISTS filter rather than compiled on its own.
			Expression subtrahendArg = new Expression(SqlCompiler.PopArg(Symbols.Except, "subtrahend", ref argExprs));
			SqlCompiler.RequireEmptyArgList(Symbols.Except, argExprs);
			
			FieldReference[] subtrahendNames = ExpressionTools.GetQueryColumnNames(subtrahendArg, correlationNameContext).ToArray();
			// Only subtrahend columns are checked: each must be a minuend column name. A minuend
			// (A, B) with a subtrahend (A) passes. A subtrahend (A, C) throws, and the message
			// lists both column sets.
			if (subtrahendNames.Select(fr => Symbol.Intern(fr.Name)).Except(querySql.ColumnNames).Any())
				throw new ArgumentException(
					InvariantCulture.Format(DoNotTranslate.ErrorFormat_InvalidExceptOperationSubtractQuery,
					querySql.ColumnNames.ToSeparatedList(", "),
					subtrahendNames.ToSeparatedList(", ")));

			// Builds NOT EXISTS over subtrahend rows whose renamed columns equal the minuend's
			// same-named columns. Prefixing turns subtrahend column A into subtrahend__A, so the
			// unprefixed A on the right side resolves to the minuend. For columns A, B the fold
			// yields And(And(null, subtrahend__A == A), subtrahend__B == B).
			Expression filter = !Expression.Exists(
				subtrahendArg
					.Prefix(String.Empty, "subtrahend__")
					.Restrict(
						subtrahendNames.Aggregate<FieldReference, Expression>(
							null,
							(expr, name) => 
								Expression.And(expr, new FieldReference("subtrahend__" + name.Name) == name)
							)));

			// The composite context lets the filter's unprefixed names resolve against the minuend
			// query as well as the outer context.
			CompositeGenerationContext combinedContext = new CompositeGenerationContext(context, querySql);
			// The filter becomes a restriction on the minuend, so the result keeps exactly the
			// minuend's columns.
			ISqlGenerationResult filteredMinuend = querySql.Restrict(SqlCompiler.CompileScalarForm(filter.Data, combinedContext));
			return filteredMinuend;
		}

		// Compiles date-part operation: DATEPART(part, expr)

		private static ScalarSqlTextGenerator CompileDatePart(Symbol op, String part, SingleList args, SqlGenerationContextBase context, IEnumerable<Symbol> options)
		{
			SqlCompiler.CheckOptions(options);

			ScalarSqlTextGenerator exprResult = SqlCompiler.PopCompileScalarArg(op, "expr", ref args, context);
			SqlCompiler.RequireEmptyArgList(op, args);

			// The part text is inserted verbatim, e.g. part "month" with expr "t.D" gives
			// "DATEPART(month, t.D)". It must therefore already be a valid DATEPART keyword.
			StringBuilder sb = new StringBuilder("DATEPART(");
			sb.Append(part);
			sb.Append(", ");
			sb.Append(exprResult.GetScalarText());
			sb.Append(")");

			// The result is typed Int32 and is nullable when the argument's type is unknown or
			// allows null.
			return new ScalarSqlTextGenerator(
				exprResult.LastCorrelationNameSuffixUsed,
				sb.ToString(),
				new CommonScalarType(typeof(Int32), null, null, exprResult.ScalarType == null || exprResult.ScalarType.AllowsNull),
				exprResult.ReferencedBindings,
				false,
				exprResult.IsConstantExpression);
		}

		// Compiles the operation that returns the date portion of a DateTime argument

		private static ScalarSqlTextGenerator CompileDateFromDateTime(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);

			ScalarSqlTextGenerator dateTimeResult = SqlCompiler.PopCompileScalarArg(Symbols.Date, "dateTime", ref argExprs, context);
			SqlCompiler.RequireEmptyArgList(Symbols.Date, argExprs);

			// Style 112 renders the value as eight yyyymmdd digits, which drops the time.
			// Converting back gives midnight of the same day, so a value at 15:30 on some day
			// becomes 00:00 on that day.
			return
				new ScalarSqlTextGenerator(
					dateTimeResult.LastCorrelationNameSuffixUsed,
					InvariantCulture.Format(
						"CONVERT(datetime, CONVERT(varchar(8), ({0}), 112), 112)",
						dateTimeResult.GetScalarText()),
					null, // use input type
					dateTimeResult.ReferencedBindings,
					false,
					dateTimeResult.IsConstantExpression);
		}

		// Compiles date-add operation: DATEADD(part, num, date)

		private static ISqlGenerationResult CompileDateAdd(Symbol op, String part, SingleList args, SqlGenerationContextBase context, IEnumerable<Symbol> options)
		{
			SqlCompiler.CheckOptions(options);

			// Arguments are popped as number and then date, matching the order of the DATEADD
			// parameters after the part.
			ScalarSqlTextGenerator numberResult = SqlCompiler.PopCompileScalarArg(op, "number", ref args, context);
			ScalarSqlTextGenerator dateResult = SqlCompiler.PopCompileScalarArg(op, "date", ref args, context);
			SqlCompiler.RequireEmptyArgList(op, args);
			
			StringBuilder sb = new StringBuilder("DATEADD(");
			sb.Append(part);
			sb.Append(", ");
			sb.Append(numberResult.GetScalarText());
			sb.Append(", ");
			sb.Append(dateResult.GetScalarText());
			sb.Append(")");

			// The result is nullable if either input's type is unknown or allows null.
			Boolean nullable =
				numberResult.ScalarType == null || numberResult.ScalarType.AllowsNull
					|| dateResult.ScalarType == null || dateResult.ScalarType.AllowsNull;

			return new ScalarSqlTextGenerator(
				SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { numberResult, dateResult }),
				sb.ToString(),
				new CommonScalarType(typeof(DateTime), null, null, nullable),
				SqlCompiler.UnionOfReferencedBindings(new[] { numberResult, dateResult }),
				false,
				numberResult.IsConstantExpression && dateResult.IsConstantExpression);
		}

		// Compiles the modulus operation

		private static ISqlGenerationResult CompileRemainder(SingleList args, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);

			Symbol op = Symbols.Remainder;
			ScalarSqlTextGenerator left = SqlCompiler.PopCompileScalarArg(op, "dividend", ref args, context);
			ScalarSqlTextGenerator right = SqlCompiler.PopCompileScalarArg(op, "divisor", ref args, context);
			SqlCompiler.RequireEmptyArgList(op, args);

			// The parentheses keep the modulus a single operand when it is embedded in a larger
			// expression, e.g. "(t.A % 3)". In T-SQL the sign of the result follows the dividend.
			return new ScalarSqlTextGenerator(
				SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { left, right }),
				"(" + left.GetScalarText() + " % " + right.GetScalarText() + ")",
				null,
				SqlCompiler.UnionOfReferencedBindings(new[] { left, right }),
				false,
				left.IsConstantExpression && right.IsConstantExpression);
		}

		// Compiles a string replacement operation to the function: REPLACE(base, from, to)

		private static ISqlGenerationResult CompileReplace(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);

			Symbol op = Symbols.Replace;
			// Arguments are popped in REPLACE parameter order: input, then search text, then
			// replacement text.
			ScalarSqlTextGenerator baseResult = SqlCompiler.PopCompileScalarArg(op, "input", ref argExprs, context);
			ScalarSqlTextGenerator fromResult = SqlCompiler.PopCompileScalarArg(op, "from", ref argExprs, context);
			ScalarSqlTextGenerator toResult = SqlCompiler.PopCompileScalarArg(op, "to", ref argExprs, context);
			SqlCompiler.RequireEmptyArgList(op, argExprs);

			return new ScalarSqlTextGenerator(
				SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { baseResult, fromResult, toResult }),
				InvariantCulture.Format(
					"REPLACE({0}, {1}, {2})",
					baseResult.GetScalarText(),
					fromResult.GetScalarText(),
					toResult.GetScalarText()),
				null,
				SqlCompiler.UnionOfReferencedBindings(new[] { baseResult, fromResult, toResult }),
				false,
				baseResult.IsConstantExpression && fromResult.IsConstantExpression && toResult.IsConstantExpression);
		}

		// Compiles coerce operation to form (expr):CAST(this AS cast)

		private static ISqlGenerationResult CompileCoerce(SingleList argExprs, TSqlScriptGenerationContext context, params Symbol[] options)
		{
			ScalarSqlTextGenerator left = SqlCompiler.PopCompileScalarArg(Symbols.Coerce, "this", ref argExprs, context);
			CommonScalarType castType = SqlCompiler.PopCastArg<CommonScalarType>(Symbols.Coerce, "type", ref argExprs);
			SqlCompiler.RequireEmptyArgList(Symbols.Coerce, argExprs);

			// A DateTime coerced to String uses CONVERT style 126, which gives ISO 8601 text such
			// as yyyy-mm-ddThh:mi:ss.mmm instead of CAST's default format. The source type comes
			// from context.InferScalarType, which needs the T-SQL script context.
			if (castType.ClrType == typeof (String) && context.InferScalarType(left).ClrType == typeof(DateTime))
			{
				return new ScalarSqlTextGenerator(
					left.LastCorrelationNameSuffixUsed,
						InvariantCulture.Format("CONVERT({0}, {1}, 126)", CommonDataTypeToSqlTypeNameString(castType), left.GetScalarText()),
						castType,
						left.ReferencedBindings,
						false,
						left.IsConstantExpression);
			}

			// All other coercions become CAST(expr AS type), using the same type-name mapping as
			// column definitions.
			return new ScalarSqlTextGenerator(
					left.LastCorrelationNameSuffixUsed,
					InvariantCulture.Format("CAST({0} AS {1})", left.GetScalarText(), CommonDataTypeToSqlTypeNameString(castType)),
					castType,
					left.ReferencedBindings,
					false,
					left.IsConstantExpression);
		}

		// Compiles CharacterCount operation to the number of characters in stringArg

		private static ISqlGenerationResult CompileCharacterCount(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);

			Symbol op = Symbols.CharacterCount;
			ScalarSqlTextGenerator stringArg = SqlCompiler.PopCompileScalarArg(op, "stringArg", ref argExprs, context);
			SqlCompiler.RequireEmptyArgList(op, argExprs);

			// DATALENGTH counts bytes. Appending N'' makes the value nvarchar at two bytes per
			// character, so halving gives the character count. Unlike LEN, trailing spaces are
			// counted: 'ab ' gives 6 / 2 = 3.
			return new ScalarSqlTextGenerator(
				SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { stringArg }),
				InvariantCulture.Format(
					"(DATALENGTH(({0})+N'')/2)",
					stringArg.GetScalarText()),
				stringArg.ScalarType,
				SqlCompiler.UnionOfReferencedBindings(new[] { stringArg }),
				false,
				stringArg.IsConstantExpression);
		}

		// Compiles StringIndexOf operation to 0-based character index of search within stringArg,
		// e.g. "0" = StringIndexOf("Alpha", "A")

		private static ISqlGenerationResult CompileStringIndexOf(SingleList argExprs, SqlGenerationContextBase context, params Symbol[] options)
		{
			SqlCompiler.CheckOptions(options);
			Symbol op = Symbols.StringIndexOf;
			ScalarSqlTextGenerator stringArg = SqlCompiler.PopCompileScalarArg(op, "stringArg", ref argExprs, context);
			ScalarSqlTextGenerator search = SqlCompiler.PopCompileScalarArg(op, "search", ref argExprs, context);

			// With two arguments, the result is CHARINDEX minus 1. CHARINDEX is 1-based and
			// returns 0 when nothing is found, so the result is 0-based and -1 means not found.
			// CHARINDEX('p', 'Alpha') = 3 gives 2.
			if (argExprs.IsEmpty())
			{
				// Enable SQL Server Index of operator

				return new ScalarSqlTextGenerator(
					SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { stringArg }),
					InvariantCulture.Format(
						"(CHARINDEX({1}, {0}) - 1)",
						stringArg.GetScalarText(),
						search.GetScalarText()),
					stringArg.ScalarType,
					SqlCompiler.UnionOfReferencedBindings(new[] { stringArg, search }),
					false,
					stringArg.IsConstantExpression && search.IsConstantExpression);
			}
			else
			{
				// Enable SQL Server IndexOf operator with start index

				ScalarSqlTextGenerator start = SqlCompiler.PopCompileScalarArg(op, "start", ref argExprs, context);
				// A third argument is the 0-based start, and +1 converts it to CHARINDEX's 1-based
				// start. Searching 'a' in 'Alpha' from 1 runs CHARINDEX('a', 'Alpha', 2) = 5 and
				// returns 4. A fourth argument is rejected.
				SqlCompiler.RequireEmptyArgList(op, argExprs);
				return new ScalarSqlTextGenerator(
					SqlCompiler.MaxCorrelationNameSuffixUsed(new[] { stringArg, start }),
					InvariantCulture.Format(
						"(CHARINDEX({1}, {0}, ({2}) + 1) - 1)",
						stringArg.GetScalarText(),
						search.GetScalarText(),
						start.GetScalarText()),
					stringArg.ScalarType,
					SqlCompiler.UnionOfReferencedBindings(new[] { stringArg, search, start }),
					false,
					stringArg.IsConstantExpression && search.IsConstantExpression && start.IsConstantExpression);
			}
		}

		#endregion

		/// <summary>
		/// Makes a column definition as fragment of TSQL.
		/// </summary>
		/// <param name="name">column name</param>
		/// <param name="commonType">definition of column type</param>
		/// <returns>TSQL string for column definition</returns>
		internal static String MakeSqlTableColumnDefinition(String name, CommonScalarType commonType)
		{
			// The definition is built in the order name, type, optional COLLATE clause, optional
			// NOT NULL. The collation text is appended verbatim. Nullable columns get no explicit
			// NULL keyword.
			String definition = SqlCompiler.ToQuotedSqlIdentifier(name) + " " + CommonDataTypeToSqlTypeNameString(commonType);
			if (commonType.Collation != null)
			{
				definition = definition + " COLLATE " + commonType.Collation;
			}
			if (!commonType.AllowsNull)
				definition += " NOT NULL";

			return definition;
		}

		/// <summary>
		/// Returns the matching TSQL type name for a common type.
		/// </summary>
		internal static String CommonDataTypeToSqlTypeNameString(CommonScalarType commonType)
		{
			// Maps the CLR type to a DbType and then to a base T-SQL name from the lookup table. A
			// DbType missing from the table raises ArgumentOutOfRangeException naming that DbType.
			DbType dbType = ClrTypeToDbType(commonType.ClrType);

			String result;
			if (!_dbTypeToTSqlTypeName.TryGetValue(dbType, out result))
				throw new ArgumentOutOfRangeException("commonType", InvariantCulture.Format(DoNotTranslate.ErrorFormat_DatabaseTypeNotSupported, dbType));
			//We cannot rely on the type defaults!
			//If a precision is not set, then SQL Server will use its own default, which may be different!
			switch (dbType)
			{
				case DbType.AnsiString:
					// varchar allows explicit lengths from 1 to 8000. A precision of 0 becomes
					// length 1, and null, negative or larger values become varchar(max).
					if (commonType.Precision > 0 && commonType.Precision <= 8000)
						result = result + "(" + commonType.Precision + ")";
					else if (commonType.Precision == 0)
						result = result + "(1)";
					else
						result = result + "(max)";
					break;
				case DbType.Binary:
					// A binary precision above 8000 becomes (max). A null precision appends
					// nothing and leaves the length to the server. Any other value is appended as
					// given.
					if (commonType.Precision > 8000) //larger than max nvarchar
						result = result + "(max)";
					else if (commonType.Precision != null)
					{
						result = result + "(" + commonType.Precision + ")";
					}
					break;
				case DbType.Decimal:
					//decimal requires specification of precision (p) and scale (s)
					//https://technet.microsoft.com/en-us/library/ms187746.aspx
					if (commonType.Precision != null)
					{
						// Precision 18 with scale 2 gives "(18, 2)". A null or negative scale
						// gives precision only, e.g. "(18)". With a null precision, nothing is
						// appended.
						if (commonType.Scale != null && commonType.Scale.Value >= 0)
						{
							result += "(" + commonType.Precision + ", " + commonType.Scale.Value + ")";
						}
						else
						{
							result += "(" + commonType.Precision + ")";
						}
					}
					break;
				case DbType.String:
					// Unicode lengths 1 to 4000 are explicit and 0 becomes (1). Null, negative or
					// larger values become (max), e.g. 5000 gives (max). DbTypes with no case here
					// keep just the base name.
					if (commonType.Precision != null && commonType.Precision > 0 && commonType.Precision <= 4000) //Larger than 4000 results in MAX
						result = result + "(" + commonType.Precision + ")";
					else if (commonType.Precision == 0)
					{
						result = result + "(1)";
					}
					else
					{
						result = result + "(max)";
					}
					break;
				// DONT add default on these to ensure we know when new types have been added!
			}

			return result;
		}

		#region Rewrite Rule (Formula) Utilities

		// Returns non-null value if specified element is a segment variable pattern, e.g. the "?items*" in the rule: GreaterThanAll(?x, ?items*) => And(?x > ?items*)

		private static String GetSegmentVariableName(Object element)
		{
			Symbol symbol = element as Symbol;

			// "?items*" gives "items" and "?*" gives an empty name. "?" or "?items" have no
			// trailing star and give null.
			if ((symbol == null) || (symbol.Name.Length == 0) || (symbol.Name[0] != '?') || symbol.Name.EndsWith("*") == false)
				return null;

			return symbol.Name.Substring(1, symbol.Name.Length - 2);
		}

		// Returns non-null value if specified element is a variable pattern, e.g. the "?expr" in the rule: NotLessThan(?expr) => Not(X >= Y)

		private static String GetVariableName(Object element)
		{
			Symbol symbol = element as Symbol;

			// "?expr" gives "expr". This also accepts "?items*" as "items*", which is why
			// ReplaceReferences checks the segment form first.
			if ((symbol == null) || (symbol.Name.Length == 0) || (symbol.Name[0] != '?'))
				return null;

			return symbol.Name.Substring(1);
		}

		// Uses match results to replace element

		private static Object ReplaceReferences(Object element, MatchResults matchResults)
		{
			// Lists are rebuilt element by element. Segment variables are spliced in as their
			// bound list's elements, and every other element is replaced recursively.
			SingleList list = element as SingleList;

			if (list != null)
			{
				SingleList newElements = SingleList.EmptyList;

				foreach (Object e in list)
				{
					String segmentVariableName = GetSegmentVariableName(e);

					if (segmentVariableName != null)
					{
						Object segmentValue;

						// A segment variable not bound by the match raises
						// InvalidOperationException.
						if (!matchResults.TryGet(segmentVariableName, out segmentValue))
							throw new InvalidOperationException(Translate.DeveloperInfo("Reference to unbound pattern variable in replacement pattern: ") + segmentVariableName);

						SingleList segmentList = segmentValue as SingleList;

						// A segment variable's bound value must itself be a list, or
						// InvalidOperationException is raised.
						if (segmentList == null)
							throw new InvalidOperationException(Translate.DeveloperInfo("Bound value of pattern variable is not a list: " + segmentVariableName));

						foreach (Object segmentElement in segmentList)
						{
							// Each element is pushed to the front, so newElements ends up reversed
							// until the reversal below.
							SingleList.Push(segmentElement, ref newElements);
						}
					}
					else
					{
						SingleList.Push(ReplaceReferences(e, matchResults), ref newElements);
					}
				}

				// Reversing restores source order. For (And ?x ?items*) with x = a and items = (b
				// c), the result is (And a b c).
				return newElements.ReverseDestructively();
			}

			// For a non-list element, a plain variable is replaced by its bound value, which is
			// kept as one element even if it is a list. Other atoms, such as operator symbols, are
			// returned unchanged.
			String variableName = GetVariableName(element);

			if (variableName != null)
			{
				Object variableValue;

				if (!matchResults.TryGet(variableName, out variableValue))
					throw new InvalidOperationException(Translate.DeveloperInfo("Reference to unbound pattern variable in replacement pattern: ") + variableName);

				return variableValue;
			}

			return element;
		}

		// Creates a rewrite rule from two pattern strings

		private static RewriteRule MakeRewriteRuleFromPatterns(String matchPattern, String replacementPattern)
		{
			// The replacement template is parsed once and shared by every match. ReplaceReferences
			// builds new lists each time rather than editing this template.
			Object replacement = new SingleListReader().ReadFromString(replacementPattern, true);
			ExpressionFormMatcher pattern = new ExpressionFormMatcher(matchPattern);

			// The third delegate supplies the rule's text form, "pattern => replacement".
			RewriteRule rule = new RewriteRule(
				pattern,
				(matchResults, input) => new Expression(ReplaceReferences(replacement, matchResults)),
				() => pattern + " => " + replacement);

			return rule;
		}

		#endregion
	}
}
