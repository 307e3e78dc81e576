using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// ScheduledHours is only computed when ScheduleEntries is assigned.
	/// </summary>
	internal class StaffWithHours
	{
		public StaffWithHours()
		{
			_scheduleEntries = new BindingList<ScheduleEntryAssignmentModel>();
		}

		/// <summary>
		/// Staff.staffKey
		/// </summary>
		public int StaffKey { get; set; }

		/// <summary>
		/// Staff.staffId
		/// </summary>
		private string _staffId;
		public string StaffId
		{
			get
			{
				return _staffId;
			}
			set
			{
				_staffId = value;
			}
		}

		/// <summary>
		/// Staff.staffFullName
		/// </summary>
		public string StaffDescription { get; set; }

		/// <summary>
		/// Staff_Level.managementId
		/// </summary>
		public string StaffLevelId { get; set; }

		/// <summary>
		/// The total scheduled hours of all schedule entries in 'ScheduleEntries'
		/// </summary>
		public decimal ScheduledHours { get; private set; }

		/// <summary>
		/// A list of scheduling type assignments where at least one was daytime or overtime
		/// </summary>
		private BindingList<ScheduleEntryAssignmentModel> _scheduleEntries;
		public BindingList<ScheduleEntryAssignmentModel> ScheduleEntries
		{
			get
			{
				return _scheduleEntries;
			}
			set
			{
				_scheduleEntries = value;
				// Later adds or removes on the same list do not update ScheduledHours. Replace the
				// list to refresh it. A null value throws here.
				ScheduledHours = 0;

				foreach (ScheduleEntryAssignmentModel sa in value)
				{
					ScheduledHours += sa.Hours;
				}
			}
		}
	}
}
