using System;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	internal class AssignmentsTab : ManageStaffTabBase
	{
		private AssignmentsView _view;
		private readonly UserPreferences _userPreferences = UserPreferences.Instance;
		public AssignmentsTab(IDataService dataService, BackgroundTaskQueue readQueue) : base(dataService, readQueue) { }

		/// <summary>Returns the matching view privilege.</summary>
		protected override Common.Security.Privilege ViewPrivilege()
		{
			return Privileges.CSP_Actions_ManStaff_Assignment;
		}
		/// <summary>Gets the view key for this tab.</summary>
		public override string Key { get { return "Assignments"; } }
		/// <summary>Creates and initializes this tab.</summary>
		protected override void OnInitialize()
		{
			_view = new AssignmentsView(_dataService, _readQueue, new TileViewModel(_dataService, TileColorManager.Instance), new ScheduleItemSelectionModel()) { Dock = DockStyle.Fill };
			_view.Disposed += _view_Disposed;
			TabPage.Controls.Add(_view);
		}
		/// <summary>Refreshes the content of this tab.</summary>
		protected override void OnRefreshData()
		{
			_view.RefreshData(true);
		}
		/// <summary>Performs behavior when the view has been activated.</summary>
		protected override void OnActivate()
		{
			// Each activation refreshes the view and then subscribes, so the handler is attached
			// only while the tab is active.
			_view.SetUrgentTabVisibilityAndRefresh(true);
			_userPreferences.UserPreferencesChanged += UserPreferencesChanged;
		}
		/// <summary>Performs behavior when the view has been deactivated.</summary>
		protected override void OnDeactivate()
		{
			// Unsubscribing here keeps the preferences singleton from holding a reference to this
			// tab while it is inactive.
			_userPreferences.UserPreferencesChanged -= UserPreferencesChanged;
		}
		/// <summary>When disposed, removes the content of this tab.</summary>
		private void _view_Disposed(object sender, EventArgs e)
		{
			// A disposed view must not be refreshed, so the preference handler is detached before
			// the field is cleared.
			OnDeactivate();
			_view.Disposed -= _view_Disposed;
			// After this the field is null, and refresh or preference events would fail until
			// OnInitialize creates a new view.
			_view = null;
		}

		private void UserPreferencesChanged(object sender, EventArgs e)
		{
			// A preference change redraws the view the same way activation does.
			_view.SetUrgentTabVisibilityAndRefresh(true);
		}

		/// <summary>Performs the translation of strings.</summary>
		protected override void OnPerformTranslation()
		{
			this.Text = SetupStrings.ManageStaff_AssignmentsTabText;
		}
	}
}
