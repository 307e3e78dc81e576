/*
 * Edits the category rows that belong to one education-accountancy record inside a larger shared
 * DataSet. Setting EducationAccountancyKey copies the matching rows from the shared set into a
 * private working set. OnLoad binds the list grid, description editor and error provider to that
 * working set. Edits stay local until a save or delete, when added rows in the shared set for that
 * key are deleted and the working set is merged back. Set BusinessEntity first, then DataSource,
 * then the key, all before loading, because each step uses the entity's table name or the shared
 * set.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    public class EducationAccountancyCategoryTypeSetupControl : DoubleSetupControl
    {
        /// <summary>
        /// Shared set holding every record's rows; the working set is filled from it and merged
        /// back into it.
        /// </summary>
        private DataSet _completeDataSource;
        /// <summary>
        /// Working set holding only the current key's rows; BusinessEntity supplies its schema, and
        /// OnLoad adds its relations.
        /// </summary>
        private readonly DataSet _localDataSource;
        /// <summary>
        /// Its Current row is the row that add, save, undo and delete act on; it is assigned only
        /// in OnLoad, so those actions need the control loaded.
        /// </summary>
        private BindingManagerBase _itemBindingManager;
        /// <summary>
        /// Starts at 0, so a first assignment of 0 loads nothing.
        /// </summary>
        private int _educationAccountancyKey;
        private EntityBase _businessEntity;
        private PracticeErrorProvider _practiceErrorProvider;
        private UltraTextEditor _descriptionUltraTextEditor;
        private CaptionLabel _descriptionLabel;
        private TableLayoutPanel _tableLayoutPanel;
        private CaptionHeaderLabel _identificationHeaderLabel;
        private IContainer components;

        public EducationAccountancyCategoryTypeSetupControl()
        {
            InitializeComponent();

            _localDataSource = new DataSet { Locale = CultureInfo.InvariantCulture };
        }

        [DefaultValue(null)]
        public EntityBase BusinessEntity
        {
            get { return _businessEntity; }
            set
            {
                // A null value throws on the FillSchema call, after the field has already been
                // replaced.
                _businessEntity = value;
                _businessEntity.FillSchema(_localDataSource, false);
            }
        }

        [DefaultValue(null)]
        public DataSet DataSource
        {
            get { return _completeDataSource; }
            set
            {
                _completeDataSource = value;
                // Throws when the set lacks the entity's table; a null set passes unchecked.
                ValidateDataSource();
            }
        }

        [DefaultValue(0)]
        public int EducationAccountancyKey
        {
            get { return _educationAccountancyKey; }
            set
            {
                // Only a changed key reloads, so setting the same key again keeps unsaved local
                // edits.
                if (value != _educationAccountancyKey)
                {
                    _educationAccountancyKey = value;
                    RefreshLocalDataSource();
                }
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _identificationHeaderLabel.Text = SetupStrings.CustomFieldGroupingSetupControl_IdentificationHeaderLabelText;
            _descriptionLabel.Text = SetupStrings.CustomFieldGroupingSetupControl_Description;

            ListDockText = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, BusinessEntity.TableName);
            Text = ListDockText;
            DataTable dataTable = _localDataSource.Tables[BusinessEntity.TableName];
            // Guard needed because adding an existing key to ExtendedProperties throws, and
            // translation can run more than once.
            if (!dataTable.ExtendedProperties.Contains("DisplayTableName"))
            {
                dataTable.ExtendedProperties.Add("DisplayTableName", DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, BusinessEntity.TableName));
            }
            DesktopEntityExtensions.SetCaptions(Formatter.CurrentUICulture, _localDataSource, BusinessEntity);
        }

        protected override bool OnAdd()
        {
            _itemBindingManager.AddNew();
            DataRowView current = (DataRowView)_itemBindingManager.Current;
            // The new row gets a fresh key from the data service and the current record key, so
            // the filters in RefreshLocalDataSource and SaveLocalDataSource include it.
            current[BusinessEntity.PrimaryKeyName] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(BusinessEntity);
            current[EducationAccountancyCategoryEntity.EducationAccountancyKey] = _educationAccountancyKey;
            // Clears any dirty flag that table_ColumnChanged set for the assignments above, so a
            // fresh row starts clean.
            SetDirty(false);

            return true;
        }

        protected override bool OnDelete()
        {
            DataRowView current = (DataRowView)_itemBindingManager.Current;

            UltraGridRow gridRow = null;
            // Picks the row to activate after the delete: the next row if there is one, otherwise
            // the previous one. With three rows and index 2 active, row 1 is chosen; with a single
            // row, none is.
            if (_listUltraGrid.ActiveRow.Index >= (_listUltraGrid.Rows.Count - 1))
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    gridRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                gridRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }

            current.Delete();
            if (!ReferenceEquals(gridRow, null))
            {
                gridRow.Activate();
            }
            // The deletion is merged into the shared set immediately, with no separate save step.
            SaveLocalDataSource();

            return true;
        }

        protected override void OnEditStateChanged(bool enabled)
        {
            bool readOnly = (enabled == false);
            _descriptionUltraTextEditor.ReadOnly = readOnly;

            if (enabled)
            {
                bool moveFocus = true;
                // Focus moves into the detail panel when adding, or when focus is outside it, so
                // editing an existing item keeps focus on a field already active there.
                if (AddingItem == false)
                {
                    moveFocus = !IsDescendent(_detailCenterPanel, ActiveControl);
                }
                if (moveFocus)
                {
                    FindNextTabStop(this, _detailCenterPanel).Focus();
                }
            }
            base.OnEditStateChanged(enabled);
        }

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            SetupFacade sfd = new SetupFacade();
            sfd.Merge(_localDataSource);

            // Row errors come first. If there are none and the error provider shows errors, the
            // empty message is returned. Otherwise the column error is used, falling back to the
            // base prompt.
            var errorMsg = sfd.GetRowError();
            if (errorMsg.Length <= 0)
            {
                if (_practiceErrorProvider.HasErrors) return errorMsg;
                errorMsg = sfd.GetColumnError();
                if (errorMsg.Length <= 0) errorMsg = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
            }
            return errorMsg;
        }

        protected override string OnGetDeletePrompt()
        {
            return StringFormatter.Format(SetupStrings.EducationAccountancyCategoryTypeSetupControl_DeletePrompt, DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, BusinessEntity.TableName));
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(SetupStrings.EducationAccountancyCategoryTypeSetupControl_SavePrompt, DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, BusinessEntity.TableName));
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            // Looks the table up by a fixed name rather than the entity's table, and returns the
            // first non-empty row error before the generic prompt.
            DataTable table = _localDataSource.Tables["Education_Accountancy"];
            if (table.HasErrors)
            {
                DataRow[] rowsInError = table.GetErrors();
                foreach (DataRow row in rowsInError)
                {
                    if (row.RowError.Length > 0)
                    {
                        return row.RowError;
                    }
                }
            }
            return StringFormatter.Format(SetupStrings.EducationAccountancyCategoryTypeSetupControl_DeleteFailurePrompt, DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, BusinessEntity.TableName));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The designer has no BusinessEntity or data service, so binding is skipped there.
            if (DesignMode) return;

            SetItemTableName(BusinessEntity.TableName);
            EntityTools.AddRelations(ServiceManager.CurrentDataService, _localDataSource);

            DataTable tableEntity = _localDataSource.Tables[BusinessEntity.TableName];
            // Each edit clears that column's error and marks the control dirty.
            tableEntity.ColumnChanged += table_ColumnChanged;

            // Uses the same source and member as the grid and editor, so all three share one
            // position and selecting a grid row shows it in the editor.
            _itemBindingManager = BindingContext[_localDataSource, BusinessEntity.TableName];
            DataBindingManagers.Add(_itemBindingManager);

            _listUltraGrid.DataMember = BusinessEntity.TableName;
            _listUltraGrid.DataSource = _localDataSource;

            // The editor limit follows the column's precision.
            _descriptionUltraTextEditor.MaxLength = EducationAccountancyCategoryEntity.Description.Precision;
            _descriptionUltraTextEditor.DataBindings.Add("Text", _localDataSource, BusinessEntity.TableName + "." +
                          EducationAccountancyCategoryEntity.Description);

            _practiceErrorProvider.DataMember = BusinessEntity.TableName;
            _practiceErrorProvider.DataSource = _localDataSource;
        }

        protected override bool OnSave()
        {
            DataRowView current = (DataRowView)_itemBindingManager.Current;
            // Table-module validation runs first; the uniqueness check runs only if it passed and
            // the identifier has no column error.
            bool succesfulSave = (TableModuleFactory.GetModule(BusinessEntity.TableName, _localDataSource, ServiceManager.CurrentDataService)).DataValidation();

            if (succesfulSave && current.Row.GetColumnError(BusinessEntity.IdentifierName)
                                .Length <= 0)
            {
                // Suppose the row key is 7, the record key is 3 and the identifier is A. The
                // filter then finds other rows, with key not 7, under record 3 whose identifier is
                // A. Select skips deleted rows, so removed duplicates do not count.
                string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1} AND {2:@} = {3} AND {4:@} = {5}",
                BusinessEntity.PrimaryKeyName, (int)current[BusinessEntity.PrimaryKeyName],
                EducationAccountancyCategoryEntity.EducationAccountancyKey, (int)current[EducationAccountancyCategoryEntity.EducationAccountancyKey],
                BusinessEntity.IdentifierName, current[BusinessEntity.IdentifierName]);
                DataRow[] rows = _localDataSource.Tables[BusinessEntity.TableName].Select(filter);

                string errorMessage = String.Empty;
                if (rows.Length != 0)
                {
                    succesfulSave = false;
                    errorMessage = TableModuleData.GetColumnMustBeUniqueError(BusinessEntity.TableName,
                                     BusinessEntity.IdentifierName, ServiceManager.CurrentDataService, current.Row);
                }
                // An empty message clears an earlier uniqueness error once the clash is gone.
                current.Row.SetColumnError(BusinessEntity.IdentifierName, errorMessage);

            }
            if (succesfulSave)
            {
                // Only a successful save reaches the shared set.
                SaveLocalDataSource();
            }

            return succesfulSave;
        }

        protected override bool OnUndo()
        {
            if (_itemBindingManager.Count > 0)
            {
                DataRow row = ((DataRowView)_itemBindingManager.Current).Row;
                int entityKey = (int)row[BusinessEntity.PrimaryKeyName];
                if (AddingItem)
                {
                    // Rejecting an Added row removes it from the table, so the grid is refreshed
                    // to drop it.
                    row.RejectChanges();
                    _listUltraGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
                }
                else
                {
                    DataSet dsCurrentRow = new DataSet { Locale = CultureInfo.InvariantCulture };
                    // For an existing row, the shared copy with the same key is merged over the
                    // local row, replacing the unsaved edits.
                    dsCurrentRow.Merge(_completeDataSource.Tables[BusinessEntity.TableName]
                       .Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BusinessEntity.PrimaryKeyName,
                                             entityKey)));
                    _localDataSource.Merge(dsCurrentRow);
                }
            }
            // Runs even with no rows, so the dirty flag is always cleared.
            SetDirty(false);
            return base.OnUndo();
        }

        private void ValidateDataSource()
        {
            if (_completeDataSource != null && _completeDataSource.Tables.Contains(BusinessEntity.TableName) == false)
            {
                throw new InvalidOperationException("The datasource does not contain one of the required table for the display.");
            }
        }

        private void RefreshLocalDataSource()
        {
            // Rejecting then clearing drops all unsaved local edits before the new key's rows are
            // copied in; this needs DataSource to be set.
            _localDataSource.RejectChanges();
            _localDataSource.Clear();
            DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };
            data.Merge(_completeDataSource.Tables[BusinessEntity.TableName]
                       .Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                             EducationAccountancyCategoryEntity.EducationAccountancyKey, _educationAccountancyKey)));
            _localDataSource.Merge(data);
            SetDirty(false);
        }

        private void SaveLocalDataSource()
        {
            // Rows of the current record still in the Added state in the shared set are deleted
            // first, so the merge below cannot leave behind new rows that were dropped or undone
            // locally. Deleting an Added row detaches it rather than marking it deleted.
            DataRow[] detachedRows = _completeDataSource.Tables[BusinessEntity.TableName].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                             EducationAccountancyCategoryEntity.EducationAccountancyKey, _educationAccountancyKey), string.Empty, (DataViewRowState.Added));
            foreach (DataRow row in detachedRows)
            {
                row.Delete();
            }

            // Merge applies local edits and deletions over the shared rows, matching them by
            // primary key where the schema defines one.
            _completeDataSource.Merge(_localDataSource);
            SetDirty(false);
        }

        private void table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Clears a stale error, such as the uniqueness error, as soon as the user changes that
            // column. Programmatic assignments also mark the control dirty.
            e.Row.SetColumnError(e.Column, string.Empty);
            SetDirty(true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not from finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._practiceErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listTopPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._listBottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._practiceErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Size = new System.Drawing.Size(564, 476);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._tableLayoutPanel);
            this._detailCenterPanel.Size = new System.Drawing.Size(558, 410);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(558, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 444);
            this._detailBottomPanel.Size = new System.Drawing.Size(560, 32);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(560, 444);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(208, 476);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Location = new System.Drawing.Point(1, 85);
            this._listCenterPanel.Size = new System.Drawing.Size(206, 358);
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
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
            this._listUltraGrid.Size = new System.Drawing.Size(206, 358);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(208, 444);
            // 
            // _practiceErrorProvider
            // 
            this._practiceErrorProvider.ContainerControl = this;
            // 
            // _descriptionUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 2);
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(88, 39);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(442, 21);
            this._descriptionUltraTextEditor.TabIndex = 4;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(19, 36);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(63, 28);
            this._descriptionLabel.TabIndex = 3;
            this._descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(534, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoScroll = true;
            this._tableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(400, 105);
            this._tableLayoutPanel.ColumnCount = 5;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(5, 5);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(548, 400);
            this._tableLayoutPanel.TabIndex = 39;
            // 
            // EducationAccountancyCategoryTypeSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EducationAccountancyCategoryTypeSetupControl";
            this.Size = new System.Drawing.Size(776, 476);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listTopPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._listBottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._practiceErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
