/*
 * Rewrites an expression tree of nested lists so that literal values become symbols supplied by an
 * allocator callback. A dynamically bound flag tells the allocator whether the current literal is
 * varying or constant. Constant and Varying wrappers set that flag for their inner form and are
 * dropped from the result. IN predicates with more arguments than a threshold may become a single
 * symbol standing for a one-column DataTable of the values. All other lists go to the base
 * rewriter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal class LiteralParameterizer : ExpressionRewriterBase
    {
        /// <summary>
        /// Called with a value and the varying flag; returns the symbol to use, or null to keep the
        /// value inline.
        /// </summary>
        private readonly Func<object, bool, Symbol> _symbolAllocator;
        /// <summary>
        /// Created on the first Varying form. It maps a Varying form to its rewrite, so a repeated
        /// form reuses the earlier result without calling the allocator again.
        /// </summary>
        private IDictionary<object, object> _resultCache;
        /// <summary>
        /// IN predicates with at most this many arguments stay inline.
        /// </summary>
        private readonly int _maxInlineInArguments;
        private readonly DynamicallyBindable<bool> _parameterizing = new DynamicallyBindable<bool>();

        public LiteralParameterizer(bool initiallyVarying, Func<object, bool, Symbol> symbolAllocator, int maxInlineInArguments)
        {
            this._symbolAllocator = symbolAllocator;
            this._maxInlineInArguments = maxInlineInArguments;
            this._parameterizing.Value = initiallyVarying;
        }

        protected override object MaybeRewriteForm(object form)
        {
            object rewritten = form;
            SingleList singleList = form as SingleList;
            if (singleList != null)
            {
                // An empty list is returned unchanged.
                if (!singleList.IsEmpty())
                {
                    Symbol first = singleList.First as Symbol;
                    if (first == Symbols.Constant)
                    {
                        // Inside a Constant wrapper, literals are rewritten with the flag false
                        // for the length of the using block.
                        using (this._parameterizing.BoundTo(false))
                            rewritten = this.MaybeRewriteForm(singleList.Second);
                    }
                    else if (first == Symbols.Varying)
                    {
                        if (this._resultCache == null)
                            this._resultCache = new Dictionary<object, object>();
                        if (!this._resultCache.TryGetValue(form, out rewritten))
                        {
                            using (this._parameterizing.BoundTo(true))
                            {
                                rewritten = this.MaybeRewriteForm(singleList.Second);
                                // Stored while still inside the binding, after the inner form has
                                // been rewritten.
                                this._resultCache.Add(form, rewritten);
                            }
                        }
                    }
                    else if (first == Symbols.In)
                        rewritten = this.MaybeRewriteInPredicate(singleList);
                    else
                        rewritten = base.MaybeRewriteForm(form);
                }
            }
            else
                rewritten = this.MaybeRewriteAtom(form);
            return rewritten;
        }

        /// <summary>
        /// Handles (in operand arg1 arg2 ...), rewriting the operand and each argument first.
        /// Example with a limit of 3: (in x 1 2 3 4 5) has 5 arguments, so if a numeric common type
        /// is inferred it becomes (in x' s), where s is the allocator's symbol for a five-row
        /// table.
        /// </summary>
        private object MaybeRewriteInPredicate(SingleList list)
        {
            object rewrittenOperand = this.MaybeRewriteForm(list.Second);
            SingleList source = list.Rest.Rest;
            SingleList rest = source.Select<object, object>((Func<object, object>)(arg => this.MaybeRewriteForm(arg))).ToSingleList();
            if (source.Count() <= this._maxInlineInArguments)
                return SingleList.MaybeNewListWithTail(list, Symbols.In, rewrittenOperand, rest);
            CommonScalarType commonScalarType = CommonScalarType.InferTypeOfValues(source);
            // Lists with no inferred common type, or a string type, stay inline.
            if (commonScalarType == null || commonScalarType.ClrType == typeof(string))
                return SingleList.MaybeNewListWithTail(list, Symbols.In, rewrittenOperand, rest);
            DataTable dataTable = InvariantCulture.NewDataTable("values");
            dataTable.Columns.Add(commonScalarType.MakeAppropriateDataColumn("v"));
            // Loads the original, unrewritten argument values, one row each.
            dataTable.BeginLoadData();
            object[] rowValues = new object[1];
            foreach (object value in source)
            {
                rowValues[0] = value;
                dataTable.LoadDataRow(rowValues, true);
            }
            dataTable.EndLoadData();
            // Passed with the varying flag true; a null symbol falls back to the inline rewritten
            // list.
            Symbol valueSymbol = _symbolAllocator(dataTable, true);
            return (valueSymbol == null) ? SingleList.MaybeNewListWithTail(list, Symbols.In, rewrittenOperand, rest) : SingleList.Make(Symbols.In, rewrittenOperand, valueSymbol);
        }

        private object MaybeRewriteAtom(object atom)
        {
            // Each atom goes to the allocator with the current flag, and the atom itself is kept
            // when no symbol comes back.
            return this._symbolAllocator(atom, this._parameterizing.Value) ?? atom;
        }
    }
}
