/*
 * Implements the import dialog as a fixed-size form with a caption label, a path text box with a
 * browse button, and OK and Cancel buttons. Button clicks and form load are turned into the
 * interface's events, which the presenter handles; the form does no import work itself. The path
 * lives in the text box, and ShowOpenFileDialog writes the chosen file back into it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Practice.Resources;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
    public class ImportTimeEntryDataView : Common.Controls.JalsaLiaForm, IImportTimeEntryDataView
    {
        #region Fields (8) 

        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Common.Controls.CaptionLabel _locationLabel;
        private UltraTextEditor _locationUltraTextEditor;
        private Button _browseButton;
        private Button _okButton;
        private Button _cancelButton;
        private OpenFileDialog _openFileDialog;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null unless set otherwise, and
        /// Dispose checks for that.
        /// </summary>
        private Container components = null; 

        #endregion Fields 

        #region Events (4) 

        public event EventHandler<EventArgs> BrowseButtonClicked;
        public event EventHandler<EventArgs> OkButtonClicked;
        public event EventHandler<EventArgs> CancelButtonClicked;
        public event EventHandler<EventArgs> LoadView;

        #endregion Events 

        #region Constructors (1) 

        public ImportTimeEntryDataView()
        {
            InitializeComponent();
        } 

        #endregion Constructors 

        #region Methods (10) 

      
        // Public Methods (6) 

        public override void PerformTranslation()
        {
            // Sets every visible text from resources after the base translation has run.
            base.PerformTranslation();
            _locationLabel.Text = Strings.ImportTimeEntryDataView_EnterDataLocation;
            _browseButton.Text = Strings.Ellipsis;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            _openFileDialog.Title = Strings.ImportTimeEntryDataView_SelectDataLocation;
            // The filter has the form label|*.xml, so the picker lists only XML files under the
            // translated label.
            _openFileDialog.Filter = StringFormatter.Format(@"{0}|*.xml", Strings.ImportTimeEntryDataView_XMLFilesFilter);
            Text = Strings.ImportTimeEntryDataView_ImportRemoteEntryData;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Protected Methods (5) 

        protected virtual void OnOkButtonClicked()
        {
            // The null check skips raising when no presenter has subscribed; the other raisers
            // below follow the same pattern.
            if (OkButtonClicked != null)
            {
                OkButtonClicked(this, EventArgs.Empty);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._locationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._locationUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._browseButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._locationUltraTextEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _locationLabel
            // 
            this._locationLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._locationLabel, 2);
            this._locationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._locationLabel.Location = new System.Drawing.Point(15, 8);
            this._locationLabel.Name = "_locationLabel";
            this._locationLabel.Size = new System.Drawing.Size(444, 37);
            this._locationLabel.TabIndex = 0;
            // 
            // _locationUltraTextEditor
            // 
            this._locationUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._locationUltraTextEditor.Location = new System.Drawing.Point(15, 48);
            this._locationUltraTextEditor.Name = "_locationUltraTextEditor";
            this._locationUltraTextEditor.Size = new System.Drawing.Size(420, 21);
            this._locationUltraTextEditor.TabIndex = 1;
            // 
            // _browseButton
            // 
            this._browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._browseButton.Location = new System.Drawing.Point(438, 48);
            this._browseButton.Margin = new System.Windows.Forms.Padding(0);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new System.Drawing.Size(24, 22);
            this._browseButton.TabIndex = 2;
            this._browseButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(306, 12);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 3;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(387, 12);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 4;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.Controls.Add(this._locationLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._locationUltraTextEditor, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._browseButton, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(474, 73);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 73);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(474, 47);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // ImportTimeEntryDataView
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(474, 120);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportTimeEntryDataView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._locationUltraTextEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Each click handler only forwards to a protected virtual raiser, so a subclass can change
        /// what a click raises.
        /// </summary>
        private void _browseButton_Click(object sender, EventArgs e)
        {
            OnBrowseButtonClick();
        }

        /// <summary>
        /// OK is the form's AcceptButton, so pressing Enter also clicks it and ends up here.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            OnOkButtonClicked();
        }

        /// <summary>
        /// Cancel is the form's CancelButton and carries DialogResult.Cancel, so Esc clicks it and
        /// still raises CancelButtonClicked.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            OnCancelButtonClick();
        }

        /// <summary>
        /// LoadView is raised after the base load, before the form is first displayed, so the
        /// presenter can set the prompt and title in time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnLoadView();
        }

        protected virtual void OnBrowseButtonClick()
        {
            if (BrowseButtonClicked != null)
            {
                BrowseButtonClicked(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCancelButtonClick()
        {
            if (CancelButtonClicked != null)
            {
                CancelButtonClicked(this, EventArgs.Empty);
            }
        }

        protected virtual void OnLoadView()
        {
            if (LoadView != null)
            {
                LoadView(this, EventArgs.Empty);
            }
        }
        #endregion Methods 

        #region IImportTimeEntryDataView Members

        public string Path
        {
            get
            {
                return _locationUltraTextEditor.Text;
            }
            set
            {
                // Null becomes empty so the text box never receives null; Path then reads back as
                // an empty string.
                value = value ?? string.Empty;

                _locationUltraTextEditor.Text = value;
            }
        }

        public string DialogText
        {
            get
            {
                return _locationLabel.Text;
            }
            set
            {
                _locationLabel.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        public void ShowOpenFileDialog()
        {
            // The current path text seeds the picker's starting directory.
            _openFileDialog.InitialDirectory = Path;
            // Cancelling the picker leaves the path unchanged.
            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Path = _openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Explicit implementation, so a Close call through the interface goes straight to the
        /// form's Close.
        /// </summary>
        void IImportTimeEntryDataView.Close()
        {
            base.Close();
        }

        #endregion
    }
}
