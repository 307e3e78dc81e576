// Missing project class, written from its callers (025 MainApp, 053 portlets, 044 calendar screens) and
// from ManageStaffWorkItem, which nothing else builds: the Manage Staff screen hosts the work item's tab
// control (assignments, schedules, schedule items, benefits, targets; each only with its view privilege).
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    [Screen("Manage Staff", typeof(ManageStaffLinkInfo), "tbd", false, true, true)]
    public class ManageStaffScreen : ApplicationScreenBase, IAddScheduleItemToolBarAction
    {
        private readonly UltraTabControl _tabControl = new UltraTabControl { Dock = DockStyle.Fill };
        private ManageStaffWorkItem _workItem;

        public ManageStaffScreen()
        {
            Name = "ManageStaffScreen";
            Controls.Add(_tabControl);
        }

        /// <summary>Builds the tabs when loaded, so the screen's translation finds them.</summary>
        protected override void OnLoad(EventArgs e)
        {
            _workItem = new ManageStaffWorkItem(new CommonStringKeyValueSettings("Actions.ManageStaff"), ServiceManager.CurrentDataService) { TabControl = _tabControl };
            _workItem.Run();
            base.OnLoad(e);
        }

        /// <summary>Opens the tab the link asks for.</summary>
        protected override void OnScreenVisible()
        {
            base.OnScreenVisible();
            _workItem.LinkInfo = LinkInfo as ManageStaffLinkInfo ?? new ManageStaffLinkInfo();
            _workItem.ShowScreen();
            _workItem.RefreshData();
        }

        /// <summary>Saves the open tab into the link info, so going back reopens it.</summary>
        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            if (!e.Cancel && _workItem != null && LinkInfo is ManageStaffLinkInfo linkInfo)
            {
                _workItem.GetLinkInfo(linkInfo);
                _workItem.CancelBackgroundTasks();
            }
            base.OnScreenChanging(e);
        }

        public override void PerformTranslation()
        {
            foreach (var tab in _tabControl.Tabs.OfType<ITranslator>())
                tab.PerformTranslation();
            base.PerformTranslation();
        }

        public override void RefreshData()
        {
            base.RefreshData();
            _workItem?.RefreshData();
        }

        public void ScheduleItemAdded(ScheduleItemType scheduleItemType) => _workItem?.ScheduleItemAdded(scheduleItemType);

        protected override void Dispose(bool disposing)
        {
            if (disposing && _workItem != null)
            {
                _workItem.CancelBackgroundTasks();
                _workItem.Dispose();
                _workItem = null;
            }
            base.Dispose(disposing);
        }
    }
}
