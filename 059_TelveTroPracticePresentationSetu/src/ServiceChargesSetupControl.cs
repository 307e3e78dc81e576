/*
 * A list of service-charge rows sits beside a detail pane for the row selected in that list. The
 * list grid is bound to the shared ListFacade table, and the editors are bound to a
 * ServiceChargeSetupFacade owned by this control, which holds one loaded row. OnLoad loads the
 * list, loads the first row into the facade and wires both binding managers; later steps compare
 * those managers by ServiceChargeKey to check that list and detail describe the same row. Saves,
 * deletes and adds reload or patch the list after the facade changes. The facade's dirty flag is
 * passed to the base class through IsDirtyChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup of the service charges (the finance charges assessed on overdue balances): a list of
    /// the Service_Charge rows and, beside it, the rate, type, grace days, minimum and maximum
    /// charge and the compound and round options of the selected one.
    /// </summary>
    public class ServiceChargesSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        /// <summary>
        /// Serves as the facade's data set name, the binding data member, the list name in
        /// ListFacade and the prefix of every binding path built by Member.
        /// </summary>
        private const string TableName = ServiceChargeEntity._TableName;

        #region Class Data
        private IContainer components;
        /// <summary>
        /// Created in the constructor and kept for the control's lifetime; every editor binding and
        /// the error provider point at its table.
        /// </summary>
        private readonly ServiceChargeSetupFacade _facade;
        /// <summary>
        /// Both binding managers are assigned only in OnLoad outside design mode; RefreshData,
        /// OnAdd, OnValidateCurrentRow and OnDelete read them without a null check and so rely on
        /// OnLoad having run.
        /// </summary>
        private BindingManagerBase _listBindingManager;
        private BindingManagerBase _itemBindingManager;
        private TableLayoutPanel _tableLayoutPanel;
        private Common.Controls.CaptionHeaderLabel _idHeaderLabel;
        private Common.Controls.CaptionHeaderLabel _infoHeaderLabel;
        private Common.Controls.CaptionLabel _descriptionLabel;
        private UltraTextEditor _descriptionUltraText;
        private Common.Controls.CaptionLabel _typeLabel;
        private Common.Controls.Grid.CommonDropDownList _typeDropDownList;
        private Common.Controls.CaptionLabel _annualRateLabel;
        private SmartCalculatorDropDown _annualRateEditor;
        private Common.Controls.CaptionLabel _graceDaysLabel;
        private NumericUpDown _graceDaysNumericUpDown;
        private Common.Controls.CaptionLabel _minimumBalanceLabel;
        private SmartCalculatorDropDown _minimumBalanceEditor;
        private Common.Controls.CaptionLabel _minimumChargeLabel;
        private SmartCalculatorDropDown _minimumChargeEditor;
        private UltraCheckEditor _useMaximumChargeCheckEditor;
        private SmartCalculatorDropDown _maximumChargeEditor;
        private UltraCheckEditor _compoundCheckEditor;
        private UltraCheckEditor _roundCheckEditor;
        private Controls.PracticeErrorProvider _errorProvider;
        #endregion

        #region Constructor
        public ServiceChargesSetupControl()
        {
            InitializeComponent();

            _facade = new ServiceChargeSetupFacade();
            _facade.DataSetName = TableName;
            _facade.Locale = CultureInfo.InvariantCulture;
            _facade.IsDirtyChanged += facade_IsDirtyChanged;

            // Editor limits follow the column descriptors.
            _descriptionUltraText.MaxLength = ServiceChargeEntity.Description.Precision;
            // Each editor's decimal places come from the column's scale, so a column with scale 2
            // accepts and shows two decimals.
            _annualRateEditor.DecimalDigits = ServiceChargeEntity.AnnualRate.Scale;
            _minimumBalanceEditor.DecimalDigits = ServiceChargeEntity.MinimumBalance.Scale;
            _minimumChargeEditor.DecimalDigits = ServiceChargeEntity.MinimumCharge.Scale;
            _maximumChargeEditor.DecimalDigits = ServiceChargeEntity.MaximumCharge.Scale;
        }
        #endregion

        #region Method/Properties
        /// <summary>
        /// Labels take their captions from the entity metadata for the current UI culture. The
        /// plural caption titles both the list dock and the control, and the facade table's column
        /// captions are set as well, before the base class translates its own parts.
        /// </summary>
        public override void PerformTranslation()
        {
            var culture = Formatter.CurrentUICulture;

            _idHeaderLabel.Text = TelveTro.Practice.Resources.Strings.ServiceChargesSetup_IdentificationSection;
            _infoHeaderLabel.Text = TelveTro.Practice.Resources.Strings.ServiceChargesSetup_ServiceChargeInformationSection;
            _descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.Description);
            _typeLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.ServiceChargeTypeKey);
            _annualRateLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.AnnualRate);
            _graceDaysLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.GraceDays);
            _minimumBalanceLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.MinimumBalance);
            _minimumChargeLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.MinimumCharge);
            _useMaximumChargeCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.UseMaximumCharge);
            _compoundCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.Compound);
            _roundCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, (string)ServiceChargeEntity.Round);

            string caption = DesktopEntityExtensions.GetPluralCaption(culture, TableName);
            ListDockText = caption;
            Text = caption;

            DesktopEntityExtensions.SetCaptions(culture, _facade.ServiceChargeTable, ServiceChargeEntity.Instance);

            base.PerformTranslation();
        }

        /// <summary>
        /// Reloads the list with the forced flag and then reloads the facade with the key of the
        /// current item row. When the item manager has no current row (position -1), only the list
        /// is reloaded.
        /// </summary>
        public void RefreshData()
        {
            // Pending edits are saved, or the prompt is answered, before any reload.
            if (Save(true))
            {
                ListFacade.Instance.LoadList(TableName, true);
                if (_itemBindingManager.Position >= 0)
                {
                    int primaryKey = (int)((DataRowView)_itemBindingManager.Current).Row[(string)ServiceChargeEntity.ServiceChargeKey];
                    _facade.Load(primaryKey);
                }
            }
        }

        /// <summary>
        /// Hands the active list row to the link info so SetLinkInfo can later reactivate it
        /// through ActivateRow after the base class has applied the rest.
        /// </summary>
        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
        }

        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);

            ActivateRow(setupLinkInfo);
        }
        #endregion

        #region Response - Overrides
        protected override string OnGetDeletePrompt()
        {
            return SetupStrings.ServiceChargesSetupControl_ConfirmDeletePrompt;
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            return SetupStrings.ServiceChargesSetupControl_DeleteFailurePrompt;
        }

        protected override string OnGetSavePrompt()
        {
            return SetupStrings.ServiceChargesSetupControl_DoYouWantToSaveChangesPrompt;
        }

        /// <summary>
        /// Text and numeric editors switch through ReadOnly, while the three check boxes switch
        /// through Enabled.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            bool state = !enabled;
            _descriptionUltraText.ReadOnly = state;
            _typeDropDownList.ReadOnly = state;
            _annualRateEditor.ReadOnly = state;
            _graceDaysNumericUpDown.ReadOnly = state;
            // A read-only NumericUpDown still changes its value from its spin buttons, so a zero
            // increment keeps grace days fixed while editing is off.
            _graceDaysNumericUpDown.Increment = state ? 0 : 1;
            _minimumBalanceEditor.ReadOnly = state;
            _minimumChargeEditor.ReadOnly = state;
            _useMaximumChargeCheckEditor.Enabled = enabled;
            // The maximum charge is only entered when it is used.
            _maximumChargeEditor.ReadOnly = state || !_useMaximumChargeCheckEditor.Checked;
            _compoundCheckEditor.Enabled = enabled;
            _roundCheckEditor.Enabled = enabled;

            // On entering edit mode focus goes to the first tab stop of the detail pane. When
            // editing an existing row, it moves only if focus is not already inside that pane, so
            // a field the user clicked keeps the caret.
            if (enabled)
            {
                var doFocus = true;
                if (!AddingItem)
                {
                    doFocus = !IsDescendent(_detailCenterPanel, ActiveControl);
                }
                if (doFocus)
                {
                    FindNextTabStop(this, _detailCenterPanel).Focus();
                }
            }

            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Messages are tried in order: the facade's row error, then its column error, then the
        /// base prompt. Column error and base prompt are consulted only when the row error is empty
        /// and the error provider shows no errors. If the provider does show errors and the row
        /// error is empty, an empty string is returned.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            var errorMessage = _facade.GetRowError();

            if (errorMessage.Length == 0 && !_errorProvider.HasErrors)
            {
                errorMessage = _facade.GetColumnError();

                if (errorMessage.Length == 0)
                {
                    errorMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Order matters here: the facade is initialized and filled with the first list row before
        /// any binding is added, so the editors bind to a table that already holds that row. An
        /// empty list leaves the facade with no loaded row.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                _facade.Initialize();

                ListFacade.Instance.LoadList(TableName, true);

                DataTable table = ListFacade.Instance.Tables[TableName];
                if (table.Rows.Count > 0)
                {
                    _facade.Load((int)table.Rows[0][(string)ServiceChargeEntity.ServiceChargeKey]);
                }

                SetItemTableName(TableName);

                // The item manager tracks the facade table and the list manager tracks the
                // ListFacade table; registering them lets the base class see positions and edits
                // on both sides.
                _itemBindingManager = BindingContext[_facade, TableName];
                _listBindingManager = BindingContext[ListFacade.Instance, TableName];
                DataBindingManagers.Add(_itemBindingManager);
                ListBindingManagers.Add(_listBindingManager);

                _listUltraGrid.DataMember = TableName;
                _listUltraGrid.DataSource = ListFacade.Instance;

                _errorProvider.DataMember = TableName;
                _errorProvider.DataSource = _facade;

                _descriptionUltraText.DataBindings.Add(new Binding("Text", _facade, Member(ServiceChargeEntity.Description)));
                // The type drop-down is filled from the service charge type list before its Value
                // is bound, so the bound key has items to match.
                DropDownListManagerBase.Instance.Configure(_typeDropDownList, ServiceChargeTypeEntity._TableName, true);
                _typeDropDownList.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.ServiceChargeTypeKey));
                _annualRateEditor.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.AnnualRate));
                _annualRateEditor.CalculatorErrorProvider = _errorProvider;
                // Formatting is enabled on this binding only, letting the stored grace-days value
                // be converted to the decimal the NumericUpDown expects.
                _graceDaysNumericUpDown.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.GraceDays), true);
                _minimumBalanceEditor.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.MinimumBalance));
                _minimumBalanceEditor.CalculatorErrorProvider = _errorProvider;
                _minimumChargeEditor.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.MinimumCharge));
                _minimumChargeEditor.CalculatorErrorProvider = _errorProvider;
                _useMaximumChargeCheckEditor.DataBindings.Add("Checked", _facade, Member(ServiceChargeEntity.UseMaximumCharge));
                _maximumChargeEditor.DataBindings.Add("Value", _facade, Member(ServiceChargeEntity.MaximumCharge));
                _maximumChargeEditor.CalculatorErrorProvider = _errorProvider;
                _compoundCheckEditor.DataBindings.Add("Checked", _facade, Member(ServiceChargeEntity.Compound));
                _roundCheckEditor.DataBindings.Add("Checked", _facade, Member(ServiceChargeEntity.Round));
            }
        }

        /// <summary>
        /// The key is assigned only when the new item row does not already hold an int (for example
        /// while it is still null). The same key is then written into the current list row, so
        /// OnValidateCurrentRow finds the two rows equal.
        /// </summary>
        protected override bool OnAdd()
        {
            bool added = base.OnAdd();

            // The new row gets a key at once; the list row gets the same key so the two stay
            // matched while the item is added.
            string column = ServiceChargeEntity.ServiceChargeKey;
            var itemRow = _itemBindingManager.Current as DataRowView;
            if (itemRow != null && !(itemRow[column] is int))
            {
                itemRow[column] = _facade.AllocateUniqueIdentifier(ServiceChargeEntity.Instance);
                var listRow = _listBindingManager.Current as DataRowView;
                if (listRow != null)
                {
                    listRow[column] = itemRow[column];
                }
            }

            return added;
        }

        /// <summary>
        /// The facade loads the row before the base class handles the rest of the load, so base
        /// logic sees the new data.
        /// </summary>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            _facade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// Facade changes are rolled back first, then the base class resets its own edit state.
        /// </summary>
        protected override bool OnUndo()
        {
            _facade.Undo();

            return base.OnUndo();
        }

        /// <summary>
        /// A manager at position -1 counts as no row, which fails the check. Keys are compared with
        /// Equals on the boxed values: list key 7 and item key 7 pass, while 7 against 9 shows the
        /// message, refreshes and returns false.
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            DataRowView listRow = _listBindingManager.Position >= 0 ? _listBindingManager.Current as DataRowView : null;
            DataRowView itemRow = _itemBindingManager.Position >= 0 ? _itemBindingManager.Current as DataRowView : null;

            string column = ServiceChargeEntity.ServiceChargeKey;
            // The detail pane no longer matches the list selection: the user is told and the data
            // is refreshed.
            if (listRow == null || itemRow == null || !listRow[column].Equals(itemRow[column]))
            {
                MessageBox.Show(
                    FindForm(),
                    TelveTro.Practice.Resources.Strings.ServiceChargesSetup_ItemNoLongerAvailable,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK);
                RefreshData();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Traces for picking the next row with five rows: active index 4 (last) selects index 3;
        /// active index 2 selects index 3; a single row at index 0 selects nothing. On success the
        /// facade loads the chosen row, the deleted key's rows are removed from the list table, and
        /// the chosen row is activated. On failure the facade's changes are rejected.
        /// </summary>
        protected override bool OnDelete()
        {
            var itemRow = (DataRowView)_itemBindingManager.Current;
            var entityKey = (int)itemRow[(string)ServiceChargeEntity.ServiceChargeKey];

            // The row to select next is picked before deleting: the following row, or the previous
            // one when the last row is deleted.
            UltraGridRow selectNextRow = null;
            if (_listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1)
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    selectNextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                selectNextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }

            if (_facade.Delete(entityKey))
            {
                if (selectNextRow != null)
                {
                    _facade.Load((int)selectNextRow.Cells[(string)ServiceChargeEntity.ServiceChargeKey].Value);
                }

                DataTable listTable = ListFacade.Instance.Tables[TableName];
                // The filter matches rows whose ServiceChargeKey equals the deleted key. Select
                // returns an array, so rows can be removed from the table while the loop runs.
                foreach (DataRow row in listTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ServiceChargeEntity.ServiceChargeKey, entityKey)))
                {
                    listTable.Rows.Remove(row);
                }
                if (selectNextRow != null)
                {
                    selectNextRow.Activate();
                }

                return true;
            }

            _facade.RejectChanges();
            return false;
        }

        /// <summary>
        /// The list is reloaded only after the facade reports a successful save; a failed save
        /// leaves the list as it was and returns false.
        /// </summary>
        protected override bool OnSave()
        {
            if (_facade.Save())
            {
                // The list is reloaded so it shows the saved description and any new row.
                ListFacade.Instance.LoadList(TableName, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Text passed in for a new item, when not empty, is placed in the description after the
        /// base class has started the add.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            if (newItem.Length > 0)
            {
                _descriptionUltraText.Text = newItem;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Mirrors the facade's dirty flag into the base control whenever it changes, which is how
        /// bound edits reach the save prompts.
        /// </summary>
        private void facade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_facade.IsDirty);
        }

        private void UseMaximumChargeCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            // The description editor's ReadOnly flag stands in for "not editing", because
            // OnEditStateChanged sets it together with the other editors. The maximum charge is
            // therefore writable only when editing is on and the box is checked, the same rule
            // applied in OnEditStateChanged.
            _maximumChargeEditor.ReadOnly = _descriptionUltraText.ReadOnly || !_useMaximumChargeCheckEditor.Checked;
        }

        /// <summary>
        /// Builds a binding path of the table name, a dot and the column name, e.g. TableName
        /// followed by ".Description" for the description column.
        /// </summary>
        private static string Member(DataColumnDescriptor column)
        {
            return StringFormatter.Format("{0}.{1}", TableName, (string)column);
        }
        #endregion

        #region ISetupScreenControl interface
        /// <summary>
        /// Explicit interface member that forwards to the control's own Size in both directions.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get { return Size; }
            set { Size = value; }
        }
        #endregion

        #region Infrastructure
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Amount editors start right-aligned, read-only and filling their cell; OnEditStateChanged
        /// lifts ReadOnly when editing begins.
        /// </summary>
        private static SmartCalculatorDropDown NewAmountEditor(string name, int tabIndex)
        {
            var appearance = new Infragistics.Win.Appearance();
            appearance.TextHAlignAsString = "Right";
            return new SmartCalculatorDropDown
            {
                Appearance = appearance,
                CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList,
                Dock = DockStyle.Fill,
                Name = name,
                ReadOnly = true,
                Size = new Size(206, 21),
                TabIndex = tabIndex,
                UseSymbols = true
            };
        }

        private static Common.Controls.CaptionLabel NewLabel(string name, int tabIndex)
        {
            return new Common.Controls.CaptionLabel { AutoSize = true, Dock = DockStyle.Fill, Name = name, Size = new Size(90, 28), TabIndex = tabIndex };
        }

        /// <summary>
        /// Builds the editors and styles the inherited panels and the list grid, which allows
        /// single-row selection and no adding, deleting or in-place editing. The detail editors sit
        /// in a five-column table: an 8-pixel margin, an auto-sized label column, two 50% columns
        /// and a 12-pixel margin. Header labels span all five columns. Eleven 28-pixel rows are
        /// followed by an 8-pixel spacer row, and tab indexes run label then editor from 0 to 15.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();

            _idHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            _infoHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            _descriptionLabel = NewLabel("_descriptionLabel", 0);
            _descriptionUltraText = new UltraTextEditor();
            _typeLabel = NewLabel("_typeLabel", 2);
            _typeDropDownList = new Common.Controls.Grid.CommonDropDownList();
            _annualRateLabel = NewLabel("_annualRateLabel", 4);
            _annualRateEditor = NewAmountEditor("_annualRateEditor", 5);
            _graceDaysLabel = NewLabel("_graceDaysLabel", 6);
            _graceDaysNumericUpDown = new NumericUpDown();
            _minimumBalanceLabel = NewLabel("_minimumBalanceLabel", 8);
            _minimumBalanceEditor = NewAmountEditor("_minimumBalanceEditor", 9);
            _minimumChargeLabel = NewLabel("_minimumChargeLabel", 10);
            _minimumChargeEditor = NewAmountEditor("_minimumChargeEditor", 11);
            _useMaximumChargeCheckEditor = new UltraCheckEditor();
            _maximumChargeEditor = NewAmountEditor("_maximumChargeEditor", 13);
            _compoundCheckEditor = new UltraCheckEditor();
            _roundCheckEditor = new UltraCheckEditor();
            _errorProvider = new Controls.PracticeErrorProvider();
            _tableLayoutPanel = new TableLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((ISupportInitialize)this._listUltraGrid).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((ISupportInitialize)this._descriptionUltraText).BeginInit();
            ((ISupportInitialize)this._typeDropDownList).BeginInit();
            ((ISupportInitialize)this._graceDaysNumericUpDown).BeginInit();
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // base panels
            // 
            _detailPanel.BackColor = Color.FromArgb(195, 218, 249);
            _detailPanel.Size = new Size(564, 406);
            _detailCenterPanel.BackColor = SystemColors.ControlLightLight;
            _detailCenterPanel.Controls.Add(_tableLayoutPanel);
            _detailCenterPanel.Size = new Size(558, 341);
            _detailTopPanel.BackColor = SystemColors.Control;
            _detailTopPanel.Size = new Size(558, 32);
            _detailTopPanel.Visible = false;
            _detailBottomPanel.Location = new Point(0, 375);
            _detailBottomPanel.Size = new Size(560, 31);
            _detailBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
            _detailBorderPanel.Size = new Size(560, 375);
            _listPanel.BackColor = Color.FromArgb(195, 218, 249);
            _listPanel.Size = new Size(212, 406);
            _listCenterPanel.BackColor = SystemColors.Control;
            _listCenterPanel.Size = new Size(210, 344);
            // 
            // _listUltraGrid
            // 
            _listUltraGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            _listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            _listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _listUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            _listUltraGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            _listUltraGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            _listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            _listUltraGrid.DisplayLayout.Override.NullText = "";
            rowAlternateAppearance.BackColor = SystemColors.Control;
            _listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
            rowAppearance.BackColor = SystemColors.Window;
            rowAppearance.BorderColor = SystemColors.ControlDark;
            _listUltraGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
            _listUltraGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            _listUltraGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            _listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            _listUltraGrid.Size = new Size(210, 344);
            _listBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
            _listBorderPanel.Size = new Size(212, 375);
            // 
            // editors
            // 
            _idHeaderLabel.Dock = DockStyle.Fill;
            _idHeaderLabel.Name = "_idHeaderLabel";
            _infoHeaderLabel.Dock = DockStyle.Fill;
            _infoHeaderLabel.Name = "_infoHeaderLabel";
            _descriptionUltraText.Dock = DockStyle.Fill;
            _descriptionUltraText.Name = "_descriptionUltraText";
            _descriptionUltraText.TabIndex = 1;
            _typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            _typeDropDownList.Dock = DockStyle.Fill;
            _typeDropDownList.Name = "_typeDropDownList";
            _typeDropDownList.Size = new Size(206, 22);
            _typeDropDownList.TabIndex = 3;
            _annualRateEditor.ImpliedDecimal = ImpliedDecimalType.Percent;
            _graceDaysNumericUpDown.Dock = DockStyle.Fill;
            _graceDaysNumericUpDown.Maximum = 999;
            _graceDaysNumericUpDown.Name = "_graceDaysNumericUpDown";
            _graceDaysNumericUpDown.TabIndex = 7;
            _graceDaysNumericUpDown.TextAlign = HorizontalAlignment.Right;
            _useMaximumChargeCheckEditor.Dock = DockStyle.Fill;
            _useMaximumChargeCheckEditor.Name = "_useMaximumChargeCheckEditor";
            _useMaximumChargeCheckEditor.TabIndex = 12;
            _useMaximumChargeCheckEditor.CheckedChanged += UseMaximumChargeCheckEditor_CheckedChanged;
            _compoundCheckEditor.Dock = DockStyle.Fill;
            _compoundCheckEditor.Name = "_compoundCheckEditor";
            _compoundCheckEditor.TabIndex = 14;
            _roundCheckEditor.Dock = DockStyle.Fill;
            _roundCheckEditor.Name = "_roundCheckEditor";
            _roundCheckEditor.TabIndex = 15;
            _errorProvider.ContainerControl = this;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoScroll = true;
            _tableLayoutPanel.AutoScrollMinSize = new Size(450, 300);
            _tableLayoutPanel.ColumnCount = 5;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            _tableLayoutPanel.Controls.Add(_idHeaderLabel, 0, 0);
            _tableLayoutPanel.SetColumnSpan(_idHeaderLabel, 5);
            _tableLayoutPanel.Controls.Add(_descriptionLabel, 1, 1);
            _tableLayoutPanel.Controls.Add(_descriptionUltraText, 2, 1);
            _tableLayoutPanel.SetColumnSpan(_descriptionUltraText, 2);
            _tableLayoutPanel.Controls.Add(_infoHeaderLabel, 0, 2);
            _tableLayoutPanel.SetColumnSpan(_infoHeaderLabel, 5);
            _tableLayoutPanel.Controls.Add(_typeLabel, 1, 3);
            _tableLayoutPanel.Controls.Add(_typeDropDownList, 2, 3);
            _tableLayoutPanel.Controls.Add(_annualRateLabel, 1, 4);
            _tableLayoutPanel.Controls.Add(_annualRateEditor, 2, 4);
            _tableLayoutPanel.Controls.Add(_graceDaysLabel, 1, 5);
            _tableLayoutPanel.Controls.Add(_graceDaysNumericUpDown, 2, 5);
            _tableLayoutPanel.Controls.Add(_minimumBalanceLabel, 1, 6);
            _tableLayoutPanel.Controls.Add(_minimumBalanceEditor, 2, 6);
            _tableLayoutPanel.Controls.Add(_minimumChargeLabel, 1, 7);
            _tableLayoutPanel.Controls.Add(_minimumChargeEditor, 2, 7);
            _tableLayoutPanel.Controls.Add(_useMaximumChargeCheckEditor, 1, 8);
            _tableLayoutPanel.Controls.Add(_maximumChargeEditor, 2, 8);
            _tableLayoutPanel.Controls.Add(_compoundCheckEditor, 1, 9);
            _tableLayoutPanel.Controls.Add(_roundCheckEditor, 1, 10);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Location = new Point(5, 5);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new Padding(8, 8, 0, 0);
            _tableLayoutPanel.RowCount = 12;
            for (int i = 0; i < 11; i++)
                _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanel.Size = new Size(548, 331);
            _tableLayoutPanel.TabIndex = 16;
            // 
            // ServiceChargesSetupControl
            // 
            this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ServiceChargesSetupControl";
            this.Size = new Size(776, 432);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailCenterPanel.PerformLayout();
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((ISupportInitialize)this._listUltraGrid).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((ISupportInitialize)this._descriptionUltraText).EndInit();
            ((ISupportInitialize)this._typeDropDownList).EndInit();
            ((ISupportInitialize)this._graceDaysNumericUpDown).EndInit();
            ((ISupportInitialize)this._errorProvider).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
