/*
 * Keeps attachment data free of orphans. CheckForOrphanedAttachmentContents finds content rows
 * that no attachment points to and queues a triggered action that deletes them.
 * CheckForOrphanedAttachments hands a composite-key relationship to OrphanProtector, which
 * prepares against the changes and runs inside a queued test. In both, nothing is queued when
 * preparation yields null, and MayScheduleChangesTo names the table each method can change.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using System;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [ContainsConstraintSchedulers]
  internal class AttachmentConstraints
  {
    [SchedulesTestOf(AttachmentEntity._TableName)]
    [MayScheduleChangesTo(AttachmentContentEntity._TableName)]
    public static void CheckForOrphanedAttachmentContents(
      CommonRequestContext context,
      DataSet changes)
    {
      // Selects content keys not referenced by any Attachment row, keeping only the key column.
      Expression violationErrorsWithoutIds = Entities.AttachmentContent.Restrict(
        Fields.AttachmentContentKey.NotIn(
          Entities.Attachment.DropAllBut(Fields.AttachmentContentKey))).DropAllBut(
        Fields.AttachmentContentKey);
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationErrorsWithoutIds, new EntityRelationship(Fields.AttachmentContentKey, AttachmentEntity.Instance),
        new EntityRelationship(Fields.AttachmentContentKey, AttachmentContentEntity.Instance));
      Expression findViolations =
        violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes,
          nameof(CheckForOrphanedAttachmentContents),
          "TelveTro.PracticeSchema.Server/TableModules/Constraints/AttachmentConstraints.cs");
      if ((object)findViolations == null)
        return;
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        DataTable violations = context.DataService.QueryTable(findViolations, 52, nameof(CheckForOrphanedAttachmentContents), "TelveTro.PracticeSchema.Server/TableModules/Constraints/AttachmentConstraints.cs");
        // With no orphans, no action is queued.
        if (violations.Rows.Count <= 0)
          return;
        DataSet actions = new DataSet()
        {
          Locale = CultureInfo.InvariantCulture
        };
        // An empty invariant-culture DataSet receives the Attachment_Content schema so the query
        // rows can be merged into it and then marked deleted; those deletions form the triggered
        // action.
        AttachmentContentEntity.Instance.FillSchema(actions,
          AttachmentContentEntity.AttachmentContentKey);
        DataTable attachmentContentTable = actions.Tables["Attachment_Content"];
        attachmentContentTable.Merge(violations);
        foreach (DataRow row in attachmentContentTable.Rows)
          row.Delete();
        // The callback receives a DataSet and turns its first error into the message reported
        // against the orphan rows.
        context.AddTriggeredAction(actions, (Action<DataSet>) (ds =>
        {
          string errorMessage = StringFormatter.Format(ServerStrings.AttachmentConstraints_RemoveOrphanedAttachmentsError(context.DataService.LanguageProvider.Language), DataSetTools.GetFirstError(ds));
          violationQueryDescriptor.BuildAndThrowDataConstraintViolation(attachmentContentTable, errorMessage);
        }));
      }));
    }

    [SchedulesTestOf(IntegrationSheetEntryEntity._TableName)]
    [MayScheduleChangesTo(AttachmentEntity._TableName)]
    public static void CheckForOrphanedAttachments(
      CommonRequestContext context,
      DataSet changes)
    {
      // An attachment points at its owner through TableInformationKey plus RowKey; the second
      // relationship maps RowKey to IntegrationSheetEntryKey.
      EntityRelationship[] entityRelationships = new EntityRelationship[2]
      {
        new EntityRelationship(new FieldReference[2]
        {
          Fields.TableInformationKey,
          Fields.RowKey
        }, AttachmentEntity.Instance),
        new EntityRelationship(Fields.RowKey, IntegrationSheetEntryEntity.Instance, Fields.IntegrationSheetEntryKey)
      };
      OrphanProtector orphanProtector = OrphanProtector.Prepare(AttachmentEntity.Instance, entityRelationships, changes);
      if (orphanProtector == null)
        return;
      // When the test runs, Execute receives the config flag, read with a default of false, and an
      // empty attachment DataSet.
      context.AddIntegrityConstraintTest((Action) (() => orphanProtector.Execute(context, AppConfigFile.GetKeyData("AllowAttachmentsToTablesWithoutOrphanProtection", false), AttachmentEntity.Instance.GetEmpty())));
    }
  }
}
