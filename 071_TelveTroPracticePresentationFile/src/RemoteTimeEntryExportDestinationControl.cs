namespace TelveTro.Practice.Presentation.File
{
	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Glossary;
	using TelveTro.Practice.AppCommon;
	using TelveTro.Practice.Presentation.File.Export;
	using TelveTro.Practice.Resources;
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// A UserControl for the export destinations.
	/// </summary>
	public class RemoteTimeEntryExportDestinationControl : UserControl, ITranslator
	{
		/// <summary>
		/// Whether the PluralExportTypeName needs to be applied upon the control becoming visible.
		/// </summary>
		bool _doApplyPluralExportTypeName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private CaptionLabel _exportToLabel;
		private ErrorProvider _errorProvider;
		private Button remoteTimeEntryButton;
		private TextBox remoteTimeEntryTextBox;
		private TableLayoutPanel tableLayoutPanel1;

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteTimeEntryExportDestinationControl"/> class.
		/// </summary>
		public RemoteTimeEntryExportDestinationControl()
		{
			InitializeComponent();
		}
		#endregion

		public void PerformTranslation()
		{
			this._exportToLabel.Text = Strings.RemoteTimeEntryExportDestinationControl_ExportToRemoteEntry;
			this.remoteTimeEntryButton.Text = Strings.Ellipsis;
		}

		#region Events
		/// <summary>
		/// Occurs when [selected destinations changed].
		/// </summary>
		public event EventHandler SelectedDestinationsChanged;
		#endregion

		#region Properties
		/// <summary>
		/// The translated string containing the type of file being exported in the plural form (E.G. PDF, RTF, CSV).
		/// </summary>
		public string PluralExportTypeName
		{
			get
			{
				return this._pluralExportTypeName;
			}

			set
			{
				// Only a changed value does any work, so setting the same name again neither
				// re-applies the caption nor sets the pending flag.
				if (this._pluralExportTypeName != value)
				{
					// Update our field
					this._pluralExportTypeName = value;

					// Take care of our visual elements
					if (this.Visible)
					{
						this.ApplyPluralExportTypeName();
					}
					else
					{
						// The caption is applied later by OnVisibleChanged, which runs it once and
						// then clears this flag.
						this._doApplyPluralExportTypeName = true;
					}
				}
			}
		}

		/// <summary>
		/// True cause if the control is visible then we want this included so that there are no empty destination paths.
		/// </summary>
		public bool ExportTimeEntryData
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The RTE file path.
		/// </summary>
		public string RemoteTimeEntryPath
		{
			get
			{
				return this.remoteTimeEntryTextBox.Text;
			}
		}

		/// <summary>
		/// Gets the export destinations.
		/// </summary>
		/// <value>The export destinations.</value>
		public List<ExportDestination> ExportDestinations
		{
			get
			{
				List<ExportDestination> destinations = new List<ExportDestination>();

				// Add destination if enabled.
				if (this.ExportTimeEntryData)
				{
					// Setup our initial destination with the data from the control
					ExportDestination detailListExportDestination = new ExportDestination()
					{
						ApplicationId = Strings.DisconnectedTimeEntry,
						Path = this.remoteTimeEntryTextBox.Text,
						CreatApplicationFolder = false,
					};

					// Then finish up by checking for errors
					string remoteTimeEntryError = this._errorProvider.GetError(this.remoteTimeEntryTextBox);
					// A destination is flagged when the error provider holds a message or the box
					// is blank. A blank path therefore never counts as usable, even though
					// ValidatePath accepts an empty path.
					detailListExportDestination.HasError = ((!string.IsNullOrEmpty(remoteTimeEntryError)) || (string.IsNullOrEmpty(this.remoteTimeEntryTextBox.Text)));

					destinations.Add(detailListExportDestination);
				}

				return destinations;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Raises the <see cref="RemoteTimeEntryExportDestinationControl.SelectedDestinationsChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnSelectedDestinationsChanged(EventArgs e)
		{
			if (SelectedDestinationsChanged != null)
			{
				// Raised after a file is picked in the dialog and on every Validating of the text
				// box.
				SelectedDestinationsChanged.Invoke(this, e);
			}
		}

		/// <summary>
		/// Applies a pending plural export type name when the visibility of the control changes.
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			// If we apply the plural export type name while not visible the control will not
			// be laid out correctly and the first destination may not be layed out correctly
			// until the user checks/unchecks it
			if (this._doApplyPluralExportTypeName)
			{
				this.ApplyPluralExportTypeName();
				this._doApplyPluralExportTypeName = false;
			}

			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Sets the translated caption of the export label.
		/// </summary>
		private void ApplyPluralExportTypeName()
		{
			this._exportToLabel.Text = Strings.RemoteTimeEntryExportDestinationControl_ExportToRemoteEntry;
		}

		/// <param name="control">The control to validate the path for.</param>
		/// <param name="pathIsFile">If the path is a file or directory path, if true file path, otherwise directory path.</param>
		private void ValidatePathControl(Control control, bool pathIsFile)
		{
			// An expansion that fails returns empty. In that case the typed text is left in place
			// so ValidatePath can report it.
			string controlExpandedText = RemoteTimeEntryExportDestinationControl.ExpandPath(control.Text);

			if (!string.IsNullOrEmpty(controlExpandedText))
			{
				control.Text = controlExpandedText;
			}

			// Validate the detail list happens through a method that does different checking based on if it's a file path or directory path
			// because of potential file overwrites
			string pathError;
			// The error provider is always set or cleared here, so ExportDestinations reads the
			// result of the latest check.
			if (!this.ValidatePath(control.Text, pathIsFile, out pathError))
			{
				this._errorProvider.SetError(control, pathError);
			}
			else
			{
				this._errorProvider.SetError(control, string.Empty);
			}
		}

		private bool ValidatePath(string path, bool pathIsFile, out string error)
		{
			error = string.Empty;

			// An empty path passes here; ExportDestinations flags it separately.
			if (string.IsNullOrEmpty(path))
			{
				return true;
			}

			string expandedPath = RemoteTimeEntryExportDestinationControl.ExpandPath(path);

			if (string.IsNullOrEmpty(expandedPath))
			{
				error = Strings.RemoteTimeEntryExportDestinationControl_ValidPathError;
				return false;
			}

			// A file path that names an existing folder is rejected before its parent folder is
			// checked.
			if (pathIsFile && Directory.Exists(expandedPath))
			{
				error = Strings.RemoteTimeEntryExportDestinationControl_ValidFilePathError;
				return false;
			}

			// For a file, the parent folder is checked, e.g. "C:\Exports\rte.xml" gives
			// "C:\Exports". A bare root gives null from GetDirectoryName, which the next check
			// rejects.
			string valueToCheckForExistence = pathIsFile ? Path.GetDirectoryName(expandedPath) : expandedPath;

			if (string.IsNullOrEmpty(valueToCheckForExistence))
			{
				error = Strings.RemoteTimeEntryExportDestinationControl_ValidPathError;
				return false;
			}

			if (!Directory.Exists(valueToCheckForExistence))
			{
				// Can't create a new directory from a UNC root path such as "\\<server>\x$\" or
				// from the drive root such as "X:\", so check for this path.
				string root = Path.GetPathRoot(valueToCheckForExistence);

				// A missing root cannot be created, so the user is not asked to create it.
				if (valueToCheckForExistence.Equals(root, StringComparison.Ordinal))
				{
					error = Strings.RemoteTimeEntryExportDestinationControl_RootDirectory;
					return false;
				}

				// Validation can show a modal Yes/No prompt, so it should only run in response to
				// user action.
				DialogResult create = MessageBox.Show(
					this,
					StringFormatter.Format(Strings.RemoteTimeEntryExportDestinationControl_CreateDirectory, valueToCheckForExistence),
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);

				if (create == DialogResult.No)
				{
					error = Strings.RemoteTimeEntryExportDestinationControl_DirDNE;
					return false;
				}

				// On failure, the message in Item2 becomes the error text shown beside the box.
				Tuple<bool, string> createDirectoryResult = DirectoryTools.CreateDirectorySafely(valueToCheckForExistence);

				if (!createDirectoryResult.Item1)
				{
					error = createDirectoryResult.Item2;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Relative paths are expanded into absolute paths, and environment variables are expanded. For example, in networked
		/// scenarios the $(TEMP) variable is expanded.
		/// </summary>
		/// <param name="path">A relative or absolute path.</param>
		/// <returns>An expanded path string.</returns>
		private static string ExpandPath(string path)
		{
			if (path == null)
			{
				// GetFullPath will throw an ArgumentException if null is specified
				return string.Empty;
			}

			// A path of only whitespace is treated like an empty one.
			if (String.IsNullOrEmpty(path.Trim()))
			{
				return string.Empty;
			}

			try
			{
				// Relative paths are resolved against the process's current directory.
				return Path.GetFullPath(path);
			}
			catch (ArgumentException)
			{
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (PathTooLongException)
			{
			}

			// Any of the caught exceptions yields empty, which ValidatePath reports as an invalid
			// path.
			return string.Empty;
		}

		/// <summary>
		/// Handle a file button click.
		/// </summary>
		/// <param name="sender">The object that is sending the event.</param>
		/// <param name="e">Additional information about the event.</param>
		private void RemoteTimeEntryButton_Click(object sender, EventArgs e)
		{
			this.SelectFileName(this.remoteTimeEntryTextBox);
		}

		/// <summary>
		/// Selects the name of the file.
		/// </summary>
		/// <param name="filePathControl">The text box control to be filled with the path.</param>
		private void SelectFileName(Control filePathControl)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Title = Strings.RemoteTimeEntryExportDestinationControl_EnterFileName;
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = "xml";
				saveFileDialog.Filter = StringFormatter.Format("{0}|*.xml", Strings.RemoteTimeEntryExportDestinationControl_FileFilter);
				saveFileDialog.CheckPathExists = true;
				saveFileDialog.RestoreDirectory = true;

				// The dialog starts in the current folder only when the box holds text with no
				// error, so it is never pointed at a rejected path.
				if (string.IsNullOrEmpty(this._errorProvider.GetError(filePathControl)) && !string.IsNullOrEmpty(filePathControl.Text))
				{
					saveFileDialog.InitialDirectory = Path.GetDirectoryName(filePathControl.Text);
				}

				if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					filePathControl.Text = saveFileDialog.FileName;
					// The new path is validated before listeners are told, so they see the current
					// error state.
					this.ValidatePathControl(filePathControl, true);
					this.OnSelectedDestinationsChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		private void RemoteTimeEntryTextBox_Validating(object sender, CancelEventArgs e)
		{
			// Validation is never cancelled here; the handler checks the path and notifies listeners.
			this.ValidatePathControl(this.remoteTimeEntryTextBox, true);
			this.OnSelectedDestinationsChanged(EventArgs.Empty);
		}

		#region Private Properties

		/// <summary>
		/// The translated string containing the type of file being exported in the plural form (E.G. PDF, RTF, CSV).
		/// </summary>
		private string _pluralExportTypeName = string.Empty;
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this._exportToLabel = new CaptionLabel();
			this._errorProvider = new ErrorProvider(this.components);
			this.remoteTimeEntryTextBox = new TextBox();
			this.remoteTimeEntryButton = new Button();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _exportToLabel
			// 
			this._exportToLabel.AutoSize = true;
			this._exportToLabel.BackColor = Color.Transparent;
			this._exportToLabel.Dock = DockStyle.Fill;
			this._exportToLabel.Location = new Point(3, 0);
			this._exportToLabel.Name = "_exportToLabel";
			this._exportToLabel.Size = new Size(81, 32);
			this._exportToLabel.TabIndex = 1;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// remoteTimeEntryTextBox
			// 
			this.remoteTimeEntryTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this._errorProvider.SetIconAlignment(this.remoteTimeEntryTextBox, ErrorIconAlignment.MiddleLeft);
			this.remoteTimeEntryTextBox.Location = new Point(90, 6);
			this.remoteTimeEntryTextBox.Name = "remoteTimeEntryTextBox";
			this.remoteTimeEntryTextBox.Size = new Size(417, 20);
			this.remoteTimeEntryTextBox.TabIndex = 115;
			this.remoteTimeEntryTextBox.Validating += new CancelEventHandler(this.RemoteTimeEntryTextBox_Validating);
			// 
			// remoteTimeEntryButton
			// 
			this.remoteTimeEntryButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.remoteTimeEntryButton.AutoSize = true;
			this.remoteTimeEntryButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.remoteTimeEntryButton.Location = new Point(513, 4);
			this.remoteTimeEntryButton.Name = "remoteTimeEntryButton";
			this.remoteTimeEntryButton.Size = new Size(26, 23);
			this.remoteTimeEntryButton.TabIndex = 116;
			this.remoteTimeEntryButton.UseVisualStyleBackColor = true;
			this.remoteTimeEntryButton.Click += new EventHandler(this.RemoteTimeEntryButton_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.remoteTimeEntryButton, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._exportToLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.remoteTimeEntryTextBox, 1, 0);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new Size(542, 32);
			this.tableLayoutPanel1.TabIndex = 118;
			// 
			// RemoteTimeEntryExportDestinationControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "RemoteTimeEntryExportDestinationControl";
			this.Size = new Size(542, 32);
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
