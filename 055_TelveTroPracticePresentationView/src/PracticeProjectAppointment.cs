/*
 * Represents an all-day appointment tied to a project key and a client key. Its end is set one
 * hour past the due date, a null subject is stored as empty, and the locked flag goes straight to
 * the base appointment.
 */
using System;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	public class PracticeProjectAppointment : Appointment
	{
		private int _clientKey;
		private int _projectKey;

		/// <summary>
		/// For example, a due date of midnight on the 10th gives an end of 01:00 on the 10th.
		/// </summary>
		public PracticeProjectAppointment(DateTime startDate, DateTime dueDate, string subject, bool locked, int projectKey, int clientKey) : base(startDate, dueDate.AddHours(1))
		{
			if(subject == null)
				subject = string.Empty;

			base.AllDayEvent = true;
			base.Locked = locked;
			base.Subject = subject;

			_projectKey = projectKey;
			_clientKey = clientKey;

		}

		public int ClientKey
		{
			get
			{
				return _clientKey;
			}
		}

		public int ProjectKey
		{
			get
			{
				return _projectKey;
			}
		}
	}
}
