using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using ControlStrings = TelveTro.Common.Controls.ControlStrings;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Represents a multiple selection filter control.
    /// </summary>
    public class FilterMultipleSelectionControl : UserControl, IMultipleSelectionControl, ITranslator
    {
        /// <summary>A reference to the <see cref="UltraTextEditor"/> that will contain the selected description</summary>
        private UltraTextEditor _selectedTextBox;

        /// <summary>A reference to the "open list" button</summary>
        private UltraButton _openListUltraButton;

        /// <summary>
        /// The list name is both the entity queried in Keys and the key prefix for the dialog's
        /// saved column layout.
        /// </summary>
        private readonly string _listName;
        private readonly string _lookupValueMember;
        private readonly string _idColumnName;

        /// <summary>
        /// Raised whenever the selection changes within the control.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Every element must be a FilterSelectItem, because Keys, SaveItems and
        /// ConstructSelectedString cast each entry to that type.
        /// </summary>
        private ArrayList _items = new ArrayList();
        [CanBeNull]
        private readonly FilterConfigurationDataSet.FilterLineRow _filterLineRow;

        /// <summary>
        /// Ctor for a new instance of the FilterMultipleSelectionControl class.
        /// </summary>
        /// <param name="listName">the name of the list to display when the filter is activated</param>
        /// <param name="lookupValueMember">the member of the list that will be saved to the filter line</param>
        public FilterMultipleSelectionControl(string listName, string lookupValueMember)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _listName = listName;
            _lookupValueMember = lookupValueMember;
            // This is the column whose text is preferred for the summary, while the lookup value
            // member supplies the integer key.
            _idColumnName = CommonServiceManager.FilterControlFactory.GetFilterDisplaySelectedColumnName(listName, lookupValueMember);
        }

        /// <summary>
        /// The null check below comes too late, because the chained constructor dereferences
        /// filterLineRow first. A null argument fails inside that call, not with
        /// ArgumentNullException.
        /// </summary>
        public FilterMultipleSelectionControl([NotNull] FilterConfigurationDataSet.FilterLineRow filterLineRow)
            : this(filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupListName, filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupValueMember)
        {
            if (filterLineRow == null)
            {
                throw new ArgumentNullException(nameof(filterLineRow));
            }
            _filterLineRow = filterLineRow;
        }

        /// <summary>
        /// This exposes the summary column resolved by the factory, so other code can see which
        /// column the summary text reads.
        /// </summary>
        internal string IdColumnName => _idColumnName;


        /// <summary>
        /// The text that will be represented in the filter form.
        /// </summary>
        public override string Text
        {
            get
            {
                return _selectedTextBox.Text;
            }
        }

        /// <summary>
        /// Gets/Sets objects delegate that allows the control accept and load itself.
        /// </summary>
        /// <returns>An object with the method used to load the list of selected items.</returns>
        /// <seealso cref="TelveTro.Common.Controls.Filters.MultipleSelectionTypes.LoadData"/>
        public MultipleSelectionTypes.LoadData FilterMultipleSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the selected items in the control.
        /// </summary>
        public IList Items
        {
            get
            {
                return _items;
            }
            set
            {
                // A null assignment is ignored and keeps the current items. The list is copied, so
                // later changes to the caller's list do not affect the control.
                if (value != null)
                {
                    _items = new ArrayList(value.Count);
                    for (int i = 0; i < value.Count; ++i)
                    {
                        _items.Add(value[i]);
                    }
                    ConstructSelectedString();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the available keys stored in the control.
        /// </summary>
        public int[] Keys
        {
            get
            {
                // Keys are returned in selection order. An empty selection gives an empty array,
                // not null.
                int[] keys = new int[_items.Count];
                for (int i = 0; i < _items.Count; ++i)
                {
                    keys[i] = ((FilterSelectItem)_items[i]).Key;
                }
                return keys;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                ICommonDataService dataService = ServiceManager.CurrentDataService;

                // The keys go into a one-column table, so the lookup can be a single
                // set-membership query instead of one query per key.
                DataTable valueColumnTable = InvariantCulture.NewDataTable(null);
                valueColumnTable.Columns.Add("Key", typeof(int));

                foreach (int key in value)
                {
                    DataRow row = valueColumnTable.NewRow();
                    row[0] = key;
                    valueColumnTable.Rows.Add(row);
                }
                Expression expression = new Expression(valueColumnTable);

                // If the list name resolves to no entity, the setter does nothing. The items stay
                // as they were and SelectionChanged is not raised.
                dataService.TryGetEntity(_listName, out IEntity entity);
                if (entity != null)
                {
                    FieldReference valueField = new FieldReference(_lookupValueMember);

                    List<FieldReference> fieldsToKeep = new List<FieldReference>();
                    fieldsToKeep.Add(valueField);

                    // Only the columns that StoreNewItems reads are kept. Description and the
                    // summary column are optional, and items without them get empty text.
                    if (entity.ColumnDescriptors.Contains("description"))
                    {
                        fieldsToKeep.Add(new FieldReference("description"));
                    }

                    if (entity.ColumnDescriptors.Contains(_idColumnName))
                    {
                        fieldsToKeep.Add(new FieldReference(_idColumnName));
                    }

                    TableReference entityReference = new TableReference(_listName);

                    // Keys with no matching row are silently dropped. Passing {3, 99} when only 3
                    // exists leaves one item.
                    DataTable table = ServiceManager.CurrentDataService.QueryTable(_listName, entityReference.Restrict(valueField.In(expression)).DropAllBut(fieldsToKeep.ToArray()));

                    DataView view = new DataView(table);
                    StoreNewItems(view);
                    // SelectionChanged is raised only if something has subscribed to it.
                    SelectionChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Saves the currently selected items to the temporary filter configuration dataset.
        /// </summary>
        /// <param name="dataSet">the temporary configuration dataset where the filter is to be saved.</param>
        /// <param name="filterLineID">the assigned filter line id for this instance of the control.</param>
        public void SaveItems(FilterConfigurationDataSet dataSet, int filterLineID)
        {
            // Constraints are turned off while rows are replaced and then restored to the caller's
            // setting. If an exception occurs before the restore, constraints remain off.
            bool enforceConstraints = dataSet.EnforceConstraints;
            dataSet.EnforceConstraints = false;
            DataTable dataTable = dataSet.Tables["FilterSelect"];

            // Remove the items currently selected for this filter line
            DataRow[] rows = dataTable.Select(string.Format(new DataSetExpressionFormatter(), "FilterLineID = {0}", filterLineID));
            foreach (DataRow row in rows)
            {
                // Delete only marks rows that were already committed, so the changes can still be
                // seen until AcceptChanges. Rows added since the last commit are removed outright.
                row.Delete();
            }

            // Store the newly selected items
            foreach (FilterSelectItem item in _items)
            {
                // Create a new row with the configuration values
                DataRow row = dataTable.NewRow();
                // One row is written per selected key. A key selected twice produces two rows for
                // the same line.
                row["FilterLineID"] = filterLineID;
                row["Selected"] = item.Key;
                dataTable.Rows.Add(row);
            }
            dataSet.EnforceConstraints = enforceConstraints;
        }

        /// <summary>
        /// Sets the enabled state of the control.
        /// </summary>
        /// <param name="e">ignored parameter</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // Only the button follows the enabled state. The summary box is always disabled and
            // read-only.
            _openListUltraButton.Enabled = Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this._selectedTextBox = new UltraTextEditor();
            this._openListUltraButton = new UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this._selectedTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _selectedTextBox
            // 
            this._selectedTextBox.Enabled = false;
            this._selectedTextBox.Location = new System.Drawing.Point(0, 0);
            this._selectedTextBox.Name = "_selectedTextBox";
            this._selectedTextBox.ReadOnly = true;
            this._selectedTextBox.Size = new System.Drawing.Size(180, 21);
            this._selectedTextBox.TabIndex = 4;
            // 
            // _openListUltraButton
            // 
            this._openListUltraButton.Location = new System.Drawing.Point(184, 0);
            this._openListUltraButton.Name = "_openListUltraButton";
            this._openListUltraButton.Size = new System.Drawing.Size(24, 21);
            this._openListUltraButton.TabIndex = 5;
            this._openListUltraButton.Text = TelveTro.Common.Controls.ControlStrings.FilterSingleLine_ElipseButton;
            this._openListUltraButton.Click += new System.EventHandler(this.OpenListButton_Click);
            // 
            // FilterMultipleSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._openListUltraButton);
            this.Controls.Add(this._selectedTextBox);
            this.Name = "FilterMultipleSelectionControl";
            this.Size = new System.Drawing.Size(208, 24);
            ((System.ComponentModel.ISupportInitialize)(this._selectedTextBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Occurs when the list button is clicked. Instantiates the <see cref="IMultipleSelectionForm"/>.
        /// </summary>
        /// <param name="sender">ignored parameter</param>
        /// <param name="e">ignored parameter</param>
        private void OpenListButton_Click(object sender, EventArgs e)
        {
            IMultipleSelectionForm multipleSelectionForm;
            // The dialog is built from the filter line row only when one was given and the factory
            // supports it. Otherwise it is built from the list name and value member.
            if (_filterLineRow != null && CommonServiceManager.FilterControlFactory is IFilterControlCreator factory)
            {
                multipleSelectionForm = factory.GetFilterMultipleSelectionForm(_filterLineRow);
            }
            else
            {
                multipleSelectionForm = CommonServiceManager.FilterControlFactory.GetFilterMultipleSelectionForm(_listName, _lookupValueMember);
            }
            // The form is disposed only if it implements IDisposable. The using statement accepts
            // a null from the "as" cast.
            using (multipleSelectionForm as IDisposable)
            {
                multipleSelectionForm.LoadMultipleSelectionForm(_listName, _lookupValueMember, this, _items, FilterMultipleSelection);

                multipleSelectionForm.Form.ShowDialog(this);
                // The result is read from the form after ShowDialog returns. Anything other than
                // OK leaves the current selection unchanged.
                DialogResult result = multipleSelectionForm.Form.DialogResult;

                if (result != DialogResult.OK)
                {
                    return;
                }

                IList list = multipleSelectionForm.SelectedItems;
                StoreNewItems(list);
                SelectionChanged?.Invoke(this, new EventArgs());
            }
        }

        private bool TranslationSupported()
        {
            // Each call creates and disposes a whole selection form just to test whether it is an
            // ITranslator. Every summary rebuild pays this cost.
            IMultipleSelectionForm selectionForm = CommonServiceManager.FilterControlFactory.GetFilterMultipleSelectionForm(_listName, _lookupValueMember);
            var supportsTranslation = selectionForm is ITranslator;
            ((Control)selectionForm).Dispose();
            return supportsTranslation;
        }

        /// <summary>
        /// Translates the selected items into a delimited list of values and stores in <see cref="UltraTextEditor"/>.
        /// </summary>
        private void ConstructSelectedString()
        {
            bool supportsTranslation = TranslationSupported();
            string selectedString = "";
            for (int i = 0; i < _items.Count; ++i)
            {
                FilterSelectItem item = (FilterSelectItem)_items[i];
                var filterItem = item.Id;
                // The summary column text is preferred. The description is used only when that
                // text is empty, and it is translated through the glossary only if the form
                // supports translation.
                if (filterItem.Length <= 0)
                {
                    if (supportsTranslation)
                    {
                        filterItem = GlossaryTerms.Instance.Translate(item.Description);
                    }
                    else
                    {
                        filterItem = item.Description;
                    }
                }

                if (i > 0)
                {
                    selectedString = selectedString + ControlStrings.FilterMultipleSelectionControl_SelectedItemDelimiter + filterItem;
                }
                else
                {
                    selectedString = filterItem;
                }

                //Stop at 100 characters.
                if (selectedString.Length > 100)
                {
                    selectedString = selectedString.Substring(0, 100);
                    break;
                }
            }
            _selectedTextBox.Text = selectedString;
        }

        /// <summary>
        /// Stores the elements of the IList in the proper objects.
        /// </summary>
        /// <param name="newList">The new list of selected items to store</param>
        private void StoreNewItems(IList newList)
        {
            _items = new ArrayList(newList.Count);
            for (int i = 0; i < newList.Count; ++i)
            {
                var id = string.Empty;
                var description = string.Empty;
                var key = 0;

                // Each entry must be a DataRowView. Both the dialog and the Keys setter pass rows
                // in that form.
                DataRow newListRow = ((DataRowView)newList[i]).Row;
                if (newListRow.Table.Columns.Contains(_idColumnName))
                {
                    id = newListRow.Field<string>(_idColumnName);
                }

                if (newListRow.Table.Columns.Contains("description"))
                {
                    description = newListRow.Field<string>("description");
                }

                if (newListRow.Table.Columns.Contains(_lookupValueMember))
                {
                    // The key stays 0 if the value column is missing. SaveItems would then store 0
                    // for that item.
                    key = Convert.ToInt32(newListRow[_lookupValueMember], CultureInfo.InvariantCulture);
                }
                _items.Add(new FilterSelectItem(description, id, key));
            }
            ConstructSelectedString();
        }

        public void PerformTranslation()
        {
            // This creates a throwaway form, just as the rebuild itself does. The summary is
            // rebuilt only when translation applies.
            bool supportsTranslation = TranslationSupported();
            if (supportsTranslation)
            {
                ConstructSelectedString();
            }
        }
    }
}
