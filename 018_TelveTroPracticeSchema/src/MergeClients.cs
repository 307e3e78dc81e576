/*
 * Merges one client into another by rewriting keys in ADO.NET DataSets and then handing the
 * changes to the data service. GetMergeData loads, in one batch, every row that refers to either
 * client or the source client's contact, plus two mapping results. One pairs source engagements
 * with destination engagements that share a template; the other pairs source service charge ledger
 * entries with destination service charges on the same entry date. Merge checks keys, office
 * rights, client class and open tracked schedule items, then calls the Update helpers, which
 * consult the two mapping tables as shared state. It collects every row to remove in a second
 * DataSet as Deleted rows and sends the updates first and the deletions second, returning a
 * localized message or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;

/* Client Merge Algorithm
 * 
 * Any dependent row with a that has a client_KEY needs to have that client_KEY replaced with the new
 * merged-to client_KEY.
 *      - Client (Client, ScheduleItem, AdditionalContact, FileTransfer, InteractionContact, RecordedEvent,
 *                SheetEntry, IntegrationSheetEntry)
 *      - Ledger_Entry (through a temporary table in the Integration Service Charge Merge)
 * 
 * Any dependent row with a that has an engagement_KEY needs to have that engagement_KEY replaced if a 
 * duplicate engagement exists on the destination client (matching is done using engagement_template_KEY).
 *      - Engagement, ScheduleItem, SheetEntry, IntegrationSheetEntry
 * 
 * Any engagement that cannot be matched with an engagement on the destination client gets its client_KEY
 * replaced.
 *      - Engagement
 * 
 * Schedule_Items with a tracking_description that have a null or terminated engagement need to be closed,
 * and the tracking_description replaced with 998.
 * 
 * Any Service Charge that has a fee for the same date on the source and destination clients must be removed,
 * and iff new Ledger Entry Service Charges are created on the destination client, they must be added.
 * 
 * Ledger_Entry_Service_Charge maps to Ledger_Entry in both service_charge_ledger_entry_KEY and past_due_ledger_entry_KEY,
 *   so the Integrated Service Fee algorithm applies.
 * 
 * Ledger_Entry_Application maps to Ledger_Entry in from_ledger_entry_KEY only, so the Integrated Service Fee algorithm
 *   applies for only that column.
 * 
 * Link_Group is polymorphic. Any row with table_information_KEY = Client.table_information_KEY for the source client,
 *    or table_information_KEY = Engagement.table_information_KEY for a source engagement that is duplicated on the
 *    destination client, is deleted together with its Link and Interaction_Link rows.
 * 
 * Custom_Value is also polymorphic, and the rows associated with TableInfo.Client for the source Client and with
 *     TableInfo.Engagement for its duplicated engagements are deleted.
 * 
 * Contact_Address, Contact_Contact_Category, Contact_Email, and Contact_Phone rows of the source Contact are deleted.
 * 
 * See the implementation below for how this algorithm is carried out.
 */
namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Static merge entry point; its only fields are immutable names and field references, so no
	/// state carries over from one merge to the next.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502: AvoidExcessiveComplexity")]
	public static class MergeClients
	{
		#region MergeClients

		/// <summary>
		/// Name under which GetMergeData returns the engagement pairing result; lookups into it use
		/// the source engagement key, and Merge removes it before the data service update.
		/// </summary>
		public const string EngagementMappingTableName = "EngagementMapping";
		/// <summary>
		/// Name of the result pairing each source service charge ledger entry with the
		/// destination's service charge of the same entry date; it holds no persistable rows and is
		/// removed before the update.
		/// </summary>
		private const string ServiceChargeLedgerEntryMappingTableName = "ServiceChargeMapping";

		/// <summary>
		/// Destination engagement columns get a destination_ prefix so they can sit beside the
		/// source engagement's own key and status in one joined mapping row.
		/// </summary>
		private static readonly FieldReference _destinationEngagementKeyField = Fields.EngagementKey.Prefix("destination_");
		private static readonly FieldReference _destinationEngagementStatusKeyField = Fields.EngagementStatusKey.Prefix("destination_");
		/// <summary>
		/// Computed mapping column, true when the source engagement is not inactive but its matched
		/// destination engagement is, meaning work moved onto it lands on an inactive engagement.
		/// </summary>
		private static readonly FieldReference _engagementBecomingInactiveField = new FieldReference("engagement_becoming_inactive");
		/// <summary>
		/// Destination service charge key and amount are renamed so the same-date join keeps them
		/// alongside the source entry's own ledger_entry_KEY and amount.
		/// </summary>
		private static readonly FieldReference _serviceChargeDestinationLedgerEntryKey = Fields.LedgerEntryKey.Prefix("service_charge_destination_");
		private static readonly FieldReference _serviceChargeDestinationAmount = Fields.Amount.Prefix("service_charge_destination_");

		/// <summary>
		/// Retrieves aggregated count of "Schedule_Items" that need to close, grouped by Schedule_Item type.
		/// </summary>
		/// <param name="dataService">Data service</param>
		/// <param name="countColumn">Column name to use for count</param>
		/// <param name="sourceClientKeys">The source client key(s)</param>
		/// <param name="destinationClientKey">The destination client key</param>
		public static DataTable GetScheduleItemsThatNeedToClose(ICommonDataService dataService, string countColumn, IEnumerable<int> sourceClientKeys,
			int destinationClientKey)
		{
			// The caller chooses the name of the count column in the returned table.
			var count = new FieldReference(countColumn);
			// Starts from source-client schedule items, maps each to its engagement's template,
			// and left-joins the destination engagements with that template. Items without an
			// engagement or match survive with null status. An item is kept when it is open, has a
			// tracking description, and either the destination client or a matched destination
			// engagement is inactive. The rows are then counted per schedule item type. An item
			// whose template matches several destination engagements yields one joined row per
			// match before the filter.
			var query = Entities.ScheduleItem.Restrict(Fields.ClientKey.In(ToExpressionList(sourceClientKeys)))
				.DropAllBut(Fields.ScheduleItemTypeKey, Fields.ClientKey, Fields.EngagementKey, Fields.TrackingDescriptionKey, Fields.IsOpen)
				// There is a join using engagement_key in Update_Schedule_Item_Trigger, so just do a left join to cover NULLs.
				.LeftJoin(Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey), Fields.EngagementKey)
				// There may be multiple records per engagement template key (may be 0 or more).
				.LeftJoin(Entities.Engagement.Restrict(Fields.ClientKey == destinationClientKey).DropAllBut(Fields.EngagementTemplateKey, Fields.EngagementStatusKey),
					Fields.EngagementTemplateKey)
				// This join is merely to ensure there's only one record returned
				.Join(Entities.Client.Restrict(Fields.ClientKey == destinationClientKey).DropAllBut(Fields.ClientStatusKey))
				.Restrict(Fields.TrackingDescriptionKey.IsNotNull() & Fields.IsOpen &
					(Fields.ClientStatusKey == ClientStatus.Inactive | Fields.EngagementStatusKey == EngagementStatus.Inactive))
				.SummarizeBy(new[] { Fields.ScheduleItemTypeKey }, count.DefinedAs(Expression.Count()));
			// The summarized result is returned as a table named Schedule_Item.
			return dataService.QueryTable("Schedule_Item", query);
		}

		/// <summary>
		/// Returns String.Empty on success or when nothing changed, otherwise a localized message;
		/// validation failures return before any row is modified. When ignoreStatusErrors is true,
		/// open tracked schedule items that land on something inactive are closed instead of
		/// blocking the merge.
		/// </summary>
		public static string Merge(ICommonDataService dataService, int sourceClientKey, int destinationClientKey, bool ignoreStatusErrors)
		{
			// Every message and table caption in the merge is localized with this culture.
			CultureInfo cultureInfo = dataService.LanguageProvider.Language;

			// Merging a client into itself is rejected before anything is queried.
			if (sourceClientKey == destinationClientKey)
			{
				return StringFormatter.Format(PracticeSchemaStrings.MergeClients_FromAndToClientMergeError(cultureInfo), new[] { "<Client>" });
			}

			// All tables come from a single batch; GetTable throws InvalidOperationException when
			// a named result is absent, so a missing table surfaces as an exception rather than a
			// returned message.
			DataSet mergeDataSet = GetMergeData(dataService, sourceClientKey, destinationClientKey);

			DataTable clientTable = GetTable(dataService, mergeDataSet, "Client");
			DataTable engagementMappingTable = GetTable(dataService, mergeDataSet, EngagementMappingTableName);
			DataTable engagementTable = GetTable(dataService, mergeDataSet, "Engagement");
			DataTable scheduleItemTable = GetTable(dataService, mergeDataSet, "Schedule_Item");
			DataTable additionalContactTable = GetTable(dataService, mergeDataSet, "Additional_Contact");
			DataTable fileTransferTable = GetTable(dataService, mergeDataSet, "File_Transfer");
			DataTable interactionContactTable = GetTable(dataService, mergeDataSet, "Interaction_Contact");
			DataTable recordedEventTable = GetTable(dataService, mergeDataSet, "Recorded_Event");
			DataTable sheetEntryTable = GetTable(dataService, mergeDataSet, "Sheet_Entry");
			DataTable integrationSheetEntryTable = GetTable(dataService, mergeDataSet, "Integration_Sheet_Entry");
			DataTable serviceChargeMappingTable = GetTable(dataService, mergeDataSet, ServiceChargeLedgerEntryMappingTableName);
			DataTable ledgerEntryTable = GetTable(dataService, mergeDataSet, "Ledger_Entry");
			DataTable ledgerEntryServiceChargeTable = GetTable(dataService, mergeDataSet, "Ledger_Entry_Service_Charge");
			DataTable ledgerEntryApplicationTable = GetTable(dataService, mergeDataSet, "Ledger_Entry_Application");
			DataTable linkGroupTable = GetTable(dataService, mergeDataSet, "Link_Group");
			DataTable linkTable = GetTable(dataService, mergeDataSet, "Link");
			DataTable interactionLinkTable = GetTable(dataService, mergeDataSet, "Interaction_Link");
			DataTable customValueTable = GetTable(dataService, mergeDataSet, "Custom_Value");
			DataTable contactAddressTable = GetTable(dataService, mergeDataSet, "Contact_Address");
			DataTable contactContactCategoryTable = GetTable(dataService, mergeDataSet, "Contact_Contact_Category");
			DataTable contactEmailTable = GetTable(dataService, mergeDataSet, "Contact_Email");
			DataTable contactPhoneTable = GetTable(dataService, mergeDataSet, "Contact_Phone");

			// The loaded Client table also holds other clients that refer to the source, so a
			// primary key is set to let Rows.Find pick out the two merge clients by key.
			clientTable.PrimaryKey = new[] { clientTable.Columns["client_KEY"] };
			// Find returns null when no row for the source key was loaded, which is reported as a
			// message rather than thrown.
			DataRow sourceClientRow = clientTable.Rows.Find(sourceClientKey);
			if (sourceClientRow == null)
			{
				return StringFormatter.Format(PracticeSchemaStrings.MergeClients_FromClientNoLongerExists(cultureInfo), new[] { "<Client>" });
			}

			DataRow destinationClientRow = clientTable.Rows.Find(destinationClientKey);
			if (destinationClientRow == null)
			{
				return StringFormatter.Format(PracticeSchemaStrings.MergeClients_ToClientNoLongerExists(cultureInfo), new[] { "<Client>" });
			}

			// Each client's office must pass the rights check on its own. The office key is read
			// lazily through a lambda and may be null.
			if (!TableModules.Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_Client_Merge_MOSS, Privileges.CSP_Data_Client_Merge_MOSO,
				 () => sourceClientRow.Field<int?>("office_KEY")) ||
				!TableModules.Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_Client_Merge_MOSS, Privileges.CSP_Data_Client_Merge_MOSO,
					() => destinationClientRow.Field<int?>("office_KEY")))
			{
				return StringFormatter.Format(PracticeSchemaStrings.Client_Merge_Security_Error(cultureInfo), new[] { "<Clients>", "<Offices>" });
			}

			// Firm-wide setting read once; it decides below which sheet entries get their
			// amount_is_overridden flag set.
			bool sheetApprovalRequired =
				(bool)dataService.QueryScalar(Entities.Firm.DropAllBut(Fields.RequireSheetApproval));

			// Keys must be set before the helpers run, because they rely on Rows.Find and
			// primary-key uniqueness. Because the destination key is renamed, the engagement
			// mapping key column holds the source engagement key. Likewise, the service charge
			// mapping key is the source ledger entry key.
			SetPrimaryKey(EngagementEntity.Instance, engagementMappingTable);
			SetPrimaryKey(EngagementEntity.Instance, engagementTable);
			SetPrimaryKey(ScheduleItemEntity.Instance, scheduleItemTable);
			SetPrimaryKey(AdditionalContactEntity.Instance, additionalContactTable);
			SetPrimaryKey(FileTransferEntity.Instance, fileTransferTable);
			SetPrimaryKey(InteractionContactEntity.Instance, interactionContactTable);
			SetPrimaryKey(RecordedEventEntity.Instance, recordedEventTable);
			SetPrimaryKey(SheetEntryEntity.Instance, sheetEntryTable);
			SetPrimaryKey(IntegrationSheetEntryEntity.Instance, integrationSheetEntryTable);
			SetPrimaryKey(LedgerEntryEntity.Instance, serviceChargeMappingTable);
			SetPrimaryKey(LedgerEntryEntity.Instance, ledgerEntryTable);
			SetPrimaryKey(LedgerEntryServiceChargeEntity.Instance, ledgerEntryServiceChargeTable);
			SetPrimaryKey(LedgerEntryApplicationEntity.Instance, ledgerEntryApplicationTable);
			SetPrimaryKey(LinkGroupEntity.Instance, linkGroupTable);
			SetPrimaryKey(LinkEntity.Instance, linkTable);
			SetPrimaryKey(InteractionLinkEntity.Instance, interactionLinkTable);
			SetPrimaryKey(CustomValueEntity.Instance, customValueTable);
			SetPrimaryKey(ContactAddressEntity.Instance, contactAddressTable);
			SetPrimaryKey(ContactContactCategoryEntity.Instance, contactContactCategoryTable);
			SetPrimaryKey(ContactEmailEntity.Instance, contactEmailTable);
			SetPrimaryKey(ContactPhoneEntity.Instance, contactPhoneTable);

			// Class and status are read as enum values directly from the key columns; a null there
			// makes Field<T> throw.
			var sourceClientClass = sourceClientRow.Field<ClientClass>("client_class_KEY");
			var destinationClientClass = destinationClientRow.Field<ClientClass>("client_class_KEY");

			// Administrative clients can only merge with administrative clients. For example,
			// administrative into regular fails, regular into administrative fails, and regular
			// into regular passes.
			if (sourceClientClass == ClientClass.Administrative && destinationClientClass != ClientClass.Administrative ||
			    sourceClientClass != ClientClass.Administrative && destinationClientClass == ClientClass.Administrative)
			{
				return StringFormatter.Format(PracticeSchemaStrings.MergeClients_AdministrativeClientError(cultureInfo), new[] { "<Clients>" });
			}

			var sourceClientStatus = sourceClientRow.Field<ClientStatus>("client_status_KEY");
			var destinationClientStatus = destinationClientRow.Field<ClientStatus>("client_status_KEY");

			// True only when an active client merges into an inactive one. For example, source
			// active and destination inactive gives true, while both inactive gives false, since
			// nothing the source owned was active.
			bool destinationClientBecomingInactive = sourceClientStatus != ClientStatus.Inactive &&
				destinationClientStatus == ClientStatus.Inactive;

			// The same rule that UpdateScheduleItems applies is checked here first without
			// changing rows, so a refusal leaves both DataSets untouched.
			if (!ignoreStatusErrors && HasScheduleItemsBecomingInactive(scheduleItemTable, destinationClientBecomingInactive, engagementMappingTable))
			{
				return StringFormatter.Format(PracticeSchemaStrings.MergeClients_OpenScheduleItemError(cultureInfo), new[] { "<ScheduleItem>" });
			}

			// Contact keys are required; they drive the contact-based rewrites and the contact
			// detail deletions.
			int sourceContactKey = sourceClientRow.Field<int>("contact_KEY");
			int destinationContactKey = destinationClientRow.Field<int>("contact_KEY");

			// Every call from here to UpdateEngagements rewrites rows in place in mergeDataSet.
			// UpdateMappedServiceCharges adds destination ledger rows after UpdateLedgerEntries
			// has processed the source rows.
			UpdateClients(clientTable, sourceClientKey, destinationClientKey, sourceContactKey, destinationContactKey);
			UpdateScheduleItems(scheduleItemTable, sourceClientKey, destinationClientKey, destinationClientBecomingInactive, engagementMappingTable, 
				sourceContactKey, destinationContactKey);
			UpdateAdditionalContacts(dataService, additionalContactTable, sourceContactKey, destinationContactKey);
			UpdateFileTransfers(dataService, fileTransferTable, sourceContactKey, destinationContactKey);
			UpdateInteractionContacts(dataService, interactionContactTable, sourceContactKey, destinationContactKey);
			UpdateRecordedEvents(dataService, recordedEventTable, destinationClientKey);
			UpdateSheetEntries(dataService, sheetEntryTable, destinationClientKey, engagementMappingTable, sheetApprovalRequired);
			UpdateIntegrationSheetEntries(dataService, integrationSheetEntryTable, destinationClientKey, engagementMappingTable, sheetApprovalRequired);
			UpdateLedgerEntries(dataService, ledgerEntryTable, sourceClientKey, destinationClientKey);
			UpdateMappedServiceCharges(dataService, serviceChargeMappingTable, ledgerEntryTable, destinationClientKey);
			// The returned rows had their amounts folded into an existing service charge row. They
			// are deleted only further down so the current pass can still read them.
			IEnumerable<DataRow> extraLedgerEntryServiceChargeRows =
				UpdateMappedLedgerEntryServiceCharges(dataService, serviceChargeMappingTable, ledgerEntryServiceChargeTable);
			UpdateLedgerEntryApplications(dataService, serviceChargeMappingTable, ledgerEntryApplicationTable);
			UpdateEngagements(engagementTable, destinationClientKey, destinationClientBecomingInactive);

			// Second DataSet holding only deletions. It is submitted after the updates have moved
			// every reference off the rows it removes.
			var deleteMergeDataset = new DataSet
			{
				Locale = CultureInfo.InvariantCulture
			};

			// DataSet.Merge copies the row with its Unchanged state, so the Delete below marks it
			// Deleted instead of dropping it. The original row stays untouched in mergeDataSet.
			deleteMergeDataset.Merge(new[] { sourceClientRow });

			// The merged source client is the only row in this new Client table.
			DataRow deleteClientRow = deleteMergeDataset.Tables["Client"].Rows[0];
			DataRow deleteAddContactRow = AddContactRow(sourceContactKey, deleteMergeDataset);

			deleteClientRow.Delete();
			deleteAddContactRow.Delete();

			// Source engagements that have a same-template twin on the destination are not moved;
			// they are recreated here as Deleted rows.
			DeleteUnmovedEngagements(deleteMergeDataset, engagementMappingTable);

			// Each loaded table is moved wholesale into the delete set and all its rows are marked
			// Deleted, so they go out with the second update. Interaction_Link and Link are moved
			// before Link_Group.
			MoveTable(interactionLinkTable, deleteMergeDataset);
			DeleteRows(interactionLinkTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_InteractionLink(cultureInfo), new[] { "<Interaction>" }));
			MoveTable(linkTable, deleteMergeDataset);
			DeleteRows(linkTable, PracticeSchemaStrings.MergeClients_TableCaption_Link(cultureInfo));
			MoveTable(linkGroupTable, deleteMergeDataset);
			DeleteRows(linkGroupTable, PracticeSchemaStrings.MergeClients_TableCaption_LinkGroup(cultureInfo));

			MoveTable(customValueTable, deleteMergeDataset);
			DeleteRows(customValueTable, PracticeSchemaStrings.MergeClients_TableCaption_CustomValue(cultureInfo));

			MoveTable(contactAddressTable, deleteMergeDataset);
			DeleteRows(contactAddressTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_ContactAddress(cultureInfo), new[] { "<Contact>" }));
			MoveTable(contactContactCategoryTable, deleteMergeDataset);
			DeleteRows(contactContactCategoryTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_ContactContactCategory(cultureInfo), new[] { "<Contact>", "<ContactCategory>" }));
			MoveTable(contactEmailTable, deleteMergeDataset);
			DeleteRows(contactEmailTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_ContactEmail(cultureInfo), new[] { "<Contact>" }));
			MoveTable(contactPhoneTable, deleteMergeDataset);
			DeleteRows(contactPhoneTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_ContactPhone(cultureInfo), new[] { "<Contact>" }));

			// These rows stay in mergeDataSet, so their deletion travels with the first update
			// alongside the increased amount on the row that absorbed them.
			foreach (DataRow r in extraLedgerEntryServiceChargeRows)
			{
				r.Delete();
			}

			// Source same-date service charge entries are deleted in the second update. By then
			// their Ledger_Entry_Service_Charge and Ledger_Entry_Application references have been
			// repointed to the destination entries.
			DeleteUnmovedServiceChargeLedgerEntries(dataService, deleteMergeDataset, serviceChargeMappingTable);

			// When no row changed in either set, nothing is sent and success is returned.
			if (mergeDataSet.HasChanges() || deleteMergeDataset.HasChanges())
			{
				// The mapping tables are query results, not persistable tables, and are dropped
				// before the set goes to the data service.
				mergeDataSet.Tables.Remove(engagementMappingTable);
				mergeDataSet.Tables.Remove(serviceChargeMappingTable);
				MarkAsMerge(mergeDataSet);
				MarkAsMerge(deleteMergeDataset);

				// If the first update reports errors, the delete update is skipped, so the source
				// client and its rows are not deleted.
				mergeDataSet = dataService.Update(mergeDataSet);

				if (mergeDataSet.HasErrors)
				{
					return GetErrors(dataService, mergeDataSet);
				}

				// A failure here is reported with the source-delete message followed by the row
				// errors.
				deleteMergeDataset = dataService.Update(deleteMergeDataset);
				if (deleteMergeDataset.HasErrors)
				{
					return StringFormatter.Format(PracticeSchemaStrings.MergeClients_SourceDeleteError(cultureInfo),
						new[] { "<Client>", Environment.NewLine, GetErrors(dataService, deleteMergeDataset) });
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Adds the merge_in_progress flag only to tables with pending changes.
		/// ExtendedProperties.Add throws on a table already flagged, so each set is marked once.
		/// </summary>
		private static void MarkAsMerge(DataSet dataSet)
		{
			foreach (DataTable dataTable in dataSet.Tables)
			{
				if (dataTable.HasChanges())
				{
					dataTable.ExtendedProperties.Add("merge_in_progress", true);
				}
			}
		}

		/// <summary>
		/// Creates a Contact table holding only the key and id columns and adds a row carrying just
		/// the contact key. AcceptChanges makes the row Unchanged, so a later Delete leaves it
		/// marked Deleted and the update issues a delete. Deleting an Added row would simply remove
		/// it.
		/// </summary>
		public static DataRow AddContactRow(int sourceContactKey, DataSet dataSet)
		{
			ContactEntity.Instance.FillSchema(dataSet, ContactEntity.ContactKeyColumnDescriptor, ContactEntity.ContactIdColumnDescriptor);
			DataTable contactTable = dataSet.Tables["Contact"];
			DataRow deleteContactRow = contactTable.NewRow();
			deleteContactRow["contact_KEY"] = sourceContactKey;
			contactTable.Rows.Add(deleteContactRow);
			deleteContactRow.AcceptChanges();
			return deleteContactRow;
		}

		/// <summary>
		/// Builds all merge queries and runs them as one batch. Later queries use
		/// Expression.PriorResult to filter on rows returned by earlier ones, so the order of the
		/// TableQuery list matters. Ledger_Entry, Ledger_Entry_Service_Charge and
		/// Ledger_Entry_Application come after ServiceChargeMapping, Link after Link_Group, and
		/// Interaction_Link after Link.
		/// </summary>
		public static DataSet GetMergeData(ICommonDataService dataService, int sourceClientKey, int destinationClientKey)
		{
			Expression sourceClientEngagements = Entities.Engagement.Restrict(Fields.ClientKey == sourceClientKey);
			Expression destinationClientEngagements = Entities.Engagement.Restrict(Fields.ClientKey == destinationClientKey);
			// Source engagements whose template also appears on the destination client are
			// duplicates that get deleted. The NotIn set below are the engagements that move to
			// the destination.
			Expression duplicateEngagementTemplates = sourceClientEngagements.Restrict(Fields.EngagementTemplateKey
				.In(destinationClientEngagements.DropAllBut(Fields.EngagementTemplateKey)));
			Expression nonDuplicateEngagementTemplates = sourceClientEngagements.Restrict(Fields.EngagementTemplateKey
				.NotIn(destinationClientEngagements.DropAllBut(Fields.EngagementTemplateKey)));
			var clientKeys = new[] { new Expression(sourceClientKey), new Expression(destinationClientKey) };

			// A small first query finds both clients' contact keys, which the batch needs for its
			// contact-based filters.
			DataTable contactTable = dataService.QueryTable(Entities.Client.Restrict(Fields.ClientKey.In(clientKeys)).DropAllBut(Fields.ClientKey, Fields.ContactKey));
			// GetContactKey yields 0 for a missing client. The batch still runs, and Merge then
			// reports the missing client.
			int sourceContactKey = GetContactKey(contactTable, sourceClientKey);
			int destinationContactKey = GetContactKey(contactTable, destinationClientKey);
			var contactKeys = new[] { new Expression(sourceContactKey), new Expression(destinationContactKey) };

			// Client loads both clients plus any client pointing at either as principal or
			// referrer, or at the source contact as billing, preferred or referring contact.
			// EngagementMapping joins destination and source engagements on template, giving one
			// row per pair; for example, source 10 and destination 20 with the same template give
			// engagement_KEY 10 and destination_engagement_KEY 20. ServiceChargeMapping joins
			// source and destination service charges on entry date. Ledger_Entry then excludes
			// those mapped source entries. Link_Group and Custom_Value pick rows of the source
			// client and its duplicated engagements.
			return dataService.QueryTables(new[] { new TableQuery("Client",
						Entities.Client.Restrict(Fields.ClientKey.In(clientKeys) |
						                         Fields.PrincipalClientKey.In(clientKeys) | Fields.ReferredByClientKey.In(clientKeys) |
						                         Fields.BillingContactKey == sourceContactKey | Fields.PreferredContactKey == sourceContactKey | Fields.ReferredByContactKey == sourceContactKey)
						                                                 .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.ClientStatusKey, Fields.ClientClassKey, Fields.OfficeKey,
						                                                         Fields.PrincipalClientKey, Fields.ReferredByClientKey, Fields.ContactKey, Fields.BillingContactKey, Fields.PreferredContactKey, Fields.ReferredByContactKey)),
					new TableQuery(EngagementMappingTableName, destinationClientEngagements
						.Rename(Fields.EngagementKey, _destinationEngagementKeyField)
						.Rename(Fields.EngagementStatusKey, _destinationEngagementStatusKeyField)
						.Join(sourceClientEngagements.DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey, Fields.EngagementStatusKey), Fields.EngagementTemplateKey)
						.Extend(_engagementBecomingInactiveField, Fields.EngagementStatusKey != EngagementStatus.Inactive & _destinationEngagementStatusKeyField == EngagementStatus.Inactive)
						.DropAllBut(Fields.EngagementKey, _destinationEngagementKeyField, _engagementBecomingInactiveField, 
							Fields.ClientKey, Fields.EngagementStatusKey, Fields.Description)),
					new TableQuery("Engagement", nonDuplicateEngagementTemplates.DropAllBut(Fields.EngagementKey,
						Fields.ClientKey, Fields.EngagementStatusKey, Fields.Description)),
					new TableQuery("Schedule_Item",
						Entities.ScheduleItem.Restrict(Fields.ClientKey == sourceClientKey | Fields.OfContactKey == sourceContactKey | Fields.WithContactKey == sourceContactKey)
							.DropAllBut(Fields.ScheduleItemKey, Fields.ClientKey, Fields.OfContactKey, Fields.WithContactKey, Fields.EngagementKey, Fields.TrackingDescriptionKey, Fields.IsOpen)),
					new TableQuery("Additional_Contact",
						Entities.AdditionalContact.Restrict(Fields.ChildContactKey.In(contactKeys) | Fields.ParentContactKey.In(contactKeys))
							.DropAllBut(Fields.AdditionalContactKey, Fields.ChildContactKey, Fields.ParentContactKey)),
					new TableQuery("File_Transfer",
						Entities.FileTransfer.Restrict(Fields.ContactContactKey == sourceContactKey |
						                               Fields.OfContactKey == sourceContactKey)
							.DropAllBut(Fields.FileTransferKey, Fields.ContactContactKey, Fields.OfContactKey)),
					new TableQuery("Interaction_Contact",
						Entities.InteractionContact.Restrict(Fields.ContactKey.In(contactKeys))
							.DropAllBut(Fields.InteractionKey, Fields.InteractionAssociationKey, Fields.ContactKey)),
					new TableQuery("Recorded_Event",
						Entities.RecordedEvent.Restrict(Fields.ClientKey == sourceClientKey)
							.DropAllBut(Fields.RecordedEventKey, Fields.ClientKey)),
					new TableQuery("Sheet_Entry",
						Entities.SheetEntry.Restrict(Fields.ClientKey == sourceClientKey)
							.DropAllBut(Fields.SheetEntryKey, Fields.StaffKey, Fields.SheetEntryTypeKey, Fields.ClientKey,
								Fields.EngagementKey, Fields.ProjectKey, Fields.TaskKey, Fields.ApprovedStaffKey, Fields.AmountIsOverridden)),
					new TableQuery("Integration_Sheet_Entry",
						Entities.IntegrationSheetEntry.Restrict(Fields.ClientKey == sourceClientKey)
							.DropAllBut(Fields.IntegrationSheetEntryKey, Fields.ClientKey, Fields.EngagementKey,
								Fields.ProjectKey, Fields.TaskKey, Fields.ApprovedStaffKey, Fields.AmountIsOverridden)),
					new TableQuery(ServiceChargeLedgerEntryMappingTableName, Entities.LedgerEntry
						.Restrict(Fields.LedgerEntryTypeKey == LedgerEntryType.ServiceCharge & Fields.ClientKey == sourceClientKey)
						.Join(Entities.LedgerEntry
								.Restrict(Fields.LedgerEntryTypeKey == LedgerEntryType.ServiceCharge & Fields.ClientKey == destinationClientKey)
								.Rename(Fields.LedgerEntryKey, _serviceChargeDestinationLedgerEntryKey).Rename(Fields.Amount, _serviceChargeDestinationAmount)
								.DropAllBut(Fields.EntryDate, _serviceChargeDestinationLedgerEntryKey, _serviceChargeDestinationAmount), Fields.EntryDate)
							.DropAllBut(Fields.LedgerEntryKey, Fields.Amount, _serviceChargeDestinationLedgerEntryKey, _serviceChargeDestinationAmount)),
					new TableQuery("Ledger_Entry",
						Entities.LedgerEntry.Restrict(Fields.ClientKey == sourceClientKey)
							.Restrict(!Fields.LedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, Fields.LedgerEntryKey).DropAllBut(Fields.LedgerEntryKey)))
							.DropAllBut(Fields.LedgerEntryKey, Fields.ClientKey, Fields.Amount)),
					new TableQuery("Ledger_Entry_Service_Charge",
						Entities.LedgerEntryServiceCharge.Restrict(
							Fields.ServiceChargeLedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, Fields.LedgerEntryKey).DropAllBut(Fields.LedgerEntryKey)) |
							Fields.ServiceChargeLedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, _serviceChargeDestinationLedgerEntryKey).DropAllBut(_serviceChargeDestinationLedgerEntryKey)) |
							Fields.PastDueLedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, Fields.LedgerEntryKey).DropAllBut(Fields.LedgerEntryKey)) |
							Fields.PastDueLedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, _serviceChargeDestinationLedgerEntryKey).DropAllBut(_serviceChargeDestinationLedgerEntryKey)))
							.DropAllBut(Fields.LedgerEntryServiceChargeKey, Fields.ServiceChargeLedgerEntryKey, Fields.PastDueLedgerEntryKey, Fields.Amount)),
					new TableQuery("Ledger_Entry_Application",
						Entities.LedgerEntryApplication.Restrict(Fields.FromLedgerEntryKey.In(Expression.PriorResult(ServiceChargeLedgerEntryMappingTableName, Fields.LedgerEntryKey).DropAllBut(Fields.LedgerEntryKey)))
							.DropAllBut(Fields.LedgerEntryApplicationKey, Fields.FromLedgerEntryKey)),
					new TableQuery("Link_Group",
						Entities.LinkGroup.Restrict(
							Fields.TableInformationKey == TableInfo.Client.TableInformationKey & Fields.RowKey == sourceClientKey |
							Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey & Fields.RowKey.In(duplicateEngagementTemplates.DropAllBut(Fields.EngagementKey)))
							.DropAllBut(Fields.LinkGroupKey, Fields.TableInformationKey, Fields.RowKey)),
					new TableQuery("Link",
						Entities.Link.Restrict(Fields.LinkGroupKey.In(Expression.PriorResult("Link_Group", Fields.LinkGroupKey).DropAllBut(Fields.LinkGroupKey)))
							.DropAllBut(Fields.LinkKey, Fields.LinkGroupKey)),
					new TableQuery("Interaction_Link",
						Entities.InteractionLink.Restrict(Fields.LinkKey.In(Expression.PriorResult("Link", Fields.LinkKey).DropAllBut(Fields.LinkKey)))
							.DropAllBut(Fields.LinkKey, Fields.InteractionKey)),
					new TableQuery("Custom_Value",
						Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.Client.TableInformationKey & Fields.RowKey == sourceClientKey |
						                              Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey & Fields.RowKey.In(duplicateEngagementTemplates.DropAllBut(Fields.EngagementKey)))
							.DropAllBut(Fields.CustomValueKey, Fields.TableInformationKey, Fields.RowKey)),
					new TableQuery("Contact_Address", Entities.ContactAddress.Restrict(Fields.ContactKey == sourceContactKey).DropAllBut(Fields.ContactAddressKey, Fields.ContactKey)),
					new TableQuery("Contact_Contact_Category", Entities.ContactContactCategory.Restrict(Fields.ContactKey == sourceContactKey).DropAllBut(Fields.ContactContactCategoryKey, Fields.ContactKey)),
					new TableQuery("Contact_Email", Entities.ContactEmail.Restrict(Fields.ContactKey == sourceContactKey).DropAllBut(Fields.ContactEmailKey, Fields.ContactKey)),
					new TableQuery("Contact_Phone", Entities.ContactPhone.Restrict(Fields.ContactKey == sourceContactKey).DropAllBut(Fields.ContactPhoneKey, Fields.ContactKey)) });
		}

		/// <summary>
		/// Linear search returning the first matching contact key, or 0 when the client is absent.
		/// </summary>
		private static int GetContactKey(DataTable clientTable, int clientKey)
		{
			return clientTable.AsEnumerable().Where(row => row.Field<int>("client_KEY") == clientKey).Select(row => row.Field<int>("contact_KEY")).FirstOrDefault();
		}

		/// <summary>
		/// Applies the schedule item closing rule without changing any row and answers whether any
		/// row would be closed. A row counts if it is open, has a tracking description, and either
		/// the whole client is becoming inactive or its mapped destination engagement is. Items
		/// with no engagement match only count through the client flag.
		/// </summary>
		private static bool HasScheduleItemsBecomingInactive(DataTable scheduleItemTable, bool clientBecomingInactive,
			DataTable engagementMappingTable)
		{
			if (scheduleItemTable != null && scheduleItemTable.Rows.Count > 0)
			{
				return scheduleItemTable.Rows.Cast<DataRow>()
					.Select(scheduleItemRow =>
						new
						{
							scheduleItemRow,
							engagementMappingRow = engagementMappingTable.Rows.Find(scheduleItemRow[ScheduleItemEntity.EngagementKey])
						}).Select(a =>
						new
						{
							scheduleItemRow = a.scheduleItemRow,
							engagementMappingRow = a.engagementMappingRow,
							engagementBecomingInactive = clientBecomingInactive || a.engagementMappingRow != null &&
							                             a.engagementMappingRow.Field<bool>(_engagementBecomingInactiveField.Name)
						}).Select(a => new
						{
							scheduleItemRow = a.scheduleItemRow,
							engagementMappingRow = a.engagementMappingRow,
							engagementBecomingInactive = a.engagementBecomingInactive,
							hasTrackingDescription = !a.scheduleItemRow.IsNull(ScheduleItemEntity.TrackingDescriptionKey)
						}).Select(a => new
						{
							scheduleItemRow = a.scheduleItemRow,
							engagementMappingRow = a.engagementMappingRow,
							engagementBecomingInactive = a.engagementBecomingInactive,
							hasTrackingDescription = a.hasTrackingDescription,
							isOpen = a.scheduleItemRow.Field<bool>(ScheduleItemEntity.IsOpen)
						}).Where(a => a.hasTrackingDescription && a.isOpen && a.engagementBecomingInactive)
						.Select(a => a.scheduleItemRow).Any();
			}
			// An empty or missing table never blocks the merge.
			return false;
		}

		/// <summary>
		/// Repoints each loaded schedule item from source to destination client and contact, and
		/// from a duplicated source engagement to its destination twin. It then closes open tracked
		/// items that now land on something inactive. The rows include items tied to the source
		/// only through the of or with contact.
		/// </summary>
		private static void UpdateScheduleItems(DataTable scheduleItemTable, int sourceClientKey, int destinationClientKey, bool clientBecomingInactive,
			DataTable engagementMappingTable, int sourceContactKey, int destinationContactKey)
		{
			if (scheduleItemTable != null && scheduleItemTable.Rows.Count > 0)
			{
				SetTableCaption(scheduleItemTable, "<ScheduleItem>");
				foreach (DataRow scheduleItemRow in scheduleItemTable.Rows)
				{
					UpdateKeyColumn(scheduleItemRow, ScheduleItemEntity.ClientKey, sourceClientKey, destinationClientKey);
					UpdateKeyColumn(scheduleItemRow, ScheduleItemEntity.OfContactKey, sourceContactKey, destinationContactKey);
					UpdateKeyColumn(scheduleItemRow, ScheduleItemEntity.WithContactKey, sourceContactKey, destinationContactKey);
					// The client-level flag starts as the answer; the engagement mapping flag is
					// only consulted when that flag is false.
					bool engagementBecomingInactive = clientBecomingInactive;
					// Only duplicated engagements have a mapping row; items on engagements that
					// move keep their engagement key because the engagement itself moves.
					DataRow engagementMappingRow = engagementMappingTable.Rows.Find(scheduleItemRow[ScheduleItemEntity.EngagementKey]);
					if (engagementMappingRow != null)
					{
						scheduleItemRow.SetField(ScheduleItemEntity.EngagementKey,
							engagementMappingRow[_destinationEngagementKeyField.Name]);
						if (!engagementBecomingInactive)
						{
							engagementBecomingInactive = engagementMappingRow.Field<bool>(_engagementBecomingInactiveField.Name);
						}
					}

					bool hasTrackingDescription = !scheduleItemRow.IsNull(ScheduleItemEntity.TrackingDescriptionKey);
					bool isOpen = scheduleItemRow.Field<bool>(ScheduleItemEntity.IsOpen);

					// For example, an open item with a tracking description whose destination twin
					// engagement is inactive gets the merge completion description and is closed.
					// The same item without a tracking description stays open.
					if (hasTrackingDescription && isOpen && engagementBecomingInactive)
					{
						// The item is marked with the merge completion tracking description and
						// closed.
						scheduleItemRow.SetField(ScheduleItemEntity.TrackingDescriptionKey, TrackingDescription.MarkedAsCompleteDueToClientMerge);
						scheduleItemRow.SetField(ScheduleItemEntity.IsOpen, false);
					}
				}
			}
		}

		/// <summary>
		/// Repoints references held by the other loaded clients: their principal or referring
		/// client, and their billing, preferred or referring contact, moving from source to
		/// destination.
		/// </summary>
		private static void UpdateClients(DataTable clientTable, int sourceClientKey, int destinationClientKey, int sourceContactKey, int destinationContactKey)
		{
			if (clientTable != null && clientTable.Rows.Count > 0)
			{
				SetTableCaption(clientTable, "<Client>");
				// We want to skip the Client being removed, as it breaks the Client Update Trigger.
				// Doing it now wouldn't break the trigger, but we end up deleting this Client row shortly anyway.
				foreach (DataRow clientRow in clientTable.Rows)
				{
					if (clientRow.Field<int>("client_KEY") != sourceClientKey)
					{
						UpdateKeyColumn(clientRow, "principal__client_KEY", sourceClientKey, destinationClientKey);
						UpdateKeyColumn(clientRow, "referred_by__client_KEY", sourceClientKey, destinationClientKey);
						UpdateKeyColumn(clientRow, "billing__contact_KEY", sourceContactKey, destinationContactKey);
						UpdateKeyColumn(clientRow, "preferred__contact_KEY", sourceContactKey, destinationContactKey);
						UpdateKeyColumn(clientRow, "referred_by__contact_KEY", sourceContactKey, destinationContactKey);
					}
				}
			}
		}

		/// <summary>
		/// Additional_Contact links a parent contact to a child contact. Links involving the source
		/// contact are replaced by equivalent links to the destination contact, and a new link is
		/// skipped when it would duplicate an existing pair.
		/// </summary>
		private static void UpdateAdditionalContacts(ICommonDataService dataService, DataTable additionalContactTable, int sourceContactKey,
			int destinationContactKey)
		{
			if (additionalContactTable != null && additionalContactTable.Rows.Count > 0)
			{
				SetTableCaption(additionalContactTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_AdditionalContact(dataService.LanguageProvider.Language),
					new[]{	"<Contact>"}));
				additionalContactTable.Columns[AdditionalContactEntity.AdditionalContactKey].SetAndReseedAutoIncrement(-1, -1);
				// A temporary key on the parent and child pair lets Rows.Find detect an existing
				// link. The entity's own key is restored at the end.
				additionalContactTable.PrimaryKey = new[]
				{
					additionalContactTable.Columns[AdditionalContactEntity.ParentContactKey],
					additionalContactTable.Columns[AdditionalContactEntity.ChildContactKey]
				};
				// Select returns a snapshot array, so rows added and deleted inside the loop do
				// not disturb the iteration, and newly added rows are not revisited.
				DataRow[] additionalContactRows = additionalContactTable.Select();
				foreach (DataRow additionalContactRow in additionalContactRows)
				{
					// Each row is tried with the source as parent, then as child. If the first
					// call deleted the row, the second call returns at once on the Deleted state.
					UpdateAdditionalContactRow(additionalContactRow,
						AdditionalContactEntity.ParentContactKey, AdditionalContactEntity.ChildContactKey,
						sourceContactKey, destinationContactKey);
					UpdateAdditionalContactRow(additionalContactRow,
						AdditionalContactEntity.ChildContactKey, AdditionalContactEntity.ParentContactKey,
						sourceContactKey, destinationContactKey);
				}
				SetPrimaryKey(AdditionalContactEntity.Instance, additionalContactTable);
			}
		}

		/// <summary>
		/// Works on one side of a link: contactKey1ColumnName is the side checked for the source
		/// contact, and contactKey2ColumnName is the other side, which is kept.
		/// </summary>
		private static void UpdateAdditionalContactRow(DataRow additionalContactRow, string contactKey1ColumnName,
			string contactKey2ColumnName, int sourceContactKey, int destinationContactKey)
		{
			// Participant may have been deleted by AdditionalContactEntity.Delete()
			if (additionalContactRow.RowState == DataRowState.Deleted)
			{
				return;
			}
			// Both contact columns are read as non-null ints.
			int contactKey1 = additionalContactRow.Field<int>(contactKey1ColumnName);
			int contactKey2 = additionalContactRow.Field<int>(contactKey2ColumnName);
			if (contactKey1 == sourceContactKey)
			{
				DataTable additionalContactTable = additionalContactRow.Table;
				DataColumn[] additionalContactKeyColumns = additionalContactTable.PrimaryKey;
				var additionalContactKeyValues = new object[additionalContactKeyColumns.Length];
				// Fills the key values in the primary key's column order by matching column names,
				// since Rows.Find expects values in that order.
				for (var index = 0; index < additionalContactKeyValues.Length; index = checked(index + 1))
				{
					DataColumn additionalContactKeyColumn = additionalContactKeyColumns[index];
					if (additionalContactKeyColumn.ColumnName == contactKey1ColumnName)
					{
						additionalContactKeyValues[index] = destinationContactKey;
					}
					else if (additionalContactKeyColumn.ColumnName == contactKey2ColumnName)
					{
						additionalContactKeyValues[index] = contactKey2;
					}
				}
				// No row is added if the other side already is the destination contact, which
				// would link the contact to itself, or if the same pair already exists. The source
				// row itself is deleted.
				if (contactKey2 != destinationContactKey
				    && additionalContactTable.Rows.Find(additionalContactKeyValues) == null)
				{
					DataRow newAdditionalContactRow = additionalContactTable.NewRow();
					newAdditionalContactRow.SetField(contactKey1ColumnName, destinationContactKey);
					newAdditionalContactRow.SetField(contactKey2ColumnName, contactKey2);
					additionalContactTable.Rows.Add(newAdditionalContactRow);
				}
				// For example, with source 7 and destination 9, a link (parent 7, child 3) is
				// replaced by (9, 3) unless (9, 3) already exists, and a link (7, 9) is simply
				// deleted. Either way, the source row is always deleted.
				additionalContactRow.Delete();
			}
		}

		/// <summary>
		/// File transfers are rewritten on both contact columns independently, so a row naming the
		/// source in either column moves to the destination.
		/// </summary>
		private static void UpdateFileTransfers(ICommonDataService dataService, DataTable fileTransferTable, int sourceContactKey, int destinationContactKey)
		{
			if (fileTransferTable != null && fileTransferTable.Rows.Count > 0)
			{
				SetTableCaption(fileTransferTable, PracticeSchemaStrings.MergeClients_TableCaption_FileTransfer(dataService.LanguageProvider.Language));
				foreach (DataRow fileTransferRow in fileTransferTable.Rows)
				{
					UpdateKeyColumn(fileTransferRow, FileTransferEntity.ContactContactKey, sourceContactKey, destinationContactKey);
					UpdateKeyColumn(fileTransferRow, FileTransferEntity.OfContactKey, sourceContactKey, destinationContactKey);
				}
			}
		}

		/// <summary>
		/// Interaction_Contact rows for the source contact are replaced by rows for the destination
		/// contact with the same interaction and association, unless such a row already exists.
		/// Rows of the destination contact are loaded only so that check can find them.
		/// </summary>
		private static void UpdateInteractionContacts(ICommonDataService dataService, DataTable interactionContactTable, int sourceContactKey,
			int destinationContactKey)
		{
			if (interactionContactTable != null && interactionContactTable.Rows.Count > 0)
			{
				SetTableCaption(interactionContactTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_InteractionContact(dataService.LanguageProvider.Language), new[] { "<Interaction>", "<Contact>" }));
				DataRow[] interactionContactRows = interactionContactTable.Select();
				foreach (DataRow interactionContactRow in interactionContactRows)
				{
					var interactionKey = interactionContactRow.Field<int>(InteractionContactEntity.InteractionKey);
					var contactKey = interactionContactRow.Field<int>(InteractionContactEntity.ContactKey);
					var interactionAssociation =
						interactionContactRow.Field<InteractionAssociation>(InteractionContactEntity.InteractionAssociationKey);
					if (contactKey == sourceContactKey)
					{
						// The values must follow the table's primary key column order:
						// interaction, then contact, then association.
						var interactionKeyValues = new object[]
						{
							interactionKey,
							destinationContactKey,
							interactionAssociation
						};
						// The source row is always deleted; a replacement is added only when the
						// destination contact lacks the same interaction and association pair.
						interactionContactRow.Delete();
						if (interactionContactTable.Rows.Find(interactionKeyValues) == null)
						{
							DataRow newInteractionContactRow = interactionContactTable.NewRow();
							newInteractionContactRow.SetField(InteractionContactEntity.InteractionKey, interactionKey);
							newInteractionContactRow.SetField(InteractionContactEntity.ContactKey, destinationContactKey);
							newInteractionContactRow.SetField(InteractionContactEntity.InteractionAssociationKey, interactionAssociation);
							interactionContactTable.Rows.Add(newInteractionContactRow);
						}
					}
				}
			}
		}

		/// <summary>
		/// Every loaded recorded event belongs to the source client, so each is assigned to the
		/// destination without a check.
		/// </summary>
		private static void UpdateRecordedEvents(ICommonDataService dataService, DataTable recordedEventTable, int destinationClientKey)
		{
			if (recordedEventTable != null && recordedEventTable.Rows.Count > 0)
			{
				SetTableCaption(recordedEventTable, PracticeSchemaStrings.MergeClients_TableCaption_RecordedEvent(dataService.LanguageProvider.Language));
				foreach (DataRow recordedEventRow in recordedEventTable.Rows)
				{
					recordedEventRow.SetField(RecordedEventEntity.ClientKey, destinationClientKey);
				}
			}
		}

		/// <summary>
		/// Supplies the Sheet_Entry column names to the shared routine below.
		/// </summary>
		private static void UpdateSheetEntries(ICommonDataService dataService, DataTable sheetEntryTable, int destinationClientKey,
			DataTable engagementMappingTable, bool requireSheetApproval)
		{
			if (sheetEntryTable != null && sheetEntryTable.Rows.Count > 0)
			{
				SetTableCaption(sheetEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_SheetEntry(dataService.LanguageProvider.Language));
				UpdateSheetEntries(sheetEntryTable, "client_KEY", "engagement_KEY", "approved__staff_KEY",
					"amount_is_overridden", destinationClientKey, engagementMappingTable, requireSheetApproval);
			}
		}

		private static void UpdateIntegrationSheetEntries(ICommonDataService dataService, DataTable integrationSheetEntryTable,
			int destinationClientKey, DataTable engagementMappingTable, bool requireSheetApproval)
		{
			if (integrationSheetEntryTable != null && integrationSheetEntryTable.Rows.Count > 0)
			{
				SetTableCaption(integrationSheetEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_IntegrationSheetEntry(dataService.LanguageProvider.Language));
				UpdateSheetEntries(integrationSheetEntryTable, IntegrationSheetEntryEntity.ClientKey, IntegrationSheetEntryEntity.EngagementKey,
					IntegrationSheetEntryEntity.ApprovedStaffKey, IntegrationSheetEntryEntity.AmountIsOverridden, destinationClientKey, engagementMappingTable, requireSheetApproval);
			}
		}

		/// <summary>
		/// Shared by both sheet entry tables. All loaded rows belong to the source client, so the
		/// client key is set unconditionally.
		/// </summary>
		private static void UpdateSheetEntries(DataTable dataTableTable, string clientKeyColumn, string engagementKeyColumn,
			string approvedStaffKeyColumn, string amountIsOverriddenColumn, int destinationClientKey,
			DataTable engagementMappingTable, bool requireSheetApproval)
		{
			foreach (DataRow sheetEntryRow in dataTableTable.Rows)
			{
				sheetEntryRow.SetField(clientKeyColumn, destinationClientKey);
				// amount_is_overridden is set to true when the firm does not require approval, or
				// when the entry has no approver. Approved entries under required approval keep
				// their current flag.
				if (!requireSheetApproval || sheetEntryRow.IsNull(approvedStaffKeyColumn))
				{
					sheetEntryRow.SetField(amountIsOverriddenColumn, true);
				}
				// Entries on a duplicated engagement move to its destination twin; entries on
				// other engagements keep the key because that engagement moves with them.
				DataRow engagementMappingRow = engagementMappingTable.Rows.Find(sheetEntryRow[engagementKeyColumn]);
				if (engagementMappingRow != null)
				{
					sheetEntryRow[engagementKeyColumn] = engagementMappingRow[_destinationEngagementKeyField.Name];
				}
			}
		}

		/// <summary>
		/// Moves the remaining source ledger entries, which exclude the mapped same-date service
		/// charges, onto the destination client.
		/// </summary>
		private static void UpdateLedgerEntries(ICommonDataService dataService, DataTable ledgerEntryTable, int sourceClientKey,
			int destinationClientKey)
		{
			if (ledgerEntryTable != null && ledgerEntryTable.Rows.Count > 0)
			{
				SetTableCaption(ledgerEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntry(dataService.LanguageProvider.Language));
				SetTableCaption(ledgerEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntry(dataService.LanguageProvider.Language));
				SetTableCaption(ledgerEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntry(dataService.LanguageProvider.Language));
				DataColumn clientKeyColumn = ledgerEntryTable.Columns["client_KEY"];
				foreach (DataRow ledgerEntryRow in ledgerEntryTable.Select())
				{
					if (ledgerEntryRow.Field<int>(clientKeyColumn) == sourceClientKey)
					{
						ledgerEntryRow.SetField("client_KEY", destinationClientKey);
					}
				}
			}
		}

		/// <summary>
		/// Each service charge link references a service charge entry and a past-due entry; either
		/// may be a source service charge that is about to be deleted. A mapped key is repointed to
		/// the destination entry unless a row with the resulting pair already exists. In that case
		/// the amount is added to that row and this row is returned for deletion. For example, with
		/// row A (100, 50, 2.00), mapping 100→200 and existing row B (200, 50, 3.00), B becomes
		/// 5.00 and A is returned.
		/// </summary>
		private static IEnumerable<DataRow> UpdateMappedLedgerEntryServiceCharges(ICommonDataService dataService,
			DataTable serviceChargeMappingTable, DataTable ledgerEntryServiceChargeTable)
		{
			var extraLedgerEntryServiceChargeRows = new LinkedList<DataRow>();

			if (ledgerEntryServiceChargeTable != null && ledgerEntryServiceChargeTable.Rows.Count > 0)
			{
				SetTableCaption(ledgerEntryServiceChargeTable, StringFormatter.Format(PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntryServiceCharge(dataService.LanguageProvider.Language), new[] { "<ServiceCharge>" }));
				DataColumn serviceChargeLedgerEntryKeyColumn =
					ledgerEntryServiceChargeTable.Columns[LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey];
				DataColumn pastDueLedgerEntryKeyColumn = ledgerEntryServiceChargeTable.Columns[LedgerEntryServiceChargeEntity.PastDueLedgerEntryKey];
				DataColumn amountColumn = ledgerEntryServiceChargeTable.Columns[LedgerEntryServiceChargeEntity.Amount];
				DataColumn serviceChargeMappingTableDestinationLedgerEntryKeyColumn = serviceChargeMappingTable.Columns[_serviceChargeDestinationLedgerEntryKey.Name];
				foreach (DataRow ledgerEntryServiceChargeRow in ledgerEntryServiceChargeTable.Rows)
				{
					DataRow serviceChargeMappingRow;
					var oldServiceChargeLedgerEntryKey = ledgerEntryServiceChargeRow.Field<int>(serviceChargeLedgerEntryKeyColumn);
					var oldPastDueLedgerEntryKey = ledgerEntryServiceChargeRow.Field<int>(pastDueLedgerEntryKeyColumn);
					// The mapping is keyed by source ledger entry, so rows already on destination
					// keys find nothing and stay as they are.
					serviceChargeMappingRow = serviceChargeMappingTable.Rows.Find(oldServiceChargeLedgerEntryKey);

					if (serviceChargeMappingRow != null)
					{
						var newServiceChargeLedgerEntryKey = serviceChargeMappingRow.Field<int>(serviceChargeMappingTableDestinationLedgerEntryKeyColumn);
						DataRow existingLedgerEntryServiceChargeRow =
							FindLedgerEntryServiceCharge(ledgerEntryServiceChargeTable, newServiceChargeLedgerEntryKey, oldPastDueLedgerEntryKey);
						if (existingLedgerEntryServiceChargeRow == null)
						{
							ledgerEntryServiceChargeRow[serviceChargeLedgerEntryKeyColumn] = newServiceChargeLedgerEntryKey;
							// Tracks the new key so the past-due check below looks for an existing
							// row under the repointed service charge key.
							oldServiceChargeLedgerEntryKey = newServiceChargeLedgerEntryKey;
						}
						else
						{
							decimal ledgerEntryServiceChargeAmount = ledgerEntryServiceChargeRow.Field<decimal>(amountColumn);
							decimal existingLedgerEntryServiceChargeAmount = existingLedgerEntryServiceChargeRow.Field<decimal>(amountColumn);
							existingLedgerEntryServiceChargeRow[amountColumn] = ledgerEntryServiceChargeAmount + existingLedgerEntryServiceChargeAmount;
							extraLedgerEntryServiceChargeRows.AddLast(ledgerEntryServiceChargeRow);
						}
					}
					// Same handling for the past-due column, using the service charge key as it
					// stands after the step above.
					serviceChargeMappingRow = serviceChargeMappingTable.Rows.Find(oldPastDueLedgerEntryKey);
					if (serviceChargeMappingRow != null)
					{
						var newPastDueLedgerEntryKey = serviceChargeMappingRow.Field<int>(serviceChargeMappingTableDestinationLedgerEntryKeyColumn);
						DataRow existingLedgerEntryServiceChargeRow =
							FindLedgerEntryServiceCharge(ledgerEntryServiceChargeTable, oldServiceChargeLedgerEntryKey, newPastDueLedgerEntryKey);
						if (existingLedgerEntryServiceChargeRow == null)
						{
							ledgerEntryServiceChargeRow[pastDueLedgerEntryKeyColumn] = newPastDueLedgerEntryKey;
						}
						else
						{
							decimal ledgerEntryServiceChargeAmount = ledgerEntryServiceChargeRow.Field<decimal>(amountColumn);
							decimal existingLedgerEntryServiceChargeAmount = existingLedgerEntryServiceChargeRow.Field<decimal>(amountColumn);
							existingLedgerEntryServiceChargeRow[amountColumn] = ledgerEntryServiceChargeAmount + existingLedgerEntryServiceChargeAmount;
							extraLedgerEntryServiceChargeRows.AddLast(ledgerEntryServiceChargeRow);
						}
					}
				}
			}

			return extraLedgerEntryServiceChargeRows;
		}

		/// <summary>
		/// For each source service charge with a non-zero amount, adds the destination's same-date
		/// entry as an Unchanged row at its stored amount, then raises the amount by the source
		/// amount. The update then writes a change to the existing entry instead of inserting one.
		/// For example, destination 4.00 and source 1.50 produce 4.00 changed to 5.50. A zero
		/// source amount needs no change and is skipped.
		/// </summary>
		private static void UpdateMappedServiceCharges(ICommonDataService dataService, DataTable serviceChargesMappingTable,
			DataTable ledgerEntryTable, int destinationClientKey)
		{
			if (ledgerEntryTable != null && serviceChargesMappingTable.Rows.Count > 0)
			{
				SetTableCaption(ledgerEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntry(dataService.LanguageProvider.Language));
				DataColumn newAmountColumn = serviceChargesMappingTable.Columns[_serviceChargeDestinationAmount.Name];
				DataColumn destinationServiceChargeKeyColumn = serviceChargesMappingTable.Columns[_serviceChargeDestinationLedgerEntryKey.Name];
				DataColumn deltaColumn = serviceChargesMappingTable.Columns["amount"];
				DataColumn ledgerEntryKeyColumn = ledgerEntryTable.Columns["ledger_entry_KEY"];
				DataColumn ledgerEntryClientColumn = ledgerEntryTable.Columns["client_KEY"];
				DataColumn ledgerEntryAmountColumn = ledgerEntryTable.Columns["amount"];
				foreach (DataRow serviceChargeMapping in serviceChargesMappingTable.Rows)
				{
					var delta = serviceChargeMapping.Field<decimal>(deltaColumn);
					if (delta != 0)
					{
						var destinationAmount = serviceChargeMapping.Field<decimal>(newAmountColumn);
						DataRow ledgerEntryRow = ledgerEntryTable.NewRow();
						// The loaded Ledger_Entry rows belong to the source client, so the
						// destination key does not collide with the table's primary key.
						ledgerEntryRow[ledgerEntryKeyColumn] = serviceChargeMapping[destinationServiceChargeKeyColumn];
						ledgerEntryRow[ledgerEntryAmountColumn] = destinationAmount;
						ledgerEntryRow[ledgerEntryClientColumn] = destinationClientKey;
						ledgerEntryTable.Rows.Add(ledgerEntryRow);
						// AcceptChanges turns the added row into an Unchanged one, so the
						// assignment below marks it Modified.
						ledgerEntryRow.AcceptChanges();
						ledgerEntryRow[ledgerEntryAmountColumn] = destinationAmount + delta;
					}
				}
			}
		}

		/// <summary>
		/// Only applications drawn from a mapped source service charge are loaded; each is
		/// repointed to the destination's same-date entry.
		/// </summary>
		private static void UpdateLedgerEntryApplications(ICommonDataService dataService, DataTable serviceChargeMappingTable, DataTable ledgerEntryApplicationTable)
		{
			if (ledgerEntryApplicationTable != null && ledgerEntryApplicationTable.Rows.Count > 0)
			{
				SetTableCaption(ledgerEntryApplicationTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntryApplication(dataService.LanguageProvider.Language));
				DataColumn serviceChargeDestinationLedgerEntryKeyColumn = serviceChargeMappingTable.Columns[_serviceChargeDestinationLedgerEntryKey.Name];
				DataRow[] ledgerEntryApplicationRows = ledgerEntryApplicationTable.Select();
				foreach (DataRow ledgerEntryApplicationRow in ledgerEntryApplicationRows)
				{
					var fromLedgerEntryKey = ledgerEntryApplicationRow.Field<int>(LedgerEntryApplicationEntity.FromLedgerEntryKey);
					DataRow serviceChargeMappingRow = serviceChargeMappingTable.Rows.Find(fromLedgerEntryKey);
					if (serviceChargeMappingRow != null)
					{
						ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
							serviceChargeMappingRow[serviceChargeDestinationLedgerEntryKeyColumn];
					}
				}
			}
		}

		/// <summary>
		/// engagementTable holds only source engagements with no same-template twin, so every row
		/// moves to the destination. When an active client merges into an inactive one, they also
		/// become inactive.
		/// </summary>
		private static void UpdateEngagements(DataTable engagementTable, int destinationClientKey, bool clientBecomingInactive)
		{
			if (engagementTable != null)
			{
				SetTableCaption(engagementTable, "<Engagement>");
				foreach (DataRow engagementRow in engagementTable.Rows)
				{
					engagementRow.SetField(EngagementEntity.ClientKey, destinationClientKey);
					if (clientBecomingInactive)
					{
						engagementRow.SetField(EngagementEntity.EngagementStatusKey, EngagementStatus.Inactive);
					}
				}
			}
		}

		/// <summary>
		/// Recreates each source engagement from the mapping as a Deleted row. The row is added,
		/// accepted and then deleted so the update sends a delete rather than discarding an unsaved
		/// insert. A source engagement with several destination twins has several mapping rows.
		/// </summary>
		public static void DeleteUnmovedEngagements(DataSet dataSet, DataTable engagementMappingTable)
		{
			EngagementEntity.Instance.FillSchema(dataSet, EngagementEntity.EngagementKey, EngagementEntity.ClientKey,
				EngagementEntity.EngagementStatusKey, EngagementEntity.Description);
			DataTable engagementTable = dataSet.Tables["Engagement"];
			SetTableCaption(engagementTable, "<Engagement>");
			foreach (DataRow engagementMappingRow in engagementMappingTable.Rows)
			{
				DataRow engagementRow = engagementTable.NewRow();
				engagementRow[EngagementEntity.EngagementKey] = engagementMappingRow[EngagementEntity.EngagementKey];
				engagementRow[EngagementEntity.ClientKey] = engagementMappingRow[EngagementEntity.ClientKey];
				engagementRow[EngagementEntity.EngagementStatusKey] = engagementMappingRow[EngagementEntity.EngagementStatusKey];
				engagementRow[EngagementEntity.Description] = engagementMappingRow[EngagementEntity.Description];
				engagementTable.Rows.Add(engagementRow);
				engagementRow.AcceptChanges();
				engagementRow.Delete();
			}
		}

		/// <summary>
		/// Same add, accept and delete pattern for the source service charge entries in the
		/// mapping, whose ledger_entry_KEY is the source key.
		/// </summary>
		private static void DeleteUnmovedServiceChargeLedgerEntries(ICommonDataService dataService, DataSet dataSet,
			DataTable serviceChargeMappingTable)
		{
			LedgerEntryEntity.Instance.FillSchema(dataSet, LedgerEntryEntity.LedgerEntryKeyColumnDescriptor);
			DataTable ledgerEntryTable = dataSet.Tables["Ledger_Entry"];
			SetTableCaption(ledgerEntryTable, PracticeSchemaStrings.MergeClients_TableCaption_LedgerEntry(dataService.LanguageProvider.Language));
			foreach (DataRow serviceChargeMappingRow in serviceChargeMappingTable.Rows)
			{
				DataRow ledgerEntryRow = ledgerEntryTable.NewRow();
				ledgerEntryRow["ledger_entry_KEY"] = serviceChargeMappingRow["ledger_entry_KEY"];
				ledgerEntryTable.Rows.Add(ledgerEntryRow);
				ledgerEntryRow.AcceptChanges();
				ledgerEntryRow.Delete();
			}
		}

		/// <summary>
		/// A DataTable can belong to only one DataSet, so it must leave its current set before Add;
		/// its rows keep their states.
		/// </summary>
		private static void MoveTable(DataTable dataTable, DataSet deleteDataSet)
		{
			dataTable.DataSet.Tables.Remove(dataTable);
			deleteDataSet.Tables.Add(dataTable);
		}

		/// <summary>
		/// Loaded rows are Unchanged, so Delete only marks them and they stay in the collection the
		/// foreach is walking.
		/// </summary>
		private static void DeleteRows(DataTable dataTable, string caption)
		{
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				SetTableCaption(dataTable, caption);
				foreach (DataRow row in dataTable.Rows)
				{
					row.Delete();
				}
			}
		}

		/// <summary>
		/// One line per error returned by the DataSet's GetErrors for the current language.
		/// </summary>
		private static string GetErrors(ICommonDataService dataService, DataSet dataSet)
		{
			var sb = new StringBuilder();
			foreach (string error in dataSet.GetErrors(dataService.LanguageProvider.Language))
			{
				sb.AppendLine(error);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Null keys are left alone and only an exact source match is replaced; for example, with
		/// source 7 and destination 9, a value of 7 becomes 9 while 8 or null stay unchanged.
		/// </summary>
		private static void UpdateKeyColumn(DataRow dataRow, string columnName, int sourceKey, int destinationKey)
		{
			int? columnValue = dataRow.Field<int?>(columnName);
			if (columnValue.HasValue && columnValue.Value == sourceKey)
			{
				dataRow.SetField(columnName, destinationKey);
			}
		}

		/// <summary>
		/// Throws a localized InvalidOperationException naming the table instead of returning null.
		/// </summary>
		private static DataTable GetTable(ICommonDataService dataService, DataSet dataSet, string tableName)
		{
			DataTable dataTable = dataSet.Tables[tableName];
			if (dataTable == null)
			{
				throw new InvalidOperationException(StringFormatter.Format(PracticeSchemaStrings.MergeClients_MissingTable(dataService.LanguageProvider.Language), new[] { tableName }));
			}
			return dataTable;
		}

		/// <summary>
		/// Builds the key from the entity's column names. A missing column or duplicate key data
		/// makes the PrimaryKey setter throw; the table name is attached to the exception's Data
		/// and it is rethrown with its stack intact.
		/// </summary>
		private static void SetPrimaryKey(IEntity entity, DataTable dataTable)
		{
			try
			{
				var primaryKeyColumns = new DataColumn[entity.PrimaryKeyColumnNames.Count()];
				var index = 0;
				foreach (string primaryKeyColumnName in entity.PrimaryKeyColumnNames)
				{
					primaryKeyColumns[index] = dataTable.Columns[primaryKeyColumnName];
					index = checked(index + 1);
				}
				dataTable.PrimaryKey = primaryKeyColumns;
			}
			catch (Exception e)
			{
				e.Data["TableName"] = dataTable.TableName;
				throw;
			}
		}

		/// <summary>
		/// Overwrites the DisplayTableName property, so the last caption set on a table wins.
		/// </summary>
		private static void SetTableCaption(DataTable dataTable, string caption)
		{
			dataTable.ExtendedProperties["DisplayTableName"] = caption;
		}

		/// <summary>
		/// Linear scan for a live row with both keys; the RowState test comes first because reading
		/// fields from a Deleted row throws.
		/// </summary>
		private static DataRow FindLedgerEntryServiceCharge(DataTable ledgerEntryServiceChargeTable,
			int serviceChargeLedgerEntryKey, int pastDueLedgerEntryKey)
		{
			return ledgerEntryServiceChargeTable.AsEnumerable().Where(dataRow => dataRow.RowState != DataRowState.Deleted
			                                                                      && dataRow.Field<int>(LedgerEntryServiceChargeEntity.
				                                                                      ServiceChargeLedgerEntryKey) ==
			                                                                      serviceChargeLedgerEntryKey
			                                                                      &&
			                                                                      dataRow.Field<int>(LedgerEntryServiceChargeEntity
				                                                                      .PastDueLedgerEntryKey) ==
			                                                                      pastDueLedgerEntryKey).FirstOrDefault();
		}

		/// <summary>
		/// Wraps each key in an Expression lazily, for use in an In filter.
		/// </summary>
		private static IEnumerable<Expression> ToExpressionList<T>(IEnumerable<T> keys)
		{
			return keys.Select(key => new Expression(key));
		}
		#endregion
	}
}
