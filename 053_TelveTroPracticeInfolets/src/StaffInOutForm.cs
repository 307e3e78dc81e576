/*
 * Loads one staff member's locator record through a facade, shows it in the controls, and writes
 * the edits back to it when OK is pressed. StaffKey must be set before the form is shown, because
 * OnLoad initialises the facade, loads that key, binds the status list, and copies the first
 * non-deleted result row into the controls. The OK handler writes the controls back into that same
 * row and calls Update. The return time is stored in UTC and shown in local time. If no row
 * exists, the controls keep their defaults and OK only cancels.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Sets where a staff member is: the availability status, when they return and a comment,
    /// saved to the staff locator row of <see cref="StaffKey"/>.
    /// </summary>
    public class StaffInOutForm : JalsaLiaForm
    {
        private readonly StaffInOutPortletFacade _facade = new StaffInOutPortletFacade();
        private ComboBox _statusComboBox;
        private CheckBox _returningCheckBox;
        private DateTimePicker _returningPicker;
        private TextBox _commentTextBox;
        private Button _okButton;
        private Button _cancelButton;

        public StaffInOutForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The staff member whose availability is edited.
        /// </summary>
        public int StaffKey { get; set; }

        /// <summary>
        /// Looked up again on each use, so OnLoad and the OK handler reach the same row while the
        /// table is unchanged; null when the load returned no live row.
        /// </summary>
        private DataRow LocatorRow
        {
            get { return _facade.ResultTable.Rows.Cast<DataRow>().FirstOrDefault(row => row.RowState != DataRowState.Deleted); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Inside the designer no data is loaded.
            if (DesignMode)
                return;

            _facade.Initialize();
            _facade.Load(StaffKey);

            // The description is displayed, while SelectedValue carries the status key written
            // back on OK.
            _statusComboBox.DataSource = _facade.Tables[StaffLocatorStatusEntity._TableName];
            _statusComboBox.DisplayMember = StaffLocatorStatusEntity.Description;
            _statusComboBox.ValueMember = StaffLocatorStatusEntity.StaffLocatorStatusKey;

            var row = LocatorRow;
            if (row == null)
                return;

            // A null status leaves the combo on whatever entry the binding selected first.
            if (!row.IsNull(StaffLocatorEntity.StaffLocatorStatusKey))
                _statusComboBox.SelectedValue = row[StaffLocatorEntity.StaffLocatorStatusKey];
            _returningCheckBox.Checked = !row.IsNull(StaffLocatorEntity.ReturningUtc);
            // With no stored return time the picker starts at the current time. A stored UTC value
            // is converted to local time.
            _returningPicker.Value = row.IsNull(StaffLocatorEntity.ReturningUtc) ? DateTime.Now : ((DateTime)row[StaffLocatorEntity.ReturningUtc]).ToLocalTime();
            _commentTextBox.Text = row[StaffLocatorEntity.Comments] as string ?? string.Empty;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = PortletStrings.StaffInOutForm_Update_Availability;
            _okButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_Cancel_Button;
        }

        /// <summary>
        /// Writes the entries into the locator row and saves it; a failed save is reported and
        /// keeps the dialog open.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            var row = LocatorRow;
            if (row == null)
            {
                // With no locator row there is nothing to save, so the dialog closes as cancelled.
                DialogResult = DialogResult.Cancel;
                return;
            }

            // An empty selection is stored as DBNull.Value.
            row[StaffLocatorEntity.StaffLocatorStatusKey] = _statusComboBox.SelectedValue ?? DBNull.Value;
            // Unchecked clears the return time; a checked one is converted back to UTC, the
            // reverse of OnLoad.
            row[StaffLocatorEntity.ReturningUtc] = _returningCheckBox.Checked ? _returningPicker.Value.ToUniversalTime() : DBNull.Value;
            row[StaffLocatorEntity.Comments] = _commentTextBox.Text;

            if (_facade.Update())
            {
                DialogResult = DialogResult.OK;
                return;
            }

            MessageBox.Show(this, TelveTro.Common.StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_UpdateError, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Staff).Plural), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // None overrides any result, so after the warning the dialog stays open for another
            // try.
            DialogResult = DialogResult.None;
        }

        private void InitializeComponent()
        {
            this._statusComboBox = new ComboBox();
            this._returningCheckBox = new CheckBox();
            this._returningPicker = new DateTimePicker();
            this._commentTextBox = new TextBox();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this.SuspendLayout();
            // 
            // _statusComboBox
            // 
            this._statusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._statusComboBox.Location = new System.Drawing.Point(12, 12);
            this._statusComboBox.Name = "_statusComboBox";
            this._statusComboBox.Size = new System.Drawing.Size(300, 21);
            this._statusComboBox.TabIndex = 0;
            // 
            // _returningCheckBox
            // 
            this._returningCheckBox.AutoSize = true;
            this._returningCheckBox.Location = new System.Drawing.Point(12, 43);
            this._returningCheckBox.Name = "_returningCheckBox";
            this._returningCheckBox.TabIndex = 1;
            this._returningCheckBox.UseVisualStyleBackColor = true;
            this._returningCheckBox.CheckedChanged += (sender, e) => this._returningPicker.Enabled = this._returningCheckBox.Checked;
            // 
            // _returningPicker
            // 
            this._returningPicker.CustomFormat = "g";
            this._returningPicker.Enabled = false;
            this._returningPicker.Format = DateTimePickerFormat.Custom;
            this._returningPicker.Location = new System.Drawing.Point(36, 40);
            this._returningPicker.Name = "_returningPicker";
            this._returningPicker.Size = new System.Drawing.Size(276, 20);
            this._returningPicker.TabIndex = 2;
            // 
            // _commentTextBox
            // 
            this._commentTextBox.Location = new System.Drawing.Point(12, 70);
            this._commentTextBox.Multiline = true;
            this._commentTextBox.Name = "_commentTextBox";
            this._commentTextBox.Size = new System.Drawing.Size(300, 60);
            this._commentTextBox.TabIndex = 3;
            // 
            // _okButton
            // 
            this._okButton.Location = new System.Drawing.Point(156, 140);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 4;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += this._okButton_Click;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(237, 140);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // StaffInOutForm
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 175);
            this.Controls.Add(this._statusComboBox);
            this.Controls.Add(this._returningCheckBox);
            this.Controls.Add(this._returningPicker);
            this.Controls.Add(this._commentTextBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StaffInOutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
