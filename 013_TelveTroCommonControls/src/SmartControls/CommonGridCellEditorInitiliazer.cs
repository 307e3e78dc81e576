/*
 * Assigns a calculator drop-down as the cell editor of one named column in one or more UltraGrids,
 * picking the editor by the implied-decimal type of each row's bound object. The constructors
 * store the host control collection and the grid-to-column map, then subscribe to every grid's
 * InitializeRow event. InitializeComboFor must run for each implied-decimal type before rows of
 * that type are initialized, because it creates the hidden drop-down and records it in _map.
 * Dispose removes the event subscriptions again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.SmartControls
{
    public class CommonGridCellEditorInitiliazer : Component
    {
        private Control.ControlCollection _controls;
        /// <summary>
        /// The initializer is overwritten in InitializeFields by the caller's own dictionary, so
        /// later changes the caller makes to that dictionary are seen here.
        /// </summary>
        private Dictionary<UltraGrid, string> _grids = new Dictionary<UltraGrid, string>();
        /// <summary>
        /// One editor per implied-decimal type, shared by every matching row in every registered
        /// grid.
        /// </summary>
        private Dictionary<ImpliedDecimalType, Control> _map = new Dictionary<ImpliedDecimalType, Control>();

        /// <summary>
        /// Wraps the single grid and column in a one-entry dictionary so both constructors share
        /// one setup path.
        /// </summary>
        public CommonGridCellEditorInitiliazer(Control.ControlCollection controls, UltraGrid grid, string columnName)
        {
            var dict = new Dictionary<UltraGrid, string>();
            dict.Add(grid, columnName);
            InitializeFields(controls, dict);
        }

        public CommonGridCellEditorInitiliazer(Control.ControlCollection controls, Dictionary<UltraGrid, string> grids)
        {
            InitializeFields(controls, grids);
        }

        private void InitializeFields(Control.ControlCollection controls, Dictionary<UltraGrid, string> grids)
        {
            _controls = controls;
            _grids = grids;
            foreach (KeyValuePair<UltraGrid, string> pair in _grids)
            {
                pair.Key.InitializeRow += new InitializeRowEventHandler(grid_InitializeRow);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            foreach (KeyValuePair<UltraGrid, string> pair in _grids)
            {
                pair.Key.InitializeRow -= new InitializeRowEventHandler(grid_InitializeRow);
            }
        }

        public void InitializeComboFor(ImpliedDecimalType impliedDecimalType, string name)
        {
            SmartCalculatorDropDown dropDown = new SmartCalculatorDropDown();
            dropDown.ImpliedDecimal = impliedDecimalType;
            dropDown.Name = name + "ULTRACALCULATOR";
            dropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            dropDown.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
            dropDown.IsShown = false;
            dropDown.DigitGrouping = true;
            dropDown.Nullable = false;
            _controls.Add(dropDown);
            // Indexer assignment, so a second call for the same type replaces the mapping while
            // the earlier drop-down stays in the control collection.
            _map[impliedDecimalType] = dropDown;
        }

        private void grid_InitializeRow(Object sender, InitializeRowEventArgs e)
        {
            IModelWithImpliedDecimal rowData = e.Row.ListObject as IModelWithImpliedDecimal;
            UltraGrid grid = e.Row.Band.Layout.Grid as UltraGrid;
            // Rows whose list object lacks the interface, or that belong to a grid not in the map,
            // keep their default editor.
            if (rowData != null && grid != null && _grids.ContainsKey(grid))
            {
                // If InitializeComboFor was never called for this row's type, the dictionary
                // indexer throws KeyNotFoundException.
                e.Row.Cells[_grids[grid]].EditorComponent = _map[rowData.ImpliedDecimal];
            }
        }
    }

    /// <summary>
    /// Static field, so assigning it changes the colour for every reader in the process.
    /// </summary>
    public class OverrideConstants
    {
        public static System.Drawing.Color OverrideTextColor = System.Drawing.Color.Red;
    }
}
