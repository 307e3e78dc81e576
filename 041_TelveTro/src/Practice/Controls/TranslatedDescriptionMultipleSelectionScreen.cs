/*
 * Shows a paged double-selection list of one entity's rows, with its primary key and a description
 * column whose cell values are translated through the glossary as rows page in. LoadData must run
 * first: it resolves the entity and its column descriptors from the current data service and
 * initializes the double-selection control with the preselected keys. GetSelected later queries
 * the database for the rows whose keys are in the control's selection and returns them as
 * DataRowView objects. The OK and Cancel buttons set the parent form's DialogResult and close the
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;
using Infragistics.Win.UltraWinGrid;

#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Controls
{
    /// <summary>This control is used exclusively with the SetupView module to handle
    /// entity tables that have a column called Code and also have 
    /// TermReview data entries, i.e. entries to the table System which columns are
    /// TermReviewTable and TermReviewColumn referencing the table name and 
    /// the Code name.</summary>
    [CLSCompliant(false)]
    public class TranslatedDescriptionMultipleSelectionScreen : ApplicationScreenBase
    {
        #region Methods
        /// <summary>
        /// These fields are set by LoadData and read by GetSelectedItems and the row handler, so
        /// LoadData has to run, with a data service present, before a selection is read.
        /// </summary>
        private ICommonDataService _dataService;
        private IEntity _sourceEntity;
        private DataColumnDescriptor _sourcePrimaryKeyColumnDescriptor;
        private DataColumnDescriptor _sourceDescriptionColumnDescriptor;
        private string _displayMemberToTranslate;

        internal TranslatedDescriptionMultipleSelectionScreen()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            // Delegates to the double-selection control; the hosting form refuses to close while
            // this is false.
            get { return _doubleSelectionControl.IsInitialized; }
        }

        internal System.Collections.IList GetSelected()
        {
            return GetSelectedItems();
        }

        internal void LoadData(string listName, string displayMemberToTranslate, Expression systemFilter, ArrayList listOfItems)
        {
            // Stored before the data service check, so the row handler knows the column even when
            // the rest of the loading is skipped.
            _displayMemberToTranslate = displayMemberToTranslate;
            // Without a current data service the method does nothing more, and the entity and
            // descriptor fields stay null.
            if (!ServiceManager.IsCurrentDataServiceNull())
            {
                _dataService = ServiceManager.CurrentDataService;
                _dataService.TryGetEntity(listName, out _sourceEntity);

                // The entity's primary key and the display member must both be columns of the
                // entity; the descriptors are looked up by name.
                _sourcePrimaryKeyColumnDescriptor = _sourceEntity.ColumnDescriptors[_sourceEntity.PrimaryKeyName];
                _sourceDescriptionColumnDescriptor = _sourceEntity.ColumnDescriptors[displayMemberToTranslate];

                // Builds two grid columns: the key column flagged as the key value, and the
                // description column with width 2 and a label getter that is evaluated on each
                // call, so the label follows the current UI culture.
                GridColumnDescriptor[] columnDescriptors = new[]
                                                               {
                                                                   new GridColumnDescriptor(_sourcePrimaryKeyColumnDescriptor)
                                                                   {
                                                                       IsKeyValue = true
                                                                   },
                                                                   new GridColumnDescriptor(_sourceDescriptionColumnDescriptor)
                                                                   {
                                                                       LabelGetter =
                                                                           () => DesktopEntityExtensions.GetCaption(
                                                                               Formatter.CurrentUICulture,
                                                                               _sourceEntity.TableName,
                                                                               displayMemberToTranslate),
                                                                       Width = 2,
                                                                   }
                                                               };

                // Splitter positions are stored under names derived from the list name; for
                // example, "X" gives "X.DoubleSelection.Left" and "X.DoubleSelection.Right".
                string leftVerticalSplitterPropertyName = listName + ".DoubleSelection" + ".Left";
                string rightVerticalSplitterPropertyName = listName + ".DoubleSelection" + ".Right";
                // GetSelected(listOfItems) is a lazy iterator, so the keys are read only when the
                // control enumerates it.
                _doubleSelectionControl.Initialize(_dataService, (CommonEntityBase)_sourceEntity,
                    _sourceEntity.TableName, systemFilter, null, GetSelected(listOfItems),
                    columnDescriptors, leftVerticalSplitterPropertyName,
                    rightVerticalSplitterPropertyName);
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Makes Enter and Esc on the hosting form trigger OK and Cancel; skipped when the
            // screen has no parent form.
            Form parentForm = ParentForm;
            if (parentForm != null)
            {
                parentForm.AcceptButton = _okButton;
                parentForm.CancelButton = _cancelButton;
            }
            _doubleSelectionControl.InitializeRowPaged += DoubleSelection_InitializeRowPaged;
        }

        /// <summary>Gets the keys of the items specified.</summary>
        protected IEnumerable<int> GetSelected(ArrayList listOfItems)
        {
            // The Key property is found through the binding context's item properties, matching
            // without regard to case; if the items have no such property, no keys are yielded.
            PropertyDescriptor selectedItemProperty = BindingContext[listOfItems]
                .GetItemProperties()
                .Find("Key", true);
            if (selectedItemProperty != null)
            {
                foreach (object i in listOfItems)
                {
                    object selectedItem = selectedItemProperty.GetValue(i);
                    // Each Key value must be a boxed int, otherwise the cast throws
                    // InvalidCastException during enumeration.
                    yield return (int)selectedItem;
                }
            }
        }

        private DataRowView[] GetSelectedItems()
        {
            // A new data set with the entity's schema receives only the selected rows.
            DataSet ds = InvariantCulture.NewDataSet(null);
            _sourceEntity.FillSchema(ds, false);

            // When we later call Update() rather than Fill(), the fk constraints 
            // for the TermReview* columns which have null values will be checked and
            // rejected. Hence the call to get the adapter without constraints check.
            ICommonDataAdapter getAllRolesAdapter = _dataService.CreateDataAdapter(ds, _sourceEntity.TableName, null);
            // Filters on primary key IN the control's current selection expression, so the rows
            // reflect the database at the time of the call.
            FieldReference sourcePrimaryKey = new FieldReference(_sourcePrimaryKeyColumnDescriptor.ColumnName);
            getAllRolesAdapter.Fill(ds, sourcePrimaryKey.In(_doubleSelectionControl.GetSelectionExpression()));
            DataView dataView = new DataView(ds.Tables[_sourceEntity.TableName]);
            // The view's rows are copied into an array that the form hands out as an IList; the
            // checked increment throws OverflowException rather than wrapping.
            DataRowView[] selectedItems = new DataRowView[dataView.Count];
            int index = 0;
            foreach (DataRowView item in dataView)
            {
                selectedItems[index] = item;
                index = checked(index + 1);
            }
            return selectedItems;
        }

        /// <summary>Implements double selection control event InitializeRowPaged.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoubleSelection_InitializeRowPaged(object sender, InitializeRowPagedEventArgs e)
        {
            // The as cast yields null for DBNull or any other non-string value, and such cells are
            // left unchanged.
            string description = e.Row.Cells[_displayMemberToTranslate].Value as string;
            if (description != null)
            {
                // The translated text replaces the cell value shown in the grid row.
                e.Row.Cells[_displayMemberToTranslate].Value =
                        GlossaryTerms.Instance.Translate(description, null, null);
            }
        }

        /// <summary>Closes current screen/form.</summary>
        protected virtual void CancelButton_Click(object sender, System.EventArgs e)
        {
            // DialogResult is set only when the screen is hosted in a form; the screen closes
            // either way.
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        /// <summary>Saves the entity selected values and closes the screen / form.</summary>
        protected virtual void OkButton_Click(object sender, System.EventArgs e)
        {
            if (ParentForm != null)
            {
                // The OK result alone marks acceptance; the selection is read later through
                // SelectedItems.
                ParentForm.DialogResult = DialogResult.OK;
            }
            Close();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // The button texts come from the shared resource strings and are applied again on each
            // translation pass.
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }

        #endregion

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These controls are protected, so derived screens can reach the selection control and the
        /// buttons.
        /// </summary>
        protected DoubleSelectionPaged _doubleSelectionControl;
        protected System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected System.Windows.Forms.Button _okButton;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support - do not modify
        /// the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this._doubleSelectionControl = new DoubleSelectionPaged();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _doubleSelectionControl
            // 
            this._doubleSelectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._doubleSelectionControl.Location = new System.Drawing.Point(8, 3);
            this._doubleSelectionControl.Margin = new System.Windows.Forms.Padding(0, 3, 1, 0);
            this._doubleSelectionControl.Name = "_doubleSelectionControl";
            this._doubleSelectionControl.ReadOnly = false;
            this._doubleSelectionControl.Size = new System.Drawing.Size(575, 418);
            this._doubleSelectionControl.TabIndex = 3;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(498, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(417, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(11, 424);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(573, 29);
            this.flowLayoutPanel1.TabIndex = 16;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Controls.Add(this._doubleSelectionControl, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(592, 456);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // TranslatedDescriptionMultipleSelectionScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TranslatedDescriptionMultipleSelectionScreen";
            this.Size = new System.Drawing.Size(592, 456);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
