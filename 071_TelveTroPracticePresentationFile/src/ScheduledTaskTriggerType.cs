namespace TelveTro.Practice.Presentation.File
{
    /// <summary>
    /// Scheduled Task Trigger Type.
    /// </summary>
	public enum ScheduledTaskTriggerType : int
	{
		/// <summary>
		/// None is zero. Weekdays run from Monday as 2 through Sunday as 8.
		/// </summary>
		None = 0,
		Daily = 1,
		Monday = 2,
		Tuesday = 3,
		Wednesday = 4,
		Thursday = 5,
		Friday = 6,
		Saturday = 7,
		Sunday = 8
	}
}
