using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Class representing the popup for adding/editing Task Templates.
    /// </summary>
    [RememberSizeAndLocation]
    [NoZenlelixHelp("Handled by screen")]
    public partial class TaskTemplateSetupForm : JalsaLiaForm
    {
        /// <summary>
        /// Initializes a new instance of the TaskTemplateSetupForm class.
        /// </summary>
        public TaskTemplateSetupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public DataSet DataSource
        {
            get
            {
                return this._taskTemplateSetupScreen.DataSource;
            }

            set
            {
                this._taskTemplateSetupScreen.DataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the data member.
        /// </summary>
        public string DataMember
        {
            get
            {
                return this._taskTemplateSetupScreen.DataMember;
            }

            set
            {
                this._taskTemplateSetupScreen.DataMember = value;
            }
        }

        /// <summary>
        /// Gets or sets the TaskTemplate key.
        /// </summary>
        public object TaskTemplateKey
        {
            get
            {
                return this._taskTemplateSetupScreen.TaskTemplateKey;
            }

            set
            {
                this._taskTemplateSetupScreen.TaskTemplateKey = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this form is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this._taskTemplateSetupScreen.ReadOnly;
            }

            set
            {
                this._taskTemplateSetupScreen.ReadOnly = value;
            }
        }

        /// <summary>
        /// Adds a new task template.
        /// </summary>
        /// <param name="completionOrder">The completion order.</param>
        /// <param name="targetStartMonth">The target start month.</param>
        /// <param name="targetStartDay">The target start day.</param>
        /// <param name="startTargetDateMethodKey">The target date method key.</param>
        /// <param name="targetCompleteMonth">The target date complete month.</param>
        /// <param name="targetCompleteDay">The target date complete day.</param>
        /// <param name="completeTargetDateMethodKey">The target date method key.</param>
        /// <param name="solutionTypeName">Type of the solution name.</param>
        /// <param name="solutionTarget">The solution target.</param>
        /// <param name="solutionCompletionEvent">The solution completion event</param>
        /// <returns>Returns the result of the add operation.</returns>
        public object AddNewTaskTemplate(object completionOrder, object targetStartMonth, object targetStartDay, object startTargetDateMethodKey, object targetCompleteMonth, object targetCompleteDay, object completeTargetDateMethodKey, object solutionTypeName, object solutionTarget, object solutionCompletionEvent)
        {
            return this._taskTemplateSetupScreen.AddNewTaskTemplate(completionOrder, targetStartMonth, targetStartDay, startTargetDateMethodKey, targetCompleteMonth, targetCompleteDay, completeTargetDateMethodKey, solutionTypeName, solutionTarget, solutionCompletionEvent);
        }

        /// <summary>
        /// Perform actions when the form is closing.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Only closes not already marked OK are checked; a clean form has its pending edit
            // cancelled before closing.
            if ((!e.Cancel) && (this.DialogResult != System.Windows.Forms.DialogResult.OK))
            {
                if (this.IsDirty)
                {
                    string prompt = StringFormatter.Format(SetupStrings.TaskTemplateSetupForm_DoYouWishToSaveChangesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular);
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.Yes:
                            // Unlike the task form, a failed save keeps the form open so the user
                            // can correct the data.
                            if (this._taskTemplateSetupScreen.Save())
                            {
                                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                        case System.Windows.Forms.DialogResult.No:
                            // Choosing No drops the current edit so unsaved values do not stay in
                            // the shared data source.
                            this._taskTemplateSetupScreen.CancelCurrentEdit();
                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                            break;
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    this._taskTemplateSetupScreen.CancelCurrentEdit();
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Perform actions when the form is loading.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Reset after the base load so that binding during load neither leaves a result set
            // nor marks the form as changed.
            this.DialogResult = System.Windows.Forms.DialogResult.None;
            this.IsDirty = false;
        }

        /// <summary>
        /// Keeps the form's dirty state in sync with the screen.
        /// </summary>
        /// <param name="sender">The affected object.</param>
        /// <param name="e">The event args.</param>
        private void TaskTemplateSetupScreen_IsDirtyChanged(object sender, EventArgs e)
        {
            this.IsDirty = this._taskTemplateSetupScreen.IsDirty;
        }

        /// <summary>
        /// Performs all Glossary Term translation for this form.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // The title is set after the base translation so the formatted task term is not
            // replaced by it.
            this.Text = StringFormatter.Format(SetupStrings.TaskTemplateSetupForm_FormTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular);
        }
    }
}
