/*
 * Dialog for setting or clearing the date override held by the shared TrainingDateOverride
 * instance. OnLoad copies the current override into the two radio buttons and the date combo, and
 * checking the set radio enables the combo. On OK the combo's date, or null when the combo is
 * disabled or empty, is compared with the stored override. Only a changed value is written back
 * and triggers a refresh of an owning MainApp. PerformTranslation sets the localized texts and
 * widens the form when the combo is narrower than 200 pixels.
 */
using TelveTro.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main
{
    internal class TrainingDateOverrideForm : JalsaLiaForm
    {
        #region Constructor

        private DateTimeComboBox _dateTimeComboBox;
        private Button _okButton;
        private TableLayoutPanel _tableLayoutPanelTrainingDate;
        private FlowLayoutPanel _flowLayoutPanelOkCancel;
        private CaptionRadioButton _turnOffTrainingDateOverrideRadioButton;
        private CaptionRadioButton _setTrainingDataOverrideRadioButton;
        private Button _cancelButton;

        internal TrainingDateOverrideForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Called when the form is loaded
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //alow the designer to render the control properly.
            if (DesignMode)
                return;

            if (TrainingDateOverride.Instance.Override == null)
            {
                _turnOffTrainingDateOverrideRadioButton.Checked = true;
                // With no override the combo starts disabled, and the CheckedChanged handler
                // re-enables it once the set radio is chosen.
                _dateTimeComboBox.Enabled = false;
            }
            else
            {
                _setTrainingDataOverrideRadioButton.Checked = true;
            }

            // This runs in both branches, so a null override leaves the combo holding null.
            _dateTimeComboBox.Value = TrainingDateOverride.Instance.Override;
        }

        #endregion
        #region Event Handlers

        private void OKButton_Click(object sender, EventArgs e)
        {
            DateTime? newOverride = null;
            // A disabled combo means the turn-off radio is chosen, so any date still shown is
            // ignored and the override becomes null; an empty combo can report either null or
            // DBNull.
            if (_dateTimeComboBox.Enabled && _dateTimeComboBox.Value != null && _dateTimeComboBox.Value != DBNull.Value)
            {
                newOverride = (DateTime)_dateTimeComboBox.Value;
            }

            // Lifted nullable comparison treats two nulls as equal, so confirming an override that
            // is already off changes nothing and causes no refresh.
            if (TrainingDateOverride.Instance.Override != newOverride)
            {
                TrainingDateOverride.Instance.Override = newOverride;

                // Owner may be null or a form of another type; only a MainApp owner has its screen
                // refreshed.
                MainApp mainApp = Owner as MainApp;

                if (mainApp != null)
                {
                    mainApp.RefreshCurrentScreen();
                }
            }
        }

        private void SetTrainingDataOverrideRadioButton_ValueChanged(object sender, EventArgs e)
        {
            _dateTimeComboBox.Enabled = _setTrainingDataOverrideRadioButton.Checked;
        }

        #endregion

        #region Translation

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _turnOffTrainingDateOverrideRadioButton.Text = MainStrings.TrainingDateOverrideForm_TurnOffTrainingDateOverrideRadioButtonText;
            _setTrainingDataOverrideRadioButton.Text = MainStrings.TrainingDateOverrideForm_SetTrainingDataOverrideRadioButtonText;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            Text = MainStrings.TrainingDateOverrideForm_FormTitleText;

            //Make sure the control is wide enough to show time and timezone, by checking the width and adjusting the form width accordingly.
            //We use 200 as our target width as that is close to what we need to handle all english languages
            if (_dateTimeComboBox.Width < 200)
            {
                // For example, a width of 191 gives an offset of 9, so the form grows by 9 pixels
                // and the fill-docked combo in the percent column takes up the extra width.
                int offset = 200 - _dateTimeComboBox.Width;
                Width += offset;
            }
        }

        #endregion

        #region Windows Forms Form Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _dateTimeComboBox = new DateTimeComboBox();
            _okButton = new Button();
            _cancelButton = new Button();
            _tableLayoutPanelTrainingDate = new TableLayoutPanel();
            _turnOffTrainingDateOverrideRadioButton = new CaptionRadioButton();
            _setTrainingDataOverrideRadioButton = new CaptionRadioButton();
            _flowLayoutPanelOkCancel = new FlowLayoutPanel();
            _tableLayoutPanelTrainingDate.SuspendLayout();
            _flowLayoutPanelOkCancel.SuspendLayout();
            SuspendLayout();
            // 
            // _dateTimeComboBox
            // 
            _dateTimeComboBox.AutoValidate = AutoValidate.EnablePreventFocusChange;
            _dateTimeComboBox.BackColor = Color.Transparent;
            _dateTimeComboBox.Dock = DockStyle.Fill;
            _dateTimeComboBox.Location = new Point(205, 39);
            _dateTimeComboBox.Margin = new Padding(3, 3, 0, 3);
            _dateTimeComboBox.Name = "_dateTimeComboBox";
            _dateTimeComboBox.Size = new Size(191, 22);
            _dateTimeComboBox.TabIndex = 2;
            // 
            // _okButton
            // 
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _okButton.DialogResult = DialogResult.OK;
            _okButton.FlatStyle = FlatStyle.System;
            _okButton.Location = new Point(241, 3);
            _okButton.MinimumSize = new Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new Size(75, 23);
            _okButton.TabIndex = 0;
            _okButton.Click += OKButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.FlatStyle = FlatStyle.System;
            _cancelButton.Location = new Point(322, 3);
            _cancelButton.MinimumSize = new Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 1;
            // 
            // _tableLayoutPanelTrainingDate
            // 
            _tableLayoutPanelTrainingDate.ColumnCount = 4;
            _tableLayoutPanelTrainingDate.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelTrainingDate.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelTrainingDate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelTrainingDate.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 9F));
            _tableLayoutPanelTrainingDate.Controls.Add(_dateTimeComboBox, 2, 2);
            _tableLayoutPanelTrainingDate.Controls.Add(_turnOffTrainingDateOverrideRadioButton, 1, 1);
            _tableLayoutPanelTrainingDate.Controls.Add(_setTrainingDataOverrideRadioButton, 1, 2);
            _tableLayoutPanelTrainingDate.Dock = DockStyle.Fill;
            _tableLayoutPanelTrainingDate.Location = new Point(0, 0);
            _tableLayoutPanelTrainingDate.Name = "_tableLayoutPanelTrainingDate";
            _tableLayoutPanelTrainingDate.RowCount = 4;
            _tableLayoutPanelTrainingDate.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelTrainingDate.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelTrainingDate.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelTrainingDate.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelTrainingDate.Size = new Size(405, 97);
            _tableLayoutPanelTrainingDate.TabIndex = 5;
            // 
            // _turnOffTrainingDateOverrideRadioButton
            // 
            _turnOffTrainingDateOverrideRadioButton.AutoSize = true;
            _turnOffTrainingDateOverrideRadioButton.Dock = DockStyle.Fill;
            _turnOffTrainingDateOverrideRadioButton.Location = new Point(8, 11);
            _turnOffTrainingDateOverrideRadioButton.Margin = new Padding(0, 3, 3, 3);
            _turnOffTrainingDateOverrideRadioButton.Name = "_turnOffTrainingDateOverrideRadioButton";
            _turnOffTrainingDateOverrideRadioButton.Size = new Size(191, 22);
            _turnOffTrainingDateOverrideRadioButton.TabIndex = 0;
            _turnOffTrainingDateOverrideRadioButton.TabStop = true;
            // 
            // _setTrainingDataOverrideRadioButton
            // 
            _setTrainingDataOverrideRadioButton.AddColon = true;
            _setTrainingDataOverrideRadioButton.AutoSize = true;
            _setTrainingDataOverrideRadioButton.Dock = DockStyle.Fill;
            _setTrainingDataOverrideRadioButton.Location = new Point(8, 39);
            _setTrainingDataOverrideRadioButton.Margin = new Padding(0, 3, 3, 3);
            _setTrainingDataOverrideRadioButton.Name = "_setTrainingDataOverrideRadioButton";
            _setTrainingDataOverrideRadioButton.Size = new Size(191, 22);
            _setTrainingDataOverrideRadioButton.TabIndex = 1;
            _setTrainingDataOverrideRadioButton.TabStop = true;
            _setTrainingDataOverrideRadioButton.CheckedChanged += SetTrainingDataOverrideRadioButton_ValueChanged;
            // 
            // _flowLayoutPanelOkCancel
            // 
            _flowLayoutPanelOkCancel.AutoSize = true;
            _flowLayoutPanelOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _flowLayoutPanelOkCancel.Controls.Add(_cancelButton);
            _flowLayoutPanelOkCancel.Controls.Add(_okButton);
            _flowLayoutPanelOkCancel.Dock = DockStyle.Bottom;
            _flowLayoutPanelOkCancel.FlowDirection = FlowDirection.RightToLeft;
            _flowLayoutPanelOkCancel.Location = new Point(0, 68);
            _flowLayoutPanelOkCancel.Name = "_flowLayoutPanelOkCancel";
            _flowLayoutPanelOkCancel.Padding = new Padding(0, 0, 5, 0);
            _flowLayoutPanelOkCancel.Size = new Size(405, 29);
            _flowLayoutPanelOkCancel.TabIndex = 6;
            // 
            // TrainingDateOverrideForm
            // 
            AcceptButton = _okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            ClientSize = new Size(405, 104);
            Controls.Add(_flowLayoutPanelOkCancel);
            Controls.Add(_tableLayoutPanelTrainingDate);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(421, 142);
            Name = "TrainingDateOverrideForm";
            Padding = new Padding(0, 0, 0, 7);
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(_tableLayoutPanelTrainingDate, 0);
            Controls.SetChildIndex(_flowLayoutPanelOkCancel, 0);
            _tableLayoutPanelTrainingDate.ResumeLayout(false);
            _tableLayoutPanelTrainingDate.PerformLayout();
            _flowLayoutPanelOkCancel.ResumeLayout(false);
            _flowLayoutPanelOkCancel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

        }
        #endregion
    }
}
