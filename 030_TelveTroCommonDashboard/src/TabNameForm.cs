/*
 * Collects a tab name in a modal dialog and validates it before closing with OK.
 * PerformTranslation fills in the button and label texts and picks the title from EditMode. The OK
 * handler checks, in order, for an empty name, a name already in InvalidTabNames, and a name over
 * 30 characters. It keeps the dialog open on any failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Common.Dashboard
{
    [ZenlelixHelp("Navigation\\csh_tabnameform.htm")]
    public partial class TabNameForm : JalsaLiaForm
    {
        public TabNameForm()
        {
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;
            _okButton.Text = ControlStrings.Dialog_OK_Button;

            _instructionLabel.Text = DashboardStrings.TabNameForm_Description;

            // The title follows EditMode as it stands when translation runs.
            Text = EditMode ? DashboardStrings.DashboardScreen_EditView : DashboardStrings.DashboardScreen_AddView;
        }

        #region Properties

        [System.ComponentModel.DefaultValue(false)]
        public bool EditMode { get; set; }

        /// <summary>
        /// Entries must be trimmed and upper-cased in the current culture to match, because the
        /// typed text is converted that way before Contains. Set this before OK is clicked.
        /// </summary>
        private IList<string> _invalidTabNames;
        public IList<string> InvalidTabNames {
            get { return _invalidTabNames; }
            set { _invalidTabNames = value; }
        }

        public string TabName
        {
            get { return _tabNameTextBox.Text; }
            set { _tabNameTextBox.Text = value; }
        }

        #endregion // Properties

        private void _okButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult to None overrides the button's designer value of Cancel, so the
            // dialog stays open with the error shown.
            if (_tabNameTextBox.Text.Length == 0)
            {
                _errorProvider.SetError(_tabNameTextBox, DashboardStrings.TabNameForm_Error_ViewRequiresDescription);
                DialogResult = DialogResult.None;
            }
            else if (_invalidTabNames.Contains(_tabNameTextBox.Text.Trim().ToUpper(Formatter.CurrentCulture)))
            {
                _errorProvider.SetError(_tabNameTextBox, DashboardStrings.TabNameForm_Error_ViewAlreadyExists);
                DialogResult = DialogResult.None;
            }
            else if (_tabNameTextBox.Text.Length > 30)
            {
                _errorProvider.SetError(_tabNameTextBox, DashboardStrings.TabNameForm_Error_ViewDescriptionTooLong);
                DialogResult = DialogResult.None;
            }
            else
            {
                // Removes any error left from an earlier rejected attempt.
                _errorProvider.Clear();
                DialogResult = DialogResult.OK;
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
