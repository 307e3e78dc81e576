using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer {
    /// <summary>Finds <see cref="Scalar"/>, <see cref="In"/> and <see cref="Exists"/> constructs in (rewritten) expressions.</summary>
    internal class SubQueryMover : ExpressionRewriterBase {
        /// <summary>Initializes a new instance of the <see cref="SubQueryMover"/> class.</summary>
        public SubQueryMover(Func<object, System.Collections.Generic.IEnumerable<Symbol>> atomColumns) {
            _atomColumns = atomColumns;
        }

        /// <inheritdoc/>
        protected override object MaybeRewriteForm(object form) {
            SingleList list = form as SingleList;
            Symbol operatorName = (list == null || list.IsEmpty()) ? null : list.First as Symbol;
            // Only non-empty lists headed by a symbol are treated as operator calls; atoms and
            // empty lists get the default handling.
            if (operatorName == null) { return base.MaybeRewriteForm(form); }
            object rewritten;
            if (Symbols.QueryProducingOperators.Contains(operatorName)) {
                rewritten = MaybeRewriteQueryCallForm(operatorName, list);
            } else {
                rewritten = MaybeRewriteScalarCallForm(operatorName, list);
            }
            return rewritten;
        }

        /// <summary>Rewrites the non-query scalar form.</summary>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="listForm">The list form.</param>
        /// <returns></returns>
        private object MaybeRewriteScalarCallForm(Symbol operatorName, SingleList listForm) {
            object rewritten;
            SingleList args = listForm.Rest;                           //  Not the operator itself.
            if (Symbols.AggregatingOperatorNames.Contains(operatorName)) {
                // Aggregates inside an aggregate are refused, because the flag is a single bool
                // and the inner call would reset it too early.
                if (_inAggregatingContext) { throw new ArgumentException(DoNotTranslate.ErrorMessage_NestedAggregatingOperatorCalls); }
                _inAggregatingContext = true;
                rewritten = base.MaybeRewriteForm(listForm);
                _inAggregatingContext = false;
            } else if (!_inAggregatingContext) {
                rewritten = base.MaybeRewriteForm(listForm);
            } else if (Symbols.Exists == operatorName) {
                object subQuery = args.First;
                //  Don't extract enclosed aggregates from subqueries -- these won't be visible to columns or query projections.
                subQuery = new SubQueryMover(_atomColumns).MaybeRewriteForm(subQuery);
                rewritten = SingleList.MaybeNewListFromItems(listForm, operatorName, subQuery);
                rewritten = MoveScalarizingExpression(rewritten);
            } else if (Symbols.Scalar == operatorName) {
                object subQuery = new SubQueryMover(_atomColumns).MaybeRewriteForm(args.First);
                rewritten = SingleList.MaybeNewListWithTail(listForm, operatorName, subQuery, args.Rest);
                rewritten = MoveScalarizingExpression(rewritten);
            } else if (Symbols.In == operatorName) {
                // IN is moved out only when its second argument is a query; an IN over a list of
                // values is rewritten as usual.
                if (args.Count() == 2 && IsQueryForm(args.Second)) {
                    SubQueryMover localMover = new SubQueryMover(_atomColumns);
                    // This mover rewrites the left operand, so its aggregating state stays set for
                    // that operand.
                    object subArg = MaybeRewriteForm(args.First);           //  Maintain the state of the aggregation (do not reset).
                    object subQuery = localMover.MaybeRewriteForm(args.Second);
                    rewritten = SingleList.MaybeNewListFromItems(listForm, operatorName, subArg, subQuery);
                    rewritten = MoveScalarizingExpression(rewritten);
                } else { rewritten = base.MaybeRewriteForm(listForm); }
            } else {
                // Scalarizing operators not handled above are an internal error, because inside an
                // aggregate they would stay unmoved.
                if (Symbols.ScalarizingOperatorNames.Contains(operatorName)) { throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_InternalErrorScalarizingOperator, operatorName)); }
                rewritten = base.MaybeRewriteForm(listForm);
            }
            return rewritten;
        }
        private object MoveScalarizingExpression(object form) {
            const string symbolPrefix = "_sub_query_";
            //  Use a unique symbol name for storing the query.
            Symbol alias = Symbol.CreateUninterned(symbolPrefix + InvariantCulture.ToString(++_movedExpressionCount));
            SingleList scalarDef = SingleList.Make(alias, form);
            SingleList queryBody = _summarizedQueryForm.Value as SingleList;
            //  Preserve all of the extension columns and the base relation in an extension of an extension.
            if (queryBody != null && !queryBody.IsEmpty() && queryBody.First == Symbols.Extend) {
                _summarizedQueryForm.Value = SingleList.Append(queryBody, SingleList.Make(scalarDef));
            } else {
                _summarizedQueryForm.Value = SingleList.Make(Symbols.Extend, _summarizedQueryForm.Value, scalarDef);
            }
            // The aggregate keeps only the alias, which names a column of the extended relation it
            // is computed over.
            return alias;
        }

        private bool IsQueryForm(object form) {
            SingleList asQuery = form as SingleList;
            if (asQuery != null) {
                if (asQuery.IsEmpty()) { return false; }
                return asQuery.First is Symbol && Symbols.QueryProducingOperators.Contains((Symbol)asQuery.First);
            }
            TableReference dereference = form as TableReference;
            if ((object) dereference != null) { return true; }
            DataTable literal = form as DataTable;
            if (literal != null) { return true; }
            Symbol asName = form as Symbol;
            // A bare symbol counts as a query only when the atom-columns lookup returns columns
            // for it.
            return asName != null && _atomColumns(asName) != null;
        }

        /// <summary>Rewrites calls in a query form.</summary>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="listForm">The list form.</param>
        /// <returns></returns>
        private object MaybeRewriteQueryCallForm(Symbol operatorName, SingleList listForm) {
            object rewritten;
            SingleList args = listForm.Rest;                           //  Not the operator itself.
            if (Symbols.SummarizeBy == operatorName) {
                object relation = MaybeRewriteForm(args.First);
                SingleList summaryNames = (SingleList)args.Second;
                SingleList summarizations = args.Rest.Rest;
                // The binding makes moved expressions gather on this summarize's relation and is
                // undone when the block ends, so nested summarizes keep their own.
                using (_summarizedQueryForm.BoundTo(relation)) {
                    //  This aggregation expression can have scalarizing expressions that probe the original target relation for further information,
                    //  but it should not contain nested aggregates.
                    summarizations = SingleList.MaybeNewList(summarizations, delegate(object def) {
                        SingleList typed = (SingleList)def;         //  <seq { aggName, expr }>.
                        return SingleList.MaybeNewListFromItems(typed, typed.First, MaybeRewriteForm(typed.Second));
                    });
                    // The relation is read back while still bound, so it includes every Extend
                    // added by the summarizations.
                    relation = _summarizedQueryForm.Value;
                }
                rewritten = SingleList.MaybeNewListWithTail(listForm, operatorName, relation,
                    summaryNames, summarizations);
            } else { rewritten = base.MaybeRewriteForm(listForm); }
            return rewritten;
        }

        private readonly Func<object, System.Collections.Generic.IEnumerable<Symbol>> _atomColumns;
        /// <summary>Indicates we are in a column or aggregation alias definition context.  Do not recurse into the rewriting drill if this is set.</summary>
        private bool _inAggregatingContext;
        private int _movedExpressionCount;
        private readonly DynamicallyBindable<object> _summarizedQueryForm = new DynamicallyBindable<object>();
    }
}
