/*
 * Checks that ledger entry applications are properly distributed to invoice detail collections,
 * and repairs the rows the view marks as repairable. The scheduler builds one descriptor over a
 * view whose rows carry a corrective_action, filters it by the proposed changes, and queues a
 * test. When the test runs, rows marked AUTO DISTRIBUTE are grouped by from ledger entry and given
 * to an applied amount loader, and each loader's changes are queued as a triggered action. Every
 * other row is collected as a failure. Auto distribution is queued only when no row failed, and
 * the failing rows are reported afterwards.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  [ContainsConstraintSchedulers]
  internal static class LedgerEntryApplicationConstraintsAutoDistribute
  {
    /// <summary>
    /// Scheduled for both application and collection changes, since a change on either side can
    /// make the two disagree.
    /// </summary>
    [SchedulesTestOf("Ledger_Entry_Application")]
    [SchedulesTestOf("Billing_Decision_Collection")]
    public static void CheckCollectionAmountsMatchLedgerEntryApplication( CommonRequestContext context , DataSet changes)
    {
      var violationQueryDescriptor = BuildQueryDescriptor();

      // Holds the filtered query expression, not query results; it is null when the changes touch
      // none of the descriptor's relationships.
      var violations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges( changes );
      if ((object)violations == null)
      {
        return;
      }

      context.AddIntegrityConstraintTest(
        delegate
        {
          ExecuteConstraint( context, violations ,violationQueryDescriptor);
        } );
    }

    private static ConstraintViolationQueryDescriptor BuildQueryDescriptor()
    {
      // The projection keeps the key pairs needed to map rows back to applications and
      // collections, along with the applied amount, the client, and the corrective_action column
      // that ExecuteConstraint reads.
      Expression violationQueryExpression = new PhysicalTableReference( "vv_Ledger_Entry_Application_Properly_Distributed_To_Invoice_Detail" )
        .DropAllBut( Fields.FromLedgerEntryKey, Fields.ToLedgerEntryKey,
          Fields.LedgerEntryKey, Fields.CollectionSourceLedgerEntryKey,
          Fields.AppliedAmount, Fields.ClientKey, new FieldReference( "corrective_action" ) );

      // The four relationships match view rows from both directions. The view's from/to key pair
      // and its ledger entry/collection source pair are each bound to the application's from/to
      // keys and to the collection's ledger entry/collection source keys.
      return new ConstraintViolationQueryDescriptor( violationQueryExpression,
        new EntityRelationship( new List<FieldReference>() { Fields.FromLedgerEntryKey, Fields.ToLedgerEntryKey },
          LedgerEntryApplicationEntity.Instance, new List<FieldReference>() { Fields.FromLedgerEntryKey, Fields.ToLedgerEntryKey } ),
        new EntityRelationship( new List<FieldReference>() { Fields.LedgerEntryKey, Fields.CollectionSourceLedgerEntryKey },
          LedgerEntryApplicationEntity.Instance,
          new List<FieldReference>() { Fields.FromLedgerEntryKey, Fields.ToLedgerEntryKey } ),
        new EntityRelationship( new List<FieldReference>() { Fields.FromLedgerEntryKey, Fields.ToLedgerEntryKey },
          BillingDecisionCollectionEntity.Instance,
          new List<FieldReference>() { Fields.LedgerEntryKey, Fields.CollectionSourceLedgerEntryKey } ),
        new EntityRelationship( new List<FieldReference>() { Fields.LedgerEntryKey, Fields.CollectionSourceLedgerEntryKey },
          BillingDecisionCollectionEntity.Instance,
          new List<FieldReference>() { Fields.LedgerEntryKey, Fields.CollectionSourceLedgerEntryKey } ) );
    }

    private static void ExecuteConstraint( CommonRequestContext context, Expression violations,
      ConstraintViolationQueryDescriptor violationQueryDescriptor )
    {
      // Maps each from ledger entry key to its AUTO DISTRIBUTE rows; a list receives its first row
      // right after it is created, so no list is empty.
      var autoDistributeGroups = new Dictionary<int, List<DataRow>>();
      var violationsRows = context.DataService.QueryTable( violations );
      // Clone copies only the schema, giving an empty table with matching columns to collect rows
      // that cannot be repaired.
      var failingRows = violationsRows.Clone();

      foreach (DataRow row in violationsRows.Rows)
      {
        var correctiveAction = (string)row["corrective_action"];
        // The comparison is ordinal, so the action text must match exactly in case and spelling;
        // any other value sends the row to the failures.
        if (String.Equals( correctiveAction, "AUTO DISTRIBUTE", StringComparison.Ordinal ))
        {
          var fromLedgerEntryKey = (int)row[Fields.FromLedgerEntryKey.Name];
          List<DataRow> rowList;
          if (!autoDistributeGroups.TryGetValue( fromLedgerEntryKey, out rowList ))
          {
            rowList = new List<DataRow>();
            autoDistributeGroups.Add( fromLedgerEntryKey, rowList );
          }
          rowList.Add( row );
        }
        else
        {
          failingRows.ImportRow( row );
        }
      }
      // One unrepairable row blocks every repair; for example, two AUTO DISTRIBUTE rows plus one
      // other row queue no triggered actions.
      if (failingRows.Rows.Count == 0)
      {
        foreach (var groupAndRows in autoDistributeGroups)
        {
          var rowsThatNeedsToBeAutoDistributed = groupAndRows.Value;
          var toLedgerEntryKeys = groupAndRows.Value.Select( row => (int)row[Fields.ToLedgerEntryKey.Name] );
          // The loader is built from the group's from key and the to keys of its rows, so each
          // group is loaded and refreshed separately.
          var loader = AppliedAmountModelLoader.GetLoader( context.DataService, groupAndRows.Key, toLedgerEntryKeys );
          loader.RefreshData( false, false );
          foreach (var ledgerEntryApplicationModel in loader.LedgerEntryApplications)
          {
            ledgerEntryApplicationModel.AppliedAmount = ledgerEntryApplicationModel.AppliedAmount;
          }
          // The loader's changes are queued as a triggered action. Its delegate receives a data
          // set, places that set's first error into the message, and reports this group's rows as
          // the violation.
          context.AddTriggeredAction(
            loader.GetChanges(),
            delegate(DataSet ds)
            {
              var message = StringFormatter.Format( ServerStrings.LedgerEntryApplicationConstraintsAutoDistribute_FailedToDistribute(context.DataService.LanguageProvider.Language), ds.GetFirstError() );
              // Cloning the first row's table reproduces the view's schema; that row always exists
              // because every group holds at least one row.
              var rowCollection = rowsThatNeedsToBeAutoDistributed[0].Table.Clone();
              foreach (var row in rowsThatNeedsToBeAutoDistributed)
              {
                rowCollection.ImportRow( row );
              }
              violationQueryDescriptor.BuildAndThrowDataConstraintViolation( rowCollection,
                message);
            } );
        }
      }
      // Reached after any repairs are queued, and always passed the failing rows, which are empty
      // when every row was marked AUTO DISTRIBUTE.
      violationQueryDescriptor.BuildAndThrowDataConstraintViolation( failingRows, ServerStrings.LedgerEntryApplicationConstraintsAutoDistribute_Error(context.DataService.LanguageProvider.Language) );
    }
  }
}
