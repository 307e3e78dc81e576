/*
 * A Windows Forms setup screen for taxing authorities, with a list grid on the left and a detail
 * editor on the right. The list grid shows the shared list cache table "Taxing_Authority" from
 * ListFacade.Instance, while the editor fields bind to the same-named table in a per-screen
 * TaxingAuthoritySetupFacade that holds the record being edited. Binding managers for both sources
 * are created in OnLoad, and every later override depends on them. The list row and the item row
 * are matched by TaxingAuthorityKey when the screen validates, saves and deletes. Changes in the
 * facade's dirty state are passed to the base class through SetDirty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// The base class drives the edit workflow and calls the On* overrides below; this class
    /// supplies the facade calls and the list-cache bookkeeping.
    /// </summary>
    public class TaxingAuthorityControl : DoubleSetupControl, ISetupScreenControl
    {
        #region Class Data
        private IContainer components;
        private Common.Controls.CaptionLabel _descriptionLabel;
        private Common.Controls.CaptionLabel _rateLabel;
        private Common.Controls.CaptionLabel _typeLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _taxingAuthorityUltraText;
        private Common.Controls.CaptionLabel _glAccountLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _glAccountUltraText;
        /// <summary>
        /// Holds the single record being edited; created in the constructor and bound to the detail
        /// editors in OnLoad.
        /// </summary>
        private readonly TaxingAuthoritySetupFacade _facade;
        /// <summary>
        /// Tracks the current row of the list cache table; it is null until OnLoad runs outside
        /// design mode.
        /// </summary>
        private BindingManagerBase _listBindingManager;
        /// <summary>
        /// Tracks the current row of the facade table; it is null until OnLoad runs outside design
        /// mode.
        /// </summary>
        private BindingManagerBase _itemBindingManager;
        private SmartCalculatorDropDown _ratePercentEditor;
        private Controls.PracticeErrorProvider _taxingAuthorityErrorProvider;
        /// <summary>
        /// Hidden helper that links the list selection to the item record by key; it is disabled
        /// and moved off-screen in OnLoad.
        /// </summary>
        private ComboBox _keyComboBox;
        private Common.Controls.CaptionHeaderLabel _idHeaderLabel;
        private Common.Controls.CaptionHeaderLabel _infoHeaderLabel;
        private TableLayoutPanel _tableLayoutPanelTaxAuthority;
        private Common.Controls.Grid.CommonDropDownList _typeDropDownList;
        #endregion

        #region Infrastructure

        /// <summary>
        /// Lays out a five-column, seven-row table: 8px margin, an auto-sized label column, two 50%
        /// editor columns and a 12px margin. Rows are 28px each except the last 8px row. The header
        /// labels span all five columns in rows 0 and 2. Labels sit in column 1 and editors in
        /// column 2. The rate editor uses percent implied decimals, and it and the other editors
        /// start read-only until edit mode turns on.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance typeRowAlternateAppearance = new Infragistics.Win.Appearance();

            _descriptionLabel = new Common.Controls.CaptionLabel();
            _rateLabel = new Common.Controls.CaptionLabel();
            _typeLabel = new Common.Controls.CaptionLabel();
            _taxingAuthorityUltraText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _glAccountLabel = new Common.Controls.CaptionLabel();
            _glAccountUltraText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _ratePercentEditor = new SmartCalculatorDropDown();
            _taxingAuthorityErrorProvider = new Controls.PracticeErrorProvider();
            _keyComboBox = new System.Windows.Forms.ComboBox();
            this._typeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            _infoHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            _idHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            _tableLayoutPanelTaxAuthority = new TableLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this._listUltraGrid).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this._taxingAuthorityUltraText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._glAccountUltraText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._ratePercentEditor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._taxingAuthorityErrorProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._typeDropDownList).BeginInit();
            this._tableLayoutPanelTaxAuthority.SuspendLayout();
            this.SuspendLayout();
            //
            //_detailPanel
            //
            _detailPanel.BackColor = Color.FromArgb(195, 218, 249);
            _detailPanel.Size = new Size(564, 406);
            //
            //_detailCenterPanel
            //
            _detailCenterPanel.BackColor = SystemColors.ControlLightLight;
            _detailCenterPanel.Controls.Add(_tableLayoutPanelTaxAuthority);
            _detailCenterPanel.Size = new Size(558, 341);
            //
            //_detailTopPanel
            //
            _detailTopPanel.BackColor = SystemColors.Control;
            _detailTopPanel.Size = new Size(558, 32);
            _detailTopPanel.Visible = false;
            //
            //_detailBottomPanel
            //
            _detailBottomPanel.Controls.Add(this._keyComboBox);
            _detailBottomPanel.Location = new Point(0, 375);
            _detailBottomPanel.Size = new Size(560, 31);
            _detailBottomPanel.Controls.SetChildIndex(_keyComboBox, 0);
            //
            //_detailBorderPanel
            //
            _detailBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
            _detailBorderPanel.Size = new Size(560, 375);
            //
            //_listPanel
            //
            _listPanel.BackColor = Color.FromArgb(195, 218, 249);
            _listPanel.Size = new Size(212, 406);
            //
            //_listCenterPanel
            //
            _listCenterPanel.BackColor = SystemColors.Control;
            _listCenterPanel.Size = new Size(210, 344);
            //
            //_listUltraGrid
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
            _listUltraGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            _listUltraGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
            _listUltraGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            _listUltraGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            _listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            _listUltraGrid.Size = new Size(210, 344);
            //
            //_listBorderPanel
            //
            _listBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
            _listBorderPanel.Size = new Size(212, 375);
            //
            //_descriptionLabel
            //
            _descriptionLabel.AutoSize = true;
            _descriptionLabel.Dock = DockStyle.Fill;
            _descriptionLabel.Location = new Point(19, 36);
            _descriptionLabel.Name = "_descriptionLabel";
            _descriptionLabel.Size = new Size(90, 28);
            _descriptionLabel.TabIndex = 0;
            //
            //_rateLabel
            //
            _rateLabel.AutoSize = true;
            _rateLabel.Dock = DockStyle.Fill;
            _rateLabel.Location = new Point(19, 92);
            _rateLabel.Name = "_rateLabel";
            _rateLabel.Size = new Size(90, 28);
            _rateLabel.TabIndex = 2;
            //
            //_typeLabel
            //
            _typeLabel.AutoSize = true;
            _typeLabel.Dock = DockStyle.Fill;
            _typeLabel.Location = new Point(19, 120);
            _typeLabel.Name = "_typeLabel";
            _typeLabel.Size = new Size(90, 28);
            _typeLabel.TabIndex = 4;
            //
            //_glAccountLabel
            //
            _glAccountLabel.AutoSize = true;
            _glAccountLabel.Dock = DockStyle.Fill;
            _glAccountLabel.Location = new Point(19, 148);
            _glAccountLabel.Name = "_glAccountLabel";
            _glAccountLabel.Size = new Size(90, 28);
            _glAccountLabel.TabIndex = 6;
            //
            //_taxingAuthorityUltraText
            //
            this._tableLayoutPanelTaxAuthority.SetColumnSpan(_taxingAuthorityUltraText, 2);
            _taxingAuthorityUltraText.Dock = DockStyle.Fill;
            _taxingAuthorityUltraText.Location = new Point(115, 39);
            _taxingAuthorityUltraText.Name = "_taxingAuthorityUltraText";
            _taxingAuthorityUltraText.Size = new Size(418, 21);
            _taxingAuthorityUltraText.TabIndex = 1;
            //
            //_glAccountUltraText
            //
            _glAccountUltraText.Dock = DockStyle.Fill;
            _glAccountUltraText.Location = new Point(115, 151);
            this._glAccountUltraText.MaxLength = 60;
            _glAccountUltraText.Name = "_glAccountUltraText";
            _glAccountUltraText.Size = new Size(206, 21);
            _glAccountUltraText.TabIndex = 7;
            //
            //_ratePercentEditor
            //
            rateAppearance.TextHAlignAsString = "Right";
            _ratePercentEditor.Appearance = rateAppearance;
            _ratePercentEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            _ratePercentEditor.Dock = DockStyle.Fill;
            _ratePercentEditor.ImpliedDecimal = ImpliedDecimalType.Percent;
            _ratePercentEditor.Location = new Point(115, 95);
            _ratePercentEditor.Name = "_ratePercentEditor";
            _ratePercentEditor.ReadOnly = true;
            _ratePercentEditor.Size = new Size(206, 21);
            _ratePercentEditor.TabIndex = 3;
            _ratePercentEditor.UseSymbols = true;
            //
            //_taxingAuthorityErrorProvider
            //
            _taxingAuthorityErrorProvider.ContainerControl = this;
            //
            //_keyComboBox
            //
            _keyComboBox.BackColor = Color.Red;
            _keyComboBox.Enabled = false;
            _keyComboBox.Location = new Point(24, 0);
            _keyComboBox.Name = "_keyComboBox";
            _keyComboBox.Size = new Size(48, 21);
            _keyComboBox.TabIndex = 3;
            _keyComboBox.TabStop = false;
            //
            //_typeDropDownList
            //
            this._typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            typeRowAlternateAppearance.BackColor = SystemColors.Control;
            this._typeDropDownList.DisplayLayout.Override.RowAlternateAppearance = typeRowAlternateAppearance;
            this._typeDropDownList.Dock = DockStyle.Fill;
            this._typeDropDownList.Location = new Point(115, 123);
            this._typeDropDownList.Name = "_typeDropDownList";
            this._typeDropDownList.Size = new Size(206, 22);
            this._typeDropDownList.TabIndex = 5;
            //
            //_infoHeaderLabel
            //
            this._tableLayoutPanelTaxAuthority.SetColumnSpan(_infoHeaderLabel, 5);
            _infoHeaderLabel.Dock = DockStyle.Fill;
            _infoHeaderLabel.Location = new Point(11, 64);
            _infoHeaderLabel.Name = "_infoHeaderLabel";
            _infoHeaderLabel.Size = new Size(534, 28);
            _infoHeaderLabel.TabIndex = 9;
            //
            //_idHeaderLabel
            //
            this._tableLayoutPanelTaxAuthority.SetColumnSpan(_idHeaderLabel, 5);
            _idHeaderLabel.Dock = DockStyle.Fill;
            _idHeaderLabel.Location = new Point(11, 8);
            _idHeaderLabel.Name = "_idHeaderLabel";
            _idHeaderLabel.Size = new Size(534, 28);
            _idHeaderLabel.TabIndex = 8;
            //
            //_tableLayoutPanelTaxAuthority
            //
            this._tableLayoutPanelTaxAuthority.AutoScroll = true;
            this._tableLayoutPanelTaxAuthority.AutoScrollMinSize = new System.Drawing.Size(450, 151);
            this._tableLayoutPanelTaxAuthority.AutoSize = true;
            this._tableLayoutPanelTaxAuthority.ColumnCount = 5;
            this._tableLayoutPanelTaxAuthority.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelTaxAuthority.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelTaxAuthority.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelTaxAuthority.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelTaxAuthority.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._idHeaderLabel, 0, 0);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._glAccountUltraText, 2, 5);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._glAccountLabel, 1, 5);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._typeDropDownList, 2, 4);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._infoHeaderLabel, 0, 2);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._typeLabel, 1, 4);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._rateLabel, 1, 3);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._descriptionLabel, 1, 1);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._taxingAuthorityUltraText, 2, 1);
            this._tableLayoutPanelTaxAuthority.Controls.Add(this._ratePercentEditor, 2, 3);
            this._tableLayoutPanelTaxAuthority.Dock = DockStyle.Fill;
            this._tableLayoutPanelTaxAuthority.Location = new Point(5, 5);
            this._tableLayoutPanelTaxAuthority.Name = "_tableLayoutPanelTaxAuthority";
            this._tableLayoutPanelTaxAuthority.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._tableLayoutPanelTaxAuthority.RowCount = 7;
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTaxAuthority.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelTaxAuthority.Size = new System.Drawing.Size(548, 331);
            this._tableLayoutPanelTaxAuthority.TabIndex = 10;
            //
            //TaxingAuthorityControl
            //
            this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "TaxingAuthorityControl";
            this.Size = new Size(776, 432);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailCenterPanel.PerformLayout();
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this._listUltraGrid).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this._taxingAuthorityUltraText).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._glAccountUltraText).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._ratePercentEditor).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._taxingAuthorityErrorProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._typeDropDownList).EndInit();
            this._tableLayoutPanelTaxAuthority.ResumeLayout(false);
            this._tableLayoutPanelTaxAuthority.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Sets the editor limits from the schema column descriptors so the UI cannot accept values
        /// the table rejects. The rate's decimal digits follow the Rate column scale.
        /// </summary>
        public TaxingAuthorityControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            _facade = new TaxingAuthoritySetupFacade();
            _facade.DataSetName = "Taxing_Authority";
            // The invariant culture keeps the facade's DataSet parsing and formatting independent
            // of the user's regional settings.
            _facade.Locale = CultureInfo.InvariantCulture;
            _facade.IsDirtyChanged += facade_IsDirtyChanged;

            _taxingAuthorityUltraText.MaxLength = TaxingAuthority.DescriptionColumnDescriptor.MaxLength;
            _ratePercentEditor.MaxValue = TaxingAuthority.RateColumnDescriptor.MaxValue;
            _ratePercentEditor.MinValue = TaxingAuthority.RateColumnDescriptor.MinValue;
            _ratePercentEditor.DecimalDigits = TaxingAuthorityEntity.Rate.Scale;

            _glAccountUltraText.MaxLength = TaxingAuthority.GLAccountColumnDescriptor.MaxLength;

            // When the brand id equals this value, the type cannot be changed from this screen.
            if (BrandManager.BrandId == "DPM")
            {
                _typeDropDownList.Enabled = false;
            }
        }

        #endregion

        #region Method/Properties
        /// <summary>
        /// True when the grid has no rows, including before the list is bound.
        /// </summary>
        public bool IsListEmpty => _listUltraGrid.Rows.Count == 0;

        /// <summary>
        /// Applies localized captions to the labels, the list dock text and the facade table
        /// columns, then lets the base class translate its own parts.
        /// </summary>
        public override void PerformTranslation()
        {
            var culture = Formatter.CurrentUICulture;

            _idHeaderLabel.Text = Strings.TaxAuthorityControl_Identification;
            _descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", (string)TaxingAuthorityEntity.Description);
            _infoHeaderLabel.Text = Strings.TaxAuthorityControl_TaxingAuthorityinformation;
            _rateLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", (string)TaxingAuthorityEntity.Rate);
            _typeLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", (string)TaxingAuthorityEntity.TaxingAuthorityTypeKey);
            _glAccountLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", (string)TaxingAuthorityEntity.GLAccount);

            string caption = DesktopEntityExtensions.GetPluralCaption(culture, "Taxing_Authority");
            ListDockText = caption;
            Text = caption;

            var taxingAuthorityType = ListFacade.Instance.Tables["Taxing_Authority_Type"];
            if (taxingAuthorityType != null)
            {
                // Rows whose key is State or County get their description replaced with the
                // glossary's singular term; every other row keeps its stored description.
                foreach (DataRow row in taxingAuthorityType.Rows)
                {
                    switch ((PracticeSchema.Enumerations.TaxingAuthorityType) row[(string)TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey])
                    {
                        case PracticeSchema.Enumerations.TaxingAuthorityType.State:
                        {
                            var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.State);
                            row[(string)TaxingAuthorityTypeEntity.Description] = term.Singular;
                            break;
                        }
                        case PracticeSchema.Enumerations.TaxingAuthorityType.County:
                        {
                            var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.County);
                            row[(string)TaxingAuthorityTypeEntity.Description] = term.Singular;
                            break;
                        }
                    }
                }
                // Accepting the changes keeps the replaced descriptions from counting as pending
                // edits in the shared list table.
                taxingAuthorityType.AcceptChanges();
            }

            // Repaints the drop-down so it shows the replaced type descriptions.
            _typeDropDownList.Invalidate();

            DesktopEntityExtensions.SetCaptions(culture, _facade.TaxingAuthorityTable, TaxingAuthorityEntity.Instance);

            base.PerformTranslation();
        }

        /// <summary>
        /// Reloads the list cache and then the current item, but only after Save(true) returns
        /// true. If the item manager has no current position (-1), only the list is reloaded.
        /// </summary>
        public void RefreshData()
        {
            if (Save(true))
            {
                ListFacade.Instance.LoadList("Taxing_Authority", true);
                if (_itemBindingManager.Position >= 0)
                {
                    // Reads the key from the item binding manager's current row so the same record
                    // is reloaded from the data source.
                    int primaryKey = (int)((DataRowView)_itemBindingManager.Current).Row[(string)TaxingAuthorityEntity.TaxingAuthorityKey];
                    _facade.Load(primaryKey);
                }
            }
        }

        /// <summary>
        /// Records the active list row so another screen can hand it back through SetLinkInfo.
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
            return SetupStrings.TaxingAuthorityControl_ConfirmDeletePrompt;
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            return SetupStrings.TaxingAuthorityControl_DeleteFailurePrompt;
        }

        protected override string OnGetSavePrompt()
        {
            return SetupStrings.TaxingAuthorityControl_DoYouWantToSaveChangesPrompt;
        }

        /// <summary>
        /// The enabled flag is inverted because the editors expose ReadOnly, not Enabled.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            bool state = !enabled;
            _taxingAuthorityUltraText.ReadOnly = state;
            _glAccountUltraText.ReadOnly = state;
            _typeDropDownList.ReadOnly = state;
            _ratePercentEditor.ReadOnly = state;

            // When adding, focus always moves to the first tab stop in the detail panel. When
            // editing an existing item, it moves only if focus is not already inside that panel,
            // so a field the user clicked keeps focus.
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
        /// Picks the most specific message available. The row error comes first. If that is empty
        /// and the error provider shows no errors, the column error is used next, and the base
        /// prompt is the last fallback. When the row error is empty but the provider has errors,
        /// the empty string is returned.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            var errorMessage = _facade.GetRowError();

            if (errorMessage.Length == 0 && !_taxingAuthorityErrorProvider.HasErrors)
            {
                errorMessage = _facade.GetColumnError();

                if (errorMessage.Length == 0)
                {
                    errorMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return errorMessage;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Moves the key combo to x = -100 so it stays out of sight while its data bindings
            // remain active.
            _keyComboBox.Left = -100;

            // All data work is skipped in the designer, where the facade and list cache are not
            // available.
            if (!DesignMode)
            {
                _facade.Initialize();

                ListFacade.Instance.LoadList("Taxing_Authority", true);

                DataTable table = ListFacade.Instance.Tables["Taxing_Authority"];
                // With an empty list, no item is loaded and the item binding manager starts
                // without a current row.
                if (table.Rows.Count > 0)
                {
                    _facade.Load(((int)(table.Rows[0][(string)TaxingAuthorityEntity.TaxingAuthorityKey])));
                }

                SetItemTableName("Taxing_Authority");

                // Both binding managers are obtained after the data has loaded. They are
                // registered with the base class so it can drive positions and edits through them.
                _itemBindingManager = BindingContext[_facade, "Taxing_Authority"];
                _listBindingManager = BindingContext[ListFacade.Instance, "Taxing_Authority"];
                DataBindingManagers.Add(_itemBindingManager);
                ListBindingManagers.Add(_listBindingManager);

                _listUltraGrid.DataMember = "Taxing_Authority";
                _listUltraGrid.DataSource = ListFacade.Instance;

                _taxingAuthorityUltraText.DataBindings.Add(new Binding("Text", _facade, "Taxing_Authority." + (string)TaxingAuthorityEntity.Description));

                _taxingAuthorityErrorProvider.DataMember = "Taxing_Authority";
                _taxingAuthorityErrorProvider.DataSource = _facade;

                _ratePercentEditor.DataBindings.Add(
                    "Value",
                    _facade,
                    StringFormatter.Format("{0}.{1}", "Taxing_Authority", (string)TaxingAuthorityEntity.Rate)
                    );

                // Routes calculator input errors to the same provider that reports the facade's
                // column errors.
                _ratePercentEditor.CalculatorErrorProvider = _taxingAuthorityErrorProvider;

                DropDownListManagerBase.Instance.Configure(_typeDropDownList, "Taxing_Authority_Type", true);
                _typeDropDownList.DataBindings.Add(
                    "Value",
                    _facade,
                    StringFormatter.Format("{0}.{1}", "Taxing_Authority", (string)TaxingAuthorityEntity.TaxingAuthorityTypeKey)
                    );

                _glAccountUltraText.DataBindings.Add(new Binding("Text", _facade, "Taxing_Authority." + (string)TaxingAuthorityEntity.GLAccount));

                // The combo's items come from the item manager, while its SelectedValue is bound
                // to the list cache's current key, so the two sources are tied together by
                // TaxingAuthorityKey.
                _keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);
                _keyComboBox.DisplayMember = (string)TaxingAuthorityEntity.TaxingAuthorityKey;
                _keyComboBox.ValueMember = (string)TaxingAuthorityEntity.TaxingAuthorityKey;
                _keyComboBox.DataBindings.Add(
                    "SelectedValue",
                    ListFacade.Instance,
                    StringFormatter.Format("{0}.{1}", "Taxing_Authority", (string)TaxingAuthorityEntity.TaxingAuthorityKey)
                    );
            }
        }

        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            _facade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        protected override bool OnUndo()
        {
            _facade.Undo();

            return base.OnUndo();
        }

        /// <summary>
        /// Confirms that the list selection and the loaded item are still the same record by
        /// comparing their keys. If either side has no current row or the keys differ, the user is
        /// told the item is no longer available, the data is refreshed and the method returns
        /// false.
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            DataRowView listRow = null;
            if (_listBindingManager.Position >= 0)
            {
                listRow = _listBindingManager.Current as DataRowView;
            }
            DataRowView itemRow = null;
            if (_itemBindingManager.Position >= 0)
            {
                itemRow = _itemBindingManager.Current as DataRowView;
            }

            DataColumnDescriptor column = TaxingAuthorityEntity.TaxingAuthorityKey;
            if (listRow == null || itemRow == null ||
                !listRow[(string)column].Equals(itemRow[(string)column]))
            {
                MessageBox.Show(
                    FindForm(),
                    SetupStrings.TaxingAuthorityControl_NoLongerAvailablePrompt,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK
                    );
                RefreshData();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Removes the current item and moves the selection to a neighbour. Example: with 5 rows
        /// and the last (index 4) active, index 3 is chosen; with index 2 active, index 3 is
        /// chosen; with a single row at index 0, no row is chosen.
        /// </summary>
        protected override bool OnDelete()
        {
            var itemRow = (DataRowView) _itemBindingManager.Current;
            var entityKey = (int) itemRow[(string)TaxingAuthorityEntity.TaxingAuthorityKey];

            UltraGridRow selectNextRow = null;
            // The next row is picked before deleting, while the grid indexes still describe the
            // current rows.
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

            if (_facade.Delete(TaxingAuthorityEntity.Instance, entityKey))
            {
                if (selectNextRow != null)
                {
                    _facade.Load((int) selectNextRow.Cells[(string)TaxingAuthorityEntity.TaxingAuthorityKey].Value);
                }

                // The deleted key is also removed from the list cache table so the grid drops the
                // row without a full reload.
                DataRow[] selection = ListFacade.Instance.Tables["Taxing_Authority"].Select(
                    string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}", TaxingAuthorityEntity.TaxingAuthorityKey, entityKey
                        )
                    );

                foreach (DataRow row in selection)
                {
                    ListFacade.Instance.Tables["Taxing_Authority"].Rows.Remove(row);
                }
                if (selectNextRow != null)
                {
                    selectNextRow.Activate();
                }

                return true;
            }

            // When the delete fails, the facade's pending changes are rejected and the combo is
            // pointed back at the key that could not be deleted.
            _facade.RejectChanges();
            _keyComboBox.SelectedValue = entityKey;
            return false;
        }

        /// <summary>
        /// Saves the facade record and then patches the list cache row in place. The list's current
        /// row is read before Save so the patch targets the row that was selected when the user
        /// saved.
        /// </summary>
        protected override bool OnSave()
        {
            var row = (DataRowView) _listBindingManager.Current;

            if (_facade.Save())
            {
                var newDescription = _taxingAuthorityUltraText.Text;
                var compareInfo = Formatter.CurrentCulture.CompareInfo;

                foreach (DataRow dataRow in _facade.Tables["Taxing_Authority"].Rows)
                {
                    // The saved row is found by comparing its description with the editor text
                    // using the current culture's comparison. The first match has its key,
                    // description, type, rate and GL account copied into the list row.
                    if (compareInfo.Compare(dataRow.Field<string>((string)TaxingAuthorityEntity.Description), newDescription) == 0)
                    {
                        row[(string)TaxingAuthorityEntity.TaxingAuthorityKey] = dataRow[(string)TaxingAuthorityEntity.TaxingAuthorityKey];
                        row[(string)TaxingAuthorityEntity.Description] = dataRow[(string)TaxingAuthorityEntity.Description];
                        row[(string)TaxingAuthorityEntity.TaxingAuthorityTypeKey] = dataRow[(string)TaxingAuthorityEntity.TaxingAuthorityTypeKey];
                        row[(string)TaxingAuthorityEntity.Rate] = dataRow[(string)TaxingAuthorityEntity.Rate];
                        row[(string)TaxingAuthorityEntity.GLAccount] = dataRow[(string)TaxingAuthorityEntity.GLAccount];
                        _listBindingManager.EndCurrentEdit();
                        // After the edit is committed, accepting the changes leaves the list row
                        // unmodified, as if it had been loaded from the source.
                        row.Row.AcceptChanges();

                        return true;
                    }
                }

                // When no facade row matches the description, the whole list is reloaded instead.
                ListFacade.Instance.LoadList("Taxing_Authority", true);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Typed text passed in for a new item becomes its description; an empty string leaves the
        /// description as the base class set it.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            if (newItem.Length > 0)
            {
                _taxingAuthorityUltraText.Text = newItem;
            }
        }
        #endregion

        #region Facade Events
        private void facade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_facade.IsDirty);
        }
        #endregion

        #region ISetupScreenControl interface

        /// <summary>
        /// Explicit interface implementation that passes straight through to the control's own
        /// Size.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        #endregion
    }
}
