/*
 * Registers two integrity checks that run when custom values, groupings, staff, or any table that
 * custom values attach to change. The first check builds a relational query for custom values of
 * grouping or list fields that are wrong in one of three ways: the grouping key points at no
 * grouping, it points at a grouping of another field, or the staff key names no staff row. The
 * second check guards custom values against losing the row they belong to. Each scheduler first
 * narrows its work to the proposed changes and returns early when nothing relevant is touched.
 * Otherwise it hands the context a deferred test that queries and reports violations.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System.Collections.Generic;
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [ContainsConstraintSchedulers]
  class CustomValueConstraints
  {
    /// <summary>
    /// Each SchedulesTestOf attribute names a table whose changes can break this rule, so edits to
    /// custom values, groupings or staff all schedule the check.
    /// </summary>
    [SchedulesTestOf("Custom_Value")]
    [SchedulesTestOf("Custom_Grouping")]
    [SchedulesTestOf("Staff")]
    public static void CheckCustomGroupingAndStaffIsValid( CommonRequestContext context, DataSet changes )
    {
      // These renamed references let the grouping's own custom field key sit beside the value's
      // custom field key in one row without a name clash, and the message selector later reads
      // them back by name.
      var nameForCustomGroupingCustomFieldKey = new FieldReference( "custom_grouping__custom_field_KEY" );
      var nameForCustomValueCustomGroupingKey = new FieldReference( "custom_value__custom_grouping_KEY" );
      var nameForCustomValueStaffKey = new FieldReference( "custom_value__staff_KEY" );

      // The inner join keeps only values of fields typed Grouping or List. The left join keeps
      // values whose grouping key matches nothing and leaves the grouping's field key null. Since
      // & binds tighter than |, the three branches catch a dangling grouping, a grouping owned by
      // a different field, and a staff key absent from Staff.
      var query = Entities.CustomValue
        .Join( Entities.CustomField.Restrict( Fields.CustomFieldTypeKey.In( CustomFieldType.Grouping, CustomFieldType.List ) ).DropAllBut( Fields.CustomFieldKey ),
          Fields.CustomFieldKey )
        .DropAllBut(
          Fields.CustomFieldKey, Fields.TableInformationKey, Fields.RowKey, nameForCustomValueCustomGroupingKey,
          nameForCustomValueStaffKey )
        .LeftJoin( Entities.CustomGrouping.DropAllBut( Fields.CustomGroupingKey, Fields.CustomFieldKey )
          .Rename(
            Fields.CustomGroupingKey, nameForCustomValueCustomGroupingKey,
            Fields.CustomFieldKey, nameForCustomGroupingCustomFieldKey ),
          nameForCustomValueCustomGroupingKey )
        .Restrict(
          nameForCustomValueCustomGroupingKey.IsNotNull() & nameForCustomGroupingCustomFieldKey.IsNull() |
          nameForCustomValueCustomGroupingKey.IsNotNull() & Fields.CustomFieldKey != nameForCustomGroupingCustomFieldKey |
          nameForCustomValueStaffKey.IsNotNull() & !nameForCustomValueStaffKey.In( Entities.Staff.DropAllBut( Fields.StaffKey ) ) );

      // The descriptor maps query columns back to the entities involved: the custom value by
      // table, row and field, the grouping by its key, and the staff row by its key.
      var violationQueryDescriptor = new ConstraintViolationQueryDescriptor( query,
        new EntityRelationship(
          new List<FieldReference>
          {Fields.TableInformationKey, Fields.RowKey, Fields.CustomFieldKey}, CustomValueEntity.Instance ),
        new EntityRelationship( nameForCustomValueCustomGroupingKey, CustomGroupingEntity.Instance, Fields.CustomGroupingKey ),
        new EntityRelationship( nameForCustomValueStaffKey, StaffEntity.Instance, Fields.StaffKey ) );

      // A null result means the proposed changes touch none of those relationships, so no test is
      // queued.
      query = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges( changes );
      if ((object)query == null)
      {
        return;
      }

      // The delegate is handed to the context rather than run here; when invoked, it queries the
      // filtered violations and builds the violation with a per-row message.
      context.AddIntegrityConstraintTest(
        delegate
        {
          var violations = context.DataService.QueryTable( query );
          violationQueryDescriptor.BuildAndThrowDataConstraintViolation( violations,
            dataRow =>
            {
              // A null grouping key means only the staff branch could have matched, so the message
              // names staff; for example, a value with no grouping key and staff key 42 missing
              // from Staff lands here.
              if (dataRow.IsNull( nameForCustomValueCustomGroupingKey.Name ))
              {
                return StringFormatter.Format( ServerStrings.CustomValueConstraints_StaffMissing(context.DataService.LanguageProvider.Language), "<Staff>" );
              }
              // With a grouping key present, a non-null grouping field key means the grouping
              // exists but belongs to another field, so the item is invalid; a null one means the
              // left join found no grouping, so it is missing.
              if (!dataRow.IsNull( nameForCustomGroupingCustomFieldKey.Name ))
              {
                return ServerStrings.CustomValueConstraints_ListItemInvalid(context.DataService.LanguageProvider.Language);
              }
              return ServerStrings.CustomValueConstraints_ListItemMissing(context.DataService.LanguageProvider.Language);
            } );
        } );
    }

    /// <summary>
    /// Lists every table a custom value can be attached to, since removing a row in any of them can
    /// leave values behind; MayScheduleChangesTo declares that this check may alter Custom_Value
    /// rows.
    /// </summary>
    [SchedulesTestOf( "Activity" )]
    [SchedulesTestOf( "Client" )]
    [SchedulesTestOf( "Contact" )]
    [SchedulesTestOf( "Engagement" )]
    [SchedulesTestOf( "Interaction" )]
    [SchedulesTestOf( "Invoice" )]
    [SchedulesTestOf( "Ledger_Entry" )]
    [SchedulesTestOf( "Office" )]
    [SchedulesTestOf( "Project" )]
    [SchedulesTestOf( "Project_Template" )]
    [SchedulesTestOf( "Schedule_Item" )]
    [SchedulesTestOf( "Sheet_Entry" )]
    [SchedulesTestOf( "Staff" )]
    [SchedulesTestOf( "Task" )]
    [SchedulesTestOf( "Task_Template" )]
    [MayScheduleChangesTo( "Custom_Value" )]
    public static void CheckForOrphanedCustomValueRows( CommonRequestContext context, DataSet changes )
    {
      // The first relationship identifies a custom value by table and row; each following one ties
      // the shared RowKey column to one owning table's key field.
      var entityRelationships = new[]
      {
        new EntityRelationship( new List<FieldReference>
        {Fields.TableInformationKey, Fields.RowKey}, CustomValueEntity.Instance ),
        new EntityRelationship( Fields.RowKey, ActivityEntity.Instance, Fields.ActivityKey ),
        new EntityRelationship( Fields.RowKey, ClientEntity.Instance, Fields.ClientKey ),
        new EntityRelationship( Fields.RowKey, ContactEntity.Instance, Fields.ContactKey ),
        new EntityRelationship( Fields.RowKey, EngagementEntity.Instance, Fields.EngagementKey ),
        new EntityRelationship( Fields.RowKey, InteractionEntity.Instance, Fields.InteractionKey ),
        new EntityRelationship( Fields.RowKey, InvoiceEntity.Instance, Fields.InvoiceKey ),
        new EntityRelationship( Fields.RowKey, LedgerEntryEntity.Instance, Fields.LedgerEntryKey ),
        new EntityRelationship( Fields.RowKey, OfficeEntity.Instance, Fields.OfficeKey ),
        new EntityRelationship( Fields.RowKey, ProjectEntity.Instance, Fields.ScheduleItemKey ),
        new EntityRelationship( Fields.RowKey, ProjectTemplateEntity.Instance, Fields.ProjectTemplateKey ),
        new EntityRelationship( Fields.RowKey, ScheduleItemEntity.Instance, Fields.ScheduleItemKey ),
        new EntityRelationship( Fields.RowKey, SheetEntryEntity.Instance, Fields.SheetEntryKey ),
        new EntityRelationship( Fields.RowKey, StaffEntity.Instance, Fields.StaffKey ),
        new EntityRelationship( Fields.RowKey, TaskEntity.Instance, Fields.ScheduleItemKey ),
        new EntityRelationship( Fields.RowKey, TaskTemplateEntity.Instance, Fields.TaskTemplateKey )
      };

      // Prepare returns null when the changes involve none of these relationships, and then
      // nothing is scheduled.
      var protection = OrphanProtector.Prepare( CustomValueEntity.Instance, entityRelationships, changes );
      if (protection == null)
      {
        return;
      }

      context.AddIntegrityConstraintTest( delegate
      {
        // The configuration flag, read with false as its default, and an empty custom value table
        // are passed to Execute, which decides how to act on orphaned rows.
        protection.Execute( context, AppConfigFile.GetKeyData( "AllowCustomValuesToTablesWithoutOrphanProtection", false ),
          CustomValueEntity.Instance.GetEmpty() );
      } );
    }
  }
}
