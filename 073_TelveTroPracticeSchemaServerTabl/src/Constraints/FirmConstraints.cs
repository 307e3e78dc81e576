using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    /// <summary>
    /// Defines virtual constraints for the firm.
    /// </summary>
    [ContainsConstraintSchedulers]
    internal class FirmConstraints
    {
      /// <summary>
      /// The queries fetch at most this many rows, and ApprovePostAllRecords rejects any table that
      /// reaches it, so hitting the limit means there may be more rows than were fetched and the
      /// whole firm update is refused.
      /// </summary>
      private const int MaxPostRows = 1000;

      /// <summary>
      /// Handles Firm table constraints for update (if applicable).
      /// </summary>
      /// <param name="context">The context for this request.</param>
      /// <param name="changes">The proposed changes, or null query changes.</param>
      /// <remarks>
      /// Turning off required approval/posting - All records that are not yet approved/posted are approved and posted. If there are too many of them then the entire update is disallowed (TDTW-11837).
      /// Turning on security - If any user does not have a password then the password must be set to a random value.
      /// </remarks>
      [SchedulesTestOf(FirmEntity._TableName)]
      public static void CheckFirmChanges(CommonRequestContext context, [AllowNull]DataSet changes)
      {
        if (changes == null)
          return;

        // Assumes the changes always include the Firm table, since this test is scheduled for it;
        // a missing table would throw here.
        DataTable firmTable = changes.Tables[FirmEntity._TableName];
        DataRow[] firmTableModifiedRows = firmTable.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);
        if (firmTableModifiedRows.Length == 0)
          return;

        // Firm settings apply to the whole practice, so only one modified firm row may be saved at
        // a time.
        if (firmTableModifiedRows.Length > 1)
          throw new InvalidOperationException(StringFormatter.Format(ServerStrings.FirmConstraints_OneFirmRowError(context.DataService.LanguageProvider.Language), "<Firm>"));

        DataRow firmRow = firmTableModifiedRows[0];

        // TDTWPRA-242: The cache must be reloaded after the commit to match the actual data in the
        // database. This is because the data in the database can not always be inferred by simply
        // considering the requested changes. There are some time when a database trigger or some
        // other constraint may adjust the data in ways that were not expected and can't be inferred
        // won't change when the database itself changes.
        context.EnqueuePostCommitAction(() => FirmSettings.Refresh((IDataService)context.DataService));

        var violationTableQueries = new List<TableQuery>();

        // Only a transition from off to on triggers the reset; saving a firm row that already has
        // security enabled leaves passwords alone.
        bool resetAllPasswords = firmRow[FirmEntity.SecurityEnabled, DataRowVersion.Original].Equals(false)
          && firmRow[FirmEntity.SecurityEnabled, DataRowVersion.Current].Equals(true);

        // Setup test for require time entry approval
        if (firmRow[FirmEntity.RequireSheetApproval, DataRowVersion.Original].Equals(true)
          && firmRow[FirmEntity.RequireSheetApproval, DataRowVersion.Current].Equals(false))
        {
          // Sheet entries whose timer shows zero elapsed seconds are left out of auto-approval, so
          // they stay unapproved after the setting is turned off.
          var noApprovalRequired = Entities.Timer.Restrict(Fields.ElapsedSeconds == 0).DropAllBut(Fields.SheetEntryKey);

          Expression unapproved = Entities.SheetEntry
            .Restrict(Fields.PostedStaffKey.IsNull())
            .Restrict(Fields.SheetEntryTypeKey != SheetEntryType.Expense) // Keep this until proper handling of expenses is implemented (TDTWPRA-1370)
            .Restrict(Fields.Complete == true)
            .Restrict(Fields.SheetEntryKey.NotIn(noApprovalRequired));

          // Assume project is required and compensate if project is not required
          if (firmRow[FirmEntity.RequireEntryProject, DataRowVersion.Current].Equals(true))
          {
            // Identify those engagements that have no project records, they are ones without projects and are exempt from the project requirement
            Expression noProjectRequired = Entities.ScheduleItem
              .Restrict(Fields.ScheduleItemTypeKey == ScheduleItemType.Project)
              .SummarizeBy(new[] { Fields.EngagementKey }, new FieldReference("projectexists").DefinedAs(true));

            // The left join yields a null "projectexists" for engagements with no project schedule
            // items, so entries without a project are still approved when their engagement has no
            // projects to choose from.
            unapproved = unapproved
              .LeftJoin(noProjectRequired, Fields.EngagementKey)
              .Restrict(Fields.ProjectKey.IsNotNull() | (Fields.ProjectKey.IsNull() & new FieldReference("projectexists").IsNull()));
          }

          // Limiting to MaxPostRows rows, rather than one less, lets ApprovePostAllRecords tell a
          // full table (possible overflow) from a complete one.
          unapproved = unapproved
            .DropAllBut(Fields.SheetEntryKey, Fields.ApprovedStaffKey, Fields.ApprovedDate, Fields.PostedStaffKey, Fields.PostedDate)
            .Limit(MaxPostRows, Fields.SheetEntryKey);

          violationTableQueries.Add(new TableQuery(SheetEntryEntity._TableName, unapproved));
        }

        // Setup test for require bill approval
        if (firmRow[FirmEntity.RequireBillingApproval, DataRowVersion.Original].Equals(true)
          && firmRow[FirmEntity.RequireBillingApproval, DataRowVersion.Current].Equals(false))
        {
          Expression unapproved = Entities.Invoice
            .Restrict(Fields.PostedStaffKey.IsNull())
            .DropAllBut(Fields.InvoiceKey, Fields.ApprovedStaffKey, Fields.ApprovedDate, Fields.PostedStaffKey, Fields.PostedDate)
            .Limit(MaxPostRows, Fields.InvoiceKey);

          violationTableQueries.Add(new TableQuery(InvoiceEntity._TableName, unapproved));
        }

        // Setup test for require ledger entry approval
        if (firmRow[FirmEntity.RequireReceiptApproval, DataRowVersion.Original].Equals(true)
          && firmRow[FirmEntity.RequireReceiptApproval, DataRowVersion.Current].Equals(false))
        {
          Expression unapproved = Entities.LedgerEntry
            .Restrict(Fields.PostedStaffKey.IsNull())
            .Restrict(Fields.LedgerEntryTypeKey != LedgerEntryType.Disbursement)
            .Restrict(
              Fields.SubmittalStatusKey.IsNull() |
              Fields.SubmittalStatusKey == SubmittalStatus.Accepted)
            .DropAllBut(Fields.LedgerEntryKey, Fields.ApprovedStaffKey, Fields.ApprovedDate, Fields.PostedStaffKey, Fields.PostedDate)
            .Limit(MaxPostRows, Fields.LedgerEntryKey);

          violationTableQueries.Add(new TableQuery(LedgerEntryEntity._TableName, unapproved));
        }

        // The queries are built up front but run later inside the integrity test, so they see the
        // data as of the commit rather than as of scheduling.
        context.AddIntegrityConstraintTest(() =>
          {
            if (resetAllPasswords)
            {
              // If any password reset fails, the approval and posting step is skipped and the row
              // error rejects the firm update.
              if (!ResetAllPasswords(context.DataService))
              {
                firmRow.RowError = StringFormatter.Format(ServerStrings.FirmConstraints_UpdateError_Password(context.DataService.LanguageProvider.Language), "<Firm>");
                return;
              }
            }

            foreach (TableQuery query in violationTableQueries)
            {
              // Each query runs on its own, so the first table that is too large stops processing
              // of any later tables.
              DataSet violationDataSet = context.DataService.QueryTables(new[] { query });

              string errorMessage = ApprovePostAllRecords(violationDataSet, context, DateTime.Today);
              if (!string.IsNullOrEmpty(errorMessage))
              {
                firmRow.RowError = errorMessage;
                return;
              }

              // Rows already approved and posted by someone else produce no changes; a triggered
              // action is added only when something was filled in.
              if (violationDataSet.HasChanges())
              {
                context.AddTriggeredAction(violationDataSet, (errors) =>
                {
                  CultureInfo language = context.DataService.LanguageProvider.Language;
                  string format = ServerStrings.FirmConstraints_UpdateData_Default(language);
                  string table = string.Empty;
                  // Only the first table with errors sets the message; if none is recognised, the
                  // default format and an empty table caption are used.
                  foreach (DataTable tableWithErrors in errors.Tables)
                  {
                    if (!tableWithErrors.HasErrors)
                      continue;
                    switch (tableWithErrors.TableName)
                    {
                      case InvoiceEntity._TableName:
                        format = ServerStrings.FirmConstraints_UpdateError_Invoice(language);
                        table = context.DataService.GetCaption(InvoiceEntity._TableName);
                        break;
                      case LedgerEntryEntity._TableName:
                        format = ServerStrings.FirmConstraints_UpdateError_LedgerEntry(language);
                        table = context.DataService.GetCaption(LedgerEntryEntity._TableName);
                        break;
                      case SheetEntryEntity._TableName:
                        format = ServerStrings.FirmConstraints_UpdateError_SheedEntry(language);
                        table = context.DataService.GetCaption(SheetEntryEntity._TableName);
                        break;
                    }
                    break;
                  }
                  firmRow.RowError = StringFormatter.Format(format, "<Firm>", table);
                });
              }
            }
          });
      }

      /// <summary>
      /// Approves and Posts all records in the <paramref name="violationDataSet"/>.
      /// </summary>
      /// <param name="violationDataSet">A data set containing tables of records to approve and post.</param>
      /// <param name="context">The context used to obtain the staff key and approval value.</param>
      /// <param name="today">The date of approval and post.</param>
      /// <returns>Null if no error or an error String if there are too many records to approve and post.</returns>
      /// <remarks>
      /// Violation tables MUST have Approval and Posting fields.
      /// </remarks>
      private static string ApprovePostAllRecords(DataSet violationDataSet, CommonRequestContext context, DateTime today)
      {
        int staffKey = context.DataService.Authorization.StaffKey;

        foreach (DataTable table in violationDataSet.Tables)
        {
          // A count equal to the limit is treated as too many, because the query may have cut off
          // further rows.
          if (table.Rows.Count >= MaxPostRows)
          {
            switch (table.TableName)
            {
              case InvoiceEntity._TableName:
                return ServerStrings.FirmConstraints_Post_Billing(context.DataService.LanguageProvider.Language);
              case LedgerEntryEntity._TableName:
                return ServerStrings.FirmConstraints_Post_ReceiptEntry(context.DataService.LanguageProvider.Language);
              case SheetEntryEntity._TableName:
                return ServerStrings.FirmConstraints_Post_TimeEntry(context.DataService.LanguageProvider.Language);
              default:
                return ServerStrings.FirmConstraints_Post_Unknown(context.DataService.LanguageProvider.Language);
            }
          }

          foreach (DataRow row in table.Rows)
          {
            // Approval and posting are filled in separately, so an existing approver and approval
            // date are kept and only the missing half is stamped.
            if (row.IsNull(Fields.ApprovedStaffKey.Name))
            {
              row[Fields.ApprovedStaffKey.Name] = staffKey;
              row[Fields.ApprovedDate.Name] = today;
            }
            if (row.IsNull(Fields.PostedStaffKey.Name))
            {
              row[Fields.PostedStaffKey.Name] = staffKey;
              row[Fields.PostedDate.Name] = today;
            }
          }
        }

        return null;
      }

      /// <summary>
      /// Sets all user passwords to random values.
      /// </summary>
      /// <param name="dataService">The data service to use for looking up staff usernames.</param>
      /// <returns><c>True</c> if all passwords are updated successfully; otherwise <c>false</c>.</returns>
      private static bool ResetAllPasswords([NotNull]ICommonDataService dataService)
      {
        bool success = true;

        // Use service injection instead of ServiceLocator.Instance.GetInstance<ISecurityService>() (TDTWPRA-242)
        DataTable userTable = dataService.QueryTable(Entities.Staff.DropAllBut(Fields.UserName));

        // With no staff rows there is nothing to reset, and the method reports success.
        if (userTable != null && userTable.Rows.Count > 0)
        {
          ISecurityService SecurityService = dataService.Services.GetInstance<ISecurityService>();
          string AuthorizationString = dataService.Authorization.AuthorizationString;

          foreach (DataRow row in userTable.Rows)
          {
            string userName = Convert.ToString(row["user_name"], dataService.GetFormatProvider());
            // The reset goes on after a failure so every user is tried; any single failure makes
            // the overall result false.
            bool passwordChanged = SecurityService.ChangePassword(AuthorizationString, userName, string.Empty, true);
            if (!passwordChanged)
              success = false;
          }
        }
        return success;
      }
    }

}
