/*
 * Builds the time-entry preferences grid and sets the rounding, time-style and option controls of
 * the setup control from the current user's preference row. LoadTimeEntryPreferences adds a
 * six-column table to the caller's DataSet and fills it with one row per fixed entry field, then
 * one row per custom field. It marks all rows unchanged and binds the grid to that table. It then
 * reads the rounding, display and startup-tab settings into the other editors. The license decides
 * which optional rows and check boxes appear, and the client and activity search boxes must
 * receive their keys before their descriptions are read.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Provides a <see cref="UserControl"/> to modify the preferences of a user.
    /// </summary>
    /// <seealso cref="TelveTro.Practice.Presentation.Setup.SetupControl" />
    /// <seealso cref="T:TelveTro.Common.Glossary.ITranslator" />
    public partial class UserPreferencesSetupControl : SetupControl, ITranslator
    {
        #region Methods
        /// <summary>
        /// Adds the time-entry table to the caller's DataSet, so the set must not already hold a
        /// table named TIME_ENTRY_PREFERENCE_TABLE, or DataTableCollection.Add throws. All rows are
        /// filled from CurrentUserPreferencesDataRowView and from its DataSet's custom field
        /// tables.
        /// </summary>
        private void LoadTimeEntryPreferences([NotNull] System.Data.DataSet preferences)
        {
            // The license is read once here and decides both which grid rows are added and which
            // check boxes are shown further down.
            var license   = ServiceManager.CurrentDataService.License;
            var dataTable = InvariantCulture.NewDataTable(TIME_ENTRY_PREFERENCE_TABLE);

            // Each row array below is positional against these six columns: entry field name,
            // caption, default, skip, hide and the inverted description flag. A row that passes
            // fewer values leaves its trailing columns at their default, DBNull.
            dataTable.Columns.Add(GRID_PREFERENCE_ENTRY_FIELD, typeof(string));
            dataTable.Columns.Add(GRID_PREFERENCE_DESCRIPTION, typeof(string));
            // Typed as object because the default can be a key, a text value or a custom field
            // editor object, depending on the row.
            dataTable.Columns.Add(GRID_PREFERENCE_DEFAULT, typeof(object));
            dataTable.Columns.Add(GRID_PREFERENCE_SKIP, typeof(bool));
            dataTable.Columns.Add(GRID_PREFERENCE_HIDE, typeof(bool));
            dataTable.Columns.Add(GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION, typeof(bool));

            preferences.Tables.Add(dataTable);

            var userPreferences = CurrentUserPreferencesDataRowView;
            var culture         = Formatter.CurrentUICulture;

            // Only four values are given, so hide and field description stay DBNull for the sheet
            // date row.
            dataTable.Rows.Add(new object[]
            {
                "Sheet Date",
                culture.GetCaption("Sheet_Entry", "sheet_date"),
                userPreferences[UserPreferenceEntity.EntryUserPreferenceDefaultSheetDateKey],
                userPreferences[UserPreferenceEntity.EntrySheetDateSkip]
            });

            // The key must be set before GetDBValue is called, because the description placed in
            // the row is looked up from this key.
            _clientSearchTextBox.Key = userPreferences[UserPreferenceEntity.EntryClientKey];
            // The last value flips the stored hide flag for display. A stored true shows as false,
            // a stored false shows as true, and a DBNull also shows as false because
            // DBNull.Equals(false) is false.
            dataTable.Rows.Add(new object[]
            {
                "Client",
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                _clientSearchTextBox.GetDBValue("description"),
                userPreferences[UserPreferenceEntity.EntryClientSkip],
                userPreferences[UserPreferenceEntity.EntryClientHide],
                userPreferences[UserPreferenceEntity.EntryGalsaVelscriptionHide].Equals(false) // Show inverted to User
            });
            dataTable.Rows.Add(new object[]
            {
                "Engagement",
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                userPreferences[UserPreferenceEntity.EntryEngagementTemplateKey],
                userPreferences[UserPreferenceEntity.EntryEngagementTemplateSkip],
                userPreferences[UserPreferenceEntity.EntryEngagementTemplateHide],
                userPreferences[UserPreferenceEntity.EntryEngagementDescriptionHide].Equals(false) // Show inverted to User
            });

            // Project, project solution, task selection, task and task solution rows exist only
            // when project management is licensed, so the grid has five fewer rows without it.
            if (license.IsProjectManagementEnabled)
            {
                dataTable.Rows.Add(new object[]
                {
                    "Project",
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular,
                    null, //no default for project
                    userPreferences[UserPreferenceEntity.EntryProjectTemplateSkip],
                    userPreferences[UserPreferenceEntity.EntryProjectTemplateHide],
                    userPreferences[UserPreferenceEntity.EntryProjectDescriptionHide].Equals(false) // Show inverted to User
                });

                // Button rows have no default and pass null as the field description, so only skip
                // and hide carry data.
                dataTable.Rows.Add(new object[]
                {
                    "Project Solution",
                    SetupStrings.UserPreferencesSetupControl_EntryGrid_ProjectSolutionButtonRow.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular),
                    null, //button
                    userPreferences[UserPreferenceEntity.EntryProjectSolutionButtonSkip],
                    userPreferences[UserPreferenceEntity.EntryProjectSolutionButtonHide],
                    null
                });
                dataTable.Rows.Add(new object[]
                {
                    "TaskSelectionButton",
                    SetupStrings.UserPreferencesSetupControl_EntryGrid_TaskSelectionButtonRow.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular),
                    null, //button
                    userPreferences[UserPreferenceEntity.EntryTaskSelectionButtonSkip],
                    userPreferences[UserPreferenceEntity.EntryTaskSelectionButtonHide],
                    null
                });

                dataTable.Rows.Add(new object[]
                {
                    "Task",
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular,
                    null, //no default for task
                    userPreferences[UserPreferenceEntity.EntryTaskSkip],
                    userPreferences[UserPreferenceEntity.EntryTaskHide],
                    null
                });

                dataTable.Rows.Add(new object[]
                {
                    "Task Solution",
                    SetupStrings.UserPreferencesSetupControl_EntryGrid_TaskSolutionButtonRow.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular),
                    null, //button
                    userPreferences[UserPreferenceEntity.EntryTaskSolutionButtonSkip],
                    userPreferences[UserPreferenceEntity.EntryTaskSolutionButtonHide],
                    null
                });
            }

            // Same order rule as the client row: the activity key is assigned first, and then its
            // description is read for the default column.
            _activitySearchTextBox.Key = userPreferences[UserPreferenceEntity.EntryTimeActivityKey];
            dataTable.Rows.Add(new object[]
            {
                "Activity",
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular,
                _activitySearchTextBox.GetDBValue(ActivityEntity.Description),
                userPreferences[UserPreferenceEntity.EntryTimeActivitySkip],
                userPreferences[UserPreferenceEntity.EntryTimeActivityHide],
                userPreferences[UserPreferenceEntity.EntryActivityDescriptionHide].Equals(false) // Show inverted to User
            });

            // Five values are given, so the field description column is left DBNull for the entry
            // date row.
            dataTable.Rows.Add(new object[]
            {
                "Date",
                culture.GetCaption("Sheet_Entry", "entry_date"),
                userPreferences[UserPreferenceEntity.EntryUserPreferenceDefaultEntryDateKey],
                userPreferences[UserPreferenceEntity.EntryDateSkip],
                userPreferences[UserPreferenceEntity.EntryDateHide]
            });

            // Staff passes null for both skip and hide, so only its description flag comes from
            // the preferences.
            dataTable.Rows.Add(new object[]
            {
                "Staff",
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                null, // No default for Staff
                null,
                null, // can't hide Staff
                userPreferences[UserPreferenceEntity.EntryStaffDescriptionHide].Equals(false) // Show inverted to User
            });

            // Rate, timer, comment, biller note and custom fields rows omit the sixth value,
            // leaving the field description column DBNull.
            dataTable.Rows.Add(new object[]
            {
                "Rate",
                SetupStrings.UserPreferencesSetupControl_EntryGrid_TimeRateRow,
                null, // no default
                userPreferences[UserPreferenceEntity.EntryTimeRateSkip],
                userPreferences[UserPreferenceEntity.EntryTimeRateHide]
            });

            dataTable.Rows.Add(new object[]
            {
                "Timer",
                SetupStrings.UserPreferencesSetupControl_EntryGrid_TimerRow,
                null, // No default for Timer
                userPreferences[UserPreferenceEntity.EntryTimerSkip],
                userPreferences[UserPreferenceEntity.EntryTimerHide]
            });

            // For comment and biller note the stored text itself is placed in the default column,
            // rather than a key.
            dataTable.Rows.Add(new object[]
            {
                "Comment",
                culture.GetCaption("Sheet_Entry", "comment"),
                userPreferences[UserPreferenceEntity.EntryComment],
                userPreferences[UserPreferenceEntity.EntryCommentSkip],
                userPreferences[UserPreferenceEntity.EntryCommentHide]
            });

            dataTable.Rows.Add(new object[]
            {
                "Biller Note",
                culture.GetCaption("Sheet_Entry", "biller_note"),
                userPreferences[UserPreferenceEntity.EntryBillerNote],
                userPreferences[UserPreferenceEntity.EntryBillerNoteSkip],
                userPreferences[UserPreferenceEntity.EntryBillerNoteHide]
            });
            dataTable.Rows.Add(new object[]
            {
                "Custom Fields",
                SetupStrings.UserPreferencesSetupControl_EntryGrid_CustomFieldsButtonRow,
                null, // No default for Custom Fields
                userPreferences[UserPreferenceEntity.EntryCustomFieldsSkip],
                userPreferences[UserPreferenceEntity.EntryCustomFieldsHide]
            });

            // The CPE course selection row is added only when staff management is licensed, and
            // its caption is formatted with the Faculty glossary term.
            if (license.IsStaffManagementEnabled)
            {

                dataTable.Rows.Add(new object[]
                {
                    "CPE Course selection",
                    SetupStrings.UserPreferencesSetupControl_EntryGrid_CpeSelectionRow.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Faculty).Singular),
                    null, //no default for course 
                    userPreferences[UserPreferenceEntity.EntryEducationCourseSelectionSkip],
                    userPreferences[UserPreferenceEntity.EntryEducationCourseSelectionHide],
                    null //no field description
                });

            }

            // An empty filter selects every Custom_Field row, ordered ascending by the Sort
            // column. As a result, custom field rows follow the fixed rows in that order.
            foreach (var customFieldView in userPreferences.Row.Table.DataSet.Tables["Custom_Field"].Select(string.Empty, (string)CustomFieldEntity.Sort + " ASC"))
            {
                var customFieldType = customFieldView.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);
                // Rows.Find with a two-value array needs the table's primary key to be exactly the
                // user preference key and the custom field key, in that order. A null result means
                // no stored settings exist yet for this user and field.
                var cfRow           = userPreferences.Row.Table.DataSet.Tables["User_Preference_Custom_Field_Column"].Rows.Find(new[] { userPreferences[UserPreferenceEntity.UserPreferenceKey], customFieldView[CustomFieldEntity.CustomFieldKey] });
                // hideDescription starts as null and is set only for List and RemotePickList
                // fields, so other field types keep a null description cell.
                object skip, hide, hideDescription = null;

                // Without a stored row, the column defaults of User_Preference_Custom_Field_Column
                // supply skip, hide and the description flag.
                if (cfRow == null)
                {
                    skip = UserPreferenceCustomFieldColumnEntity.SkipColumn.DefaultValue;

                    hide = UserPreferenceCustomFieldColumnEntity.HideColumn.DefaultValue;

                    if (customFieldType == CustomFieldType.List || customFieldType == CustomFieldType.RemotePickList)
                    {
                        // The description default is inverted the same way as the fixed rows, so
                        // the grid shows "show description" rather than "hide description".
                        hideDescription = UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn.DefaultValue.Equals(false); // Show inverted to User
                    }
                }
                else
                {
                    // The stored values are copied as they are into the row, including DBNull if a
                    // column holds none.
                    skip = cfRow[UserPreferenceCustomFieldColumnEntity.SkipColumn];
                    hide = cfRow[UserPreferenceCustomFieldColumnEntity.HideColumn];

                    if (customFieldType == CustomFieldType.List || customFieldType == CustomFieldType.RemotePickList)
                    {
                        hideDescription = cfRow[UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn].Equals(false); // Show inverted to User
                    }
                }

                // The default comes from the column default when no stored row exists. It is
                // always handled as a string before conversion.
                var defaultValue = cfRow == null
                    ? (string)UserPreferenceCustomFieldColumnEntity.DefaultValue.DefaultValue
                    : (string)cfRow[UserPreferenceCustomFieldColumnEntity.DefaultValue];

                // Turns the stored string into the object the grid editor expects for this custom
                // field type.
                var editorObject =
                    ModelBaseWithCustomFields.ToEditorObject(
                        defaultValue,
                        customFieldType);

                // The entry field name for a custom field row is built from its key by
                // CustomFieldValueQueryReference.BuildColumnName, unlike the fixed literal names
                // above.
                dataTable.Rows.Add(new object[]
                {
                    CustomFieldValueQueryReference.BuildColumnName(customFieldView.Field<int>(CustomFieldEntity.CustomFieldKey)),
                    customFieldView[CustomFieldEntity.Description],
                    editorObject,
                    skip,
                    hide,
                    hideDescription
                });
            }

            // Marks every added row as unchanged, so any row state seen later comes from edits
            // made after loading.
            preferences.AcceptChanges();

            // DataMember selects the time-entry table by name within the bound DataSet.
            _fieldDefaultAccessGrid.DataMember = TIME_ENTRY_PREFERENCE_TABLE;
            _fieldDefaultAccessGrid.DataSource = preferences;

            // The increment is stored as a decimal number of hours. In Hours style it is shown in
            // hours with the column's scale. Otherwise it is multiplied by 60 and shown as whole
            // minutes, so 0.25 becomes 15.
            string increment;
            if ((TimeStyle)userPreferences[UserPreferenceEntity.EntryTimeStyleKey] == TimeStyle.Hours)
            {
                increment = Formatter.FormatNumber(userPreferences.Row.Field<decimal>(UserPreferenceEntity.EntryRoundingIncrement), _provider, UserPreferenceEntity.EntryRoundingIncrement.Scale);
            }
            else
            {
                increment = Formatter.FormatNumber(60 * userPreferences.Row.Field<decimal>(UserPreferenceEntity.EntryRoundingIncrement), _provider, 0);
            }

            // NoRounding disables both timer rounding choices, and the two rounding methods enable
            // them. Any other value changes neither the radio buttons nor their enabled state.
            switch ((RoundingMethod)userPreferences[UserPreferenceEntity.EntryRoundingMethodKey])
            {
                case RoundingMethod.NoRounding:
                    _noRoundingRadioButton.Checked           = true;
                    _roundAccumulatedTimerRadioButton.Enabled = false;
                    _roundEachTimerRadioButton.Enabled        = false;
                    break;
                case RoundingMethod.StandardRounding:
                    _standardRoundingRadioButton.Checked     = true;
                    _roundAccumulatedTimerRadioButton.Enabled = true;
                    _roundEachTimerRadioButton.Enabled        = true;
                    break;
                case RoundingMethod.AlwaysRoundUp:
                    _roundUpRadioButton.Checked              = true;
                    _roundAccumulatedTimerRadioButton.Enabled = true;
                    _roundEachTimerRadioButton.Enabled        = true;
                    break;
            }

            // The text is set after the rounding buttons, but it is computed before them from the
            // time style read above.
            _incrementUltraTextEditor.Value = increment;

            // Any time style other than Hours or Minutes leaves both radio buttons as they were.
            switch ((TimeStyle)userPreferences[UserPreferenceEntity.EntryTimeStyleKey])
            {
                case TimeStyle.Hours:
                    _hoursRadioButton.Checked = true;
                    break;
                case TimeStyle.Minutes:
                    _minutesRadioButton.Checked = true;
                    break;
            }

            // Exactly one of the two timer rounding buttons is checked, even when NoRounding has
            // disabled them.
            if (Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryAccumulateTimeBeforeRounding], CultureInfo.InvariantCulture))
            {
                _roundAccumulatedTimerRadioButton.Checked = true;
            }
            else
            {
                _roundEachTimerRadioButton.Checked = true;
            }

            // These flags are read with Convert.ToBoolean and the invariant culture, while the
            // license-gated flags below use direct casts.
            _impliedDecimalUltraCheckEditor.Checked     = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryImpliedDecimal], CultureInfo.InvariantCulture);
            _displayBilledUltraCheckEditor.Checked      = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryDisplayBilled], CultureInfo.InvariantCulture);
            _displayHashUltraCheckEditor.Checked        = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryDisplayHashTotals], CultureInfo.InvariantCulture);
            _allowSimultaneousTimersUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryAllowSimultaneousTimers], CultureInfo.InvariantCulture);
            _displayCustomFieldsUltraCheckEditor.Checked     = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryDisplayCustomFields], CultureInfo.InvariantCulture);
            _autoFillUltraCheckEditor.Checked                = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryAutoFillFromLast], CultureInfo.InvariantCulture);
            _autoCheckSpellingTEUltraCheckEditor.Checked     = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryAutoCheckSpelling], CultureInfo.InvariantCulture);

            // Without project management, the task selection and project timer boxes are hidden,
            // and their stored values are not read.
            if (license.IsProjectManagementEnabled)
            {
                _displayTaskSelectionUltraCheckEditor.Checked = (bool)userPreferences[UserPreferenceEntity.EntryDisplayTaskSelection];
                _startProjectTimerUltraCheckEditor.Checked    = (bool)userPreferences[UserPreferenceEntity.EntryStartProjectTimers];
            }
            else
            {
                _displayTaskSelectionUltraCheckEditor.Visible = false;
                _startProjectTimerUltraCheckEditor.Visible    = false;
            }

            // The phone timer option appears only with client management, and its stored value is
            // read only in that case.
            if (license.IsClientManagementEnabled)
            {
                _startPhoneTimerUltraCheckEditor.Checked = (bool)userPreferences[UserPreferenceEntity.EntryStartPhoneTimers];
            }
            else
            {
                _startPhoneTimerUltraCheckEditor.Visible = false;
            }

            // The education course selection box follows the same staff management license check
            // as the CPE grid row.
            if (license.IsStaffManagementEnabled)
            {
                _displayEducationSelectionCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.EntryDisplayEducationCourseSelection], CultureInfo.InvariantCulture);
            }
            else
            {
                _displayEducationSelectionCheckEditor.Visible = false;
            }

            // The as cast gives null for a DBNull or non-string value, and null then matches no
            // item in the combo list.
            var startupTab         = userPreferences[UserPreferenceEntity.EntryStartupTab] as string;
            // If no item's DataValue equals the stored tab, the first item is used, so the combo
            // must hold at least one item.
            var matchingStartupTab = _timeEntryStartupTabUltraComboEditor.Items.Cast<ValueListItem>().FirstOrDefault(item => (string)item.DataValue == startupTab) ?? _timeEntryStartupTabUltraComboEditor.Items[0];

            _timeEntryStartupTabUltraComboEditor.SelectedItem = matchingStartupTab;
        }
        #endregion
    }
}
