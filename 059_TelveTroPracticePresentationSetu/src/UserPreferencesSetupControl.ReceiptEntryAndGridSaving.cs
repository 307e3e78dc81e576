/*
 * Builds, binds and saves the field-default preference grids for the current user preference row.
 * LoadReceiptEntryPreferences adds a six-column table to the supplied DataSet, with one row per
 * receipt-entry field, binds the receipt grid to it and copies the remaining receipt flags into
 * check editors and the startup-tab combo. The two save methods commit the grid's pending cell
 * edit, then walk the grid rows, matching each row's fixed entry-field name to write values back
 * into CurrentUserPreferencesDataRowView. The description column is inverted both on load and on
 * save, so the grid shows "show description" while the row stores "hide description".
 * StoreNewValue is the single-column write path that also marks the control dirty.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup;

///<summary>
/// Used to edit the User Preferences table entities.
///</summary>
public partial class UserPreferencesSetupControl : SetupControl,  ITranslator
{

    /// <summary>
    /// Fills the receipt-entry grid from the current preference row. The DataSet must not already
    /// hold a table named RECEIPT_ENTRY_PREFERENCE_TABLE, because DataTableCollection.Add throws
    /// DuplicateNameException on a repeated name. So the method can run only once per DataSet.
    /// </summary>
    private void LoadReceiptEntryPreferences(DataSet preferences)
    {
        DataTable gridPreferences = InvariantCulture.NewDataTable(RECEIPT_ENTRY_PREFERENCE_TABLE);
        // Rows.Add below maps values by position, so each call passes six values in exactly this
        // column order. The default column is typed object so that one column can hold keys, dates
        // or text depending on the row.
        gridPreferences.Columns.Add(GRID_PREFERENCE_ENTRY_FIELD, typeof(string));
        gridPreferences.Columns.Add(GRID_PREFERENCE_DESCRIPTION, typeof(string));
        gridPreferences.Columns.Add(GRID_PREFERENCE_DEFAULT, typeof(object));
        gridPreferences.Columns.Add(GRID_PREFERENCE_SKIP, typeof(bool));
        gridPreferences.Columns.Add(GRID_PREFERENCE_HIDE, typeof(bool));
        gridPreferences.Columns.Add(GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION, typeof(bool));
        preferences.Tables.Add(gridPreferences);
        // All values below are read from this one row view, and the save methods write back to the
        // same view.
        DataRowView userPreference = CurrentUserPreferencesDataRowView;
        CultureInfo culture = Formatter.CurrentUICulture;

        // The first value is a fixed identifier that SaveReceiptEntryPreferences matches by exact
        // text. The second is a localized caption that is only displayed. A null passed to
        // Rows.Add takes the column default (DBNull), and this row's save case never writes the
        // hide or description values.
        gridPreferences.Rows.Add("Control Date", culture.GetCaption("Ledger_Entry", "control_date"),
                                 userPreference[UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultSheetDateKey],
                                 userPreference[UserPreferenceEntity.ReceiptEntrySheetDateSkip], null, null);

        // The description cell is the negation of the stored "description hide" value. For
        // example, a stored true gives Equals(false) == false, so the box shows unticked. A stored
        // DBNull also yields false, because DBNull never equals false.
        gridPreferences.Rows.Add("Bank Account", GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccounts).Singular,
                                 userPreference[UserPreferenceEntity.ReceiptEntryBankAccountKey],
                                 userPreference[UserPreferenceEntity.ReceiptEntryBankSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryBankHide],
                                 userPreference[UserPreferenceEntity.ReceiptEntryBankDescriptionHide].Equals(false));

        // Same layout as the bank account row. The caption is the adjustment-row format string
        // filled with the singular bank-account glossary term.
        gridPreferences.Rows.Add("Adjustment Bank Account",
                                 SetupStrings.UserPreferencesSetupControl_AdjustmentBankAccountRow.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccounts).Singular),
                                 userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankAccountKey],
                                 userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankHide],
                                 userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankDescriptionHide].Equals(false));
                                 
        // The description cell is null here, and the save case for "Date" does not touch any
        // description column.
        gridPreferences.Rows.Add("Date", culture.GetCaption("Ledger_Entry", "entry_date"),
                                 userPreference[UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultEntryDateKey],
                                    userPreference[UserPreferenceEntity.ReceiptEntryEntryDateSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryEntryDateHide], null);

        // Only the description cell carries a value for Client. Its default, skip and hide cells
        // are null, matching a save case that writes the description flag alone.
        gridPreferences.Rows.Add("Client", GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Clients).Singular, null, null, null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryGalsaVelscriptionHide].Equals(false));

        // Type has no hide value (null), and its save case writes only the default, skip and
        // description columns.
        gridPreferences.Rows.Add("Type", culture.GetCaption("Ledger_Entry", "ledger_entry_type__description"),
                                 userPreference[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeKey],
                                 userPreference[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeSkip], null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryTypeDescriptionHide].Equals(false));

        gridPreferences.Rows.Add("Ref Number", culture.GetCaption("Ledger_Entry", "reference"), null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryReferenceSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryReferenceHide], null);

        gridPreferences.Rows.Add("Comment", culture.GetCaption("Ledger_Entry", "comments"),
                                 userPreference[UserPreferenceEntity.ReceiptEntryComment],
                                 userPreference[UserPreferenceEntity.ReceiptEntryCommentSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryCommentHide], null);

        // The invoice search, links and custom-fields rows carry only skip and hide values. Their
        // captions come from SetupStrings rather than table captions.
        gridPreferences.Rows.Add("Invoice Search", SetupStrings.UserPreferencesSetupControl_InvoiceSearchRow, null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryInvoiceSearchSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryInvoiceSearchHide], null);

        gridPreferences.Rows.Add("Receipt Links Button", SetupStrings.UserPreferencesSetupControl_LinksButtonRow, null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryLinksSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryLinksHide], null);

        gridPreferences.Rows.Add("Receipt Custom Fields",
                                 SetupStrings.UserPreferencesSetupControl_EntryGrid_CustomFieldsButtonRow, null,
                                 userPreference[UserPreferenceEntity.ReceiptEntryCustomFieldsSkip],
                                 userPreference[UserPreferenceEntity.ReceiptEntryCustomFieldsHide], null);

        // AcceptChanges runs on the whole DataSet, so the new rows start as Unchanged. It also
        // accepts any pending changes already present in other tables of preferences.
        preferences.AcceptChanges();

        // DataMember is set before DataSource, so that on assignment the grid binds straight to
        // the new table rather than to the DataSet's default member.
        _receiptEntryPracticeAccessGrid.DataMember = RECEIPT_ENTRY_PREFERENCE_TABLE;
        _receiptEntryPracticeAccessGrid.DataSource = preferences;

        // These receipt flags are not rows in the grid table. They are copied straight from the
        // preference row into check editors, using Convert.ToBoolean with the invariant culture.
        _receiptEntryAutoApplyToOldestUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryAutoApplyToOldest], CultureInfo.InvariantCulture);
        _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryDisplayAppliedAmountsScreen], CultureInfo.InvariantCulture);
        _receiptEntryImpliedDecimalUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryImpliedDecimal], CultureInfo.InvariantCulture);
        _receiptEntryDisplayHashTotalsUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryDisplayHashTotals], CultureInfo.InvariantCulture);
        _receiptEntryDisplayLinksUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryDisplayLinks], CultureInfo.InvariantCulture);
        _receiptEntryDisplayCustomFieldsUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryDisplayCustomFields], CultureInfo.InvariantCulture);
        _autoCheckSpellingRAEUltraCheckEditor.Checked = Convert.ToBoolean(userPreference[UserPreferenceEntity.ReceiptEntryAutoCheckSpelling], CultureInfo.InvariantCulture);

        // "as string" turns DBNull or any non-string value into null, which then matches only an
        // item whose DataValue is null.
        string startupTab = userPreference[UserPreferenceEntity.ReceiptEntryStartupTab] as string;
        // Each item's DataValue must be a string or null, or the cast throws. When nothing
        // matches, the first item is chosen, so the combo needs at least one item.
        Infragistics.Win.ValueListItem item = _receiptEntryStartupTabUltraComboEditor.Items.Cast<Infragistics.Win.ValueListItem>().FirstOrDefault(
            item => (string) item.DataValue == startupTab) ?? _receiptEntryStartupTabUltraComboEditor.Items[0];
        _receiptEntryStartupTabUltraComboEditor.SelectedItem = item;
    }

    /// <summary>
    /// Writes the general entry grid (_fieldDefaultAccessGrid) back into the preference row. Rows
    /// are matched by their fixed entry-field text, which differs from the receipt names (for
    /// example "Sheet Date" rather than "Control Date"). Any other text is tried as a custom field
    /// key, and rows that match neither are ignored.
    /// </summary>
    private void SaveEntryPreferences()
    {
        // This commits the cell being edited, so that its new value is in the row before the loop
        // reads Cells[...].Value. Without it, the last edit would be lost.
        _fieldDefaultAccessGrid.PerformAction(UltraGridAction.CommitRowFromCellUpdate);

        DataRowView userPreference = CurrentUserPreferencesDataRowView;
        // The license is read once. The project and staff flags below decide whether the licensed
        // rows are saved at all.
        PracticeLicenseData license = ServiceManager.CurrentDataService.License;
        foreach (UltraGridRow row in _fieldDefaultAccessGrid.Rows)
        {
            string fieldName = row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;
            switch (fieldName)
            {
                case "Sheet Date":
                    userPreference[UserPreferenceEntity.EntryUserPreferenceDefaultSheetDateKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.EntrySheetDateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    break;

                case "Client":
                    userPreference[UserPreferenceEntity.EntryClientKey] = GetCellValue(row.Cells[GRID_PREFERENCE_DEFAULT]);
                    userPreference[UserPreferenceEntity.EntryClientSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryClientHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    // The saved value inverts the grid's "show description" cell back into the
                    // stored "hide" flag. A ticked box (true) therefore stores false.
                    userPreference[UserPreferenceEntity.EntryGalsaVelscriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Engagement":
                    userPreference[UserPreferenceEntity.EntryEngagementTemplateKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.EntryEngagementTemplateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryEngagementTemplateHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    userPreference[UserPreferenceEntity.EntryEngagementDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Activity":
                    userPreference[UserPreferenceEntity.EntryTimeActivityKey] = GetCellValue(row.Cells[GRID_PREFERENCE_DEFAULT]);
                    userPreference[UserPreferenceEntity.EntryTimeActivitySkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTimeActivityHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    userPreference[UserPreferenceEntity.EntryActivityDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Date":
                    userPreference[UserPreferenceEntity.EntryUserPreferenceDefaultEntryDateKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.EntryDateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryDateHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                // Staff saves only the description flag. Its default, skip and hide values are not
                // written here.
                case "Staff":
                    userPreference[UserPreferenceEntity.EntryStaffDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Rate":
                    userPreference[UserPreferenceEntity.EntryTimeRateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTimeRateHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Timer":
                    userPreference[UserPreferenceEntity.EntryTimerSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTimerHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Comment":
                    {
                        // A cleared comment cell holds null or DBNull, and it is stored as an
                        // empty string instead. So the comment column never receives null or
                        // DBNull from this row.
                        object comment = row.Cells[GRID_PREFERENCE_DEFAULT].Value;

                        if (comment == null || comment.Equals(DBNull.Value))
                            comment = string.Empty;

                        userPreference[UserPreferenceEntity.EntryComment] = comment;
                        userPreference[UserPreferenceEntity.EntryCommentSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                        userPreference[UserPreferenceEntity.EntryCommentHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                        break;
                    }

                case "Biller Note":
                    {
                        // Biller Note follows the same rule as Comment: null or DBNull becomes an
                        // empty string.
                        object billerNote = row.Cells[GRID_PREFERENCE_DEFAULT].Value;

                        if (billerNote == null || billerNote.Equals(DBNull.Value))
                            billerNote = string.Empty;

                        userPreference[UserPreferenceEntity.EntryBillerNote] = billerNote;
                        userPreference[UserPreferenceEntity.EntryBillerNoteSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                        userPreference[UserPreferenceEntity.EntryBillerNoteHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                        break;
                    }

                case "Project":
                    // Without project management in the license, this row and the Project
                    // Solution, TaskSelectionButton, Task and Task Solution rows write nothing.
                    // Their stored values stay as they were.
                    if (!license.IsProjectManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryProjectTemplateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryProjectTemplateHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    userPreference[UserPreferenceEntity.EntryProjectDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Project Solution":
                    if (!license.IsProjectManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryProjectSolutionButtonSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryProjectSolutionButtonHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "TaskSelectionButton":
                    if (!license.IsProjectManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryTaskSelectionButtonSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTaskSelectionButtonHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Task":
                    if (!license.IsProjectManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryTaskSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTaskHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Task Solution":
                    if (!license.IsProjectManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryTaskSolutionButtonSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryTaskSolutionButtonHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Custom Fields":
                    userPreference[UserPreferenceEntity.EntryCustomFieldsSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryCustomFieldsHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "CPE Course selection":
                    // The CPE row is gated on staff management in the same way. When that license
                    // flag is off, the stored values are left untouched.
                    if (!license.IsStaffManagementEnabled)
                        break;

                    userPreference[UserPreferenceEntity.EntryEducationCourseSelectionSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.EntryEducationCourseSelectionHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                default:
                    int customFieldKey;
                    // Rows whose text is not one of the fixed names may encode a custom field key.
                    // Text that fails to parse makes the row be skipped silently.
                    if (CustomFieldValueQueryReference.TryParseCustomFieldKey(row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text, out customFieldKey))
                    {
                        SaveCustomFieldRow(row, userPreference, customFieldKey);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps one child row per (user preference, custom field) pair in the
    /// "User_Preference_Custom_Field_Column" table of the same DataSet. It finds or creates that
    /// row, copies the grid row's hide, default, skip and description values into it, and deletes
    /// it again when every column is at its default. A row therefore exists only while at least one
    /// setting differs from the default.
    /// </summary>
    private static void SaveCustomFieldRow(UltraGridRow row, DataRowView currentDataRowView, int customFieldKey)
    {
        DataTable customFieldPreferences = currentDataRowView.Row.Table.DataSet.Tables[
            "User_Preference_Custom_Field_Column"];

        // get the preference for this field, if it exists
        object userPreferenceKey = currentDataRowView[UserPreferenceEntity.UserPreferenceKey];
        // Rows.Find with two values needs a two-column primary key on this table, listed in the
        // order (user preference key, custom field key). Without any primary key, Find throws
        // MissingPrimaryKeyException.
        DataRow customFieldPreference = customFieldPreferences.Rows.Find(new[] { userPreferenceKey, customFieldKey });

        // create one if needed
        if (customFieldPreference == null)
        {
            // The new row gets both key columns before it is added, so the primary-key constraint
            // can check it and the relation to the custom field can be resolved.
            customFieldPreference = customFieldPreferences.NewRow();
            customFieldPreference[UserPreferenceCustomFieldColumnEntity.UserPreferenceKey] = userPreferenceKey;
            customFieldPreference[UserPreferenceCustomFieldColumnEntity.CustomFieldKey] = customFieldKey;
            customFieldPreferences.Rows.Add(customFieldPreference);
        }

        customFieldPreference[UserPreferenceCustomFieldColumnEntity.HideColumn] = row.Cells[GRID_PREFERENCE_HIDE].Value;

        // The parent custom field row supplies the field type and scale. ToOwnerString uses them
        // to turn the grid's default value into the stored string form.
        DataRow customField = customFieldPreference.GetParentRow("FK_User_Preference_Custom_Field_Column__Custom_Field");
        customFieldPreference[UserPreferenceCustomFieldColumnEntity.DefaultValue] = TelveTro.PracticeSchema.TableModules.Models.ModelBaseWithCustomFields.ToOwnerString(GetCellValue(row.Cells[GRID_PREFERENCE_DEFAULT]),
                    customField.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey),
                    customField.Field<int>(CustomFieldEntity.Scale)
                );

        customFieldPreference[UserPreferenceCustomFieldColumnEntity.SkipColumn] = row.Cells[GRID_PREFERENCE_SKIP].Value;

        // "as bool?" yields null for DBNull or any non-bool value, and that case stores the
        // column's declared default. Otherwise the grid's "show description" value is negated, so
        // a cell holding true stores false.
        bool? hideDescription = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value as bool?;
        customFieldPreference[UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn] =
            hideDescription == null ?
                UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn.DefaultValue :
                !hideDescription;

        // remove if all the fields are set to their default value
        if (UserPreferenceCustomField.IsAllRowColumnsDefault(customFieldPreference))
        {
            // Delete on a row added in this call removes it outright, leaving it detached with
            // nothing to save. On a row loaded earlier, it marks the row Deleted, so the removal
            // is sent when the DataSet is saved.
            customFieldPreference.Delete();
        }
    }

    /// <summary>
    /// Writes the receipt grid back using the same fixed identifiers that
    /// LoadReceiptEntryPreferences gave each row. A row added there needs a case here with the
    /// identical text. There is no default branch, so unmatched rows are ignored.
    /// </summary>
    private void SaveReceiptEntryPreferences()
    {
        // Commits the in-progress cell edit first, as in SaveEntryPreferences, so the last typed
        // value is included.
        _receiptEntryPracticeAccessGrid.PerformAction(UltraGridAction.CommitRowFromCellUpdate);
        DataRowView userPreference = CurrentUserPreferencesDataRowView;
        foreach (UltraGridRow row in _receiptEntryPracticeAccessGrid.Rows)
        {
            switch (row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text)
            {
                case "Control Date":
                    userPreference[UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultSheetDateKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntrySheetDateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    break;

                case "Adjustment Bank Account":
                    userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankAccountKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    // Re-inverts the description cell. A ticked "show description" box stores
                    // false in the hide column, mirroring the Equals(false) used on load.
                    userPreference[UserPreferenceEntity.ReceiptEntryAdjustmentBankDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Bank Account":
                    userPreference[UserPreferenceEntity.ReceiptEntryBankAccountKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryBankSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryBankHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryBankDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Date":
                    userPreference[UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultEntryDateKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryEntryDateSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryEntryDateHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Type":
                    // Type writes no hide column, matching the null hide cell that load gave this
                    // row.
                    userPreference[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeKey] = row.Cells[GRID_PREFERENCE_DEFAULT].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryTypeDescriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Ref Number":
                    userPreference[UserPreferenceEntity.ReceiptEntryReferenceSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryReferenceHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Comment":
                    {
                        object comment = row.Cells[GRID_PREFERENCE_DEFAULT].Value;

                        // An empty comment is stored as an empty string, never null or DBNull.
                        if (comment == null || comment.Equals(DBNull.Value))
                            comment = string.Empty;

                        userPreference[UserPreferenceEntity.ReceiptEntryComment] = comment;
                        userPreference[UserPreferenceEntity.ReceiptEntryCommentSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                        userPreference[UserPreferenceEntity.ReceiptEntryCommentHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                        break;
                    }

                case "Client":
                    // Client only carries the description flag, since load left its default, skip
                    // and hide cells null.
                    userPreference[UserPreferenceEntity.ReceiptEntryGalsaVelscriptionHide] = row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION].Value.Equals(false);
                    break;

                case "Invoice Search":
                    userPreference[UserPreferenceEntity.ReceiptEntryInvoiceSearchSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryInvoiceSearchHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Receipt Links Button":
                    userPreference[UserPreferenceEntity.ReceiptEntryLinksSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryLinksHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;

                case "Receipt Custom Fields":
                    userPreference[UserPreferenceEntity.ReceiptEntryCustomFieldsSkip] = row.Cells[GRID_PREFERENCE_SKIP].Value;
                    userPreference[UserPreferenceEntity.ReceiptEntryCustomFieldsHide] = row.Cells[GRID_PREFERENCE_HIDE].Value;
                    break;
            }
        }
    }

    /// <summary>
    /// Writes one preference column and marks the control dirty on the first real change. The write
    /// is skipped while _loadingPreferences is set, so filling editors during load does not count
    /// as an edit. It is also skipped when the stored value already equals the new one.
    /// </summary>
    private void StoreNewValue(string columnName, object newValue)
    {
        // Equality uses the stored value's Equals, so the types must match. For example, a stored
        // boxed int 5 against a new boxed long 5 counts as different and is written.
        // SetDirty(true) runs only on the first change.
        if (!_loadingPreferences && !CurrentUserPreferencesDataRowView[columnName].Equals(newValue))
        {
            CurrentUserPreferencesDataRowView[columnName] = newValue;
            if (!IsDirty)
                SetDirty(true);
        }
    }
}
