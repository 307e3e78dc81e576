/*
 * Saves and restores a form's location and size in the current staff member's form settings
 * collection, and does nothing unless the current authorization token is active. Save picks the
 * entry key in a fixed order: the form's own key if it implements IFormSettingsKeyProvider, then
 * its type name if that name is in a hard-coded list, then its Name if that starts with
 * "OnTheFlyForm.", then its type name if the type carries RememberSizeAndLocationAttribute. Forms
 * matching none of these are not saved. Restore looks up the provided key, then the type name,
 * then the on-the-fly Name, and applies stored values only when MultimonitorTools accepts the
 * resulting bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls
{
    public class PracticeFormSettings : ICommonFormSettings
    {
        #region Public Methods

        public void Save(string propertyName, Form form)
        {
            if (CommonServiceManager.IsCurrentAuthorizationTokenActive)
            {
                // A key supplied by the form itself takes priority over every other rule, even
                // when the type name is also in the list below.
                if (form is IFormSettingsKeyProvider keyedForm)
                {
                    SaveProperty(propertyName, form, keyedForm.FormSettingsKey);
                    return;
                }

                Type formType = form.GetType();
                string formTypeName = formType.Name;
                // Every form listed here is keyed by its type name alone, so all instances of one
                // type share a single settings entry.
                switch (formTypeName)
                {
                    case "NewFirmForm":
                    case "BackupFirmForm":
                    case "RestoreFirmForm":
                    case "SpellingCheckerDialog":
                    case "SpellingCheckerOptions":
                    case "ChangePeriodForm":
                    case "FileLocationsSetupForm":
                    case "UserPreferencesSetupForm":
                    case "HelpAboutForm":
                    case "TimerPopupDetailForm":
                    case "TimerPopupForm":
                    case "TaskSelectionForm":
                    case "AppliedAmountsForm":
                    case "ScheduledBackupFirmForm":
                    case "CheckSelectionForm":
                    case "AddPortletForm":
                    case "SetupDialog":
                    case "FirmEmailSetupForm":
                    case "ProjectSetupForm":
                    case "TaskSetupForm":
                    case "TimeEntryCustomFieldsForm":
                    case "EducationCourseSelectionForm":
                    case "BudgetRemainingEntryForm":
                    case "RecurrenceScheduleItemSetupForm":
                    case "RecurrenceProjectSetupForm":
                    case "RecurrenceProjectTemplateSetupForm":
                    case "SelectScheduleItemsDoubleSelectionForm":
                    case "ScheduleItemsManageStaffOnTheFlyForm":
                    case "FindPortalForm":
                    case "FileTransferSetupForm":
                    case "ClientStaffGroupingHistoryForm":
                    case "ContactSynchronizationApplyChangesErrorForm":
                    case "ContactSynchronizationChangesForm":
                    case "ContactSynchronizationFieldChangesForm":
                    case "ContactSynchronizationSetupForm":
                    case "DefaultInvoiceReferenceNumberForm":
                    case "HistoricalDataForm":
                    case "AllowanceBasedOnEmploymentMonthForm":
                    case "AllowanceBasedOnStaffLevelForm":
                    case "ScheduleEntryForm":
                    case "BenefitEntryForm":
                    case "LinksSetupForm":
                    case "EditCommentForm":
                    case "GoFileRoomSetupForm":
                        SaveProperty(propertyName, form, formTypeName);
                        return;
                }

                // The prefix check is ordinal and case-sensitive. The full Name is the key, so
                // each distinct on-the-fly name gets its own entry.
                if (form.Name.StartsWith("OnTheFlyForm.", StringComparison.Ordinal))
                {
                    SaveProperty(propertyName, form, form.Name);
                    return;
                }

                // The false argument means the attribute must be declared on the form's own type.
                // An attribute inherited from a base form does not count.
                object[] attributes = Attribute.GetCustomAttributes(formType, typeof(RememberSizeAndLocationAttribute), false);
                if (attributes.Any())
                {
                    SaveProperty(propertyName, form, formTypeName);
                }
            }
        }

        /// <summary>
        /// Fetches the entry for formName, or creates and adds one. The entry is added before the
        /// property check, so a property name other than Location or Size still leaves a new entry
        /// holding default values.
        /// </summary>
        private static void SaveProperty(string propertyName, Form form, string formName)
        {
            FormSettingsCollection collection = ClientSettings.Instance.CurrentStaffSettings.FormSettingsCollection;
            FormSettings settings = collection[formName];
            if (settings == null)
            {
                settings = new FormSettings();
                settings.Key = formName;
                collection.Add(settings);
            }

            // A change to either Location or Size records both values together, so the stored pair
            // always comes from the same moment.
            if (propertyName == "Location" || propertyName == "Size")
            {
                settings.FormLocation = form.Location;
                settings.FormSize = form.Size;
            }
        }

        public void Restore(Form form)
        {
            if (CommonServiceManager.IsCurrentAuthorizationTokenActive)
            {
                FormSettingsCollection collection = ClientSettings.Instance.CurrentStaffSettings.FormSettingsCollection;

                Type formType = form.GetType();
                FormSettings settings = null;

                // The lookups fall through in order. Type name is tried for every form, including
                // forms that Save would have keyed differently.
                if (form is IFormSettingsKeyProvider keyedForm)
                {
                    settings = collection[keyedForm.FormSettingsKey];
                }

                if (settings == null)
                {
                    settings = collection[formType.Name];
                }

                if (settings == null)
                {
                    if (form.Name.StartsWith("OnTheFlyForm.", StringComparison.Ordinal))
                    {
                        settings = collection[form.Name];
                    }
                }

                if (settings != null)
                {
                    bool sizeOrLocationWasChanged = false;

                    Rectangle location = new Rectangle(form.Bounds.Location, form.Bounds.Size);
                    // Point.Empty (0,0) is read as "nothing stored", so a form saved exactly at
                    // 0,0 keeps its current location.
                    if (!settings.FormLocation.Equals(Point.Empty))
                    {
                        location.Location = settings.FormLocation;
                        sizeOrLocationWasChanged = true;
                    }

                    // ChangePeriodForm only ever has its stored location applied. Its stored size
                    // is ignored.
                    if (!formType.Name.Equals("ChangePeriodForm"))
                    {
                        if (!settings.FormSize.Equals(Size.Empty))
                        {
                            location.Size = settings.FormSize;
                            sizeOrLocationWasChanged = true;
                        }
                    }

                    if (sizeOrLocationWasChanged)
                    {
                        // If the combined rectangle is rejected, nothing is applied and the form
                        // keeps its own start position and size.
                        if (MultimonitorTools.BoundsAreValid(location))
                        {
                            // Manual start position is set first so the assigned bounds are not
                            // replaced by the form's default placement when it is shown.
                            form.StartPosition = FormStartPosition.Manual;
                            form.Bounds = location;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
