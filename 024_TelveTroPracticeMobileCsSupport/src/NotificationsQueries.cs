/*
 * Builds data-service expressions for staff notifications: recorded events that are not system
 * events, with a notification row not yet dismissed, for staff whose leave date is null.
 * StaffNotificationList wraps the per-row list in a MobileCsTableQuery sorted newest first, while
 * GetStaffNotificationCountExpression returns a bare expression counting the same rows per staff
 * key.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeMobileCs.Support
{
	public static class NotificationsQueries
	{
		public static MobileCsTableQuery StaffNotificationList(IDataService dataService)
		{
			var notificationDate = new FieldReference("notification_date");
			var notificationDateUtc = new FieldReference("notification_date_utc");
			var recordedEventText = new FieldReference("message");

			// create_date_utc is renamed to notification_date, and the left join keeps events with
			// no matching client; the coalesce then turns their missing client description into an
			// empty string.
			var expr = Entities.RecordedEvent
				.Restrict(Fields.IsSystemEvent == false)
				.Rename(new FieldReference("create_date_utc"), notificationDate)
				.Rename(Fields.Text, recordedEventText)
				.DropAllBut(Fields.RecordedEventKey, Fields.ClientKey, recordedEventText, notificationDate)
				.Join(Entities.RecordedEventNotification
					.Restrict(Fields.DismissedDateUtc.IsNull())
					.DropAllBut(Fields.StaffKey, Fields.RecordedEventKey),
					Fields.RecordedEventKey)
				.LeftJoin(Entities.Client.Rename(Fields.Description, Fields.GalsaVelscription)
					.DropAllBut(Fields.ClientKey, Fields.GalsaVelscription), Fields.ClientKey)
				.Join(Entities.Staff
					.DropAllBut(Fields.StaffKey, Fields.DateLeft), Fields.StaffKey)
				.Restrict(Fields.DateLeft.IsNull())
				.Redefine(Fields.GalsaVelscription, Expression.Coalesce(Fields.GalsaVelscription, string.Empty))
				.DropAllBut(Fields.StaffKey, notificationDate, Fields.GalsaVelscription, recordedEventText)
				.Extend(notificationDateUtc, notificationDate);
			// notification_date_utc is copied from notification_date by the last Extend, so both
			// column names reach the post-processor holding the same UTC value.
			return new MobileCsTableQuery("StaffNotificationList", expr,
				new[]
				{
					Expression.Descending(notificationDate)
				},
				MobileCsDataSource.GetConvertColumnToLocalTimeProcessor(dataService, notificationDate.Name, notificationDateUtc.Name));
		}

		public static Expression GetStaffNotificationCountExpression(FieldReference notificationCount)
		{
			var expr = Entities.RecordedEvent
				.DropAllBut(Fields.RecordedEventKey, Fields.IsSystemEvent)
				.Join(Entities.RecordedEventNotification
						.Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.DateLeft), Fields.StaffKey)
						.Restrict(Fields.DateLeft.IsNull()),
					Fields.RecordedEventKey)
				.Restrict(Fields.DismissedDateUtc.IsNull())
				.Restrict(Fields.IsSystemEvent == false)
				.DropAllBut(Fields.StaffKey)
				.SummarizeBy(new[] { Fields.StaffKey }, notificationCount.DefinedAs(Expression.Count()));
			return expr;
		}
	}
}
