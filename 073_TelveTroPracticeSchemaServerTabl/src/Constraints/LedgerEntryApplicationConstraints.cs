/*
 * Schedules integrity checks on ledger entry applications and on the billing decision collection
 * amounts they feed. Each check wraps a database view as a violation query and narrows it to the
 * rows touched by the proposed changes. Only when something matches does it queue a test on the
 * request context. That test queries the view and raises a data constraint violation with a
 * message in the request's language; for collected amounts, the message lists the offending entry
 * numbers.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [ContainsConstraintSchedulers]
  internal static class LedgerEntryApplicationConstraints
  {
    [SchedulesTestOf( "Ledger_Entry_Application" )]
    public static void CheckNSFLedgerEntryApplicationProperlyApplied( CommonRequestContext context, DataSet changes )
    {
      // The descriptor binds the view's from and to ledger entry key columns to application rows
      // so that proposed application changes can filter the view.
      var queryDescriptor = new ConstraintViolationQueryDescriptor( new PhysicalTableReference( "vv_Ledger_Entry_Application_NSF_Properly_Applied" ),
        new EntityRelationship( Fields.FromLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey ),
        new EntityRelationship( Fields.ToLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey ) );

      var query = queryDescriptor.GetViolationQueryFilteredByProposedChanges( changes );
      if ((object)query == null)
      {
        return;
      }

      context.AddIntegrityConstraintTest(
        delegate
        {
          var violations = context.DataService.QueryTable( query );
          // An empty result means no violation; without this guard, reading the first row below
          // would fail.
          if (violations.Rows.Count < 1)
          {
            return;
          }
          // Only the first row's NSF entry date goes into the message, formatted as a short date
          // with the data service's format provider, even when several rows are returned.
          var nsfDate = (DateTime)violations.Rows[0]["nsf__entry_date"];
          queryDescriptor.BuildAndThrowDataConstraintViolation(
            violations,StringFormatter.Format( ServerStrings.LeadgerEntryApplicationConstraints_NSFError(context.DataService.LanguageProvider.Language), nsfDate.ToString( "d", context.DataService.GetFormatProvider() ) ) );
        } );
    }

    /// <summary>
    /// All six tables are listed because changes to entries, applications, billing decisions,
    /// taxing authorities or either kind of collection can shift the collected totals.
    /// </summary>
    [SchedulesTestOf( "Ledger_Entry" )]
    [SchedulesTestOf( "Ledger_Entry_Application" )]
    [SchedulesTestOf( "Billing_Decision" )]
    [SchedulesTestOf( "Billing_Decision_Collection" )]
    [SchedulesTestOf( "Billing_Decision_Taxing_Authority" )]
    [SchedulesTestOf( "Billing_Decision_Tax_Collection" )]
    public static void CheckCollectedAmountsForBillingDecisionWithinRange( CommonRequestContext context, DataSet changes )
    {
      // GetAffected keeps only the descriptors whose relationships touch the changes; an empty
      // array means neither view needs checking.
      var descriptorsAffected = QueryExpressionAndDescriptor.GetAffected( BuildQueryDescriptors(), changes );
      if (descriptorsAffected.Length == 0)
      {
        return;
      }

      context.AddIntegrityConstraintTest( delegate
      {
        // Descriptors are queried in array order, plain collections before tax collections, and a
        // descriptor with no rows is skipped.
        foreach (var expressionAndDescriptor in descriptorsAffected)
        {
          var violations = context.DataService.QueryTable( expressionAndDescriptor.Expression );

          if (violations.Rows.Count == 0)
          {
            continue;
          }

          var formatProvider = context.DataService.GetFormatProvider();

          // Entry numbers are deduplicated and sorted before formatting, so violation rows for
          // entries 7, 3 and 7 become "3" and "7".
          var entryNumbers = violations.AsEnumerable().Select( row => row.Field<int>( "entry_number" ) )
            .Distinct().OrderBy( entryNumber => entryNumber )
            .Select( entryNumber => entryNumber.ToString( formatProvider ) ).ToArray();

          var culture = context.DataService.LanguageProvider.Language;
          var listDelimiter = ServerStrings.LedgerEntryApplicationConstraints_TooMuchCollectedError_delimiter( culture );
          // Pluralize picks the resource variant for the count. A single number is passed alone,
          // while several are joined with the localized delimiter; for example, "3" and "7" with a
          // ", " delimiter give "3, 7".
          var violationMessage = StringFormatter.Format(
            ServerStrings.ResourceManager.Pluralize( entryNumbers.Length, "LedgerEntryApplicationConstraints_TooMuchCollectedError", culture ),
            entryNumbers.Length > 1 ? String.Join( listDelimiter, entryNumbers ) : entryNumbers[0] );
          expressionAndDescriptor.Descriptor.BuildAndThrowDataConstraintViolation(
            violations,
            violationMessage );
        }
      } );
    }

    /// <summary>
    /// Create a constraint violation descriptor for each amount summation type.
    /// </summary>
    private static ConstraintViolationQueryDescriptor[] BuildQueryDescriptors()
    {
      // Both descriptors tie the view's ledger entry key to the entry and to applications made
      // from it. The first adds the billing decision, matching the view's ledger entry and sheet
      // entry keys to the decision's invoice and sheet entry keys, plus the collection row. The
      // second adds the taxing authority by billing decision key, plus the tax collection row.
      return new[]
      {
        new ConstraintViolationQueryDescriptor( new PhysicalTableReference( "vv_Billing_Decision_Collection_Amounts_Within_Acceptable_Range" ), new EntityRelationship( Fields.LedgerEntryKey, LedgerEntryEntity.Instance ), new EntityRelationship( Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey ),
          new EntityRelationship( new List<FieldReference> { Fields.LedgerEntryKey,Fields.SheetEntryKey }, BillingDecisionEntity.Instance, new List<FieldReference> { Fields.InvoiceKey, Fields.SheetEntryKey } ),
          new EntityRelationship( new List<FieldReference> { Fields.LedgerEntryKey,Fields.SheetEntryKey }, BillingDecisionCollectionEntity.Instance ) ),
        new ConstraintViolationQueryDescriptor( new PhysicalTableReference( "vv_Billing_Decision_Tax_Collection_Amounts_Within_Acceptable_Range" ), new EntityRelationship( Fields.LedgerEntryKey, LedgerEntryEntity.Instance ), new EntityRelationship( Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey ),
          new EntityRelationship( Fields.BillingDecisionKey, BillingDecisionTaxingAuthorityEntity.Instance ),
          new EntityRelationship( new List<FieldReference> { Fields.LedgerEntryKey,Fields.SheetEntryKey }, BillingDecisionTaxCollectionEntity.Instance ) )
      };
    }
  }
}
