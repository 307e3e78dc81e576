/*
 * A WinForms user control that edits a ScheduledBackupTaskModel through a BindingSource. Designer
 * bindings connect the enable check box, frequency combo, run time, backup path and credentials to
 * the model's properties, and every input except the check box has its Enabled property bound to
 * the model's Enabled flag. Init fills the frequency list with culture-specific day names.
 * PerformTranslation sets the captions and, when ShowFixDialog is true, reduces the layout to the
 * login section; ShowFixDialog must therefore be set before PerformTranslation runs. Save asks the
 * model to save, refreshes the error icons, and reports success from the model's error state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.File
{
    /// <summary>
    /// User Interface to allow a firm to Backup DB at their site via scheduled task in Task Scheduler
    /// </summary>
    public class ScheduledBackupFirmView : UserControl, ITranslator
    {
        private ScheduledBackupFirmPresenter _presenter;

        #region UI

        /// <summary>
        /// Kept alongside the binding source; the DataSource setter keeps the two pointing at the
        /// same instance.
        /// </summary>
        private ScheduledBackupTaskModel _dataSource; //data source bound in designer 

        #endregion

        /// <summary>
        /// Show instructions as Fix dialog or FirmView in editor.
        /// </summary>
        private bool _showFixDialog = false;

        private IContainer components;
        private ErrorProvider _errorProvider1;
        private BindingSource _scheduledBackupTaskModelBindingSource;
        private TableLayoutPanel rootLayoutPanel;
        private UltraDateTimeEditor _scheduleUltraDateTimeEditor;
        private UltraComboEditor _intervalUltraComboEditor;
        private CaptionUltraCheckEditor _mainCheckBox;
        private CaptionLabel _passwordLabel;
        private CaptionLabel _userNameLabel;
        private CaptionLabel _instructionsLabel;
        private CaptionLabel _loginInstructionsLabel;
        private TextBox _backupPathTextBox;
        private Button _browseDirectoryButton;
        private TextBox _userNameTextBox;
        private MaskedTextBox _passwordTextBox;


        public ScheduledBackupFirmView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it fills controls that are created
            // there.
            Init();
        }
        private void Init()
        {
            //Instructions
                _instructionsLabel.Text =
                    GlossaryTerms.Instance.Translate(_instructionsLabel.Text, null);
            

            // Displays and parses the run time using the application's current culture rather than
            // the thread's default.
            _scheduleUltraDateTimeEditor.FormatProvider = Formatter.CurrentCulture;

            //Frequencies
            if (_intervalUltraComboEditor != null)
            {
                // Supplies the localized weekday names, for example "Monday" or "lundi", that go
                // into the per-weekday captions.
                var format = Formatter.CurrentCulture.DateTimeFormat;

                // Each item's value is a ScheduledTaskTriggerType, so the Frequency binding reads
                // and writes the enum directly, while the display text comes from resources; the
                // list is Daily followed by Monday through Sunday.
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Daily, FileStrings.ScheduledBackupFirmView_every_day);
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Monday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Monday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Tuesday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Tuesday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Wednesday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Wednesday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Thursday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Thursday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Friday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Friday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Saturday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Saturday)));
                _intervalUltraComboEditor.Items.Add(ScheduledTaskTriggerType.Sunday, StringFormatter.Format(FileStrings.ScheduledBackupFirmView_every_dayOfWeek, format.GetDayName(DayOfWeek.Sunday)));
            }
        }

        public ScheduledBackupTaskModel DataSource
        {
            get { return _dataSource; }
            // The binding source is reset only when a different instance is assigned, so assigning
            // the same model again does not rebind. Assigning null unbinds every control.
            set { if (!ReferenceEquals(_dataSource, value))
            {
                _dataSource = value;
                _scheduledBackupTaskModelBindingSource.DataSource = value;
            } }
        }

        public ScheduledBackupFirmPresenter Presenter
        {
            get
            {
                return _presenter;
            }
            set
            {
                _presenter = value;
            }
        }


        /// <summary>
        /// Show instructions as Fix dialog or FirmView in editor.
        /// </summary>
        public bool ShowFixDialog { get { return _showFixDialog; } set { _showFixDialog = value; } }
        /// <summary>
        /// Zeroes the heights of the first three rows, which hold the check box and schedule row,
        /// the instructions row and the path row. It also hides those controls and takes them out
        /// of the tab order, leaving only the login section. It does not check ShowFixDialog before
        /// changing the row heights; its only caller invokes it when the flag is true.
        /// </summary>
        private void AdjustToFixDialog()
        {
            //hide main check box
            rootLayoutPanel.RowStyles[0].Height = 0;
            rootLayoutPanel.RowStyles[1].Height = 0;
            rootLayoutPanel.RowStyles[2].Height = 0;
            _mainCheckBox.Visible = !ShowFixDialog;
            _mainCheckBox.TabStop = !ShowFixDialog;

            _instructionsLabel.Visible = !ShowFixDialog;
            _instructionsLabel.TabStop = !ShowFixDialog;

            _browseDirectoryButton.Visible = !ShowFixDialog;
            _browseDirectoryButton.TabStop = !ShowFixDialog;

            _intervalUltraComboEditor.Visible = !ShowFixDialog;
            _intervalUltraComboEditor.TabStop = !ShowFixDialog;

            _scheduleUltraDateTimeEditor.Visible = !ShowFixDialog;
            _scheduleUltraDateTimeEditor.TabStop = !ShowFixDialog;

            _backupPathTextBox.Visible = !ShowFixDialog;
            _backupPathTextBox.TabStop = !ShowFixDialog;
            // The user name box stays visible but read-only in fix mode, while the password box
            // stays editable.
            _userNameTextBox.Enabled = !ShowFixDialog;
            _userNameTextBox.TabStop = !ShowFixDialog;
            // The Enabled binding is removed because it would otherwise overwrite the disabled
            // state above whenever the model's Enabled value is pushed. The loop stops at the
            // first match, since InitializeComponent adds only one Enabled binding to this box.
            if (ShowFixDialog)
            {
                //remove binding
                for (int i = 0; i < _userNameTextBox.DataBindings.Count; i++)
                {
                    if (_userNameTextBox.DataBindings[i].PropertyName.Equals("Enabled", StringComparison.Ordinal))
                    {
                        _userNameTextBox.DataBindings.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Save changes to task and return True If save is successful 
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            //clear errors
            _errorProvider1.Clear();

            //save task
            DataSource.SaveTask();

            // Re-reads the error information from the bound model so that validation errors raised
            // by SaveTask show next to their controls. The return value then depends only on
            // HasErrors, not on whether an exception occurred.
            _errorProvider1.UpdateBinding();

            //return True if saving was successful else false
            return !DataSource.HasErrors();
        }

        #region Control Event Handlers

        private void BrowseDirectoryButtonClick(object sender, EventArgs e)
        {
            // The using block disposes the dialog. If the user cancels, BackupPath keeps its
            // previous value.
            using (var folderBrowserDialog = new VistaFolderBrowserDialog())
            {
                // Set the help text description for the FolderBrowserDialog.
                folderBrowserDialog.Description =
                    StringFormatter.Format(Strings.ScheduledBackupFirmView_BackupDSDB, 
                    ServiceManager.CurrentSecurityService.GetDataSourceServerName(ServiceManager.CurrentAuthorization.DataSourceId));
                //message is relative to server not local branch, some may be set to a remote server so help user understand
                folderBrowserDialog.UseDescriptionForTitle = true;
                
                // Show the FolderBrowserDialog.
                if (DialogResult.OK == folderBrowserDialog.ShowDialog(this))
                {
                    // The selected path is written to the model rather than to the text box.
                    _dataSource.BackupPath = folderBrowserDialog.SelectedPath;
                }
            }
        }

        #endregion

        #region ITranslator Members

        /// <summary>
        /// The fix-dialog layout is applied here instead of in the constructor, so ShowFixDialog
        /// has to be set before translation runs. Both branches insert the product name for the
        /// current UI culture into the login caption.
        /// </summary>
        public void PerformTranslation()
        {
            if (_showFixDialog)
            {
                AdjustToFixDialog();
                _loginInstructionsLabel.Text = StringFormatter.Format(Strings.ScheduledBackupFirmView_FixDialogLabel, BrandManager.GetProductName(Formatter.CurrentUICulture));
            }
            else
            {
                _loginInstructionsLabel.Text =
                    StringFormatter.Format(Strings.ScheduledBackupFirmView_UserNamePasswordLabel,
                        BrandManager.GetProductName(Formatter.CurrentUICulture));
            }

             _browseDirectoryButton.Text = Strings.Ellipsis;

            _mainCheckBox.Text = Strings.ScheduledBackupFirmView_ScheduleBackups;

            _userNameLabel.Text = Strings.UserName;

            _passwordLabel.Text = Strings.Password;

            // Replaces the glossary-translated text that Init assigned, putting the firm term's
            // singular form into the destination-path instructions.
            _instructionsLabel.Text = StringFormatter.Format(Strings.ScheduledBackupFirmView_EnterDestinationPath,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.FIRM, null).Singular);

        }
        #endregion

        #region GetPreferredSize

        /// <summary>
        /// The two wrapping labels are hidden first, so the width is measured only from the
        /// fixed-size controls. The panel is then measured again with that width and a height of 0,
        /// which makes the labels wrap inside the width instead of widening it. For example, if the
        /// other controls need 272 pixels, the instruction text wraps within 272 pixels and only
        /// the height grows.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            _loginInstructionsLabel.Visible = false;
            _instructionsLabel.Visible = false;

            var size = rootLayoutPanel.PreferredSize;

            _loginInstructionsLabel.Visible = true;
            // Restores the instructions label only outside fix mode, matching what
            // AdjustToFixDialog hid.
            _instructionsLabel.Visible = !ShowFixDialog;

            size = rootLayoutPanel.GetPreferredSize(new System.Drawing.Size(size.Width, 0));
            return new System.Drawing.Size(size.Width, size.Height);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The components container owns the error provider and the binding source; the child
        /// controls are disposed through the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a grid of 7 columns and 8 rows. Row 0 holds the check box, frequency and time;
        /// row 1 holds the instructions; row 2 holds the path and browse button; row 3 holds the
        /// login caption; rows 5 and 6 hold the user name and password. The binding source starts
        /// with the model type, so the bindings can resolve property names before an instance is
        /// assigned.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _errorProvider1 = new ErrorProvider(components);
            _scheduledBackupTaskModelBindingSource = new BindingSource(components);
            _passwordTextBox = new MaskedTextBox();
            _userNameTextBox = new TextBox();
            _browseDirectoryButton = new Button();
            _backupPathTextBox = new TextBox();
            _loginInstructionsLabel = new CaptionLabel();
            _instructionsLabel = new CaptionLabel();
            _userNameLabel = new CaptionLabel();
            _passwordLabel = new CaptionLabel();
            _mainCheckBox = new CaptionUltraCheckEditor();
            _intervalUltraComboEditor = new UltraComboEditor();
            _scheduleUltraDateTimeEditor = new UltraDateTimeEditor();
            rootLayoutPanel = new TableLayoutPanel();
            ((ISupportInitialize)_errorProvider1).BeginInit();
            ((ISupportInitialize)_scheduledBackupTaskModelBindingSource).BeginInit();
            ((ISupportInitialize)_mainCheckBox).BeginInit();
            ((ISupportInitialize)_intervalUltraComboEditor).BeginInit();
            ((ISupportInitialize)_scheduleUltraDateTimeEditor).BeginInit();
            rootLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _errorProvider1
            // 
            _errorProvider1.ContainerControl = this;
            _errorProvider1.DataSource = _scheduledBackupTaskModelBindingSource;
            // 
            // _scheduledBackupTaskModelBindingSource
            // 
            _scheduledBackupTaskModelBindingSource.DataSource = typeof(ScheduledBackupTaskModel);
            // 
            // _passwordTextBox
            // 
            _passwordTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rootLayoutPanel.SetColumnSpan(_passwordTextBox, 3);
            _passwordTextBox.DataBindings.Add(new Binding("Text", _scheduledBackupTaskModelBindingSource, "Password", true));
            _passwordTextBox.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _passwordTextBox.Location = new Point(6, 119);
            _passwordTextBox.Name = "_passwordTextBox";
            _passwordTextBox.PasswordChar = '*';
            _passwordTextBox.Size = new Size(167, 20);
            _passwordTextBox.TabIndex = 10;
            // 
            // _userNameTextBox
            // 
            _userNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rootLayoutPanel.SetColumnSpan(_userNameTextBox, 3);
            _userNameTextBox.DataBindings.Add(new Binding("Text", _scheduledBackupTaskModelBindingSource, "UserName", true));
            _userNameTextBox.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _userNameTextBox.Location = new Point(6, 91);
            _userNameTextBox.Name = "_userNameTextBox";
            _userNameTextBox.Size = new Size(167, 20);
            _userNameTextBox.TabIndex = 8;
            // 
            // _browseDirectoryButton
            // 
            _browseDirectoryButton.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _browseDirectoryButton.Location = new Point(236, 45);
            _browseDirectoryButton.Name = "_browseDirectoryButton";
            _browseDirectoryButton.Size = new Size(22, 22);
            _browseDirectoryButton.TabIndex = 5;
            _browseDirectoryButton.UseVisualStyleBackColor = true;
            _browseDirectoryButton.Click += BrowseDirectoryButtonClick;
            // 
            // _backupPathTextBox
            // 
            _backupPathTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rootLayoutPanel.SetColumnSpan(_backupPathTextBox, 5);
            _backupPathTextBox.DataBindings.Add(new Binding("Text", _scheduledBackupTaskModelBindingSource, "BackupPath", true));
            _backupPathTextBox.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _backupPathTextBox.Location = new Point(3, 45);
            _backupPathTextBox.Name = "_backupPathTextBox";
            _backupPathTextBox.Size = new Size(227, 20);
            _backupPathTextBox.TabIndex = 4;
            // 
            // _loginInstructionsLabel
            // 
            _loginInstructionsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _loginInstructionsLabel.AutoSize = true;
            rootLayoutPanel.SetColumnSpan(_loginInstructionsLabel, 6);
            _loginInstructionsLabel.Location = new Point(3, 70);
            _loginInstructionsLabel.Name = "_loginInstructionsLabel";
            _loginInstructionsLabel.Size = new Size(255, 13);
            _loginInstructionsLabel.TabIndex = 6;
            _loginInstructionsLabel.Text = "";
            _loginInstructionsLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // _instructionsLabel
            // 
            _instructionsLabel.AddColon = false;
            _instructionsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _instructionsLabel.AutoSize = true;
            rootLayoutPanel.SetColumnSpan(_instructionsLabel, 6);
            _instructionsLabel.Location = new Point(3, 29);
            _instructionsLabel.Name = "_instructionsLabel";
            _instructionsLabel.Size = new Size(255, 13);
            _instructionsLabel.TabIndex = 3;
            _instructionsLabel.Text = "";
            // 
            // _userNameLabel
            // 
            _userNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _userNameLabel.AutoSize = true;
            _userNameLabel.Location = new Point(0, 88);
            _userNameLabel.Margin = new Padding(0, 0, 3, 0);
            _userNameLabel.Name = "_userNameLabel";
            _userNameLabel.Size = new Size(1, 28);
            _userNameLabel.TabIndex = 7;
            _userNameLabel.Text = "";
            // 
            // _passwordLabel
            // 
            _passwordLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _passwordLabel.AutoSize = true;
            _passwordLabel.BackColor = SystemColors.Control;
            _passwordLabel.Location = new Point(0, 116);
            _passwordLabel.Margin = new Padding(0, 0, 3, 0);
            _passwordLabel.Name = "_passwordLabel";
            _passwordLabel.Size = new Size(1, 28);
            _passwordLabel.TabIndex = 9;
            _passwordLabel.Text = "";
            // 
            // _mainCheckBox
            // 
            _mainCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _mainCheckBox.AutoSize = true;
            rootLayoutPanel.SetColumnSpan(_mainCheckBox, 3);
            _mainCheckBox.DataBindings.Add(new Binding("Checked", _scheduledBackupTaskModelBindingSource, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _mainCheckBox.Location = new Point(3, 3);
            _mainCheckBox.Name = "_mainCheckBox";
            _mainCheckBox.Size = new Size(22, 23);
            _mainCheckBox.TabIndex = 0;
            _mainCheckBox.Text = "";
            // 
            // _intervalUltraComboEditor
            // 
            _intervalUltraComboEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _intervalUltraComboEditor.DataBindings.Add(new Binding("Value", _scheduledBackupTaskModelBindingSource, "Frequency", true));
            _intervalUltraComboEditor.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _intervalUltraComboEditor.DropDownStyle = DropDownStyle.DropDownList;
            _intervalUltraComboEditor.Location = new Point(31, 3);
            _intervalUltraComboEditor.MinimumSize = new Size(87, 21);
            _intervalUltraComboEditor.Name = "_intervalUltraComboEditor";
            _intervalUltraComboEditor.Nullable = false;
            _intervalUltraComboEditor.Size = new Size(142, 21);
            _intervalUltraComboEditor.TabIndex = 1;
            // 
            // _scheduleUltraDateTimeEditor
            // 
            _scheduleUltraDateTimeEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rootLayoutPanel.SetColumnSpan(_scheduleUltraDateTimeEditor, 2);
            _scheduleUltraDateTimeEditor.DataBindings.Add(new Binding("Value", _scheduledBackupTaskModelBindingSource, "RunDate", true));
            _scheduleUltraDateTimeEditor.DataBindings.Add(new Binding("Enabled", _scheduledBackupTaskModelBindingSource, "Enabled", true));
            _scheduleUltraDateTimeEditor.DateTime = new DateTime(1753, 1, 1, 0, 0, 0, 0);
            _scheduleUltraDateTimeEditor.DropDownButtonDisplayStyle = ButtonDisplayStyle.Never;
            _scheduleUltraDateTimeEditor.Location = new Point(179, 3);
            _scheduleUltraDateTimeEditor.MaskInput = "{time}";
            _scheduleUltraDateTimeEditor.MinimumSize = new Size(57, 21);
            _scheduleUltraDateTimeEditor.Name = "_scheduleUltraDateTimeEditor";
            _scheduleUltraDateTimeEditor.Nullable = false;
            _scheduleUltraDateTimeEditor.Size = new Size(79, 21);
            _scheduleUltraDateTimeEditor.SpinButtonDisplayStyle = ButtonDisplayStyle.Always;
            _scheduleUltraDateTimeEditor.TabIndex = 2;
            _scheduleUltraDateTimeEditor.Value = new DateTime(1753, 1, 1, 0, 0, 0, 0);
            // 
            // rootLayoutPanel
            // 
            rootLayoutPanel.ColumnCount = 7;
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 72.22222F));
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 27.77778F));
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 28F));
            rootLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            rootLayoutPanel.Controls.Add(_scheduleUltraDateTimeEditor, 4, 0);
            rootLayoutPanel.Controls.Add(_intervalUltraComboEditor, 3, 0);
            rootLayoutPanel.Controls.Add(_mainCheckBox, 0, 0);
            rootLayoutPanel.Controls.Add(_passwordLabel, 0, 6);
            rootLayoutPanel.Controls.Add(_userNameLabel, 0, 5);
            rootLayoutPanel.Controls.Add(_instructionsLabel, 0, 1);
            rootLayoutPanel.Controls.Add(_loginInstructionsLabel, 0, 3);
            rootLayoutPanel.Controls.Add(_backupPathTextBox, 0, 2);
            rootLayoutPanel.Controls.Add(_browseDirectoryButton, 5, 2);
            rootLayoutPanel.Controls.Add(_userNameTextBox, 1, 5);
            rootLayoutPanel.Controls.Add(_passwordTextBox, 1, 6);
            rootLayoutPanel.Dock = DockStyle.Fill;
            rootLayoutPanel.Location = new Point(0, 0);
            rootLayoutPanel.Margin = new Padding(0);
            rootLayoutPanel.Name = "rootLayoutPanel";
            rootLayoutPanel.RowCount = 8;
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            rootLayoutPanel.RowStyles.Add(new RowStyle());
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            rootLayoutPanel.RowStyles.Add(new RowStyle());
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            rootLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootLayoutPanel.Size = new Size(272, 155);
            rootLayoutPanel.TabIndex = 0;
            // 
            // ScheduledBackupFirmView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootLayoutPanel);
            Name = "ScheduledBackupFirmView";
            Size = new Size(272, 155);
            ((ISupportInitialize)_errorProvider1).EndInit();
            ((ISupportInitialize)_scheduledBackupTaskModelBindingSource).EndInit();
            ((ISupportInitialize)_mainCheckBox).EndInit();
            ((ISupportInitialize)_intervalUltraComboEditor).EndInit();
            ((ISupportInitialize)_scheduleUltraDateTimeEditor).EndInit();
            rootLayoutPanel.ResumeLayout(false);
            rootLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
