/*
 * Lets the user choose which contacts are linked to one contact key, using a two-list paged
 * selection control. SetDataBinding stores the data set and key, builds the grid columns and the
 * left-list filter, and seeds the right list from existing Additional_Contact rows via
 * GetSavedSelected. Selection changes mark the screen dirty, except while it is loading. Save
 * re-reads the selected contacts through the data service and hands them to UpdateSelected.
 * UpdateSelected merges the sorted selection with the existing rows, adding link rows for new
 * choices and deleting rows that are no longer chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

using PracticeGrid = TelveTro.Practice.Controls.Grid;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
    public class AssociationSetupScreen : ApplicationScreenBase
    {
        #region Fields (11) 

        /// <summary>
        /// True only inside OnLoad, so selection changes raised while the screen loads do not mark
        /// it dirty.
        /// </summary>
        private bool _loading;

        private DataSet _dataSource;
        /// <summary>
        /// Held as an object because UpdateSelected compares it with Equals and formats it into
        /// filter strings; SetDataBinding stores a boxed int.
        /// </summary>
        private object _childContactKey;
        private DoubleSelectionPaged _contactDoubleSelection;
        private Button _cancelButton;
        private Button _okButton;
        private bool _readOnly;
        private TableLayoutPanel _associationSetupScreenTablelayoutPanel;
        private FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Set by SetDataBinding only when a current data service exists; Save uses it to fetch the
        /// selected contacts.
        /// </summary>
        private IDataService _dataService;
        private System.ComponentModel.IContainer components;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new AssociationSetupScreen.
        /// </summary>
        public AssociationSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion Constructors 

        #region Methods (15) 

        //////////// private ////////////


        private void ContactDoubleSelection_LeftInitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            // Both lists get the same type icon column on the first band.
            PracticeGrid.ContactSearchTextBox.SetupTypeIconColumn(e.Layout.Bands[0]);
        }

        private void ContactDoubleSelection_RightInitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            PracticeGrid.ContactSearchTextBox.SetupTypeIconColumn(e.Layout.Bands[0]);
        }

        private void ContactDoubleSelection_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            // Row setup is shared with ContactMultipleSelectionScreen, using the contact type
            // description column.
            ContactMultipleSelectionScreen.InitializeRowPaged(e, "contact_type__description");
        }

        private void ContactDoubleSelection_SelectionChanged(object sender, EventArgs e)
        {
            if (!_loading)
            {
                SetDirty(true);
            }
        }

        

        //////////// private ////////////


        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // Saves without a prompt, so the Cancel path in Save cannot occur here. The dialog
            // result is set before Close so that the form's OnClosing keeps it.
            Save(false);
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
            Close();
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // Clearing the dirty flag first means the form's OnClosing save finds nothing to save,
            // so the edits are discarded.
            SetDirty(false);
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
            }
            Close();
        }



        

        /// <summary>
        /// OnLoad calls this once per list, so each list gets its own menu instance wired with the
        /// client, office and staff create-on-the-fly delegates.
        /// </summary>
        private static PracticeGrid.AssociationContextMenu CreateAssociationContextMenuStrip()
        {
            var contextMenuStrip = new PracticeGrid.AssociationContextMenu();
            
            contextMenuStrip.CreateClientScreenDelegate =
                PracticeGrid.AssociationSearchTextBox.ClientCreateOnTheFlyScreenDelegate;
            contextMenuStrip.CreateOfficeScreenDelegate =
                PracticeGrid.AssociationSearchTextBox.OfficeCreateOnTheFlyScreenDelegate;
            contextMenuStrip.CreateStaffScreenDelegate =
                PracticeGrid.AssociationSearchTextBox.StaffCreateOnTheFlyScreenDelegate;
            return contextMenuStrip;
        }


        //////////// public ////////////


        /// <summary>
        /// Set or get the read-only state.
        /// </summary>
        [DefaultValue(false), Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Only real changes are forwarded to the selection control.
                if (value != _readOnly)
                {
                    _readOnly = value;
                    _contactDoubleSelection.ReadOnly = value;
                }
            }
        } // end ReadOnly

        /// <summary>
        /// Gets whether the contact selection has been initialized.
        /// </summary>
        public bool IsInitialized
        {
            // Stays false when SetDataBinding had no data service and so never called Initialize.
            get { return _contactDoubleSelection.IsInitialized; }
        } // end IsInitialized

        /// <summary>
        /// Returns false only when the prompt is shown and the user picks Cancel; otherwise it
        /// clears the dirty flag and returns true. Without a prompt the response stays Yes, so a
        /// dirty screen is always written. Answering No returns true but writes nothing.
        /// </summary>
        public bool Save(bool showConfirmationPrompt)
        {
            DialogResult response = DialogResult.Yes;
            if (IsDirty)
            {
                if (showConfirmationPrompt)
                {
                    response = MessageBox.Show(FindForm(), SetupStrings.AssociationSetupScreen_SaveChangesPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }

                if (response == DialogResult.Cancel)
                {
                    return false;
                }
                else if (response == DialogResult.Yes)
                {
                    // Fills a fresh data set that has only the Contact schema with just the
                    // contacts whose keys are in the current selection, so each row passed on
                    // carries full contact data for the merge in UpdateSelected.
                    var temp = InvariantCulture.NewDataSet();
                    ContactEntity.Instance.FillSchema(temp);
                    var dataAdapter = _dataService.CreateDataAdapter(temp, "Contact");
                    dataAdapter.Fill(temp, Fields.ContactKey.In(_contactDoubleSelection.GetSelectionExpression()));
                    
                    var contactDataView = new DataView(temp.Tables["Contact"]);
                    // An array is built because UpdateSelected casts its list argument to
                    // object[].
                    var rows = new DataRowView[contactDataView.Count];
                    var index = 0;
                    foreach (DataRowView rowView in contactDataView)
                    {
                        rows[index] = rowView;
                        index = checked(index + 1);
                    }

                    UpdateSelected(_childContactKey, rows, _dataSource.Tables["Additional_Contact"]);
                }
            }
            SetDirty(false);
            return true;
        }

        /// <summary>
        /// Must run before Save or GetSavedSelected, which read the data set and key stored here.
        /// </summary>
        public void SetDataBinding(DataSet dataSource, int childContactKey)
        {
            _dataSource = dataSource;
            _childContactKey = childContactKey;
            // Column layout shared by both lists; the contact key column is marked as the row's
            // key value.
            var fieldDescriptors = new GridColumnDescriptor[]
            {
                new GridColumnDescriptor(ContactEntity.ContactKeyColumnDescriptor) {IsKeyValue = true},
                new GridColumnDescriptor(ContactEntity.ContactTypeKeyColumnDescriptor) {LabelGetter = () => SetupStrings.AssociationSetupScreen_Type, Width = 0, Proportional = GridColumnWidthOption.Proportional},
                new GridColumnDescriptor(ContactEntity.ContactTypeDescriptionColumnDescriptor) {LabelGetter = () => SetupStrings.AssociationSetupScreen_ContactType},
                new GridColumnDescriptor(ContactEntity.ContactIdColumnDescriptor) {LabelGetter = () => SetupStrings.AssociationSetupScreen_ID, SortOption = GridColumnSortOption.Normal},
                new GridColumnDescriptor(ContactEntity.DescriptionColumnDescriptor) {LabelGetter = () => SetupStrings.AssociationSetupScreen_Description, Width = 2},
            };

            if (!ServiceManager.IsCurrentDataServiceNull())
            {
                _dataService = ServiceManager.CurrentDataService;

                // Left list filter: excludes contacts with type key 3, and excludes status key 2
                // unless the contact is the one being edited.
                var contactTypeIsNotFacility = Fields.ContactTypeKey != 3;
                var contactIsNotInactiveOrTheFacility = Expression.Or(Fields.ContactStatusKey != 2, Fields.ContactKey == (int)_childContactKey);
                Expression leftFilter = Expression.And(contactTypeIsNotFacility, contactIsNotInactiveOrTheFacility);

                // Narrowed further by the office view restriction for the current data service.
                leftFilter = Expression.And(leftFilter, TableModules.Contact.GetMultipleOfficeViewRestriction(_dataService));

                // Do not show the center contact in the results.
                Expression keyFilter = (Fields.ContactKey == (int)_childContactKey);

                // Nothing is bound when no data service is set. In that case IsInitialized stays
                // false, and the form closes from OnClosing without saving.
                _contactDoubleSelection.Initialize(_dataService, ContactEntity.Instance, "Contact", leftFilter, keyFilter, GetSavedSelected(), fieldDescriptors, "AssociationsSetupScreen.ContactDoubleSelectionPaged.Left", "AssociationsSetupScreen.ContactDoubleSelectionPaged.Right");
            }
        } // end SetDataBinding

        /// <summary>
        /// Walks the sorted selection alongside the existing link rows sorted by ParentContactKey,
        /// as a merge of two sorted lists. Equal keys are kept, a selected key smaller than the row
        /// key is added, and a smaller row key is removed. The walk assumes ContactComparer orders
        /// by ascending contact key. Example: existing rows 5 and 9 with selection 5 and 7 keep 5,
        /// add 7, then remove 9.
        /// </summary>
        public static void UpdateSelected(object childContactKey, IList selectedList, DataTable destinationTable)
        {
            var selected = (object[])selectedList;
            Array.Sort(selected, new ContactComparer());
            // Only the rows for this child key, ordered by parent key so they line up with the
            // sorted selection.
            var rows = destinationTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ChildContactKey, childContactKey), AdditionalContactEntity.ParentContactKey);
            var idx = 0;
            var selectedIdx = 0;
            var service = ServiceManager.CurrentDataService;
            while (idx < rows.Length || selectedIdx < selected.Length)
            {
                // Zero means no action in this step, so a contact key of 0 is never added or
                // removed.
                var addKey = 0;
                DataRow rowToAdd = null;
                var removeKey = 0;
                if (idx >= rows.Length)
                {
                    // Existing rows are used up, so each remaining selected contact is an
                    // addition.
                    rowToAdd = ((DataRowView)selected[selectedIdx]).Row;
                    addKey = (int)rowToAdd["contact_KEY"];
                    ++selectedIdx;
                }
                else if (selectedIdx >= selected.Length)
                {
                    // Selection is used up, so each remaining existing row is a removal.
                    removeKey = (int)rows[idx][AdditionalContactEntity.ParentContactKey];
                    ++idx;
                }
                else
                {
                    var currentParentContactKey = (int)rows[idx][AdditionalContactEntity.ParentContactKey];
                    var selectedRow = ((DataRowView)selected[selectedIdx]).Row;
                    var selectedContactKey = (int)selectedRow["contact_KEY"];

                    if (currentParentContactKey == selectedContactKey)
                    {
                        ++idx;
                        ++selectedIdx;
                    }
                    else if (currentParentContactKey > selectedContactKey)
                    {
                        rowToAdd = selectedRow;
                        addKey = selectedContactKey;
                        ++selectedIdx;
                    }
                    else
                    {
                        removeKey = currentParentContactKey;
                        ++idx;
                    }
                }
                // Skips linking the contact to itself. The selected contact row is merged into the
                // destination data set before the link row is added.
                if ((addKey != 0) && !childContactKey.Equals(addKey))
                {
                    //merge the row that we are adding.
                    destinationTable.DataSet.Merge(new DataRow[] { rowToAdd });
                    var row = destinationTable.NewRow();
                    row[AdditionalContactEntity.ChildContactKey] = childContactKey;
                    row[AdditionalContactEntity.ParentContactKey] = addKey;
                    destinationTable.Rows.Add(row);
                }
                if ((removeKey != 0))
                {
                    // idx was already advanced past the row to remove, hence idx - 1.
                    var row = rows[checked(idx - 1)];
                    var parent = row.GetParentRow("FK_Additional_Contact__Contact__parent__contact_KEY");
                    // A link is deleted only when its parent contact is reachable through the
                    // named relation and HasViewRole allows it; otherwise the link stays.
                    if (parent != null && ContactMultipleSelectionScreen.HasViewRole(service, parent))
                    {
                        row.Delete();
                    }
                }
            }
        }// end UpdateSelected

        //////////// protected ////////////


        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                // Reset in finally so that an exception in the base load cannot leave selection
                // changes ignored.
                _loading = true;
                base.OnLoad(e);
                if (!DesignMode)
                {
                    if (ParentForm != null)
                    {
                        // Enter and Esc on the hosting form trigger this screen's OK and Cancel
                        // buttons.
                        ParentForm.AcceptButton = _okButton;
                        ParentForm.CancelButton = _cancelButton;
                    }
                    _contactDoubleSelection.LeftContextMenu = CreateAssociationContextMenuStrip();
                    _contactDoubleSelection.RightContextMenu = CreateAssociationContextMenuStrip();
                }
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Gets the selected values.
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<int> GetSavedSelected()
        {
            // Only current rows are read, so links deleted earlier in this session are not
            // reported as selected.
            var rowView = new DataView(_dataSource.Tables["Additional_Contact"],
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ChildContactKey, _childContactKey), string.Empty, DataViewRowState.CurrentRows);

            var rowEnumerator = rowView.GetEnumerator();
            while (rowEnumerator.MoveNext())
            {
                var row = rowEnumerator.Current as DataRowView;
                if (row != null)
                {
                    // Yielded lazily, so the data set is read when the caller enumerates the
                    // result, not when this method is called.
                    yield return (int)row[AdditionalContactEntity.ParentContactKey];
                }
            }
        }

        /// <summary>
        /// Do the user interface part of string translation.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Button captions come from the shared resource strings.
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }



        //////////// private ////////////

        /// <summary>
        /// Initializes the component. Auto-generated.
        /// </summary>
        private void InitializeComponent()
        {
            this._contactDoubleSelection = new TelveTro.Common.Controls.Grid.DoubleSelectionPaged();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._associationSetupScreenTablelayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._associationSetupScreenTablelayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _contactDoubleSelection
            // 
            this._contactDoubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactDoubleSelection.Location = new System.Drawing.Point(8, 3);
            this._contactDoubleSelection.Margin = new System.Windows.Forms.Padding(0, 3, 1, 0);
            this._contactDoubleSelection.Name = "_contactDoubleSelection";
            this._contactDoubleSelection.ReadOnly = false;
            this._contactDoubleSelection.Size = new System.Drawing.Size(575, 417);
            this._contactDoubleSelection.TabIndex = 3;
            this._contactDoubleSelection.LeftInitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ContactDoubleSelection_LeftInitializeLayout);
            this._contactDoubleSelection.RightInitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ContactDoubleSelection_RightInitializeLayout);
            this._contactDoubleSelection.InitializeRowPaged += new TelveTro.Common.Controls.SetupView.SearchResultsControl.InitializeRowPagedEventHandler(this.ContactDoubleSelection_InitializeRowPaged);
            this._contactDoubleSelection.SelectionChanged += new System.EventHandler(this.ContactDoubleSelection_SelectionChanged);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(501, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(420, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // _associationSetupScreenTablelayoutPanel
            // 
            this._associationSetupScreenTablelayoutPanel.ColumnCount = 3;
            this._associationSetupScreenTablelayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._associationSetupScreenTablelayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._associationSetupScreenTablelayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._associationSetupScreenTablelayoutPanel.Controls.Add(this._contactDoubleSelection, 1, 0);
            this._associationSetupScreenTablelayoutPanel.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this._associationSetupScreenTablelayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._associationSetupScreenTablelayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._associationSetupScreenTablelayoutPanel.MinimumSize = new System.Drawing.Size(75, 23);
            this._associationSetupScreenTablelayoutPanel.Name = "_associationSetupScreenTablelayoutPanel";
            this._associationSetupScreenTablelayoutPanel.RowCount = 4;
            this._associationSetupScreenTablelayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._associationSetupScreenTablelayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._associationSetupScreenTablelayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._associationSetupScreenTablelayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._associationSetupScreenTablelayoutPanel.Size = new System.Drawing.Size(592, 456);
            this._associationSetupScreenTablelayoutPanel.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 424);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(576, 28);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // AssociationSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._associationSetupScreenTablelayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AssociationSetupScreen";
            this.Size = new System.Drawing.Size(592, 456);
            this._associationSetupScreenTablelayoutPanel.ResumeLayout(false);
            this._associationSetupScreenTablelayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose and only when it
            // exists; the base call always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Methods 
    }
    // end AssociationSetupScreen
}
// end namespace TelveTro.Practice.Presentation.Setup
