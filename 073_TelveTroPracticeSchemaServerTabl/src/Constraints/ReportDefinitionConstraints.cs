/*
 * Schedules integrity checks for report definitions and report profiles when a request changes
 * those tables. Each public method runs when changes are proposed, but defers its database work
 * into a test registered with context.AddIntegrityConstraintTest. Empty profiles are found by a
 * query and deleted through a triggered action. Standard and subreport layouts are guarded by
 * CannotModifyRows, which tests each touched row against a predicate taking both the original and
 * current versions. Sibling definitions with the same description are found by a self-join query
 * and reported as a constraint violation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  /// <summary>
  /// Defines virtual constraints for report definitions.
  /// </summary>
  [ContainsConstraintSchedulers]
  internal class ReportDefinitionConstraints
  {
    /// <summary>
    /// Deletes any report profiles that are empty.
    /// </summary>
    /// <param name="context">The context for this request.</param>
    /// <param name="changes">The proposed changes, or null query changes.</param>
    [SchedulesTestOf(ReportDefinitionEntity._TableName)]
    [SchedulesTestOf(ReportProfileReportDefinitionEntity._TableName)]
    [SchedulesTestOf(ReportProfileEntity._TableName)]
    public static void DeleteEmptyReportProfiles(CommonRequestContext context, [AllowNull]DataSet changes)
    {
      // We deliberately ignore the changes. A report profile becomes empty if any of its
      // definitions are deleted.  The report profile report definitions can be derived from
      // the report definition table, without any additional source data.

      var row_count = new FieldReference("row_count");

      // The left join keeps profiles that have no link rows, and their row_count comes back null,
      // so the restriction tests both null and zero. A profile with 3 links has row_count 3 and is
      // kept out; a profile with none has null and is selected.
      Expression violationQuery = Entities.ReportProfile
        .LeftJoin(
          Entities.ReportProfileReportDefinition.SummarizeBy(
            new[] { Fields.ReportProfileKey },
            row_count.DefinedAs(Expression.Count())),
          Fields.ReportProfileKey)
        .Restrict(row_count.IsNull() | row_count == 0)
        .DropAllBut(Fields.ReportProfileKey);

      context.AddIntegrityConstraintTest(
        () =>
        {
          // Starts from an empty data set with the profile table's schema, so it ends up holding
          // only the profiles that are to be deleted.
          DataSet changesToDelete = ReportProfileEntity.Instance.GetEmpty();
          // Don't mess with the alert setting here since we don't expect the rows
          // will be altered by a change to one or more of the report definitions that are
          // to be deleted.
          ICommonDataAdapter adapter = context.DataService.CreateDataAdapter(
            changesToDelete, ReportProfileEntity.Instance.TableName);
          // The violation query runs here, inside the test, not when the test is scheduled.
          adapter.Fill(
            changesToDelete, Fields.ReportProfileKey.In(violationQuery));
          DataRowCollection rows = changesToDelete.Tables[ReportProfileEntity.Instance.TableName].Rows;
          // With no empty profiles, no triggered action is added.
          if (rows.Count > 0)
          {
            foreach (DataRow row in rows)
            {
              row.Delete();
            }
            // The deletions are submitted as a further change set, and any error they raise
            // surfaces as an exception carrying the first error.
            context.AddTriggeredAction(changesToDelete, (errors) =>
            {
              throw new System.InvalidOperationException(DataSetTools.GetFirstError(errors));
            });
          }
        }
        );
    }

    /// <summary>
    /// Prevents the standard layouts from being deleted, modified, or otherwise changed.
    /// </summary>
    /// <param name="context">The context for this request.</param>
    /// <param name="changes">The proposed changes, or null query changes.</param>
    [SchedulesTestOf(ReportDefinitionEntity._TableName)]
    public static void CannotModifyStandardLayouts(CommonRequestContext context, [AllowNull]DataSet changes)
    {
      // Rejects added or deleted rows that are a standard layout in either their original or
      // current version.
      CannotModifyRows(
        changes,
        ReportDefinitionEntity.Instance,
        ServerStrings.ReportDefinitionConstraints_AddOrDeleteStandardLayoutError(context.DataService.LanguageProvider.Language),
        IsStandardLayout,
        DataRowState.Added | DataRowState.Deleted);
      // Only modified rows whose Description column changed are checked, and only for standard
      // layouts that have no parent.
      CannotModifyRows(
        changes,
        ReportDefinitionEntity.Instance,
        ServerStrings.ReportDefinitionConstraints_ModifyStandardLayoutDescriptionError(context.DataService.LanguageProvider.Language),
        IsStandardParent,
        DataRowState.Modified,
        new[] { ReportDefinitionEntity.Description });
      // The same description rule applies to every row with a parent key, whether or not it is a
      // standard layout.
      CannotModifyRows(
        changes,
        ReportDefinitionEntity.Instance,
        ServerStrings.ReportDefinitionConstraints_ModifySubreportLayoutDescriptionError(context.DataService.LanguageProvider.Language),
        IsSubreportLayout,
        DataRowState.Modified,
        new[] { ReportDefinitionEntity.Description });
    }

    /// <summary>
    /// Prevents two sibling report definitions from having the same description.
    /// </summary>
    /// <param name="context">The context for this request.</param>
    /// <param name="changes">The proposed changes, or null query changes.</param>
    [SchedulesTestOf(ReportDefinitionEntity._TableName)]
    public static void DescriptionsMustBeUnique(CommonRequestContext context, [AllowNull]DataSet changes)
    {
      // The other__ prefix gives the second copy of the table distinct column names, so it can be
      // compared with the first.
      FieldReference otherReportDefinitionKey = Fields.ReportDefinitionKey.Prefix("other__");
      FieldReference otherParentReportDefinitionKey = Fields.ParentReportDefinitionKey.Prefix("other__");
      FieldReference otherDescription = Fields.Description.Prefix("other__");

      // Keeps the key plus the fields returned by GetTranslatedDescriptionFields.
      Expression violationQuery = Entities.ReportDefinition.Physical()
        .DropAllBut(global::TelveTro.PracticeSchema.TableModules.ReportDefinition.GetTranslatedDescriptionFields(Fields.ReportDefinitionKey));

      // Pairs each definition with every other definition whose key differs but whose description
      // is equal.
      Expression other = violationQuery.Rename(Fields.ReportDefinitionKey, otherReportDefinitionKey)
        .Restrict(Fields.ReportDefinitionKey !=otherReportDefinitionKey)
        .Rename(Fields.Description, otherDescription)
        .Restrict(Fields.Description == otherDescription);

      // A definition is a violation when such a pair also shares the same non-null parent, so
      // top-level definitions never clash. Example: subreports 5 and 6 both under parent 2, both
      // described "Totals", are both returned.
      violationQuery = violationQuery
        .Restrict(Expression.Exists(
          other
            .Rename(Fields.ParentReportDefinitionKey, otherParentReportDefinitionKey)
            .Restrict(Fields.ParentReportDefinitionKey == otherParentReportDefinitionKey)
            .Restrict(Fields.ParentReportDefinitionKey.IsNotNull())));

      var descriptor = new ConstraintViolationQueryDescriptor(
        violationQuery,
        new EntityRelationship(Fields.ReportDefinitionKey, ReportDefinitionEntity.Instance));

      // A null delegate means the proposed changes give nothing to check, so no test is
      // registered.
      var violationQueryDelegate = descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);

      if (violationQueryDelegate == null)
        return;

      context.AddIntegrityConstraintTest(
        () =>
        {
          Expression delegateQuery = violationQueryDelegate();
          // The delegate can still yield no query when the test runs, and then nothing is checked.
          if (ReferenceEquals(delegateQuery, null))
            return;
          
          DataTable violationData = context.DataService.QueryTable(delegateQuery);
          // Throws if any rows came back, with one uniqueness message built per violating row.
          descriptor.BuildAndThrowDataConstraintViolation(violationData, (row) =>
              TableModuleData.GetColumnMustBeUniqueError(ReportDefinitionEntity._TableName, ReportDefinitionEntity.Description, context.DataService, row));
        });
    }

    private static bool IsStandardLayout(DataRow row, DataRowVersion version)
    {
      // Returns false when the row lacks the version: added rows have no original and deleted rows
      // no current, so the caller's other version decides.
      return row.HasVersion(version) && global::TelveTro.PracticeSchema.TableModules.ReportDefinition.IsStandardLayout(
        row.Field<ReportType>(ReportDefinitionEntity.ReportTypeKey, version));
    }

    private static bool IsStandardParent(DataRow row, DataRowVersion version)
    {
      return IsStandardLayout(row, version) && row.Field<int?>(ReportDefinitionEntity.ParentReportDefinitionKey, version) == null;
    }

    private static bool IsSubreportLayout(DataRow row, DataRowVersion version)
    {
      return row.HasVersion(version) && row.Field<int?>(ReportDefinitionEntity.ParentReportDefinitionKey, version) != null;
    }

    /// <summary>
    /// Collects the keys of touched rows in the given states, and of the given columns when
    /// supplied, that fail the predicate in either version, then throws one violation listing them.
    /// </summary>
    internal static void CannotModifyRows(
            DataSet changes,
            IEntity entity,
            string errorMessage,
            Func<DataRow, DataRowVersion, bool> cannotModifyRow,
            DataRowState rowStates,
            string[] columns = null)
    {
      if (changes == null)
        return;
      var changed = changes.Tables[entity.TableName];
      if (changed == null)
        return;

      // get the filtered rows
      IEnumerable<int> keysInViolation = from row in DataSetToolsInPractice.TouchedRows(DataSetToolsInPractice.RowsOfTable(changes, entity.TableName), rowStates, columns)
                                         where cannotModifyRow(row, DataRowVersion.Original) || cannotModifyRow(row, DataRowVersion.Current)
                                         select (int)DataSetTools.GetMostRecentValue(row, entity.PrimaryKeyName);
      // Returns without error when no touched row matches the predicate.
      if (!keysInViolation.Any())
        return;

      // Builds a one-column table of the violating primary keys, using the invariant locale.
      var changesInViolation = new DataTable { Locale = CultureInfo.InvariantCulture };
      changesInViolation.Columns.Add(entity.PrimaryKeyName, typeof(int));
      foreach (int key in keysInViolation)
      {
        changesInViolation.Rows.Add(key);
      }
      changesInViolation.AcceptChanges();
      // The query is null because the violating keys are supplied directly in the table.
      var violation = new ConstraintViolationQueryDescriptor(null, new EntityRelationship(new FieldReference(entity.PrimaryKeyName), entity));
      // Throws with the single message given by the caller for every listed key.
      violation.BuildAndThrowDataConstraintViolation(changesInViolation, errorMessage);
    }
  }
}
