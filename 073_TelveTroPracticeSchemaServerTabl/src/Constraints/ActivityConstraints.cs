/*
 * Enforces integrity rules that tie activities, benefits and accruable-benefit rows together, and
 * forbids inactive activities on recurring bills. Each public static method builds a relational
 * expression that selects the rows breaking one rule. It wraps that expression, with the entities
 * it relates to, in a ConstraintViolationQueryDescriptor and narrows it to the proposed changes.
 * When that yields a query, the method queues a closure on the request context. The closure later
 * runs the query through the data service and passes the result rows, with a localized message, to
 * BuildAndThrowDataConstraintViolation. The methods share no state, and the SchedulesTestOf
 * attributes name the tables tied to each check.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System;
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [ContainsConstraintSchedulers]
  [UsedImplicitly]
  internal class ActivityConstraints
  {
    /// <summary>
    /// Rule: an activity whose administrative type is AccruableBenefit must be referenced by at
    /// least one AccruableBenefit row, so changes to either table are listed.
    /// </summary>
    [SchedulesTestOf(ActivityEntity._TableName)]
    [SchedulesTestOf(AccruableBenefitEntity._TableName)]
    [UsedImplicitly]
    public static void CheckAdministrativeActivityType(
      CommonRequestContext context,
      DataSet changes)
    {
      // Selects such activities whose ActivityKey is absent from the AccruableBenefit keys; e.g.
      // activity 7 typed AccruableBenefit with no AccruableBenefit row holding ActivityKey 7
      // yields one violation row.
      Expression noMatchingBenefit = Entities.Activity.Restrict(Fields.AdministrativeActivityTypeKey == AdministrativeActivityType.AccruableBenefit).Restrict(Fields.ActivityKey.NotIn(Entities.AccruableBenefit.DropAllBut(Fields.ActivityKey)));
      // Both relationships use ActivityKey, which lets the descriptor relate violation rows to
      // changed rows in either table.
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(noMatchingBenefit, new EntityRelationship[2]
      {
        new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance),
        new EntityRelationship(Fields.ActivityKey, AccruableBenefitEntity.Instance)
      });
      Expression violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckAdministrativeActivityType), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
      // A null query leaves nothing to queue for this request.
      if ((object)violationQuery == null)
        return;
      // The test is queued rather than run here, so the closure captures violationQuery and the
      // descriptor for later use.
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        DataTable violations = context.DataService.QueryTable(violationQuery, 46, nameof (CheckAdministrativeActivityType), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
        // Table names are wrapped in angle brackets and passed as arguments to the localized
        // format string.
        string errorMessage = StringFormatter.Format(ServerStrings.ActivityConstraints_AdminBenefitMustHaveRow(context.DataService.LanguageProvider.Language), new string[2]
        {
          "<" + ActivityEntity._TableName + ">",
          "<" + BenefitEntity._TableName + ">"
        });
        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
      }));
    }

    [SchedulesTestOf(AccruableBenefitEntity._TableName)]
    [SchedulesTestOf(BenefitEntity._TableName)]
    [UsedImplicitly]
    public static void CheckBenefitType(
      CommonRequestContext context,
      DataSet changes)
    {
      // The same rule seen from the benefit side: every benefit of type Accruable needs an
      // AccruableBenefit row with its BenefitKey.
      Expression benefitErrors = Entities.Benefit.Restrict(Fields.BenefitTypeKey == BenefitType.Accruable).Restrict(Fields.BenefitKey.NotIn(Entities.AccruableBenefit.DropAllBut(Fields.BenefitKey)));
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(benefitErrors, new EntityRelationship[2]
      {
        new EntityRelationship(Fields.BenefitKey, AccruableBenefitEntity.Instance),
        new EntityRelationship(Fields.BenefitKey, BenefitEntity.Instance)
      });
      Expression violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckBenefitType), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
      if ((object)violationQuery == null)
        return;
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        DataTable violations = context.DataService.QueryTable(violationQuery, 75, nameof (CheckBenefitType), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
        string errorMessage = StringFormatter.Format(ServerStrings.ActivityConstraints_BenefitMustHaveRow(context.DataService.LanguageProvider.Language), "<" + BenefitEntity._TableName + ">");
        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
      }));
    }

    [SchedulesTestOf(BenefitEntity._TableName)]
    [SchedulesTestOf(AccruableBenefitAllowanceByMonthEntity._TableName)]
    [SchedulesTestOf(AccruableBenefitAllowanceByStaffLevelEntity._TableName)]
    [UsedImplicitly]
    public static void CheckAccruableBenefitAllowance(
      CommonRequestContext context,
      DataSet changes)
    {
      // Two kinds of bad benefit are combined with the | operator. The first is an Accruable
      // benefit with no allowance row in either the by-month or the by-staff-level table. The
      // second is a CompTime benefit with a row in either table. E.g. Accruable benefit 3 with one
      // by-month row passes, while CompTime benefit 5 with a by-staff-level row is selected.
      Expression benefitErrors = Entities.Benefit.Restrict(
        (Fields.BenefitTypeKey == BenefitType.Accruable & Fields.BenefitKey.NotIn(Entities.AccruableBenefitAllowanceByMonth.DropAllBut(Fields.BenefitKey)) & Fields.BenefitKey.NotIn(Entities.AccruableBenefitAllowanceByStaffLevel.DropAllBut(Fields.BenefitKey)) |
         Fields.BenefitTypeKey == BenefitType.CompTime & (Fields.BenefitKey.In(Entities.AccruableBenefitAllowanceByMonth.DropAllBut(Fields.BenefitKey)) | Fields.BenefitKey.In(Entities.AccruableBenefitAllowanceByStaffLevel.DropAllBut(Fields.BenefitKey)))));
      // BenefitKey links violation rows to all four tables, so changes in any of them can be
      // matched against the result.
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(benefitErrors, new EntityRelationship[4]
      {
        new EntityRelationship(Fields.BenefitKey, BenefitEntity.Instance),
        new EntityRelationship(Fields.BenefitKey, AccruableBenefitEntity.Instance),
        new EntityRelationship(Fields.BenefitKey, AccruableBenefitAllowanceByMonthEntity.Instance),
        new EntityRelationship(Fields.BenefitKey, AccruableBenefitAllowanceByStaffLevelEntity.Instance)
      });
      Expression violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckAccruableBenefitAllowance), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
      if ((object)violationQuery == null)
        return;
      context.AddIntegrityConstraintTest((Action) (() =>
      {
        DataTable violations = context.DataService.QueryTable(violationQuery, 139, nameof (CheckAccruableBenefitAllowance), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
        string errorMessage = StringFormatter.Format(ServerStrings.ActivityConstraints_RequiredEntriesMissing(context.DataService.LanguageProvider.Language), "<" + BenefitEntity._TableName + ">");
        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
      }));
    }

    [SchedulesTestOf(ActivityEntity._TableName)]
    [SchedulesTestOf(EngagementEntity._TableName)]
    [UsedImplicitly]
    public static void CheckActivityStatus(
      CommonRequestContext context,
      DataSet changes)
    {
      
      // Finds inactive activities that engagements use as their recurring bill activity. Renaming
      // RecurringBillActivityKey to ActivityKey makes the first join match on that column. The
      // template and client joins only add EngagementTemplateId and ClientId for the message.
      Expression queryErrorsWithoutIds = Entities.Activity.Physical().Restrict(
        Fields.ActivityStatusKey == ActivityStatus.Inactive)
        .DropAllBut(Fields.ActivityKey ,Fields.ActivityId)
        .Join(
          Entities.Engagement.Physical().DropAllBut(
            Fields.RecurringBillActivityKey, Fields.EngagementKey, Fields.EngagementTemplateKey, Fields.ClientKey).Rename(Fields.RecurringBillActivityKey, Fields.ActivityKey), Fields.ActivityKey)
        .Join(
          Entities.EngagementTemplate.Physical().DropAllBut(Fields.EngagementTemplateKey, Fields.EngagementTemplateId),
          Fields.EngagementTemplateKey)
        .Join(
          Entities.Client.Physical().DropAllBut(Fields.ClientKey, Fields.ClientId),
          Fields.ClientKey);
      // EngagementKey is included so that changes to engagements, not only to activities, can be
      // matched against violations.
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(queryErrorsWithoutIds, new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance),
        new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance));
      Expression violationQuery =
        violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckActivityStatus),
          "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
      if ((object)violationQuery == null)
        return;

      context.AddIntegrityConstraintTest((Action) (() =>
      {

        DataTable violations = context.DataService.QueryTable(violationQuery, 182, nameof(CheckActivityStatus), "TelveTro.PracticeSchema.Server/TableModules/Constraints/ActivityConstraints.cs");
        
        // Unlike the other checks here, the message is built per violation row from that row's
        // activity, client and template IDs, so those columns must survive the DropAllBut calls
        // above.
        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations,(row => StringFormatter.Format(ServerStrings.ActivityConstraints_InactiveActivityUsedOnRecurringBilError(context.DataService.LanguageProvider.Language), row.Field<string>(Fields.ActivityId.Name),
          row.Field<string>(Fields.ClientId.Name),
          row.Field<string>(Fields.EngagementTemplateId.Name),
          "<" + ActivityEntity._TableName + ">",
          "<Client>",
          "<" + EngagementEntity._TableName + ">")));
      }));
    }
  }
}
