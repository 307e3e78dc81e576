/*
 * Edits tax areas through two data sources: a list grid bound to the shared ListFacade "Tax_Area"
 * table, and a detail panel bound to a TaxAreaSetupFacade that holds one loaded tax area together
 * with its taxing-authority link rows. OnLoad wires every binding. The OnLoadItem, OnSave,
 * OnDelete and OnUndo overrides run the facade's step and then keep the list table in line with
 * it. The taxing-authority grid adds three unbound columns (Rate, Type, GL Account), filled from
 * ListFacade's "Taxing_Authority" table when a row is initialized, when a drop-down row is
 * selected and when that table raises RowChanged. The RowChanged subscription made in OnLoad is
 * removed in Dispose, which looks the table up the same way.
 */
using System;
using System.Data;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup screen for tax areas and their taxing authorities.
    /// </summary>
    public partial class TaxAreaControl : Presentation.Setup.DoubleSetupControl, ISetupScreenControl
    {
        /// <summary>
        /// Keys of the three unbound columns that InitializeLayout adds to the taxing-authority
        /// grid; the cell-filling handlers and SetHeaderCaptions index cells and headers by these
        /// same strings.
        /// </summary>
        private const string Rate = "Rate";
        private const string Type = "Type";
        private const string GLAccount = "GL Account";

        /// <summary>
        /// The single detail data source for this control, created in the constructor and shared by
        /// the bindings, the error provider, the grid and every override below.
        /// </summary>
        private readonly TaxAreaSetupFacade _facade;

        #region Constructor
        public TaxAreaControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Dirty changes on the facade are forwarded to SetDirty, so the base control's dirty
            // state follows edits made anywhere in the facade's tables.
            _facade = new TaxAreaSetupFacade();
            _facade.DataSetName = "Tax_Area";
            _facade.Locale = CultureInfo.InvariantCulture;
            _facade.IsDirtyChanged += facade_IsDirtyChanged;
        }
        #endregion

        #region TranslationSupport
        /// <summary>
        /// Translate all the internal controls.
        /// </summary>
        public override void PerformTranslation()
        {
            // The UI culture is read once and used for every caption set below.
            CultureInfo currentCultureInfo = Formatter.CurrentUICulture;
            _descriptionLabel.Text =
              DesktopEntityExtensions.GetCaption(currentCultureInfo, "Tax_Area", PracticeSchema.TaxAreaEntity.Description);

            _deleteMenuItem.Text = Practice.Resources.Strings.TaxAreaControl_Delete_Entry;
            _idHeaderLabel.Text = Practice.Resources.Strings.TaxAreaControl_Identification;
            _infoHeaderLabel.Text = Practice.Resources.Strings.TaxAreaControl_TaxingAuthorityinformation;
            Text = Practice.Resources.Strings.TaxAreaControl_TaxAreas;
            ListDockText = Practice.Resources.Strings.TaxAreaControl_TaxAreas;

            // The State and County type rows get their descriptions from glossary terms, so the
            // Type drop-down shows the configured wording; rows of any other type keep their
            // stored description, and nothing happens when the table is not loaded.
            DataTable taxingAuthorityTypeTable = ListFacade.Instance.Tables["Taxing_Authority_Type"];
            if (taxingAuthorityTypeTable != null)
             {
                foreach (DataRow row in taxingAuthorityTypeTable.Rows)
                {
                    // The key column's boxed value must be of the enum's underlying type, or this
                    // unboxing cast throws InvalidCastException.
                    TaxingAuthorityType taxingAuthorityType = (TaxingAuthorityType)row[PracticeSchema.TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey];
                    switch (taxingAuthorityType)
                    {
                        case TaxingAuthorityType.State:
                            row[PracticeSchema.TaxingAuthorityTypeEntity.Description] = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.State).Singular;
                            break;
                        case TaxingAuthorityType.County:
                            row[PracticeSchema.TaxingAuthorityTypeEntity.Description] = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.County).Singular;
                            break;
                    }
                }
                // Accepting the changes keeps the rewritten descriptions from being counted as
                // pending edits of the shared list table.
                taxingAuthorityTypeTable.AcceptChanges();
            }

            // ReloadData makes the type drop-down take the new descriptions; Invalidate repaints
            // the grid's Type cells, which display their text through that drop-down.
            _typeDropDownList.Rows.Refresh(Infragistics.Win.UltraWinGrid.RefreshRow.ReloadData);
            _taxingAuthorityGrid.Invalidate();
            // Schema captions cover only the bound columns; SetHeaderCaptions then names the
            // unbound ones, which have no schema column.
            DesktopEntityExtensions.SetCaptions(currentCultureInfo, _facade.TaxAreaTable, PracticeSchema.TaxAreaEntity.Instance);
            DesktopEntityExtensions.SetCaptions(currentCultureInfo, _facade.TaxAreaTaxingAuthorityTable, PracticeSchema.TaxAreaTaxingAuthorityEntity.Instance);

            SetHeaderCaptions();

            base.PerformTranslation();
        }

        #endregion
        #region Methods
        /// <summary>
        /// Refresh the data after saving pending changes.
        /// </summary>
        public void RefreshData()
        {
            // Nothing is reloaded unless the pending save succeeds, so a failed save leaves the
            // list and the detail as they were.
            if (Save(true))
            {
                // The list and both drop-down sources are refreshed, because another screen may
                // have changed taxing authorities or their types.
                ListFacade.Instance.LoadList("Tax_Area", true);

                // Refresh the data and the captions.
                DropDownListManagerBase ddm = DropDownListManagerBase.Instance;
                ddm.RefreshData("Taxing_Authority");
                ddm.RefreshData("Taxing_Authority_Type");

                // Load the chosen Tax Area code if one is selected. 
                if (_itemBindingManager.Position >= 0)
                {
                    // The detail is reloaded by the key of the facade's current Tax_Area row; a
                    // Position of -1 means there is no row, and the facade keeps what it holds.
                    DataRowView rowView = (DataRowView)_itemBindingManager.Current;
                    int primaryKey = (int)(rowView.Row[PracticeSchema.TaxAreaEntity.TaxAreaKey]);
                    _facade.Load(primaryKey);
                }
            }
        }

        /// <summary>
        /// Declared with new, so this hides the base member instead of overriding it: a call made
        /// through a base-class reference runs the base version, not this one.
        /// </summary>
        public new void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
        }

        /// <summary>
        /// The base restores its own link state first, and then the list row stored in the link
        /// info is activated.
        /// </summary>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            ActivateRow(setupLinkInfo);
        }

        /// <summary>
        /// The delete, delete-failure and save prompts are fixed resource strings.
        /// </summary>
        protected override string OnGetDeletePrompt()
        {
            return SetupStrings.TaxAreaControl_ConfirmDeletePrompt;
        }
        protected override string OnGetDeleteFailurePrompt()
        {
            return SetupStrings.TaxAreaControl_DeleteFailedPrompt;
        }
        protected override string OnGetSavePrompt()
        {
            return SetupStrings.TaxAreaControl_DoYouWantToSaveChangesPrompt;
        }

        /// <summary>
        /// Looks for a message in order: the facade's row error; then, only when the link table has
        /// no errors and the error provider shows none, the facade's column error; then the base
        /// prompt. An empty result is returned when the errors are already on screen.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string savePrompt = _facade.GetRowError();
            if (savePrompt.Length <= 0)
            {
                if (_facade.Tables["Tax_Area_Taxing_Authority"].HasErrors)
                {
                    // Redrawing the rows lets the grid show its row and cell error icons, since
                    // the designer enables SupportDataErrorInfo for rows and cells.
                    _taxingAuthorityGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(Infragistics.Win.UltraWinGrid.RefreshRow.RefreshDisplay);
                }
                else
                {
                    // When the error provider already flags the description field, an empty prompt
                    // is returned so no second message repeats it.
                    if (!_taxAreaErrorProvider.HasErrors)
                    {
                        savePrompt = _facade.GetColumnError();
                        if (savePrompt.Length <= 0)
                        {
                            savePrompt = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                        }
                    }
                }
            }
            return savePrompt;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Data is loaded only at run time, so the designer can host the control without a data
            // layer.
            if (!DesignMode)
            {
                // Moves the key combo out of view in the bottom panel; it serves only to carry key
                // bindings.
                _keyComboBox.Left = -100;

                // The facade is initialized before its first Load; the first list row, if any, is
                // loaded so the detail is not blank on open.
                _facade.Initialize();

                ListFacade.Instance.LoadList("Tax_Area", true);
                DataTable listTable = ListFacade.Instance.Tables["Tax_Area"];

                if (listTable.Rows.Count > 0)
                {
                    // Load the first item in the list.
                    _facade.Load((int)listTable.Rows[0][PracticeSchema.TaxAreaEntity.TaxAreaKey]);
                }

                // One binding manager for the list table and one for the facade's table are
                // registered with the base class, which tracks positions through these
                // collections.
                SetItemTableName("Tax_Area");
                _listBindingManager = BindingContext[ListFacade.Instance, "Tax_Area"];
                _itemBindingManager = BindingContext[_facade, "Tax_Area"];
                ListBindingManagers.Add(_listBindingManager);
                DataBindingManagers.Add(_itemBindingManager);

                _listUltraGrid.SetDataBinding(ListFacade.Instance, "Tax_Area");
                _taxAreaDescriptionTextEditor.DataBindings.Add(
                    new Binding(
                    "Text",
                    _facade,
                    "Tax_Area." + (string)PracticeSchema.TaxAreaEntity.Description));
                // Must configure prior to binding.
                DropDownListManagerBase.Instance.Configure(_taxingAuthoritydropDownList, "Taxing_Authority", true);
                // Each drop-down is configured against its list-facade table before any binding
                // uses it.
                DropDownListManagerBase.Instance.Configure(_typeDropDownList, "Taxing_Authority_Type", true);

                // The hidden drop-downs become children of the grid and serve as cell editors for
                // the taxing-authority and type columns that InitializeLayout assigns.
                _taxingAuthorityGrid.Controls.Add(_taxingAuthoritydropDownList);
                _taxingAuthorityGrid.Controls.Add(_typeDropDownList);

                // DataMember is set before DataSource, so the provider binds straight to the
                // Tax_Area table of the facade.
                _taxAreaErrorProvider.DataMember = "Tax_Area";
                _taxAreaErrorProvider.DataSource = _facade;

                // Binding through the relation path shows only the link rows of the facade's
                // current tax area.
                _taxingAuthorityGrid.DataMember = "Tax_Area.FK_Tax_Area_Taxing_Authority__Tax_Area";
                _taxingAuthorityGrid.DataSource = _facade;

                _taxingAuthoritydropDownList.DataBindings.Add(
                    "Value",
                    _facade,
                    StringFormatter.Format("{0}.{1}",
                    "Tax_Area_Taxing_Authority",
                    PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey));

                // The subscription is made only when the table exists; Dispose removes it after
                // the same lookup.
                var taxingAuthorityTable = PracticeSchema.ListFacade.Instance.Tables["Taxing_Authority"];
                if (taxingAuthorityTable != null)
                {
                    taxingAuthorityTable.RowChanged += taxingAuthorityTable_RowChanged;
                }
                
                // The combo lists the keys of the facade's Tax_Area rows, and its SelectedValue is
                // bound to the list table's key, which ties the two sources through this hidden
                // control; OnDelete sets SelectedValue after a failed delete.
                _keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);
                _keyComboBox.DisplayMember = PracticeSchema.TaxAreaEntity.TaxAreaKey;
                _keyComboBox.ValueMember = PracticeSchema.TaxAreaEntity.TaxAreaKey;
                _keyComboBox.DataBindings.Add("SelectedValue", ListFacade.Instance, StringFormatter.Format("{0}.{1}", "Tax_Area", PracticeSchema.TaxAreaEntity.TaxAreaKey));
            }
        }
        /// <summary>
        /// The facade loads the item first, so the base works on data that is already there.
        /// </summary>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            _facade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }
        /// <summary>
        /// The facade's changes are undone before the base restores its own state.
        /// </summary>
        protected override bool OnUndo()
        {
            _facade.Undo();
            return base.OnUndo();
        }
        /// <summary>
        /// Checks that the list and the detail point at the same tax area. When either has no
        /// current row, or their keys differ, the user is told the item is gone, data is refreshed
        /// and false is returned. For example, a list key of 5 against a detail key of 7 fails;
        /// Equals on boxed values also fails when the types differ, such as int against long.
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            DataRowView currentSummaryRow = null;
            if (_listBindingManager.Position >= 0)
            {
                currentSummaryRow = _listBindingManager.Current as DataRowView;
            }

            DataRowView currentDetailRow = null;
            if (_itemBindingManager.Position >= 0)
            {
                currentDetailRow = _itemBindingManager.Current as DataRowView;
            }

            string primaryKeyName = PracticeSchema.TaxAreaEntity.TaxAreaKey;
            if (currentSummaryRow == null || currentDetailRow == null || !currentSummaryRow[primaryKeyName].Equals(currentDetailRow[primaryKeyName]))
            {
                MessageBox.Show(
                    FindForm(),
                    SetupStrings.TaxAreaControl_NoLongerAvailablePrompt,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK);
                RefreshData();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Save the record that's in focus.
        /// </summary>
        protected override bool OnSave()
        {
            // The current list row is captured before saving, so the new key and description can
            // be copied into it afterwards.
            DataRowView summaryRow = (DataRowView)_listBindingManager.Current;
            if (_facade.Save())
            {
                string newName = _taxAreaDescriptionTextEditor.Text;

                // Determine whether the Tax Area currently exists first, and just exit if it does.
                CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
                // The first facade row whose description matches the editor text under
                // culture-aware comparison supplies the key and description. For example, text
                // "North" matching a row with key 12 writes 12 and "North" into the summary row;
                // the edit is ended and accepted so the list table does not hold it as a pending
                // change.
                foreach (DataRow row in _facade.TaxAreaTable.Rows)
                {
                    if (compareInfo.Compare(row.Field<string>(PracticeSchema.TaxAreaEntity.Description), newName) == 0)
                    {
                        // Update the summary row.
                        summaryRow[PracticeSchema.TaxAreaEntity.TaxAreaKey]
                            = row[PracticeSchema.TaxAreaEntity.TaxAreaKey];
                        summaryRow[PracticeSchema.TaxAreaEntity.Description]
                            = row[PracticeSchema.TaxAreaEntity.Description];
                        _listBindingManager.EndCurrentEdit();
                        summaryRow.Row.AcceptChanges();
                        return true;
                    }
                }

                // Tax Area didn't previously exist, so do a load to rebuild the list.
                ListFacade.Instance.LoadList("Tax_Area", true);
                return true;
            }
            return false;
        }

        protected override void OnEditStateChanged(bool enabled)
        {
            // The description editor and the grid's add row follow the edit state.
            bool readOnly = !enabled;
            _taxAreaDescriptionTextEditor.ReadOnly = readOnly;
            _taxingAuthorityGrid.ReadOnlyTemplateOnBottom = readOnly;

            if (enabled)
            {
                bool moveFocus = true;
                // Keep the focus where it is when it is already on the detail panel, unless a record is being added.
                if (!AddingItem)
                {
                    // When a record is not being added, focus stays put if it is already inside
                    // the detail panel; otherwise it moves to the panel's first tab stop.
                    moveFocus = !IsDescendent(_detailCenterPanel, ActiveControl);
                }

                if (moveFocus)
                {
                    FindNextTabStop(this, _detailCenterPanel).Focus();
                }
            }
            // The base is notified last, after the detail controls have changed.
            base.OnEditStateChanged(enabled);
        }

        protected override bool OnDelete()
        {
            // The key is read before the delete, because the row will be gone afterwards.
            DataRowView rowView = (DataRowView)_itemBindingManager.Current;
            int taxAreaKey = ((int)rowView[PracticeSchema.TaxAreaEntity.TaxAreaKey]);

            // Find a row to activate.
            UltraGridRow activeRow = null;
            // A neighbor is picked before deleting: the previous row when the active row is last,
            // otherwise the next one. With three rows, deleting index 2 picks index 1 and deleting
            // index 0 picks index 1; with a single row none is picked.
            if (_listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1)
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    // Find the previous item in the list.
                    activeRow = _listUltraGrid.Rows[(_listUltraGrid.ActiveRow.Index - 1)];
                }
            }
            else
            {
                // Find the next item in the list.
                activeRow = _listUltraGrid.Rows[(_listUltraGrid.ActiveRow.Index + 1)];
            }

            // On success the neighbor is loaded into the facade, every list row with the deleted
            // key is removed, and then the neighbor is activated in the list grid.
            if (_facade.Delete(TaxAreaEntity.Instance, taxAreaKey))
            {
                if (activeRow != null)
                {
                    _facade.Load((int) activeRow.Cells[PracticeSchema.TaxAreaEntity.TaxAreaKey].Value);
                }
                DataRow[] taxAreas =
                    ListFacade.Instance.Tables["Tax_Area"].Select(
                        String.Format(
                            new DataSetExpressionFormatter(), "{0:@} = {1}", PracticeSchema.TaxAreaEntity.TaxAreaKey,
                            taxAreaKey));
                foreach (DataRow deletedTaxArea in taxAreas)
                {
                    ListFacade.Instance.Tables["Tax_Area"].Rows.Remove(
                        deletedTaxArea);
                }

                if (activeRow != null)
                {
                    activeRow.Activate();
                }

                return true;
            }
            else
            {
                // On failure the facade's changes are rejected and the deleted key is written back
                // through the combo's SelectedValue binding.
                _facade.RejectChanges();
                _keyComboBox.SelectedValue = taxAreaKey;
                return false;
            }
        }
        #endregion

        #region Overridden Methods           
        protected override bool OnAdd()
        {
            // When the base add succeeds, EndCurrentEdit commits the pending edit on the facade's
            // current Tax_Area row.
            bool doUpdate = base.OnAdd();
            if (doUpdate)
            {
                _itemBindingManager.EndCurrentEdit();
            }
            return doUpdate;
        }
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);
            // A non-empty name prefills the description; an empty one leaves the editor as the
            // base left it.
            if (newItem.Length > 0)
            {
                _taxAreaDescriptionTextEditor.Text = newItem;
            }
        }
        #endregion     

        #region Private Methods

        private static string DecimalToPercentString(decimal value)
        {
            // Formats with four decimal places in the current culture, for the read-only Rate
            // column.
            return Formatter.FormatPercent(value, Formatter.CurrentCulture, 4);
        }

        private void facade_IsDirtyChanged(object sender, System.EventArgs e)
        {
            SetDirty(_facade.IsDirty);
        }
        #endregion

        #region Taxing Authority

        private void _taxingAuthorityGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Grid settings are cleared while columns are added and set up, and then restored;
            // Parent must be set by this point, because its name keys the new settings.
            _taxingAuthorityGrid.GridSettings = null;
            e.Layout.Bands[0].Columns.Add(Rate);
            e.Layout.Bands[0].Columns.Add(Type);
            e.Layout.Bands[0].Columns.Add(GLAccount);
            // Only the taxing-authority key column can be edited, through the drop-down; Rate,
            // Type and GL Account are read-only and out of the tab order; every other column is
            // hidden.
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey)
                {
                    column.EditorComponent = _taxingAuthoritydropDownList;
                    column.MaxLength = _taxingAuthoritydropDownList.MaxLength;
                    column.Width = 117;
                }
                else if (column.Key == Rate)
                {
                    column.CellActivation = Activation.NoEdit;
                    column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
                    column.TabStop = false;
                    column.Width = 117;
                }
                else if (column.Key == Type)
                {
                    // Store as an int since the Taxing Authority Type key is placed in the Type column.
                    column.DataType = typeof(int);
                    column.CellActivation = Activation.NoEdit;
                    column.TabStop = false;
                    column.EditorComponent = _typeDropDownList;
                    column.MaxLength = _typeDropDownList.MaxLength;
                    column.Width = 117;
                }
                else if (column.Key == GLAccount)
                {
                    column.CellActivation = Activation.NoEdit;
                    column.TabStop = false;
                    column.Width = 117;
                }
                else
                {
                    column.Hidden = true;
                }
            }
            SetHeaderCaptions();
            _taxingAuthorityGrid.GridSettings = new CommonGridSettings(Parent.Name);
        }
        
        private void SetHeaderCaptions()
        {
            // Skipped when the grid has no band yet, because PerformTranslation can run before
            // InitializeLayout has built the columns.
            if (_taxingAuthorityGrid.DisplayLayout.Bands != null && _taxingAuthorityGrid.DisplayLayout.Bands.Count > 0)
            {
                ColumnsCollection columns = _taxingAuthorityGrid.DisplayLayout.Bands[0].Columns;
                CultureInfo culture = Formatter.CurrentUICulture;
                columns[PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey].Header.Caption = DesktopEntityExtensions.GetPluralCaption(culture, "Taxing_Authority");
                columns[Rate].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", PracticeSchema.TaxingAuthorityEntity.Rate);
                columns[Type].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", PracticeSchema.TaxingAuthorityEntity.TaxingAuthorityTypeKey);
                columns[GLAccount].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Taxing_Authority", PracticeSchema.TaxingAuthorityEntity.GLAccount);
            }
        }

        /// <summary>
        /// Copies rate, type and GL account of the selected authority into the grid's active row; a
        /// cleared selection sets all three cells to DBNull.
        /// </summary>
        private void _taxingAuthoritydropDownList_RowSelected(object sender, RowSelectedEventArgs e)
        {
            DataRowView rowView = null;
            if (e.Row != null)
            {
                rowView = (DataRowView)e.Row.ListObject;
            }

            if (rowView == null)
            {
                _taxingAuthorityGrid.ActiveRow.Cells[Rate].Value = DBNull.Value;
                _taxingAuthorityGrid.ActiveRow.Cells[Type].Value = DBNull.Value;
                _taxingAuthorityGrid.ActiveRow.Cells[GLAccount].Value = DBNull.Value;
            }
            else
            {
                _taxingAuthorityGrid.ActiveRow.Cells[Rate].Value = DecimalToPercentString((decimal) rowView.Row[PracticeSchema.TaxingAuthorityEntity.Rate]);
                _taxingAuthorityGrid.ActiveRow.Cells[Type].Value = rowView.Row[PracticeSchema.TaxingAuthorityEntity.TaxingAuthorityTypeKey];
                _taxingAuthorityGrid.ActiveRow.Cells[GLAccount].Value = rowView.Row[PracticeSchema.TaxingAuthorityEntity.GLAccount];
            }
        }
        
        /// <summary>
        /// Fills the unbound cells for each row from the Taxing_Authority list. A missing key
        /// column counts as no key; a missing or DBNull key clears the cells; a key with no
        /// matching row leaves them unchanged; with several matches only the first is used.
        /// </summary>
        private void _taxingAuthorityGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            object taxingAuthorityKey;
            try
            {
                UltraGridCell cell = e.Row.Cells[PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey];
                taxingAuthorityKey = cell.Value;
            }
            catch
            {
                taxingAuthorityKey = null;
            }

            if (taxingAuthorityKey == null || taxingAuthorityKey == DBNull.Value)
            {
                e.Row.Cells[Rate].Value = DBNull.Value;
                e.Row.Cells[Type].Value = DBNull.Value;
                e.Row.Cells[GLAccount].Value = DBNull.Value;
            }
            else
            {
                DataTable taxingAuthorityTable = ListFacade.Instance.Tables["Taxing_Authority"];
                if (taxingAuthorityTable != null)
                {
                    string filter = String.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey,
                        e.Row.Cells[PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey].Value);
                    DataRow[] rows = taxingAuthorityTable.Select(filter);
                    if (rows.Length > 0)
                    {
                        DataRow row = rows[0];
                        e.Row.Cells[Rate].Value = DecimalToPercentString((decimal) row[PracticeSchema.TaxingAuthorityEntity.Rate]);
                        e.Row.Cells[Type].Value = row[PracticeSchema.TaxingAuthorityEntity.TaxingAuthorityTypeKey];
                        e.Row.Cells[GLAccount].Value = row[PracticeSchema.TaxingAuthorityEntity.GLAccount];
                    }
                }
            }
        }

        /// <summary>
        /// Clears the drop-down text on the add row, so the last selection does not show in the new
        /// row.
        /// </summary>
        private void _taxingAuthorityGrid_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGridRow activeRow = _taxingAuthorityGrid.ActiveRow;
            if (activeRow != null && activeRow.IsAddRow)
            {
                _taxingAuthoritydropDownList.Text = String.Empty;
            }
        }

        /// <summary>
        /// Leaving edit mode is cancelled while the typed text matches no drop-down item, which
        /// keeps the user in the cell until it does.
        /// </summary>
        private void _taxingAuthorityGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            UltraGridCell cell = _taxingAuthorityGrid.ActiveCell;
            if (cell.Column.Key == PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey)
            {
                if (!_taxingAuthoritydropDownList.IsValidText(cell.Text))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Runs for each change to a list table row; detached rows are skipped, and only the first
        /// grid row holding the matching key is updated because of the break.
        /// </summary>
        private void taxingAuthorityTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Update existing grid rows when dependent Taxing Authority changes.
            foreach (UltraGridRow row in _taxingAuthorityGrid.Rows)
            {
                if (e.Row.RowState != DataRowState.Detached
                    && row.Cells[PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey].Value.Equals(e.Row[PracticeSchema.TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey]))
                {
                    row.Cells[Rate].Value = e.Row[PracticeSchema.TaxingAuthorityEntity.Rate];
                    row.Cells[Type].Value = e.Row[PracticeSchema.TaxingAuthorityEntity.TaxingAuthorityTypeKey];
                    row.Cells[GLAccount].Value = e.Row[PracticeSchema.TaxingAuthorityEntity.GLAccount];
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the menu on each popup from whatever lies under the cursor. Delete is offered
        /// only for editable rows of the Tax_Area_Taxing_Authority band; on a cell, the editor's
        /// own items are cloned in ahead of a separator.
        /// </summary>
        private void TaxingAuthorityContextMenu_Popup(object sender, EventArgs e)
        {
            _taxingAuthorityContextMenu.MenuItems.Clear();

            if (_taxingAuthorityGrid.DataSource != null)
            {
                var elementFromPoint = _taxingAuthorityGrid.DisplayLayout.UIElement.ElementFromPoint(_taxingAuthorityGrid.PointToClient(Cursor.Position));
                if (elementFromPoint != null)
                {
                    var cell = (UltraGridCell) elementFromPoint.GetContext(typeof (UltraGridCell));
                    if (cell == null)
                    {
                        var row = (UltraGridRow) elementFromPoint.GetContext(typeof (UltraGridRow));
                        if (row != null)
                        {
                            row.Activate();
                            // Only bands that can be deleted allowed
                            if (row.Band.Key == "Tax_Area_Taxing_Authority" && row.Activation != Activation.NoEdit)
                            {
                                _taxingAuthorityContextMenu.MenuItems.Add(0, _deleteMenuItem);
                            }
                        }
                    }
                    else
                    {
                        cell.Activate();
                        _taxingAuthorityGrid.PerformAction(UltraGridAction.EnterEditMode);

                        // Only bands that can be deleted allowed
                        if (cell.Row.Band.Key == "Tax_Area_Taxing_Authority" && cell.Row.Activation != Activation.NoEdit)
                        {
                            _taxingAuthorityContextMenu.MenuItems.Add(0, _deleteMenuItem);
                            var menuItemsForCell = cell.EditorComponentResolved as IContextMenu;
                            if (menuItemsForCell != null)
                            {
                                // Add the contents to the Grid's context menu.
                                menuItemsForCell.PrepareContextMenu(cell);
                                ContextMenu cellMenu = menuItemsForCell.ContextMenu;
                                if (cellMenu.MenuItems.Count > 0)
                                {
                                    // Inserting at the front in this order builds the final list:
                                    // for cell items A and B, the menu goes from [Delete] to
                                    // [separator, Delete], then [A, separator, Delete], then [A,
                                    // B, separator, Delete]. Each item is cloned because a
                                    // MenuItem can belong to only one menu.
                                    _taxingAuthorityContextMenu.MenuItems.Add(0, _separatorMenuItem);
                                    for (int i = 0; i < cellMenu.MenuItems.Count; i++)
                                    {
                                        _taxingAuthorityContextMenu.MenuItems.Add(i, cellMenu.MenuItems[i].CloneMenu());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void _taxingAuthorityGridOnError(
            object sender, ErrorEventArgs errorEventArgs)
        {
            // Cancelling stops the grid from showing its own error message for data errors.
            errorEventArgs.Cancel = true;
        }

        private void _deleteMenuItem_Click(object sender, EventArgs e)
        {
            // Deletes the parent row when the active row has one, otherwise the row itself;
            // Delete(true) lets the grid show its delete prompt first.
            UltraGridRow activeRow = _taxingAuthorityGrid.ActiveRow;
            if (activeRow != null)
            {
                if (activeRow.HasParent())
                {
                    activeRow.ParentRow.Delete(true);
                }
                else
                {
                    activeRow.Delete(true);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The explicit interface property forwards to the control's own Size.
        /// </summary>
        System.Drawing.Size ISetupScreenControl.Size
        {
            get => Size;
            set => Size = value;
        }
        #endregion
    }
}
