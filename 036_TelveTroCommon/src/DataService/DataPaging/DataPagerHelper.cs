/*
 * Turns "column [ASC|DESC]" strings into an ordering list, optionally expanding each column into
 * several through a delegate. Key columns not yet named are appended so rows always get a full
 * order.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Common.DataService.DataPaging
{
    public static class DataPagerHelper
    {
        public delegate List<string> ConvertColumnNameToColumnNamesDelegate(string columnName);

        /// <summary>
        /// Appended key columns follow the direction of the first spec, so ["Name DESC"] with key
        /// [Id] gives Name DESC, Id DESC. An expanded column is ascending when its direction
        /// matches the outer one. For example, outer DESC with "First DESC" gives First ascending,
        /// and with "Last" gives Last descending.
        /// </summary>
        public static IList<OrderingListElement> BuildOrderingList(IEnumerable<string> orderBy, ConvertColumnNameToColumnNamesDelegate fieldExpander, IEnumerable<FieldReference> key)
        {
            var orderingList = new List<OrderingListElement>();
            // Each column named in orderBy or its expansion is removed here with List.Remove, so
            // only key columns never mentioned are appended at the end.
            var lackingOrderingFields = new List<FieldReference>(key);
            var isFirstColumnAscending = true;
            if (orderBy != null)
            {
                foreach (var orderColSpec in orderBy)
                {
                    string colName;
                    var isAscending = ParseColumnSpecification(orderColSpec, out colName);

                    if (orderingList.Count < 1)
                    {
                        isFirstColumnAscending = isAscending;
                    }
                    var orderingColumnRef = new FieldReference(colName);
                    lackingOrderingFields.Remove(orderingColumnRef);
                    if (fieldExpander == null)
                    {
                        orderingList.Add(isAscending ? (OrderingListElement)orderingColumnRef : Expression.Descending(orderingColumnRef));
                    }
                    else
                    {
                        foreach (var orderBeforeColSpec in fieldExpander(orderingColumnRef.Name))
                        {
                            string columnName;
                            var isAscendingBefore = ParseColumnSpecification(orderBeforeColSpec, out columnName);
                            orderingColumnRef = new FieldReference(columnName);
                            lackingOrderingFields.Remove(orderingColumnRef);
                            orderingList.Add(
                                isAscending == isAscendingBefore
                                    ? (OrderingListElement)orderingColumnRef
                                    : Expression.Descending(orderingColumnRef));
                        }
                    }
                }
            }

            foreach (var fieldColumn in lackingOrderingFields)
            {
                orderingList.Add(isFirstColumnAscending
                                                     ? (OrderingListElement)fieldColumn
                                                     : Expression.Descending(fieldColumn));
            }

            return orderingList;
        }

        /// <summary>
        /// Splits on single spaces: the first token is the name and the second, if present, the
        /// direction. A missing direction means ascending, and matching is case-sensitive, so
        /// "desc" throws ArgumentException.
        /// </summary>
        private static bool ParseColumnSpecification(string columnSpec, out string columnName)
        {
            var direction = String.Empty;
            var columnData = columnSpec.Split(' ');
            columnName = columnData[0];
            if (columnData.Length > 1)
            {
                direction = columnData[1];
            }

            bool isAscending;
            switch (direction)
            {
                case "ASCENDING":
                case "ASC":
                case "":
                    isAscending = true;
                    break;
                case "DESCENDING":
                case "DESC":
                    isAscending = false;
                    break;
                default:
                    throw new ArgumentException("Bad column sort specification, expected ASCENDING or DESCENDING: " + direction);
            }
            return isAscending;
        }
    }
}
