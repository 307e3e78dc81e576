/*
 * Schedules a deferred check that records a notification whenever a client's posted ledger balance
 * is above its accounts-receivable limit and has gone up. It first loads the monitored event for
 * this class and goes on only if exactly one event row matches. It then queries each affected
 * client's current posted balance as a snapshot. The deferred test compares the balance at that
 * later time with this snapshot. Each client whose balance grew, or who had no snapshot row, gets
 * a recorded event with the partner-manager subject row and the limit and excess.
 */
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    static class ArLimitExceededNotificationConstraints
    {
        /// <summary>
        /// Runs on changes to invoices, ledger entries or clients, since any of these can move a
        /// client's balance or limit.
        /// </summary>
        [SchedulesTestOf("Invoice")]
        [SchedulesTestOf("Ledger_Entry")]
        [SchedulesTestOf("Client")]
        public static void ScheduleRecordedEvent(CommonRequestContext context, DataSet changes)
        {
            // Without a change set, or outside a server table-module context, no test is
            // scheduled.
            if (changes == null) return;
            var stmContext = context as ServerTableModuleContext;
            if (stmContext == null) return;

            // Loads the monitored events for this event class into the context so that the row
            // lookup below can find them.
            MonitoredEvent.LoadMonitoredEvents(stmContext.DataService, stmContext.MonitoredEvents, new NameValuePair((string)EventClassTypeEntity.EventClassTypeKey, EventClassType.Client_AR_Limit_Exceeded));

            DataRow[] eventRows = MonitoredEvent.GetMonitoredEventRows(stmContext.MonitoredEvents, EventType.Client_AR_Limit_Exceeded, EventClassType.Client_AR_Limit_Exceeded, null);
            // With no event row or with several, nothing is recorded, so the event row chosen
            // later is never ambiguous.
            if (eventRows == null || eventRows.Length != 1) return;

            // report only if AR has increased
            var expr = Entities.Client
                .Restrict(AccountsReceivableLimit != 0)
                .DropAllBut(AccountsReceivableLimit, ClientKey)
                .Join(
                    Entities.LedgerEntry.Restrict(PostedDate.IsNotNull()).SummarizeBy(new[] { ClientKey }, new[] { PostedOpenAmount.DefinedAs(Expression.Sum(Amount)) }),
                    ClientKey);
            // The three relationships, all on client key, let the descriptor limit the query to
            // clients touched by changes in any of the three tables.
            var descriptor = new ConstraintViolationQueryDescriptor(expr,
                new[]{
                    new EntityRelationship(ClientKey, ClientEntity.Instance),
                    new EntityRelationship(ClientKey, LedgerEntryEntity.Instance),
                    new EntityRelationship(ClientKey, InvoiceEntity.Instance),
                }
            );
            // A null query means the change set touches no relevant client, so there is nothing to
            // check.
            var violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);
            if ((object)violationQuery == null) return;
            // Runs now, at scheduling time, so these balances become the old amounts that the
            // deferred test compares against.
            var dtAfter = context.DataService.QueryTable(violationQuery);

            var FNOldPostedOpenAmount = new FieldReference("old_posted_open_amount");
            // The violation query keeps clients over their limit. It left-joins the snapshot's
            // balance, renamed to old_posted_open_amount, adds the client id, and keeps rows whose
            // old amount is null or lower than the new one.
            var violationPostExpression = descriptor.ViolationQueryExpression
                .Restrict(PostedOpenAmount > AccountsReceivableLimit)
                .LeftJoin(new Expression(dtAfter).DropAllBut(ClientKey, PostedOpenAmount).Rename(new[] { PostedOpenAmount, FNOldPostedOpenAmount }), ClientKey)
                .Join(Entities.Client.DropAllBut(ClientKey, ClientId), ClientKey)
                .Restrict(FNOldPostedOpenAmount.IsNull() | FNOldPostedOpenAmount < PostedOpenAmount);
            var afterDescriptor = new ConstraintViolationQueryDescriptor(violationPostExpression, //@formatter:off
                new[]{
                    new EntityRelationship(ClientKey, ClientEntity.Instance),
                    new EntityRelationship(ClientKey, LedgerEntryEntity.Instance),
                    new EntityRelationship(ClientKey, InvoiceEntity.Instance),
                }); //@formatter:on

            // The query is built here but run only inside the deferred test.
            Expression afterQuery = afterDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

            context.AddIntegrityConstraintTest(() =>
            {
                DataTable result = context.DataService.QueryTable(afterQuery);

                foreach (DataRow row in result.Rows)
                {
                    // A null old amount means the client had no snapshot row, for example one
                    // whose limit was zero or that had no posted entries when the snapshot was
                    // taken.
                    var oldPostedOpenAmount = row.Field<decimal?>(FNOldPostedOpenAmount.Name);
                    var postedOpenAmount = (decimal)row["posted_open_amount"];
                    // Example: an old amount of 900 and a new one of 1200 is reported, while an
                    // old amount of 1300 and a new one of 1250 is skipped.
                    if (oldPostedOpenAmount.HasValue && oldPostedOpenAmount.Value >= postedOpenAmount)
                        continue; // it existed and hasn't increased

                    int clientKey = (int)row["client_KEY"];
                    string clientId = (string)row["client_id"];
                    decimal balance = (decimal)row["posted_open_amount"];
                    decimal limit = (decimal)row["accounts_receivable_limit"];
                    // Example: a balance of 1200 against a limit of 1000 gives an excess of 200.
                    decimal excess = balance - limit;
                    // The values fill the notification resource text in order: a client
                    // placeholder, the client id, the limit and the excess as currency.
                    RecordedEventDetailsInfo subjectDetails = new RecordedEventDetailsInfo()
                    {
                        ResourceString = "Notification_ARLimitExceeded",
                        Values = new object[] { "<Client>", clientId, new CurrencyDataTransferObject() {Value = limit}, new CurrencyDataTransferObject() {Value = excess} },
                    };

                    // The single event row is guaranteed by the length check made before the test
                    // was scheduled.
                    DataRow monitoredEventRow = eventRows[0];
                    DataRow partnerManagerRow = RecordedEvent.GetClientPartnerManagerSubjectRow(
                        stmContext.DataService,
                        stmContext.MonitoredEvents,
                        clientKey,
                        monitoredEventRow);

                    // Adds a recorded event to the context's recorded events for this client, tied
                    // to the monitored event's key and event class and to the partner-manager row.
                    RecordedEvent.CreateRecordedEventData2(
                        stmContext.MonitoredEvents,
                        monitoredEventRow.Field<int>((string)MonitoredEventEntity.MonitoredEventKey),
                        stmContext.RecordedEvents,
                        clientKey,
                        monitoredEventRow.Field<int>((string)MonitoredEventEntity.EventClassTypeKey),
                        partnerManagerRow,
                        null,
                        stmContext.DataService,
                        null,
                        subjectDetails,
                        false,
                        null);
                }
            });
        }
    }
}
