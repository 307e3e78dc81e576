/*
 * Drives the time entry import dialog and runs the import itself. Setting the view property wires
 * four handlers: browse opens the file picker, cancel closes, load fills the prompt and title from
 * glossary terms, and OK checks that a path is set before calling the static ImportTimeEntryData
 * and closing. ImportTimeEntryData looks up the firm's data source, asks the user twice to confirm
 * when there is an owner window and a data source, then has the disconnected import tool prepare
 * the database and import the file. On success it reloads the license service and replaces the
 * security service and import tool held by ServiceManager.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Services;

using TelveTro.Practice.Resources;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using System.Data;
using TelveTro.PracticeSchema.Server;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
    public class ImportTimeEntryDataPresenter
    {
        #region Fields (2) 

        /// <summary>
        /// Protected so an override of the load handler in a subclass can set the prompt and title
        /// on the same view.
        /// </summary>
        protected IImportTimeEntryDataView _importTimeEntryDataView;

        #endregion Fields 

        #region Properties (1) 

        public IImportTimeEntryDataView ImportTimeEntryDataView
        {
            get
            {
                return _importTimeEntryDataView;
            }
            set
            {
                _importTimeEntryDataView = value;
                // Handlers are attached only when a view is given; assigning null just clears the
                // field.
                if (_importTimeEntryDataView != null)
                {
                    _importTimeEntryDataView.BrowseButtonClicked += _importTimeEntryDataView_BrowseButtonClicked;
                    _importTimeEntryDataView.OkButtonClicked += _importTimeEntryDataView_OkButtonClicked;
                    _importTimeEntryDataView.CancelButtonClicked += _importTimeEntryDataView_CancelButtonClicked;
                    _importTimeEntryDataView.LoadView += ImportTimeEntryDataViewLoadView;
                }
            }
        }

        #endregion Properties 

        #region Methods (6) 

        // Protected Methods (1) 

        protected virtual void ImportTimeEntryDataViewLoadView(object sender, EventArgs e)
        {
            // Fills the two placeholders with the singular glossary terms for case and time entry,
            // so the prompt uses the configured terms rather than fixed words.
            _importTimeEntryDataView.DialogText = StringFormatter.Format(Strings.ImportTimeEntryDataPresenter_DialogText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CaseSingular).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeEntrySingular).Singular);
            _importTimeEntryDataView.Title = Strings.ImportTimeEntryDataPresenter_Title;
        }

        // Private Methods (4) 

        private void _importTimeEntryDataView_CancelButtonClicked(object sender, EventArgs e)
        {
            _importTimeEntryDataView.Close();
        }

        private void _importTimeEntryDataView_OkButtonClicked(object sender, EventArgs e)
        {
            // A null or empty path shows a warning and returns, leaving the dialog open so the
            // user can still pick a file.
            if (string.IsNullOrEmpty(_importTimeEntryDataView.Path))
            {
                MessageBox.Show(Strings.ImportTimeEntryDataPresenter_SelectFile, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The view is passed as the owner window; if it is not an IWin32Window the as-cast
            // gives null, which skips both confirmation prompts inside ImportTimeEntryData.
            ImportTimeEntryData(_importTimeEntryDataView as IWin32Window, _importTimeEntryDataView.Path);
            // Closes once the import returns; failures inside it are reported there by message box
            // or log, not here.
            _importTimeEntryDataView.Close();
        }

        /// <summary>
        /// Static, so it needs no presenter or view; a null owner means the import starts without
        /// asking the user.
        /// </summary>
        public static void ImportTimeEntryData(IWin32Window owner, string inputPath)
        {
            ILicenseService licenseService = PracticeLicenseService.LicenseServiceInstance;
            DataSet dsFirmInfo;
            // Asks the security service for firm info for the licensed firm ids; the first row of
            // the Firm_List table supplies the data source id.
            dsFirmInfo = ((ICommonDataService)ServiceManager.CurrentDataService).Services.GetInstance<ISecurityService>().GetFirmInfo("CSPD", licenseService.GetFirmIds());
            // Stays 0 when Firm_List has no rows; 0 also skips the confirmations and is still
            // passed to the import tool.
            int dataSourceId = 0;

            if (dsFirmInfo.Tables["Firm_List"].Rows.Count > 0)
            {
                // This read runs before the try block, so any exception from it goes straight to
                // the caller.
                dataSourceId = (int)dsFirmInfo.Tables["Firm_List"].Rows[0]["data_source_ID"];
            }

            string caption = BrandManager.GetProductName(Formatter.CurrentUICulture);
            // Confirmation is asked only with an owner window and a non-zero data source. Example:
            // an empty Firm_List leaves dataSourceId at 0, so no prompt appears and the import
            // runs at once.
            if (owner != null && dataSourceId != 0)
            {
                string message = StringFormatter.Format(Strings.ImportTimeEntryDataPresenter_TransmitEntryPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CaseSingular).Singular);
                string confirmMessage = StringFormatter.Format(Strings.ImportTimeEntryDataPresenter_ConfirmUpdatePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CaseSingular).Singular);
                // First prompt: answering No returns with nothing imported.
                DialogResult userOption = MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (userOption == DialogResult.No)
                {
                    return;
                }

                // Second prompt, with a Stop icon and OK/Cancel; Cancel also returns before any
                // import work.
                userOption = MessageBox.Show(owner, confirmMessage, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
                if (userOption == DialogResult.Cancel)
                {
                    return;
                }
            }

            try
            {
                IDisconnectedImportTool importTool = ServiceManager.DisconnectedImportTool;
                IDataService dataService = ServiceManager.CurrentDataService;

                // Because && short-circuits, the file is imported only after preparation returns
                // true; a false from either step shows the unexpected-error message instead.
                if (importTool.PrepareDisconnectedDatabase(dataService, dataSourceId, inputPath, "CSPD", caption) && importTool.ImportRemoteTimeEntryFile(dataService, dataSourceId, inputPath))
                {
                    // The order matters: the license service is reloaded first, because the new
                    // import tool is built from the license it returns.
                    PracticeLicenseService.InitializeLicenseService();
                    licenseService = PracticeLicenseService.LicenseServiceInstance;
                    ServiceManager.CurrentSecurityService = new AsyncSecurityService();
                    // The cast assumes GetLicense returns PracticeLicenseData.
                    ServiceManager.DisconnectedImportTool = new AsyncDisconnectedImportTool((PracticeLicenseData)licenseService.GetLicense());
                }
                else
                {
                    MessageBox.Show(owner, Strings.ImportTimeEntryDataPresenter_UnexpectedSaveError, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            catch (ApplicationException ex)
            {
                // A missing data source shows a fixed message with a line break inserted, a
                // missing remote entry database shows the exception's own text, and any other
                // ApplicationException is only logged.
                if (ex is DataSourceNotFoundException)
                {
                    MessageBox.Show(owner, StringFormatter.Format(Strings.ImportTimeEntryDataPresenter_CantFindREDS, Environment.NewLine), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    
                }
                else if (ex is NoRemoteEntryDatabaseException)
                {
                    MessageBox.Show(owner, ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    Logger.Error(ex);
                }
            }
            catch (ArgumentException ex)
            {
                // Incomplete or wrong-version input files are shown with their own message; other
                // argument errors are only logged.
                if (ex is IncompleteInputFileArgumentException|| ex is IncorrectVersionInputFileArgumentException)
                {
                    MessageBox.Show(owner, ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    Logger.Error(ex);
                }
            } 
        }

        private void _importTimeEntryDataView_BrowseButtonClicked(object sender, EventArgs e)
        {
            // The view writes the chosen file into its own Path, so nothing is read back here.
            _importTimeEntryDataView.ShowOpenFileDialog();
        }

        #endregion Methods 
    }
}
