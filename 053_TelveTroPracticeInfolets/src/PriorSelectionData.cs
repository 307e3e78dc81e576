namespace TelveTro.Practice.Infolets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;

    /// <summary>
    /// Remembers which rows of a grid were active and selected, by the value of a key column, so
    /// the same records can be active and selected again after the grid is rebound. The row the
    /// user activates in the grid is followed; <see cref="Save"/> takes the active row and the
    /// selection at once and holds them until the next <see cref="Restore"/>.
    /// </summary>
    internal class PriorSelectionData
    {
        private readonly UltraGrid _grid;
        private readonly string _keyColumn;
        private object _activeKey;
        private List<object> _selectedKeys = new List<object>();
        private bool _restoring;
        private bool _saved;

        public PriorSelectionData([NotNull] UltraGrid grid, [NotNull] string keyColumn)
        {
            if (grid == null)
                throw new ArgumentNullException("grid");
            if (keyColumn == null)
                throw new ArgumentNullException("keyColumn");

            _grid = grid;
            _keyColumn = keyColumn;
            _grid.AfterRowActivate += (sender, e) =>
            {
                // Only rows the user activates count; activations made by rebinding or restoring,
                // or after a Save, do not replace what was remembered.
                var key = GetKey(_grid.ActiveRow);
                if (!_restoring && !_saved && _grid.ContainsFocus && key != null)
                    _activeKey = key;
            };
        }

        /// <summary>
        /// Remembers the keys of the active row and of the selected rows.
        /// </summary>
        public void Save()
        {
            var activeKey = GetKey(_grid.ActiveRow);
            if (activeKey != null)
                _activeKey = activeKey;
            _selectedKeys = _grid.Selected.Rows.Cast<UltraGridRow>().Select(GetKey).Where(key => key != null).ToList();
            _saved = true;
        }

        /// <summary>
        /// Activates and selects the rows whose keys were remembered; keys no longer in the grid
        /// are skipped.
        /// </summary>
        public void Restore()
        {
            if (_grid.DisplayLayout.Bands.Count == 0 || (_activeKey == null && _selectedKeys.Count == 0))
            {
                _saved = false;
                return;
            }

            _restoring = true;
            try
            {
                var rows = _grid.DisplayLayout.Bands[0].GetRowEnumerator(GridRowType.DataRow).Cast<UltraGridRow>().ToList();
                var selected = rows.Where(row => _selectedKeys.Contains(GetKey(row))).ToArray();
                if (selected.Length > 0)
                    _grid.Selected.Rows.AddRange(selected, true, true);

                var active = rows.FirstOrDefault(row => Equals(GetKey(row), _activeKey));
                if (active != null)
                    _grid.ActiveRow = active;
            }
            finally
            {
                _restoring = false;
                _saved = false;
            }
        }

        [CanBeNull]
        private object GetKey([CanBeNull] UltraGridRow row)
        {
            if (row == null || !row.IsDataRow || !row.Cells.Exists(_keyColumn))
                return null;
            var value = row.Cells[_keyColumn].Value;
            return value is DBNull ? null : value;
        }
    }
}
