/*
 * A modal dialog with a caption, a DashboardLayoutSearchTextBox listing the saved layouts of one
 * layout type, and OK and Cancel buttons. DashboardLayoutType and AllowUnmatchedText pass straight
 * through to the search box, and LayoutDescription reads its trimmed text after the dialog closes.
 * OK closes the dialog only when that text is non-empty, while Cancel closes it through its own
 * DialogResult. When no owner is set, the form centres itself on Dashboard as it loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.View
{
    /// <summary>
    /// Asks for a saved dashboard layout of one layout type: the layout to select or delete, or,
    /// with <see cref="AllowUnmatchedText"/>, the description to save the current layout under.
    /// </summary>
    [TelveTro.Practice.Controls.NoZenlelixHelp("Handled by contained classes")]
    public class DashboardLayoutForm : JalsaLiaForm
    {
        private IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private CaptionLabel _layoutLabel;
        private DashboardLayoutSearchTextBox _layoutSearchTextBox;
        private FlowLayoutPanel _buttonsFlowLayoutPanel;
        private Button _okButton;
        private Button _cancelButton;

        public DashboardLayoutForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dashboard the dialog is shown for; when it is shown without an owner it is centred on it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PracticeTabbedDashboardScreenBase Dashboard { get; set; }

        /// <summary>
        /// Key of the dashboard layout type whose layouts are listed.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DashboardLayoutType
        {
            // The box holds the key as an object, so anything other than a boxed int, null
            // included, reads as 0.
            get { return _layoutSearchTextBox.FilterDashboardLayoutTypeKey as int? ?? 0; }
            set { _layoutSearchTextBox.FilterDashboardLayoutTypeKey = value; }
        }

        /// <summary>
        /// Whether a description that matches no saved layout may be entered (a new layout name).
        /// </summary>
        [DefaultValue(false)]
        public bool AllowUnmatchedText
        {
            get { return _layoutSearchTextBox.AllowUnmatchedText; }
            set { _layoutSearchTextBox.AllowUnmatchedText = value; }
        }

        /// <summary>
        /// The chosen or entered layout description.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LayoutDescription
        {
            // Trimmed, so a description of spaces only counts as empty and keeps the dialog open.
            get { return _layoutSearchTextBox.Text.Trim(); }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // The label and button captions are set only here, not in InitializeComponent.
            _layoutLabel.Text = ViewStrings.DashboardLayoutForm_Layout;
            _okButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_Cancel_Button;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Shown without an owner, the dialog is centred on the dashboard it is about.
            if (Owner == null && Dashboard != null && Dashboard.IsHandleCreated)
            {
                // Location is honoured only with a manual start position; otherwise the designer's
                // CenterParent would apply.
                StartPosition = FormStartPosition.Manual;
                var bounds = Dashboard.RectangleToScreen(Dashboard.ClientRectangle);
                // Example: a dashboard client area at screen x 100 and 800 wide, with a form 380
                // wide, gives x = 100 + (800 - 380) / 2 = 310. y is found the same way.
                Location = new System.Drawing.Point(bounds.Left + (bounds.Width - Width) / 2, bounds.Top + (bounds.Height - Height) / 2);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// A layout description is required; without one the dialog stays open.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // None keeps a modal dialog open. Pressing Enter runs this check too, because OK is
            // the AcceptButton.
            DialogResult = LayoutDescription.Length == 0 ? DialogResult.None : DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel is added to the right-to-left panel first, so it sits at the right with OK to its
        /// left.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _tableLayoutPanel = new TableLayoutPanel();
            _layoutLabel = new CaptionLabel();
            _layoutSearchTextBox = new DashboardLayoutSearchTextBox();
            _buttonsFlowLayoutPanel = new FlowLayoutPanel();
            _okButton = new Button();
            _cancelButton = new Button();
            ((ISupportInitialize)_layoutSearchTextBox).BeginInit();
            _tableLayoutPanel.SuspendLayout();
            _buttonsFlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _layoutLabel
            // 
            _layoutLabel.AutoSize = true;
            _layoutLabel.Dock = DockStyle.Fill;
            _layoutLabel.Name = "_layoutLabel";
            _layoutLabel.TabIndex = 0;
            // 
            // _layoutSearchTextBox
            // 
            _layoutSearchTextBox.Dock = DockStyle.Fill;
            _layoutSearchTextBox.Name = "_layoutSearchTextBox";
            _layoutSearchTextBox.TabIndex = 1;
            // 
            // _okButton
            // 
            _okButton.MinimumSize = new System.Drawing.Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.TabIndex = 2;
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.TabIndex = 3;
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _buttonsFlowLayoutPanel
            // 
            _buttonsFlowLayoutPanel.AutoSize = true;
            _buttonsFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _buttonsFlowLayoutPanel.Controls.Add(_cancelButton);
            _buttonsFlowLayoutPanel.Controls.Add(_okButton);
            _buttonsFlowLayoutPanel.Dock = DockStyle.Fill;
            _buttonsFlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            _buttonsFlowLayoutPanel.Margin = new Padding(0);
            _buttonsFlowLayoutPanel.Name = "_buttonsFlowLayoutPanel";
            _buttonsFlowLayoutPanel.WrapContents = false;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.ColumnCount = 2;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_layoutLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(_layoutSearchTextBox, 1, 0);
            _tableLayoutPanel.Controls.Add(_buttonsFlowLayoutPanel, 0, 1);
            _tableLayoutPanel.SetColumnSpan(_buttonsFlowLayoutPanel, 2);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new Padding(8);
            _tableLayoutPanel.RowCount = 3;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 
            // DashboardLayoutForm
            // 
            AcceptButton = _okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            ClientSize = new System.Drawing.Size(363, 83);
            Controls.Add(_tableLayoutPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DashboardLayoutForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)_layoutSearchTextBox).EndInit();
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            _buttonsFlowLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
