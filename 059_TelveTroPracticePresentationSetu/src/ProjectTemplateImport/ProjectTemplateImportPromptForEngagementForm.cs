/*
 * Dialog that asks the user to choose an engagement through a search box and exposes the chosen
 * key to the caller after it closes. The OK button starts disabled and is enabled only while the
 * search box holds an integer key, so OK can be pressed only once a key is chosen. The Cancel
 * button closes the dialog through its designer-set DialogResult of Cancel.
 */
using System;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public partial class ProjectTemplateImportPromptForEngagementForm : Common.Controls.JalsaLiaForm
    {
        #region m_Constructors

        public ProjectTemplateImportPromptForEngagementForm()
        {
            InitializeComponent();
        }

        #endregion m_Constructors

        #region m_Properties

        [PublicAPI]
        public int? EngagementKey
        {
            // The as cast yields null when the search box has no key or its key is not an int.
            get => _engagementSearchTextBox.Key as int?;
        }

        #endregion m_Properties

        #region m_Methods

        private void _engagementSearchTextBox_KeyChanged(object sender, EventArgs e)
        {
            // Re-evaluated on every key change, so clearing the selection disables OK again.
            _okButton.Enabled = EngagementKey != null;
        }
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form and returns OK to the caller, which then
            // reads EngagementKey.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        ///<Summary>
        /// Performs the dynamic translation based on the thread UI culture. 
        ///</Summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
            // The instruction text is filled with the glossary's singular terms for opportunity
            // and project template, so it follows customised terminology.
            _instructionLabel.Text = SetupStrings.ProjectTemplateImportPromptForEngagementForm_InstructionText.Format(
                GlossaryTerms.Instance[CustomTerm.Opportunity].Singular, 
                GlossaryTerms.Instance[CustomTerm.ProjectTemplate].Singular);
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }

        #endregion m_Methods
    }
}
