/*
 * Modal dialog holding the number of days the schedule portlet shows, limited to 1 through 365 by
 * the up-down control. OK and Cancel close it through their DialogResult values.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Options of the schedule portlet: how many days from today it shows.
    /// </summary>
    public class SchedulePortletOptionsForm : JalsaLiaForm
    {
        private Label _daysLabel;
        private NumericUpDown _daysUpDown;
        private Button _okButton;
        private Button _cancelButton;

        public SchedulePortletOptionsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Number of days shown, from 1 to 365.
        /// </summary>
        public int DaysToDisplay
        {
            get { return (int)_daysUpDown.Value; }
            // NumericUpDown.Value throws when given a number outside Minimum..Maximum, so the
            // value is clamped first. For example, 0 becomes 1 and 400 becomes 365.
            set { _daysUpDown.Value = System.Math.Max(_daysUpDown.Minimum, System.Math.Min(_daysUpDown.Maximum, value)); }
        }

        /// <summary>
        /// The base form translates its own parts first, and then this form sets its title, label
        /// and button captions.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = PortletStrings.SchedulePortletOptionsForm_Options;
            _daysLabel.Text = PortletStrings.SchedulePortletOptionsForm_Number_of_days_to_display;
            _okButton.Text = PortletStrings.SchedulePortletOptionsForm_OK;
            _cancelButton.Text = PortletStrings.SchedulePortletOptionsForm_Cancel;
        }

        private void InitializeComponent()
        {
            this._daysLabel = new Label();
            this._daysUpDown = new NumericUpDown();
            this._okButton = new Button();
            this._cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this._daysUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _daysLabel
            // 
            this._daysLabel.AutoSize = true;
            this._daysLabel.Location = new System.Drawing.Point(12, 15);
            this._daysLabel.Name = "_daysLabel";
            this._daysLabel.TabIndex = 0;
            // 
            // _daysUpDown
            // 
            this._daysUpDown.Location = new System.Drawing.Point(200, 12);
            this._daysUpDown.Maximum = 365;
            this._daysUpDown.Minimum = 1;
            this._daysUpDown.Name = "_daysUpDown";
            this._daysUpDown.Size = new System.Drawing.Size(60, 20);
            this._daysUpDown.TabIndex = 1;
            this._daysUpDown.Value = 1;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(104, 48);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(185, 48);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // SchedulePortletOptionsForm
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 83);
            this.Controls.Add(this._daysLabel);
            this.Controls.Add(this._daysUpDown);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SchedulePortletOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this._daysUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
