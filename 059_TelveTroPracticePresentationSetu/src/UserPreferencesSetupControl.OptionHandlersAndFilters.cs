/*
 * Handles the preference editors of this setup control. Most change events pass the editor's
 * current value, keyed by a UserPreferenceEntity field, to StoreNewValue. Two grid handlers check
 * a row's default text against the matching drop-down before an edit is accepted. The
 * rounding-increment validator parses, range-checks and rescales typed text before storing it.
 * Several display checkboxes also clear the Skip and Hide cells of their grid row when turned on.
 * A nested data filter pins what an editor displays, and the scheduling tab cannot be left with
 * filter matching checked but no filter key chosen.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using ValueListItem = Infragistics.Win.ValueListItem;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class UserPreferencesSetupControl : SetupControl, ITranslator
    {
        #region Properties

        /// <summary>
        /// Reads and writes the sub-filter control's value; the getter yields null whenever that
        /// value is not a boxed int, which the scheduling tab's validation treats as no filter
        /// chosen.
        /// </summary>
        [DefaultValue(null)]
        public int? SelectedFilterKey
        {
            get => _subFilterControl.Value as int?;
            set => _subFilterControl.Value = value;
        }

        #endregion

        #region Events

        private void BillingDefaultInvoiceDateDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // Like the other simple handlers here, this passes the editor's raw current value to
            // StoreNewValue under the preference key, with no conversion or validation of its own.
            StoreNewValue(UserPreferenceEntity.BillingUserPreferenceDefaultInvoiceDateKey, _billingDefaultInvoiceDateDropDownList.Value);
        }

        private void BillingDefaultWipDateDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Gives the WIP date drop-down a single visible column built from the Description
            // field.
            InitializeLayoutForSingleColumnDropDown(e.Layout, UserPreferenceDefaultWipDateEntity.Description);
        }

        private void BillingDefaultWipDateDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // The raw selection is stored first; the steps below only refresh the custom-date
            // calendar to match it.
            StoreNewValue(UserPreferenceEntity.BillingUserPreferenceDefaultWipDateKey, _billingDefaultWipDateDropDownList.Value);

            // GetDefaultWipDate turns the drop-down's raw value into the enumeration that decides
            // whether the custom calendar matters.
            var value = GetDefaultWipDate(_billingDefaultWipDateDropDownList.Value);

            // The third argument is null unless the drop-down's value is itself a DateTime,
            // because "as DateTime?" yields null for any other type; the second argument is always
            // null here.
            _billingCustomWipDropDownCalendar.Value = UserPreferences.GetBillingWipDate(value, null, _billingDefaultWipDateDropDownList.Value as DateTime?);
            // Runs after the calendar has been given its new value, so the custom date state is
            // updated against the date just computed.
            UpdateCustomWipDateState();
        }

        private void BillingCustomWipDropDownCalendar_ValueChanged(object sender, EventArgs e)
        {
            var value = GetDefaultWipDate(_billingDefaultWipDateDropDownList.Value);
            // Calendar changes are stored only while the WIP default is CustomDate, so dates the
            // calendar shows for any other choice are never saved as the custom WIP date.
            if (value == UserPreferenceDefaultWipDate.CustomDate)
            {
                // A cleared calendar is stored as DBNull.Value rather than null, so an empty date
                // still reaches StoreNewValue as a database null.
                StoreNewValue(UserPreferenceEntity.BillingCustomWipDate, _billingCustomWipDropDownCalendar.Value ?? DBNull.Value);
            }
        }

        private void BillingStartupTabUltraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.BillingStartupTab, _billingStartupTabUltraComboEditor.Value);
        }

        private void ReceiptEntryAutoApplyToOldestUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryAutoApplyToOldest, _receiptEntryAutoApplyToOldestUltraCheckEditor.Checked);
        }

        private void ReceiptEntryDisplayAppliedAmountsScreenUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryDisplayAppliedAmountsScreen, _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Checked);
        }

        private void ReceiptEntryImpliedDecimalUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryImpliedDecimal, _receiptEntryImpliedDecimalUltraCheckEditor.Checked);
        }

        private void ReceiptEntryDisplayHashTotalsUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryDisplayHashTotals, _receiptEntryDisplayHashTotalsUltraCheckEditor.Checked);
        }

        private void ReceiptEntryStartupTabUltraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryStartupTab, _receiptEntryStartupTabUltraComboEditor.Value);
        }

        private void _timeEntryStartupTabUltraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryStartupTab, _timeEntryStartupTabUltraComboEditor.Value);
        }

        private void _allowSimultaneousTimersUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryAllowSimultaneousTimers, _allowSimultaneousTimersUltraCheckEditor.Checked);
        }

        private void _fieldDefaultAccessGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            // Nothing is checked when the edit is being cancelled, since the cell then goes back
            // to its old value anyway.
            if (!e.CancellingEditOperation)
            {
                // The row's entry-field caption picks the drop-down whose list the typed default
                // must match; rows with any other caption are accepted without a check.
                var entryField = _fieldDefaultAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;

                switch (entryField)
                {
                    // Date and Sheet Date failures show a message before the update is undone,
                    // whereas a failed Engagement is undone silently.
                    case "Date":
                        if (!_dateDefaultDropDownList.IsValidText(_fieldDefaultAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                        {
                            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_MustSelectValueErrorPrompt,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture));
                            // CancelUpdate drops the typed text and puts back the cell's previous
                            // value instead of keeping an entry that is not in the list.
                            _fieldDefaultAccessGrid.ActiveCell.CancelUpdate();
                        }
                        break;
                    case "Sheet Date":
                        if (!_sheetDateDefaultDropDownList.IsValidText(_fieldDefaultAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                        {
                            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_MustSelectValueErrorPrompt,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture));
                            _fieldDefaultAccessGrid.ActiveCell.CancelUpdate();
                        }
                        break;
                    case "Engagement":
                        if (!_engagementDropDownList.IsValidText(_fieldDefaultAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                            _fieldDefaultAccessGrid.ActiveCell.CancelUpdate();
                        break;
                }
            }
        }

        private void _receiptEntryPracticeAccessGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (!e.CancellingEditOperation)
            {
                // Same scheme as the field-default grid: the caption picks the drop-down, and rows
                // with an unlisted caption pass unchecked.
                var entryField = _receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;

                switch (entryField)
                {
                    // Control Date is checked against the sheet-date list, not a receipt-specific
                    // list, and a failure shows a message before the update is undone.
                    case "Control Date":
                        if (!_sheetDateDefaultDropDownList.IsValidText(_receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                        {
                            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_MustSelectValueErrorPrompt,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture));
                            _receiptEntryPracticeAccessGrid.ActiveCell.CancelUpdate();
                        }
                        break;
                    // Both bank-account rows are checked against the same bank drop-down and are
                    // undone without a message.
                    case "Adjustment Bank Account":
                        if (!_receiptEntryBankDropDownList.IsValidText(_receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                            _receiptEntryPracticeAccessGrid.ActiveCell.CancelUpdate();
                        break;
                    case "Bank Account":
                        if (!_receiptEntryBankDropDownList.IsValidText(_receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                            _receiptEntryPracticeAccessGrid.ActiveCell.CancelUpdate();
                        break;
                    case "Date":
                        if (!_receiptDateDropDownList.IsValidText(_receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                        {
                            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_MustSelectValueErrorPrompt,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture));
                            _receiptEntryPracticeAccessGrid.ActiveCell.CancelUpdate();
                        }
                        break;
                    // The type is checked against the receipt-entry type drop-down, whose rows are
                    // reduced by the filter set in its InitializeLayout handler.
                    case "Type":
                        if (!_receiptEntryTypeDropDownList.IsValidText(_receiptEntryPracticeAccessGrid.ActiveCell.Row.Cells[GRID_PREFERENCE_DEFAULT].Text))
                            _receiptEntryPracticeAccessGrid.ActiveCell.CancelUpdate();
                        break;
                }
            }
        }

        private void _receiptEntryTypeDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // These two conditions hide the ledger entry type rows whose key equals 1 or 2 from
            // the receipt type drop-down; since IsValidText checks against this list, texts for
            // those rows are rejected in the grid.
            e.Layout.Bands[0].ColumnFilters[LedgerEntryTypeEntity.LedgerEntryTypeKey].FilterConditions.Add(FilterComparisionOperator.NotEquals, 1);
            e.Layout.Bands[0].ColumnFilters[LedgerEntryTypeEntity.LedgerEntryTypeKey].FilterConditions.Add(FilterComparisionOperator.NotEquals, 2);
        }

        private void IncrementUltraTextEditor_Validating(object sender, CancelEventArgs e)
        {
            // Text that does not parse as a decimal with _provider goes to the final else branch
            // and cannot be left.
            if (Formatter.TryParseDecimalNumber(_incrementUltraTextEditor.Text, _provider, out var decimalValue))
            {
                if (_minutesRadioButton.Checked)
                {
                    // In minutes the increment must be at least 1, so 0.5 is rejected; in any
                    // other mode it only has to be above zero, so 0.5 hours is allowed.
                    if (decimalValue < 1)
                    {
                        e.Cancel = true;
                        MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanOneErrorPrompt,
                                        BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    if (decimalValue <= 0)
                    {
                        e.Cancel = true;
                        MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanZeroErrorPrompt,
                                        BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Storing and reformatting happen only when the range check passed; a rejected
                // value keeps focus and is not stored.
                if (!e.Cancel)
                {
                    decimal value;
                    if (_hoursRadioButton.Checked)
                    {
                        // Hours are rounded to the column's scale, away from zero at the midpoint,
                        // and written back so the editor shows exactly what will be stored.
                        value = Math.Round(decimalValue, UserPreferenceEntity.EntryRoundingIncrement.Scale, MidpointRounding.AwayFromZero);
                        _incrementUltraTextEditor.Value = Formatter.FormatNumber(value, _provider, UserPreferenceEntity.EntryRoundingIncrement.Scale);
                    }
                    else if (_minutesRadioButton.Checked)
                    {
                        // Minutes are stored as a fraction of an hour. With a scale of 2, typing 7
                        // gives 7/60 = 0.1166…, which is stored as 0.12. The editor is then
                        // rewritten from 0.12 * 60 = 7.2 with no decimals, so it shows the minute
                        // figure that the stored value maps back to.
                        value = Math.Round(decimalValue / 60, UserPreferenceEntity.EntryRoundingIncrement.Scale, MidpointRounding.AwayFromZero);
                        _incrementUltraTextEditor.Value = Formatter.FormatNumber(value * 60, _provider, 0);
                    }
                    else
                    {
                        // With neither unit selected the typed text is passed over and a fixed
                        // 0.25 is stored.
                        value = 0.25M;
                    }

                    StoreNewValue(UserPreferenceEntity.EntryRoundingIncrement, value);

                    // Called after storing so the unit label reflects the radio selection that
                    // produced the stored value.
                    UpdateHourMinuteLabel();
                }
            }
            else
            {
                e.Cancel = true;
                MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void startProjectTimerUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryStartProjectTimers, _startProjectTimerUltraCheckEditor.Checked);
        }

        private void startPhoneTimerUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryStartPhoneTimers, _startPhoneTimerUltraCheckEditor.Checked);
        }

        private void displayTaskSelectionUltraCheckEditor_CheckedValueChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryDisplayTaskSelection, _displayTaskSelectionUltraCheckEditor.Checked);
        }

        private void _btnClearOptionalPromptHistory_Click(object sender, EventArgs e)
        {
            // Clearing the prompt history happens only on an explicit Yes; No or closing the box
            // leaves the settings as they were.
            var dialogResult = MessageBox.Show(FindForm(),
                                               SetupStrings.UserPreferencesSetupControl_ConfirmResetDontShowMessageAgainPrompt,
                                               BrandManager.GetProductName(Formatter.CurrentUICulture),
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (dialogResult == DialogResult.Yes)
                ClientSettings.Instance.ClearOptionalPromptSettings();
        }

        private void MarkZeroInvoiceAsPrintedUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.BillingMarkZeroInvoiceAsPrinted, _markZeroInvoiceAsPrintedUltraCheckEditor.Checked);
        }

        private void BillingSelectClientFamilyWhenParentSelectedUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.BillingAutoSelectChildClients, _billingAutoSelectChildClientsUltraCheckEditor.Checked);
        }

        private void roundEachTimerRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The stored flag is the inverse of this radio button: rounding each timer checked
            // stores false for accumulating time before rounding.
            StoreNewValue(UserPreferenceEntity.EntryAccumulateTimeBeforeRounding, !_roundEachTimerRadioButton.Checked);
        }

        private void displayCustomFieldsUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = _displayCustomFieldsUltraCheckEditor.Checked;

            StoreNewValue(UserPreferenceEntity.EntryDisplayCustomFields, isChecked);
            // Turning display on clears Skip and Hide on the grid row, so the shown field is not
            // skipped or hidden as well; turning it off leaves the row unchanged.
            if (isChecked)
            {
                // First throws InvalidOperationException when no row has this caption, so the grid
                // must already contain a "Custom Fields" row before this box is checked.
                var customFieldsRow = _fieldDefaultAccessGrid.Rows.First(r => r.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Custom Fields");
                customFieldsRow.Cells[GRID_PREFERENCE_SKIP].Value = false;
                customFieldsRow.Cells[GRID_PREFERENCE_HIDE].Value = false;
            }
        }

        private void _receiptEntryDisplayLinksUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = _receiptEntryDisplayLinksUltraCheckEditor.Checked;

            StoreNewValue(UserPreferenceEntity.ReceiptEntryDisplayLinks, isChecked);
            if (isChecked)
            {
                // As above, the grid must contain a "Receipt Links Button" row, or First throws.
                var customFieldsRow = _receiptEntryPracticeAccessGrid.Rows.First(r => r.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Receipt Links Button");
                customFieldsRow.Cells[GRID_PREFERENCE_SKIP].Value = false;
                customFieldsRow.Cells[GRID_PREFERENCE_HIDE].Value = false;
            }
        }

        private void _receiptEntryDisplayCustomFieldsUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = _receiptEntryDisplayCustomFieldsUltraCheckEditor.Checked;

            StoreNewValue(UserPreferenceEntity.ReceiptEntryDisplayCustomFields, isChecked);
            if (isChecked)
            {
                // Same rule for the "Receipt Custom Fields" row of the receipt grid.
                var customFieldsRow = _receiptEntryPracticeAccessGrid.Rows.First(r => r.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Receipt Custom Fields");
                customFieldsRow.Cells[GRID_PREFERENCE_SKIP].Value = false;
                customFieldsRow.Cells[GRID_PREFERENCE_HIDE].Value = false;
            }
        }

        private void _autoFillUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryAutoFillFromLast, _autoFillUltraCheckEditor.Checked);
        }

        private void _displayEducationSelectionCheckEditor1_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = _displayEducationSelectionCheckEditor.Checked;

            StoreNewValue(UserPreferenceEntity.EntryDisplayEducationCourseSelection, isChecked);
            if (isChecked)
            {
                // Requires a "CPE Course selection" row in the field-default grid; its Skip and
                // Hide cells are cleared so the enabled selection stays visible.
                var customFieldsRow = _fieldDefaultAccessGrid.Rows.First(r => r.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "CPE Course selection");
                customFieldsRow.Cells[GRID_PREFERENCE_SKIP].Value = false;
                customFieldsRow.Cells[GRID_PREFERENCE_HIDE].Value = false;
            }
        }

        private void _autoCheckSpellingRAEUltraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.ReceiptEntryAutoCheckSpelling, _autoCheckSpellingRAEUltraCheckEditor.Checked);
        }

        private void _autoCheckSpellingBillingUltraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.BillingAutoCheckSpelling, _autoCheckSpellingBillingUltraCheckEditor.Checked);
        }

        private void _autoCheckSpellingTEUltraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
        {
            StoreNewValue(UserPreferenceEntity.EntryAutoCheckSpelling, _autoCheckSpellingTEUltraCheckEditor.Checked);
        }

        /// <summary>
        /// An editor data filter that replaces the display form of any value with one fixed object,
        /// while leaving every other conversion direction alone.
        /// </summary>
        private class AlwaysValueDataFilter : IEditorDataFilter
        {
            private readonly object _value;

            internal AlwaysValueDataFilter(object value)
            {
                _value = value;
            }

            public object Convert(EditorDataFilterConvertArgs conversionArgs)
            {
                // Only EditorToDisplay is taken over, and Handled marks the conversion as done.
                // Every other direction returns the incoming value unchanged, so editing and
                // storing still work on the real data.
                if (conversionArgs.Direction == ConversionDirection.EditorToDisplay)
                {
                    conversionArgs.Handled = true;
                    return _value;
                }

                return conversionArgs.Value;
            }
        }

        #endregion
        
        private void _schedulingTabPage_Validating(object sender, CancelEventArgs e)
        {
            // The filter key is required only while filter matching is checked; with it unchecked
            // an empty key is accepted.
            if (_matchFilter1CheckBox.Checked)
            {
                if(!SelectedFilterKey.HasValue)
                {
                    // The error icon is attached to the sub-filter control, and cancelling keeps
                    // the user on the tab until a key is chosen.
                    errorProvider1.SetError(_subFilterControl, SetupStrings.UserPreferencesSetupControl_SelectAFilterError);
                    e.Cancel = true;
                }
            }
        }
    }
}
