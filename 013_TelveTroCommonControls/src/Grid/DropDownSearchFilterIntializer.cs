/*
 * Holds the settings for a drop-down search filter: the entity, its column descriptors, an
 * optional shortcut filter factory, a minimum size and the result-limit values. It also offers
 * static helpers that pick column names out of a GridColumnDescriptor array. Each helper works on
 * its own. It scans the array in order, matches on DataColumnDescriptor.ColumnName, and returns a
 * default when the array is null.
 */
using System.Collections.Generic;
using System.Drawing;

using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls.Grid {
    public class DropDownSearchFilterIntializer {
        #region Fields

        /// <summary>
        /// Backing value for ResultLimit, kept separate so the setter can also record that a limit
        /// was assigned.
        /// </summary>
        private int? _resultLimit;

        #endregion

        #region Constructors

        public DropDownSearchFilterIntializer() {
            // Starts with an empty list so callers can add columns without a null check.
            Columns = new List<GridColumnDescriptor>();
        }

        #endregion

        #region Properties

        public CommonEntityBase Entity { get; set; }
        public List<GridColumnDescriptor> Columns { get; set; }

        public System.Func<IShortcutFilterControl> ShortcutFilterControlInitializer { get; set; }

        public Size? MinimumSize { get; set; }

        public int? ResultLimit
        {
            get => _resultLimit;
            set
            {
                _resultLimit     = value;
                // Set on every assignment, including null, so IsResultLimitSet tells an explicit
                // null apart from a limit that was never assigned.
                IsResultLimitSet = true;
            }
        }

        public int? ResultLimitIncrementSize { get; set; }

        internal bool IsResultLimitSet { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Appends "_sortable" when the matching descriptor uses IgnoreNullsWithFallback, so
        /// "amount" becomes "amount_sortable". Otherwise the name comes back unchanged, as it does
        /// for a null array or an unknown name.
        /// </summary>
        public static string GetSortColumnName(GridColumnDescriptor[] columnDescriptors, string columnName) {
            if (columnDescriptors != null) {
                foreach (GridColumnDescriptor columnDescriptor in columnDescriptors) {
                    if (columnDescriptor.DataColumnDescriptor.ColumnName == columnName
                        && columnDescriptor.SortOption      == GridColumnSortOption.IgnoreNullsWithFallback)
                        return columnName + "_sortable";
                }
            }

            return columnName;
        }

        /// <summary>
        /// Sorting is allowed by default. Only a matching descriptor whose SortOption is Nothing
        /// yields false, so unknown names and a null array give true.
        /// </summary>
        public static bool ColumnSupportsSorting(GridColumnDescriptor[] columnDescriptors, string columnName) {
            if (columnDescriptors != null) {
                foreach (GridColumnDescriptor columnDescriptor in columnDescriptors) {
                    if (columnDescriptor.DataColumnDescriptor.ColumnName == columnName
                        && columnDescriptor.SortOption                   == GridColumnSortOption.Nothing)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// With several key columns the last one wins. An empty array, or one with no key column,
        /// gives an empty string.
        /// </summary>
        public static string GetPrimaryKeyColumnName(GridColumnDescriptor[] columnDescriptors) {
            string primaryKeyColumnName = string.Empty;
            if (columnDescriptors != null) {
                foreach (GridColumnDescriptor columnDescriptor in columnDescriptors) {
                    if (columnDescriptor.IsKeyValue)
                        primaryKeyColumnName = columnDescriptor.DataColumnDescriptor.ColumnName;
                }

                // A single descriptor is taken as the key whether or not IsKeyValue is set.
                if (columnDescriptors.Length == 1) {
                    return columnDescriptors[0].DataColumnDescriptor.ColumnName;
                }
            }

            return primaryKeyColumnName;
        }

        public static string GetIdColumnName(GridColumnDescriptor[] columnDescriptors) {
            if (columnDescriptors != null) {
                foreach (GridColumnDescriptor columnDescriptor in columnDescriptors) {
                    // Ordinal, case-sensitive suffix check. The first match, such as
                    // "customer_id", is returned, so the array order decides between several.
                    if (columnDescriptor.DataColumnDescriptor.ColumnName.EndsWith("_id", System.StringComparison.Ordinal))
                        return columnDescriptor.DataColumnDescriptor.ColumnName;
                }
            }

            return string.Empty;
        }

        public static string GetDescriptionColumnName(GridColumnDescriptor[] columnDescriptors) {
            if (columnDescriptors != null) {
                foreach (GridColumnDescriptor columnDescriptor in columnDescriptors) {
                    // Exact, case-sensitive match, so "Description" is not found and an empty
                    // string results.
                    if (columnDescriptor.DataColumnDescriptor.ColumnName.Equals("description"))
                        return columnDescriptor.DataColumnDescriptor.ColumnName;
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
