/*
 * Lists the path groups given through Paths and opens the datasharing debug dialog for the one the
 * user selects. OnLoad binds Paths to the list box, so Paths must be set before the form loads.
 * The click handler puts Paths and the selection on the shared DatasharingApplication.Instance,
 * shows the dialog, and then clears CurrentPathGroup.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common.Datasharing;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Summary description for DatasharingDebug.
    /// </summary>
    [RememberSizeAndLocation]
    public class DatasharingDebugForm : JalsaLiaForm
    {
        #region Controls

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ListBox _pathGroupListBox;
        private CaptionLabel _instructionsLabel;
        private Button _showDebugDialogButton;
        private Button _closeButton;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;

        #endregion

        public DatasharingDebugForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding happens only here, so assigning Paths after load does not refresh the list.
            _pathGroupListBox.DataSource = this.Paths;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _instructionsLabel.Text = ControlStrings.DatasharingDebugForm_ChoosePath;
            _showDebugDialogButton.Text = ControlStrings.DatasharingDebugForm_ShowDebugDialog;
            _closeButton.Text = ControlStrings.DatasharingDebugForm_Close;

            this.Text = ControlStrings.DatasharingDebugForm_Title;
        }

        /// <summary>
        /// Gets or sets the list of path groups to display.
        /// </summary>
        public object Paths
        {
            // Typed as object so that any list box data source can be bound; the click handler
            // casts it to IList<IPathGroup>.
            get; set;
        }

        private void _showDebugDialogButton_Click( object sender, EventArgs e )
        {
            // Reaching the click with no Paths set is treated as a caller error rather than
            // ignored.
            if ( this.Paths == null )
            {
                throw new InvalidOperationException( "Paths must be specified." );
            }

            // With no selection, or an item that is not an IPathGroup, the click does nothing.
            IPathGroup selectedPathGroup = _pathGroupListBox.SelectedItem as IPathGroup;
            if ( selectedPathGroup != null )
            {
                try
                {
                    // If Paths is not an IList<IPathGroup>, the cast yields null and PathGroups is
                    // set to null; PathGroups is not reset after the dialog.
                    DatasharingApplication.Instance.PathGroups = this.Paths as System.Collections.Generic.IList<IPathGroup>;
                    DatasharingApplication.Instance.CurrentPathGroup = selectedPathGroup;
                    DatasharingService.ShowDebugDialog( selectedPathGroup );
                }
                finally
                {
                    // Runs even if the dialog throws, so the singleton never keeps this selection
                    // as current afterwards.
                    DatasharingApplication.Instance.CurrentPathGroup = null;
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._pathGroupListBox = new System.Windows.Forms.ListBox();
            this._instructionsLabel = new CaptionLabel();
            this._showDebugDialogButton = new System.Windows.Forms.Button();
            this._closeButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pathGroupListBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._pathGroupListBox, 2);
            this._pathGroupListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pathGroupListBox.FormattingEnabled = true;
            this._pathGroupListBox.Location = new System.Drawing.Point(11, 24);
            this._pathGroupListBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._pathGroupListBox.Name = "_pathGroupListBox";
            this._pathGroupListBox.Size = new System.Drawing.Size(434, 231);
            this._pathGroupListBox.TabIndex = 1;
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._instructionsLabel, 2);
            this._instructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._instructionsLabel.Location = new System.Drawing.Point(9, 8);
			this._instructionsLabel.Margin = new System.Windows.Forms.Padding(1, 0, 3, 0);
			this._instructionsLabel.Name = "_instructionsLabel";
			this._instructionsLabel.Size = new System.Drawing.Size(436, 13);
			this._instructionsLabel.TabIndex = 0;
            this._instructionsLabel.AddColon = true;
            // 
            // _showDebugDialogButton
            // 
            this._showDebugDialogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._showDebugDialogButton.AutoSize = true;
            this._showDebugDialogButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._showDebugDialogButton.Location = new System.Drawing.Point(2, 3);
            this._showDebugDialogButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
            this._showDebugDialogButton.MinimumSize = new System.Drawing.Size(124, 23);
            this._showDebugDialogButton.Name = "_showDebugDialogButton";
            this._showDebugDialogButton.Size = new System.Drawing.Size(124, 23);
            this._showDebugDialogButton.TabIndex = 2;
            this._showDebugDialogButton.UseVisualStyleBackColor = true;
            this._showDebugDialogButton.Click += new System.EventHandler(this._showDebugDialogButton_Click);
            // 
            // _closeButton
            // 
            this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._closeButton.AutoSize = true;
            this._closeButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Location = new System.Drawing.Point(140, 3);
            this._closeButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._closeButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(75, 23);
            this._closeButton.TabIndex = 3;
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._instructionsLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._pathGroupListBox, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(456, 292);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._closeButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(231, 258);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(217, 28);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this._showDebugDialogButton);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(8, 258);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(217, 28);
            this.flowLayoutPanel2.TabIndex = 6;
            // 
            // DatasharingDebugForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.ClientSize = new System.Drawing.Size(456, 292);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(472, 330);
            this.Name = "DatasharingDebugForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
