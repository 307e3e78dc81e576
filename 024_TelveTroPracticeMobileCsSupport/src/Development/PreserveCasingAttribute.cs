using System;

namespace TelveTro.Common.Development
{
	/// <summary>
	/// Marks names whose exact casing must be kept (ScheduleItemQueries: the client reads the table
	/// "StaffSchedule" by that spelling). A marker only: it carries the names and does nothing else.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class PreserveCasingAttribute : Attribute
	{
		public PreserveCasingAttribute(params string[] names)
		{
			Names = names ?? new string[0];
		}

		public string[] Names { get; }
	}
}
