/*
 * Builds named relational queries for a mobile client and runs them, with any table
 * post-processing, over one data session. A static dictionary maps each table name to a builder
 * that takes the data service; GetAllData, GetQuery and GetQueries all resolve names through it.
 * Most concrete queries start from shared base expressions for active clients, active staff or
 * uncleared interactions, then join, rename and trim columns. Post-processors run only after the
 * data set has been filled. They strip listed characters from message text and overwrite a copied
 * date column with its value converted from UTC into a time zone read from a database property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using CyvaVio.MobileCs.Common.DataServiceContracts;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeMobileCs.Support
{
	/// <summary>
	/// A collection of methods for querying data.
	/// </summary>
	public static class MobileCsDataSource
	{

		#region Fields

		/// <summary>
		/// Output column name that the client queries give to the entity description through
		/// Rename; it is also the first sort key of ActiveClients.
		/// </summary>
		public static readonly FieldReference GalsaVelscription = new FieldReference("galsavelscription");
		/// <summary>
		/// Phone column names shared by the client, staff and interaction queries; each query's
		/// DropAllBut keeps them by these references.
		/// </summary>
		internal static readonly FieldReference PrimaryPhone = new FieldReference("primary_phone");
		internal static readonly FieldReference PrimaryPhoneExtension = new FieldReference("primary_phone_extension");
		internal static readonly FieldReference MobilePhone = new FieldReference("mobile_phone");
		/// <summary>
		/// Output names for the renamed time-recap totals, used only by TimeRecapByStaff.
		/// </summary>
		private static readonly FieldReference _billable = new FieldReference("billable");
		private static readonly FieldReference _nonbillable = new FieldReference("nonbillable");
		private static readonly FieldReference _administrative = new FieldReference("administrative");

		/// <summary>
		/// Maps each requestable table name to its builder, with the default case-sensitive string
		/// comparison. The dictionary is filled once, but each lookup runs the builder again, so
		/// every request gets a fresh query. Parameterless builders are accepted through
		/// QueryBuilderDictionary's extra Add overload.
		/// </summary>
		private static readonly IDictionary<string, Func<IDataService, MobileCsTableQuery>> MobileMethods = new QueryBuilderDictionary
		{
			{"TrueTable", TrueTable},
			{"WipRecapByFirm", WipRecapQueries.WipRecapByFirm},
			{"WipRecapHistoryByFirm", WipRecapQueries.WipRecapHistoryByFirm},
			{"ArRecapByFirm", AccountsReceivableRecapQueries.ArRecapByFirm},
			{"ArRecapHistoryByFirm", AccountsReceivableRecapQueries.ArRecapHistoryByFirm},
			{"KeyFirmTotals", KeyFirmTotalsQuery.KeyFirmTotals},
			{"ClientFiveYearHistory", FinancialSummaryQueries.FiveYearHistoryByClient},
			{"FiveYearHistory", FinancialSummaryQueries.FiveYearHistoryByFirm},
			{"ActiveClients", ActiveClients},
			{"UnclearedInteractions", UnclearedInteractions},
			{"ActiveClientIds", ActiveClientIds},
			{"UnclearedInteractionsByActiveClient", UnclearedInteractionsByActiveClient},
			{"WipRecapByClient", WipRecapQueries.WipRecapByClient},
			{"WipRecapHistoryByClient", WipRecapQueries.WipRecapHistoryByClient},
			{"ArRecapByClient", AccountsReceivableRecapQueries.ArRecapByClient},
			{"ArRecapHistoryByClient", AccountsReceivableRecapQueries.ArRecapHistoryByClient},
			{"ActiveStaffIds", ActiveStaffIds},
			{"ActiveStaff", ActiveStaff},
			{"TimeRecapByStaff", TimeRecapByStaff},
			{"OpenProjectTasks", ProjectAndTaskQueries.OpenProjectTasks},
			{"PhoneMessagesByStaff", PhoneMessagesByStaff},
			{"OpenProjectListItems", ProjectAndTaskQueries.OpenProjectListItems},
			{"ClientOpenProjectListItems", ProjectAndTaskQueries.ClientOpenProjectListItems},
			{"OpenProjectNumbers", ProjectAndTaskQueries.OpenProjectNumbers},
			{"OpenProjects", ProjectAndTaskQueries.OpenProjects},
			{"ClientEngagements", TimeAndExpenseEntryQueries.ClientEngagements},
			{"EngagementProjects", TimeAndExpenseEntryQueries.EngagementProjects},
			{"ExpenseTaskList", TimeAndExpenseEntryQueries.ExpenseTaskList},
			{"TimeTaskList", TimeAndExpenseEntryQueries.TimeTaskList},
			{"AdminExpenseActivities", TimeAndExpenseEntryQueries.AdminExpenseActivities},
			{"AdminTimeActivities", TimeAndExpenseEntryQueries.AdminTimeActivities},
			{"NonAdminExpenseActivities", TimeAndExpenseEntryQueries.NonAdminExpenseActivities},
			{"NonAdminTimeActivities", TimeAndExpenseEntryQueries.NonAdminTimeActivities},
			{"StaffNotificationList", NotificationsQueries.StaffNotificationList},
			{"ClientNotes", ClientNoteQueries.GetClientNoteData},
			{"StaffActiveTimers", UserQueries.GetActiveTimers},
			{"Users", UserQueries.GetUsers},
			{"Firm", Firm}
		};

		/// <summary>
		/// Characters that RemoveInvalidMessageChars replaces with a space in message columns; the
		/// same array serves both to find affected rows and to do the replacements.
		/// </summary>
		private static readonly char[] nonPrintableList = {(char)0, (char)1, (char)2, (char)3, (char)4, (char)5, (char)6, (char)7, (char)8, (char)11,
			(char)12, (char)14, (char)15, (char)16, (char)17, (char)18, (char)19, (char)20, (char)21, (char)22, (char)23, (char)24, (char)25, (char)26, (char)27, (char)28,
			(char)29, (char)30, (char)31, (char)127, (char)255 };

		#endregion

		#region APIs

		/// <summary>
		/// Execute queries on the mobile dataset.
		/// </summary>
		/// <param name="tableNames"></param>
		/// <param name="configuration"></param>
		/// <param name="catalogPrefix"></param>
		/// <returns></returns>
		public static DataSet GetAllData(IEnumerable<string> tableNames, PrcsDatasourceConfiguration configuration, string catalogPrefix)
		{
			// Intersect drops names with no builder and also removes duplicates, so a table asked
			// for twice is queried once; the order of first appearance in tableNames is kept.
			var tableQueryList = tableNames.Intersect(MobileMethods.Keys);

			// The session is disposed when the using block exits, including on return, so every
			// query and post-processor must finish inside it.
			using (var dataSession = new DataSession(configuration, catalogPrefix, "PRCS MobileCS Add-In"))
			{
				var dataService = dataSession.GetDataService(configuration.Language);

				// ToArray runs each builder once; without it the lazy Select would run the
				// builders again in the post-processing loop and yield different query objects.
				var mobileCsQueries = tableQueryList.Select(name => MobileMethods[name](dataService)).ToArray();

				// All queries run in one call and each result table is named by its query's
				// TableName, which the loop below relies on to find its table.
				var dataSet = dataService.QueryTables(mobileCsQueries);

				// Run whatever post-processing is required for each table.
				foreach (var query in mobileCsQueries)
				{
					// Post-processors see the filled tables, which is why date conversion and
					// character cleanup happen here and not in the query expressions.
					query.PostProcessor.PostProcessingMethod(dataSet.Tables[query.TableName]);
				}

				return dataSet;
			}
		}

		/// <summary>
		/// Gets the individual queries (including subqueries) that need to be
		/// run for a hierarchical query.
		/// </summary>
		/// <param name="topQuery"></param>
		/// <param name="dataService"></param>
		/// <returns></returns>
		public static IEnumerable<MobileCsTableQuery> GetQueries(HierarchicalQueryDescriptor topQuery, IDataService dataService)
		{
			// Names come in the pre-order of FlattenedQueries, parent before children; duplicate
			// names are kept, and an unknown name makes the dictionary indexer throw
			// KeyNotFoundException.
			var queryNames = FlattenedQueries(topQuery).Select(q => q.Name);
			return queryNames.Select(queryName => MobileMethods[queryName](dataService)).ToArray();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Depth-first, pre-order walk: for a root A with children B (which has child C) and D, the
		/// order is A, B, C, D.
		/// </summary>
		private static IEnumerable<HierarchicalQueryDescriptor> FlattenedQueries(HierarchicalQueryDescriptor query)
		{
			yield return query;
			if (query.SubQueries.Any())
			{
				foreach (var subquery in query.SubQueries)
				{
					foreach (var q in FlattenedQueries(subquery))
					{
						yield return q;
					}
				}
			}
		}

		#region Methods used by multiple tables

		/// <summary>
		/// Clients whose status key equals the active status; the client queries below extend this
		/// base.
		/// </summary>
		internal static Expression ActiveClientsBase()
		{
			return Entities.Client
				.Restrict(Fields.ClientStatusKey == ClientStatus.Active);
		}

		internal static Expression ActiveStaffBase()
		{
			// Renames the staff description to full_name so staff queries can select it by that
			// name.
			FieldReference fullName = new FieldReference("full_name");
			return Entities.Staff
				.Rename(Fields.Description, fullName)
				.Restrict(Fields.StaffStatusKey == StaffStatus.Active);
		}

		#endregion

		#region Concrete Queries

		/// <summary>
		/// An enumeration of each active client 
		/// </summary>
		/// <returns></returns>
		public static MobileCsTableQuery ActiveClients()
		{
			// Output names for the joined contact and client-class columns.
			FieldReference contactName = new FieldReference("contact_name");
			FieldReference contactTitle = new FieldReference("contact_title");
			FieldReference classType = new FieldReference("class_type");

			// Inner joins on the contact and client class keys keep only clients that match in
			// both tables; DropAllBut then fixes the exact column set sent to the client.
			var expression = ActiveClientsBase()
				.AddPrimaryContactPhone()
				.AddMobileContactPhone()
				.AddPrimaryContactAddress()
				.AddPrimaryContactEmail()
				.Join(Entities.Contact
					.Rename(Fields.Name, contactName)
					.Rename(Fields.Title, contactTitle)
					.DropAllBut(Fields.ContactKey, Fields.Url, contactTitle, contactName), new[] { Fields.ContactKey })
				.Join(Entities.ClientClass
					.Rename(Fields.Description, classType)
					.DropAllBut(Fields.ClientClassKey, classType), new[] { Fields.ClientClassKey })
				.Rename(Fields.Description, GalsaVelscription)
				.DropAllBut(Fields.ClientKey, GalsaVelscription, classType, Fields.ClientId, Fields.Address1, Fields.Address2, Fields.City, Fields.StateAbbreviation,
					Fields.PostalCode, Fields.Country, Fields.Email, PrimaryPhone, MobilePhone, PrimaryPhoneExtension, contactTitle, contactName);

			// Sorted by the renamed description, with client ID breaking ties.
			return new MobileCsTableQuery("ActiveClients", expression, new[] { Expression.Ascending(GalsaVelscription), Expression.Ascending(Fields.ClientId) });
		}

		/// <summary>
		/// This table returns the primary contact addresses of all active clients
		/// which have changed since the last check.
		/// </summary>
		/// <param name="lastCheckedUtc"></param>
		/// <returns></returns>
		public static Expression ActiveClientsAddresses(DateTime lastCheckedUtc)
		{
			// The >= comparison is inclusive, so an address updated exactly at lastCheckedUtc is
			// returned again on the next check.
			var addressesByClient = ActiveClientsBase()
				.AddPrimaryContactAddress()
				.Restrict(new FieldReference("address_update_date_utc") >= lastCheckedUtc)
				.Rename(Fields.Description, GalsaVelscription)
				.DropAllBut(GalsaVelscription, Fields.ClientId, Fields.Address1, Fields.Address2,
					Fields.City, Fields.StateAbbreviation, Fields.PostalCode, Fields.Country);

			return addressesByClient;
		}

		/// <summary>
		/// Returns the active client IDs/keys in one table
		/// </summary>
		/// <returns></returns>
		private static MobileCsTableQuery ActiveClientIds()
		{
			// Only the ID and key columns are kept, giving a compact lookup table of active
			// clients.
			var activeClients = ActiveClientsBase().DropAllBut(Fields.ClientId, Fields.ClientKey);

			return new MobileCsTableQuery("ActiveClientIds", activeClients);
		}

		/// <summary>
		/// This returns uncleared interactions for active clients in one table.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		private static MobileCsTableQuery UnclearedInteractionsByActiveClient(IDataService dataService)
		{
			FieldReference datedUtc = new FieldReference("date_utc");
			FieldReference dated = new FieldReference("date");
			FieldReference message = new FieldReference("message");
			FieldReference interactionTypeName = new FieldReference("type");

			// Inner joins through the interaction-client link and then to active client keys keep
			// only interactions tied to at least one active client.
			var expression = UnclearedInteractionsBase().DropAllBut(Fields.ContactList, dated, datedUtc, Fields.Subject, message, interactionTypeName, Fields.InteractionKey)
				.Join(Entities.InteractionClient.DropAllBut(Fields.InteractionKey, Fields.ClientKey), new[] { Fields.InteractionKey })
				.Join(ActiveClientsBase().DropAllBut(Fields.ClientKey), new[] { Fields.ClientKey });

			// Newest first by date; the post-processor then replaces the date value with local
			// time derived from date_utc.
			return new MobileCsTableQuery("UnclearedInteractionsByActiveClient", expression,
				new[] { Expression.Descending(dated) },
				GetRemoveMessageCharsAndConvertTimeProcessor(dataService, dated.Name, datedUtc.Name));
		}

		/// <summary>
		/// Returns a PostProcessor which will convert the specified dateColumn to local time
		/// and remove characters in the message column that can't be rendered in xml.
		/// </summary>
		/// <param name="dataService"></param>
		/// <param name="dateColumn"></param>
		/// <param name="dateColumnUtc"></param>
		/// <returns></returns>
		[NotNull]
		private static PostProcessor GetRemoveMessageCharsAndConvertTimeProcessor([NotNull] IDataService dataService, string dateColumn, string dateColumnUtc)
		{
			// The combined processor declares message plus the time processor's columns as
			// required.
			var convertTimeProcessor = GetConvertColumnToLocalTimeProcessor(dataService, dateColumn, dateColumnUtc);
			return new PostProcessor(new[] { "message" }.Concat(convertTimeProcessor.RequiredColumns), table =>
			{
				// Characters are cleaned before the date conversion runs; the two steps touch
				// different columns, so their order does not change the result.
				RemoveInvalidMessageChars(table);
				convertTimeProcessor.PostProcessingMethod(table);
			});
		}

		/// <summary>
		/// An uncleared interactions query resulting in columns compatible with the PRCS Mobile API.
		/// </summary>
		/// <returns></returns>
		public static Expression UnclearedInteractionsBase()
		{
			// Output column names; date_utc starts as a copy of date so the post-processor can
			// later overwrite date with local time while keeping the UTC value.
			FieldReference clientList = new FieldReference("client_list");
			FieldReference priorityDescription = new FieldReference("priority_description");
			FieldReference dated = new FieldReference("date");
			FieldReference datedUtc = new FieldReference("date_utc");
			FieldReference message = new FieldReference("message");
			FieldReference interactionTypeName = new FieldReference("type");

			// Inner joins to interaction type and priority drop interactions with no match, while
			// the left join to phone numbers keeps interactions without one and leaves the phone
			// columns empty. For example, an entry stored at 15:00 UTC appears in date and
			// date_utc as 15:00 here; after post-processing in a UTC-5 zone, date becomes 10:00
			// and date_utc stays 15:00.
			return Entities.Interaction.Restrict(!Fields.Cleared)
				.Join(Entities.InteractionType.DropAllBut(Fields.Description, Fields.InteractionTypeKey)
				.Rename(Fields.Description, interactionTypeName), new[] { Fields.InteractionTypeKey })
				.Join(Entities.Priority.DropAllBut(Fields.PriorityKey, Fields.Description)
				.Rename(Fields.Description, priorityDescription), new[] { Fields.PriorityKey })
				.LeftJoin(Entities.InteractionPhoneNumber
					.Rename(Fields.PhoneNumber, PrimaryPhone)
					.Rename(Fields.Extension, PrimaryPhoneExtension)
					.DropAllBut(Fields.InteractionKey, PrimaryPhone, PrimaryPhoneExtension), new[] { Fields.InteractionKey })
				.Rename(Fields.OfList, clientList)
				.Rename(Fields.EntryDateUtc, dated)
				.Rename(Fields.Body, message)
				.DropAllBut(Fields.InteractionKey, Fields.InteractionTypeKey, dated, interactionTypeName, Fields.StaffList, clientList, Fields.ContactList, priorityDescription, Fields.Subject, message, PrimaryPhone, PrimaryPhoneExtension)
				.Extend(datedUtc, dated);  // Make a dummy to be converted to local time.
		}

		/// <summary>
		/// This table returns uncleared interactions.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		private static MobileCsTableQuery UnclearedInteractions(IDataService dataService)
		{
			FieldReference clientList = new FieldReference("client_list");
			FieldReference priorityDescription = new FieldReference("priority_description");
			FieldReference dated = new FieldReference("date");
			FieldReference datedUtc = new FieldReference("date_utc");
			FieldReference message = new FieldReference("message");
			FieldReference interactionTypeName = new FieldReference("type");

			// Keeps the full column set of the base, including phone and client list, unlike the
			// per-client and per-staff variants.
			var expression = UnclearedInteractionsBase().DropAllBut(Fields.InteractionKey, dated, datedUtc, interactionTypeName, Fields.StaffList, clientList, Fields.ContactList, priorityDescription, Fields.Subject, message, PrimaryPhone, PrimaryPhoneExtension);

			// Sorted by interaction key, not by date, unlike the other interaction tables.
			return new MobileCsTableQuery("UnclearedInteractions", expression, new[] { Expression.Ascending(Fields.InteractionKey) }, GetRemoveMessageCharsAndConvertTimeProcessor(dataService, dated.Name, datedUtc.Name));
		}

		/// <summary>
		/// This method removes non-printable characters from the message column.
		/// </summary>
		/// <param name="table"></param>
		private static void RemoveInvalidMessageChars(DataTable table)
		{
			// Remove control characters (except TAB, NL, CR) so the reader can read the data!
			var rowsHavingInvalidChars = table.Rows.OfType<DataRow>().Where(d => ((string)d["message"]).IndexOfAny(nonPrintableList) != -1);
			// Each listed character is replaced one at a time, and every replacement is a single
			// space, so message length is kept: a 12-character message stays 12 characters. The
			// filter casts each message to string, so every row must hold a string in the message
			// column.
			foreach (var row in rowsHavingInvalidChars)
			{
				foreach (var r in nonPrintableList)
				{
					row["message"] = ((string)row["message"]).Replace(r, ' ');
				}
			}
			// AcceptChanges marks the edited rows as unchanged, so the cleanup does not show up as
			// pending row changes.
			table.AcceptChanges();
		}

		/// <summary>
		/// This table returns the active staff IDs/keys as one table.
		/// </summary>
		/// <returns></returns>
		private static MobileCsTableQuery ActiveStaffIds()
		{
			// Last name is kept along with ID and key, giving the client a sortable staff lookup.
			var activeStaff = ActiveStaffBase()
				.DropAllBut(Fields.StaffId, Fields.LastName, Fields.StaffKey);

			return new MobileCsTableQuery("ActiveStaffIds", activeStaff);
		}

		/// <summary>
		/// This table returns each active staff member along with additional information about
		/// the staff member.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		public static MobileCsTableQuery ActiveStaff(IDataService dataService)
		{
			// Output names for the computed per-staff columns; returning starts as a copy of the
			// UTC returning date and becomes local time in post-processing.
			FieldReference billableHours = new FieldReference("billable_hours");
			FieldReference availability = new FieldReference("staff_availability");
			FieldReference fullName = new FieldReference("full_name");
			FieldReference shortStatus = new FieldReference("short_status");
			FieldReference assignedProjectCount = new FieldReference("project_count");
			FieldReference idleTime = new FieldReference("idle_minutes");
			TableReference sessionTable = new TableReference("User_Session");
			FieldReference phoneMessageCount = new FieldReference("phone_message_count");
			FieldReference notificationCount = new FieldReference("notification_count");
			FieldReference returnedDateLocalTime = new FieldReference("returning");
			FieldReference returnedDate = Fields.ReturningUtc;
			FieldReference taskCount = new FieldReference("task_count");

			// Each LeftJoin adds per-staff aggregates while keeping staff with no matching rows,
			// and the CoalesceField that follows turns their missing counts and totals into 0.
			// Idle minutes are the minimum over sessions whose status key is 1, so 10 gives
			// availability "in" and 20 gives "out". Sheet entries are limited to time entries
			// dated within the firm's period bounds. For example, 3 billable hours totalling 100
			// and 2 other hours totalling 50 give total 5, billable 3 and billable amount 100.
			var query = ActiveStaffBase()
				.DropAllBut(Fields.ContactKey, Fields.StaffKey, Fields.StaffId, fullName, Fields.LastName, Fields.Photograph)
				.AddPrimaryContactPhone()
				.AddMobileContactPhone()
				.AddPrimaryContactEmail()
				.LeftJoin(sessionTable.Restrict(Fields.UserSessionStatusKey == 1)
					.SummarizeBy(new[] { Fields.StaffKey }, idleTime.DefinedAs(Expression.Min(idleTime))), new[] { Fields.StaffKey })
				.LeftJoin(Entities.StaffLocator
					.DropAllBut(Fields.StaffKey, Fields.StaffLocatorStatusKey, Fields.Comments, returnedDate)
					.LeftJoin(Entities.StaffLocatorStatus
						.DropAllBut(Fields.StaffLocatorStatusKey, Fields.Description)
						, new[] { Fields.StaffLocatorStatusKey }), new[] { Fields.StaffKey })
				.Extend(availability, Expression.IfThenElse(idleTime < 15, "in", "out"))
				.Extend(shortStatus, Expression.Coalesce(Fields.Description, ""))
				.LeftJoin(ProjectAndTaskQueries.AssignedOrResponsibleProjectCount(), new[] { Fields.StaffKey })
				.CoalesceField(assignedProjectCount, 0)
				.LeftJoin(Entities.Interaction
					.Restrict(Fields.InteractionTypeKey == InteractionType.PhoneMessage)
					.Join(Entities.InteractionContact, new[] { Fields.InteractionKey })
					.Restrict(Fields.InteractionAssociationKey == InteractionAssociation.Contact)
					.SummarizeBy(new[] { Fields.ContactKey }, phoneMessageCount.DefinedAs(Expression.Count())), new[] { Fields.ContactKey })
				.CoalesceField(phoneMessageCount, 0)
				.LeftJoin(Entities.Task
					.Join(ProjectAndTaskQueries.CurrentlyOpenProjects().DropAllBut(Fields.ProjectKey), new[] { Fields.ProjectKey })
					.SummarizeBy(new[] { Fields.StaffKey }, taskCount.DefinedAs(Expression.Count())), new[] { Fields.StaffKey })
				.CoalesceField(taskCount, 0)
				.LeftJoin(NotificationsQueries.GetStaffNotificationCountExpression(notificationCount), new[] { Fields.StaffKey })
				.CoalesceField(notificationCount, 0)
				.LeftJoin(Entities.SheetEntry
					.Join(Entities.Firm.DropAllBut(Fields.PeriodBeginDate, Fields.PeriodEndDate))
					.Restrict(Fields.ActivityActivityMethodKey == ActivityMethod.Time
					& Fields.EntryDate >= Fields.PeriodBeginDate
					& Fields.EntryDate <= Fields.PeriodEndDate)
					.SummarizeBy(new[] { Fields.StaffKey }, Fields.TotalHours.DefinedAs(Expression.Sum(Fields.Units)),
						billableHours.DefinedAs(Expression.Sum(Expression.IfThenElse(Fields.ActivityActivityClassKey == ActivityClass.Billable, Fields.Units, 0))),
						Fields.BillableAmount.DefinedAs(Expression.Sum(Expression.IfThenElse(Fields.ActivityActivityClassKey == ActivityClass.Billable, Fields.Amount, 0)))
					), new[] { Fields.StaffKey })
				.CoalesceField(Fields.TotalHours, 0)
				.CoalesceField(billableHours, 0)
				.CoalesceField(Fields.BillableAmount, 0)
				.Extend(returnedDateLocalTime, returnedDate)
				.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.LastName, fullName, Fields.Photograph, Fields.Email,
							PrimaryPhone, PrimaryPhoneExtension, MobilePhone, availability, shortStatus, returnedDate,
							returnedDateLocalTime, assignedProjectCount, phoneMessageCount, taskCount, notificationCount,
							Fields.TotalHours, billableHours, Fields.BillableAmount);


			// Sorted by last name, with staff ID breaking ties; the processor fills returning from
			// the UTC returning column.
			return new MobileCsTableQuery("ActiveStaff", query,
				new[]
				{
					Expression.Ascending(Fields.LastName),
					Expression.Ascending(Fields.StaffId)
				},
				GetConvertColumnToLocalTimeProcessor(dataService, returnedDateLocalTime.Name, returnedDate.Name));
		}

		/// <summary>
		/// This table holds the time recap for each active staff member.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		private static MobileCsTableQuery TimeRecapByStaff(IDataService dataService)
		{
			// The whole week range containing the current machine-local time; when the calculator
			// gives no range, no query is built and null is returned.
			var nullableRange = CalendarRangeCalculator.CalculateWholeRange(CalendarRangeKind.Week, 0, DateTime.Now, DayOfWeek.Saturday);

			if (!nullableRange.HasValue)
			{
				return null;
			}
			// The inner join to active staff drops recap rows of inactive staff, and the renames
			// give the three totals their output column names.
			var timeRecapExpression = Entities.StaffTimeRecap
				.Restrict(Fields.EntryDate.Between(nullableRange.Value))
				.Join(ActiveStaffBase().DropAllBut(Fields.LastName, Fields.StaffId, Fields.StaffKey), new[]
				{
					Fields.StaffKey
				})
				.Rename(Fields.BillableTotal, _billable)
				.Rename(Fields.NonbillableTotal, _nonbillable)
				.Rename(Fields.AdministrativeTotal, _administrative)
				.DropAllBut(Fields.LastName, Fields.StaffKey, Fields.EntryDate, _billable, _nonbillable, _administrative, Fields.TotalHours);

			// Sorted by entry date so each staff member's days come out in date order.
			return new MobileCsTableQuery("TimeRecapByStaff", timeRecapExpression, new[] { Expression.Ascending(Fields.EntryDate) });
		}

		/// <summary>
		/// This table returns the phone messages for staff uncleared in interactions.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		private static MobileCsTableQuery PhoneMessagesByStaff(IDataService dataService)
		{
			FieldReference message = new FieldReference("message");
			FieldReference messageType = new FieldReference("type");
			FieldReference dated = new FieldReference("date");
			FieldReference datedUtc = new FieldReference("date_utc");

			// Keeps uncleared phone messages whose contact association belongs to an active staff
			// member, and adds that member's last name and key to each row.
			var phoneMessage = UnclearedInteractionsBase()
				.Restrict(Fields.InteractionTypeKey == InteractionType.PhoneMessage)
				.Join(Entities.InteractionContact
					.Join(ActiveStaffBase().DropAllBut(Fields.ContactKey, Fields.LastName, Fields.StaffKey)
					, new[] { Fields.ContactKey })
					.Restrict(Fields.InteractionAssociationKey == InteractionAssociation.Contact)
					.DropAllBut(Fields.InteractionKey, Fields.LastName, Fields.StaffKey)
					, new[] { Fields.InteractionKey })
				.DropAllBut(Fields.LastName, Fields.StaffKey, Fields.ContactList, dated, datedUtc, Fields.InteractionKey, Fields.Subject, message, messageType);

			// Newest first; messages are cleaned and the date converted the same way as in the
			// other interaction tables.
			return new MobileCsTableQuery("PhoneMessagesByStaff", phoneMessage, new[] { Expression.Descending(dated) }, GetRemoveMessageCharsAndConvertTimeProcessor(dataService, dated.Name, datedUtc.Name));
		}


		/// <summary>
		/// This table returns the firm name.
		/// </summary>
		/// <returns></returns>
		private static MobileCsTableQuery Firm()
		{
			FieldReference firmName = new FieldReference("firm_name");

			// Only the firm name column is kept, renamed to firm_name.
			var queryExpression = Entities.Firm
				.Rename(Fields.Name1, firmName)
				.DropAllBut(firmName);

			return new MobileCsTableQuery("Firm", queryExpression);
		}

		private static MobileCsTableQuery TrueTable()
		{
			// Wraps the library's TrueTable expression under the name TrueTable.
			return new MobileCsTableQuery("TrueTable", Expression.TrueTable);
		}

		#endregion

		#endregion

		/// <summary>
		/// Get the definition for the specified named query.
		/// </summary>
		/// <param name="mobileCsQueryName"></param>
		/// <param name="dataService"></param>
		/// <returns></returns>
		public static MobileCsTableQuery GetQuery(string mobileCsQueryName, IDataService dataService)
		{
			// Unlike GetQueries, an unknown name here raises ArgumentOutOfRangeException rather
			// than KeyNotFoundException.
			Func<IDataService, MobileCsTableQuery> query;
			if (!MobileMethods.TryGetValue(mobileCsQueryName, out query))
			{
				throw new ArgumentOutOfRangeException("mobileCsQueryName");
			}
			return query(dataService);
		}

		/// <summary>
		/// Returns a post processor which which converts the specified column to a date/time in the appropriate
		/// time zone, which is the conversion time zone stored in PRCS.
		/// </summary>
		public static PostProcessor GetConvertColumnToLocalTimeProcessor(IDataService dataService, string columnName, string utcColumnName)
		{
			// The closure captures dataService and queries it when it runs, so the processor must
			// be run while that service's session is still open, as GetAllData does inside its
			// using block.
			return new PostProcessor(new[] { columnName, utcColumnName }, table =>
			{
				ConvertColumnToLocalTime(dataService, table, columnName, utcColumnName);
			});
		}

		private static void ConvertColumnToLocalTime(IDataService dataService, DataTable table, string columnName, string utcColumnName)
		{
			// A null UTC value becomes DBNull, so a staff member with no returning date keeps an
			// empty local column rather than getting a default date.
			foreach (var row in table.AsEnumerable())
			{
				row[columnName] = row.IsNull(utcColumnName) ? DBNull.Value : ConvertToLocalTime(dataService, row.Field<DateTime>(utcColumnName));
			}
			// Accepts the rewrites so the converted values are not left as pending row changes.
			table.AcceptChanges();
		}

		/// <summary>
		/// This method converts the specified UTC time to time in the PRCS conversion time zone.
		/// </summary>
		/// <param name="dataService"></param>
		/// <param name="utcTime"></param>
		/// <returns></returns>
		private static DateTime ConvertToLocalTime(IDataService dataService, DateTime utcTime)
		{
			// The time zone is looked up again on each call, so converting a table costs one
			// scalar query per non-null row.
			var timeZoneInfo = GetConversionTimeZone(dataService);
			// ConvertTimeFromUtc treats a value of Unspecified kind as UTC and throws for one of
			// Local kind.
			return TimeZoneInfo.ConvertTimeFromUtc(utcTime, timeZoneInfo);
		}

		private static TimeZoneInfo GetConversionTimeZone(IDataService dataService)
		{
			// Reads the value of the named database property; if no row matches, the scalar result
			// is null.
			var timeZoneIdCommand =
					Entities.DatabaseProperty
					.Restrict(Fields.PropertyName == Expression.Constant("Conversion Majority Time Zone Id"))
					.DropAllBut(Fields.PropertyValue);
			var timeZoneId = dataService.QueryScalar(timeZoneIdCommand) as string;

			// A missing or non-string value falls back to the host machine's local zone; an ID
			// that names no zone on the host makes FindSystemTimeZoneById throw
			// TimeZoneNotFoundException.
			if (timeZoneId != null)
			{
				return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
			}
			return TimeZoneInfo.Local;
		}

		/// <summary>
		/// The extra Add overload lets the collection initializer above take builders with no
		/// parameters: each one is wrapped in a lambda that ignores the data service.
		/// </summary>
		private sealed class QueryBuilderDictionary : Dictionary<string, Func<IDataService, MobileCsTableQuery>>
		{
			public void Add(string queryName, Func<MobileCsTableQuery> builder)
			{
				base.Add(queryName, ds => builder());
			}
		}
	}
}
