/*
 * Hosts the staff benefit editor as a tab by overriding ManageStaffTabBase hooks: initialization
 * builds a benefit view and a presenter and links them, refresh is handed to the presenter, and
 * the caption comes from the glossary.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class BenefitsTab : ManageStaffTabBase
    {
        private ManageStaffBenefitView _view;
        private ManageStaffBenefitPresenter _presenter;

        public BenefitsTab(IDataService dataService, BackgroundTaskQueue readQueue) : base(dataService, readQueue) { }

        /// <summary>Returns the matching view privilege.</summary>
        protected override Privilege ViewPrivilege()
        {
            return Privileges.CSP_Actions_ManStaff_Benefits;
        }

        /// <summary>Gets the view key for this tab.</summary>
        public override string Key
        {
            get { return "Benefits"; }
        }

        /// <summary>Creates and initializes this tab.</summary>
        protected override void OnInitialize()
        {
            _view = new ManageStaffBenefitView();
            _presenter = new ManageStaffBenefitPresenter();
            // The presenter must hold its view before OnRefreshData runs, since refresh goes
            // through the presenter alone; OnRefreshData assumes OnInitialize has already set
            // _presenter.
            _presenter.ManageBenefitEntryView = _view;
            _view.Dock = System.Windows.Forms.DockStyle.Fill;
            TabPage.Controls.Add(_view);
        }

        /// <summary>Refreshes the content of this tab.</summary>
        protected override void OnRefreshData()
        {
            _presenter.RefreshData();
        }

        /// <summary>Performs the translation of strings.</summary>
        protected override void OnPerformTranslation()
        {
            // Uses the glossary's singular Benefit term, so a practice that renames the term sees
            // its own word on the tab.
            this.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular;
        }
    }
}
