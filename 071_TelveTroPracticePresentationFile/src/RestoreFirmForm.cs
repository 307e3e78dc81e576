/*
 * Lists the backup sets found in a database backup file or folder and restores the chosen set into
 * a new catalog. A path is typed in, browsed to or prefilled from the scheduled backup task, and
 * each change runs RefreshData. RefreshData rebuilds _bindingSource1, the list the grid shows, by
 * asking the security service for backup headers. If access is denied and the database server is
 * this machine, it offers to grant read rights to the SQL Server service account. If nothing could
 * be read from the path, it scans the folder for .bak and .bdf files. OK then restores the active
 * row through the same service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office;
using TelveTro.Common.Reflection;
using TelveTro.Common.Security;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;

namespace TelveTro.Practice.Presentation.File {
	public class RestoreFirmForm :  JalsaLiaForm {
		/// <summary>
		/// Column keys come from BackupEntry property names, so they match the keys of the grid
		/// columns built from the bound type and follow any rename of those properties.
		/// </summary>
		private static readonly string FirmNameKey = MemberName.Of<BackupEntry>(_ => _.FirmName);
		
		/// <summary>
		/// The band is looked up by the BackupEntry type name, the type the binding source is given
		/// in InitializeComponent.
		/// </summary>
		private static string BackupHeaderEntryGridBandKey {
			get { return typeof(BackupEntry).Name; }
		}

		private static readonly string FileNameKey = MemberName.Of<BackupEntry>(_ => _.FileName);
		private static readonly string BackupDescriptionKey = MemberName.Of<BackupEntry>(_ => _.BackupDescription);
		private static readonly string BackupFinishDateKey = MemberName.Of<BackupEntry>(_ => _.BackupFinishDate);

	    private Button _okButton;
	    private Button _cancelButton;
	    private CaptionLabel _instructionsLabel;
	    private CaptionLabel _fileLabel;
	    private CaptionLabel _nameLabel;
	    private Infragistics.Win.UltraWinEditors.UltraTextEditor _fileNameTextEditor;
	    private Infragistics.Win.UltraWinEditors.UltraTextEditor _databaseNameTextEditor;
	    private Button _browseButton;
	    private BindingSource _bindingSource1;
	    private CaptionLabel _lblSelectDBinstructions;
	    private UltraGridBagLayoutManager _ultraGridBagLayoutManager;
	    private TableLayoutPanel _tableLayoutPanel1;
        
		private RestoreFirmGrid _restoreFirmGrid;
	    /// <summary>
	    /// Required designer variable.
	    /// </summary>
	    private System.ComponentModel.IContainer components = null;
        /// <summary>
		/// Initialize form
		/// </summary>
		public RestoreFirmForm() {
			InitializeComponent();
			// The grid always shows _bindingSource1, so the grid is refreshed by clearing the
			// binding source and adding entries to it.
			_restoreFirmGrid.DataSource = _bindingSource1;
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// When an enabled scheduled backup task exists, its path fills the box so the next
			// line lists its backups at once. Otherwise the box stays empty and RefreshData leaves
			// the grid empty.
			if (DBBackupUtility.TaskExistsAndEnabled()) {
				_fileNameTextEditor.Text = DBBackupUtility.ScheduledBackUpPath;
			}

			RefreshData();
		}

		/// <summary>
		/// Puts the glossary's singular firm term into the instruction label, the name label and
		/// the firm column caption. It relies on the BackupEntry band already holding all four
		/// keyed columns.
		/// </summary>
		public override void PerformTranslation() {
			string firmName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular;

			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;
			_instructionsLabel.Text = StringFormatter.Format(Strings.RestoreFirmForm_InstructionsLabel, firmName);
			_fileLabel.Text = Strings.RestoreFirmForm_FileLabel;
			_nameLabel.Text = StringFormatter.Format(Strings.RestoreFirmForm_NewFirmName, firmName);
			_browseButton.Text = Strings.Ellipsis;
			_lblSelectDBinstructions.Text = Strings.RestoreFirmForm_SelectDatabase;
			Text = Strings.RestoreFIrmForm_FormTitle;

			UltraGridBand backupHeaderEntryBand = this._restoreFirmGrid.DisplayLayout.Bands[BackupHeaderEntryGridBandKey];
			ColumnsCollection columns = backupHeaderEntryBand.Columns;
			UltraGridColumn firmNameColumn = columns[FirmNameKey];
			UltraGridColumn fileColumn = columns[FileNameKey];
			UltraGridColumn descriptionColumn = columns[BackupDescriptionKey];
			UltraGridColumn dateColumn = columns[BackupFinishDateKey];

			firmNameColumn.Header.Caption = StringFormatter.Format(Strings.RestoreFirmForm_FirmNameColumnCaption, firmName);
			fileColumn.Header.Caption = Strings.RestoreFirmForm_FileColumnCaption;
			descriptionColumn.Header.Caption = Strings.RestoreFirmForm_DescriptionColumnCaption;
			dateColumn.Header.Caption = Strings.RestoreFirmForm_DateColumnCaption;
		}

		/// <summary>
		/// Sets the grid to single-row selection with no add-new row and no group-by box. It shows
		/// only the four keyed columns at fixed widths and hides every other BackupEntry column.
		/// </summary>
		private void _restoreFirmGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
			UltraGridBand backupHeaderEntryGridBand = e.Layout.Bands[BackupHeaderEntryGridBandKey];

			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.GroupByBox.Hidden = true;
			e.Layout.MaxColScrollRegions = 1;
			e.Layout.MaxRowScrollRegions = 1;
			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
			e.Layout.Override.HeaderClickAction = HeaderClickAction.Select;
			e.Layout.Override.MaxSelectedCells = 1;
			e.Layout.Override.MaxSelectedRows = 1;
			e.Layout.Override.SelectTypeRow = SelectType.Single;
			e.Layout.TabNavigation = TabNavigation.NextCell;

			foreach (var column in backupHeaderEntryGridBand.Columns) {
				if (column.Key == FirmNameKey) {
					column.Width = 135;
				} else if (column.Key == FileNameKey) {
					column.Width = 173;
				} else if (column.Key == BackupDescriptionKey) {
					column.Width = 280;
				} else if (column.Key == BackupFinishDateKey) {
					// The date is displayed with the short-date format "d" under the current
					// culture. The descending sort indicator puts the newest backup first.
					column.MaskInput = "{date} {time}";
					column.Format = "d";
					column.FormatInfo = Formatter.CurrentCulture;
					column.Width = 139;
					column.SortIndicator = SortIndicator.Descending;
				} else {
					column.Hidden = true;
				}
			}

			// Fixes the left-to-right order of the visible columns whatever the property order of
			// BackupEntry.
			GridEffects.SetColumnVisibleOrder(backupHeaderEntryGridBand.Columns, new string[]  {FirmNameKey , FileNameKey , BackupDescriptionKey , BackupFinishDateKey });

		}


		private static string FirmTerm()
		{
			return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular;
		}

		private void _ubtnBrowse_Click(object sender, EventArgs e) {
			using (OpenFileDialog fileDialog = new OpenFileDialog()) {
				fileDialog.Title = Strings.ExportDestinationControl_ExportFileName;
				fileDialog.AddExtension = true;
				// A single filter entry whose display text is the caption and whose patterns are
				// *.bdf and *bak*.*.
				fileDialog.Filter = StringFormatter.Format("{0}|*.bdf;*bak*.*",
				                                           Strings.
				                                           	ExportDestinationControl_BAKBDFFileTypeCaption);
				fileDialog.CheckPathExists = true;
				fileDialog.RestoreDirectory = true;
				// The path is replaced and reloaded only when the dialog returns OK. Cancelling
				// keeps the current list.
				if (DialogResult.OK == fileDialog.ShowDialog(this)) {
					_fileNameTextEditor.Text = fileDialog.FileName;
					RefreshData();
				}
			}
		}

		/// <summary>
		/// Clearing first makes each call replace the previous results. A null or whitespace-only
		/// path leaves the grid empty and shows no message.
		/// </summary>
		private void RefreshData() {
			_bindingSource1.Clear();

			if (_fileNameTextEditor.Text == null || _fileNameTextEditor.Text.Trim() == String.Empty) {
				return;
			}

			// Set when the direct read adds at least one entry, or when a folder listing succeeds
			// even if the folder holds no backups. It decides whether the folder scan runs and
			// whether the failure message appears.
			bool backupsFound = false;
            string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);

			try {
				// The first attempt treats the entered text as a single backup file.
				IList<BackupEntry> backupHeaders =
					ServiceManager.CurrentSecurityService.GetDatabaseBackupHeader(ServiceManager.CurrentDataService.Authorization.AuthorizationString, _fileNameTextEditor.Text);
				foreach (BackupEntry backupHeaderEntry in backupHeaders) {
					_bindingSource1.Add(backupHeaderEntry);
					backupsFound = true;
				}
			} catch (Exception ex) {
				// Recovery is tried only for an access denial on a machine that is itself the
				// database server. Any other exception ends here, and the code goes on to the
				// folder check.
				if (DBBackupUtility.AccessDenied(ex) && DBBackupUtility.LocalMachineIsDBServer) {
					PathType type;
					string path;
					if (!DBBackupUtility.GetPathInfo(_fileNameTextEditor.Text, out path, out type)) {
						DBBackupUtility.ShowMessage(this, StringFormatter.Format(Strings.RestoreFirmForm_PathError, path));
						return;
					}

					// Permission is offered only when the path resolves to a directory and the
					// user agrees to the prompt.
					if (type == PathType.Directory && DBBackupUtility.PromptUser(this, StringFormatter.Format(Strings.RestoreFirmForm_AddReadPermissions, productName))) {
						try {
							// The grant goes to the entered folder itself, or to the folder of an
							// entered file. For "D:\Backups" that is "D:\Backups", and for
							// "D:\Backups\firm.old" it is "D:\Backups".
							string strBackupPath = Directory.Exists(_fileNameTextEditor.Text) ? _fileNameTextEditor.Text : Path.GetDirectoryName(_fileNameTextEditor.Text);
							DBBackupUtility.AddDirectorySecurity(strBackupPath, DBBackupUtility.SQLServerServiceAccount.ToString(), FileSystemRights.Read, AccessControlType.Allow);
						} catch (Exception permException) {
							Logger.Warning(permException);
							DBBackupUtility.ShowMessage(this, StringFormatter.Format(Strings.RestoreFirmForm_PermissionsErrorNoBackup, path));
							return;
						}
						// A folder cannot be read as one backup, so a failed reload goes on to
						// the folder scan below.
						try {
							// A successful reload returns at once. This skips the folder scan, the
							// failure message and the automatic selection of the newest row.
							LoadBackups(_fileNameTextEditor.Text);
							return;
						} catch (Exception bkException) {
							Logger.Warning(bkException);
						}	
					}
				}
			}

				// The folder scan runs only if nothing was loaded and the path, in UNC form, is an
				// existing directory. A file path that failed goes straight to the failure
				// message.
				if (!backupsFound && Directory.Exists(DBBackupUtility.TranslatePathToUNC(_fileNameTextEditor.Text))) {
					DirectoryInfo strBackupPath = new DirectoryInfo(DBBackupUtility.TranslatePathToUNC(_fileNameTextEditor.Text));
					FileSystemInfo[] fileNameNodeCollection;

					// Either access exception during the listing shows an access-denied message
					// for the folder and ends the refresh.
					try {
						fileNameNodeCollection = strBackupPath.GetFileSystemInfos();
						backupsFound = true;
					} catch (System.Security.SecurityException) {
						MessageBox.Show(StringFormatter.Format(Strings.RestoreFirmForm_AccessDenied, strBackupPath.FullName), productName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return;
					} catch (UnauthorizedAccessException) {
						MessageBox.Show(StringFormatter.Format(Strings.RestoreFirmForm_AccessDenied, strBackupPath.FullName), productName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return;
					}

					if (fileNameNodeCollection.Length > 0) {
						// Asks the user at most once per scan. After the first denied file,
						// whatever the answer, later denied files are skipped without a prompt.
						bool permissionsPromptDone = false;
						foreach (FileSystemInfo systemInfo in fileNameNodeCollection) {
							// The name test ignores case, so "DATA.BAK" qualifies. The listing
							// used the UNC form, and the service is given the local form of the
							// path.
							if (systemInfo.Name.EndsWith(".bak", StringComparison.OrdinalIgnoreCase) || systemInfo.Name.EndsWith(".bdf", StringComparison.OrdinalIgnoreCase)) {
								try {
									IList<BackupEntry> backupHeaders = ServiceManager.CurrentSecurityService.GetDatabaseBackupHeader(
										ServiceManager.CurrentDataService.Authorization.AuthorizationString,
										DBBackupUtility.TranslatePathToLocal(systemInfo.FullName));

									foreach (BackupEntry backupHeaderEntry in backupHeaders) {
										_bindingSource1.Add(backupHeaderEntry);
									}
								} catch (Exception ex) {
									// Exceptions other than an access denial on the local database
									// server skip this file, and the scan continues with the next
									// one.
									if (DBBackupUtility.AccessDenied(ex) && DBBackupUtility.LocalMachineIsDBServer) {
										if (!permissionsPromptDone && DBBackupUtility.PromptUser(this, StringFormatter.Format(Strings.RestoreFirmForm_AddReadPermissions, productName))) {
											try {
												PathType type;
												string errPath;
												if (!DBBackupUtility.GetPathInfo(_fileNameTextEditor.Text, out errPath, out type)) {
													DBBackupUtility.ShowMessage(this, StringFormatter.Format(Strings.RestoreFirmForm_PathError, errPath));
													// A failed path lookup ends the whole refresh, not
													// just this file.
													return;
												}
												// Read access is granted on the folder that holds
												// this file, and then only this file is reloaded.
												// Failures in either step are logged, and the scan
												// continues.
												DBBackupUtility.AddDirectorySecurity(Path.GetDirectoryName(systemInfo.FullName), DBBackupUtility.SQLServerServiceAccount.ToString(), FileSystemRights.Read, AccessControlType.Allow);
											} catch (Exception permException) {
												Logger.Warning(permException);
											}
											try {
												LoadBackups(DBBackupUtility.TranslatePathToLocal(systemInfo.FullName));
											} catch (Exception loadException) {
												Logger.Warning(loadException);
											}
										}
										permissionsPromptDone = true;
									}
								}
							}
						}
					}
			}

			// Shown when neither the direct read nor a folder listing succeeded.
			if (!backupsFound) {
				MessageBox.Show(this, Strings.RestoreFirmForm_DidNotWork, productName,
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Warning);
			}

			// Selects the row with the latest BackupFinishDate. The comparison is strict, so ties
			// keep the earlier row: finish times 10:00, 12:00, 12:00 select row 1. The cast needs
			// a non-null date in every row.
			if (_restoreFirmGrid.Rows.Count > 0) {
				int targIndex = 0;
				for (int i = 1; i < _restoreFirmGrid.Rows.Count; i++) {
					if ((DateTime) _restoreFirmGrid.Rows[i].Cells["BackupFinishDate"].Value >
						(DateTime) _restoreFirmGrid.Rows[targIndex].Cells["BackupFinishDate"].Value) {
						targIndex = i;
					}
				}
				_restoreFirmGrid.Rows[targIndex].Selected = true;
				_restoreFirmGrid.ActiveRow = _restoreFirmGrid.Rows[targIndex];
			}
		}

		/// <summary>
		/// Appends to the binding source without clearing it. Service exceptions pass to the
		/// caller, which logs them.
		/// </summary>
		private void LoadBackups(string path) {
			IList<BackupEntry> backupHeaders = ServiceManager.CurrentSecurityService.GetDatabaseBackupHeader(
					ServiceManager.CurrentDataService.Authorization
						.AuthorizationString, path);
			foreach (BackupEntry backupHeaderEntry in backupHeaders) {
				_bindingSource1.Add(backupHeaderEntry);
			}
		}

		/// <summary>
		/// Checks come in order: the name is present, the name is alphanumeric, a backup row is
		/// active. Each failure shows a message and leaves the dialog open.
		/// </summary>
		private void OkButtonClick(object sender, EventArgs e) {
			try {
				string databaseName = _databaseNameTextEditor.Text;

				if (string.IsNullOrEmpty(databaseName)) {
					string firmName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular;
					ShowMessage(StringFormatter.Format(FileStrings.RestoreFirmForm_IncompleteFirmNameErrorPrompt, firmName));
					return;
				}

				if (!StringTools.IsAlphaNumeric(databaseName)) {
					string firmName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular;
					ShowMessage(StringFormatter.Format(FileStrings.RestoreFirmForm_FirmNameMustBeAlphaNumericErrorPrompt, firmName));
					return;
				}

				// Invariant culture keeps the number formatting fixed. A FirmId of 42 and the name
				// "Acme" give "CSP_42_Acme".
				string newCatalogName = String.Format(CultureInfo.InvariantCulture,
				                                      "CSP_{0}_{1}",
				                                      ServiceManager.CurrentDataService.License.FirmId,
				                                      databaseName);
				BackupEntry backupHeaderEntry = null;
				// The active row's ListObject is the bound BackupEntry. Its FilePath and Position
				// pick the backup set within the file.
				if (_restoreFirmGrid.ActiveRow != null) {
					backupHeaderEntry = _restoreFirmGrid.ActiveRow.ListObject as BackupEntry;
				}
				if (backupHeaderEntry == null) {
					ShowMessage(Strings.RestoreFirmForm_SelectDatabase);
					return;
				}

				ThreadTools.CallWithModalBusyIndicator(
					delegate()
						{
							ServiceManager.CurrentSecurityService.RestoreDataService(backupHeaderEntry.FilePath, ServiceManager.CurrentAuthorization.DataSourceId,
					            newCatalogName, backupHeaderEntry.Position);}, null);
				// The success message and DialogResult.OK, which closes the modal dialog, are
				// reached only if the restore call returns without throwing.
				ShowMessage(StringFormatter.Format(Strings.RestoreFirmForm_BackupRestored, FirmTerm(), databaseName));		
				
				DialogResult = DialogResult.OK;
			} catch (Exception ex) {
				string messageText;
				// Data source errors use a fixed message, and administration errors use their own
				// localized text passed through the glossary. Any other error shows its raw
				// message. All of them are logged.
				if (ex is DataSourceNotFoundException) {
					messageText = AppCommonStrings.ScheduledBackupFirmForm__DataSourceNotFoundError;
				} else if (ex is DataServiceAdministrationException) {
					var dataServiceException = (DataServiceAdministrationException)ex;
					messageText = GlossaryTerms.Instance.Translate(dataServiceException.GetMessage(Formatter.CurrentUICulture));
				} else {
					messageText = ex.Message;
				}
				Logger.Error(ex);
				MessageBox.Show(this,
				                messageText,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), 
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Warning);
			}
		}

		private void ShowMessage(string message) {
			DBBackupUtility.ShowMessage(this, message);
		}

		/// <summary>
		/// Runs whenever the path box validates on losing focus. The Cancel button has
		/// CausesValidation false, so pressing it does not trigger a reload.
		/// </summary>
		private void _utxtedFileName_Validating(object sender, CancelEventArgs e) {
			RefreshData();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

	    /// <summary>
	    /// Holds Cancel and OK right to left, anchored to the bottom-right corner below the table
	    /// layout.
	    /// </summary>
	    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._instructionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fileLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fileNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._nameLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._databaseNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._browseButton = new System.Windows.Forms.Button();
            this._bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this._lblSelectDBinstructions = new TelveTro.Common.Controls.CaptionLabel();
            this._ultraGridBagLayoutManager = new Infragistics.Win.Misc.UltraGridBagLayoutManager(this.components);
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._restoreFirmGrid = new TelveTro.Practice.Presentation.File.RestoreFirmGrid();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._fileNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._databaseNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraGridBagLayoutManager)).BeginInit();
            this._tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._restoreFirmGrid)).BeginInit();
            this._flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 6;
            this._okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.CausesValidation = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AddColon = false;
            this._instructionsLabel.AutoSize = true;
            this._tableLayoutPanel1.SetColumnSpan(this._instructionsLabel, 3);
            this._instructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._instructionsLabel.Location = new System.Drawing.Point(11, 11);
            this._instructionsLabel.Margin = new System.Windows.Forms.Padding(3);
            this._instructionsLabel.Name = "_instructionsLabel";
            this._instructionsLabel.Size = new System.Drawing.Size(648, 22);
            this._instructionsLabel.TabIndex = 0;
            // 
            // _fileLabel
            // 
            this._fileLabel.AutoSize = true;
            this._fileLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileLabel.Location = new System.Drawing.Point(11, 36);
            this._fileLabel.Name = "_fileLabel";
            this._fileLabel.Size = new System.Drawing.Size(65, 28);
            this._fileLabel.TabIndex = 1;
            // 
            // _fileNameTextEditor
            // 
            this._fileNameTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fileNameTextEditor.Location = new System.Drawing.Point(82, 39);
            this._fileNameTextEditor.MaxLength = 260;
            this._fileNameTextEditor.Name = "_fileNameTextEditor";
            this._fileNameTextEditor.Size = new System.Drawing.Size(552, 21);
            this._fileNameTextEditor.TabIndex = 2;
            this._fileNameTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._utxtedFileName_Validating);
            // 
            // _nameLabel
            // 
            this._nameLabel.AutoSize = true;
            this._nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._nameLabel.Location = new System.Drawing.Point(11, 64);
            this._nameLabel.Name = "_nameLabel";
            this._nameLabel.Size = new System.Drawing.Size(65, 28);
            this._nameLabel.TabIndex = 4;
            // 
            // _databaseNameTextEditor
            // 
            this._databaseNameTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel1.SetColumnSpan(this._databaseNameTextEditor, 2);
            this._databaseNameTextEditor.Location = new System.Drawing.Point(82, 67);
            this._databaseNameTextEditor.MaxLength = 30;
            this._databaseNameTextEditor.Name = "_databaseNameTextEditor";
            this._databaseNameTextEditor.Size = new System.Drawing.Size(577, 21);
            this._databaseNameTextEditor.TabIndex = 4;
            // 
            // _browseButton
            // 
            this._browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._browseButton.Location = new System.Drawing.Point(637, 39);
            this._browseButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new System.Drawing.Size(22, 22);
            this._browseButton.TabIndex = 3;
            this._browseButton.Click += new System.EventHandler(this._ubtnBrowse_Click);
            // 
            // _bindingSource1
            // 
            this._bindingSource1.DataSource = typeof(TelveTro.Common.Security.BackupEntry);
            // 
            // _lblSelectDBinstructions
            // 
            this._lblSelectDBinstructions.AutoSize = true;
            this._tableLayoutPanel1.SetColumnSpan(this._lblSelectDBinstructions, 3);
            this._lblSelectDBinstructions.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lblSelectDBinstructions.Location = new System.Drawing.Point(11, 92);
            this._lblSelectDBinstructions.Name = "_lblSelectDBinstructions";
            this._lblSelectDBinstructions.Size = new System.Drawing.Size(648, 28);
            this._lblSelectDBinstructions.TabIndex = 9;
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel1.ColumnCount = 5;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel1.Controls.Add(this._instructionsLabel, 1, 1);
            this._tableLayoutPanel1.Controls.Add(this._restoreFirmGrid, 1, 5);
            this._tableLayoutPanel1.Controls.Add(this._fileLabel, 1, 2);
            this._tableLayoutPanel1.Controls.Add(this._fileNameTextEditor, 2, 2);
            this._tableLayoutPanel1.Controls.Add(this._browseButton, 3, 2);
            this._tableLayoutPanel1.Controls.Add(this._nameLabel, 1, 3);
            this._tableLayoutPanel1.Controls.Add(this._lblSelectDBinstructions, 1, 4);
            this._tableLayoutPanel1.Controls.Add(this._databaseNameTextEditor, 2, 3);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 6;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(674, 284);
            this._tableLayoutPanel1.TabIndex = 10;
            // 
            // _restoreFirmGrid
            // 
            this._tableLayoutPanel1.SetColumnSpan(this._restoreFirmGrid, 3);
            this._restoreFirmGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._restoreFirmGrid.Location = new System.Drawing.Point(11, 123);
            this._restoreFirmGrid.Name = "_restoreFirmGrid";
            this._restoreFirmGrid.Size = new System.Drawing.Size(648, 158);
            this._restoreFirmGrid.TabIndex = 5;
            this._restoreFirmGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._restoreFirmGrid_InitializeLayout);
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel1.AutoSize = true;
            this._flowLayoutPanel1.Controls.Add(this._cancelButton);
            this._flowLayoutPanel1.Controls.Add(this._okButton);
            this._flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel1.Location = new System.Drawing.Point(499, 297);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(162, 31);
            this._flowLayoutPanel1.TabIndex = 11;
            // 
            // RestoreFirmForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(674, 335);
            this.Controls.Add(this._tableLayoutPanel1);
            this.Controls.Add(this._flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestoreFirmForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._fileNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._databaseNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraGridBagLayoutManager)).EndInit();
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._restoreFirmGrid)).EndInit();
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
