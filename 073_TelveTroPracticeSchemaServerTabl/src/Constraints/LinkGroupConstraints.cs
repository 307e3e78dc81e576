/*
 * Prevents link groups from being orphaned when rows of the listed tables change. One relationship
 * ties each link group to its owning row through a table key and a row key. The others tie each
 * entity's key to a link group's row key. An orphan protector is prepared from these relationships
 * and the proposed changes, and only a non-null protector is run later in a deferred integrity
 * test. That test gives the protector an empty schema of the link group, link and interaction link
 * tables and a configuration flag.
 */
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	internal class LinkGroupConstraints
	{
		[SchedulesTestOf(ClientEntity._TableName)]
		[SchedulesTestOf(ScheduleItemEntity._TableName)]
		[SchedulesTestOf(ProjectTemplateEntity._TableName)]
		[SchedulesTestOf(TaskTemplateEntity._TableName)]
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		[SchedulesTestOf(EngagementEntity._TableName)]
		[SchedulesTestOf(StaffEntity._TableName)]
		[SchedulesTestOf(OfficeEntity._TableName)]
		[SchedulesTestOf(InvoiceEntity._TableName)]
		[SchedulesTestOf(LedgerEntryEntity._TableName)]
		[SchedulesTestOf(IntegrationSheetEntryEntity._TableName)]
		[SchedulesTestOf(ContactEntity._TableName)]
		[MayScheduleChangesTo(LinkGroupEntity._TableName)]
		[MayScheduleChangesTo(LinkEntity._TableName)]
		[MayScheduleChangesTo(InteractionLinkEntity._TableName)]
		public static void CheckForOrphanedLinkGroups(CommonRequestContext context, DataSet changes)
		{
			// @formatter:off
			var relationships = new[] 
			{
				// From link_group to corresponding object...
				new EntityRelationship(new[] { Fields.TableInformationKey, Fields.RowKey }, LinkGroupEntity.Instance),

				// And from current item to missing link_group
				new EntityRelationship(Fields.RowKey, ClientEntity.Instance, Fields.ClientKey),
				new EntityRelationship(Fields.RowKey, ScheduleItemEntity.Instance, Fields.ScheduleItemKey),
				new EntityRelationship(Fields.RowKey, ProjectTemplateEntity.Instance, Fields.ProjectTemplateKey),
				new EntityRelationship(Fields.RowKey, TaskTemplateEntity.Instance, Fields.TaskTemplateKey),
				new EntityRelationship(Fields.RowKey, SheetEntryEntity.Instance, Fields.SheetEntryKey),
				new EntityRelationship(Fields.RowKey, EngagementEntity.Instance, Fields.EngagementKey),
				new EntityRelationship(Fields.RowKey, StaffEntity.Instance, Fields.StaffKey),
				new EntityRelationship(Fields.RowKey, OfficeEntity.Instance, Fields.OfficeKey),
				new EntityRelationship(Fields.RowKey, InvoiceEntity.Instance, Fields.InvoiceKey),
				new EntityRelationship(Fields.RowKey, LedgerEntryEntity.Instance, Fields.LedgerEntryKey),
				new EntityRelationship(Fields.RowKey, IntegrationSheetEntryEntity.Instance, Fields.IntegrationSheetEntryKey),
				new EntityRelationship(Fields.RowKey, InteractionEntity.Instance, Fields.InteractionKey),
				new EntityRelationship(Fields.RowKey, ContactEntity.Instance, Fields.ContactKey),
			};
			// @formatter:on
			
			var orphanProtector = OrphanProtector.Prepare(LinkGroupEntity.Instance, relationships, changes);
			// Null means nothing in the changes touches these relationships, so no test is
			// scheduled.
			if (orphanProtector == null)
				return;

			context.AddIntegrityConstraintTest(delegate
				{
					// Invariant culture keeps this scratch data set's formatting independent of
					// the server locale.
					var constrainedTables = new DataSet { Locale = CultureInfo.InvariantCulture };
					// Only the schema is built here, giving the protector typed, empty tables for
					// the three entities it may change.
					EntityBase.BuildSchema(constrainedTables, new IEntity[]
						{
							LinkGroupEntity.Instance,
							LinkEntity.Instance,
							InteractionLinkEntity.Instance,
						});

					// The configuration setting defaults to false when its key is absent.
					orphanProtector.Execute(context, AppConfigFile.GetKeyData("AllowLinksToTablesWithoutOrphanProtection", false), constrainedTables);
				});
		}
	}
}
