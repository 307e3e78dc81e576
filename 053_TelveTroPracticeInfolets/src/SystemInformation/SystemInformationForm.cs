/*
 * Dialog that shows prepared system text in a read-only, scrollable, unwrapped text box. One
 * button serves as both accept and cancel.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Infolets.SystemInformation
{
    /// <summary>
    /// Shows the collected system data read-only, so the user can read or copy it for support.
    /// </summary>
    public class SystemInformationForm : JalsaLiaForm
    {
        private Label _instructionsLabel;
        private TextBox _dataTextBox;
        private Button _closeButton;

        /// <param name="title">Caption of the dialog.</param>
        /// <param name="powerActionData">Data of the last power action, shown before the system data when present.</param>
        /// <param name="data">The system data text.</param>
        public SystemInformationForm(string title, string powerActionData, string data)
        {
            InitializeComponent();
            Text = title;
            // Power action data, when given, goes on its own line above the system data; null or
            // empty shows the data alone.
            _dataTextBox.Text = string.IsNullOrEmpty(powerActionData) ? data : powerActionData + System.Environment.NewLine + data;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _instructionsLabel.Text = PortletStrings.SystemInformationForm_Instructions;
            _closeButton.Text = PortletStrings.SystemInformationForm_Close;
        }

        /// <summary>
        /// The Fill-docked text box is added first, so it takes the space left by the top label and
        /// bottom button.
        /// </summary>
        private void InitializeComponent()
        {
            this._instructionsLabel = new Label();
            this._dataTextBox = new TextBox();
            this._closeButton = new Button();
            this.SuspendLayout();
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AutoSize = true;
            this._instructionsLabel.Dock = DockStyle.Top;
            this._instructionsLabel.Name = "_instructionsLabel";
            this._instructionsLabel.Padding = new Padding(6);
            this._instructionsLabel.TabIndex = 0;
            // 
            // _dataTextBox
            // 
            this._dataTextBox.Dock = DockStyle.Fill;
            this._dataTextBox.Multiline = true;
            this._dataTextBox.Name = "_dataTextBox";
            this._dataTextBox.ReadOnly = true;
            this._dataTextBox.ScrollBars = ScrollBars.Both;
            this._dataTextBox.TabIndex = 1;
            this._dataTextBox.WordWrap = false;
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = DialogResult.OK;
            this._closeButton.Dock = DockStyle.Bottom;
            this._closeButton.Name = "_closeButton";
            this._closeButton.TabIndex = 2;
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // SystemInformationForm
            // 
            this.AcceptButton = this._closeButton;
            this.CancelButton = this._closeButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 420);
            this.Controls.Add(this._dataTextBox);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._instructionsLabel);
            this.MinimizeBox = false;
            this.Name = "SystemInformationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
