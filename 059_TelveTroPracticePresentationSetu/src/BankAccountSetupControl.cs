/*
 * Drives a setup screen for bank accounts: a list grid bound to the "Bank_Account" table held by
 * ListFacade, beside a detail panel bound to a BankAccountSetupFacade that holds and saves one
 * account at a time. OnLoad loads the list, loads the first listed key into the facade, and
 * creates and registers the two binding managers with the base class. The overridden add, load,
 * save, delete and undo hooks keep the list and the detail in step: the facade owns edits and
 * persistence, and after a save or delete the matching list row is patched or removed in place
 * rather than the whole list being reloaded. The facade's dirty flag is passed on to the base
 * through SetDirty. Most hooks use the binding managers, which are only assigned by OnLoad outside
 * design mode.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Summary description for BankAccountSetupControl.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public class BankAccountSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        /// <summary>
        /// Created in the constructor, so it is never null; holds the detail data for the bank
        /// account being shown or edited.
        /// </summary>
        private readonly BankAccountSetupFacade _facade;

        // ReSharper disable once FieldCanBeMadeReadOnly.Local
        private Container components;

        /// <summary>
        /// Tracks the position in the list table; null until OnLoad runs outside design mode.
        /// </summary>
        private BindingManagerBase _listBindingManager;
        /// <summary>
        /// Tracks the position in the facade's "Bank_Account" table, which holds the detail row;
        /// null until OnLoad.
        /// </summary>
        private BindingManagerBase _itemBindingManager;
        /// <summary>
        /// Hidden key selector: OnLoad moves it out of view, fills it from the item binding manager
        /// and binds its SelectedValue to the list's key column, and OnDelete sets it back to a key
        /// whose delete failed.
        /// </summary>
        private ComboBox _keyComboBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private CaptionHeaderLabel _identificationHeaderLabel;
        private Panel _bankAccountPanel;
        private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private CustomErrorProvider _errorProvider;
        private CaptionLabel _descriptionLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private CaptionLabel _idLabel;

        #region Constructor, finalizer and IDispose related code

        /// <summary>
        /// Initializes a new instance of BankAccountSetupControl
        /// <summary>
        // ReSharper disable once UnusedMember.Global
        public BankAccountSetupControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The facade's Locale follows the current formatting culture.
            _facade = new BankAccountSetupFacade
            {
                DataSetName = "NewDataSet",
                Locale = Formatter.CurrentCulture
            };
            // Keeps the base control's dirty state in step with unsaved changes in the facade.
            _facade.IsDirtyChanged += _facade_IsDirtyChanged;

            // These run after InitializeComponent, so the schema column lengths replace the
            // MaxLength set in the designer code.
            _idEnhancedUltraTextEditor.MaxLength = PracticeSchema.TableModules.BankAccount.IdColumnDescriptor.MaxLength;
            _descriptionUltraTextEditor.MaxLength =
                PracticeSchema.TableModules.BankAccount.DescriptionColumnDescriptor.MaxLength;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// <summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Constructor, finalizer and IDispose related code

        #region Public Methods

        /// <summary>
        /// Proceeds only when the base Save(true) call returns true. It then reloads the list, and
        /// if the item binding manager has a current row, reloads that row's key into the facade.
        /// The Position check skips the reload when there is no current row, and the null check
        /// covers calls made before OnLoad.
        /// </summary>
        public void RefreshData()
        {
            if (Save(true))
            {
                ListFacade.Instance.LoadList("Bank_Account", true);

                if (_itemBindingManager != null && _itemBindingManager.Position >= 0)
                {
                    int selectedId = (int) ((DataRowView) _itemBindingManager.Current).Row[BankAccountEntity.BankAccountKey];
                    _facade.Load(selectedId);
                }
            }
        }

        /// <summary>
        /// Stores the grid's active row, which a later SetLinkInfo can use to reactivate that row.
        /// </summary>
        public void GetLinkInfo([NotNull] SetupLinkInfo setupLinkInfo)
        {
            setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
        }

        public override void SetLinkInfo([NotNull] SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);

            // Runs after the base handling so that the row activation is applied last.
            ActivateRow(setupLinkInfo);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Sets the labels, title and list dock text from entity captions in the UI culture, and
        /// also applies those captions to the facade table's columns, before the base translation
        /// runs.
        /// </summary>
        public override void PerformTranslation()
        {
            CultureInfo culture = Formatter.CurrentUICulture;

            _descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Bank_Account", BankAccountEntity.Description);
            _idLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Bank_Account", BankAccountEntity.BankAccountId);
            _identificationHeaderLabel.Text = Strings.BankAccountScreen_IdentificationLabel;

            string pluralName = DesktopEntityExtensions.GetPluralCaption(culture, "Bank_Account");
            Text = pluralName;
            ListDockText = pluralName;

            DesktopEntityExtensions.SetCaptions(culture, _facade.BankAccountTable, BankAccountEntity.Instance);

            base.PerformTranslation();
        }

        /// <summary>
        /// The delete, delete-failure and save prompts all insert the glossary's singular term for
        /// a bank account into their message.
        /// </summary>
        protected override string OnGetDeletePrompt()
        {
            return StringFormatter.Format(SetupStrings.BankAccountSetupControl_DeletePrompt,
                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccount).Singular);
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            return StringFormatter.Format(SetupStrings.BankAccountSetupControl_DeleteFailurePrompt,
                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccount).Singular);
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(SetupStrings.BankAccountSetupControl_SavePrompt,
                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccount).Singular);
        }

        /// <summary>
        /// Chooses the row to show next before deleting: the row after the active one, or the row
        /// before it when the active row is last. With 5 rows, active index 2 picks index 3 and
        /// active index 4 picks index 3; with a single row nothing is picked. This reads
        /// _listUltraGrid.ActiveRow without a null check.
        /// </summary>
        protected override bool OnDelete()
        {
            var dataRowView = (DataRowView) _itemBindingManager.Current;
            var primaryKey = (int) dataRowView[BankAccountEntity.BankAccountKey];

            UltraGridRow rowToActivate = null;

            if (_listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1)
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    rowToActivate = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                rowToActivate = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }

            // On success the neighbour is loaded into the facade first, and then every list row
            // with the deleted key is removed, so the list does not need a full reload.
            if (_facade.Delete(primaryKey))
            {
                if (rowToActivate != null)
                {
                    _facade.Load((int) rowToActivate.Cells[BankAccountEntity.BankAccountKey].Value);
                }

                // This delete has succeeded.
                // Remove it from the list dataset
                DataRow[] items = ListFacade.Instance.Tables["Bank_Account"].Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BankAccountEntity.BankAccountKey, primaryKey));

                foreach (DataRow item in items)
                {
                    ListFacade.Instance.Tables["Bank_Account"].Rows.Remove(item);
                }

                // Activating the grid row comes after the facade has loaded that row's key.
                if (rowToActivate != null)
                {
                    rowToActivate.Activate();
                }

                return true;
            }

            // On failure the facade's pending changes are rejected and the hidden combo is set
            // back to the key that could not be deleted.
            _facade.RejectChanges();
            _keyComboBox.SelectedValue = primaryKey;
            return false;
        }

        /// <summary>
        /// Both editors become read-only when editing is disabled; focus moves only when editing is
        /// enabled.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            bool isReadOnly = !enabled;
            _descriptionUltraTextEditor.ReadOnly = isReadOnly;
            _idEnhancedUltraTextEditor.ReadOnly = isReadOnly;

            if (enabled)
            {
                // If the ID editor already has focus, focus goes to its parent and then back to
                // the editor, so it re-enters the editor after the ReadOnly change.
                if (ActiveControl == _idEnhancedUltraTextEditor)
                {
                    _idEnhancedUltraTextEditor.Parent.Focus();
                    _idEnhancedUltraTextEditor.Focus();
                }

                // While adding, or when focus is outside the detail panel, focus moves to the
                // first tab stop inside the detail center panel.
                if (AddingItem || !IsDescendent(_detailCenterPanel, ActiveControl))
                {
                    FindNextTabStop(this, _detailCenterPanel).Focus();
                }
            }

            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Order of precedence: the facade's row error first; then, only if the error provider
        /// shows no errors, the column error; then the base prompt. When the row error is empty but
        /// the provider has errors, an empty string is returned.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string errorText = _facade.GetRowError();

            if (errorText.Length <= 0 && !_errorProvider.HasErrors)
            {
                errorText = _facade.GetColumnError();

                if (errorText.Length <= 0)
                {
                    errorText = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return errorText;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This code is needed because the designer is throwing exceptions.
            if (!DesignMode)
            {
                // A negative Left places the key combo outside the visible area of its panel.
                _keyComboBox.Left = -100;

                SetItemTableName("Bank_Account");

                // The list is loaded before the facade is initialized; when the list is empty, no
                // item is loaded into the facade.
                ListFacade.Instance.LoadList("Bank_Account", true);
                _facade.Initialize();

                DataTable table = ListFacade.Instance.Tables["Bank_Account"];

                if (table.Rows.Count > 0)
                {
                    _facade.Load((int) table.Rows[0][BankAccountEntity.BankAccountKey]);
                }

                _errorProvider.BindToDataAndErrors(_facade, "Bank_Account");

                // Both managers come from this control's BindingContext and are registered with
                // the base class, which uses them for its list and data handling.
                _listBindingManager =
                    BindingContext[ListFacade.Instance, "Bank_Account"];
                _itemBindingManager =
                    BindingContext[_facade, "Bank_Account"];

                ListBindingManagers.Add(_listBindingManager);
                DataBindingManagers.Add(_itemBindingManager);

                _listUltraGrid.DataMember = "Bank_Account";
                _listUltraGrid.DataSource = ListFacade.Instance;

                _descriptionUltraTextEditor.DataBindings.Add(
                    new Binding("Text", _facade,
                                   StringFormatter.Format("{0}.{1}", "Bank_Account",
                                                          BankAccountEntity.Description)));

                _idEnhancedUltraTextEditor.DataBindings.Add(
                    new Binding("Text", _facade,
                                   StringFormatter.Format("{0}.{1}", "Bank_Account",
                                                          BankAccountEntity.BankAccountId)));

                _keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);
                _keyComboBox.DisplayMember = BankAccountEntity.BankAccountKey;

                _keyComboBox.ValueMember = BankAccountEntity.BankAccountKey;

                // Binding SelectedValue to the list's key column ties the hidden combo to the
                // list's current row.
                _keyComboBox.DataBindings.Add("SelectedValue", ListFacade.Instance,
                                                  StringFormatter.Format("{0}.{1}",
                                                                         "Bank_Account",
                                                                         BankAccountEntity.BankAccountKey));
            }
        }

        /// <summary>
        /// Loads the facade before the base handling so the detail row is in place when the base
        /// logic runs.
        /// </summary>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            _facade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// Starts a new row in both the list and the facade so that their positions stay paired,
        /// then puts the cursor in the ID field; it always returns true.
        /// </summary>
        protected override bool OnAdd()
        {
            _listBindingManager.AddNew();
            _itemBindingManager.AddNew();
            _idEnhancedUltraTextEditor.Select();
            return true;
        }

        /// <summary>
        /// The filter uses the ID text as it was before the save, so the saved row can be found
        /// afterwards in the facade's table.
        /// </summary>
        protected override bool OnSave()
        {
            // Used for updating this row in the grid
            string rowSelectFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BankAccountEntity.BankAccountId,
                                                   _idEnhancedUltraTextEditor.Text);

            // The list row is captured before the save, so that row gets updated even if the save
            // moves the list position.
            var dataRowView = (DataRowView) _listBindingManager.Current;

            if (_facade.Save())
            {
                // Update the row in the list
                DataRow[] rows = _facade.Tables["Bank_Account"].Select(rowSelectFilter);

                if (rows.Length > 0)
                {
                    DataRow row = rows[0];

                    // Copies the saved key, ID and description into the list row. AcceptChanges
                    // then marks the list row as unchanged, because it only mirrors data the
                    // facade has already saved.
                    dataRowView[BankAccountEntity.BankAccountKey] = row[BankAccountEntity.BankAccountKey];
                    dataRowView[BankAccountEntity.BankAccountId] = row[BankAccountEntity.BankAccountId];
                    dataRowView[BankAccountEntity.Description] = row[BankAccountEntity.Description];

                    _listBindingManager.EndCurrentEdit();
                    dataRowView.Row.AcceptChanges();
                }
                else
                {
                    // Something bad has happened: cannot find the expected row
                    ListFacade.Instance.LoadList("Bank_Account", true);
                }
                return true;
            }

            return false;
        }

        protected override bool OnUndo()
        {
            // The facade is reverted before the base undo runs.
            _facade.Undo();
            return base.OnUndo();
        }

        /// <summary>
        /// Make sure the selected item in the list is the same as the item in the detail screen
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            DataRowView listDataRowView = null;
            if (_listBindingManager.Position >= 0)
            {
                listDataRowView = _listBindingManager.Current as DataRowView;
            }

            DataRowView itemDataRowView = null;
            if (_itemBindingManager.Position >= 0)
            {
                itemDataRowView = _itemBindingManager.Current as DataRowView;
            }

            string bankAccountKey = BankAccountEntity.BankAccountKey;
            if (listDataRowView == null || itemDataRowView == null ||
                !listDataRowView[bankAccountKey].Equals(itemDataRowView[bankAccountKey]))
            {
                MessageBox.Show(FindForm(),
                                StringFormatter.Format(SetupStrings.BankAccountSetupControl_BankAccountNotAvailable,
                                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccount).
                                                           Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

                RefreshData();
                return false;
            }

            return true;
        }

        /// <summary>
        /// After the base handling, non-empty text is put in the ID field when it fits the ID
        /// column's MaxLength, and otherwise in the description. With a limit of 11, an
        /// 11-character text goes to the ID and a 12-character text goes to the description; empty
        /// text changes neither field.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            if (newItem.Length > 0)
            {
                // Try to put this in the id first.
                if (newItem.Length > _facade.BankAccountTable.Columns[BankAccountEntity.BankAccountId].MaxLength)
                {
                    _descriptionUltraTextEditor.Text = newItem;
                }
                else
                {
                    _idEnhancedUltraTextEditor.Text = newItem;
                }
            }
        }

        #endregion Protected Methods

        #region Member Event Handlers

        /// <summary>
        /// Mirrors the facade's IsDirty value into the base class on every change.
        /// </summary>
        private void _facade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_facade.IsDirty);
        }

        #endregion Member Event Handlers

        #region ISetupScreenControl Members

        /// <summary>
        /// Explicit interface implementation that reads and writes this control's own Size.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get { return Size; }
            set { Size = value; }
        }

        #endregion

        #region Designer Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// <summary>
        private void InitializeComponent()
        {
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            this._bankAccountPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._idEnhancedUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._errorProvider = new TelveTro.Common.Controls.CustomErrorProvider();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            this._bankAccountPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Size = new System.Drawing.Size(472, 335);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._bankAccountPanel);
            this._detailCenterPanel.Size = new System.Drawing.Size(466, 270);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(466, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 304);
            this._detailBottomPanel.Size = new System.Drawing.Size(468, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(468, 304);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            // 
            // _bankAccountPanel
            // 
            this._bankAccountPanel.Controls.Add(this.tableLayoutPanel1);
            this._bankAccountPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bankAccountPanel.Location = new System.Drawing.Point(5, 5);
            this._bankAccountPanel.Name = "_bankAccountPanel";
            this._bankAccountPanel.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._bankAccountPanel.Size = new System.Drawing.Size(456, 260);
            this._bankAccountPanel.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoScrollMinSize = new System.Drawing.Size(386, 72);
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._idLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 8);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(448, 252);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(11, 56);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(90, 28);
            this._descriptionLabel.TabIndex = 3;
            // 
            // _descriptionUltraTextEditor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._descriptionUltraTextEditor, 2);
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(107, 59);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.ReadOnly = true;
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(326, 21);
            this._descriptionUltraTextEditor.TabIndex = 4;
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new System.Drawing.Point(11, 28);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new System.Drawing.Size(90, 28);
            this._idLabel.TabIndex = 1;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idEnhancedUltraTextEditor.Location = new System.Drawing.Point(107, 31);
            this._idEnhancedUltraTextEditor.MaxLength = 11;
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.ReadOnly = true;
            this._idEnhancedUltraTextEditor.Size = new System.Drawing.Size(160, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 2;
            // 
            // _identificationHeaderLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(3, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(442, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.ForeColor = System.Drawing.SystemColors.InfoText;
            this._keyComboBox.Location = new System.Drawing.Point(17, 0);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(48, 21);
            this._keyComboBox.TabIndex = 5;
            this._keyComboBox.TabStop = false;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // BankAccountSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BankAccountSetupControl";
            this.Size = new System.Drawing.Size(688, 335);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            this._bankAccountPanel.ResumeLayout(false);
            this._bankAccountPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Designer Code
    }
}
