/*
 * Saves the user's remote time entry preferences and can then export client time data for remote
 * entry. The view's load event creates a background worker. The OK click saves the enabled flag
 * and filter key to the user preference row, refreshes the cached preferences and, if the user
 * accepts the warnings, runs that worker behind a modal progress dialog. The static overload
 * builds its own worker and dialog for callers without a view. Both paths run the same worker
 * body: it queries client keys, writes an XML file, imports it and deletes it, reporting progress
 * through UpdateProgress.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Schema;
using TelveTro.Common.Services;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.File.Import.TimeEntryData;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.File
{
    /// <summary>
    /// Presents the remote entry setup dialog by handling events raised by the view; it holds no
    /// data beyond the view, the worker and the current progress dialog.
    /// </summary>
    public class RemoteEntrySetupPresenter
    {
        private readonly IRemoteEntrySetupView _remoteEntrySetupView;

        /// <summary>
        /// Created for each export started from the OK click; the worker's completion handler
        /// closes and disposes it.
        /// </summary>
        private ProgressIndicatorDialog _progressDialog;

        /// <summary>
        /// Created in the load handler, so the OK click can start an export only after the view has
        /// raised LoadView.
        /// </summary>
        private BackgroundWorker _exportSheetEntryWorker;

        /// <summary>
        /// Only subscribes to view events; no preference data is read until LoadView fires.
        /// </summary>
        public RemoteEntrySetupPresenter(IRemoteEntrySetupView remoteEntrySetupView)
        {
            _remoteEntrySetupView = remoteEntrySetupView;
            _remoteEntrySetupView.CancelButtonClicked += _remoteEntrySetupView_CancelButtonClicked;
            _remoteEntrySetupView.FilterChangeButtonClicked += _remoteEntrySetupView_FilterChangeButtonClicked;
            _remoteEntrySetupView.OKButtonClicked += _remoteEntrySetupView_OKButtonClicked;
            _remoteEntrySetupView.LoadView += _remoteEntrySetupView_LoadView;
        }

        private void _remoteEntrySetupView_LoadView(object sender, EventArgs e)
        {
            _remoteEntrySetupView.RemoteTimeEntryEnabled = UserPreferences.Instance.EntryRemoteTimeEntryEnabled;
            // The `as int?` cast yields null when the stored key is not a boxed int, such as
            // DBNull, so the view shows no filter in that case.
            _remoteEntrySetupView.FilterKey = UserPreferences.Instance.EntryRemoteTimeEntryFilterKey as int?;
            _exportSheetEntryWorker = new BackgroundWorker();
            _exportSheetEntryWorker.DoWork += _exportSheetEntryWorker_DoWork;
            _exportSheetEntryWorker.RunWorkerCompleted += _exportSheetEntryWorker_RunWorkerCompleted;
            _exportSheetEntryWorker.ProgressChanged += _exportSheetEntryWorker_ProgressChanged;
            // Cancellation and progress must both be enabled here, because UpdateProgress checks
            // CancellationPending and WorkerReportsProgress before it reports progress or stops.
            _exportSheetEntryWorker.WorkerSupportsCancellation = true;
            _exportSheetEntryWorker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Saves the settings first and starts the export only if the save succeeds, remote entry
        /// is enabled and both warning prompts are accepted.
        /// </summary>
        private void _remoteEntrySetupView_OKButtonClicked(object sender, EventArgs e)
        {
            var model = new UserPreferencesSetupFacade();
            model.Initialize();
            model.Load(ServiceManager.CurrentAuthorization.StaffKey);

            DataRow row;

            // An empty table means the staff member has no preference row yet, so a new row is
            // created; otherwise the first loaded row is edited.
            if (model.UserPreferencesTable.Rows.Count == 0)
            {
                // new
                row = model.UserPreferencesTable.NewRow();
                // The row is added to the table before the template values are copied into it and
                // the staff key is set, so those values are stored in an attached row.
                model.UserPreferencesTable.Rows.Add(row);

                UserPreferencesSetupFacade.CopyUserPreferenceTemplate(row);

                row[UserPreferenceEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
                row.EndEdit();
            }
            else
            {
                // edit
                row = model.UserPreferencesTable.Rows[0];
            }

            row[UserPreferenceEntity.EntryRemoteTimeEntryEnabled] = _remoteEntrySetupView.RemoteTimeEntryEnabled;
            // A null filter key is stored as DBNull, which the export reads as "no filter, include
            // every client".
            if (_remoteEntrySetupView.FilterKey == null)
            {
                row[UserPreferenceEntity.EntryRemoteTimeEntryFilterKey] = DBNull.Value;
            }
            else
            {
                row[UserPreferenceEntity.EntryRemoteTimeEntryFilterKey] = (int)_remoteEntrySetupView.FilterKey;
            }

            // The whole DataSet that owns the row is sent, so an inserted row and an edited row
            // are both saved by this one call.
            var updateResult = ServiceManager.CurrentDataService.Update(row.Table.DataSet);
            string brandProductName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            if (updateResult.HasErrors)
            {
                // Only the first error from the update result goes into the message, and the
                // method returns before setting a dialog result, so the view stays open.
                var errorText = StringFormatter.Format(Strings.RemoteEntrySetupPresenter_UnsableToSave, new[] { DataSetTools.GetFirstError(updateResult) });
                MessageBox.Show(_remoteEntrySetupView, errorText, brandProductName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return;
            }

            _remoteEntrySetupView.SetDialogResult(DialogResult.OK);
            // Refresh has to come before the worker starts, because the export reads the filter
            // key from UserPreferences.Instance and not from the view.
            UserPreferences.Instance.Refresh();
            if (_remoteEntrySetupView.RemoteTimeEntryEnabled && PromptWarnings(_remoteEntrySetupView))
            {
                _progressDialog = new ProgressIndicatorDialog(brandProductName)
                {
                    AllowCancel = false,
                    StatusMessage = Strings.RemoteEntrySetupPresenter_ExportingStatus,
                };
                _progressDialog.Canceled += progressDialog_Canceled;

                // The worker starts before ShowDialog, which blocks here until the completion
                // handler closes the dialog.
                _exportSheetEntryWorker.RunWorkerAsync();
                _progressDialog.ShowDialog(_remoteEntrySetupView);
            }
        }

        /// <summary>
        /// Prompts the user with messages explaining the need to send time entries up before exporting the remote time sheet.
        /// </summary>
        /// <param name="owner">The parent window for this prompt.</param>
        /// <returns>True if the user agrees to the terms, else false.</returns>
        public static bool PromptWarnings(IWin32Window owner)
        {
            // Asks the user to confirm the export; it returns true without prompting when no data
            // source ID is found for the licensed firms.
            ILicenseService licenseService = PracticeLicenseService.LicenseServiceInstance;

            DataSet dataSourceData = ServiceManager.CurrentSecurityService.GetFirmInfo("CSPD", licenseService.GetFirmIds());
            int dataSourceId = 0;
            // Only the first Firm_List row is read; with no rows the ID stays 0, and the method
            // returns true.
            if (dataSourceData.Tables["Firm_List"].Rows.Count > 0)
            {
                dataSourceId = (int)dataSourceData.Tables["Firm_List"].Rows[0]["data_source_ID"];
            }

            if (dataSourceId == 0)
            {
                return true;
            }

            string clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            string transmitClients = StringFormatter.Format(Strings.RemoteEntrySetupPresenter_TransmitEntries, new[] { clientTerm });
            string confirmText = StringFormatter.Format(Strings.RemoteEntrySetupPresenter_UpdateData, new[] { clientTerm });
            string brandProductName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            DialogResult result = MessageBox.Show(owner, transmitClients, brandProductName, MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation);

            // Both prompts have to be accepted: a No on the first prompt or a Cancel on the second
            // returns false, and the export does not start.
            if (result == DialogResult.No)
            {
                return false;
            }

            result = MessageBox.Show(owner, confirmText, brandProductName, MessageBoxButtons.OKCancel,
                MessageBoxIcon.Hand);
            if (result == DialogResult.Cancel)
            {
                return false;
            }

            return true;
        }

        private void progressDialog_Canceled(object sender, EventArgs e)
        {
            // Asks the worker to stop; the worker stops at its next UpdateProgress call, which
            // throws OperationCanceledException.
            _exportSheetEntryWorker.CancelAsync();
            _progressDialog.Close();
            _progressDialog.Dispose();
        }

        private void _exportSheetEntryWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries the status text passed to ReportProgress by UpdateProgress.
            _progressDialog.StatusMessage = (string)e.UserState;
            _progressDialog.PercentComplete = e.ProgressPercentage;
        }

        private void _exportSheetEntryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs the shared export body, passing the argument given to RunWorkerAsync as the
            // parent window.
            ExportRemoteEntryTime((IWin32Window)e.Argument, _exportSheetEntryWorker);
        }

        /// <summary>
        /// Closes the progress dialog, which lets ShowDialog in the OK handler return, then reports
        /// success or the logged error message.
        /// </summary>
        private void _exportSheetEntryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _progressDialog.Close();
            _progressDialog.Dispose();

            string brandProductName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            string clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            // An export stopped by cancellation ends without an error, because the export body
            // catches OperationCanceledException, so it also shows the success message.
            if (e.Error == null)
            {
                MessageBox.Show(_remoteEntrySetupView, StringFormatter.Format(Strings.RemoteEntrySetupPresenter_FirmUpdated, new[] { clientTerm }), brandProductName);
            }
            else
            {
                Logger.Error(e.Error);
                MessageBox.Show(_remoteEntrySetupView, StringFormatter.Format(Strings.RemoteEntrySetupPresenter_UpdateFailed, new[] { clientTerm, e.Error.Message }), brandProductName);
            }
        }

        private void _remoteEntrySetupView_FilterChangeButtonClicked(object sender, EventArgs e)
        {
            // Opens the filter setup form for the filter list named "Client" and disposes it on
            // close; this handler reads nothing back from the form.
            var entryRemoteTimeEntryFilterId = ActiveFilterManager.Instance.ConvertFilterListNameToID("Client");
            using (var filterCtl = new FilterSetupForm(entryRemoteTimeEntryFilterId))
            {
                filterCtl.ShowDialog(_remoteEntrySetupView);
            }
        }

        private void _remoteEntrySetupView_CancelButtonClicked(object sender, EventArgs e)
        {
            _remoteEntrySetupView.SetDialogResult(DialogResult.Cancel);
        }

        /// <summary>
        /// Begins the export remote time sheets.
        /// </summary>
        /// <param name="parentWindow">The parent window for all display messages.</param>
        public static void ExportRemoteEntryTime(IWin32Window parentWindow)
        {
            // Export entry point for callers without a view; it prompts first and builds its own
            // worker and progress dialog in place of the presenter's fields.
            if (!PromptWarnings(parentWindow))
            {
                return;
            }

            var backgroundWorker = new BackgroundWorker();
            string brandProductName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            var progressDialog = new ProgressIndicatorDialog(brandProductName)
            {
                AllowCancel = false,
                StatusMessage = Strings.RemoteEntrySetupPresenter_ExportingStatus,
            };

            // The lambdas capture the local worker, dialog and parent window; the worker body gets
            // a null parent window.
            backgroundWorker.DoWork += (backgroundWorkerSender, backgroundWorkerArgs) =>
                ExportRemoteEntryTime(null, backgroundWorker);
            backgroundWorker.RunWorkerCompleted += (sender, e) =>
            {
                progressDialog.Close();
                progressDialog.Dispose();

                string clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
                if (e.Error == null)
                {
                    MessageBox.Show(parentWindow, StringFormatter.Format(Strings.RemoteEntrySetupPresenter_FirmUpdated, new[] { clientTerm }), brandProductName);
                }
                else
                {
                    Logger.Error(e.Error);
                    MessageBox.Show(parentWindow, StringFormatter.Format(Strings.RemoteEntrySetupPresenter_UpdateFailed, new[] { clientTerm, e.Error.Message }), brandProductName);
                }
            };
            backgroundWorker.ProgressChanged += (sender, e) =>
            {
                progressDialog.StatusMessage = (string)e.UserState;
                progressDialog.PercentComplete = e.ProgressPercentage;
            };
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.WorkerReportsProgress = true;

            backgroundWorker.RunWorkerAsync();
            // Blocks until the completion lambda closes the dialog.
            progressDialog.ShowDialog(parentWindow);
        }

        /// <summary>
        /// Export remote entry time.
        /// </summary>
        /// <param name="backgroundWorker">A background worker to report progress.</param>
        /// <param name="parentWindow">The parent window for all display messages.</param>
        public static void ExportRemoteEntryTime(IWin32Window parentWindow, BackgroundWorker backgroundWorker)
        {
            // Loads the filter configurations first, so the saved filter key can be looked up by
            // ID.
            FilterConfigurationDataSet filterConfigurationDataSet = new FilterConfigurationDataSet();
            var dataService = ServiceManager.CurrentDataService;
            FilterProvider filterProvider = new FilterProvider(dataService);
            filterProvider.RefreshFilter(filterConfigurationDataSet);
            try
            {
                // Progress steps are 0, 20, 40 and 80 percent; each step is also a point where
                // cancellation can stop the export.
                UpdateProgress(backgroundWorker, 0, Strings.RemoteEntrySetupPresenter_GettingFilteredData);
                DataTable clientTable;
                // A saved filter key restricts the query to clients matching that filter;
                // otherwise every client key is queried.
                if (!UserPreferences.Instance.EntryRemoteTimeEntryFilterKey.Equals(DBNull.Value))
                {
                    FilterConfigurationDataSet.FilterRow filter =
                        filterConfigurationDataSet.Filter.FindByFilterID((int)UserPreferences.Instance.EntryRemoteTimeEntryFilterKey);
                    Expression filterExpression = dataService.FilterToExpression(filter);
                    clientTable = dataService.QueryTable("Client", Entities.Client.Restrict(Fields.ClientKey.In(filterExpression)).DropAllBut(Fields.ClientKey));
                }
                else
                {
                    clientTable = dataService.QueryTable("Client", Entities.Client.DropAllBut(Fields.ClientKey));
                }

                UpdateProgress(backgroundWorker, 20, Strings.RemoteEntrySetupPresenter_GettingFilteredData);
                // One slot is allocated for each returned row, so three client rows give a
                // three-element key array, and no rows give an empty array.
                int[] clientKeys = new int[clientTable.Rows.Count];
                for (int index = 0; index < clientTable.Rows.Count; index++)
                {
                    clientKeys[index] = (int)clientTable.Rows[index]["client_KEY"];
                }

                UpdateProgress(backgroundWorker, 40, Strings.RemoteEntrySetupPresenter_GettingFilteredData);
                // A new GUID file name gives each export its own XML file under the local user
                // data folder.
                string filePath = Path.Combine(AppConfigFile.LocalUserAppDataPath, Guid.NewGuid().ToString() + ".xml");
                if (!Directory.Exists(AppConfigFile.LocalUserAppDataPath))
                {
                    // A failed directory creation only shows a message; the export then goes on to
                    // create the file.
                    CreateDestinationDirectory(parentWindow);
                }

                dataService.CreateRemoteTimeEntryDataByClient(clientKeys, filePath);
                UpdateProgress(backgroundWorker, 80, Strings.RemoteEntrySetupPresenter_WritingToDatabase);
                // Imports the generated file and then deletes it; a cancellation thrown before
                // this point skips both steps.
                ImportTimeEntryDataPresenter.ImportTimeEntryData(parentWindow, filePath);
                DirectoryTools.DeleteFileSafely(filePath);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// With a null worker this method does nothing, so the export body can run without progress
        /// reporting or cancellation.
        /// </summary>
        private static void UpdateProgress(BackgroundWorker backgroundWorker, int percentage, string message)
        {
            if (backgroundWorker == null)
            {
                return;
            }

            // When cancellation is pending, it reports a canceling status at 0 percent and throws,
            // which ends the export at its catch block.
            if (backgroundWorker.CancellationPending)
            {
                if (backgroundWorker.WorkerReportsProgress)
                {
                    backgroundWorker.ReportProgress(0, Strings.RemoteEntrySetupPresenter_Canceling);
                }

                throw new OperationCanceledException();
            }

            if (backgroundWorker.WorkerReportsProgress)
            {
                backgroundWorker.ReportProgress(percentage, message);
            }
        }

        private static void CreateDestinationDirectory(IWin32Window parentWindow)
        {
            // Item1 tells whether the directory was created, and Item2 holds the message shown
            // when it was not.
            Tuple<bool, string> createResult = DirectoryTools.CreateDirectorySafely(AppConfigFile.LocalUserAppDataPath);
            if (createResult.Item1 == false)
            {
                MessageBox.Show(parentWindow, createResult.Item2,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
    }
}
