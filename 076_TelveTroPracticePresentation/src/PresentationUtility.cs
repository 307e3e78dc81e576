/*
 * Shared WinForms helpers for date entry, grid navigation and license-gated privileges. Date
 * checks compare against the current period in FirmSettings.Instance and warn through optional
 * prompts. The grid date validator returns an error string, empty meaning acceptable, while
 * ValidateValueDate returns a bool. A grid helper activates a row by integer key, and several
 * checks combine a module's license flags with the user's role.
 */
using Infragistics.Win.UltraWinGrid;
using System;
using TelveTro.Common;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.PracticeSchema;
using System.Globalization;
using TelveTro.PracticeSchema.License;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation
{
    public static class PresentationUtility
    {
        public static void DisplayPriorPeriodDateWarning(IWin32Window owner)
        {
            // Uses an OK-only optional prompt with the product name as caption, keyed by the "T&EE
            // Prior Current Period" string.
            ConfigurablePromptDialog.ShowOptionalPrompt(
                PresentationStrings.PresentationUtility_DateBeforeCurrentPeriodErrorPrompt,
                "T&EE Prior Current Period",
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                ConfigurablePromptDialogButtons.OK,
                false);
        }

        /// <summary>
        /// Returns false only for a null date, showing a message box when showErrorMessage is set.
        /// A date outside the period only produces a prompt and still returns true.
        /// </summary>
        public static bool ValidateValueDate(IWin32Window owner, DateTime? dateTime, bool showPeriodWarning, bool showErrorMessage)
        {
            var firmSettings = FirmSettings.Instance;

            if (dateTime != null)
            {
                if (showPeriodWarning)
                {
                    // Bounds are inclusive: a date equal to PeriodBeginDate or PeriodEndDate gets
                    // no prompt.
                    if (dateTime < firmSettings.PeriodBeginDate)
                    {
                        DisplayPriorPeriodDateWarning(owner);
                    }
                    else if (dateTime > firmSettings.PeriodEndDate)
                    {
                        ConfigurablePromptDialog.ShowOptionalPrompt(
                            PresentationStrings.PresentationUtility_DateAfterCurrentPeriodErrorPrompt,
                            "T&EE After Current Period",
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            ConfigurablePromptDialogButtons.OK,
                            false);
                    }
                }
            }
            else
            {
                if (showErrorMessage)
                {
                    MessageBox.Show(owner, PresentationStrings.PresentationUtility_InvalidDateErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Used for ultra grid within Receipt/Adjustment entry.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static string ValidateLedgerEntryGridCellDate(UltraGridCell cell)
        {
            // Unchanged cells skip validation and report no error.
            if (cell.DataChanged == false)
            {
                return string.Empty;
            }

            var stringValue = cell.Text;

            // replace the invalid date character that Infragistics replaces sometimes
            stringValue = stringValue.Replace("_", string.Empty);

            // Removing date separators after the underscores detects an unfilled mask; for
            // example, "__/__/____" becomes "//" and then empty.
            if (stringValue.Replace(
                        DateTimeFormatInfo.GetInstance(Formatter.CurrentCulture).DateSeparator,
                        string.Empty
                    ).Length == 0)
            {
                // Empty date puts the processing off to other parts of the form
                return string.Empty;
            }

            // The cell's resolved editor is passed so that a DropDownCalendar can try a second
            // parse.
            return ValidateStringValueLedgerEntryDate(stringValue, cell.EditorComponentResolved);
        }

        private static string ValidateStringValueLedgerEntryDate(string stringValue, object dropDownCalendar)
        {
            var errorMessage = string.Empty;
            DateTime entryDate;
            var firmSettings = FirmSettings.Instance;

            if (stringValue == null)
            {
                // Ticks 0 is DateTime.MinValue, so a null string falls into the prior-period check
                // below unless PeriodBeginDate is also MinValue.
                entryDate = new DateTime(0);
            }
            else if (!DateTime.TryParse(stringValue, Formatter.CurrentCulture, DateTimeStyles.None, out entryDate))
            {
                // After a failed culture parse, an error is preset and PeriodEndDate fills in as
                // the date; a successful calendar parse below clears the error.
                entryDate = firmSettings.PeriodEndDate;
                errorMessage = PresentationStrings.PresentationUtility_InvalidDateError;

                //if dropdowncalendar, try to parse the string again with the DropdownCalendar parser.
                if (dropDownCalendar is DropDownCalendar ddc)
                {
                    var tryParseDate = ddc.ParseDate(stringValue);

                    // ParseDate reports failure as DBNull.Value; any other result is cast to
                    // DateTime.
                    if (tryParseDate != System.DBNull.Value)
                    {
                        entryDate = (DateTime)tryParseDate;
                        errorMessage = String.Empty;
                    }
                }
            }

            // The prior-period check runs only when parsing succeeded. Users with
            // CSP_Data_Receipt_EditPrior get a warning and no error; all others get the
            // insufficient-privileges error.
            if (errorMessage.Length <= 0 && entryDate < firmSettings.PeriodBeginDate)
            {
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_EditPrior))
                {
                    DisplayPriorPeriodDateWarning(null);
                }
                else
                {
                    errorMessage = PresentationStrings.PresentationUtility_InsufficientPrivilegesToEditReceiptsPriorToCurrentPeriodError;
                }
            }

            return errorMessage;
        }


        /// <summary>
        /// Scans top-level rows for the first visible row whose keyColumn value equals keyValue.
        /// The cast to Int32 throws if that cell holds anything other than a boxed int, such as
        /// DBNull.
        /// </summary>
        public static void SelectGridRowByKey(UltraGrid grid, string keyColumn, int keyValue)
        {
            foreach (UltraGridRow row in grid.Rows)
            {
                if (!row.HiddenResolved && (Int32)row.Cells[keyColumn].Value == keyValue)
                {
                    row.Activate();

                    //check if the row allows editing
                    if (row.Activation == Activation.AllowEdit)
                    {
                        var band = row.Band;
                        var firstCol = band.GetFirstVisibleCol(grid.ActiveColScrollRegion, false);

                        row.Cells[firstCol].Activate();

                        // If that cell cannot enter edit mode, the loop ends with the row and cell
                        // active but not editing.
                        if (!row.Cells[firstCol].CanEnterEditMode)
                        {
                            break;
                        }

                        grid.PerformAction(UltraGridAction.EnterEditMode);
                    }
                    else
                    {
                        row.Selected = true;
                    }

                    break;
                }
            }

            //if focus is activeRow, refresh if needed
            if (grid.ActiveRow != null)
            {
                grid.ActiveRow.Refresh(RefreshRow.FireInitializeRow);
            }
        }



        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetStaffManagementPrivilege(PrivilegesBase privileges, Privilege privilege)
        {
            // Each privilege helper requires both the module's license flag and the role. The
            // Unexpired variants also reject a module whose license has expired.
            var license = ServiceManager.CurrentDataService.License;
            return license.IsStaffManagementEnabled && privileges.HasRole(privilege);
        }

        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetStaffManagementPrivilegeUnexpired(PrivilegesBase privileges, Privilege privilege)
        {
            var license = ServiceManager.CurrentDataService.License;
            return license.IsStaffManagementEnabled && !license.IsStaffManagementExpired && privileges.HasRole(privilege);
        }

        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetProjectManagementPrivilege(PrivilegesBase privileges, Privilege privilege)
        {
            var license = ServiceManager.CurrentDataService.License;
            return license.IsProjectManagementEnabled && privileges.HasRole(privilege);
        }

        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetProjectManagementPrivilegeUnexpired(PrivilegesBase privileges, Privilege privilege)
        {
            var license = ServiceManager.CurrentDataService.License;
            return license.IsProjectManagementEnabled && !license.IsProjectManagementExpired && privileges.HasRole(privilege);
        }

        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetClientManagementPrivilegeUnexpired(PrivilegesBase privileges, Privilege privilege)
        {
            var license = ServiceManager.CurrentDataService.License;
            return license.IsClientManagementEnabled && !license.IsClientManagementExpired && privileges.HasRole(privilege);
        }

        /// <summary>
        /// used for security settings
        /// </summary>
        /// <param name="privileges"></param>
        /// <param name="privilege"></param>
        /// <returns></returns>
        public static bool GetProjectManagementOrStaffManagementPrivilege(PrivilegesBase privileges, Privilege privilege)
        {
            var license = ServiceManager.CurrentDataService.License;
            // Either module being enabled is enough here, and no expiry flag is checked.
            return (license.IsProjectManagementEnabled || license.IsStaffManagementEnabled) && privileges.HasRole(privilege);
        }
    }
}
