/*
 * Wraps a single ProjectExtensionSetupScreen in a fixed dialog and passes read-only state, the
 * extension key, data binding and adding new extensions straight through to it. The screen's
 * Saving and Undoing events are re-raised from the form, and its IsDirtyChanged event keeps the
 * form's IsDirty in step. When the dialog closes without OK, a dirty form asks whether to save:
 * Yes commits the screen's pending edit, No discards it, and Cancel keeps the dialog open.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;

#endregion 

namespace TelveTro.Practice.Presentation.Setup
{
    [NoZenlelixHelp("Handled by screen")]
    public partial class ProjectExtensionSetupForm : JalsaLiaForm
    {
        private ProjectExtensionSetupScreen _projectExtensionSetupScreen;

        [Category("Action")]
        public event CancelEventHandler Saving;

        [Category("Action")]
        public event CancelEventHandler Undoing;

        public ProjectExtensionSetupForm()
        {
            InitializeComponent();
            // These handlers are detached again in Dispose, so the screen holds no reference back
            // to the form after disposal.
            _projectExtensionSetupScreen.Saving += new CancelEventHandler(ProjectSetupScreen_Saving);
            _projectExtensionSetupScreen.Undoing += new CancelEventHandler(ProjectSetupScreen_Undoing);
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _projectExtensionSetupScreen.ReadOnly; }
            set { _projectExtensionSetupScreen.ReadOnly = value; }
        }

        [DefaultValue(0)]
        [Browsable(false)]
        public object ProjectExtensionKey
        {
            get { return _projectExtensionSetupScreen.ProjectExtensionKey; }
            set { _projectExtensionSetupScreen.ProjectExtensionKey = value; }
        }

        /// <summary>
        /// Only dataSource is checked here; dataMember goes to the screen as given.
        /// </summary>
        public void BindData(DataSet dataSource, string dataMember)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            _projectExtensionSetupScreen.BindData(dataSource, dataMember);
        }

        public object AddNewExtension()
        {
            return _projectExtensionSetupScreen.AddNewExtension();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // A new delegate instance still removes the subscription, because delegate removal
                // matches on target and method.
                _projectExtensionSetupScreen.Saving -= new CancelEventHandler(ProjectSetupScreen_Saving);
                _projectExtensionSetupScreen.Undoing -= new CancelEventHandler(ProjectSetupScreen_Undoing);
                _projectExtensionSetupScreen.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void PerformTranslation()
        {
            Text = SetupStrings.ProjectExtensionSetupForm_Title;
            base.PerformTranslation();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The base call runs first so that Closing subscribers can cancel; the prompt is shown
            // only if none did and the dialog was not accepted with OK.
            base.OnClosing(e);
            if ((e.Cancel == false) && (DialogResult != DialogResult.OK))
            {
                if (IsDirty)
                {
                    string message = StringFormatter.Format
                    (
                        SetupStrings.ProjectExtensionSetupForm_DoYouWantToSaveChanges,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectYear).Singular
                    );

                    // Yes turns the close into an OK result after committing the edit, and No
                    // turns it into Cancel after discarding the edit. Any other answer sets
                    // e.Cancel, so the form stays open.
                    switch (MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.Yes:
                            _projectExtensionSetupScreen.EndCurrentEdit();
                            this.DialogResult = DialogResult.OK;
                            break;
                        case DialogResult.No:
                            _projectExtensionSetupScreen.CancelCurrentEdit();
                            this.DialogResult = DialogResult.Cancel;
                            break;
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    // Even with no changes, the pending edit is cancelled, so nothing half-entered
                    // stays in the bound data.
                    _projectExtensionSetupScreen.CancelCurrentEdit();
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Resetting here means the OK check and the dirty prompt in OnClosing reflect only
            // what happens after this load.
            DialogResult = DialogResult.None;
            IsDirty = false;
        }

        protected virtual void OnSaving(CancelEventArgs e)
        {
            // e is the screen's own argument object, so a subscriber that sets Cancel cancels the
            // screen's save.
            if (Saving != null)
                Saving(this, e);
        }

        protected virtual void OnUndoing(CancelEventArgs e)
        {
            if (Undoing != null)
                Undoing(this, e);
        }

        private void ProjectExtensionSetupScreen_IsDirtyChanged(object sender, EventArgs e)
        {
            // OnClosing reads the form's IsDirty, so it must mirror the screen after every change.
            IsDirty = _projectExtensionSetupScreen.IsDirty;
        }

        private void ProjectSetupScreen_Saving(object sender, CancelEventArgs e)
        {
            OnSaving(e);
        }

        private void ProjectSetupScreen_Undoing(object sender, CancelEventArgs e)
        {
            OnUndoing(e);
        }
    }
}
