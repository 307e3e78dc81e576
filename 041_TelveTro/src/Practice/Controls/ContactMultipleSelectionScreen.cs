/*
 * Shows a screen where the user picks contacts with a two-grid paged selection control, then
 * returns the picked contacts as rows. Initialize builds the grid columns, narrows the caller's
 * filter by the office view restriction, stores the data service and passes everything to the
 * control; LoadData is a shortcut that starts from a list of FilterSelectItem keys. GetSelected
 * depends on the data service stored by Initialize, so Initialize must run first. Static helpers
 * map contact types to privilege checks and set type icons and tooltips on grid rows. The layout
 * handlers make both grids show the same three columns, and OK and Cancel set the parent form's
 * DialogResult and close the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.SmartControls.SmartCombo;
using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls
{
    [System.CLSCompliant(false)]
    public class ContactMultipleSelectionScreen : ApplicationScreenBase
    {
        #region Public Properties
        /// <summary>
        /// Forwards to the double-selection control; the screen keeps no flag of its own.
        /// </summary>
        public bool IsInitialized => _doubleSelectionControl.IsInitialized;
        #endregion

        #region Constructor
        protected internal ContactMultipleSelectionScreen()
        {
            InitializeComponent();
        }
        #endregion

        #region Extended ApplicationScreenBase Methods
        /// <summary>
        /// Hooking AcceptButton and CancelButton lets Enter and Escape trigger OK and Cancel;
        /// nothing is hooked when the screen is not hosted in a form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            System.Windows.Forms.Form parentForm = ParentForm;
            if (parentForm != null)
            {
                parentForm.AcceptButton = _okButton;
                parentForm.CancelButton = _cancelButton;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// initialSelectionEnumerator gives the contact keys that start out selected. This is the
        /// only place _dataService is set, and GetSelected needs it.
        /// </summary>
        protected void Initialize(
          IDataService dataService,
          Expression systemFilter,
          IEnumerable<int> initialSelectionEnumerator)
        {
            // The key column is flagged as the row identity. The type key column has a fixed width
            // of 0, so it takes no space but its value stays in the row for the icon helpers that
            // read contact_type_KEY.
            GridColumnDescriptor[] columnDescriptors = new GridColumnDescriptor[5]
            {
        new GridColumnDescriptor(ContactEntity.ContactKeyColumnDescriptor)
        {
          IsKeyValue = true
        },
        new GridColumnDescriptor(ContactEntity.ContactTypeKeyColumnDescriptor)
        {
          Label = ControlStrings.ContactMultipleSelectionScreen_TypeColumnHeader,
          Width = 0,
          Proportional = GridColumnWidthOption.Fixed
        },
        new GridColumnDescriptor(ContactEntity.ContactTypeDescriptionColumnDescriptor)
        {
          Label = ControlStrings.ContactMultipleSelectionScreen_TypeColumnHeader
        },
        new GridColumnDescriptor(ContactEntity.FileAsColumnDescriptor)
        {
          Label = ControlStrings.ContactMultipleSelectionScreen_FileAsColumnHeader
        },
        new GridColumnDescriptor(ContactEntity.CompanyColumnDescriptor)
        {
          Label = ControlStrings.ContactMultipleSelectionScreen_CompanyColumnHeader,
          Width = 2
        }
            };
            // The caller's filter is combined with the multiple-office view restriction before
            // either grid is filled.
            systemFilter &= Contact.GetMultipleOfficeViewRestriction(dataService);
            _dataService = dataService;
            // The two trailing strings identify the left and right grids to the control.
            _doubleSelectionControl.Initialize(_dataService, ContactEntity.Instance, "Contact", systemFilter, null, initialSelectionEnumerator, columnDescriptors, "AdditionalContactsSetupScreen.ContactDoubleSelection.Left", "AdditionalContactsSetupScreen.ContactDoubleSelection.Right");
        }

        /// <summary>
        /// Checks office rights on one specific contact row, unlike HasBasicViewRole, which checks
        /// only the privilege for a contact type.
        /// </summary>
        public static bool HasViewRole(IDataService dataService, DataRow contactRow)
        {
            return Contact.HasOfficeViewRights(dataService, contactRow);
        }

        /// <summary>
        /// Each of the four known types maps to its own view privilege; any other value returns
        /// false.
        /// </summary>
        public static bool HasBasicViewRole(ContactType contactType)
        {
            switch (contactType)
            {
                case ContactType.Client:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_View);
                case ContactType.Office:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Office_View);
                case ContactType.Staff:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View);
                case ContactType.Standalone:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_View);
                default:
                    return false;
            }
        }

        public static bool HasEditRole(IDataService dataService, DataRow contactRow)
        {
            return Contact.HasOfficeEditRights(dataService, contactRow);
        }

        /// <summary>
        /// Same mapping as HasBasicViewRole, but with the edit privileges.
        /// </summary>
        public static bool HasBasicEditRole(ContactType contactType)
        {
            switch (contactType)
            {
                case ContactType.Client:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit);
                case ContactType.Office:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Office_Edit);
                case ContactType.Staff:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit);
                case ContactType.Standalone:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_Edit);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Standalone contacts have no separate add privilege here, so the standalone edit
        /// privilege decides.
        /// </summary>
        public static bool HasAddRole(ContactType contactType)
        {
            switch (contactType)
            {
                case ContactType.Client:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Add);
                case ContactType.Office:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Office_Add);
                case ContactType.Staff:
                    return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
                case ContactType.Standalone:
                    return HasBasicEditRole(ContactType.Standalone);
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when the user holds the view privilege for at least one ContactType value; values
        /// outside the four handled cases count as false.
        /// </summary>
        public static bool HasAnyBasicViewRole() => Enum.GetValues(typeof(ContactType)).Cast<ContactType>().Any(HasBasicViewRole);

        /// <summary>
        /// The paged grid reads the type from the underlying DataRow rather than from a grid cell.
        /// </summary>
        public static void InitializeRowPaged(SearchResultsControl.InitializeRowPagedEventArgs e, string iconColumnName)
        {
            ContactType contactType = (ContactType)e.DataRow["contact_type_KEY"];
            SetIconAndToolTip(e.Row, contactType, iconColumnName);
        }

        public static void InitializeRow(InitializeRowEventArgs e, string iconColumnName)
        {
            ContactType contactType = (ContactType)e.Row.Cells["contact_type_KEY"].Value;
            SetIconAndToolTip(e.Row, contactType, iconColumnName);
        }

        /// <summary>
        /// Overload for grids whose type key column has a name other than contact_type_KEY.
        /// </summary>
        public static void InitializeRow(InitializeRowEventArgs e, string contactTypeKeyColumnName, string typeIconColumnName)
        {
            ContactType contactType = (ContactType)e.Row.Cells[contactTypeKeyColumnName].Value;
            SetIconAndToolTip(e.Row, contactType, typeIconColumnName);
        }

        /// <summary>
        /// The row tooltip copies the cell tooltip, so hovering anywhere on the row shows the
        /// contact type text.
        /// </summary>
        private static void SetIconAndToolTip(UltraGridRow row, ContactType contactType, string iconColumnName)
        {
            UltraGridCell cell = row.Cells[iconColumnName];
            cell.Appearance.Image = ContactTypeImage.GetContactTypeImage(contactType);
            cell.ToolTipText = ContactTypeComparer.GetContactTypeText(contactType);
            row.ToolTipText = cell.ToolTipText;
        }

        /// <summary>
        /// Builds an empty DataSet with the Contact schema and fills it with the contacts whose key
        /// is in the control's current selection. Each row is then returned as a DataRowView in a
        /// plain array. For example, if the selection holds keys 5 and 9, the array has two views
        /// in the order the DataView yields them.
        /// </summary>
        internal IList GetSelected()
        {
            DataSet selectedSetBeingFilled = InvariantCulture.NewDataSet();
            ContactEntity.Instance.FillSchema(selectedSetBeingFilled, false);
            ICommonDataService dataService = _dataService;
            DataSet targetDataSet = selectedSetBeingFilled;
            ICommonDataAdapter commonDataAdapter = dataService.CreateDataAdapter(targetDataSet, "Contact", (bool?)null, 231, "GetSelected", "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.Practice.Controls\\ContactMultipleSelectionScreen.cs");
            commonDataAdapter.Fill(selectedSetBeingFilled, Fields.ContactKey.In(_doubleSelectionControl.GetSelectionExpression()));
            // A DataView with no sort or filter yields the rows in table order.
            DataView view = new DataView(selectedSetBeingFilled.Tables["Contact"]);
            DataRowView[] dataRowViewArray = new DataRowView[view.Count];
            int index = 0;
            foreach (DataRowView dataRowView in view)
            {
                dataRowViewArray[index] = dataRowView;
                ++index;
            }
            return dataRowViewArray;
        }

        /// <summary>
        /// Uses the current data service and no extra filter; the starting selection comes from the
        /// items' keys.
        /// </summary>
        internal void LoadData(ArrayList listOfItems) => Initialize(ServiceManager.CurrentDataService, null, GetSelected(listOfItems));

        /// <summary>
        /// The iterator is lazy, so the cast to FilterSelectItem runs only when the control
        /// enumerates it. Any item of another type throws InvalidCastException at that point.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<int> GetSelected(ArrayList listOfItems)
        {
            foreach (FilterSelectItem listOfItem in listOfItems)
                yield return listOfItem.Key;
        }
        #endregion
        /// <summary>
        /// Set only by Initialize and read by GetSelected.
        /// </summary>
        private TelveTro.Common.DataService.ICommonDataService _dataService;
        protected DoubleSelectionPaged _doubleSelectionControl;
        protected System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button _okButton;
        private System.ComponentModel.IContainer components;

        #region Event Handlers
        private void ContactDoubleSelection_LeftInitializeLayout(object sender, InitializeLayoutEventArgs e) => InternalInitializeLayout(e);

        private void ContactDoubleSelection_RightInitializeLayout(object sender, InitializeLayoutEventArgs e) => InternalInitializeLayout(e);

        /// <summary>
        /// Both grids share this setup, so they show the same columns. After the type icon column
        /// is set up, the type description, file-as and company columns are placed at positions 1
        /// to 3 and every other column is hidden. The file-as and company cells are disabled so
        /// they cannot be edited, and the file-as caption comes from the glossary term.
        /// </summary>
        private static void InternalInitializeLayout(InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            ContactSearchTextBox.SetupTypeIconColumn(band);
            ColumnEnumerator enumerator = band.Columns.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UltraGridColumn current = enumerator.Current;
                    if (current.Key == "contact_type__description")
                    {
                        current.Header.VisiblePosition = 1;
                        current.Hidden = false;
                        current.Width = 100;
                    }
                    else if (current.Key == "file_as")
                    {
                        current.Header.VisiblePosition = 2;
                        current.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.FileAs).Singular;
                        current.CellActivation = Activation.Disabled;
                        current.SortIndicator = SortIndicator.None;
                        current.Hidden = false;
                        current.Width = 250;
                    }
                    else if (current.Key == "company")
                    {
                        current.Header.VisiblePosition = 3;
                        current.CellActivation = Activation.Disabled;
                        current.Hidden = false;
                        current.Width = 250;
                    }
                    else
                        current.Hidden = true;
                }
            }
            finally
            {
                // The column enumerator is disposed only when it implements IDisposable, just as a
                // foreach loop would do.
                if (enumerator is IDisposable disposable)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Paged rows put the type icon on the type description column.
        /// </summary>
        private void ContactDoubleSelection_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e) => InitializeRowPaged(e, "contact_type__description");

        /// <summary>
        /// Sets DialogResult on the hosting form before closing, so the caller can tell Cancel from
        /// OK.
        /// </summary>
        protected virtual void CancelButton_Click(object sender, EventArgs e)
        {
            if (ParentForm != null)
                ParentForm.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Callers that get OK are expected to read the chosen contacts through GetSelected.
        /// </summary>
        protected virtual void OkButton_Click(object sender, EventArgs e)
        {
            if (ParentForm != null)
                ParentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs after the base translation so the button captions come from the current resource
        /// strings.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _cancelButton.Text = Strings.Cancel;
            _okButton.Text = Strings.OK;
        }
        #endregion

        /// <summary>
        /// The components container is disposed only when it exists; base disposal runs every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table has 8-pixel side gutters, with the grid in the stretching top row and the
        /// buttons in a 28-pixel row. The right-to-left flow puts Cancel at the right edge and OK
        /// to its left.
        /// </summary>
        private void InitializeComponent()
        {
            _doubleSelectionControl = new TelveTro.Common.Controls.Grid.DoubleSelectionPaged();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _doubleSelectionControl
            // 
            _doubleSelectionControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _doubleSelectionControl.Location = new System.Drawing.Point(8, 3);
            _doubleSelectionControl.Margin = new System.Windows.Forms.Padding(0, 3, 1, 0);
            _doubleSelectionControl.Name = "_doubleSelectionControl";
            _doubleSelectionControl.ReadOnly = false;
            _doubleSelectionControl.Size = new System.Drawing.Size(575, 417);
            _doubleSelectionControl.TabIndex = 3;
            _doubleSelectionControl.LeftInitializeLayout += ContactDoubleSelection_LeftInitializeLayout;
            _doubleSelectionControl.RightInitializeLayout += ContactDoubleSelection_RightInitializeLayout;
            _doubleSelectionControl.InitializeRowPaged += ContactDoubleSelection_InitializeRowPaged;
            // 
            // _cancelButton
            // 
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _cancelButton.Location = new System.Drawing.Point(501, 3);
            _cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 5;
            _cancelButton.Click += CancelButton_Click;
            // 
            // _okButton
            // 
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _okButton.Location = new System.Drawing.Point(420, 3);
            _okButton.MinimumSize = new System.Drawing.Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 4;
            _okButton.Click += OkButton_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.Controls.Add(_doubleSelectionControl, 1, 0);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 2);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            tableLayoutPanel1.Size = new System.Drawing.Size(592, 456);
            tableLayoutPanel1.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_okButton);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(8, 424);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(576, 28);
            flowLayoutPanel1.TabIndex = 4;
            // 
            // ContactMultipleSelectionScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "ContactMultipleSelectionScreen";
            Size = new System.Drawing.Size(592, 456);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
