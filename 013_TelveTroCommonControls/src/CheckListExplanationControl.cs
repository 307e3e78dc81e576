/*
 * Shows named options with check boxes plus an explanation box, and keeps their checked states in
 * a DataTable. Callers run Clear, then AddItem for each option, then SetupCheckedListGrid, which
 * binds the table and copies each initial value into the grid. Activating a row shows that
 * option's explanation. Toggling a check writes the new value back to the table and raises
 * OptionsChanged with the option's name and state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls
{
    public partial class CheckListExplanationControl : UserControl
    {
        public delegate void OptionsChangedHandler(object sender, CheckListExplanationControlEventArgs e);
        public event OptionsChangedHandler OptionsChanged;

        /// <summary>
        /// Serves both as the table name and as the grid's DataMember, so the grid binds to this
        /// table inside the DataSet.
        /// </summary>
        const string _bindingTableName = "BindingTableName";
        
        const string _itemDescription = "Description";
        const string _itemName = "Name";
        const string _itemExplanation = "Explanation";
        const string _itemValue = "Value";

        /// <summary>
        /// Null until the first AddItem and again after Clear; SetupCheckedListGrid needs it
        /// populated.
        /// </summary>
        private DataTable _allItemsTable;

        public CheckListExplanationControl()
        {
            InitializeComponent();
        }

        public void SetupCheckedListGrid()
        {
            _gridOptions.SetColumnKeys(_itemDescription, _itemName);
            _gridOptions.DataMember = _bindingTableName;

            var dataSet = new DataSet(_bindingTableName) { Locale = CultureInfo.InvariantCulture };
            // A DataTable can belong to only one DataSet, so the table is detached from any
            // DataSet made by an earlier setup before it joins the new one.
            if (_allItemsTable.DataSet != null)
            {
                _allItemsTable.DataSet.Tables.Remove(_allItemsTable);
            }
             
            dataSet.Tables.Add(_allItemsTable);
            _gridOptions.DataSource = dataSet;

            foreach(DataRow itemRow in _allItemsTable.Rows)
            {
                // Name is the key for the grid's checked state, both here and when the value is
                // read back in the cell-change handler.
                _gridOptions.SetCheckedValue(itemRow[_itemName], (bool)itemRow[_itemValue]);
            }
        }

        public void Clear()
        {
            _allItemsTable = null;
        }

        public void AddItem(string description, string name, string explanation, bool initialValue)
        {
            if (_allItemsTable == null)
            {
                _allItemsTable = new DataTable(_bindingTableName) { Locale = CultureInfo.InvariantCulture };
                InitializeItemTable(_allItemsTable);
            }

            // Values are positional and follow InitializeItemTable's column order: Description,
            // Name, Explanation, Value.
            _allItemsTable.Rows.Add(description, name, explanation, initialValue);
        }

        private void InitializeItemTable(DataTable table)
        {
            table.Columns.Add(_itemDescription, typeof(string));
            table.Columns.Add(_itemName, typeof(string));
            table.Columns.Add(_itemExplanation, typeof(string));
            table.Columns.Add(_itemValue, typeof(bool));
        }

        private void _gridOptions_AfterRowActivate(object sender, EventArgs e)
        {
            // Copies the activated row's Explanation cell into the disabled text box below the
            // grid.
            _txtExplanation.Text = _gridOptions.ActiveRow.Cells[_itemExplanation].Text;
        }

        private void _gridOptions_CellChange(object sender, CellEventArgs e)
        {
            CheckedListGrid gridOptions = (CheckedListGrid)sender;

            // A linear search by Name; only the first matching row is updated, so with duplicate
            // names the later rows keep their old value.
            foreach (DataRow drow in _allItemsTable.Rows)
            {
                if ((string)drow[_itemName] == gridOptions.ActiveRow.Cells[_itemName].Text)
                {
                    drow[_itemValue] = gridOptions.GetCheckedValue(gridOptions.ActiveRow.Cells[_itemName].Text);
                    break;
                }
            }

            //Invoke update on this class' path. 
            OptionsChanged?.Invoke(this, new CheckListExplanationControlEventArgs(gridOptions.ActiveRow.Cells[_itemName].Text, 
                gridOptions.GetCheckedValue(gridOptions.ActiveRow.Cells[_itemName].Text)));
         }
    }

    public class CheckListExplanationControlEventArgs
    {
        private string _itemName;
        private bool _value;

        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
            }
        }

        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public CheckListExplanationControlEventArgs(string itemName, bool value)
        {
            ItemName = itemName;
            Value = value;
        }
    }
}
