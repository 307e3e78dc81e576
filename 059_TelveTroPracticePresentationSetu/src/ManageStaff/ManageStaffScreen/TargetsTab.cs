/*
 * Hosts the staff targets view as a tab on the staff management screen, gated by the targets
 * privilege. On first activation it creates the view and its presenter, links them and docks the
 * view into the tab page. Later refreshes go through the presenter.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class TargetsTab : ManageStaffTabBase
    {
        private ManageStaffTargetsView _view;
        private ManageStaffTargetsPresenter _presenter;

        public ManageStaffTargetsView View
        {
            get { return _view; }
        }

        public TargetsTab(IDataService dataService, BackgroundTaskQueue readQueue) : base(dataService, readQueue)
        {
        }

        protected override Privilege ViewPrivilege()
        {
            return Privileges.CSP_Actions_ManStaff_Targets;
        }

        public override string Key
        {
            // The "G" format gives the enum member name, so the key is "Targets".
            get { return ManageStaffScreenTab.Targets.ToString("G"); }
        }

        protected override void OnInitialize()
        {
            _view = new ManageStaffTargetsView();
            _presenter = new ManageStaffTargetsPresenter();
            _presenter.ManageStaffTargetsView = _view;
            _view.Dock = System.Windows.Forms.DockStyle.Fill;
            TabPage.Controls.Add(_view);
        }

        /// <summary>
        /// Called by the base only after initialization, so the presenter exists here.
        /// </summary>
        protected override void OnRefreshData()
        {
            //Update the targets.
            _presenter.RefreshData();
        }

        protected override void OnPerformTranslation()
        {
            Text = SetupStrings.ManageStaffScreen_TargetsTabText;
        }
    }
}
