using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	/// <summary>
	/// Represents the event arguments used when a staff member is removed from the calendar
	/// </summary>
	public class StaffRemovedEventArgs : EventArgs
	{
		/// <summary>
		/// StaffKey is the integer parsed from the removed calendar owner's key.
		/// </summary>
		public StaffRemovedEventArgs( int staffKey )
		{
			StaffKey = staffKey;
		}

		public int StaffKey { get; private set; }
	}
}
