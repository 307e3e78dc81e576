/*
 * A user control for choosing a .cfx file or a folder as the import source. It normalizes the
 * typed or picked path to a full path and checks it: an empty entry passes, a path with an
 * extension must name an existing file, and a path without one is treated as a folder the user may
 * be asked to create. The outcome is stored as the ErrorProvider's text for the path editor, which
 * HasValidImportPath reads back. ImportPathChanged fires after an accepted change, the import
 * button calls OnImport, and cancel cleans up the presenter and closes a modal parent form.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.File.Export;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    /// <summary>
    /// Designer for the import report
    /// </summary>
    public partial class ImportReportView : ImportViewBase, IImportReportView, IImportView, ITranslator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportReportView"/> class.
        /// </summary>
        public ImportReportView()
        {
            InitializeComponent();

            // The presenter is built only outside the Visual Studio designer, so Presenter stays
            // null at design time; CleanUp and Dispose both tolerate that.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                Presenter = new ImportReportPresenter(this);
            }
        }

        #region ITranslator Members

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public void PerformTranslation()
        {
            _deleteImportedFiles.Text = Resources.Strings.ImportReportView_RemoveImportedFiles;
            _importPathLabel.Text = Resources.Strings.ImportReportView_ImportSource;
            _gridInstructionsLabel.Text = Resources.Strings.ImportReportView_SelectFormats;
            _instructionsLabel.Text = Resources.Strings.ImportReportView_EnterFileFolder;

            _cancelButton.Text = Resources.Strings.Cancel;
            _selectImportPathButton.Text = Resources.Strings.Ellipsis;
            _importButton.Text = Resources.Strings.ImportReportView_ImportSelected;

            // The grid supplies its own texts, so a translation pass must reach it as well as the
            // labels and buttons above.
            _grid.PerformTranslation();
        }

        #endregion

        #region IImportReportView Members

        /// <summary>
        /// The import grid
        /// </summary>
        public IGridView<ReportRow> Grid
        {
            get { return _grid; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow import].
        /// </summary>
        /// <value><c>true</c> if [allow import]; otherwise, <c>false</c>.</value>
        public override bool AllowImport
        {
            // AllowImport is the import button's Enabled flag itself, so reading it reports
            // exactly what the user can click.
            get { return _importButton.Enabled; }
            set { _importButton.Enabled = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a valid path.
        /// </summary>
        /// <value><c>true</c> if this instance has a valid path; otherwise, <c>false</c>.</value>
        public bool HasValidImportPath
        {
            // Valid means the ErrorProvider holds no error for the editor; an editor that was
            // never validated, or that was cleared, therefore also reads as valid.
            get { return string.IsNullOrEmpty(_errorProvider.GetError(_importPath)); }
        }

        /// <summary>
        /// Gets a value indicating whether [delete imported files].
        /// </summary>
        /// <value><c>true</c> if [delete imported files]; otherwise, <c>false</c>.</value>
        public bool DeleteImportedFiles
        {
            get { return _deleteImportedFiles.Checked; }
        }

        /// <summary>
        /// Operations to perform when the view is closing
        /// </summary>
        public override void CleanUp()
        {
            // Presenter is null in the designer and may be of another type, so only an
            // ImportReportPresenter gets CleanUp.
            ImportReportPresenter presenter = Presenter as ImportReportPresenter;
            if (presenter != null)
            {
                presenter.CleanUp();
            }
        }

        #endregion

        #region IImportView Members

        /// <summary>
        /// Occurs when [import path changed].
        /// </summary>
        public event EventHandler ImportPathChanged;

        /// <summary>
        /// Gets the import path.
        /// </summary>
        public string ImportPath
        {
            get { return _importPath.Text; }
        }

        /// <summary>
        /// Called when import path has changed.
        /// </summary>
        protected virtual void OnImportPathChanged(EventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            EventHandler handler = ImportPathChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Selects the import path.
        /// </summary>
        private void SelectImportPath()
        {
            string path = string.Empty;
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Title = Resources.Strings.ExportDestinationControl_ExportFileName;
                fileDialog.AddExtension = true;
                fileDialog.DefaultExt = "cfx";
                // The single filter entry matches both *.cfx and *.*, so any file can be chosen
                // under the .cfx caption.
                fileDialog.Filter = StringFormatter.Format("{0}|*.cfx;*.*", Resources.Strings.ExportDestinationControl_CFXFileTypeCaption);
                fileDialog.CheckPathExists = true;
                fileDialog.RestoreDirectory = true;
                // The dialog starts in the current path's folder only when the text is non-empty
                // and has no validation error; FindFolderPath gives the folder itself or a file's
                // existing parent.
                if (string.IsNullOrEmpty(_errorProvider.GetError(_importPath)) && !string.IsNullOrEmpty(_importPath.Text))
                {
                    fileDialog.InitialDirectory = FindFolderPath(_importPath.Text);
                }
                if (DialogResult.OK == fileDialog.ShowDialog(this))
                {
                    path = fileDialog.FileName;
                }
            }
            // path stays empty when the dialog is cancelled, so the editor changes only on a
            // confirmed pick; the new text is validated here at once, and ImportPathChanged fires
            // only if it passes.
            if (!string.IsNullOrEmpty(path))
            {
                _importPath.Text = path;
                if (ValidatePathControl(_importPath))
                {
                    OnImportPathChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Validates the path control.
        /// </summary>
        /// <param name="control">The control.</param>
        private bool ValidatePathControl(Control control)
        {
            string error;
            // Relative input is widened against the current directory, e.g. "reports" with current
            // directory C:\data becomes C:\data\reports; if expansion fails the raw text is left
            // for ValidatePath to reject.
            string path = ExpandPath(control.Text);
            if (!string.IsNullOrEmpty(path))
            {
                control.Text = path;
            }
            if (!ValidatePath(control.Text, out error))
            {
                // The error text shown here is the same text HasValidImportPath tests, and success
                // clears it.
                _errorProvider.SetError(control, error);
                return false;
            }
            _errorProvider.SetError(control, string.Empty);
            return true;
        }

        /// <summary>
        /// Validates the path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        private bool ValidatePath(string path, out string error)
        {
            error = string.Empty;
            // An empty path is not treated as an error by this method.
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }
            if (!IsPathValid(path))
            {
                error = Resources.Strings.ImportReportView_EnterValidPath;
                return false;
            }
			
            // The extension alone decides file versus folder: "C:\in\a.cfx" must be an existing
            // file, while "C:\in\new" takes the folder branch; a folder name containing a dot,
            // such as "v1.2", also takes the file branch.
            string extension = Path.GetExtension(path);
            if (!string.IsNullOrEmpty(extension))
            {
                bool fileExists = System.IO.File.Exists(path);
                if (!fileExists)
                {
                    error = Resources.Strings.ImportReportView_FileDNE;
                }

                return fileExists;
            }

            string folderPath = ExpandPath(path);

            if (string.IsNullOrEmpty(folderPath))
            {
                error = Resources.Strings.ImportReportView_InvalidPath;
                return false;
            }

            if (!Directory.Exists(folderPath))
            {
                // A missing drive root, where GetPathRoot returns the whole path (e.g. "Q:\"), is
                // rejected without asking to create it.
                if (Path.GetPathRoot(folderPath).Equals(folderPath, StringComparison.Ordinal))
                {
                    error = Resources.Strings.ImportReportView_DirectoryDNE;
                    return false;
                }
                // Otherwise a modal Yes/No box, captioned with the product name, asks whether to
                // create the folder; No leaves the path invalid.
                if (DialogResult.No == MessageBox.Show(this, StringFormatter.Format(Resources.Strings.ImportReportView_DirectoryDNECreate, folderPath), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    error = Resources.Strings.ImportReportView_DirectoryDNE;
                    return false;
                }
                // The tuple carries the success flag in Item1 and the error text in Item2.
                Tuple<bool, string> result = DirectoryTools.CreateDirectorySafely(folderPath);
                if (!result.Item1)
                {
                    error = result.Item2;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is path valid] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private static bool IsPathValid(string path)
        {
            // A path is valid when it can be expanded to a full path at all.
            return !string.IsNullOrEmpty(ExpandPath(path));
        }

        /// <summary>
        /// Expands the path.
        /// </summary>
        /// <param name="path">The path to expand.</param>
        /// <returns>An expanded path.</returns>
        private static string ExpandPath(string path)
        {
            // Whitespace-only text counts as empty; path must not be null, since Trim is called on
            // it.
            if (string.IsNullOrEmpty(path.Trim()))
            {
                return string.Empty;
            }
            try
            {
                // Malformed, unsupported, too-long or disallowed paths all end in an empty string,
                // which callers treat as invalid; other exceptions propagate.
                return Path.GetFullPath(path);
            }
            catch (System.ArgumentException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (System.NotSupportedException)
            {
            }
            catch (System.IO.PathTooLongException)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds the folder path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private static string FindFolderPath(string path)
        {
            string temp = ExpandPath(path);

            if (string.IsNullOrEmpty(temp))
            {
                return string.Empty;
            }
	        // An existing folder is returned as is; otherwise the parent of a file path, e.g.
	        // "C:\in\a.cfx" gives "C:\in", is used only if it exists.
	        if (Directory.Exists(temp))
            {
		        return temp;
	        }

	        try
            {
		        // If GetDirectoryName throws, temp keeps the expanded path that already failed
		        // Directory.Exists, so empty is returned; a root gives null, which also fails the
		        // check.
		        temp = Path.GetDirectoryName(temp);
	        }
            catch (System.IO.PathTooLongException)
            {
	        }
            catch (System.ArgumentException)
            {
	        }
	        if (Directory.Exists(temp))
            {
		        return temp;
            }
            return string.Empty;
        }

        #region Events

        private void ImportPath_Validating(object sender, CancelEventArgs e)
        {
            // Clearing the text removes any earlier error and lets focus leave.
            if (string.IsNullOrEmpty(_importPath.Text))
            {
                _errorProvider.SetError(_importPath, string.Empty);
                return;
            }

            // Only edited text is revalidated; setting Cancel keeps focus in the editor until the
            // path is fixed or cleared, while the cancel button skips validation so it stays
            // usable.
            if (_importPath.Modified)
            {
                e.Cancel = !ValidatePathControl(_importPath);
            }
        }

        private void ImportPath_Validated(object sender, EventArgs e)
        {
            // Validated runs only if Validating did not cancel; resetting Modified means a later
            // focus change without edits raises no second event.
            if (_importPath.Modified)
            {
                OnImportPathChanged(EventArgs.Empty);
            }
            _importPath.Modified = false;
        }

        private void SelectImportPathButton_Click(object sender, EventArgs e)
        {
            SelectImportPath();
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            // OnImport comes from the base class; the button can be clicked only while AllowImport
            // is true.
            OnImport(EventArgs.Empty);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // The presenter is cleaned up first; the parent form is closed only when it is modal,
            // otherwise its host decides.
            CleanUp();
            if (ParentForm != null && ParentForm.Modal)
            {
                ParentForm.Close();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components and a disposable presenter are released only on explicit
            // disposal.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (Presenter is IDisposable)
                {
                    ((IDisposable)Presenter).Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
