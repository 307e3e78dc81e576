/*
 * Defines two calendar-based tabs on the staff management screen and the shared base that hosts
 * their view; the two tabs differ only in privilege, tab key, view type and caption. On first
 * activation the base builds the view once, docks it into the tab page and hooks its events.
 * Activation and deactivation then attach and detach the mailbox folder change events and the user
 * preference handler. View menu changes are mirrored onto the toolbar's state buttons, and holiday
 * clicks are forwarded through the tab's own event.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinToolbars;
using System;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class ScheduleItemsTab : SchedulesTabBase
    {

        public ScheduleItemsTab(IDataService dataService, BackgroundTaskQueue readQueue, UltraToolbarsManager toolbarsManager)
            : base(dataService, readQueue, toolbarsManager)
        {
        }

        protected override Privilege ViewPrivilege()
        {
            return Privileges.CSP_Actions_ManStaff_SchedItem;
        }

        public override string Key
        {
            get { return "ScheduleItems";}
        }

        protected override ScheduleBaseView ScheduleBaseView
        {
            // Each read builds a new view, so the base reads this only once, in OnInitialize.
            get { return new ScheduleItemsView(_dataService, _readQueue); }
        }
        protected override void OnPerformTranslation()
        {
            // Uses the plural form of the glossary's custom schedule item term rather than a fixed
            // resource string.
            Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem_Singular).Plural;
        }
    }

    internal class SchedulesTab : SchedulesTabBase
    {

        public SchedulesTab(IDataService dataService, BackgroundTaskQueue readQueue, UltraToolbarsManager toolbarsManager)
            : base(dataService, readQueue, toolbarsManager)
        {
        }

        protected override Privilege ViewPrivilege()
        {
            return Privileges.CSP_Actions_ManStaff_SchedTab;
        }

        public override string Key
        {
            get { return "Schedules";  }
        }

        protected override ScheduleBaseView ScheduleBaseView
        {
            get { return new SchedulesView(_dataService, _readQueue); }
        }
         protected override void OnPerformTranslation()
        {
            Text = SetupStrings.ManageStaffScreen_SchedulesTabText;
        }
    }

    internal abstract class SchedulesTabBase : ManageStaffTabBase
    {
        private readonly UltraToolbarsManager _toolbarsManager;
        
        /// <summary>
        /// Created on first activation and set back to null when the view is disposed.
        /// </summary>
        private ScheduleBaseView _view;

        private readonly UserPreferences _userPreferences = UserPreferences.Instance;
    
        public SchedulesTabBase(IDataService dataService, BackgroundTaskQueue readQueue, UltraToolbarsManager toolbarsManager)
            : base(dataService, readQueue)
        {
            _toolbarsManager = toolbarsManager;
        }

        public abstract override string Key { get; }

        protected abstract ScheduleBaseView ScheduleBaseView { get; }

        protected override void OnInitialize()
        {
            _view = ScheduleBaseView;
            _view.CalendarMenuItemOptionChanged += CalendarWithMultipleViewsControl_CalendarMenuItemOptionChanged;
            _view.HolidayClicked += _view_HolidayClicked;
            _view.Dock = System.Windows.Forms.DockStyle.Fill;
            // Lets the tab unhook its handlers and drop its reference when the view is disposed
            // together with the tab page.
            _view.Disposed += _view_Disposed;
            TabPage.Controls.Add(_view);
        }

        void _view_HolidayClicked(object sender, EventArgs e)
        {
            // Copies the delegate before the null check so that a handler removed in between
            // cannot leave a null to invoke; the sender passed on is this tab instead of the view.
            EventHandler handler = HolidayClicked;
            if (handler != null) handler(this, e);
        }

        protected override void OnActivate()
        {
            _view.RegisterMapiFolderChangeEvents();
            _view.SetUrgentTabVisibilityAndRefresh(true);
            // Subscribed here and removed in OnDeactivate, so activations and deactivations are
            // expected to alternate.
            _userPreferences.UserPreferencesChanged += UserPreferencesChanged;
        }

        protected override void OnDeactivate()
        {
            _view.UnregisterMapiFolderChangeEvents();
            _userPreferences.UserPreferencesChanged -= UserPreferencesChanged;
        }

        void _view_Disposed(object sender, EventArgs e)
        {
            // Runs the deactivation steps first, so the folder events and the preference handler
            // are detached while the view still exists.
            OnDeactivate();
            _view.Disposed -= _view_Disposed;
            _view = null;
        }

        private void UserPreferencesChanged(object sender, EventArgs e)
        {
            // Re-applies the urgent tab visibility and refreshes the view whenever user
            // preferences change while the tab is active.
            _view.SetUrgentTabVisibilityAndRefresh(true);
        }

        protected override void OnRefreshData()
        {
            _view.RefreshData(true);
        }

        public event EventHandler HolidayClicked;

        private void CalendarWithMultipleViewsControl_CalendarMenuItemOptionChanged(object sender, CalendarMenuItemOptionChangedArgs e)
        {
            // Checks the toolbar state button that matches the view's new mode; for example, Week
            // checks the tool keyed CalendarViewWeek. A tool that is missing or is not a state
            // button is left alone, and any other option does nothing.
            switch (e.CalendarMenuItemOption)
            {
                case CalendarMenuItemOption.Day:
                    StateButtonTool stateButtonToolDay = _toolbarsManager.Tools["CalendarViewDay"] as StateButtonTool;
                    // When PreventDayFromTimelineTransition is set, the Day button is left as it
                    // is.
                    if (stateButtonToolDay != null && !e.PreventDayFromTimelineTransition)
                    {
                        stateButtonToolDay.Checked = true;
                    }
                    break;

                case CalendarMenuItemOption.Timeline:
                    StateButtonTool stateButtonToolTimeline = _toolbarsManager.Tools["CalendarViewTimeline"] as StateButtonTool;
                    if (stateButtonToolTimeline != null)
                    {
                        stateButtonToolTimeline.Checked = true;
                    }
                    break;

                case CalendarMenuItemOption.Week:
                    StateButtonTool stateButtonToolWeek = _toolbarsManager.Tools["CalendarViewWeek"] as StateButtonTool;
                    if (stateButtonToolWeek != null)
                    {
                        stateButtonToolWeek.Checked = true;
                    }
                    break;

                case CalendarMenuItemOption.Month:
                    StateButtonTool stateButtonToolMonth = _toolbarsManager.Tools["CalendarViewMonth"] as StateButtonTool;
                    if (stateButtonToolMonth != null)
                    {
                        stateButtonToolMonth.Checked = true;
                    }
                    break;
            }
        }
    }
}
