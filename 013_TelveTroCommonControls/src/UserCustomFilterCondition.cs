using System.Data;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Represents a single user defined filter condition.
    /// </summary>
    public class UserCustomFilterCondition : FilterCondition
    {
        /// <summary>
        /// The value list rows are matched by a column named Value; the table is held by reference,
        /// so later changes to it affect filtering.
        /// </summary>
        private readonly DataTable _filterTable;

        public UserCustomFilterCondition(UltraGridColumn column, DataTable filterTable) : base(column, FilterComparisionOperator.Custom, null)
        {
            _filterTable = filterTable;
        }

        /// <summary>
        /// Returns whether a target row meets this filter condition.
        /// </summary>
        /// <param name="row">Target row to test against this filter condition</param>
        /// <returns>True if the target row meets this filter condition.</returns>
        public override bool MeetsCriteria(UltraGridRow row)
        {
            var value = row.Cells[Column].Value;
            // Empty cells never match, even if the value list holds a null entry.
            if (value == null || value.Equals(System.DBNull.Value))
            {
                return false;
            }

            // create filter to match #value# in itemlist table
            var filter = string.Format(new DataSetExpressionFormatter(), "Value = {0}", value);
            // A row passes when at least one list entry equals the cell value.
            return _filterTable.Select(filter).Length != 0;
        }
    }
}
