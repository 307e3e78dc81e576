/*
 * A dialog that lets the firm choose an Outlook folder for shared email indexing and turn the
 * firm's "index_email" flag on or off. OnLoad reads the flag through FirmSetupFacade and turns the
 * stored shared-folder IDs into a display path. The browse button replaces that path through
 * Outlook's folder picker, and EnableControls re-evaluates the buttons whenever the checkbox or
 * the path changes. On OK the handler loads the first Outlook_Index_Folder_Firm row, or builds a
 * new one. It then either deletes that row when the path is empty, or stores the chosen folder's
 * entry ID and store key, asking for confirmation and deleting existing interactions whenever the
 * path or the flag changed. The facade is created only in OnLoad, so OK relies on the form having
 * loaded.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinEditors;
using OutlookUtilities = TelveTro.PracticeSchema.OutlookUtilities;
using Outlook_Utilities = TelveTro.Common.Office.Outlook.Utilities;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    [RememberSizeAndLocation]
    public partial class EmailPathSetupForm : JalsaLiaForm
    {
        /// <summary>
        /// Created and loaded in OnLoad; row 0 of its "Firm" table holds the index_email flag that
        /// both OnLoad and the OK handler read and write.
        /// </summary>
        private FirmSetupFacade _firmSetupFacade;
        /// <summary>
        /// Cleared and refilled on every OK click, so it only ever reflects the database state at
        /// that moment.
        /// </summary>
        private readonly AddFolderDataSet _addFolderDataSet = new AddFolderDataSet();
        private readonly ICommonDataAdapter _addFolderDataAdapter;
        /// <summary>
        /// The folder IDs found when the form loaded; the OK handler compares the newly chosen
        /// folder against them to decide whether the path changed.
        /// </summary>
        private string _sharedFolderEntryID;
        private string _sharedFolderStoreID;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailPathSetupForm"/> class.
        /// </summary>
        public EmailPathSetupForm()
        {
            InitializeComponent();

            // Binds the adapter to the "Outlook_Index_Folder_Firm" table so that Fill in the OK
            // handler loads into _addFolderDataSet.
            _addFolderDataAdapter =
                ServiceManager.CurrentDataService.CreateDataAdapter(_addFolderDataSet,
                                                                    "Outlook_Index_Folder_Firm");
        }

        private void _folderBrowseButton_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // A null pick leaves the current path untouched, so the previously configured
                // folder stays selected.
                using (var selectedFolder = OutlookManager.Instance.MapiNamespace.PickFolder())
                {
                    if (selectedFolder != null)
                    {
                        _publicFolderTextBox.Text = selectedFolder.FullFolderPath;
                    }
                }
            }
            catch (OutlookComWrapperException exception)
            {
                // Outlook COM failures are logged and shown to the user, and the finally block
                // restores the cursor in every case.
                Logger.Warning(exception);
                OutlookErrorForm.Show(this, exception);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // Called even when the text did not change, because TextChanged (and its own
            // EnableControls call) fires only on an actual change.
            EnableControls();
        }

        #region Overrides of Form

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skips the data-service and Outlook calls while the form is hosted in the designer.
            if (DesignMode)
            {
                return;
            }
            _firmSetupFacade = new FirmSetupFacade();
            _firmSetupFacade.Initialize();
            _firmSetupFacade.Load(false);
            // Reads row 0 of the Firm table, so at least one firm row must exist.
            _accessPublicFolderCheckBox.Checked =
                (bool)_firmSetupFacade.Tables["Firm"].Rows[0]["index_email"];

            try
            {
                int excluded;
                // An empty path means "no folder configured", and the OK handler deletes the
                // index-folder row when the text is empty.
                if (!Utilities.GetCurrentSharedFolder(out _sharedFolderEntryID, out _sharedFolderStoreID,
                                                      out excluded) ||
                    _sharedFolderEntryID == null || _sharedFolderStoreID == null)
                {
                    _publicFolderTextBox.Text = String.Empty;
                }
                else
                {
                    using (
                        var presentFolder =
                            OutlookManager.Instance.MapiNamespace.GetFolderFromID(_sharedFolderEntryID, _sharedFolderStoreID)
                        )
                    {
                        if (presentFolder == null)
                        {
                            _publicFolderTextBox.Text = String.Empty;
                        }
                        else
                        {
                            _publicFolderTextBox.Text = presentFolder.FullFolderPath;
                        }
                    }
                }
            }
            catch (OutlookComWrapperException exception)
            {
                Logger.Info(exception);
                // On a COM failure the box shows a message string instead of a path; because the
                // text is not empty, OK stays enabled.
                _publicFolderTextBox.Text = SetupStrings.EmailPathSetupForm_PublicFolderExceptionTextBox;
            }
            EnableControls();
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            StopIndexingProgressIndicatorDialog dialog = null;
            try
            {
                _addFolderDataSet.Clear();
                // Loads every Outlook_Index_Folder_Firm row with a positive key; only the first
                // row is used below.
                _addFolderDataAdapter.Fill(_addFolderDataSet, new FieldReference("outlook_index_folder_firm_KEY") > 0);
                AddFolderDataSet.Outlook_Index_Folder_FirmRow row;
                // With no stored row, a new detached row is built with subfolder search on, a
                // freshly allocated key and the firm key from a scalar query on the Firm table.
                if (_addFolderDataSet.Outlook_Index_Folder_Firm.Rows.Count == 0)
                {
                    row = _addFolderDataSet.Outlook_Index_Folder_Firm.NewOutlook_Index_Folder_FirmRow();

                    row.search_subfolders = true;
                    row.outlook_index_folder_firm_KEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(OutlookIndexFolderFirmEntity.Instance);

                    var q = new TableReference("Firm").DropAllBut(new FieldReference("firm_KEY"));
                    row.firm_KEY = (int)ServiceManager.CurrentDataService.QueryScalar(q);
                }
                else
                {
                    row = _addFolderDataSet.Outlook_Index_Folder_Firm[0];
                }
                // An empty path removes the folder row and saves only the checkbox value, with no
                // confirmation and no deletion of interactions.
                if (_publicFolderTextBox.Text.Length == 0)
                {
                    row.Delete();
                    ServiceManager.CurrentDataService.Update(_addFolderDataSet);
                    _firmSetupFacade.Tables["Firm"].Rows[0]["index_email"] =
                        _accessPublicFolderCheckBox.Checked;
                    _firmSetupFacade.Update();
                }
                else
                {
                    using (
                        var folder = Outlook_Utilities.FindFolder(OutlookManager.Instance.MapiNamespace,
                                                                  _publicFolderTextBox.Text))
                    {
                        if (folder != null)
                        {
                            row.entry_id = OutlookUtilities.ToBytes(folder.EntryID);

                            var store = new OutlookStore();
                            // The store is kept as a key into the Outlook store table;
                            // GetOrAddOutlookStoreRecord reuses an existing record or creates one.
                            row.outlook_store_KEY = store.GetOrAddOutlookStoreRecord(folder.StoreID).outlook_store_KEY;

                            // A count of zero means the row was created above and is still
                            // detached, so it is attached here.
                            if (_addFolderDataSet.Outlook_Index_Folder_Firm.Rows.Count == 0)
                            {
                                _addFolderDataSet.Outlook_Index_Folder_Firm.Rows.Add(row);
                            }
                        }
                        var priorToggleEnabled = (bool)_firmSetupFacade.Tables["Firm"].Rows[0]["index_email"];

                        var pathChanged = _sharedFolderEntryID != OutlookUtilities.ToString(row.entry_id) ||
                                          (folder != null && _sharedFolderStoreID != folder.StoreID);
                        var toggleChanged = _accessPublicFolderCheckBox.Checked != priorToggleEnabled;

                        if (pathChanged || toggleChanged)
                        {
                            var confirm = MessageBox.Show(this, SetupStrings.EmailSharing_EmailPathSetupForm_ClearReferences,
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                            // Cancelling here returns before any write, and DialogResult stays
                            // unset, so the form remains open.
                            if (confirm == DialogResult.Cancel) return;

                            _firmSetupFacade.Tables["Firm"].Rows[0]["index_email"] = false;
                            _firmSetupFacade.Update();

                            dialog = new StopIndexingProgressIndicatorDialog
                            {
                                AllowCancel = true,
                                PercentComplete = -1
                            };

                            if (_accessPublicFolderCheckBox.Checked)
                            {
                                dialog.StatusMessage = SetupStrings.EmailPathSetupForm__StartEmailIndexingStatusMessage;
                            }
                            else
                            {
                                dialog.StatusMessage = SetupStrings.EmailPathSetupForm__StoppingEmailindexingStatusMessage;
                            }
                            var result = dialog.ShowDialog(this);

                            // Cancelling the progress dialog writes back the prior flag, so the
                            // firm row ends up as it was before OK.
                            if (DialogResult.Cancel == result)
                            {
                                _firmSetupFacade.Tables["Firm"].Rows[0]["index_email"] = priorToggleEnabled;
                                _firmSetupFacade.Update();
                                return;
                            }
                            // Completed, Cancelled and Failed all route to DisplayErrors, so any
                            // collected errors are shown however the operation ends;
                            // DeleteMissingEmailsOnly false asks it to delete all interactions
                            // rather than only the missing ones.
                            var deleter = new DeleteInteractionsAsyncOperation();
                            deleter.Completed += (o, args) => DisplayErrors(deleter);
                            deleter.Cancelled += (o, args) => DisplayErrors(deleter);
                            deleter.Failed += (o, args) => DisplayErrors(deleter);
                            deleter.DataService = ServiceManager.CurrentDataService;
                            deleter.DeleteMissingEmailsOnly = false;
                            deleter.StartDialog(this, false);

                            if (_addFolderDataSet.Outlook_Index_Folder_Firm.Rows.Count == 0)
                            {
                                _addFolderDataSet.Outlook_Index_Folder_Firm.Rows.Add(row);
                            }
                            _firmSetupFacade.Tables["Firm"].Rows[0]["index_email"] =
                                _accessPublicFolderCheckBox.Checked;
                            _firmSetupFacade.Update();
                        }
                        // Saves the index-folder table whether or not anything changed.
                        ServiceManager.CurrentDataService.Update(_addFolderDataSet);
                    }
                }
                DialogResult = DialogResult.OK;
            }
            catch (OutlookComWrapperException exception)
            {
                // Any Outlook COM failure during save closes the dialog as cancelled after showing
                // the error.
                OutlookErrorForm.Show(this, exception);
                DialogResult = DialogResult.Cancel;
            }
            finally
            {
                // Runs on every exit once the progress dialog exists, including the early return
                // after a cancelled progress dialog.
                if (dialog != null) { dialog.ReleaseAppLock(); }
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Does nothing when the operation reports no errors; otherwise it shows all of them in one
        /// warning box, one error per line.
        /// </summary>
        private void DisplayErrors(DeleteInteractionsAsyncOperation deleter)
        {
            if (!deleter.Errors.Any())
            {
                return;
            }
            var errorMessages = String.Join(Environment.NewLine, deleter.Errors);
            MessageBox.Show(
                this,
                errorMessages,
                BrandManager.GetProductName(Formatter.CurrentCulture),
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        #endregion
        #region Event Handlers
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion
        #region Events
        private void _accessPublicFolderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
        #endregion
        private void _publicFolderTextBox_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        #region Helper Methods

        /// <summary>
        /// Browsing is allowed only while the checkbox is checked. OK is enabled when a path is
        /// set, or when the checkbox differs from the flag stored in the database; for example,
        /// with an empty path, a stored flag of true and the box unchecked, OK is enabled so
        /// indexing can be turned off.
        /// </summary>
        private void EnableControls()
        {
            _folderBrowseButton.Enabled =
                _accessPublicFolderCheckBox.Checked;

            _okButton.Enabled = !String.IsNullOrEmpty(_publicFolderTextBox.Text) ||
                                (_accessPublicFolderCheckBox.Checked != OutlookUtilities.IndexEmailEnabled(ServiceManager.CurrentDataService));

            ToggleFolderTextBox(_accessPublicFolderCheckBox.Checked);
        }

        /// <summary>
        /// The text box is read-only in the designer, so only its color changes: gray when folder
        /// access is unchecked, white when it is checked.
        /// </summary>
        private void ToggleFolderTextBox(bool enable)
        {
            if (!enable)
            {
                _publicFolderTextBox.BackColor = Color.LightGray;
            }
            else
            {
                _publicFolderTextBox.BackColor = Color.White;
            }
        }
        #endregion

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = SetupStrings.EmailPathSetupForm_PageTitleText;
            // The instructions combine the product name with the singular glossary term for
            // CustomTerm.Public.
            _instructionsLabel.Text = StringFormatter.Format
                (SetupStrings.EmailPathSetupForm_InstructionsLabelText,
                 BrandManager.GetProductName(Formatter.CurrentUICulture),
                 GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Public, null).Singular);

            _accessPublicFolderCheckBox.Text = SetupStrings.EmailPathSetupForm_AccessPublicCheckboxText;
            _folderBrowseButton.Text = Strings.Ellipsis;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }
    }
}
