/*
 * Shows a dialog where the user picks several rows of one data entity through a paged
 * double-selection grid, and returns the picked rows. LoadMultipleSelectionForm must run before
 * the form is shown. It finds the entity through the current data service and builds default grid
 * columns when none were given to the constructor. It then starts the grid with the keys of the
 * items already selected. The OK and Cancel buttons set DialogResult and close the form.
 * SelectedItems then queries the entity again and returns the rows whose primary key is in the
 * grid's selection.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Provides the form to allow the user to select multiple items from a list.
    /// </summary>
    [RememberSizeAndLocation]
    internal class FilterMultipleSelectionForm : JalsaLiaForm, IMultipleSelectionForm
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components;
        /// <summary>A reference to the <see cref="DataService"/></summary>
        private ICommonDataService _dataService;
        /// <summary>A reference to the <see cref="IEntity"/> containing the selection list.</summary>
        private IEntity _sourceEntity;
        /// <summary>A reference to the columns that will be displayed in the list.</summary>
        private GridColumnDescriptor[] _columnDescriptors;
        /// <summary>A reference to the <see cref="IEntity"/>'s primary key column</summary>
        private DataColumnDescriptor _sourcePrimaryKeyColumnDescriptor;
        /// <summary>
        /// Passed to the grid during LoadMultipleSelectionForm, so it takes effect only if set
        /// before that call; when unset it stays null and the grid gets null.
        /// </summary>
        private Expression _systemFilter;

        /// <summary>A reference to the double selection control</summary>
        private DoubleSelectionPaged _doubleSelection;
        /// <summary>A reference to the cancel button</summary>
        private Button _cancelButton;

        /// <summary>A reference to the ok button</summary>
        private Button _okButton;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;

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
            this._doubleSelection = new TelveTro.Common.Controls.Grid.DoubleSelectionPaged();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _doubleSelection
            // 
            this._doubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this._doubleSelection.Location = new System.Drawing.Point(8, 3);
            this._doubleSelection.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._doubleSelection.MinimumSize = new System.Drawing.Size(330, 100);
            this._doubleSelection.Name = "_doubleSelection";
            this._doubleSelection.ReadOnly = false;
            this._doubleSelection.Size = new System.Drawing.Size(751, 398);
            this._doubleSelection.TabIndex = 7;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(676, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 6;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(595, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 5;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Controls.Add(this._doubleSelection, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(767, 438);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 405);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(751, 29);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // FilterMultipleSelectionForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(767, 438);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(783, 476);
            this.Name = "FilterMultipleSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Ctor for a new instance of the class <see cref="FilterMultipleSelectionForm"/>.
        /// </summary>
        [UsedImplicitly]
        internal FilterMultipleSelectionForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Ctor for a new instance of the class <see cref="FilterMultipleSelectionForm"/>.
        /// </summary>
        public FilterMultipleSelectionForm(GridColumnDescriptor[] columnDescriptors)
            : this()
        {
            // A null array here makes LoadMultipleSelectionForm build the default key, identifier
            // and description columns instead.
            _columnDescriptors = columnDescriptors;
        }

        /// <summary>
        /// Performs some last minute checks before the form exits.
        /// </summary>
        /// <param name="e">ignored</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Closing is refused until the double-selection control has initialized, unless
            // LoadMultipleSelectionForm returned early with no data service, in which case
            // the form may close without an initialized control.
            if (_dataService != null && !_doubleSelection.IsInitialized)
            {
                // base.OnClosing has already raised the Closing event, so its handlers run before
                // Cancel is forced here.
                e.Cancel = true;
            }
        }

        public Form Form
        {
            get
            {
                // Returns this instance, so the caller's ShowDialog and its later DialogResult
                // check act on this form itself.
                return this;
            }
        }

        public IList SelectedItems
        {
            get
            {
                // Each read runs a new database query through GetSelectedItems, so callers should
                // read it once after the dialog closes.
                DataRowView[] dataRows = GetSelectedItems();
                return dataRows;
            }
        }

        public void LoadMultipleSelectionForm(string listName, string lookupValueMember, Control parent, ArrayList listOfItems, [CanBeNull] MultipleSelectionTypes.LoadData filterMultipleSelection)
        {
            // If there is no database connection, there is no reason to continue.
            if (ServiceManager.IsCurrentDataServiceNull())
            {
                // Leaving _dataService null here lets OnClosing allow closing even though the grid
                // was never initialized.
                return;
            }

            _dataService = ServiceManager.CurrentDataService;

            // The entity's primary key descriptor serves as the grid's key column and later as the
            // filter column in GetSelectedItems.
            _dataService.TryGetEntity(listName, out _sourceEntity);
            _sourcePrimaryKeyColumnDescriptor = _sourceEntity.ColumnDescriptors[_sourceEntity.PrimaryKeyName];

            if (_columnDescriptors == null)
            {
                List<GridColumnDescriptor> columns = new List<GridColumnDescriptor>
                {
                    new GridColumnDescriptor(_sourcePrimaryKeyColumnDescriptor) {IsKeyValue = true}
                };

                // The comparison is ordinal and case-sensitive: an identifier named "code_id" adds
                // a column, while "CODE_ID" or "code" does not.
                if (_sourceEntity.IdentifierName.EndsWith("_id", StringComparison.Ordinal))
                {
                    columns.Add(new GridColumnDescriptor(_sourceEntity.ColumnDescriptors[_sourceEntity.IdentifierName])
                    {
                        LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, _sourceEntity.TableName, _sourceEntity.IdentifierName),
                        SortOption = GridColumnSortOption.Normal
                    });
                }

                // The description column is always added, so the entity must have a column named
                // "description".
                columns.Add(new GridColumnDescriptor(_sourceEntity.ColumnDescriptors["description"])
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, _sourceEntity.TableName, "description"),
                    Width = 2
                });
                _columnDescriptors = columns.ToArray();
            }

            // For a list named "providers" the grid receives "providers.DoubleSelection.Left" and
            // "providers.DoubleSelection.Right", giving each list its own pair of settings keys.
            var settingsKey = listName + ".DoubleSelection";
            // GetSelected is an iterator, so the existing keys are read from listOfItems only when
            // Initialize enumerates them.
            _doubleSelection.Initialize(_dataService, (CommonEntityBase)_sourceEntity, _sourceEntity.TableName, SystemFilter, null, GetSelected(listOfItems), _columnDescriptors, $"{settingsKey}.Left", $"{settingsKey}.Right");
        }

        public Expression SystemFilter
        {
            get => _systemFilter;
            set => _systemFilter = value;
        }

        /// <summary>
        /// Gets the keys of the currently selected items.
        /// </summary>
        /// <param name="listOfItems">a list of the currently selected items</param>
        private IEnumerable<int> GetSelected(ArrayList listOfItems)
        {
            // The lookup on "Key" ignores case. If the items expose no such property, nothing is
            // yielded and the grid starts with no selection.
            PropertyDescriptor selectedItemProperty = BindingContext[listOfItems].GetItemProperties().Find("Key", true);

            if (selectedItemProperty != null)
            {
                foreach (var listItem in listOfItems)
                {
                    var currentItemAsObject = selectedItemProperty.GetValue(listItem);
                    // The cast throws if an item's Key value is not a boxed int.
                    yield return (int)currentItemAsObject;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="DataRowView"/>s of the items selected in the <see cref="DoubleSelectionPaged"/>.
        /// </summary>
        /// <returns>an array of <see cref="DataRowView"/> objects</returns>
        private DataRowView[] GetSelectedItems()
        {
            // A fresh data set with the entity's schema is filled on every call, so results never
            // include rows from an earlier call.
            DataSet dataSet = InvariantCulture.NewDataSet(null);
            _sourceEntity.FillSchema(dataSet);
            var dataAdapter = _dataService.CreateDataAdapter(dataSet, _sourceEntity.TableName);

            FieldReference primaryKeyFieldReference = new FieldReference(_sourcePrimaryKeyColumnDescriptor.ColumnName);
            Expression selectedValues = _doubleSelection.GetSelectionExpression();

            // When the grid gives no selection expression, the null is passed unchanged to Fill
            // instead of being wrapped in a primary-key In restriction.
            if (!ReferenceEquals(selectedValues, null))
            {
                // Narrows the fill to rows whose primary key is in the grid's selection; for keys
                // 3 and 7, only the rows with those keys are loaded.
                selectedValues = primaryKeyFieldReference.In(selectedValues);
            }

            dataAdapter.Fill(dataSet, selectedValues);

            DataView itemsDataView = new DataView(dataSet.Tables[_sourceEntity.TableName]);
            // The view is copied into an array in its enumeration order, giving an IList of
            // DataRowView that the caller can read by index.
            DataRowView[] dataRows = new DataRowView[itemsDataView.Count];
            int i = 0;
            foreach (DataRowView view in itemsDataView)
            {
                dataRows[i] = view;
                ++i;
            }

            return dataRows;
        }

        /// <summary>
        /// Closes this form.
        /// </summary>
        /// <param name="sender">the sender of this event</param>
        /// <param name="e">ignored parameter</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // The caller checks Form.DialogResult after ShowDialog returns, so this value is what
            // makes it ignore the selection.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes this form.
        /// </summary>
        /// <param name="sender">the sender of this event</param>
        /// <param name="e">ignored parameter</param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // An OK result is the only case in which the caller reads SelectedItems and stores the
            // new selection.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Performs the translation of the controls upon request.
        /// </summary>
        public override void PerformTranslation()
        {
            //Translation
            base.PerformTranslation();

            // Runs after base.PerformTranslation, so these resource strings set the button texts
            // and the form caption.
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            Text = ControlStrings.FilterMultipleSelectionForm_FilterMultipleSelectionFormText;
        }
    }
}
