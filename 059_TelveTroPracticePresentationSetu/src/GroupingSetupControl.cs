/*
 * Edits one lookup table at a time, chosen by assigning BusinessEntity. The grid on the list side
 * binds to that table in the shared ListFacade, and the detail editors bind to the same table name
 * in a GroupingSetupFacade that holds the row being edited. Setting BusinessEntity drops the old
 * bindings, loads the list and its first item, and creates the list and item binding managers. The
 * save, delete, add, validate and refresh overrides all work through those two managers, so
 * BusinessEntity must be set before any of them runs. Prompts and titles are picked by table name,
 * with glossary terms filled in.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataSharing;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class GroupingSetupControl : DoubleSetupControl, ISetupScreenControl
    {

        #region Private Variables

        /// <summary>
        /// Entity whose table the control is editing; null means nothing is bound and the add, edit
        /// and delete buttons are disabled.
        /// </summary>
        private EntityBase _businessEntity = null;
        /// <summary>
        /// Binding manager over the entity's table in ListFacade.Instance; its Current row is the
        /// grid selection.
        /// </summary>
        protected BindingManagerBase _listBindingManager = null;
        /// <summary>
        /// Binding manager over the same table name in the grouping facade; its Current row is the
        /// item shown in the detail editors.
        /// </summary>
        protected BindingManagerBase _itemBindingManager = null;
        /// <summary>
        /// Loads, saves, deletes and undoes the single item being edited, and carries the row and
        /// column errors shown in prompts.
        /// </summary>
        protected GroupingSetupFacade _groupingSetupFacade = null;
        private global::TelveTro.Common.Controls.CaptionLabel _idLabel;
        private global::TelveTro.Practice.Controls.EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private global::TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private PracticeErrorProvider _descriptionErrorProvider;
        /// <summary>
        /// Moved off-screen when an entity is bound; its list is the item manager and its
        /// SelectedValue is bound to the list table's key, linking the list position to the item
        /// side.
        /// </summary>
        private ComboBox _keyComboBox;
        /// <summary>
        /// Backing field for DisplayIdInformation; also drives the ID editor's TabStop and Enabled
        /// state when an entity is bound.
        /// </summary>
        private bool _displayIdInformation = false;
        private bool _displayInvoiceDescription = false;
        private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        /// <summary>
        /// Filter applied to the grid and the item view; only FilterComparisionOperator.Equals is
        /// accepted when it is applied.
        /// </summary>
        private FilterCondition _listFilterCondition = null;
        private Panel _groupingPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private TelveTro.Common.Controls.CaptionLabel _longDescriptionLabel;
        private TelveTro.Practice.Controls.VariableText.VariableTexEditorControl _longDescriptionVariableTextEditorControl;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates its own grouping facade; the other constructor lets a caller supply one.
        /// </summary>
        public GroupingSetupControl() : this(new GroupingSetupFacade())
        {
        }

        public GroupingSetupControl(GroupingSetupFacade facade)
        {
            // The facade is stored before the dirty handler is attached, so any IsDirtyChanged
            // event from it marks this control dirty.
            _groupingSetupFacade = facade;
            //Avoid cyclomatic complexity CA1502 Avoid excessive complexity, pulled out to lambda
            _groupingSetupFacade.IsDirtyChanged += (sender, e) => SetDirty(true);
            // Child controls exist only after this call, so the setter below and the Validated
            // subscription must come after it.
            InitializeComponent();
            // Hides the invoice description label and editor by default; a caller can show them
            // again through the property.
            DisplayInvoiceDescription = false;
            // Copies the description into an empty long description when a new row's description
            // is validated.
            _descriptionUltraTextEditor.Validated += _descriptionUltraTextEditor_Validated;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Forwards to ListDockText, the caption of the list area.
        /// </summary>
        public string ListName
        {
            get { return ListDockText;}
            set { ListDockText = value;}
        }

        /// <summary>
        /// Forwards to ListDockTextVisible.
        /// </summary>
        public bool ShowListName
        {
            get { return ListDockTextVisible;}
            set { ListDockTextVisible = value;}
        }

        /// <summary>
        /// Rebinds the whole control to a new entity.
        /// </summary>
        public EntityBase BusinessEntity
        {
            get { return _businessEntity;}
            set
            {
                // Any pending edit on the previous entity is cancelled before its bindings are
                // torn down below.
                CancelCurrentEdit();

                _businessEntity = value;

                string itemType = string.Empty;
                // Buttons are enabled only when there is an entity to act on.
                if (_businessEntity != null)
                {
                    itemType = _businessEntity.TableName;
                    _addButton.Enabled = true;
                    _editButton.Enabled = true;
                    _deleteButton.Enabled = true;
                }
                else
                {
                    _addButton.Enabled = false;
                    _editButton.Enabled = false;
                    _deleteButton.Enabled = false;
                }

                // Keeps the key combo box out of view; it stays only to carry bindings.
                _keyComboBox.Left = -100;
                // Clear Datasources
                this.DataBindings.Clear();
                // Every existing binding is cleared so the editors and grid hold nothing from the
                // previous table before the new one is bound.
                this.DataBindingManagers.Clear();
                this._idEnhancedUltraTextEditor.DataBindings.Clear();
                this._descriptionUltraTextEditor.DataBindings.Clear();
                this._keyComboBox.DataBindings.Clear();
                this._longDescriptionVariableTextEditorControl.DataBindings.Clear();
                this._listUltraGrid.DataMember = null;
                this._listUltraGrid.DataSource = null;


                // Receives an empty string when the entity is null.
                SetItemTableName(itemType);
                // With no entity, the editors are blanked and the method stops before any facade
                // work or new bindings.
                if (_businessEntity == null)
                {
                    this._idEnhancedUltraTextEditor.Text = string.Empty;
                    this._descriptionUltraTextEditor.Text = string.Empty;
                    return;
                }
                // Set Display ID property
                DisplayIdInformation = _businessEntity.IdentifierName.EndsWith("_id", StringComparison.Ordinal);
                // The ID editor is shown and reachable only when the identifier column name ends
                // in "_id" by an ordinal, case-sensitive match. For example, "department_id" shows
                // it and "Department_ID" does not.
                _idEnhancedUltraTextEditor.TabStop = _displayIdInformation;
                _idEnhancedUltraTextEditor.Enabled = _displayIdInformation;

                // Associate facade with entity

                _groupingSetupFacade.BusinessEntity = _businessEntity;
                // The facade is initialized only after it has been given the entity.
                _groupingSetupFacade.Initialize();

                // Load data
                ListFacade.Instance.LoadList(itemType, true);

                // The list table is read only after LoadList has filled it for this table name.
                DataTable itemTable = ListFacade.Instance.Tables[itemType];
                // An empty list loads no item. Otherwise the first row's key, cast to int, is
                // loaded so the detail view starts on the first grid row.
                if (itemTable.Rows.Count > 0)
                {
                    _groupingSetupFacade.Load((int)itemTable.Rows[0][_businessEntity.PrimaryKeyName]);
                }

                // Bind error provider
                _descriptionErrorProvider.BindToDataAndErrors(_groupingSetupFacade, itemType);

                // Bind list and item managers
                _listBindingManager = this.BindingContext[ListFacade.Instance, itemType];
                // Both managers use the same table name but different sources. The list manager
                // tracks the grid row and the item manager tracks the facade row.
                _itemBindingManager = this.BindingContext[_groupingSetupFacade, itemType];

                // These collections register the managers with the base setup control.
                ListBindingManagers.Add(_listBindingManager);
                DataBindingManagers.Add(_itemBindingManager);

                // Bind grid control
                _listUltraGrid.DataMember = itemType;
                // DataMember is set before DataSource so the grid binds straight to this table.
                _listUltraGrid.DataSource = ListFacade.Instance;

                // Bind display Id
                if (DisplayIdInformation)
                {
                    // The ID editor length is capped at the facade column's MaxLength; OnAddItem
                    // also uses this limit.
                    this._idEnhancedUltraTextEditor.MaxLength = _groupingSetupFacade.Tables[itemType].Columns[_businessEntity.IdentifierName].MaxLength;
                    this._idEnhancedUltraTextEditor.DataBindings.Add(
                        new Binding("Text", _groupingSetupFacade, _businessEntity.TableName + "." + _businessEntity.IdentifierName));
                }
                // The description length comes from the facade column named by
                // DepartmentEntity.Description, while the binding below uses the literal column
                // "description".
                this._descriptionUltraTextEditor.MaxLength = _groupingSetupFacade.Tables[itemType].Columns[DepartmentEntity.Description].MaxLength;
                this._descriptionUltraTextEditor.DataBindings.Add(
                    new Binding("Text", _groupingSetupFacade, _businessEntity.TableName + ".description"));

                // Bind combobox control to data source in order to simulate current row index management
                _keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);

                // Display and value member are both the primary key column of the item rows.
                _keyComboBox.DisplayMember = _businessEntity.PrimaryKeyName;

                _keyComboBox.ValueMember = _businessEntity.PrimaryKeyName;
                // SelectedValue follows the primary key of the list's current row. On a failed
                // delete, OnDelete writes the key back here.
                _keyComboBox.DataBindings.Add("SelectedValue",
                                              ListFacade.Instance,
                                              StringFormatter.Format("{0}.{1}",
                                                                     itemType,
                                                                     _businessEntity.PrimaryKeyName));
                // The long description is bound only when the facade table has that column. Its
                // visibility is controlled separately by DisplayInvoiceDescription.
                if (_groupingSetupFacade.Tables[itemType].Columns.Contains("long_description"))
                {
                    this._longDescriptionVariableTextEditorControl.DataBindings.Add(
                                          "Text", _groupingSetupFacade, StringFormatter.Format("{0}.{1}", _businessEntity.TableName, "long_description"));
                }
            }
        }

        #region ListFilterCondition property

        /// <summary>
        /// Holds the list filter condition; assigning a different instance reapplies filters to the
        /// grid and the item view.
        /// </summary>
        public FilterCondition ListFilterCondition
        {
            get { return _listFilterCondition; }
            set
            {
                // Uses reference equality, so reassigning the same object does nothing, while an
                // equal but separate object is applied again.
                if (!ReferenceEquals(value, _listFilterCondition))
                {
                    _listFilterCondition = value;
                    this.OnListFilterConditionChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Shows or hides the invoice description label and editor; OnEditStateChanged only toggles
        /// that editor's read-only state when this is true.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayInvoiceDescription
        {
            get{ return _displayInvoiceDescription;}
            set
            {
                _displayInvoiceDescription = value;
                _longDescriptionLabel.Visible = value;
                _longDescriptionVariableTextEditorControl.Visible = value;
            }
        }

        /// <summary>
        /// Shows or hides the ID label and editor; the BusinessEntity setter sets this from the
        /// identifier column name.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayIdInformation
        {
            get
            {
                return _displayIdInformation;
            }
            set
            {
                _displayIdInformation = value;
                _idLabel.Visible = value;
                _idEnhancedUltraTextEditor.Visible = value;
            }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Picks the delete confirmation text by exact, case-sensitive table name. Singular
        /// glossary terms are filled in where the string needs them, and any other table falls back
        /// to the base prompt. Needs a bound entity.
        /// </summary>
        protected override string OnGetDeletePrompt()
        {
            switch (_businessEntity.TableName)
            {
                case "Activity_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteActivityCategory,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ActivityCategory).Singular);
                case "Billing_Rate_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteStaffRate,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Department":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteDepartment,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular);
                case "Lost_Reason":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteLostReason;
                case "Lost_To":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteLostTo;
                case "Recurring_Bill":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteRecurringBillDescription;
                case "Referral_Source":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteReferralSource;
                case "Tracking_Description":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteTrackingDescription;
                case "Staff_Level":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteStaffLevel,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
                case "Staff_Locator_Status":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteStaffAvailability,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Staff_Skill_Area":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteStaffSkillArea,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Staff_Skill_Rating":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteStaffSkillRating,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Entity":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteClientEntity,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientEntity).Singular);
                case "Contact_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteContactCategory,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactCategory).Singular);
                case "Custom_Grouping":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteListItem;
                case "Engagement_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteEngagementType,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType).Singular);
                case "Won_Reason":
                    return SetupStrings.GroupingSetupControl_ConfirmDeleteWonReason;
                case "Education_Sponsor":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteCpeSponsor, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                case "Education_Accountancy_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteCpeAccountancyCategory, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                case "Education_Accountancy_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_ConfirmDeleteCpeAccountancyType, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                default:
                    return base.OnGetDeletePrompt();
            }
        }

        /// <summary>
        /// Save confirmation counterpart of OnGetDeletePrompt, using the same table names and
        /// glossary substitutions and falling back to the base prompt.
        /// </summary>
        protected override string OnGetSavePrompt()
        {
            switch (_businessEntity.TableName)
            {
                case "Activity_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesActivityCategory,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ActivityCategory).Singular);
                case "Billing_Rate_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesStaffRate,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Department":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesDepartment,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular);
                case "Lost_Reason":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesLostReason;
                case "Lost_To":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesLostTo;
                case "Recurring_Bill":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesRecurringBillDescription;
                case "Referral_Source":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesReferralSource;
                case "Tracking_Description":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesTrackingDescription;
                case "Staff_Level":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesStaffLevel,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
                case "Staff_Locator_Status":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesStaffAvailability,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Staff_Skill_Area":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesStaffSkillArea,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Staff_Skill_Rating":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesStaffSkillRating,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                case "Entity":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesClientEntity,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientEntity).Singular);
                case "Contact_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesContactCategory,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactCategory).Singular);
                case "Custom_Grouping":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesListItem;
                case "Engagement_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesEngagementType,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType).Singular);
                case "Won_Reason":
                    return SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesWonReason;
                case "Education_Sponsor":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesCpeSponsor, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                case "Education_Accountancy_Category":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyCategory, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                case "Education_Accountancy_Type":
                    return StringFormatter.Format(SetupStrings.GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyType, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Cpe).Singular);
                default:
                    return base.OnGetSavePrompt();
            }
        }

        /// <summary>
        /// Changes the editors' read-only state before the base class reacts, then places focus
        /// when editing starts.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            this._idEnhancedUltraTextEditor.ReadOnly = !enabled;
            this._descriptionUltraTextEditor.ReadOnly = !enabled;
            // The long description editor is only switched when it is displayed.
            if (DisplayInvoiceDescription)
            {
                this._longDescriptionVariableTextEditorControl.ReadOnly = !enabled;
            }
            
            base.OnEditStateChanged(enabled);

            if (enabled)
            {
                // When the ID editor already has focus, focus goes to its parent and back so the
                // focus step below starts again.
                if ((this.ActiveControl == this._idEnhancedUltraTextEditor))
                {
                    // The button was just clicked.  Set focus to something else so
                    // that we can properly set focus later.
                    this._idEnhancedUltraTextEditor.Parent.Focus();
                    this._idEnhancedUltraTextEditor.Focus();
                }

                // Determine if focus ius already set in the detail center panel.
                bool focusSet = false;
                // During an add, focusSet stays false, so focus always moves to the first tab
                // stop. In an edit, a control the user already focused in the detail panel keeps
                // focus.
                if (!AddingItem)
                {
                    focusSet = IsDescendent(this._detailCenterPanel, this.ActiveControl);
                }

                // If focus has already been set (by the user), don't put the cursor in the first control.
                if (!focusSet)
                {
                    // Focuses the control that FindNextTabStop returns for the detail center
                    // panel.
                    this.FindNextTabStop(this, this._detailCenterPanel).Focus();
                }
            }
        }

        /// <summary>
        /// Returns the facade's row error first. Only when that is empty and the error provider has
        /// no errors does it try the column error, and then the base prompt. If the provider has
        /// errors, the row error is returned even when it is empty, so the provider's markings are
        /// left to show the problem.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string errorText = _groupingSetupFacade.GetRowError();
            if (errorText.Length <= 0 && !_descriptionErrorProvider.HasErrors)
            {
                errorText = _groupingSetupFacade.GetColumnError();
                if (errorText.Length <= 0)
                {
                    errorText = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }
            return errorText;
        }

        /// <summary>
        /// Returns the first non-empty row error in the facade's copy of the entity table, or the
        /// base prompt when there is none.
        /// </summary>
        protected override string OnGetDeleteFailurePrompt()
        {
            DataTable table = _groupingSetupFacade.Tables[_businessEntity.TableName];
            if (table.HasErrors)
            {
                DataRow[] rows = table.GetErrors();
                foreach (DataRow row in rows)
                {
                    if (row.RowError.Length > 0)
                    {
                        return row.RowError;
                    }
                }
            }
            return base.OnGetDeleteFailurePrompt();
        }

        /// <summary>
        /// The facade is loaded before the base class handles the key, so the bound editors already
        /// show the new item.
        /// </summary>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            _groupingSetupFacade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// Saves the item and, on success, copies the saved values back into the list row so the
        /// grid matches without a full reload.
        /// </summary>
        protected override bool OnSave()
        {
            // Used to find out where we are after save
            string id = _descriptionUltraTextEditor.Text;
            // The text used to find the saved row afterwards is the ID when it is displayed, and
            // otherwise the description.
            if (DisplayIdInformation)
            {
                id = _idEnhancedUltraTextEditor.Text;
            }
            // The list row is captured before Save, because saving can change the facade rows.
            DataRowView drv = (DataRowView)_listBindingManager.Current;

            // If save is successful, update pk field for list and item
            if (_groupingSetupFacade.Save())
            {
                // Finds the saved row by comparing its identifier column with the captured text
                // using the current culture's comparer. Key, identifier and description are copied
                // into the list row, the edit is ended, and AcceptChanges clears the list row's
                // modified state.
                foreach (DataRow row in _groupingSetupFacade.Tables[_businessEntity.TableName].Rows)
                {
                    // Update position in grid
                    if (Formatter.CurrentCulture.CompareInfo.Compare(row.Field<string>(_businessEntity.IdentifierName),
                                                                     id) == 0)
                    {
                        drv[_businessEntity.PrimaryKeyName] = row[_businessEntity.PrimaryKeyName];
                        drv[_businessEntity.IdentifierName] = row[_businessEntity.IdentifierName];
                        drv[ActivityEntity.Description] = row[ActivityEntity.Description];
                        this._listBindingManager.EndCurrentEdit();
                        drv.Row.AcceptChanges();

                        SetDirty(false);

                        return true;
                    }
                }
                // If no facade row matches, the list is reloaded from source and control continues
                // to the shared failure path below.
                ListFacade.Instance.LoadList(_businessEntity.TableName, true);
            }
            // Glossary-translates the facade errors so the failure prompt shows translated text.
            OnHasErrors();
            return false;
        }

        /// <summary>
        /// Restores the facade values and clears the dirty flag before the base class handles the
        /// undo.
        /// </summary>
        protected override bool OnUndo()
        {
            _groupingSetupFacade.Undo();
            SetDirty(false);
            return base.OnUndo();
        }

        /// <summary>
        /// Checks that the list's current row and the item's current row have the same primary key.
        /// If either manager has no position, or the keys differ (for example the list is on 7 and
        /// the item holds 9), the user is told the item is gone, the data is refreshed and false is
        /// returned.
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            DataRowView drv1 = null;
            if (_listBindingManager.Position >= 0)
            {
                drv1 = _listBindingManager.Current as DataRowView;
            }
            DataRowView drv2 = null;
            if (_itemBindingManager.Position >= 0)
            {
                drv2 = _itemBindingManager.Current as DataRowView;
            }

            string pkField = _businessEntity.PrimaryKeyName;
            if (drv1 == null || drv2 == null || !drv1[pkField].Equals(drv2[pkField]))
            {
                MessageBox.Show(
                    this.FindForm(),
                    SetupStrings.GroupingSetupControl_ItemNoLongerAvailablePrompt,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK);
                RefreshData();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Deletes the current item and picks a grid row to move to afterwards.
        /// </summary>
        protected override bool OnDelete()
        {
            DataRowView drv = (DataRowView)_itemBindingManager.Current;
            int id = (int)drv[_businessEntity.PrimaryKeyName];
            UltraGridRow newGridRow = null;
            // If the active row is not the last one, the next row is chosen; otherwise the
            // previous one. With three rows, active index 0 picks index 1 and active index 2 picks
            // index 1. A single row leaves newGridRow null.
            if (this._listUltraGrid.ActiveRow.Index < this._listUltraGrid.Rows.Count - 1)
            {
                // Not last item in grid, so even if first item is deleted, this item will be shifted to first item
                newGridRow = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index + 1];
            }
            else
            {
                if (this._listUltraGrid.ActiveRow.Index > 0)
                {
                    newGridRow = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index - 1];
                }
            }

            // On success, the neighbour is loaded into the facade. The matching rows are then
            // removed from the shared list table by a key filter built with
            // DataSetExpressionFormatter, and the neighbour is activated in the grid.
            if (_groupingSetupFacade.Delete(id))
            {
                // Item was deleted, so reload into item view
                if (newGridRow != null)
                {
                    _groupingSetupFacade.Load((int)(newGridRow.Cells[_businessEntity.PrimaryKeyName].Value));
                }

                // Delete attached list item
                string filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", _businessEntity.PrimaryKeyName, id);
                foreach (DataRow row in ListFacade.Instance.Tables[_businessEntity.TableName].Select(filter))
                {
                    ListFacade.Instance.Tables[_businessEntity.TableName].Rows.Remove(row);
                }

                // With no neighbour (the only row was deleted), the grid selection is left alone.
                if (newGridRow != null)
                {
                    // Move selection
                    newGridRow.Activate();
                }

                return true;
            }
            else
            {
                // We were unable to delete the item.
                _groupingSetupFacade.RejectChanges();

                // restore current item selection.
                _keyComboBox.SelectedValue = id;

                OnHasErrors();
                return false;
            }
        }

        /// <summary>
        /// After the base class adds a row, new list and item rows get default values.
        /// </summary>
        protected override bool OnAdd()
        {
            bool result = base.OnAdd();
            if (result)
            {
                // Set defaults
                if (_listFilterCondition != null &&
                    _listFilterCondition.ComparisionOperator == FilterComparisionOperator.Equals)
                {
                    ((DataRowView)_listBindingManager.Current).Row[_listFilterCondition.Column.Key] = _listFilterCondition.CompareValue;
                    ((DataRowView)_itemBindingManager.Current).Row[_listFilterCondition.Column.Key] = _listFilterCondition.CompareValue;
                }
                // A key is allocated here only when the entity has exactly one key column and no
                // auto-number override. The same value goes into the list row and the item row,
                // which keeps OnValidateCurrentRow's key comparison true.
                if (this.BusinessEntity.PrimaryKeyAutoNumberOverride == false && this.BusinessEntity.PrimaryKeyColumnNames.Count() == 1)
                {
                    int id = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(this.BusinessEntity);
                    ((DataRowView)_listBindingManager.Current).Row[this.BusinessEntity.PrimaryKeyName] = id;
                    ((DataRowView)_itemBindingManager.Current).Row[this.BusinessEntity.PrimaryKeyName] = id;
                }
                // Commits the defaults and key into the item row.
                _itemBindingManager.EndCurrentEdit();
            }
            return result;
        }

        /// <summary>
        /// Puts the text typed when adding into the ID editor if possible, and otherwise into the
        /// description.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            // If searched on an empty string, don't need to do anything
            if (newItem.Length > 0)
            {
                // We can't auto-populate the display ids.  The user needs to define them.
                if (DisplayIdInformation &&
                    newItem.Length <= _groupingSetupFacade.Tables[_businessEntity.TableName].Columns[_businessEntity.IdentifierName].MaxLength)
                {
                    // The ID route is taken only when IDs are shown and the text fits the ID
                    // column. With a maximum of 10, "ABC" goes here and a 12-character text goes
                    // to the description.
                    this._idEnhancedUltraTextEditor.Text = newItem;
                }
                else
                {
                    // Text isn't long enough for "Display ID".  Put this data in description field.
                    if (newItem.Length > this._descriptionUltraTextEditor.MaxLength)
                    {
                        // Text is too long.  Truncate
                        this._descriptionUltraTextEditor.Text = newItem.Substring(0, this._descriptionUltraTextEditor.MaxLength);
                    }
                    else
                    {
                        // Long enough
                        this._descriptionUltraTextEditor.Text = newItem;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every row error and column error in the facade tables with its glossary
        /// translation, in place.
        /// </summary>
        private void OnHasErrors()
        {
            if (_groupingSetupFacade.HasErrors)
            {
                foreach (DataTable tableWithErrors in _groupingSetupFacade.Tables)
                {
                    if (tableWithErrors.HasErrors)
                    {
                        DataRow[] rowsWithErrors = tableWithErrors.GetErrors();
                        foreach (DataRow rowWithErrors in rowsWithErrors)
                        {
                            rowWithErrors.RowError = GlossaryTerms.Instance.Translate(rowWithErrors.RowError);
                            DataColumn[] colsInError = rowWithErrors.GetColumnsInError();
                            foreach (DataColumn colInError in colsInError)
                            {
                                rowWithErrors.SetColumnError(
                                    colInError.ColumnName,
                                    GlossaryTerms.Instance.Translate(rowWithErrors.GetColumnError(colInError.ColumnName)));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the list filter to the grid and to the item view's DataView so both show the
        /// same rows.
        /// </summary>
        private void OnListFilterConditionChanged()
        {
            // Does nothing while the grid has no column filters yet; the grid's InitializeLayout
            // handler calls this method again later.
            if (_listUltraGrid.Rows.ColumnFilters.Count > 0)
            {
                // Clear all existing column filters
                if (_listFilterCondition == null)
                {
                    // A null condition clears every grid column filter. The item view's RowFilter
                    // is not changed here.
                    _listUltraGrid.Rows.ColumnFilters.ClearAllFilters();
                }
                else
                {
                    // The grid filter is added before the operator is checked, so an unsupported
                    // operator throws only after the grid has it.
                    _listUltraGrid.Rows.ColumnFilters[_listFilterCondition.Column.Key].FilterConditions.Add(_listFilterCondition.ComparisionOperator,
                                                                                                       _listFilterCondition.CompareValue);
                    string comparison;
                    switch (_listFilterCondition.ComparisionOperator)
                    {
                        case FilterComparisionOperator.Equals:
                            comparison = " = ";
                            break;
                        default:
                            throw new ArgumentException("Grouping setup control only supports equal comparison operator.");
                    }

                    // The item manager is used as a CurrencyManager whose list is a DataView. For
                    // a key column "department_id" and value 5, RowFilter becomes "department_id =
                    // 5".
                    var setItemBindingManager = _itemBindingManager as CurrencyManager;
                    ((DataView)setItemBindingManager.List).RowFilter = _listFilterCondition.Column.Key + comparison + _listFilterCondition.CompareValue;
                }
            }
        }

        /// <summary>
        /// Sets the label texts and, when an entity is bound, a table-specific title for both the
        /// control text and the list caption.
        /// </summary>
        public override void PerformTranslation()
        {
            _identificationHeaderLabel.Text = SetupStrings.StandardTextSetupControl_IdentificationHeaderLabelText;

            _idLabel.Text = SetupStrings.GroupingSetupControl_IDLabel;
            _descriptionLabel.Text = SetupStrings.GroupingSetupControl_DescriptionLabel;
            _longDescriptionLabel.Text = SetupStrings.GroupingSetupControl_InvoiceDescriptionLabel;

            if (_businessEntity != null)
            {
                string title;
                switch (_businessEntity.TableName)
                {
                    case "Billing_Rate_Type":
                        title = StringFormatter.Format(SetupStrings.GroupingSetupControl_StaffRateDescriptionTitle, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                        break;
                    case "Department":
                        title = StringFormatter.Format(SetupStrings.GroupingSetupControl_StaffDepartmentTitle, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Plural);
                        break;
                    case "Recurring_Bill":
                        title = SetupStrings.GroupingSetupControl_RecurringBillDescriptionTitle;
                        break;
                    case "Staff_Locator_Status":
                        title = StringFormatter.Format(SetupStrings.GroupingSetupControl_StaffAvailabilityTitle, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                        break;
                    case "Entity":
                        title = StringFormatter.Format(SetupStrings.GroupingSetupControl_ClientEntityTitle, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientEntity).Plural);
                        break;
                    case "Custom_Grouping":
                        title = SetupStrings.GroupingSetupControl_ListItemTitle;
                        break;
                    default:
                        // Tables without a custom title use the entity's plural caption in the
                        // current UI culture.
                        title = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, _businessEntity.TableName);
                        break;
                }
                
                Text = title;
                ListDockText = title;
                this._longDescriptionVariableTextEditorControl.PerformTranslation();
                DesktopEntityExtensions.SetCaptions(Formatter.CurrentUICulture, _groupingSetupFacade, _businessEntity);
                // Runs after the captions change so auto-scroll uses the table's new preferred
                // size.
                TelveTro.Common.Controls.Tools.SetAutoScroll(this.tableLayoutPanel1, tableLayoutPanel1.PreferredSize);
            }
            base.PerformTranslation();
        }

        #region ISetupScreenControl Members

        /// <summary>
        /// This method reloads the current item and list control row data
        /// </summary>
        public void RefreshData()
        {
            // Reloads only when Save(true) reports success. The list is reloaded first, then the
            // item at the item manager's current key is loaded again.
            if (Save(true))
            {
                ListFacade.Instance.LoadList(_businessEntity.TableName, true);
                if (_itemBindingManager.Position >= 0)
                {
                    int id = (int)((DataRowView)_itemBindingManager.Current).Row[_businessEntity.PrimaryKeyName];
                    _groupingSetupFacade.Load(id);
                }
            }
        }

        #region ISetupScreenLink Members

        // Entity link setup prep
        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            // Passes the primary key value of the current list row to the link target as its
            // starting item.
            setupLinkInfo.InitialItemKey = this.GetCurrentValueFromList(this.BusinessEntity.PrimaryKeyName);
        }

        // Entity link setup complete
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            // After the base class processes the link info, the grid row matching the linked key
            // is activated.
            this.ActivateRow(_businessEntity.PrimaryKeyName, setupLinkInfo, null);
        }

        #endregion

        #endregion

        /// <summary>
        /// Reapplies the list filter whenever the grid builds its layout, which may happen after
        /// the condition was set.
        /// </summary>
        private void _listUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            OnListFilterConditionChanged();
        }

        /// <summary>
        /// For a row still in the Added state, copies the description into the long description if
        /// that is null or empty. A new row described "Tax" with no invoice text gets "Tax" there;
        /// existing rows are never changed.
        /// </summary>
        private void _descriptionUltraTextEditor_Validated(object sender, EventArgs e)
        {
            bool isAdded = false;
            if (_itemBindingManager.Position >= 0)
            {
                isAdded = ((DataRowView)_itemBindingManager.Current).Row.RowState == DataRowState.Added;
            }

            if (isAdded)
            {
                string val = _longDescriptionVariableTextEditorControl.Value as String;
                if (String.IsNullOrEmpty(val))
                {
                    _longDescriptionVariableTextEditorControl.Value = _descriptionUltraTextEditor.Value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Forwards the interface's Size to the control's own Size.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }
    }
}
