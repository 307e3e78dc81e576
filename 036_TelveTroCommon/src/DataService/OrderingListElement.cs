/*
 * Represents one sort key, an expression paired with an ascending or descending symbol. It
 * converts between that pair and the two-element list form (order-symbol expression), and renders
 * a sequence of keys as a DataView sort string. PhysicalTableReference, also here, compares equal
 * to another by table name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataService
{
    public class OrderingListElement
    {
        public readonly Expression Expression;
        private readonly Symbol _order;

        public bool IsAscending
        {
            // Compared by reference: any symbol other than Descending, including Ascending, counts
            // as ascending.
            get { return !ReferenceEquals(_order, Symbols.Descending); }
        }

        public OrderingListElement Reverse()
        {
            return new OrderingListElement(Expression, IsAscending ? Symbols.Descending : Symbols.Ascending);
        }

        internal OrderingListElement(Expression expr, Symbol order)
        {
            Expression = expr;
            _order = order;
        }

        /// <summary>
        /// Accepts exactly a two-element list whose head is the Ascending or Descending symbol. An
        /// empty list, a non-symbol head, any other symbol, or a list with one element or three or
        /// more all fall through to the exception.
        /// </summary>
        public OrderingListElement(SingleList list)
        {
            if (ReferenceEquals(list, null))
                throw new ArgumentException("An ordering list element must be represented as a non-null SingleList.");
            if (!list.IsEmpty())
            {
                Symbol sym = list.First as Symbol;
                if (!ReferenceEquals(sym, null))
                {
                    if (ReferenceEquals(sym, Symbols.Ascending) || ReferenceEquals(sym, Symbols.Descending))
                    {
                        list = list.Rest;
                        // After dropping the symbol, exactly one element must remain: non-empty,
                        // with an empty rest.
                        if (!list.IsEmpty() && list.Rest.IsEmpty())
                        {
                            _order = sym;
                            Expression = new Expression(list.First);
                            return;
                        }
                    }
                }
            }
            throw new ArgumentException("A list representing an ordering list element must have the form (order-symbol scalar-expr).");
        }

        /// <summary>
        /// Lets a bare Expression stand wherever an ordering element is expected, defaulting to
        /// ascending.
        /// </summary>
        public static implicit operator OrderingListElement(Expression expr)
        {
            return new OrderingListElement(expr, Symbols.Ascending);
        }

        public static SingleList SequenceToSingleList(IEnumerable<OrderingListElement> seq)
        {
            return seq.Select(x => x.ToInternalForm()).ToSingleList();
        }

        public SingleList ToInternalForm()
        {
            // Produces the same (order-symbol expression) shape that the list constructor parses.
            return SingleList.Make(_order, Expression.Data);
        }

        /// <summary>
        /// Only plain column symbols are allowed. For example, a ascending followed by b descending
        /// gives "[a] ASC, [b] DESC", and an empty sequence gives "".
        /// </summary>
        public static string SequenceToDataViewSortString(IEnumerable<OrderingListElement> seq)
        {
            StringBuilder sb = new StringBuilder();
            foreach (OrderingListElement elem in seq)
            {
                if (!(elem.Expression.Data is Symbol))
                {
                    throw new ArgumentException("The sequence of ordering list elements is too complex for this method.");
                }
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.AppendFormat("[{0}] {1}", ((Symbol) elem.Expression.Data).Name, elem.IsAscending ? "ASC" : "DESC");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Specifies a table reference that corresponds to a table in the underlying schema.
    /// Physical tables can not usefully be aliased; once aliased, they are not physical
    /// tables anymore.
    /// </summary>
    public class PhysicalTableReference : TableReference
    {
        public PhysicalTableReference(string tableName)
            : base(tableName)
        {
        }

        public override bool Equals(object obj)
        {
            // The type test accepts derived types too, so a TemporaryTable can equal a
            // PhysicalTableReference with the same name.
            return obj is PhysicalTableReference && Name == ((PhysicalTableReference)obj).Name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
