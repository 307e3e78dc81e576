namespace TelveTro.Common.DataAccess.SqlServer
{
    using TelveTro.Common.DataService;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The script compiler for the sql data access.
    /// </summary>
    internal sealed partial class SqlDataAccessScriptCompiler
    {
        /// <summary>
        /// Shift order expressions that are not symbols into temporary fields, apply the quota operation and drop those fields again.
        /// </summary>
        /// <param name="relation">
        /// The relation.
        /// </param>
        /// <param name="quota">
        /// The quota.
        /// </param>
        /// <param name="sortSpecs">
        /// The sort Specs.
        /// </param>
        /// <param name="quotaOp">
        /// The quota Op.
        /// </param>
        /// <returns>
        /// The <see cref="Expression"/>.
        /// </returns>
        private static Expression ShiftOrderExpressions(Expression relation, int quota, IEnumerable<OrderingListElement> sortSpecs, Func<Expression, int, ICollection<OrderingListElement>, Expression> quotaOp)
        {
            int index = 0;
            Expression fresh = relation;
            List<OrderingListElement> shriveled = new List<OrderingListElement>();
            List<FieldReference> eliminate = new List<FieldReference>();
            foreach (OrderingListElement spec in sortSpecs)
            {
                OrderingListElement replacement = spec;

                // Plain symbols already name a field and pass through unchanged.
                if (!(spec.Expression.Data is Symbol))
                {
                    // Uninterned symbols are distinct from every existing field name, so a
                    // relation that already has a field spelled "_quota_order1" is not clashed
                    // with. Numbering starts at 1; checked turns counter overflow into an
                    // exception.
                    Symbol freshFieldName = Symbol.CreateUninterned("_quota_order" + checked(++index));
                    fresh = fresh.Extend(freshFieldName, spec.Expression);

                    bool ascending = replacement.IsAscending;

                    // A new ordering element built from a field expression is ascending, so a
                    // descending spec has to be reversed to keep its direction.
                    replacement = (OrderingListElement)new Expression(freshFieldName);

                    if (!ascending)
                    {
                        replacement = replacement.Reverse();
                    }

                    eliminate.Add(freshFieldName);
                }

                shriveled.Add(replacement);
            }

            // Drop runs after the quota operation because the limited or ranked query sorts on
            // these temporary fields.
            return quotaOp(fresh, quota, shriveled).Drop(eliminate);
        }
    }
}
