namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// Where an item of a staff schedule comes from; stored as an int in the ItemSource column.
	/// All-day mail-client appointments (3) are later given the staff member's target hours.
	/// </summary>
	public enum ScheduleItemSource
	{
		Database = 1,
		OutlookTask = 2,
		OutlookAppointment = 3
	}
}
