/*
 * Manages the read-only state of the user-preference editors and the "access grids", where each
 * entry field is a row with Default, Skip and Hide columns. When a grid binds, InitializeRow
 * attaches a per-field editor to each Default cell and turns Skip and Hide on or off depending on
 * whether a default exists. CellChange applies the same rules while the user edits and keeps Skip
 * and Hide consistent. It also clears related display checkboxes elsewhere on the control. Rows
 * are matched by the text of the hidden entry-field column. The shared flags _readOnly and
 * _loadingPreferences, and the dirty state set through SetDirty, tie these handlers to the rest of
 * the control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class UserPreferencesSetupControl : SetupControl, ITranslator
    {
        /// <summary>
        /// Returns the cell's displayed text, except for a SearchEditorWithText whose Key is not an
        /// int, which yields an empty string. Callers treat empty as "no default", so text typed
        /// into a client search but never resolved to a record counts as unset.
        /// </summary>
        private static string GetCellText(UltraGridCell cell)
        {
            string cellText = cell.Text;

            // if the cell is a SearchEditorWithText but doesn't have a valid value, we need to clear out its text
            var searchEditorWithText = cell.EditorResolved as SearchEditorWithText;
            
            // The "is int" test also fails when Key is null, so a search editor with no selection
            // gives empty text.
            if (searchEditorWithText != null && !(searchEditorWithText.Key is int))
            {
                cellText = string.Empty;                
            }

            return cellText;
        }

        /// <summary>
        /// Normalizes a cell's value. A search editor yields its Key (the selected item) rather
        /// than the displayed text, a double is turned into a decimal, and anything else is
        /// returned as stored.
        /// </summary>
        private static object GetCellValue(UltraGridCell cell)
        {
            SearchEditorWithText sewt = cell.EditorResolved as SearchEditorWithText;

            if (sewt != null)
            {
                return sewt.Key;
            }

            if (cell.Value is Double)
            {
                // Convert.ToDecimal throws OverflowException for doubles outside decimal's range
                // and for NaN or infinity.
                return Convert.ToDecimal((Double)cell.Value);
            }

            return cell.Value;
        }

        /// <summary>
        /// Pushes _readOnly to every preference editor. Text, combo and drop-down editors get
        /// ReadOnly, so their content stays readable. Checkboxes, radio buttons and grids are
        /// disabled instead, and the field-default grid uses its own column-disabling mode. Call it
        /// after _readOnly changes.
        /// </summary>
        private void OnReadOnlyChanged()
        {
            bool enabled = !_readOnly;

            _systemPreferencesCheckedListGrid.Enabled = enabled;
                       
            _btnClearOptionalPromptHistory.Enabled = enabled;    
            
            _startupWindowUltraComboEditor.ReadOnly = _readOnly;
            _fieldDefaultAccessGrid.ReadOnlyByColumnDisable = _readOnly;
            _incrementUltraTextEditor.ReadOnly = _readOnly;
            _hoursRadioButton.Enabled = enabled;
            _minutesRadioButton.Enabled = enabled;
            _noRoundingRadioButton.Enabled = enabled;
            _standardRoundingRadioButton.Enabled = enabled;
            _roundUpRadioButton.Enabled = enabled;
            _impliedDecimalUltraCheckEditor.Enabled = enabled;
            _displayBilledUltraCheckEditor.Enabled = enabled;
            _displayHashUltraCheckEditor.Enabled = enabled;
            _clientSearchTextBox.ReadOnly = _readOnly;
            _engagementDropDownList.ReadOnly = _readOnly;
            _sheetDateDefaultDropDownList.ReadOnly = _readOnly;
            _dateDefaultDropDownList.ReadOnly = _readOnly;
            _activitySearchTextBox.ReadOnly = _readOnly;
            _showWipUltraCheckEditor.Enabled = enabled;
            _impliedDecimalOnAmountsUltraCheckEditor.Enabled = enabled;
            _billingStartupTabUltraComboEditor.ReadOnly = _readOnly;
            _billingRoundingUltraTextEditor.ReadOnly = _readOnly;
            _billingNoRoundingRadioButton.Enabled = enabled;
            _billingStandardRoundingRadioButton.Enabled = enabled;
            _billingRoundUpRadioButton.Enabled = enabled;
            _billingDefaultInvoiceDateDropDownList.ReadOnly = _readOnly;
            _billingDefaultWipDateDropDownList.ReadOnly = _readOnly;
            // Runs after the billing WIP date list has received the new read-only state and before
            // the remaining controls are updated.
            UpdateCustomWipDateState();
            _billByDropDownList.ReadOnly = _readOnly;
            _showClientUltraCheckEditor.Enabled = enabled;
            _showStaffUltraCheckEditor.Enabled = enabled;
            _showEngagementUltraCheckEditor.Enabled = enabled;
            _showProjectUltraCheckEditor.Enabled = enabled;
            _showActivityUltraCheckEditor.Enabled = enabled;
            _showCommentUltraCheckEditor.Enabled = enabled;
            _showBillerNoteUltraCheckEditor.Enabled = enabled;
            _receiptEntryTypeDropDownList.ReadOnly = _readOnly;
            _receiptEntryBankDropDownList.ReadOnly = _readOnly;
            _receiptEntryDisplayHashTotalsUltraCheckEditor.Enabled = enabled;
            _receiptEntryAutoApplyToOldestUltraCheckEditor.Enabled = enabled;
            _receiptEntryPracticeAccessGrid.Enabled = enabled;
            _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Enabled = enabled;
            _receiptEntryImpliedDecimalUltraCheckEditor.Enabled = enabled;
            _receiptEntryStartupTabUltraComboEditor.ReadOnly = _readOnly;
            _timeEntryStartupTabUltraComboEditor.ReadOnly = _readOnly;
            _allowSimultaneousTimersUltraCheckEditor.Enabled = enabled;
            // Auto-apply of open credits stays disabled while the firm requires billing approval,
            // even when the control is otherwise editable.
            _autoApplyOpenCredits.Enabled = enabled && !FirmSettings.Instance.RequireBillingApproval;
            _promptToApplyCreditsInDetailBilling.Enabled = enabled;
            _displayTaskSelectionUltraCheckEditor.Enabled = enabled;
            _startProjectTimerUltraCheckEditor.Enabled = enabled;
            _startPhoneTimerUltraCheckEditor.Enabled = enabled;
            _userPrefCommonControl.Enabled = enabled;
            _markZeroInvoiceAsPrintedUltraCheckEditor.Enabled = enabled;
            _billingAutoSelectChildClientsUltraCheckEditor.Enabled = enabled;
            _receiptDateDropDownList.ReadOnly = _readOnly;
        }
        
        /// <summary>
        /// When a UltraGridLayout is used to generate the items for a UltraDropDown,
        /// only the column providing the display text should be visible.  Because the
        /// single column providing the display text may not be the first band's first column,
        /// this method iterates the band's columns, leaving visible only the one matching
        /// the specified key.
        /// </summary>
        /// <param name="layout">
        /// The grid layout for which one column should remain visible.
        /// </param>
        /// <param name="descriptionKey">
        /// The String identifying the column which should remain visible.
        /// </param>
        
        private void InitializeLayoutForSingleColumnDropDown(UltraGridLayout layout, string descriptionKey)
        {
            layout.Bands[0].ColHeadersVisible = false;
            // Only the first band is processed; if no column has descriptionKey, every column ends
            // up hidden.
            foreach(UltraGridColumn column in layout.Bands[0].Columns)
            {
                if(column.Key != descriptionKey)
                    column.Hidden = true;
            }
        }

        /// <summary>
        /// Casts the binding manager's current item; an item that is not a DataRowView throws
        /// InvalidCastException.
        /// </summary>
        private DataRowView CurrentUserPreferencesDataRowView
        {
            get
            {
                return (DataRowView) _userPreferencesBindingManager.Current;
            }
        }

        private void UserPreferencesSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            // Mirrors the facade's dirty flag into the control's own dirty state, so it reflects
            // both clearing and setting.
            SetDirty(_userPreferencesSetupFacade.IsDirty);
        }

        private void UserPreferencesTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The TabCount guard skips the work while the tab control has no pages.
            if(_userPreferencesTabControl.TabCount > 0)
            {
                // Sheet Date Default shares grids with the non-receipt and receipt tabs
                if(_userPreferencesTabControl.SelectedTab == _timeExpenseEntryTabPage)
                {
                    // A WinForms control has one parent, so adding these shared drop-downs to this
                    // grid removes them from whichever grid held them before; they must sit in the
                    // grid shown on the selected tab to act as its cell editors.
                    _fieldDefaultAccessGrid.Controls.Add(_sheetDateDefaultDropDownList);
                    _fieldDefaultAccessGrid.Controls.Add(_dateDefaultDropDownList);
                }
                else if(_userPreferencesTabControl.SelectedTab == _receiptEntryTabPage)
                {
                    // The receipt tab takes the sheet-date list plus the receipt-date list; the
                    // plain date-default list stays in the time-entry grid. Other tabs leave all
                    // lists where they are.
                    _receiptEntryPracticeAccessGrid.Controls.Add(_sheetDateDefaultDropDownList);
                    _receiptEntryPracticeAccessGrid.Controls.Add(_receiptDateDropDownList);
                }
            }            
        }

        private void StartupWindowUltraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            // Saves the combo's current value under the StartupWindow preference key.
            StoreNewValue(UserPreferenceEntity.StartupWindow, _startupWindowUltraComboEditor.Value);
        }

        private void AccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Shared by the access grids: columns stretch to fill the width, and the grid shows no
            // row selectors or add-new row.
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            e.Layout.Bands[0].Override.RowSelectors = DefaultableBoolean.False;
            e.Layout.Bands[0].Override.AllowAddNew = AllowAddNew.No;

            foreach(UltraGridColumn col in e.Layout.Bands[0].Columns)
            {
                switch(col.Key)
                {
                    case GRID_PREFERENCE_DESCRIPTION:
                        // The description column is disabled but painted with normal control
                        // colors, so it reads as a label rather than a greyed-out cell.
                        col.CellActivation = Activation.Disabled;
                        col.Header.Caption = SetupStrings.UserPreferencesSetupControl_EntryFieldColumnHeaderCaption;
                        col.CellAppearance.ForeColorDisabled = SystemColors.ControlText;
                        col.CellAppearance.BackColorDisabled = SystemColors.Control;
                        break;
                        
                    case GRID_PREFERENCE_ENTRY_FIELD:
                        // The entry-field column stays hidden; its text is the key that the row
                        // and cell handlers below match on. Columns with keys not listed here keep
                        // their bound defaults.
                        col.Hidden = true;
                        break;
                    
                    case GRID_PREFERENCE_DEFAULT:
                        col.Header.Caption = SetupStrings.UserPreferencesSetupControl_DefaultColumnHeaderCaption;
                        break;
                    
                    case GRID_PREFERENCE_SKIP:
                        col.Header.Caption = SetupStrings.UserPreferencesSetupControl_SkipColumnHeaderCaption;
                        break;
                    
                    case GRID_PREFERENCE_HIDE:
                        col.Header.Caption = SetupStrings.UserPreferencesSetupControl_HideColumnHeaderCaption;
                        break;
                    
                    case GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION:
                        col.Header.Caption = SetupStrings.UserPreferencesSetupControl_DescriptionColumnHeaderCaption;
                        break;
                }
            }
        }

        private void AccessGrid_AppearanceCopying(object sender, AppearanceCopyingEventArgs e)
        {
            // Do not copy alternating appearance to complexLookupBandLayout for
            // Engagement dropdown.
            if(e.Name == "RowAlternateAppearance")
                e.Cancel = true;
        }

        /// <summary>
        /// Runs on each edit in an access grid. It marks the control dirty, reconciles Skip and
        /// Hide, clears linked display checkboxes, gates Skip and Hide on the Default value, and
        /// finally locks Hide for Sheet Date and Control Date.
        /// </summary>
        private void AccessGrid_CellChange(object sender, CellEventArgs e)
        {
            // While preferences are being loaded, edits made by code must not mark the control
            // dirty; the IsDirty test avoids repeated SetDirty calls.
            if (!_loadingPreferences && !IsDirty)
            {
                SetDirty(true);
            }

            // When Skip is checked, ensure Hide is unchecked
            if (e.Cell.Column.Key == GRID_PREFERENCE_SKIP && !Convert.ToBoolean(e.Cell.Text, CultureInfo.InvariantCulture))
            {
                // Reached when Skip's new text parses as false, i.e. Skip was just cleared. Hide
                // is cleared too, because Hide true with Skip false is not allowed. Text is read
                // because Value still holds the pre-edit value while this event fires.
                UltraGridCell hideCell = e.Cell.Row.Cells[GRID_PREFERENCE_HIDE];
                // Only writes when the partner cell is really a checkbox; rows whose Hide was
                // switched to a text editor by DisableInvalidCheckboxCell are left alone.
                if (hideCell.StyleResolved == ColumnStyle.CheckBox || hideCell.EditorComponent is UltraCheckEditor)
                {
                    hideCell.Value = false;
                }
            }
            // When Hide is checked, ensure Skip is checked
            else if (e.Cell.Column.Key == GRID_PREFERENCE_HIDE && Convert.ToBoolean(e.Cell.Text, CultureInfo.InvariantCulture))
            {
                // The converse rule: setting Hide forces Skip on, so the pair never ends as Hide
                // set with Skip cleared.
                UltraGridCell skipCell = e.Cell.Row.Cells[GRID_PREFERENCE_SKIP];
                if (skipCell.StyleResolved == ColumnStyle.CheckBox || skipCell.EditorComponent is UltraCheckEditor)
                {
                    skipCell.Value = true;
                }
            }

            if (e.Cell.Column.Key == GRID_PREFERENCE_SKIP || e.Cell.Column.Key == GRID_PREFERENCE_HIDE)
            {
                // With the pair reconciled, a set Skip unchecks the separate display option tied
                // to that row. For example, checking Hide on the "Custom Fields" row first forces
                // Skip true, then clears the custom-fields display checkbox.
                if (Convert.ToBoolean(e.Cell.Row.Cells[GRID_PREFERENCE_SKIP].Text, CultureInfo.InvariantCulture))// same as Hide
                {
                    if (e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Custom Fields")
                    {
                        _displayCustomFieldsUltraCheckEditor.Checked = false;
                    }
                    else if (e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "CPE Course selection")
                    {
                        _displayEducationSelectionCheckEditor.Checked = false;
                    }
                    else if (e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Receipt Custom Fields")
                    {
                        _receiptEntryDisplayCustomFieldsUltraCheckEditor.Checked = false;
                    }
                    else if (e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Receipt Links Button")
                    {
                        _receiptEntryDisplayLinksUltraCheckEditor.Checked = false;
                    }
                }
            }

            // The default cell for the link column does not support being checked.  We need to automatically check that if a default has been
            // set, and conversely, uncheck it when the default is unset.
            if (e.Cell.Column.Key == GRID_PREFERENCE_DEFAULT)
            {
                // For fields whose default comes from a lookup, date or bank editor, Skip and Hide
                // make sense only when a default exists. An empty default, including unresolved
                // search text via GetCellText, clears and disables both. A non-empty default
                // re-enables both but keeps their current values.
                string fieldName = e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;
                
                switch(fieldName)
                {
                    case "Sheet Date":
                    case "Client":
                    case "Engagement":
                    case "Activity":
                    case "Date":
                    case "Control Date":
                    case "Adjustment Bank Account":
                    case "Bank Account":
                    case "Type":                    

                        UltraGridCell defaultCell = e.Cell.Row.Cells[GRID_PREFERENCE_DEFAULT];
                        string defaultText = GetCellText(defaultCell);

                        if (defaultText.Length <= 0)
                        {
                            // If there is no default set, uncheck Skip and disable it.
                            defaultCell = e.Cell.Row.Cells[GRID_PREFERENCE_SKIP];
                            defaultCell.Value = false;
                            defaultCell.Activation = Activation.Disabled;

                            // If there is no default set, uncheck Hide and disable it.
                            defaultCell = e.Cell.Row.Cells[GRID_PREFERENCE_HIDE];
                            defaultCell.Value = false;
                            defaultCell.Activation = Activation.Disabled;
                        }
                        else
                        {
                            // Enable Skip if a default is set.
                            defaultCell = e.Cell.Row.Cells[GRID_PREFERENCE_SKIP];
                            defaultCell.Activation = Activation.AllowEdit;

                            // Enable Hide if a default is set.
                            defaultCell = e.Cell.Row.Cells[GRID_PREFERENCE_HIDE];
                            defaultCell.Activation = Activation.AllowEdit;
                        }
                        
                        break;
                }
            }

            // This runs last, so for Sheet Date and Control Date it overrides any Hide enabling
            // done above. Hide is reset to DBNull and disabled after every edit in those rows, and
            // Refresh repaints the cell at once.
            if (e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Sheet Date" || e.Cell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Control Date")
            {
                e.Cell.Row.Cells[GRID_PREFERENCE_HIDE].Value = DBNull.Value;
                e.Cell.Row.Cells[GRID_PREFERENCE_HIDE].Activation = Activation.Disabled;
                e.Cell.Row.Cells[GRID_PREFERENCE_HIDE].Refresh();
            }
        }

        /// <summary>
        /// Runs as each row is bound. It first applies the default-driven Skip and Hide rule for
        /// the five time-entry lookup fields. It then disables Skip, Hide and description cells
        /// whose value is not a boolean. Finally it attaches the field's editor to the Default
        /// cell, or hands a custom-field row to InitializeCustomFieldRow.
        /// </summary>
        private void FieldDefaultAccessGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            string fieldName = e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;

            switch (fieldName)
            {
                case "Sheet Date":
                case "Client":
                case "Engagement":
                case "Activity":
                case "Date":
                    UltraGridCell checkingDefaultCell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
                    string defaultText = GetCellText(checkingDefaultCell);
                    UltraGridCell defaultCell;

                    // Sheet Date gets DBNull in Hide rather than false, so the text editor
                    // attached below shows it blank.
                    if (string.IsNullOrEmpty(defaultText))
                    {
                        // If there is no default set, disable it.
                        defaultCell = e.Row.Cells[GRID_PREFERENCE_SKIP];
                        defaultCell.Value = false;
                        defaultCell.Activation = Activation.Disabled;

                        // If there is no default set, uncheck Hide and disable it.
                        defaultCell = e.Row.Cells[GRID_PREFERENCE_HIDE];
                        
                        // Cannot hide Sheet Date unless at least one of the filters is filled in
                        if (e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Sheet Date")
                        {
                            defaultCell.Value = DBNull.Value;
                        }
                        else
                        {
                            defaultCell.Value = false;
                        }
                        
                        defaultCell.Activation = Activation.Disabled;
                    }
                    else
                    {
                        // Enable Skip if a default is set.
                        defaultCell = e.Row.Cells[GRID_PREFERENCE_SKIP];
                        // Unlike CellChange, only Skip is re-enabled here; Hide keeps whatever
                        // activation the later steps give it.
                        defaultCell.Activation = Activation.AllowEdit;
                    }
                        
                    break;
            }

            // Explicitly disable Skip or Hide where they are not valid choices
            DisableInvalidCheckboxCell(e.Row, GRID_PREFERENCE_SKIP);
            DisableInvalidCheckboxCell(e.Row, GRID_PREFERENCE_HIDE);
            DisableInvalidCheckboxCell(e.Row, GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION);

            // The privileges are read for every row, but only custom-field rows use them.
            var privs = ServiceManager.CurrentAuthorization.Privileges;
            bool canView = privs.HasRole(Privileges.CSP_Data_TEEntry_CustFields_View);
            bool canEdit = privs.HasRole(Privileges.CSP_Data_TEEntry_CustFields_Edit);

            switch (e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text)
            {
                case "Sheet Date":

                    UltraGridCell cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    // The Sheet Date Default cell uses the shared sheet-date list that the
                    // tab-change handler moves between grids.
                    cell.EditorComponent = _sheetDateDefaultDropDownList;

                    UltraGridCell hideCell = e.Row.Cells[GRID_PREFERENCE_HIDE];
                    
                    // Cannot Hide Sheet Date unless at least one of the filters is filled in
                    hideCell.Activation = Activation.Disabled;
                    // Hide is always disabled for Sheet Date, matching the lock that CellChange
                    // applies after each edit.
                    hideCell.Appearance.BackColorDisabled = SystemColors.Control;

                    // Replace Hide editor with non-checkbox, as we want it to allow NULL.
                    hideCell.EditorComponent = new UltraTextEditor();

                    // The variable first refers to the Default cell: the raw Default text, not
                    // GetCellText, decides whether Skip is enabled.
                    UltraGridCell skipCell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    // We need to determine if this row should  have the
                    // skip column checkbox visible or not.  The determination
                    // is based on whether or not a default value has been
                    // provided in the default column cell.
                    if (skipCell.Text != String.Empty)
                    {
                        skipCell = e.Row.Cells[GRID_PREFERENCE_SKIP];
                        skipCell.Activation = Activation.AllowEdit;

                        // With a default present, Skip becomes editable while Hide is forced back
                        // to DBNull. Without one, Skip is cleared and disabled.
                        e.Row.Cells[GRID_PREFERENCE_HIDE].Value = DBNull.Value;
                        e.Row.Cells[GRID_PREFERENCE_HIDE].Refresh();
                    }
                    else
                    {
                        skipCell = e.Row.Cells[GRID_PREFERENCE_SKIP];
                        skipCell.Value = false;
                        skipCell.Activation = Activation.Disabled;
                    }

                    break;

                case "Client":
                    // Client, Engagement, Activity and Date each attach one shared editor instance
                    // to the Default cell, so the drop-down or search box set up elsewhere
                    // supplies and displays the row's default.
                    UltraGridCell cell1 = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    cell1.EditorComponent = _clientSearchTextBox;

                    break;

                case "Engagement":
                    UltraGridCell cell2 = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    cell2.EditorComponent = _engagementDropDownList;

                    break;

                case "Activity":
                    UltraGridCell cell3 = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    cell3.EditorComponent = _activitySearchTextBox;

                    break;

                case "Date":
                    UltraGridCell cell4 = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    cell4.EditorComponent = _dateDefaultDropDownList;
                    break;

                case "Rate":
                case "Timer":
                case "Project":
                case "Custom Fields":
                case "CPE Course selection":
                case "Staff":
                case "TaskSelectionButton":
                case "Task":
                case "Project Solution":
                case "Task Solution":
                    // These fields offer no default value, so their Default cell is disabled and
                    // painted in the normal control color; their Skip and Hide handling comes from
                    // the steps above.
                    UltraGridCell cell5 = e.Row.Cells[GRID_PREFERENCE_DEFAULT];

                    cell5.Activation = Activation.Disabled;
                    cell5.Appearance.BackColorDisabled = SystemColors.Control;
                    break;

                default:
                    // Any other entry-field text is tried as a custom-field key, so custom fields
                    // are matched by key, not by their translated captions. Text that does not
                    // parse leaves the row as the earlier steps set it.
                    int customFieldKey;
                    // retest to maintain language neutral upgrade. we cannot search back on text,
                    // since it has been changed to a new language, and will make all unrecognized fields disappear.
                    if (CustomFieldValueQueryReference.TryParseCustomFieldKey(e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text, out customFieldKey))
                    {
                        InitializeCustomFieldRow(e, customFieldKey, canView, canEdit);
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns a Skip, Hide or description cell into a blank, disabled text cell when its value
        /// is not a boolean (for example DBNull), so no misleading checkbox is drawn. The Exists
        /// test lets grids that lack the column pass through unchanged.
        /// </summary>
        private static void DisableInvalidCheckboxCell(UltraGridRow row, string columnName)
        {
            if (row.Cells.Exists(columnName))
            {
                UltraGridCell cell = row.Cells[columnName];

                // A boxed true or false gives a non-null bool? and keeps its checkbox; DBNull or a
                // non-boolean value gives null.
                if ((cell.Value as bool?) == null)
                {
                    cell.Activation = Activation.Disabled;
                    cell.Appearance.BackColorDisabled = SystemColors.Control;

                    cell.EditorComponent = new UltraTextEditor();
                }
            }
        }
    }
}
