/*
 * Hosts a single import view that fills the window, and keeps the window and that view in step
 * over the window's lifetime. On load it asks the view to load its data. The title is built from
 * the singular glossary term for a job. When the view raises Cancelled the window closes. Closing
 * and disposing both end with the view's CleanUp.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    [ZenlelixHelp(@"Setup\Project")]
    [RememberSizeAndLocation]
    public partial class ProjectTemplateImportForm : JalsaLiaForm
    {
        public ProjectTemplateImportForm()
        {
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            // The title is set before base.PerformTranslation runs, so the glossary-based text is
            // in place first.
            string jobTerminology = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Job).Singular;
            Text = StringFormatter.Format(SetupStrings.ProjectTemplateImportForm_Title, jobTerminology);
            base.PerformTranslation();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The view's data load is started before base.OnLoad raises the Load event to other
            // handlers.
            _projectTemplateImportView.RunLoadData();
            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The base call runs the Closing handlers first, which may set Cancel; cleanup runs
            // only if the close still goes ahead.
            base.OnClosing(e);
            if (!e.Cancel)
            {
                EnsureRunningImportIsComplete();
            }
        }

        private void EnsureRunningImportIsComplete()
        {
            _projectTemplateImportView.CleanUp();
        }

        #region View event Handlers

        private void ProjectTemplateImportView_Cancelled(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Dispose

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.EventHandler")]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooking before cleanup means a Cancelled raised from here on no longer calls Close
            // on a form being disposed. After a normal close, CleanUp is called a second time
            // here.
            if (disposing)
            {
                _projectTemplateImportView.Cancelled -= ProjectTemplateImportView_Cancelled;
                EnsureRunningImportIsComplete();
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
