/*
 * Schedules deferred integrity checks and one maintenance step for ledger entries during a save.
 * The checks follow one pattern: build a violation query, narrow it to the proposed changes where
 * possible, and register a closure with the request context that later queries the data service
 * and passes the result to a ConstraintViolationQueryDescriptor, which builds and throws a
 * localized violation. CheckFutureServiceChargesForClient builds its query from an in-memory table
 * produced by GetChangedLeRows. CheckForMergeRebuildClientDateCache registers stored-procedure
 * calls instead of a query, and runs only for merge changes.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Online;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints;

/// <summary>Constraint schedulers for Ledger Entry.</summary>
[ContainsConstraintSchedulers]
internal static class LedgerEntryConstraints
{
  [SchedulesTestOf("Ledger_Entry")]
  [SchedulesTestOf("Ledger_Entry_Service_Charge")]
  public static void CheckServiceChargeAndPastDueLedgerEntryClientMatch(
    CommonRequestContext context,
    DataSet changes)
  {
    // Two separately named client key fields let both joined copies of Ledger_Entry keep their
    // client column.
    FieldReference pastDueClientKey = new FieldReference("past_due__client_KEY");
    FieldReference serviceChargeClientKey = new FieldReference("service_charge__client_KEY");
    // Joins each service-charge link row to its past-due entry and to its service-charge entry. A
    // row survives only when the two entries belong to different clients.
    Expression expression = Entities.LedgerEntryServiceCharge.DropAllBut(Fields.PastDueLedgerEntryKey, Fields.ServiceChargeLedgerEntryKey).Join(Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey, Fields.ClientKey).Rename(Fields.LedgerEntryKey, Fields.PastDueLedgerEntryKey, Fields.ClientKey, pastDueClientKey), Fields.PastDueLedgerEntryKey).Join(Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey, Fields.ClientKey).Rename(Fields.LedgerEntryKey, Fields.ServiceChargeLedgerEntryKey, Fields.ClientKey, serviceChargeClientKey), Fields.ServiceChargeLedgerEntryKey).Restrict(pastDueClientKey != serviceChargeClientKey);
    // Three relationships let a change to the past-due entry, the service-charge entry or the link
    // row itself each narrow the query.
    ConstraintViolationQueryDescriptor queryDescriptor = new ConstraintViolationQueryDescriptor(expression, new EntityRelationship(new FieldReference[1]
    {
      Fields.PastDueLedgerEntryKey
    }, LedgerEntryEntity.Instance, new FieldReference[1]
    {
      Fields.LedgerEntryKey
    }), new EntityRelationship(new FieldReference[1]
    {
      Fields.ServiceChargeLedgerEntryKey
    }, LedgerEntryEntity.Instance, new FieldReference[1]
    {
      Fields.LedgerEntryKey
    }), new EntityRelationship(new FieldReference[2]
    {
      Fields.ServiceChargeLedgerEntryKey,
      Fields.PastDueLedgerEntryKey
    }, LedgerEntryServiceChargeEntity.Instance, null));
    Expression violationQuery = queryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckServiceChargeAndPastDueLedgerEntryClientMatch), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\LedgerEntryConstraints.cs");
    if ((object)violationQuery == null)
      return;
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable violations = context.DataService.QueryTable(violationQuery, 76, nameof (CheckServiceChargeAndPastDueLedgerEntryClientMatch), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\LedgerEntryConstraints.cs");
      queryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.LedgerEntryConstraints_PastDueError(context.DataService.LanguageProvider.Language), "<Client>", "<ServiceCharge>"));
    }));
  }

  [SchedulesTestOf("Ledger_Entry")]
  public static void CheckLedgerEntryOneServiceChargePerClientPerControlDate(
    CommonRequestContext context,
    DataSet changes)
  {
    // The violation source is a database object referenced by name. It is tied to changed ledger
    // entries by client, entry date and entry type together.
    ConstraintViolationQueryDescriptor queryDescriptor = new ConstraintViolationQueryDescriptor(new PhysicalTableReference("vv_Ledger_Entry_One_Service_Charge_Per_Client_Per_Control_Date"), new EntityRelationship(new FieldReference[3]
    {
      Fields.ClientKey,
      Fields.EntryDate,
      Fields.LedgerEntryTypeKey
    }, LedgerEntryEntity.Instance, null));
    Expression violationQuery = queryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (CheckLedgerEntryOneServiceChargePerClientPerControlDate), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\LedgerEntryConstraints.cs");
    if ((object)violationQuery == null)
      return;
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable violations = context.DataService.QueryTable(violationQuery, 110, nameof (CheckLedgerEntryOneServiceChargePerClientPerControlDate), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\LedgerEntryConstraints.cs");
      queryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.LedgerEntryConstraints_AlreadyHaveServiceChargeError(context.DataService.LanguageProvider.Language), "<Clients>", "<ServiceCharge>"));
    }));
  }

  [SchedulesTestOf("Ledger_Entry")]
  public static void CheckFutureServiceChargesForClient(
    CommonRequestContext context,
    DataSet changes)
  {
    // This check reads the raw change set directly, so it needs a non-null change set and a
    // Ledger_Entry table.
    if (changes == null)
      return;
    DataTable ledgerEntryTable = changes.Tables["Ledger_Entry"];
    // Rows flagged by an import column or a merge extended property skip this check. The merge
    // case is handled by CheckForMergeRebuildClientDateCache instead.
    if (ledgerEntryTable == null || ledgerEntryTable.Columns.Contains("import_in_progress") || ledgerEntryTable.ExtendedProperties.ContainsKey("merge_in_progress"))
      return;
    DataTable changedRows = LedgerEntryConstraints.GetChangedLeRows(ledgerEntryTable);
    if (changedRows.Rows.Count == 0)
      return;
    // Keeps changed service-charge entries dated before their client's date of last service
    // charge.
    Expression query = new Expression(changedRows).Join(((Expression) Entities.Client).DropAllBut(Fields.ClientKey, Fields.DateOfLastServiceCharge), Fields.ClientKey).Restrict((Expression) Fields.EntryDate < (Expression) Fields.DateOfLastServiceCharge);
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable queryResults = context.DataService.QueryTable(query, 155, nameof (CheckFutureServiceChargesForClient), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\LedgerEntryConstraints.cs");
      // The descriptor's query is null because the query has already run. The descriptor is used
      // only to map result rows to ledger entries and throw.
      new ConstraintViolationQueryDescriptor((Expression) null, new EntityRelationship(Fields.LedgerEntryKey, (IEntity) LedgerEntryEntity.Instance, (FieldReference) null)).BuildAndThrowDataConstraintViolation(queryResults, StringFormatter.Format(ServerStrings.LedgerEntryConstraints_FutureServiceChargeError(context.DataService.LanguageProvider.Language), "<ServiceCharges>", "<Clients>"));
    }));
  }

  /// <summary>When ledger entries are changed by a merge, rebuilds the client date cache
  /// for every client of a modified row, inside the current transaction.</summary>
  [SchedulesTestOf("Ledger_Entry")]
  public static void CheckForMergeRebuildClientDateCache(
    CommonRequestContext context,
    DataSet changes)
  {
    if (changes == null)
      return;
    DataTable ledgerEntryTable = changes.Tables["Ledger_Entry"];
    if (ledgerEntryTable == null || !ledgerEntryTable.ExtendedProperties.ContainsKey("merge_in_progress"))
      return;
    // Reads client_KEY from the current version of the modified rows, which is the client after
    // the change. Distinct means duplicates run the procedure once; for example, keys 5, 5 and 8
    // lead to two calls.
    int[] principalClientKeys = DataSetToolsInPractice.TouchedRows(ledgerEntryTable.AsEnumerable(), DataRowState.Modified, "client_KEY").Select<DataRow, int>((Func<DataRow, int>) (row => row.Field<int>("client_KEY"))).Distinct<int>().ToArray<int>();
    if (principalClientKeys.Length == 0)
      return;
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      // When the provider is not a Gateway, no rebuild is done.
      if (!(context.DataService.DataAccessProvider is Gateway gateway))
        return;
      foreach (int key in principalClientKeys)
      {
        // A new parameter is created for each key, one call per client.
        DbParameter parameter = ((SqlServerAccessProvider) gateway).CreateParameter("principal__client_KEY", (object) key);
        gateway.ExecuteNonQueryProcedure(context.CurrentTransaction, "dbo.up_Rebuild_Client_Date_Cache", parameter);
      }
    }));
  }

  private static DataTable GetChangedLeRows(DataTable le)
  {
    // The invariant locale keeps value formatting and comparisons in this table independent of the
    // server's culture.
    DataTable result = new DataTable()
    {
      Locale = CultureInfo.InvariantCulture
    };
    DataColumn keyColumn = result.Columns.Add("ledger_entry_KEY", typeof (int));
    result.Columns.Add("client_KEY", typeof (int));
    result.Columns.Add("entry_date", typeof (DateTime));
    keyColumn.AllowDBNull = false;
    // With ledger_entry_KEY as the primary key, Rows.Add throws if two source rows share a key.
    result.PrimaryKey = new DataColumn[1]{ keyColumn };
    foreach (DataRow row in (InternalDataCollectionBase) le.Rows)
    {
      // Deleted rows have no Current version, so their Original values are used. This means
      // deleted service charges are also returned.
      DataRowVersion version = row.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original;
      // Only service-charge entries are copied; rows of every other entry type are skipped.
      if (LedgerEntryType.ServiceCharge == row.Field<LedgerEntryType>("ledger_entry_type_KEY", version))
        result.Rows.Add(row["ledger_entry_KEY", version], row["client_KEY", version], row["entry_date", version]);
    }
    return result;
  }
}
