/*
 * Represents an all-day appointment that carries a task key. Its start and end dates pass to the
 * base appointment unchanged, a null subject becomes empty, and the locked flag is copied onto the
 * base.
 */
using System;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	internal class PracticeTaskAppointment : Appointment
	{		
		private int _taskKey;
		
		public PracticeTaskAppointment(DateTime startDate, DateTime endDate, string subject, int taskKey, bool locked) : base(startDate, endDate)
		{
			if(subject == null)
				subject = string.Empty;

			base.AllDayEvent = true;
			base.Locked = locked;
			base.Subject = subject;

			_taskKey = taskKey;			
		}
		
		public int TaskKey
		{
			get
			{
				return _taskKey;
			}
		}
	}
}
