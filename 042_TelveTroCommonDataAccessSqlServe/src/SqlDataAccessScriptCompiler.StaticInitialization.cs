/*
 * Sets up the static state of the SQL script compiler once, before the type is first used. It
 * creates two integer scalar bindings for rows changed and the last identity value, a regex
 * matching CR or CRLF line breaks, a generated column symbol and a map from DbType to T-SQL type
 * names. It then builds the expression rewrite rules and stores them in _expressionRewritingRules.
 * Two rules come from textual patterns. The rest pair a typed matcher with a rewriter that gets
 * the matched input and its captures and returns either that input or a rebuilt expression.
 */
#pragma warning disable CA1812

namespace TelveTro.Common.DataAccess.SqlServer
{
	using System;
	using TelveTro.Common.Collections;
	using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
	using System.Collections.Generic;
	using System.Data;
	using TelveTro.Common.DataService;
	using System.Linq;
	using System.Text.RegularExpressions;

	internal sealed partial class SqlDataAccessScriptCompiler
	{
		#region cc
		static SqlDataAccessScriptCompiler()
		{
			// Both bindings take the same type and flags, and each T-SQL variable name is its
			// symbol name with an @ prefix.
			_rowsChangedBinding = new TSqlBinding.ScalarBinding(
				Symbol.CreateUninterned("_rows_changed"), "@_rows_changed",
				CommonScalarType.Integer, true, false);

			_lastIdentityValue = new TSqlBinding.ScalarBinding(
				Symbol.CreateUninterned("_last_identity_value"), "@_last_identity_value",
				CommonScalarType.Integer, true, false);

			// Matches "\r\n" or a lone "\r" but not a lone "\n", so "a\r\nb\rc" holds two matches.
			_lineBreakRegex = new Regex(@"\r\n?");

			_scalarColumn = Symbol.Generate("G");

			// Date, DateTime and Time all map to datetime, and SByte maps to smallint because SQL
			// Server tinyint is unsigned (0 to 255); DbType values left out here have no entry.
			_dbTypeToTSqlTypeName = new Dictionary<DbType, string>()
			{
				{ DbType.AnsiString, "varchar" },
				{ DbType.Binary,     "varbinary" },
				{ DbType.Byte,       "tinyint" },
				{ DbType.Boolean,    "bit" },
				{ DbType.Currency,   "money" },
				{ DbType.Date,       "datetime" },
				{ DbType.DateTime,   "datetime" },
				{ DbType.Time,       "datetime" },
				{ DbType.Decimal,    "decimal" },
				{ DbType.Double,     "float" },
				{ DbType.Guid,       "uniqueidentifier" },
				{ DbType.Int16,      "smallint" },
				{ DbType.Int32,      "int" },
				{ DbType.Int64,      "bigint" },
				{ DbType.SByte,      "smallint" },
				{ DbType.Single,     "real" },
				{ DbType.String,     "nvarchar" },
				{ DbType.Xml,        "xml" }
			};

			#region rules
			RewriteRuleCollection rules = new RewriteRuleCollection();

			// Collapses nested projections: keeping c2 of a projection onto c1 equals keeping c2
			// of q when c2 is a subset of c1, so (DropAllBut (DropAllBut q a b) a) becomes
			// (DropAllBut q a).
			rules.Add(MakeRewriteRuleFromPatterns(

				// Pattern
#region pattern
@"(DropAllBut
	(DropAllBut
		?q
		?c1*)
	?c2*
	(?if IsSubsetOf c2 c1))",
#endregion
				// Result
"(DropAllBut ?q ?c2*)"));

			// Splits a membership test against a restriction whose predicate is an Or. The result
			// has two In tests: one uses only the first subquery disjunct, the other the remaining
			// disjuncts. The rule only fires when both ?q2 and ?q3 satisfy IsQuery, and each pass
			// peels off one such disjunct.
			rules.Add(MakeRewriteRuleFromPatterns(

				// Pattern
#region pattern
@"(In
	?c1
	(DropAllBut
		(Restrict
			?q1
			(Or
				(In
					?c2
					(?and
						(?satisfies IsQuery context)
						?q2))
				(In
					?c3
					(?and
						(?satisfies IsQuery context)
						?q3))
				?p_rest*))
		?c4))",
#endregion
				// Result
#region result
@"(Or
	(In
		?c1
		(DropAllBut
			(Restrict
				?q1
				(In
					?c2
					?q2))
			?c4))
	(In
		?c1
		(DropAllBut
			(Restrict
				?q1
				(Or
					(In
						?c3
						?q3)
					?p_rest*))
			?c4)))"));
#endregion

			// (Join left right columns)
			rules.Add<Expression,
				Expression,
				IEnumerable<FieldReference>>(
					(left, right, columns) => DataMatcher.MatchAny(
						ExprPattern.Join(left, right, columns.Many())),
					(input, left, right, columns) =>
					{
						// Materializes the captured columns so they are enumerated only once.
						var actualColumns = columns as ICollection<FieldReference> ?? columns.ToArray();
						// Keeps the first column for each name, so the columns a, b, a give a, b;
						// the lengths 2 and 3 differ, and the join is rebuilt.
						var explicitColumns = actualColumns
							.GroupBy(c => c.Name)
							.Select(c => c.First())
							.ToArray();
						if (explicitColumns.Length == actualColumns.Count)
						{
							// No duplicate names, so the matched join is returned as it stands.
							return input;
						}
						else
						{
							return left.Join(right, explicitColumns);
						}
					});

			// (Restrict (Union arg1 arg2 ... argN) predicate) ==> (Union (Restrict arg1 predicate), (Restrict arg2 predicate), ... (Restrict argN predicate))
			rules.Add<IEnumerable<Expression>, Expression>(
				(unionArgs, predicate) => ExprPattern.Restrict(ExprPattern.Union(unionArgs.Many()), predicate),
				(input, unionArgs, predicate) =>
					Expression.Union(unionArgs.Select(x => x.Restrict(predicate))));

			// (Extend (Union arg1 ... argN) definitions) ==> (Union (Extend arg1 definitions) ... (Extend argN definitions))
			rules.Add<IEnumerable<Expression>, IEnumerable<Object>>(
				(unionArgs, definitions) => ExprPattern.Extend(ExprPattern.Union(unionArgs.Many()), definitions.Many()),
				(input, unionArgs, definitions) =>
					Expression.Union(unionArgs.Select(x => new Expression(SingleList.MakeAppend(
						Symbols.Extend,
						x.Data,
						definitions)))));

			// Pushes the projection into every Union branch; the next two rules do the same for
			// Drop and Rename.
			rules.Add<IEnumerable<Expression>, IEnumerable<FieldReference>>(
				(unionArgs, columns) => ExprPattern.DropAllBut(ExprPattern.Union(unionArgs.Many()), columns.Many()),
				(input, unionArgs, columns) => 
					Expression.Union(unionArgs.Select(x => x.DropAllBut(columns))));

			rules.Add<IEnumerable<Expression>, IEnumerable<FieldReference>>(
				(unionArgs, columns) => ExprPattern.Drop(ExprPattern.Union(unionArgs.Many()), columns.Many()),
				(input, unionArgs, columns) =>
					Expression.Union(unionArgs.Select(x => x.Drop(columns))));

			rules.Add<IEnumerable<Expression>, IEnumerable<FieldReference>>(
				(unionArgs, names) => ExprPattern.Rename(ExprPattern.Union(unionArgs.Many()), names.Many()),
				(input, unionArgs, names) =>
					Expression.Union(unionArgs.Select(x => x.Rename(names))));

			// (DropAllBut (Quota R (columns .. sortColumns))) => (DropAllBut (Quota (DropAllBut R columns sortColumns)))
			rules.Add<Expression,
						int,
						IEnumerable<SingleList>,
						IEnumerable<FieldReference>>(
				(relation, quota, sortElements, columns) => ExprPattern.DropAllBut(
					ExprPattern.Quota(relation, quota, sortElements.Many()),
					columns.Many()),
				(input, relation, quota, sortElements, columns) =>
				{
					OrderingListElement[] orderings = sortElements
						.Select(x => new OrderingListElement(x))
						.ToArray();

					// Only orderings whose expression is a plain symbol count as sort columns;
					// computed ordering expressions are skipped.
					List<FieldReference> sortColumns = orderings
						.Select(x => x.Expression.Data as Symbol)
						.Where(x => x != null)
						.Select(x => new FieldReference(x!))
						.ToList();

					var actualColumns = columns as ICollection<FieldReference> ?? columns.ToArray();

					// Sort columns the caller did not ask to keep; they must survive the inner
					// projection so Quota can still order by them.
					FieldReference[] actualSortColumns = sortColumns
						.Except(actualColumns)
						.ToArray();

					FieldReference[] explicitColumns = actualColumns.Concat(actualSortColumns).ToArray();

					// Empty only when no columns are kept and no ordering is a plain column, so
					// the input is left alone.
					if (!explicitColumns.Any())
					{
						return input;
					}
					else
					{
						// Keeping a and sorting by b gives (Drop (Quota (DropAllBut R a b)) b).
						Expression result = relation
							.DropAllBut(explicitColumns)
							.Quota(quota, orderings);
						if (actualSortColumns.Any())
						{
							result = result.Drop(actualSortColumns);
						}
						return result;
					}
				});

			// (Drop (Quota R) columns) => (Drop (Quota (Drop R non-sort columns)) sort columns)
			rules.Add<Expression,
						int,
						IEnumerable<SingleList>,
						IEnumerable<FieldReference>>(
				(relation, quota, sortElements, columns) => ExprPattern.Drop(
					ExprPattern.Quota(relation, quota, sortElements.Many()),
					columns.Many()),
				(input, relation, quota, sortElements, columns) =>
				{
					List<OrderingListElement> orderings = sortElements
						.Select(x => new OrderingListElement(x))
						.ToList();

					IEnumerable<FieldReference> sortColumns = orderings
						.Select(x => x.Expression.Data as Symbol)
						.Where(x => x != null)
						.Select(x => new FieldReference(x!));

					var actualColumns = columns as ICollection<FieldReference> ?? columns.ToArray();

					// Despite its name, this holds the dropped columns that are not sort columns,
					// which can be removed below Quota.
					List<FieldReference> actualSortColumns = actualColumns
						.Except(sortColumns)
						.ToList();

					// Every dropped column is a sort column, so nothing can move below Quota.
					if (!actualSortColumns.Any())
					{
						return input;
					}
					else
					{
						Expression result = relation
							.Drop(actualSortColumns)
							.Quota(quota, orderings);
						// Dropped columns that are sort columns are removed only after Quota.
						// Dropping a and b while sorting by b gives (Drop (Quota (Drop R a)) b).
						FieldReference[] explicitColumns = actualColumns
							.Except(actualSortColumns)
							.ToArray();
						if (explicitColumns.Any())
						{
							result = result.Drop(explicitColumns);
						}
						return result;
					}
				});
				
			// (Union  (Union .. (Union nested) .. ) ) ==> (Union ...... (Union nested) .. ... ... ... )
			rules.Add<IEnumerable<Expression>, IEnumerable<Expression>, IEnumerable<Expression>>(
				(leadingTerms, nestedTerms, trailingTerms) => ExprPattern.Union(leadingTerms.Many()
					.Then(ExprPattern.Union(nestedTerms.Many()))
					.Then(trailingTerms.Many())),
				(input, leadingTerms, nestedTerms, trailingTerms) =>
					Expression.Union(leadingTerms.Concat(nestedTerms).Concat(trailingTerms))
				);

			// (Quota R spec*) ==> order expressions shifted, unless every spec sorts by a plain column
			rules.Add<Expression,
						int,
						IEnumerable<SingleList>>(
							(relation, quota, sortSpecs) => ExprPattern.Quota(relation, quota, sortSpecs.Many()),
							(input, relation, quota, sortSpecs) =>
							{
								// Materializes the sort specs because they are enumerated both by
								// All and by Select.
								var specs = sortSpecs as ICollection<SingleList> ?? sortSpecs.ToArray();

								// Every second element is a symbol, nothing to shift
								if (specs.All(spec => spec.Second is Symbol))
								{
									return input;
								}

								IEnumerable<OrderingListElement> shiftedSpecs = specs.Select(spec => new OrderingListElement(spec));
								// The callback rebuilds the same operator kind, here Quota, from
								// whatever ShiftOrderExpressions passes back.
								return ShiftOrderExpressions(relation,
									quota,
									shiftedSpecs,
									(r, q, s) => r.Quota(q, s));
							});

			// (Limit R spec*) ==> order expressions shifted, unless every spec sorts by a plain column
			rules.Add<Expression,
						int,
						IEnumerable<SingleList>>(
							(relation, quota, sortSpecs) => ExprPattern.Limit(relation, quota, sortSpecs.Many()),
							(input, relation, quota, sortSpecs) =>
							{
								var specs = sortSpecs as ICollection<SingleList> ?? sortSpecs.ToArray();

								// Every second element is a symbol, nothing to shift
								if (specs.All(spec => spec.Second is Symbol))
								{
									return input;
								}

								IEnumerable<OrderingListElement> shiftedSpecs = specs.Select(spec => new OrderingListElement(spec));
								// Same as the Quota rule, but the callback rebuilds a Limit.
								return ShiftOrderExpressions(relation,
									quota,
									shiftedSpecs,
									(r, q, s) => r.Limit(q, s));
							});

			// Assigned only after every rule has been added, so the field never holds a partial
			// collection.
			_expressionRewritingRules = rules;
			#endregion
		}

		#endregion
	}
}
