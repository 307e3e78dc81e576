/*
 * Generates SQL for a SELECT that lists computed column bindings with no FROM clause, plus an
 * optional WHERE predicate. Instances are immutable: Rename, Extend, Drop and Restrict each return
 * a new generator built from a modified singly linked column list and predicate. The private
 * constructor derives the table type from the columns' names and scalar types. GetQueryText
 * renders the select list and predicate, and GetTablePrimaryText wraps that in parentheses with a
 * correlation name so it can serve as a derived table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal class DegenerateSelectSqlTextGenerator : ExtensibleQuerySqlTextGenerator
    {
        private readonly SinglyLinkedList<SymbolColumnBinding> _columns;
        private readonly ScalarSqlTextGenerator _wherePredicate;

        public DegenerateSelectSqlTextGenerator()
          : this(0, new SinglyLinkedList<SymbolColumnBinding>(), null)
        {
        }

        /// <summary>
        /// The table type gets one entry per column binding, in list order, and an empty set of key
        /// column groups.
        /// </summary>
        private DegenerateSelectSqlTextGenerator(int lastCorrelationNameSuffixUsed, SinglyLinkedList<SymbolColumnBinding> columns, ScalarSqlTextGenerator wherePredicate)
          : base(new CommonTableType(columns.Select<SymbolColumnBinding, KeyValuePair<Symbol, CommonScalarType>>((Func<SymbolColumnBinding, KeyValuePair<Symbol, CommonScalarType>>)(b => new KeyValuePair<Symbol, CommonScalarType>(b.Name, b.ReferenceGenerator.ScalarType))), (IEnumerable<IEnumerable<Symbol>>)new Symbol[0][]), lastCorrelationNameSuffixUsed)
        {
            this._columns = columns;
            this._wherePredicate = wherePredicate;
        }

        public override ICollection<SymbolColumnBinding> ColumnBindings
        {
            get
            {
                return (ICollection<SymbolColumnBinding>)this._columns;
            }
        }

        public override bool IsConstantExpression
        {
            get
            {
                // Constant only when there is no predicate or a constant one, and every column is
                // constant; with no columns the All check is true.
                if (this._wherePredicate == null || this._wherePredicate.IsConstantExpression)
                    return this._columns.All<SymbolColumnBinding>((Func<SymbolColumnBinding, bool>)(c => c.ReferenceGenerator.IsConstantExpression));
                return false;
            }
        }

        /// <summary>
        /// Example: correlation name t1 gives an opening parenthesis, the indented query text, then
        /// ) AS t1. The query text is requested with duplicate rows allowed.
        /// </summary>
        public override string GetTablePrimaryText(string correlationName)
        {
            return new StringBuilder().Append('(').AppendIndentedBlock(this.GetQueryText(true)).Append(") AS ")
              .Append(correlationName)
              .ToString();
        }

        public override ExtensibleQuerySqlTextGenerator Rename(Symbol oldName, Symbol newName)
        {
            SymbolColumnBinding columnBinding = this.GetColumnBinding(oldName);
            // Replaces at most one binding named oldName (limit 1) with one named newName that
            // keeps the same generator; the other bindings keep their order.
            SinglyLinkedList<SymbolColumnBinding> columns = this._columns.Substitute((SymbolColumnBinding)new SymbolColumnBinding(newName, columnBinding.ReferenceGenerator), (Func<SymbolColumnBinding, bool>)(x => x.Name == oldName), new int?(1));
            // The new instance carries this one's correlation name suffix over.
            return new DegenerateSelectSqlTextGenerator(this.LastCorrelationNameSuffixUsed, columns, this._wherePredicate);
        }

        public override ExtensibleQuerySqlTextGenerator Extend(Symbol name, ScalarSqlTextGenerator definition)
        {
            SymbolColumnBinding newColumnBinding = new SymbolColumnBinding(name, definition);
            // The new column is prepended, so it comes first in the select list, and the suffix
            // counter is taken from the definition.
            return new DegenerateSelectSqlTextGenerator(definition.LastCorrelationNameSuffixUsed, this._columns.Prepend(newColumnBinding), this._wherePredicate);
        }

        public override ExtensibleQuerySqlTextGenerator Drop(IEnumerable<Symbol> columns)
        {
            int suffixUsed = this.LastCorrelationNameSuffixUsed;
            SinglyLinkedList<SymbolColumnBinding> columns1 = this._columns;
            // Removes every binding whose name is in columns (no limit); names that are not
            // present are ignored.
            return (ExtensibleQuerySqlTextGenerator)new DegenerateSelectSqlTextGenerator(suffixUsed, columns1.Remove((Func<SymbolColumnBinding, bool>)(x => columns.Contains<Symbol>(x.Name)), new int?()), this._wherePredicate);
        }

        public override QuerySqlTextGenerator Restrict(ScalarSqlTextGenerator predicate)
        {
            ScalarSqlTextGenerator wherePredicate = this._wherePredicate;
            // Combines an existing predicate with the new one as "old AND new", e.g. a > 1 and b =
            // 2 give a > 1 AND b = 2. The combination takes the mutual supertype and the union of
            // referenced bindings, and is constant only if both parts are. With no existing
            // predicate the new one is used as is.
            ScalarSqlTextGenerator scalarSqlTextGenerator = wherePredicate != null ? new ScalarSqlTextGenerator(Math.Max(wherePredicate.LastCorrelationNameSuffixUsed, predicate.LastCorrelationNameSuffixUsed), InvariantCulture.Format("{0} AND {1}", wherePredicate.GetPredicateText(), predicate.GetPredicateText()), CommonScalarType.GetMutualSuperType(wherePredicate.ScalarType, predicate.ScalarType), this._wherePredicate.ReferencedBindings.Union<ISymbolValueBinding>(predicate.ReferencedBindings), true, wherePredicate.IsConstantExpression && predicate.IsConstantExpression) : predicate;
            return new DegenerateSelectSqlTextGenerator(predicate.LastCorrelationNameSuffixUsed, this._columns, scalarSqlTextGenerator);
        }

        public override IEnumerable<ISymbolValueBinding> ReferencedBindings
        {
            get
            {
                // Bindings referenced by all columns and by the predicate, with duplicates
                // removed.
                return this._columns.SelectMany<SymbolColumnBinding, ISymbolValueBinding>((Func<SymbolColumnBinding, IEnumerable<ISymbolValueBinding>>)(column => column.ReferenceGenerator.ReferencedBindings)).Concat<ISymbolValueBinding>(this._wherePredicate == null ? Enumerable.Empty<ISymbolValueBinding>() : this._wherePredicate.ReferencedBindings).Distinct<ISymbolValueBinding>();
            }
        }

        /// <summary>
        /// The select clause is built with an empty qualifier, and when a predicate exists its text
        /// follows a CRLF and WHERE.
        /// </summary>
        public override string GetQueryText(bool allowDuplicateRows)
        {
            string qualifierName = string.Empty;
            string str = TelveTro.Common.DataAccess.Server.SqlCompiler.SqlCompiler.MakeSqlSelectClause(qualifierName, this.ColumnBindings);
            if (this._wherePredicate != null)
            {
                str += "\r\nWHERE ";
                str += this._wherePredicate.GetPredicateText();
            }
            return str;
        }
    }
}
