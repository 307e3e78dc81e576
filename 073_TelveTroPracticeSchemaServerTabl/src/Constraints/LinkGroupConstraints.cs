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
		/// <summary>
		/// Runs when any of these owning tables change, because removing an owner can leave its
		/// link group without a row.
		/// </summary>
		[SchedulesTestOf(ClientEntity.TableName)]
		[SchedulesTestOf(ScheduleItemEntity.TableName)]
		[SchedulesTestOf(ProjectTemplateEntity.TableName)]
		[SchedulesTestOf(TaskTemplateEntity.TableName)]
		[SchedulesTestOf(SheetEntryEntity.TableName)]
		[SchedulesTestOf(EngagementEntity.TableName)]
		[SchedulesTestOf(StaffEntity.TableName)]
		[SchedulesTestOf(OfficeEntity.TableName)]
		[SchedulesTestOf(InvoiceEntity.TableName)]
		[SchedulesTestOf(LedgerEntryEntity.TableName)]
		[SchedulesTestOf(IntegrationSheetEntryEntity.TableName)]
		[SchedulesTestOf(Data.ContactEntity.TableName)]
		[MayScheduleChangesTo(LinkGroupEntity.TableName)]
		[MayScheduleChangesTo(LinkEntity.TableName)]
		[MayScheduleChangesTo(InteractionLinkEntity.TableName)]
		public static void CheckForOrphanedLinkGroups(CommonRequestContext context, DataSet changes)
		{
			// @formatter:off
			var relationships = new[] 
			{
				// From link_group to corresponding object...
				new EntityRelationship(new[] { Fields.TableInformationKey, Fields.RowKey }, Data.LinkGroupEntity.Instance),

				// And from current item to missing link_group
				new EntityRelationship(Fields.RowKey, Data.ClientEntity.Instance, Fields.ClientKey),
				new EntityRelationship(Fields.RowKey, Data.ScheduleItemEntity.Instance, Fields.ScheduleItemKey),
				new EntityRelationship(Fields.RowKey, Data.ProjectTemplateEntity.Instance, Fields.ProjectTemplateKey),
				new EntityRelationship(Fields.RowKey, Data.TaskTemplateEntity.Instance, Fields.TaskTemplateKey),
				new EntityRelationship(Fields.RowKey, Data.SheetEntryEntity.Instance, Fields.SheetEntryKey),
				new EntityRelationship(Fields.RowKey, Data.EngagementEntity.Instance, Fields.EngagementKey),
				new EntityRelationship(Fields.RowKey, Data.StaffEntity.Instance, Fields.StaffKey),
				new EntityRelationship(Fields.RowKey, Data.OfficeEntity.Instance, Fields.OfficeKey),
				new EntityRelationship(Fields.RowKey, Data.InvoiceEntity.Instance, Fields.InvoiceKey),
				new EntityRelationship(Fields.RowKey, Data.LedgerEntryEntity.Instance, Fields.LedgerEntryKey),
				new EntityRelationship(Fields.RowKey, Data.IntegrationSheetEntryEntity.Instance, Fields.IntegrationSheetEntryKey),
				new EntityRelationship(Fields.RowKey, Data.InteractionEntity.Instance, Fields.InteractionKey),
				new EntityRelationship(Fields.RowKey, Data.ContactEntity.Instance, Fields.ContactKey),
			};
			// @formatter:on
			
			var orphanProtector = OrphanProtector.Prepare(LinkGroupEntity.Instance, relationships, changes);
			// A null protector means no change in this request touches a related row, so no test
			// is queued.
			if (orphanProtector == null)
				return;

			context.AddIntegrityConstraintTest(delegate
				{
					// Link group, link and interaction link schemas are built so the protector can
					// stage changes to these tables.
					var constrainedTables = new DataSet { Locale = CultureInfo.InvariantCulture };
					EntityBase.BuildSchema(constrainedTables, new IEntity[]
						{
							LinkGroupEntity.Instance,
							LinkEntity.Instance,
							InteractionLinkEntity.Instance,
						});

					// The "AllowLinksToTablesWithoutOrphanProtection" setting defaults to false
					// when absent from the config file.
					orphanProtector.Execute(context, AppConfigFile.GetKeyData("AllowLinksToTablesWithoutOrphanProtection", false), constrainedTables);
				});
		}
	}
}
