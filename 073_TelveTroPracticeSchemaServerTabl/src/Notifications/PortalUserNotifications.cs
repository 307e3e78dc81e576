/*
 * Records a "registered" event for net-client portal users whose registration date was set in a
 * change set. Matching keys are gathered at once, but the event lookup and recording run later in
 * a deferred integrity-constraint test. That test loads the monitored events, queries user details
 * with the shared expression, and writes one recorded event per user.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Notifications
{
	/// <summary>
	/// portal user notification event recording handlers
	/// </summary>
	/// <see cref="FileTransferNotifications"/>
	/// <seealso cref="ReviewAssignmentNotifications"/>
	/// <seealso cref="TimeAssignmentNotifications"/>
	[ContainsConstraintSchedulers]
	class PortalUserNotifications
	{
		/// <summary>
		/// Records when a PortalUser is Registered by a Client.
		/// </summary>       
		[SchedulesTestOf(PortalUserEntity._TableName)]
		public static void RecordPortalUserRegistered([NotNull] CommonRequestContext context, DataSet changes)
		{
			if (changes == null)
			{
				return;
			}

			// The monitored and recorded event tables live on the server context, so other context
			// types record nothing.
			if (!(context is ServerTableModuleContext stmc))
			{
				return;
			}

			// Takes added or modified portal-user rows whose RegistrationDate was touched. A
			// cleared date is DBNull, not DateTime, so only rows with a real date pass. Users of
			// other types are skipped.
			var portalUserKeys = changes.RowsOfTable(PortalUserEntity._TableName)
				.TouchedRows(DataRowState.Added | DataRowState.Modified, PortalUserEntity.RegistrationDate)
				.Where(x => x[PortalUserEntity.RegistrationDate] is DateTime &&
					x.Field<PortalUserType>(PortalUserEntity.PortalUserTypeKey) == PortalUserType.NetClient)
				.Select(x => (int)x[PortalUserEntity.PortalUserKey])
				.ToList();

			if (portalUserKeys.Count > 0)
			{
				// The closure captures the key list and the server context, so both must stay
				// unchanged until the deferred test runs.
				context.AddIntegrityConstraintTest(() =>
				{

					MonitoredEvent.LoadMonitoredEvents(context.DataService, stmc.MonitoredEvents, new NameValuePair(EventClassTypeEntity.EventClassTypeKey, EventClassType.Portal_User_Changed));

					// Without a monitored event of type Registered, no event is recorded.
					var monitoredEventRows = MonitoredEvent.GetMonitoredEventRows(stmc.MonitoredEvents,
						EventType.Registered);

					if (monitoredEventRows == null || monitoredEventRows.Length <= 0)
					{
						return;
					}

					var portalUserTable = context.DataService.QueryTable(
						FileTransferNotificationsExpressions.ClientPortalUserNotificationExpression(portalUserKeys));

					// Only the first matching monitored event is used, even when several exist.
					var portalUserRow = monitoredEventRows[0];

					foreach (var portalUserDetails in portalUserTable.AsEnumerable())
					{
						var detailsInfo = new RecordedEventDetailsInfo
						{
							ResourceString = "Notification_PortalRegistered",
							Values = new[]
							{
								portalUserDetails["file_as"],
								EnumLanguageResolver.GetInstance(portalUserDetails.Field<PortalUserType>(Fields.PortalUserTypeKey.Name)),
								portalUserDetails[Fields.Login.Name]
							}
						};

						// A user with no linked client is recorded against client key 0.
						RecordedEvent.CreateRecordedEventData2(
							stmc.MonitoredEvents,
							portalUserRow.Field<int>(MonitoredEventEntity.MonitoredEventKey.ColumnName),
							stmc.RecordedEvents,
							portalUserDetails.Field<int?>(Fields.ClientKey.Name) ?? 0,
							(int)EventClassType.Portal_User_Changed,
							portalUserDetails,
							null,
							context.DataService,
							null,
							detailsInfo);
					}

				});
			}
		}
	}
}
