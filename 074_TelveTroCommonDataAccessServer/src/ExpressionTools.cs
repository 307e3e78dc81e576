namespace TelveTro.Common.DataAccess.Server {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;
	using Collections;
	using TelveTro.Common.DataService;
	using ExpressionPatterns;

	//---------------------------------------------------------------------------
	/// <summary>
	/// Various tools for discovering if an arbitrary expression is a query.
	/// </summary>
	public static class ExpressionTools
    {
		//-----------------------------------------------------------------------
		private static readonly ObjectPattern _ = DataMatcher.Anything;
		/// <summary>
		/// Matches any number of remaining elements, zero included.
		/// </summary>
		private static readonly SegmentPattern __ = _.Many();
		/// <summary>
		/// This points back to _emptyQueryPattern through IsEmptyQueryForm, which makes the
		/// matching recursive. The method looks up the field only when a match runs, so it does not
		/// matter that the field is declared after this one.
		/// </summary>
		private static readonly ObjectPattern _emptyQuery = _.Satisfies(
			IsEmptyQueryForm, "IsEmptyQueryForm");
		/// <summary>
		/// A form is empty when it matches one of these shapes. Operators that cannot add rows are
		/// empty when their source is empty. An inner Join is empty when either side is empty, a
		/// LeftJoin only when its left side is empty, a RightJoin only when its right side is
		/// empty, and a FullOuterJoin only when both sides are empty. A Union is empty only when
		/// every branch is empty.
		/// </summary>
		private static readonly ObjectPattern _emptyQueryPattern =
			DataMatcher.MatchAny(
				Expression.FalseTable,
				_.Satisfies(x => x is DataTable dataTable && dataTable.Rows.Count == 0, "IsEmptyDataTable"),
				ExprPattern.Restrict(_, false),
				ExprPattern.Restrict(_emptyQuery, _),
				ExprPattern.Join(_, _emptyQuery, __),
				ExprPattern.Join(_emptyQuery, _, __),
				ExprPattern.LeftJoin(_emptyQuery, _, __),
				ExprPattern.RightJoin(_, _emptyQuery, __),
				ExprPattern.Union(_emptyQuery.Many()),
				ExprPattern.Drop(_emptyQuery, __),
				ExprPattern.DropAllBut(_emptyQuery, __),
				ExprPattern.FullOuterJoin(_emptyQuery, _emptyQuery, __),
				ExprPattern.Rename(_emptyQuery, __),
				ExprPattern.Redefine(_emptyQuery, _, _),
				ExprPattern.Prefix(_emptyQuery, _, _),
				ExprPattern.Quota(_emptyQuery, _, __),
				ExprPattern.Limit(_emptyQuery, _, __),
				ExprPattern.Extend(_emptyQuery, __),
				ExprPattern.SummarizeBy(_emptyQuery, __, __),
				ExprPattern.Constant(_emptyQuery),
				ExprPattern.Varying(_emptyQuery));
		//-----------------------------------------------------------------------
		private static bool IsEmptyQueryForm(object queryForm) =>
			_emptyQueryPattern.Match(queryForm).Succeeded;
		//-----------------------------------------------------------------------
		/// <summary>
		/// Determine if the expression is an empty query -- a query that never returns rows.
		/// This is useful when computing predicates, since both $TABLE/0() and $TABLE/restrict(false)
		/// are predicates that never return rows, which is sometimes useful information.
		/// </summary>
		/// <param name="query">The query to examine.</param>
		/// <returns>True if the expression is an empty query, otherwise false.</returns>
		public static bool IsEmptyQuery(Expression query) => IsEmptyQueryForm(query.Data);
		//-----------------------------------------------------------------------
		private static readonly RewriteRuleCollection<object, IExpressionContext, bool> _isQueryRewriter =
			new RewriteRuleCollection<object, IExpressionContext, bool>() {
				{
					() => DataMatcher.MatchAny(
						_.Is<TableReference>(),
						_.Is<QueryReference>(),
						DataMatcher.Enumerable(
							_.Is<Symbol>().Satisfies(x => Symbols.QueryProducingOperators.Contains((Symbol)x),
								"IsQueryProducingCallForm"),
							__)),
					(input, context) => true
				},
			};

		static ExpressionTools()
		{
			// These rules are added in the static constructor, which runs after the field
			// initializer, so they are tried after the table, query-reference and operator-call
			// rule declared above. The Constant and Varying rule recurses through IsQueryForm,
			// which can only refer to the collection once it has been initialised.
			_isQueryRewriter.Add<object>(
				q => DataMatcher.MatchAny(
					ExprPattern.Constant(q),
					ExprPattern.Varying(q)),
				(input, q, context) => IsQueryForm(q, context));
			// Any DataTable counts as a query, whether or not it has rows.
			_isQueryRewriter.Add<DataTable>(table => table,
				(input, table, context) => true);
			// A bare symbol is a query only when the context binds it to a table type. A null
			// context makes this rule return false instead of throwing.
			_isQueryRewriter.Add<Symbol>(sym => sym,
				(input, sym, context) => context?.GetValueBindingType(sym) is CommonTableType);
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Determine if the given form is a query expression in
		/// the given context.
		/// </summary>
		/// <param name="form">The form to analyze.</param>
		/// <param name="context">The context that provides value
		/// binding type information for identifiers, as well as
		/// named tables.</param>
		/// <returns>True if the form is a query, otherwise false.</returns>
		public static bool IsQueryForm(object form, IExpressionContext context)
		{
			// Each rule returns false when it does not match, so a form counts as a query when any
			// rule yields true.
			return _isQueryRewriter.Any(rewriteRule => rewriteRule.Apply(form, context, false));
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Determine if the given expression is a query expression in
		/// the given context.
		/// </summary>
		/// <param name="expr">The expression to analyze.</param>
		/// <param name="context">The context that provides value
		/// binding type information for identifiers, as well as
		/// named tables.</param>
		/// <returns>True if the expression is a query, otherwise false.</returns>
		public static bool IsQuery(Expression expr, IExpressionContext context)
		{
			return IsQueryForm(expr.Data, context);
		}
		//-----------------------------------------------------------------------
		private static readonly RewriteRuleCollection<object, IExpressionContext, IEnumerable<Symbol>>
			_rewriteQueryToColumns =
				new RewriteRuleCollection<object, IExpressionContext, IEnumerable<Symbol>>() {
					{
						(Variable<TableReference> tableRef) => tableRef,
						(input, tableRef, context) =>
							from x in context.GetTableDescriptor(tableRef).Columns
								select Symbol.Intern(x.Name)
					},
					{
						(Variable<QueryReference> queryRef) => queryRef,
						(input, queryRef, context) =>
						{
							// Column names cannot be derived from the SQL text, so a
							// QueryReference has to carry them explicitly.
							if (queryRef.ColumnNames == null)
								throw new NullReferenceException(
									"Encountered QueryRef without defined columns: " + queryRef.Sql);
							return from x in queryRef.ColumnNames select x;
						}
					},
					{
						(Variable<DataTable> dataTable) => dataTable,
						(input, dataTable, context) =>
							from x in dataTable.Columns.Cast<DataColumn>() select Symbol.Intern(x.ColumnName)
					},
					{
						(Variable<Symbol> symbol) => symbol,
						(input, symbol, context) => context.GetValueBindingType(symbol) is CommonTableType tableType
							? from x in tableType.Heading select x.Key
							: throw new ArgumentException("This symbol does not name a table value: " + symbol)
					},
					{
						(Variable<object> q, Variable<IEnumerable<Symbol>> cl) =>
							ExprPattern.Drop(q, cl.Many()),
						(input, q, cl, context) => RewriteToColumnNames(q, context).Except(cl)
					},
					{
						(Variable<IEnumerable<Symbol>> cl) =>
							ExprPattern.DropAllBut(_, cl.Many()),
						(input, cl, context) => cl
					},
					{
						(Variable<object> q, Variable<IEnumerable<object>> defs) =>
							ExprPattern.Extend(q, defs.Many()),
						(input, q, defs, context) =>
							(from x in defs select (Symbol)((SingleList)x).First).Concat(RewriteToColumnNames(q, context))
					},
					{
						(Variable<object> q1, Variable<object> q2) =>
							DataMatcher.MatchAny(
								ExprPattern.FullOuterJoin(q1, q2, __),
								ExprPattern.Join(q1, q2, __),
								ExprPattern.LeftJoin(q1, q2, __),
								ExprPattern.RightJoin(q1, q2, __)),
						(input, q1, q2, context) =>
							RewriteToColumnNames(q1, context).Concat(RewriteToColumnNames(q2, context))
					},
					{
						(Variable<object> q) =>
							DataMatcher.MatchAny(
								ExprPattern.Limit(q, _, __),
								ExprPattern.Quota(q, _, __),
								ExprPattern.Restrict(q, _),
								ExprPattern.Redefine(q, _, _),
								ExprPattern.Union(q.Then(__)),
								ExprPattern.Except(q, _),
								DataMatcher.Enumerable(
									DataMatcher.Constant(Symbols.Sort),
									q, __)),
						(input, q, context) => RewriteToColumnNames(q, context)
					},
					{
						(Variable<object> q) =>
							DataMatcher.MatchAny(
								ExprPattern.Constant(q),
								ExprPattern.Varying(q)),
						(input, q, context) => IsQueryForm(q, context) ? RewriteToColumnNames(q, context) : null
					},
					{
						(Variable<object> q, Variable<string> oldPrefix, Variable<string> newPrefix) =>
							ExprPattern.Prefix(q, oldPrefix, newPrefix),
						(input, q, oldPrefix, newPrefix, context) =>
							from c in RewriteToColumnNames(q, context)
								select c.Name.StartsWith(oldPrefix, StringComparison.Ordinal)
									? Symbol.Intern(newPrefix + c.Name.Substring(oldPrefix.Length)) : c
					},
					{
						(Variable<object> q, Variable<IEnumerable<SingleList>> pl) =>
							ExprPattern.Rename(q, pl.Many()),
						(input, q, pl, context) =>
						{
							// Renames are applied in pair order. Each renamed column is moved to
							// the end of the list, for example columns (a b c) renamed with (a x)
							// give (b c x).
							var cl = RewriteToColumnNames(q, context);
							foreach (SingleList pair in pl)
							{
								var oldName = (Symbol)pair.First;
								var newName = (Symbol)pair.Second;
								// The pair values are captured into locals on each pass because
								// the lazy Where runs later. Referring to pair directly would
								// still be correct, but the locals keep each filter tied to its
								// own pair.
								cl = cl.Where(x => x != oldName).Concat(new[] { newName });
							}
							return cl;
						}
					},
					{
						(Variable<IEnumerable<Symbol>> cl, Variable<IEnumerable<SingleList>> dl) =>
							ExprPattern.SummarizeBy(_, cl.Many(), dl.Many()),
						(input, cl, dl, context) => cl.Concat((from x in dl select (Symbol)x.First))
					},
				};
        //-----------------------------------------------------------------------
        // Returns an enumerable sequence of symbols naming the columns of a 
        // static expression at query-preparation time (not run-time, so not necessarily representative
        // of the actual expression result).
        private static IEnumerable<Symbol> RewriteToColumnNames(object queryForm,
             IExpressionContext context)
		{
			// The first rule that returns a non-null sequence wins, so rule order matters. The
			// Constant and Varying rule returns null for non-queries, which lets the search
			// continue and eventually reach the exception below.
			foreach (var rewriteRule in _rewriteQueryToColumns)
            {
	            var names = rewriteRule.Apply(queryForm, context, null);
	            if (names != null)
		            return names;
			}

            // Reached when no rule produced a column list, for example a Symbol that is not bound
            // to a table type, or a form of unknown shape.
            throw new InvalidOperationException("Input is not a query expression.");
        }
        //-----------------------------------------------------------------------
        /// <summary>
        /// Get an enumeration representing the columns in a query expression, or throw an exception if
        /// the expression is not a query. Columns are represented as Symbols. This method does not evaluate
        /// the underlying query, and therefore does not return column names that depend on the execution results of the
        /// query (such as renames with regular expression substitutions).
        /// </summary>
        /// <param name="queryForm">The query in external form.</param>
        /// <param name="context">The context in which to evaluate the query expression's columns.</param>
        /// <returns>An enumeration representing the columns that would appear in the result of a computed query.</returns>
        private static IEnumerable<Symbol> GetQueryFormColumnNames(object queryForm, IExpressionContext context)
        {
            // Distinct is needed because joins concatenate both sides, so a shared join column
            // appears twice in the raw list.
            return RewriteToColumnNames(queryForm, context).Distinct();
        }
        //-----------------------------------------------------------------------
        /// <summary>
        /// Get an enumeration representing the columns in a query expression, or throw an exception if
        /// the expression is not a query. Columns are represented as FieldReferences. This method does not evaluate
        /// the underlying query, and therefore does not return column names that depend on the execution results of the
        /// query (such as renames with regular expression substitutions).
        /// </summary>
        /// <param name="query">The query expression.</param>
        /// <param name="context">The context in which to evaluate the query expression's columns.</param>
        /// <returns>An enumeration representing the columns that would appear in the result of a computed query.</returns>
        public static IEnumerable<FieldReference> GetQueryColumnNames(Expression query,
            IExpressionContext context)
        {
            return from x in GetQueryFormColumnNames(query.Data, context)
                select new FieldReference(x);
        }
        //-----------------------------------------------------------------------
        private static IEnumerable<Symbol> RewriteFormToFreeReferences(object exprForm,
             IExpressionContext context)
		{
			// Rules are tried in order, and the catch-all rule at the end returns an empty
			// sequence. Because of that, this exception is only reached if that last rule is
			// removed.
			foreach (var rewriteRule in _rewriteExprToFreeReferences)
			{
				var names = rewriteRule.Apply(exprForm, context, null);
				if (names != null)
					return names;
			}

			throw new InvalidOperationException("Input is not a valid expression.");
        }
        //-----------------------------------------------------------------------
        /// <summary>
        /// Rewrite a query expression by passing each of its sub-queries, after their own sub-queries have been
        /// rewritten, to the given rewriter. Returns the original query if nothing was changed.
        /// </summary>
        /// <param name="query">The query expression.</param>
        /// <param name="context">The context in which to evaluate the query expression's columns.</param>
        /// <param name="rewriter">A rewriter function that accepts an expression that must be a query, and returns a rewritten
        /// version of it.</param>
        public static Expression RewriteCorrelatedSubQueries(Expression query, IExpressionContext context,
            Func<Expression, IExpressionContext, Expression> rewriter)
        {
            // The rewriter context wraps the caller's context. It hides names that are column
            // names of the enclosing query, so correlated references are not resolved as outer
            // bindings.
            var result = QueryRewriterContext.RewriteQuery(query, new QueryRewriterContext(context, rewriter));
            // Returning the same instance when the data is unchanged lets callers detect a no-op
            // with a reference comparison.
            return !ReferenceEquals(result.Data, query.Data) ? result : query;
        }
        //-----------------------------------------------------------------------
        private static readonly
            RewriteRuleCollection<object, IExpressionContext, IEnumerable<Symbol>> _rewriteExprToFreeReferences =
            new RewriteRuleCollection<object, IExpressionContext, IEnumerable<Symbol>>() {
                {
                    (Variable<Symbol> symbol) => symbol,
                    (input, symbol, context) => new[] { symbol }
                },
                {
                    (Variable<object> q, Variable<IEnumerable<SingleList>> defs) =>
                        ExprPattern.Extend(q, defs.Many()),
                    (input, q, defs, context) =>
                        defs.SelectMany(def => RewriteFormToFreeReferences(def.Second, context))
                        .Except(RewriteToColumnNames(q, context))
                },
                {
                    (Variable<object> q1, Variable<object> q2) =>
                        DataMatcher.MatchAny(
                            ExprPattern.FullOuterJoin(q1, q2, __),
                            ExprPattern.Join(q1, q2, __),
                            ExprPattern.LeftJoin(q1, q2, __),
                            ExprPattern.RightJoin(q1, q2, __)),
                    (input, q1, q2, context) =>
                        RewriteFormToFreeReferences(q1, context).Concat(RewriteFormToFreeReferences(q2, context))
                },
                {
                    // e.g.: (<query> / <quota> <sort-n>*) and (<query> \ <quota> <sort-n>*)
                    (Variable<object> q, Variable<IEnumerable<SingleList>> args) =>
                        DataMatcher.MatchAny(
                            ExprPattern.Limit(q, _, args.Many()),
                            ExprPattern.Quota(q, _, args.Many())),
                    (input, q, args, context) =>
                        Enumerable.SelectMany(args, arg => RewriteFormToFreeReferences(arg, context))
                        .Except(RewriteToColumnNames(q, context))
                },
                {
                    (Variable<object> q, Variable<object> s) =>
                        DataMatcher.MatchAny(
                            ExprPattern.Restrict(q, s),
                            ExprPattern.Redefine(q, _, s)),
                    (input, q, s, context) =>
                        RewriteFormToFreeReferences(s, context)
                            .Except(RewriteToColumnNames(q, context))
                },
                {
                    (Variable<object> q, Variable<IEnumerable<SingleList>> dl) =>
                        ExprPattern.SummarizeBy(q, __, dl.Many()),
                    (input, q, dl, context) =>
                        dl.SelectMany(def => RewriteFormToFreeReferences(def, context))
                        .Except(RewriteToColumnNames(q, context))
                },
                {
                    (Variable<object> q) =>
                        DataMatcher.MatchAny(
                            ExprPattern.Drop(q, __),
                            ExprPattern.DropAllBut(q, __),
                            ExprPattern.Prefix(q, _, _),
                            ExprPattern.Rename(q, __),
                            ExprPattern.Scalar(q),
                            DataMatcher.Enumerable(DataMatcher.Constant(Symbols.Sort).Then(__))),
                    (input, q, context) =>
                        RewriteFormToFreeReferences(q, context)
                },
                {
                    (Variable<IEnumerable<SingleList>> defs, Variable<IEnumerable<object>> bodyForms) =>
                        ExprPattern.Let(defs.Many(), bodyForms.Many()),
                    (input, defs, bodyForms, context) =>
                        defs.SelectMany(def => RewriteFormToFreeReferences(def.Second, context))
                        .Concat(
                            bodyForms.SelectMany(form => RewriteFormToFreeReferences(form, context))
                            .Except(defs.Select(def => (Symbol)def.First))
                        )
                },
                {
                    (Variable<Symbol> op) =>
                        DataMatcher.Enumerable(
                            DataMatcher.MatchAny(
                                DataMatcher.Constant(Symbols.Comment),
                                DataMatcher.Constant(Symbols.ExecuteLiterally)
                            ).Then(__)),
                    (input, op, context) => Enumerable.Empty<Symbol>()
                },
                {
                    (Variable<Symbol> op, Variable<IEnumerable<object>> args) =>
                        DataMatcher.Enumerable(op.Then(args.Many())),
                    (input, op, args, context) =>
                    {
                        // Special operators need their own binding rules. Falling through to the
                        // generic rule would treat every argument as a free reference, so the code
                        // fails loudly instead.
                        if (Symbols.SpecialOperatorNames.Contains(op))
                            throw new InvalidOperationException(StringFormatter.Format(
                                "Internal error: Free reference rewriter lacks special handling for operator {0}.",
                                op.Name));
                        // Generic call forms: the free references are the union of each argument's
                        // free references. Duplicates are kept.
                        return args.SelectMany(arg => RewriteFormToFreeReferences(arg, context));
                    }
                },
                {
                    () => _,
                    (input, context) => Enumerable.Empty<Symbol>()
                },
            };
		//-----------------------------------------------------------------------
		private static readonly RewriteRuleCollection<object, object, object> _simplifyBooleanPredicate =
			new RewriteRuleCollection<object, object, object>() {
				{ "(Or ?s1* (Or ?s2*) ?s3*)",
					(object input, SingleList s1, SingleList s2, SingleList s3, object context) => SingleList.MakeAppend(
						Symbols.Or, SingleList.Append(s1, s2, s3))
				},
				{ "(And ?s1* (And ?s2*) ?s3*)",
					(object input, SingleList s1, SingleList s2, SingleList s3, object context) => SingleList.MakeAppend(
						Symbols.And, SingleList.Append(s1, s2, s3))
				},
				{ "(Or ?p)",
					(object input, object p, object context) => p },
				{ "(And ?p)",
					(object input, object p, object context) => p },
				{ "(Or)",
					(input, context) => false },
				{ "(And)",
					(input, context) => true },
				{ "(Or ?* #t ?*)",
					(input, context) => true },
				{ "(And ?* #f ?*)",
					(input, context) => false },
				{ "(Or ?s1* #f ?s2*)",
					(object input, SingleList s1, SingleList s2, object context) => SingleList.MakeAppend(
						Symbols.Or, SingleList.Append(s1, s2))
				},
				{ "(And ?s1* #t ?s2*)",
					(object input, SingleList s1, SingleList s2, object context) => SingleList.MakeAppend(
						Symbols.And, SingleList.Append(s1, s2))
				},
				{ "(Or ?s1* ?p ?s2* (? = p) ?s3*)",
					(object input, SingleList s1, SingleList s2, SingleList s3, object p, object context) => SingleList.MakeAppend(
						Symbols.Or, SingleList.Append(s1, SingleList.MakeAppend(p, SingleList.Append(s2, s3))))
				},
				{ "(And ?s1* ?p ?s2* (? = p) ?s3*)",
					(object input, SingleList s1, SingleList s2, SingleList s3, object p, object context) => SingleList.MakeAppend(
						Symbols.And, SingleList.Append(s1, SingleList.MakeAppend(p, SingleList.Append(s2, s3))))
				},
				{ "(Not #t)",
					(input, context) => false
				},
				{ "(Not #f)",
					(input, context) => true
				},
				{ "(Not (Not ?p))",
					(object input, object p, object context) => p
				},
				{ "(Not (Or ?p*))",
					(object input, SingleList p, object context) => SingleList.MakeAppend(
						Symbols.And, p.Select(arg => SingleList.Make(Symbols.Not, arg)))
				},
				{ "(Not (And ?p*))",
					(object input, SingleList p, object context) => SingleList.MakeAppend(
						Symbols.Or, p.Select(arg => SingleList.Make(Symbols.Not, arg)))
				},
				{ "(Not (=  ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.NotEqual, a, b)
				},
				{ "(Not (!= ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.Equal,    a, b)
				},
				{ "(Not (<  ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.GreaterThanEqual, a, b)
				},
				{ "(Not (>  ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.LessThanEqual,    a, b)
				},
				{ "(Not (<= ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.GreaterThan,      a, b)
				},
				{ "(Not (>= ?a ?b))",
					(object input, object a, object b, object context) => SingleList.Make(Symbols.LessThan,         a, b)
				},
				{ "(Or ?s1* (And ?s2+) ?s3*)",
					(object input, SingleList s1, SingleList s2, SingleList s3, object context) =>
					{
						// Distributes Or over And, for example (Or a (And b c) d) becomes (And (Or
						// b a d) (Or c a d)). The remaining terms are copied into every new
						// disjunct, so nested cases can grow the form multiplicatively.
						var otherTerms = SingleList.Append(s1, s3);
						return SingleList.MakeAppend(
							Symbols.And, s2.Select(andTerm =>
								SingleList.MakeAppend(Symbols.Or, andTerm, otherTerms)));
					}
				},
				{ "(And ?*)",
					(input, context) => SimplifyCallFormArguments(input as SingleList)
				},
				{ "(Or  ?*)",
					(input, context) => SimplifyCallFormArguments(input as SingleList)
				},
				{ "(Not ?_)",
					(input, context) => SimplifyCallFormArguments(input as SingleList)
				},
			};
		//-----------------------------------------------------------------------
		private class QueryRewriterContext : IExpressionContext
		{
			private readonly IExpressionContext _parent;
			private readonly IEnumerable<Symbol> _columnNames;
			private readonly Func<Expression, IExpressionContext, Expression> QueryRewriter;
			
            /// <summary>
            /// A nested scope. The inner columns shadow outer bindings, and the query rewriter is
            /// inherited so that nested sub-queries use the same callback.
            /// </summary>
            private QueryRewriterContext(QueryRewriterContext parent, IEnumerable<FieldReference> newColumns)
			{
				if (parent == null)
					throw new ArgumentNullException(nameof(parent));
				_parent = parent;
				// Materialised so that repeated lookups in GetValueBindingType do not re-enumerate
				// the column query.
				_columnNames = (from x in newColumns select (Symbol)x.Data).ToArray();
				QueryRewriter = parent.QueryRewriter;
			}

			public QueryRewriterContext(IExpressionContext expressionContext,
				Func<Expression, IExpressionContext, Expression> queryFormRewriter)
			{
				// The root context has no shadowed columns. _columnNames stays null, so every
				// lookup is forwarded to the parent.
				_parent = expressionContext;
				QueryRewriter = queryFormRewriter;
			}

			public ICommonType GetValueBindingType(Symbol name) =>
				_columnNames != null && _columnNames.Contains(name) ? null : _parent.GetValueBindingType(name);
			public TableDescriptor GetTableDescriptor(TableReference tableReference) =>
				_parent.GetTableDescriptor(tableReference);

			private static OrderingListElement[] RewriteSortList(IEnumerable<SingleList> sort, QueryRewriterContext context) =>
				(from pair in sort select new OrderingListElement(
					SingleList.Make(pair.First, RewriteScalarForm(pair.Second, context)))).ToArray();

			private static Expression.ColumnDefinition[] RewriteColumnDefList(IEnumerable<SingleList> sort,
				QueryRewriterContext context) =>
				(from pair in sort select new Expression.ColumnDefinition(
					(Symbol)pair.First, RewriteScalarForm(pair.Second, context))).ToArray();

			private static readonly
				RewriteRuleCollection<object, QueryRewriterContext, object> _scalarSubQueryRewriteRules =
					new RewriteRuleCollection<object, QueryRewriterContext, object>() {
						{
							(Variable<Expression> e, Variable<Expression> q) => ExprPattern.In((ObjectPattern) e, (ObjectPattern) q),
							(input, e, q, context) =>
								ExpressionTools.IsQuery(q, context)
								? RewriteScalar(e, context).In(context.QueryRewriter(
									RewriteQuery(q, context), context)).Data : input
						},
						{
							(Variable<Expression> q) => ExprPattern.Scalar(q),
							(input, q, context) => context.QueryRewriter(
								RewriteQuery(q, context), context).Scalar().Data
						},
						{
							(Variable<Expression> q) => ExprPattern.Exists(q),
							(input, q, context) => Expression.Exists(context.QueryRewriter(
								RewriteQuery(q, context), context)).Data
						},
						{
							(Variable<Symbol> op, Variable<IEnumerable<Expression>> args) =>
								DataMatcher.Enumerable(op.Then(args.Many())),
							(input, op, args, context) => SingleList.MakeAppend(op,
								args.Select(arg => RewriteScalar(arg, context).Data))
						},
						{
							(Variable<object> e) => e,
							(input, e, context) => input
						},
					};
			private static object RewriteScalarForm(object form, QueryRewriterContext context)
			{
				object result = form;
				foreach (var rewriteRule in _scalarSubQueryRewriteRules)
				{
					// The first matching rule decides the result. The final catch-all rule leaves
					// the input unchanged.
					if (rewriteRule.TryApply(form, context, ref result))
						break;
				}
				return result;
			}
			
            private static Expression RewriteScalar(Expression expr, QueryRewriterContext context)
			{
				object result = RewriteScalarForm(expr.Data, context);
				// Wraps the form in a new Expression only when a rule actually produced a
				// different form, which keeps reference identity for unchanged trees.
				return !ReferenceEquals(expr.Data, result) ? new Expression(result) : expr;
			}

            private static readonly
				RewriteRuleCollection<object, QueryRewriterContext, object> _querySubQueryRewriteRules =
					new RewriteRuleCollection<object, QueryRewriterContext, object>() {
						//
						// Unary table operators
						//
						{
							(Variable<Expression> q, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.Drop(q, cl.Many()),
							(input, q, cl,
								context) => RewriteQuery(q, context).Drop(cl).Data
						},
						{
							(Variable<Expression> q, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.DropAllBut(q, cl.Many()),
							(input, q, cl,
								context) => RewriteQuery(q, context).DropAllBut(cl).Data
						},
						{
							(Variable<Expression> q, Variable<IEnumerable<SingleList>> defs) =>
								ExprPattern.Extend(q, defs.Many()),
							(input, q, defs, context) =>
							{
								// The source query is rewritten first. The definitions below are
								// then evaluated against a scope made of the original query's
								// columns.
								var rewrittenQuery = RewriteQuery(q, context);
								var columnSet = GetQueryColumnNames(rewrittenQuery, context).ToSinglyLinkedList<FieldReference>();
								var newColumnDefinitions = SingleList.EmptyList;
								foreach (SingleList def in defs)
								{
									var colName = (Symbol)def.First;
									var mapForm = def.Second;
									var newColumnDefinition =
										SingleList.Make(colName,
											RewriteScalarForm(mapForm, new QueryRewriterContext(context,
												GetQueryColumnNames(q, context))));
									// Each new column name is added to columnSet. columnSet is not
									// read after this loop.
									columnSet.Push((FieldReference)colName);
									SingleList.Push(newColumnDefinition, ref newColumnDefinitions);
								}
								// Push builds the list in reverse order, so reversing it restores
								// the original order of the definitions.
								newColumnDefinitions = newColumnDefinitions.ReverseDestructively();
								return SingleList.MaybeNewListWithTail(
									(SingleList) input,
									Symbols.Extend, // Order is (<query> <column-name-n> <expression>)
									rewrittenQuery, newColumnDefinitions
								);
							}
						},
						{
							(Variable<Expression> q, Variable<FieldReference> c, Variable<Expression> defExpr) =>
								ExprPattern.Redefine(q, c, defExpr),
							(input, q, c, defExpr,
								context) =>
							{
								var newQueryContext = new QueryRewriterContext(context,
									GetQueryColumnNames(q, context));
								return RewriteQuery(q, context).Redefine(c,
									RewriteScalar(defExpr, newQueryContext)).Data;
							}
						},
						//
						// Binary table operators
						//
						{
							(Variable<Expression> q1, Variable<Expression> q2, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.FullOuterJoin(q1, q2, cl.Many()),
							(input, q1, q2, cl,
								context) => RewriteQuery(q1, context).FullOuterJoin(
								RewriteQuery(q2, context), cl).Data
						},
						{
							(Variable<Expression> q1, Variable<Expression> q2, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.Join(q1, q2, cl.Many()),
							(input, q1, q2, cl,
								context) => RewriteQuery(q1, context).Join(
								RewriteQuery(q2, context), cl).Data
						},
						{
							(Variable<Expression> q1, Variable<Expression> q2, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.LeftJoin(q1, q2, cl.Many()),
							(input, q1, q2, cl,
								context) => RewriteQuery(q1, context).LeftJoin(
								RewriteQuery(q2, context), cl).Data
						},
						{
							(Variable<Expression> q1, Variable<Expression> q2, Variable<IEnumerable<FieldReference>> cl) =>
								ExprPattern.RightJoin(q1, q2, cl.Many()),
							(input, q1, q2, cl,
								context) => RewriteQuery(q1, context).RightJoin(
								RewriteQuery(q2, context), cl).Data
						},
						//
						// Table modifiers
						//
						{
							(Variable<Expression> q, Variable<int> quota, Variable<IEnumerable<SingleList>> sort) =>
								ExprPattern.Limit(q, quota, sort.Many()),
							(input, q, quota, sort,
								context) => RewriteQuery(q, context).Limit(quota,
								RewriteSortList(sort, new QueryRewriterContext(context,
									GetQueryColumnNames(q, context)))).Data
						},
						{
							(Variable<Expression> q, Variable<int> quota, Variable<IEnumerable<SingleList>> sort) =>
								ExprPattern.Quota(q, quota, sort.Many()),
							(input, q, quota, sort, context) => RewriteQuery(q, context).Quota(quota,
								RewriteSortList(sort, new QueryRewriterContext(context,
									GetQueryColumnNames(q, context)))).Data
						},
						{
							(Variable<Expression> q, Variable<Expression> e) => ExprPattern.Restrict(q, e),
							(input, q, e, context) =>
								RewriteQuery(q, context).Restrict(
									RewriteScalar(e,
										new QueryRewriterContext(context, GetQueryColumnNames(q, context)))).Data
						},
						{
							(Variable<Expression> q, Variable<IEnumerable<SingleList>> sort) =>
								DataMatcher.Enumerable(DataMatcher.Constant(Symbols.Sort), q, sort.Many()),
							(input, q, sort, context) =>
								SingleList.MakeAppend(Symbols.Sort,
									RewriteQuery(q, context).Data,
									RewriteSortList(sort,
										new QueryRewriterContext(context, GetQueryColumnNames(q, context))))
						},
						//
						// Scalar expression modifiers
						//
						{
							(Variable<Expression> e) => ExprPattern.Constant(e),
							(input, e, context) => Expression.Constant(
								ExpressionTools.IsQuery(e, context)
								? RewriteQuery(e, context) : RewriteScalar(e, context)).Data
						},
						{
							(Variable<Expression> e) => ExprPattern.Varying(e),
							(input, e, context) => Expression.Varying(
								ExpressionTools.IsQuery(e, context)
								? RewriteQuery(e, context) : RewriteScalar(e, context)).Data
						},
						//
						// Named query operators
						//
						{
							(Variable<Expression> q, Variable<string> oldPrefix, Variable<string> newPrefix) =>
								ExprPattern.Prefix(q, oldPrefix, newPrefix),
							(input, q, oldPrefix, newPrefix, context) =>
								RewriteQuery(q, context).Prefix(oldPrefix, newPrefix).Data
						},
						{
							(Variable<Expression> q, Variable<IEnumerable<FieldReference>> pairs) =>
								ExprPattern.Rename(q, pairs.Many()),
							(input, q, pairs, context) => RewriteQuery(q, context).Rename(pairs).Data
						},
						{
							(Variable<Expression> q, Variable<IEnumerable<FieldReference>> by,
								Variable<IEnumerable<SingleList>> defs) =>
								ExprPattern.SummarizeBy(q, by.Many(), defs.Many()),
							(input, q, by, defs,
								context) => RewriteQuery(q, context).SummarizeBy(by,
								RewriteColumnDefList(defs,
									new QueryRewriterContext(context, GetQueryColumnNames(q, context)))).Data
						},
						//
						// N-ary table operators
						//
						{
							(Variable<Symbol> op, Variable<IEnumerable<Expression>> args) =>
								DataMatcher.Enumerable(op.Then(args.Many())),
							(input, op, args, context) =>
							{
								// Only generic query-producing operators recurse through their
								// arguments here. Special operators must match one of the
								// dedicated rules above.
								if (Symbols.QueryProducingOperators.Contains(op) &&
								    !Symbols.SpecialOperatorNames.Contains(op))
									return SingleList.MakeAppend(op,
										from q in args
										select RewriteQuery(q, context).Data);

								throw new ArgumentException(
									"Correlated sub-query rewriter does not recognize this as a query expression: " +
									input);
							}
						},
						{
							(Variable<TableReference> tableRef) => tableRef,
							(input, tableRef, context) => tableRef
						},
						{
							(Variable<QueryReference> queryRef) => queryRef,
							(input, queryRef, context) => queryRef
						},
						{
							(Variable<DataTable> dataTable) => dataTable,
							(input, dataTable, context) => dataTable
						},
						{
							(Variable<Symbol> symbol) => symbol,
							(input, symbol, context) => symbol
						},
						{
							(Variable<object> e) => e,
							(input, e, context) =>
								throw new ArgumentException(
									"Correlated sub-query rewriter does not recognize this as a query expression: " + e)
						},
					};
			public static Expression RewriteQuery(Expression expr, QueryRewriterContext context)
			{
                object result = RewriteQueryForm(expr.Data, context);
                // Wraps the result only when it is a different form, so
                // RewriteCorrelatedSubQueries can detect a no-op.
                return !ReferenceEquals(expr.Data, result) ? new Expression(result) : expr;
            }

            private static object RewriteQueryForm(object form, QueryRewriterContext context)
			{
                object result = form;
                foreach (var rewriteRule in _querySubQueryRewriteRules)
				{
                    if (rewriteRule.TryApply(form, context, ref result))
                        break;
				}
				return result;
			}
		}
		//-----------------------------------------------------------------------
		private class ParentRelation
		{
			public string ParentName { get; private set; }
			public IDictionary<FieldReference, FieldReference> ParentToChildColumnMap { get; private set; }

			public ParentRelation(DataRelation r)
			{
				ParentName = r.ParentTable.TableName;
				// Pairs parent and child columns by position. This assumes the relation's column
				// arrays line up one to one, which DataRelation requires.
				ParentToChildColumnMap = Enumerable.Range(0, r.ParentColumns.Length).ToDictionary(
					i => new FieldReference(r.ParentColumns[i].ColumnName),
					i => new FieldReference(r.ChildColumns[i].ColumnName));
			}
		}
		//-----------------------------------------------------------------------
		private class ChildTableInfo
		{
			public string Name { get; private set; }
			public IEnumerable<FieldReference> Columns { get; private set; }
			public IEnumerable<ParentRelation> ParentRelations { get; private set; }
			public ChildTableInfo(string name, IEnumerable<FieldReference> columns, IEnumerable<ParentRelation> parentRelations)
			{
				Name = name;
				Columns = columns.ToArray();
				ParentRelations = parentRelations.ToArray();
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Return a sequence of query instances that determine the table rows to be loaded into a new or previously
        /// existing DataSet containing the given DataTable (with optional child tables) to fill top level
        /// tables children rows.
		/// The queries are in approximate ordering of distance from the top table. In theory, this
		/// function could be changed to return a seqence (i.e. an enumerable enumerable) of sequences, where all
		/// elements of a sequence are of the same distance from the top table. This design would allow one or more
		/// server IDataAccessProvider connections to execute concurrent queries.
		/// The top query will contain the rows for the top table. All child table query will contain
		/// foreign key clauses naming column that the child shares with its parent. All parents will be included
		/// in the returned sequence before their children. The queries all contain data expressions only so
		/// that they can be tranmitted to a server for remote execution.
		/// </summary>
		public static Func<Expression, IDataAccessProvider, IEnumerable<TableQuery>> HierarchicalQueryMakerFromDataSetSchema(
			DataTable topDataTable, CommonRequestContext context, bool useSchemaInsteadOfEntities)
		{
			if (topDataTable == null)
				throw new ArgumentNullException(nameof(topDataTable));
			string topTableName = topDataTable.TableName;
			DataSet dataSet = topDataTable.DataSet;
			if (dataSet == null)
				throw new ArgumentException(
					Translate.DeveloperInfo("The DataTable must be attached to a DataSet."),
					nameof(topDataTable));
			// The tables are sorted by their greatest distance from the top table, so that every
			// parent query is produced before any child query that refers to its prior result.
			var tableDepth = DataSetTools.CalculateMaxTableDistances(dataSet, topTableName);
			var childInfo = (from pair in tableDepth
					select new {pair, entity = context.DataService.DataAccessProvider.GetEntity(pair.Key)})
				.OrderBy(a => a.pair.Value)
				.Select(a => new ChildTableInfo(a.pair.Key,
					from DataColumn c in dataSet.Tables[a.pair.Key].Columns
						join name in EffectiveExpressionColumnNames(a.entity,
							context.DataService.DataAccessProvider, useSchemaInsteadOfEntities)
							on c.ColumnName equals name
						select new FieldReference(c.ColumnName),
					(from DataRelation r in dataSet.Tables[a.pair.Key].ParentRelations
						where r.ParentTable.TableName == topTableName || tableDepth.ContainsKey(r.ParentTable.TableName)
						select new ParentRelation(r))))
				.ToArray();
			return
				(topQuery, provider) =>
				{
					if ((object) topQuery == null)
						throw new ArgumentNullException(nameof(topQuery));
					if (provider == null)
						throw new ArgumentNullException(nameof(provider));
					return new[] { new TableQuery(topTableName, topQuery) }.Concat(
						HierarchicalSubQueries(topTableName, topQuery, childInfo, provider))
						.ToArray();
				};
		}
		//-----------------------------------------------------------------------
		private static IEnumerable<TableQuery> HierarchicalSubQueries(string topTableName, Expression topTableQuery,
			ICollection<ChildTableInfo> childTables, IDataAccessProvider provider)
		{
			// Any parent outside this set is skipped at line 887, so relations to tables that are
			// not loaded contribute no semijoin terms.
			var tableNames = new HashSet<string>(from ct in childTables select ct.Name) { topTableName };
			var results = new Dictionary<string, Expression>() { { topTableName, topTableQuery } };
			foreach (var ct in childTables)
			{
				var tableName = ct.Name;
				if (!provider.TryGetEntity(tableName, out var entity ))
					throw new ArgumentOutOfRangeException("Table " + tableName + " has no corresponding IEntity.");
				Expression semijoin = null;
				foreach (var parent in ct.ParentRelations)
				{
					var parentName = parent.ParentName;
					if (!tableNames.Contains(parentName)) continue;
					if (!provider.TryGetEntity(parentName, out var parentEntity))
						throw new ArgumentOutOfRangeException(
							"Table " + parentName + " has no corresponding IEntity.");
					// Refers to the rows already fetched for the parent table by name, projected
					// onto the parent's relation columns.
					var parentTableQuery = Expression.PriorResult(parentName,
						parent.ParentToChildColumnMap.Keys);
					var parentKeys =
						from p in parent.ParentToChildColumnMap
						select Tuple.Create(
							new FieldReference(p.Value.Name), new FieldReference(p.Key.Name));
					// Or-combines the terms, starting from null. A child with several loaded
					// parents keeps rows linked to any one of them.
					semijoin |= parentKeys.In(parentTableQuery);
				}
				// If no parent relation applied, semijoin is still null and is passed to Restrict
				// as is.
				Expression query =
					new TableReference(tableName)
					.DropAllBut(ct.Columns).Restrict(semijoin);
				results[tableName] = query;
				yield return new TableQuery(tableName, query);
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Create a delegate that takes a request context and an ordered query for the top table, and returns a new
		/// DataSet loaded with the rows of the top table and, according to their hierarchy, the related rows of the
		/// nested child tables of the given DataTable's DataSet.
		/// </summary>
		/// <param name="topDataTable">The DataTable in the top level of the "nested tree" contained in the DataSet.</param>
		/// <param name="comment">An optional comment to include in query scripts generated to load table.</param>
		/// <returns>A function that takes a request context and the top query, and returns the loaded DataSet.</returns>
		public static Func<CommonRequestContext, OrderedQuery, DataSet>
			HierarchicalQueryMethodFromDataSetSchema(DataTable topDataTable,
			CommonRequestContext metadataContext, bool useSchemaInsteadOfEntities, string comment = null)
		{
			if (topDataTable == null)
				throw new ArgumentNullException(nameof(topDataTable));
			string topTableName = topDataTable.TableName;
			DataSet modelDataSet = topDataTable.DataSet;
			if (modelDataSet == null)
				throw new ArgumentException(
					Translate.DeveloperInfo("The DataTable must be attached to a DataSet."),
					nameof(topDataTable));
			var tableDepth = DataSetTools.CalculateMaxTableDistances(modelDataSet, topTableName);
			var query = from pair in tableDepth
				orderby pair.Value
				select new {pair, entity = metadataContext.DataService.DataAccessProvider.GetEntity(pair.Key)}
				into a
				select new {a, table = new TableReference(a.entity.TableName)}
				into a
				select new
				{
					name = a.a.pair.Key, a.a.entity,
					defn = a.table.DropAllBut(from DataColumn c in modelDataSet.Tables[a.a.pair.Key].Columns
						join name in EffectiveExpressionColumnNames(a.a.entity,
							metadataContext.DataService.DataAccessProvider, useSchemaInsteadOfEntities)
							on c.ColumnName equals name
						select new FieldReference(c.ColumnName)),
					parentRelations = (from DataRelation r in modelDataSet.Tables[a.a.pair.Key].ParentRelations
						where r.ParentTable.TableName == topTableName ||
						      tableDepth.ContainsKey(r.ParentTable.TableName)
						select new ParentRelation(r)).ToArray()
				};

			var childTableInfo = query.ToArray();
			// One loader is created per (child, parent relation) pair, in the order of the
			// children's depth, so the parent rows are already in the dataset when each loader
			// runs.
			Action<DbCommand, DataSet>[] loaders = childTableInfo.SelectMany(childInfo => childInfo.parentRelations, 
				(childInfo, parentRelation) => MakeChildRowLoader(parentRelation, childInfo.name, childInfo.defn,
					metadataContext, comment)).ToArray();
			return (context, topQuery) =>
			{
				IDataAccessProvider serverAccessProvider = context.DataService.DataAccessProvider;
				DbTransaction transaction = context.CurrentTransaction;
				// The top query is rewritten on the server side before being scripted. Its
				// ordering is kept so the top table's rows load in the requested order.
				topQuery = new OrderedQuery(context.DataService.RewriteQueryExpression(topQuery.QueryExpression, serverAccessProvider),
					topQuery.Order);
                var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
				var script = serverAccessProvider.CreateScript();
				script.Comment(string.Format(CultureInfo.InvariantCulture,
					Translate.DeveloperInfo("Hierarchical top query {0}."), topDataTable));
				if (!string.IsNullOrEmpty(comment))
					script.Comment(comment);
				script.ReadQueries(topQuery);
				using (var dataReader = serverAccessProvider.ExecuteScriptReader(script,
				    transaction))
				{
					// Loads the top table under its model name so that the child loaders can look
					// it up by that name.
					dataSet.Load(dataReader, LoadOption.OverwriteChanges, topTableName);
				}
				foreach (var child in childTableInfo)
				{
					var entity = child.entity;
					// Schema and primary keys are applied before the children are loaded. With
					// LoadOption.OverwriteChanges, rows loaded from several parents then merge by
					// key instead of being duplicated.
					entity.FillSchema(dataSet, entity.PrimaryKeyColumnNames.Select(c=>entity.ColumnDescriptors[c]).ToArray());
				}
				using (var dbCommand = serverAccessProvider.CreateCommand())
				{
					// The command is bound to the current transaction's connection. This assumes
					// CurrentTransaction is not null.
					dbCommand.Connection = transaction.Connection;
					dbCommand.Transaction = transaction;
					foreach (var loader in loaders)
						loader(dbCommand, dataSet);
					return dataSet;
				}
			};
		}
		//-----------------------------------------------------------------------
		private static Action<DbCommand, DataSet> MakeChildRowLoader(
			ParentRelation parentRelation, string childName, Expression childBaseQuery,
			CommonRequestContext context, string comment)
		{
			var provider = context.DataService.DataAccessProvider;
			var parentEntity = provider.GetEntity(parentRelation.ParentName);
			var script = provider.CreateScript();
			script.Comment(StringFormatter.Format(
				Translate.DeveloperInfo("Hierarchical child load {0}->{1}."),
				parentRelation.ParentName, childName));
			if (!string.IsNullOrEmpty(comment))
				script.Comment(comment);
			Expression joinExpr = null;
			int parameterIndex = 0;
			foreach (var parentChildPair in parentRelation.ParentToChildColumnMap)
			{
				string name;
				// Parameters are named P0, P1 and so on, in the enumeration order of the column
				// map. The values passed to the compiled reader follow that same order of keys.
				name = string.Format(CultureInfo.InvariantCulture, "P{0}", parameterIndex++);
				var symbolName = Symbol.Intern(name);
				var commonScalarType =  CommonScalarType.InferTypeForEntityColumn(parentEntity.ColumnDescriptors[parentChildPair.Key.Name]);
				script.DefineParameter(symbolName, commonScalarType);
				// And-combines the terms starting from null, so a single-column relation gives
				// just child = P0.
				joinExpr &= parentChildPair.Value == new FieldReference(symbolName);
			}
			Expression completeQuery = context.DataService.RewriteQueryExpression(
				childBaseQuery.Restrict(joinExpr), context.DataService.DataAccessProvider);
			script.ReadQuery(completeQuery);
			// Compiled once when the delegate is built and reused for every distinct parent key at
			// load time.
			var readerExecutor = provider.CompileScriptReader(script, context.CurrentTransaction);
			return (cmd, dataSet) =>
			{
				var parentTable = dataSet.Tables[parentRelation.ParentName];
				var childTable = dataSet.Tables[childName];
				var parentColumns = parentRelation.ParentToChildColumnMap.Keys.Select(c => parentTable.Columns[c.Name]).ToArray();
				var parentValueArrays = from DataRow row in parentTable.Rows select (from c in parentColumns select row[c]).ToArray();
				// Each distinct tuple of parent key values is queried only once, so duplicate
				// parent keys do not trigger repeated child reads.
				foreach (var parentValueArray in parentValueArrays.Distinct(new ColumnValueArrayEqualityComparer()))
				{
					using (var dataReader = readerExecutor(cmd, parentValueArray))
						childTable.Load(dataReader, LoadOption.OverwriteChanges);
				}
			};
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Convert the given sequence of query-producing call forms into a list of forms in conjunctive normal form --
		/// that is, a list of expressions that are AND'ed together. All OR expression that are nested in negations
		/// are converted to AND expressions (by negating all the terms in the OR expressions). The overall result
		/// of the function is a list of terms, in which no term is a conjunction, and each term is only negated with
		/// "Not" (and not with "And", "Or", or any relational operator).
		/// </summary>
		/// <param name="predicate">The predicate form of one or more boolean expressions.</param>
		/// <returns>One term for each conjunct, or, if the overall result is not a conjunction, a single term that is
		/// the same as the input form.</returns>
		public static IEnumerable<Expression> ToConjunctiveNormalTerms(Expression predicate)
		{
			// After simplification, a top-level And is split into its arguments. Anything else,
			// including a bare true or false, becomes a single term.
			object simplifiedForm = SimplifyForm(null, predicate.Data);
            if (!(simplifiedForm is SingleList simpleCallForm) ||
			    simpleCallForm.First != Symbols.And)
            {
				return new[] { new Expression(simplifiedForm) };
			}
			return from form in simpleCallForm.Rest select new Expression(form);
		}
		//-----------------------------------------------------------------------
		private static object SimplifyForm(object originalForm, object currentForm)
		{
			// Iterates to a fixed point: each pass simplifies the top-level call form, and the
			// loop stops when a pass returns the same reference it was given or the result is no
			// longer a list. Passing null as the first original form makes sure at least one pass
			// always runs.
			while (true)
			{
				if (!(currentForm is SingleList callForm) || ReferenceEquals(originalForm, currentForm))
					return currentForm;
				originalForm = currentForm;
				currentForm = SimplifyBooleanOperation(callForm);
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Performs (&& [a...]*) =&gt; a* (&& [a...]* [(&amp;&amp; [T...]*) f])
		/// * =&gt; [a... T..]* (&& [a...]* [(&amp;&amp; [T...]*) f]) =&gt; [a...
		/// T..]* (&& [a...]* [(|| [T..]*) f])
		/// NOTE: The gramar for conjunctively normalized terms is: 
		///  conjunction := (&& term*)
		///  predicate := conjunction | (|| conjunction*)
		///  term := predicate | converse-form | factored-predicate
		///  converse-form := (! predicate) | (&lt;* term term) | (converse-form* term) | ...
		///  factored-predicate := (&& converse-form + ) non-converse-form*
		///  non-converse-form := (|| predicates) | nil
		/// In other words, a conjunction may contain a disjunction or a converse form (negation, or any atomic form
		/// with a converse, such as = and !=), but not a disjunction containing a conjunction; a disjunction may
		/// contain a conjunction.
		/// NOTE carefully that "(|| [(&amp;&amp; [a...]*) b]* =&gt; [(|| [a...]*) [(||) b...]*" is NOT true. 
		/// </summary>
		private static object SimplifyBooleanOperation(SingleList callForm)
		{
			// We need a nonempty list
			if (callForm.IsEmpty())
				throw new ArgumentOutOfRangeException(nameof(callForm), 
					Translate.DeveloperInfo("Bad boolean expression."));
			// Only And, Or and Not are rewritten. Every other call form, including comparisons, is
			// treated as an atomic term and returned as is.
			if (callForm.First != Symbols.And && callForm.First != Symbols.Or && callForm.First != Symbols.Not)
				return callForm;
			object argForm = callForm;
			bool changed;
			do
			{
				changed = false;
				foreach (var rewriteRule in _simplifyBooleanPredicate)
				{
					// Each rule returns its third argument unchanged when it does not match, so
					// reference inequality with argForm is the only signal that a rule fired.
					var result = rewriteRule.Apply(argForm, null, argForm);
					// The assignment is intentional. After any rule fires, the scan restarts from
					// the first rule, so the flattening and constant-folding rules listed earlier
					// always get priority over the distribution rule further down.
					if (changed = !ReferenceEquals(result, argForm))
					{
						argForm = result;
						break;
					}
				}
			} while (changed);
			return argForm;
		}
		//-----------------------------------------------------------------------
		private static SingleList SimplifyCallFormArguments(SingleList callForm)
		{
			// An empty call form has no operator, so it is returned unchanged rather than split
			// into First and Rest.
			if (callForm.IsEmpty())
				return callForm;
			// The operator itself is kept and only its arguments are simplified. The Or, And and
			// Not rules at the end of the rule table depend on this to recurse into nested
			// predicates.
			object simplifiedArg = SimplifyArguments(callForm.Rest);
			return ReferenceEquals(simplifiedArg, callForm.Rest) ? callForm
				: SingleList.MakeAppend(callForm.First, simplifiedArg);
		}
		//-----------------------------------------------------------------------
		private static object SimplifyArguments(SingleList args)
		{
			if (args.IsEmpty())
				return args;
			// The rest of the list is simplified before the head. The original list is returned
			// only when both the head and the tail come back as the same references, which lets
			// callers use ReferenceEquals to detect that nothing changed.
			object simplifiedRestOfArgs = SimplifyArguments(args.Rest);
			object simplifiedArg = SimplifyForm(null, args.First);
			return ReferenceEquals(simplifiedArg, args.First) && ReferenceEquals(simplifiedRestOfArgs, args.Rest) ? args :
				SingleList.MakeAppend(simplifiedArg, simplifiedRestOfArgs);
		}
		//-----------------------------------------------------------------------
		/// <remarks>Maintainenance by Design Note: See the notes on the ValueObject class
		/// for an explanation of equality ComparisonTools and labile attributes.</remarks>
		public class RowValuesArrayComparer : ColumnValueArrayEqualityComparer
        {
        }
        //-----------------------------------------------------------------------
		public static IEnumerable<string> EffectiveExpressionColumnNames(IEntity entity,
			IDataAccessProvider provider, bool useSchemaInsteadOfEntities)
        {
            var table = provider.GetTableDescriptor(new TableReference(entity.TableName));
			// In schema mode every column of the database table is used. Otherwise only columns
			// that the entity both declares and marks Provided are used.
			return useSchemaInsteadOfEntities
				? table.Columns.Select(c => c.Name)
				: table.Columns.Where(c => entity.ColumnDescriptors.Contains(c.Name) &&
				                           entity.ColumnDescriptors[c.Name].Provided).Select(c => c.Name);
		}
	}
}
