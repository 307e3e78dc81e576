/*
 * Edits a firm's email subject and body on a private copy of the caller's firm data, and writes
 * only those two columns back when the user confirms. BindData stores the caller's facade and
 * column names, then merges the facade into a local copy. The subject text box is data-bound to
 * that copy. The body lives in an HTML browser control: it is loaded after OnLoad and pushed back
 * into the copy on Validating. Save validates the copy and then copies both columns into the
 * caller's first Firm row, while Undo cancels the pending binding edit.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinEditors;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common.Portlets.Presentation;

namespace TelveTro.Practice.Presentation.Setup
{
    public class FirmEmailSetupScreen : ApplicationScreenBase
    {
        #region Fields

        /// <summary>
        /// The caller's facade; it only receives the subject and body values when Save succeeds.
        /// </summary>
        private FirmSetupFacade _dataSource;
        /// <summary>
        /// The working copy that the controls edit, created once on the first binding; its dirty
        /// changes drive this screen's dirty state.
        /// </summary>
        private FirmSetupFacade _localDataSource;
        /// <summary>
        /// Names of the Firm columns that hold the subject and body; they are used both for binding
        /// and for copying values back.
        /// </summary>
        private string _subjectMember;
		private string _bodyMember;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Sub-Controls

		private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelFirmEmailSetup;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelOKCancel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _subjectUltraTextEditor;
		private System.Windows.Forms.Button _cancelButton;
		private TelveTro.Common.Controls.CaptionLabel _subjectLabel;

		private Button _okButton;
		private EditableWebBrowser _messageEditableWebBrowser;

		#endregion

		#region Construction

		public FirmEmailSetupScreen()
        {
            InitializeComponent();

            // Limits typing to the subject column's declared precision, so an over-long subject is
            // stopped before validation.
            _subjectUltraTextEditor.MaxLength = FirmEntity.InvoiceEmailSubjectColumnDescriptor.Precision;
        }

        #endregion

        #region Methods

        public void BindData(FirmSetupFacade dataSource, string subjectMember, string bodyMember)
        {
            if (null == dataSource)
                throw new ArgumentNullException("dataSource");

			_subjectMember = subjectMember;
            _bodyMember = bodyMember;

			// The member names are stored on every call, but rebinding happens only for a
			// different facade, so a repeat call with the same facade keeps the old subject
			// binding.
			if (_dataSource != dataSource)
			{
				_dataSource = dataSource;
				OnBindingChanged();
			}
		}
        #endregion

        #region static Methods

        public static void ShowDialog(
            IWin32Window owner,
            string title,
			FirmSetupFacade firmSetupFacade,
			string subjectColumnName,
            string bodyColumnName)
		{
            // The form is disposed once the modal dialog closes, whichever button ended it.
            using (FirmEmailSetupForm form = new FirmEmailSetupForm())
			{
				form.BindData(firmSetupFacade, subjectColumnName, bodyColumnName);

				form.Text = title;
				form.ShowDialog(owner);
			}
        }

        public void CancelCurrentEdit()
        {
            if (_localDataSource != null)
            {
                // Uses the same data source and "Firm" member as the subject binding, so it
                // reaches the same currency manager.
                BindingManagerBase bindingManager = BindingContext[_localDataSource, "Firm"];
                bindingManager.CancelCurrentEdit();
            }
        }

        public void EndCurrentEdit()
        {
            if (_localDataSource != null)
            {
                BindingManagerBase bindingManager = BindingContext[_localDataSource, "Firm"];
                bindingManager.EndCurrentEdit();
            }
        }



		public virtual bool Save()
		{
			// A clean screen reports success without validating or copying anything.
			if (IsDirty)
			{
				// Flush the data from the controls into the DataSet.
				EndCurrentEdit();

				// Clear any error messages from previous attempts.
				DataSetTools.ClearErrors(_dataSource);
				// Errors are cleared on both copies, so earlier failures do not linger on either
				// one.
				DataSetTools.ClearErrors(_localDataSource);

				// Validate the DataSet
				Firm firmModule = new Firm(_localDataSource, ServiceManager.CurrentDataService);
				firmModule.DataValidation();


				// Requires at least one Firm row; only the first row is read or written.
				DataRow localDataRow = _localDataSource.FirmTable.Rows[0];

				// The body has no bound control for the error provider to mark, so its column
				// error is set on the browser by hand; an empty string means no error.
				string bodyError = localDataRow.GetColumnError(_bodyMember);
                _errorProvider.SetError(_messageEditableWebBrowser, bodyError);

                // Look for errors
				if (!_errorProvider.HasErrors && bodyError.Length <= 0)
				{
					// Dirty is cleared before the copy into the caller's row, so the hosting form
					// sees the screen as clean even though the caller's data now changes.
					SetDirty(false);

					DataRow row = _dataSource.FirmTable.Rows[0];
					row[_subjectMember] = localDataRow[_subjectMember];
					row[_bodyMember] = localDataRow[_bodyMember];
					row.EndEdit();
				}
				else
				{
					// Validation failed.
					return false;
				}
			}

			return true;
		}

        public virtual bool Undo()
		{
			CancelCurrentEdit();
			SetDirty(false);

			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				_subjectUltraTextEditor.Select();

				// Check for a form to manage the default OK and Cancel buttons
				Form currentForm = this.FindForm();
				if (currentForm != null)
				{
					currentForm.CancelButton = _cancelButton;
					currentForm.AcceptButton = _okButton;
				}

				// Queued through the message loop instead of being called here, so the body HTML
				// is set after the load handling has finished.
				BeginInvoke(new MethodInvoker(InitializeMessage));

				// Loading the values counts as no user edit, so the screen starts clean.
				SetDirty(false);
			}
		}

		private void InitializeMessage()
		{
			DataRow row = _localDataSource.FirmTable.Rows[0];
			_messageEditableWebBrowser.InnerHtml = row.Field<string>(_bodyMember);
		}

		/// <summary>
		/// Called at initialize the Screen for configure all texts
		/// with the correct language configurated by the user.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			// Execute the translation code.
			_subjectLabel.Text = SetupStrings.FirmEmailSetupScreen_SubjectLabelText;

			_okButton.Text = TelveTro.Practice.Resources.Strings.OK;
			_cancelButton.Text = TelveTro.Practice.Resources.Strings.Cancel;
		}

        private void OnBindingChanged()
		{
			// The local facade is built and subscribed only once, so rebinding never adds a second
			// IsDirtyChanged handler.
			if (_localDataSource == null)
			{
				_localDataSource = new FirmSetupFacade();
				_localDataSource.Initialize();
				_localDataSource.IsDirtyChanged += FirmSetupFacade_IsDirtyChanged;
			}

			if (_dataSource != null)
			{
                // Merging pulls in the caller's rows, for example a subject member "X" then binds
                // to "Firm.X" on the copy.
                _localDataSource.Merge(_dataSource);
                var datamemeber = "Firm.";
                // Clearing the bindings first avoids an exception for a second "Text" binding when
                // the facade changes.
                _subjectUltraTextEditor.DataBindings.Clear();
                _subjectUltraTextEditor.DataBindings.Add("Text", _localDataSource, datamemeber + _subjectMember);
                _errorProvider.DataMember = "Firm";
                _errorProvider.DataSource = _localDataSource;
			}
		}
		#endregion

		#region Sub-Control Event Handlers

        private void _messageEditableWebBrowser_Validating(object sender, CancelEventArgs e)
        {
            _errorProvider.SetError(_messageEditableWebBrowser, string.Empty);

            // Saving the message on _localDataSource
            DataRow localDataRow = _localDataSource.FirmTable.Rows[0];

            // The body is written only when the HTML differs, so leaving the browser without
            // editing does not mark the row changed.
            if (localDataRow.Field<string>(_bodyMember) != _messageEditableWebBrowser.InnerHtml)
            {
                localDataRow[_bodyMember] = _messageEditableWebBrowser.InnerHtml;
            }
        }

		/// <summary>
		/// Mirrors the local copy's dirty state onto this screen and onto the hosting form when it
		/// is a JalsaLiaForm.
		/// </summary>
		private void FirmSetupFacade_IsDirtyChanged(object sender, EventArgs e)
		{
			SetDirty(_localDataSource.IsDirty);

			JalsaLiaForm commonForm = this.FindForm() as JalsaLiaForm;
			if (commonForm != null)
			{
				commonForm.IsDirty = _localDataSource.IsDirty;
			}
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// When validation fails, the dialog result is left unset, so the form stays open with
			// the errors shown.
			if (Save())
			{
				Form currentForm = this.FindForm();
				if (currentForm != null)
				{
					currentForm.DialogResult = DialogResult.OK;
				}
			}
		}

		private void _cancelButton_Click(object sender, EventArgs e)
		{
			// Undo always returns true, so Cancel always closes the hosting form.
			if (Undo())
			{
				Form currentForm = this.FindForm();
				if (currentForm != null)
				{
					currentForm.DialogResult = DialogResult.Cancel;
				}
			}
        }

		#endregion

		#region IDisposable Members
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			// Dispose base after this class has finished with any operations.
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponents

		private void InitializeComponent()
		{
			this._subjectUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._subjectLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._messageEditableWebBrowser = new TelveTro.Common.Portlets.Presentation.EditableWebBrowser();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._tableLayoutPanelFirmEmailSetup = new System.Windows.Forms.TableLayoutPanel();
			this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			this._flowLayoutPanelOKCancel = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this._subjectUltraTextEditor)).BeginInit();
			this._tableLayoutPanelFirmEmailSetup.SuspendLayout();
			this._flowLayoutPanelOKCancel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _subjectUltraTextEditor
			// 
			this._subjectUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._subjectUltraTextEditor.Location = new System.Drawing.Point(67, 11);
			this._subjectUltraTextEditor.Name = "_subjectUltraTextEditor";
			this._subjectUltraTextEditor.Nullable = false;
			this._subjectUltraTextEditor.Size = new System.Drawing.Size(558, 21);
			this._subjectUltraTextEditor.TabIndex = 5;
			// 
			// _subjectLabel
			// 
			this._subjectLabel.AutoSize = true;
			this._subjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._subjectLabel.Location = new System.Drawing.Point(15, 8);
			this._subjectLabel.Name = "_subjectLabel";
			this._subjectLabel.Size = new System.Drawing.Size(46, 28);
			this._subjectLabel.TabIndex = 4;
			// 
			// _messageEditableWebBrowser
			// 
			this._tableLayoutPanelFirmEmailSetup.SetColumnSpan(this._messageEditableWebBrowser, 2);
			this._messageEditableWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._messageEditableWebBrowser.Location = new System.Drawing.Point(15, 39);
			this._messageEditableWebBrowser.Name = "_messageEditableWebBrowser";
			this._messageEditableWebBrowser.Size = new System.Drawing.Size(610, 242);
			this._messageEditableWebBrowser.TabIndex = 7;
			this._messageEditableWebBrowser.Validating += new System.ComponentModel.CancelEventHandler(this._messageEditableWebBrowser_Validating);
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(484, 3);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
			this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 20;
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _okButton
			// 
			this._okButton.AutoSize = true;
			this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._okButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(403, 3);
			this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 19;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _tableLayoutPanelFirmEmailSetup
			// 
			this._tableLayoutPanelFirmEmailSetup.ColumnCount = 4;
			this._tableLayoutPanelFirmEmailSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanelFirmEmailSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelFirmEmailSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanelFirmEmailSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanelFirmEmailSetup.Controls.Add(this._flowLayoutPanelOKCancel, 2, 3);
			this._tableLayoutPanelFirmEmailSetup.Controls.Add(this._subjectUltraTextEditor, 2, 1);
			this._tableLayoutPanelFirmEmailSetup.Controls.Add(this._subjectLabel, 1, 1);
			this._tableLayoutPanelFirmEmailSetup.Controls.Add(this._messageEditableWebBrowser, 1, 2);
			this._tableLayoutPanelFirmEmailSetup.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanelFirmEmailSetup.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanelFirmEmailSetup.Name = "_tableLayoutPanelFirmEmailSetup";
			this._tableLayoutPanelFirmEmailSetup.RowCount = 5;
			this._tableLayoutPanelFirmEmailSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanelFirmEmailSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanelFirmEmailSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanelFirmEmailSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._tableLayoutPanelFirmEmailSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._tableLayoutPanelFirmEmailSetup.Size = new System.Drawing.Size(640, 320);
			this._tableLayoutPanelFirmEmailSetup.TabIndex = 21;
			// 
			// _flowLayoutPanelOKCancel
			// 
			this._flowLayoutPanelOKCancel.AutoSize = true;
			this._flowLayoutPanelOKCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPanelOKCancel.Controls.Add(this._cancelButton);
			this._flowLayoutPanelOKCancel.Controls.Add(this._okButton);
			this._flowLayoutPanelOKCancel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._flowLayoutPanelOKCancel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._flowLayoutPanelOKCancel.Location = new System.Drawing.Point(67, 286);
			this._flowLayoutPanelOKCancel.Margin = new System.Windows.Forms.Padding(3, 2, 0, 3);
			this._flowLayoutPanelOKCancel.Name = "_flowLayoutPanelOKCancel";
			this._flowLayoutPanelOKCancel.Size = new System.Drawing.Size(561, 27);
			this._flowLayoutPanelOKCancel.TabIndex = 22;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// FirmEmailSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanelFirmEmailSetup);
			this.Name = "FirmEmailSetupScreen";
			this.Size = new System.Drawing.Size(640, 320);
			((System.ComponentModel.ISupportInitialize)(this._subjectUltraTextEditor)).EndInit();
			this._tableLayoutPanelFirmEmailSetup.ResumeLayout(false);
			this._tableLayoutPanelFirmEmailSetup.PerformLayout();
			this._flowLayoutPanelOKCancel.ResumeLayout(false);
			this._flowLayoutPanelOKCancel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
