/*
 * Pairs a non-empty query Expression with an ordering list; the implicit conversion lets a bare
 * Expression stand in for an OrderedQuery with no ordering.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Common.DataService {
    public class OrderedQuery {
        public static implicit operator OrderedQuery(Expression expr) {
            return new OrderedQuery(expr);
        }

        public OrderedQuery(Expression expr, params OrderingListElement[] order) : this(expr, (IEnumerable<OrderingListElement>)order) {}

        public OrderedQuery(Expression expr, IEnumerable<OrderingListElement> order) {
            if (ReferenceEquals(expr, null)) {
                throw new ArgumentNullException("expr");
            }
            if (expr.Data == null) {
                throw new ArgumentOutOfRangeException("expr", "Expression may not be empty.");
            }
            QueryExpression = expr;
            // The ordering elements are copied into a new list, so later changes to the caller's
            // sequence do not affect this query; a null order gives an empty list.
            Order = (order != null) ? new List<OrderingListElement>(order) : new List<OrderingListElement>();
        }

        public Expression QueryExpression { get; private set; }
        public ICollection<OrderingListElement> Order { get; private set; }
    }
}
