/*
 * Keeps benefit rows consistent with related data. BenefitStatusMustMatchActivityStatus derives
 * whether each accruable benefit should be active from its activity's status. A mismatch on a
 * benefit whose Active value was edited in the same changes is reported; other mismatches are
 * corrected by a triggered action that rewrites Active. MustBeOneCompTimeBenefit reports any state
 * other than a single comp-time benefit with key 1. Both wrap their query in a
 * ConstraintViolationQueryDescriptor and queue work on the context only when it yields something.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [UsedImplicitly]
  [ContainsConstraintSchedulers]
  internal class BenefitConstraints
  {
    [SchedulesTestOf(AccruableBenefitEntity._TableName)]
    [SchedulesTestOf(ActivityEntity._TableName)]
    [MayScheduleChangesTo(BenefitEntity._TableName)]
    public static void BenefitStatusMustMatchActivityStatus(
      CommonRequestContext context,
      DataSet changes)
    {
      // Collects the keys of benefits whose Active column changed in a modified row. They are
      // gathered before the test runs so the closure can tell direct edits from benefits that only
      // need syncing.
      HashSet<int> statusChangingBenefitRowKeys = new HashSet<int>();
      foreach (DataRow touchedRow in DataSetToolsInPractice.TouchedRows(DataSetToolsInPractice.RowsOfTable(changes, BenefitEntity._TableName), DataRowState.Modified, (string) BenefitEntity.Active))
        statusChangingBenefitRowKeys.Add(touchedRow.Field<int>((string) BenefitEntity.BenefitKey));
      FieldReference benefitShouldBeActive = new FieldReference("benefit_should_be_active");
      // Joins benefit to accruable benefit to activity, derives benefit_should_be_active as status
      // != Inactive, and keeps rows where Active disagrees. E.g. benefit 4 with Active true,
      // linked to an Inactive activity, gets false as its should-be value and is selected.
      Expression queryErrorsWithoutIds = Entities.Benefit.Physical().Join(Entities.AccruableBenefit.Physical().DropAllBut(Fields.BenefitKey, Fields.ActivityKey), Fields.BenefitKey).Join(Entities.Activity.Physical().DropAllBut(Fields.ActivityKey, Fields.ActivityStatusKey), Fields.ActivityKey).Extend(benefitShouldBeActive, Fields.ActivityStatusKey != ActivityStatus.Inactive).Restrict(Fields.Active != benefitShouldBeActive).DropAllBut(Fields.BenefitKey, Fields.Active, Fields.ActivityKey, benefitShouldBeActive);
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(queryErrorsWithoutIds, new EntityRelationship(Fields.BenefitKey, BenefitEntity.Instance),
        new EntityRelationship(Fields.BenefitKey, AccruableBenefitEntity.Instance),
        new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance));
      // This variant returns a delegate, so the query is built only when the test runs; a null
      // delegate, or a null query from it, skips the check.
      Func<Expression> violationsQueryDelegate = violationQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes, nameof (BenefitStatusMustMatchActivityStatus),
        "TelveTro.PracticeSchema.Server/TableModules/Constraints/BenefitConstraints.cs");
      if (violationsQueryDelegate == null)
        return;
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        if (!(violationsQueryDelegate() is Expression violationQuery))
          return;
        // Merging into BenefitEntity's empty DataSet gives the result the benefit table's schema,
        // with the extra ActivityKey and should-be columns added.
        DataSet violationsDataSet = BenefitEntity.Instance.GetEmpty();
        violationsDataSet.Merge(context.DataService.QueryTable(BenefitEntity._TableName, violationQuery, null, 70, nameof (BenefitStatusMustMatchActivityStatus),
          "TelveTro.PracticeSchema.Server/TableModules/Constraints/BenefitConstraints.cs"));
        DataTable violations = violationsDataSet.Tables[BenefitEntity._TableName];
        if (violations.Rows.Count == 0)
          return;
        foreach (DataRow row in violations.AsEnumerable())
        {
          // If any selected benefit had its Active value edited, the whole violations table is
          // reported with the status message; e.g. unchecking Active on benefit 4 while its
          // activity is active lands here.
          if (statusChangingBenefitRowKeys.Contains(row.Field<int>((string) BenefitEntity.BenefitKey)))
            violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.BenefitConstraints_StatusError(context.DataService.LanguageProvider.Language),
              "<" + ActivityEntity._TableName + ">",
              "<" + BenefitEntity._TableName + ">",
              "<Benefits>"));
        }

        // Otherwise each copied row takes its derived value into Active. The helper columns are
        // then dropped so the table matches the benefit schema before it becomes the action.
        DataTable errors = violations.Copy();
        foreach (DataRow dataRow in errors.AsEnumerable())
          dataRow[(string) BenefitEntity.Active] = dataRow.Field<bool>(benefitShouldBeActive.Name);
        errors.Columns.Remove(Fields.ActivityKey.Name);
        errors.Columns.Remove(benefitShouldBeActive.Name);
        DataSet actions = new DataSet() {Locale = CultureInfo.InvariantCulture, Tables = {errors}};
        // The callback reports the original violations, using the first error from the DataSet it
        // receives as the message.
        context.AddTriggeredAction(actions, errors2 => violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, DataSetTools.GetFirstError(errors2)));
      }));
    }

    [MayScheduleChangesTo(BenefitEntity._TableName)]
    public static void MustBeOneCompTimeBenefit(
      CommonRequestContext context,
      DataSet changes)
    {
      // Selects comp-time benefits whose key is not 1. Through TrueTable it also adds one
      // synthetic row with key 1 when no comp-time benefit 1 exists. E.g. comp-time benefits {1}
      // give no rows, {1, 9} give 9, and {} gives 1.
      Expression noCompTimeBenefit =
        Expression.Constant(Entities.Benefit.Physical()
          .Restrict(Fields.BenefitTypeKey == BenefitType.CompTime &
                    Fields.BenefitKey != (Expression) 1).DropAllBut(Fields.BenefitKey)
          .Union(Expression.TrueTable.Extend(Fields.BenefitKey, (Expression) 1)
            .Restrict(Expression.NotExists(Entities.Benefit.Physical().Restrict(
              Fields.BenefitTypeKey == BenefitType.CompTime &
              Fields.BenefitKey == (Expression) 1)))));
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(noCompTimeBenefit, new EntityRelationship(Fields.BenefitKey, BenefitEntity.Instance));
      Expression findViolations =
        violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes,
          nameof(MustBeOneCompTimeBenefit),
          "TelveTro.PracticeSchema.Server/TableModules/Constraints/BenefitConstraints.cs");
      if ((object)findViolations == null)
        return;
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        DataTable violations = context.DataService.QueryTable(BenefitEntity._TableName, findViolations, null, 135, nameof(MustBeOneCompTimeBenefit), "TelveTro.PracticeSchema.Server/TableModules/Constraints/BenefitConstraints.cs");
        // Any returned key is reported with the message that comp-time benefits cannot be added or
        // removed.
        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations,(StringFormatter.Format(ServerStrings.BenefitConstraints_CompTimeBenefitsCannotBeAddedOrRemovedError(context.DataService.GetLanguageInfo()), "<Benefits>")));
      }));
    }
  }
}
