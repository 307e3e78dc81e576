/*
 * Drives the contact synchronization settings form: it loads saved settings for one staff member,
 * puts them on the form, and reacts to the form's folder, filter and commit requests. Settings
 * flow from Data to View in PushDataToView and back again in Commit. On commit with sync enabled,
 * it collects the contact keys of the chosen filter and starts a change calculation in a new
 * changes form before closing the settings form; with sync disabled it just closes. Outlook
 * wrapper failures are caught and shown on the form rather than escaping.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Resources;
using System.Collections.Generic;
using TelveTro.Practice.Controls.Filters;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    internal class ContactSynchronizationSetupPresenter
    {
        #region Fields

        private ContactSynchronizationSetupForm _view;
        private ContactSynchronizationSetupData _data;
        /// <summary>
        /// The staff member whose settings Initialize loads and Commit stamps on Data before
        /// saving; it is 0 until set.
        /// </summary>
        private int _currentStaffKey;

        #endregion

        #region Properties

        public ContactSynchronizationSetupForm View
        {
            get { return _view; }
        }

        public ContactSynchronizationSetupData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// CurrentStaffKey must be set before this call, because Data.Load reads it here; a null
        /// view is rejected before anything is loaded.
        /// </summary>
        public void Initialize(ContactSynchronizationSetupForm view)
        {
            if (view == null) throw new ArgumentNullException("view");
            _view = view;

            Data = new ContactSynchronizationSetupData();
            Data.Load(CurrentStaffKey);
            // The list of available types is given to the view before PushDataToView assigns the
            // selected one.
            View.ImportAsContactTypes = Data.ImportAsContactTypes;
            PushDataToView();

            View.SelectedFolderChangeRequested += View_SelectedFolderPathChangeRequested;
            View.SelectedFilterChangeRequested += View_SelectedFilterChangeRequested;
            View.CommitSettingsRequested += View_CommitSettingsRequested;
        }

        /// <summary>
        /// Gets or sets the staffKey.
        /// Will be used for retrieving and saving the settings.
        /// </summary>
        /// <value>The staff key.</value>
        public int CurrentStaffKey
        {
            get { return _currentStaffKey; }
            set { _currentStaffKey = value; }
        }

        private void PushDataToView()
        {
            View.EnableSync = Data.EnableSync;
            View.EnableAutomaticSync = Data.EnableAutomaticSync;
            View.SelectedImportAsContactType = Data.SelectedImportAsContactType;
            View.ShowConfirmChangedDialog = Data.ShowConfirmChangesDialog;
            View.SelectedFilterKey = Data.SelectedFilterKey;
            // Resolving the saved folder can fail in Outlook; sync is then switched off on the
            // form and the folder cleared, so the user must pick a folder again before committing.
            try
            {
                View.SelectedFolder = Data.SelectedFolder;
            }
            catch (OutlookComWrapperException e)
            {
                View.EnableSync = false;
                View.EnableAutomaticSync = false;
                View.SelectedFolder = null;
                View.DisplayError(e);
                View.DisplayError(Strings.ContactSynchronizationSetupPresenter_ContactSyncDisabled);
            }

            // Commit is allowed only once a folder is set.
            View.CommitEnabled = View.SelectedFolder != null;
        }

        /// <summary>
        /// Copies every setting from the form onto Data, including the current staff key, and
        /// saves. Item1 reports success, and Item2 carries the message the caller shows on failure.
        /// An Outlook failure while saving becomes a false result carrying the exception text.
        /// </summary>
        private Tuple<bool, string> Commit()
        {
            Data.SelectedFolder = View.SelectedFolder;
            Data.SelectedFilterKey = View.SelectedFilterKey;
            Data.SelectedImportAsContactType = View.SelectedImportAsContactType;
            Data.EnableSync = View.EnableSync;
            Data.EnableAutomaticSync = View.EnableAutomaticSync;
            Data.ShowConfirmChangesDialog = View.ShowConfirmChangedDialog;
            Data.SelectedStaffKey = _currentStaffKey;

            try
            {
                return Data.Save(false);
            }
            catch (OutlookComWrapperException e)
            {
                Logger.Warning(e);
                View.DisplayError(e);
                return Tuple.Create(false, e.ToString());
            }

        }

        /// <summary>
        /// Handles the CommitSettingsRequested Event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs instance containing event data.</param>
        private void View_CommitSettingsRequested(object sender, EventArgs e)
        {
            // A failed save leaves the form open so the user can correct the settings.
            var result = Commit();
            if (!result.Item1)
            {
                View.DisplayError(result.Item2);
                return;
            }

            // _data holds the values just saved, so this branch follows the form's sync choice.
            if (_data.EnableSync)
            {
                try
                {
                    // Find changes and commit.
                    IList<int> filteredContactKeys = new List<int>();
                    // Fills the list with the contact keys matched by the saved filter; only these
                    // contacts take part in the change calculation.
                    ContactSynchronizationSetupData.GetContactKeys(filteredContactKeys, _data.SelectedFilterKey);

                    var changesForm = new ContactSynchronizationChangesForm();
                    // Setting the changes form's owner to be the setup form causes the form centering to behave better.
                    // Not an issue on XP but under Vista, the changes form would otherwise be displayed in the top left corner of the screen.
                    changesForm.Owner = _view;

                    // Uses the saved folder, the filter's contact keys and the import-as contact
                    // type; the settings form closes once this call returns.
                    ContactSynchronizationChangesPresenter.Instance.CalculateChangesAsync(changesForm, CurrentStaffKey, _data.SelectedFolder, filteredContactKeys,
                                                                                _data.SelectedImportAsContactType, View, View, false, true);

                    View.Close(DialogResult.OK);
                }
                catch (OutlookComWrapperException OEx)
                {
                    // On an Outlook failure the settings are already saved, but the settings form
                    // stays open and an error form is shown over it.
                    Logger.Warning(OEx);
                    OutlookErrorForm.Show(_view, OEx);
                    // show error message
                    // go back to onscreen form.
                }
            }
            else
            {
                // With sync off, the in-memory folder is cleared after saving, and the form then
                // closes.
                _data.SelectedFolder = null;
                View.Close(DialogResult.OK);
            }
        }

        private void View_SelectedFilterChangeRequested(object sender, EventArgs e)
        {
            // Opens the filter setup dialog for the Contact filter list modally over this form,
            // and disposes it when it closes.
            using (FilterSetupForm frmFilterSetup = new FilterSetupForm(ActiveFilterManager.Instance.ConvertFilterListNameToID("Contact")))
            {
                frmFilterSetup.ShowDialog(View);
            }
        }

        /// <summary>
        /// Handles the OutlookFolderChangeRequested Event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs instance containing event data.</param>
        private void View_SelectedFolderPathChangeRequested(object sender, EventArgs e)
        {
            try
            {
                // PickFolder shows Outlook's folder chooser; null means that no folder was chosen,
                // and the current selection stays.
                using (var newFolder = OutlookManager.Instance.MapiNamespace.PickFolder())
                {
                    if (newFolder == null) return;

                    // Only folders whose default item type is contact are accepted; any other
                    // choice is rejected with a message, leaving the selection unchanged.
                    if (newFolder.DefaultItemType != OlItemType.olContactItem)
                    {
                        View.DisplayError(Strings.ContactSynchronizationSetupPresenter_ExportFolderMustBeOutlookContact);
                    }
                    else
                    {
                        // Don't dispose because MapiFolder will do that for us.
                        View.SelectedFolder = new OutlookFolderReference(newFolder);
                    }
                }
            }
            catch (OutlookComWrapperException OEx)
            {
                View.DisplayError(OEx);
            }
        }

        #endregion
    }
}
