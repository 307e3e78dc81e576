/*
 * Lets the user pick report export destinations, a file folder and/or e-mail recipients, next to a
 * report selection tree, and reports to a presenter whether those destinations are usable. Each
 * check box enables its own text box and browse button; validation results are kept only as
 * ErrorProvider messages, and CanExportToSelectedDestinations reads those messages back to decide
 * validity. Checking a box, choosing a folder or address book entry, or passing validation raises
 * ExportDestinationChanged so listeners can re-query HasValidExportDestination. Folder checks can
 * offer to create a missing directory, and e-mail checks resolve addresses through the Outlook
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Resources;
using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.File.Export.Report {
    public partial class ExportReportView : ExportViewBase, IExportReportView, IExportView, ITranslator {
        /// <summary>
        /// Uses the address book image on the recipients button when the resource loads, and falls
        /// back to an ellipsis caption when it returns null.
        /// </summary>
        public ExportReportView() {
            InitializeComponent();
            Image image = ResourceLoader.LoadImage("address_book2");
            if (image != null) {
                _emailRecipientsButton.Appearance.Image = image;
                return;
            }
            _emailRecipientsButton.Text = Strings.Ellipsis;
        }

        public void PerformTranslation() {
            _exportButton.Text = Strings.ExportReportView_ExportSelected;
            _exportToLabel.Text = Strings.ExportReportView_Export_Custom_Formats_to;
            _exportToEmail.Text = Strings.ExportReportView_E_mail;
            _exportToFile.Text = Strings.ExportReportView_File;
            _exportFolderSelectionButton.Text = Strings.Ellipsis;
        }

        /// <summary>
        /// Raised whenever a destination check box, folder or recipient list may have changed
        /// validity; it carries no detail, so handlers re-read HasValidExportDestination.
        /// </summary>
        public event EventHandler ExportDestinationChanged;

        /// <summary>
        /// Recomputed on each read from the current check boxes, texts and error messages; nothing
        /// is cached.
        /// </summary>
        public bool HasValidExportDestination {
            get { return CanExportToSelectedDestinations(); }
        }

        public IReportTreeView<ReportItem> ReportSelectionView {
            get { return _treeView; }
        }

        public bool ExportToFile {
            get { return _exportToFile.Checked; }
        }

        public bool ExportToEmail {
            get { return _exportToEmail.Checked; }
        }

        public string ExportFileFolder {
            get { return _exportFileFolder.Text; }
        }

        public IEnumerable<string> EmailRecipients {
            get { return GetEmailRecipientAddresses(); }
        }

        /// <summary>
        /// Returns true only when the user answers Yes; closing the box any other way counts as No.
        /// </summary>
        public bool PromptReplaceExistingFiles() {
            string message = StringFormatter.Format(Strings.ExportReportView_ReplaceExistingFiles, new[] { Environment.NewLine });
            DialogResult result = MessageBox.Show(this, message, Strings.ExportReportView_ReplaceExistingFile, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Export is allowed exactly when the export button is enabled, so the button state is the
        /// single store for this flag.
        /// </summary>
        public override bool AllowExport {
            get { return _exportButton.Enabled; }
            set { _exportButton.Enabled = value; }
        }

        /// <summary>
        /// Initializes the presenter the first time only, then clears its leftover state before the
        /// tree view reloads; the base view loads last.
        /// </summary>
        public override void LoadView() {
            ExportReportPresenter presenter = Presenter as ExportReportPresenter;
            if (presenter != null) {
                if (!presenter.IsInitialized) {
                    presenter.Initialize();
                }
                presenter.CleanUp();
            }
            _treeView.LoadView();
            base.LoadView();
        }

        public override void CleanUp() {
            ExportReportPresenter presenter = Presenter as ExportReportPresenter;
            if (presenter != null) {
                presenter.CleanUp();
            }
            base.CleanUp();
        }

        /// <summary>
        /// The first read creates an ExportReportPresenter bound to this view if none was set, so
        /// the setter only has effect before any read and later assignments are ignored.
        /// </summary>
        public override PresenterBase Presenter {
            get {
                if (base.Presenter == null) {
                    base.Presenter = new ExportReportPresenter(this);
                }
                return base.Presenter;
            }
            set {
                if (base.Presenter == null) {
                    base.Presenter = value;
                }
            }
        }

        protected virtual void OnExportDestinationChanged(EventArgs e) {
            EventHandler handler = ExportDestinationChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// The dialog opens at the folder already typed; after OK the path is checked without
        /// creating missing folders, and listeners are told only if it passed.
        /// </summary>
        private void SelectFolderName(Control folderControl) {
            using (VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog()) {
                dialog.Description = Strings.ExportReportView_SelectExportFolder;
                dialog.UseDescriptionForTitle = true;
                dialog.SelectedPath = folderControl.Text;
                if (DialogResult.OK == dialog.ShowDialog(this)) {
                    folderControl.Text = dialog.SelectedPath;
                    if (ValidateFolderControl(folderControl, false)) {
                        OnExportDestinationChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the text to its absolute form when it resolves, e.g. a relative "reports"
        /// becomes the full path under the current directory, then records the result as an error
        /// message or clears it.
        /// </summary>
        private bool ValidateFolderControl(Control control, bool createMissingFolder) {
            string fullPath = GetValidFullPath(control.Text);
            if (!string.IsNullOrEmpty(fullPath)) {
                control.Text = fullPath;
            }
            string error;
            bool isValid = ValidateFolderPath(control.Text, createMissingFolder, out error);
            if (isValid) {
                _errorProvider.SetError(control, string.Empty);
            } else {
                _errorProvider.SetError(control, error);
            }
            return isValid;
        }

        /// <summary>
        /// An empty path counts as valid here so an empty box shows no error;
        /// CanExportToSelectedDestinations rejects empty folders separately.
        /// </summary>
        private bool ValidateFolderPath(string path, bool createMissingFolder, out string error) {
            error = string.Empty;
            if (string.IsNullOrEmpty(path)) {
                return true;
            }
            if (!IsPathValid(path)) {
                error = Strings.ExportReportView_EnterValidPath;
                return false;
            }
            // Anything with an extension is accepted without checking the disk, so
            // "C:\out\list.pdf" passes even if C:\out does not exist.
            if (!string.IsNullOrEmpty(Path.GetExtension(path))) {
                return true;
            }
            string fullPath = GetValidFullPath(path);
            if (string.IsNullOrEmpty(fullPath)) {
                error = Strings.ExportReportView_InvalidPath;
                return false;
            }
            if (!Directory.Exists(fullPath)) {
                if (!createMissingFolder) {
                    error = Strings.ExportReportView_DirectoryDNE;
                    return false;
                }
                // A missing root such as an unmapped "Q:\" equals its own root and cannot be
                // created, so it fails without prompting.
                if (Path.GetPathRoot(fullPath).Equals(fullPath, StringComparison.Ordinal)) {
                    error = Strings.ExportReportView_DirectoryDNEAndCantMakeIt;
                    return false;
                }
                // Creation needs the user's consent; answering No leaves the "does not exist"
                // error in place.
                DialogResult result = MessageBox.Show(this, StringFormatter.Format(Strings.ExportReportView_DirectoryDNESoMakeIt, new[] { path }), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No) {
                    error = Strings.ExportReportView_DirectoryDNE;
                    return false;
                }
                // The tuple holds success first and an error message second, which becomes the
                // shown error on failure.
                Tuple<bool, string> created = DirectoryTools.CreateDirectorySafely(fullPath);
                if (!created.Item1) {
                    error = created.Item2;
                    return false;
                }
            }
            return true;
        }

        private static bool IsPathValid(string path) {
            return !string.IsNullOrEmpty(GetValidFullPath(path));
        }

        /// <summary>
        /// Whitespace-only input and any path Path.GetFullPath rejects with these exceptions both
        /// map to an empty string, which callers treat as invalid.
        /// </summary>
        private static string GetValidFullPath(string path) {
            if (string.IsNullOrEmpty(path.Trim())) {
                return string.Empty;
            }
            try {
                return Path.GetFullPath(path);
            } catch (ArgumentException) {
            } catch (SecurityException) {
            } catch (NotSupportedException) {
            } catch (PathTooLongException) {
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty list or an Outlook wrapper failure counts as unresolved. On success the text is
        /// rewritten in normalized form, e.g. " a@x ; ;b@y" becomes "a@x;b@y".
        /// </summary>
        private bool ValidateEmailRecipients() {
            bool resolved = false;
            string[] addresses = GetEmailRecipientAddresses().ToArray();
            if (addresses.Length != 0) {
                try {
                    resolved = Mail.ResolveAddress(addresses);
                } catch (OutlookComWrapperException) {
                }
            }
            if (resolved) {
                _emailRecipients.Text = string.Join(";", addresses);
                _errorProvider.SetError(_emailRecipients, string.Empty);
            } else {
                _errorProvider.SetError(_emailRecipients, Strings.ExportReportView_InvalidEmails);
            }
            return resolved;
        }

        /// <summary>
        /// Splits on semicolons lazily, trims each part and skips empty parts, so "a@x;;" yields
        /// one address.
        /// </summary>
        private IEnumerable<string> GetEmailRecipientAddresses() {
            foreach (string address in _emailRecipients.Text.Split(';')) {
                if (address.Trim().Length > 0) {
                    yield return address.Trim();
                }
            }
        }

        /// <summary>
        /// At least one destination must be checked, and every checked destination needs non-empty
        /// text with no error message; unchecked ones are ignored even if invalid.
        /// </summary>
        private bool CanExportToSelectedDestinations() {
            if (!_exportToFile.Checked && !_exportToEmail.Checked) {
                return false;
            }
            if (_exportToEmail.Checked) {
                bool emailValid = !string.IsNullOrEmpty(_emailRecipients.Text) && !ControlHasError(_emailRecipients);
                if (!emailValid) {
                    return false;
                }
            }
            if (_exportToFile.Checked) {
                bool folderValid = IsPathValid(_exportFileFolder.Text) && !ControlHasError(_exportFileFolder);
                if (!folderValid) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The ErrorProvider text doubles as the validation state: any non-empty message means the
        /// control is invalid.
        /// </summary>
        private bool ControlHasError(Control control) {
            return !string.IsNullOrEmpty(_errorProvider.GetError(control));
        }

        /// <summary>
        /// Clears an invalid entry when its box is toggled so a stale error cannot block export
        /// later; the text box and browse button follow the check box together. The change event is
        /// raised for both boxes.
        /// </summary>
        private void ExportToCheckBox_CheckChanged(object sender, EventArgs e) {
            if (sender == _exportToFile) {
                if (ControlHasError(_exportFileFolder)) {
                    _exportFileFolder.Text = string.Empty;
                    _errorProvider.SetError(_exportFileFolder, string.Empty);
                }
                _exportFileFolder.Enabled = _exportFolderSelectionButton.Enabled = _exportToFile.Checked;
            }
            if (sender == _exportToEmail) {
                if (ControlHasError(_emailRecipients)) {
                    _emailRecipients.Text = string.Empty;
                    _errorProvider.SetError(_emailRecipients, string.Empty);
                }
                _emailRecipients.Enabled = _emailRecipientsButton.Enabled = _exportToEmail.Checked;
            }
            OnExportDestinationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// First failure keeps focus and may offer to create the folder; once an error is showing,
        /// the next attempt validates without creating and lets focus leave. Trace: typing a
        /// missing "C:\new" prompts; answering No sets an error and cancels; leaving again gives no
        /// prompt and focus moves on with the error kept.
        /// </summary>
        private void ExportFileFolder_Validating(object sender, CancelEventArgs e) {
            if (string.IsNullOrEmpty(_exportFileFolder.Text)) {
                _errorProvider.SetError(_exportFileFolder, string.Empty);
                return;
            }
            bool hadNoError = !ControlHasError(_exportFileFolder);
            bool isValid = ValidateFolderControl(_exportFileFolder, hadNoError);
            if (hadNoError && !isValid) {
                e.Cancel = true;
            }
        }

        private void ExportFileFolder_Validated(object sender, EventArgs e) {
            OnExportDestinationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Same two-step rule as the folder box: focus is held only on the first failed resolution,
        /// so the user is never trapped in the field.
        /// </summary>
        private void EmailRecipients_Validating(object sender, CancelEventArgs e) {
            if (string.IsNullOrEmpty(_emailRecipients.Text)) {
                _errorProvider.SetError(_emailRecipients, string.Empty);
                return;
            }
            bool hadNoError = !ControlHasError(_emailRecipients);
            bool isValid = ValidateEmailRecipients();
            if (hadNoError && !isValid) {
                e.Cancel = true;
            }
        }

        private void EmailRecipients_Validated(object sender, EventArgs e) {
            OnExportDestinationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Guards against a click while file export is off, although the button is normally
        /// disabled then.
        /// </summary>
        private void ExportFolderSelectionButton_Click(object sender, EventArgs e) {
            if (_exportToFile.Checked) {
                SelectFolderName(_exportFileFolder);
            }
        }

        /// <summary>
        /// Opens the Outlook address book pre-filled with the current recipients; only the To list
        /// is kept, and CC and BCC results are dropped. On a wrapper failure an error form is
        /// shown, and whatever is in to is still written back and validated.
        /// </summary>
        private void EmailRecipientsButton_Click(object sender, EventArgs e) {
            if (!_exportToEmail.Checked) {
                return;
            }
            string to = _emailRecipients.Text;
            string cc = string.Empty;
            string bcc = string.Empty;
            try {
                Mail.PromptAddressBook(1, ref to, ref cc, ref bcc);
            } catch (OutlookComWrapperException ex) {
                OutlookErrorForm.Show(this, ex);
            }
            _emailRecipients.Text = to;
            if (ValidateEmailRecipients()) {
                OnExportDestinationChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The export itself is handled by the base class's OnExport and its listeners, not here.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e) {
            OnExport(EventArgs.Empty);
        }

        /// <summary>
        /// Lets code in this assembly refresh the tree view's captions separately from
        /// PerformTranslation.
        /// </summary>
        internal void TranslateTreeView() {
            _treeView.PerformTranslation();
        }

        /// <summary>
        /// Releases the tree view's report presenter for callers in this assembly.
        /// </summary>
        internal void ClearTreeView() {
            _treeView.ClearReportPresenter();
        }
    }
}
