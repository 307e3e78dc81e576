/*
 * Raises Client_WIP_Limit_Exceeded notifications when sheet entry, billing decision or client
 * changes push a client's WIP above its nonzero WIP limit. WIP is the sum of
 * BillableLiveOpenAmount over the client's sheet entries. The affected clients' current WIP is
 * read immediately during scheduling; the after-state query runs inside the integrity test. Only
 * clients over the limit whose WIP has risen, or who have no earlier value, are passed to
 * CreateRecordedEventData2. The setting EnableWipLimitConstraintLockingOptimization (default true)
 * chooses between a per-client query and a query over all clients.
 */
using System;
using System.Data;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using static TelveTro.PracticeSchema.TableModules.MonitoredEvent;
using static TelveTro.PracticeSchema.TableModules.RecordedEvent;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    internal static class WIPLimitExceededNotificationConstraints
    {

        [SchedulesTestOf("Sheet_Entry")]
        [SchedulesTestOf("Billing_Decision")]
        [SchedulesTestOf("Client")]
        public static void ScheduleRecordedEvent(CommonRequestContext context, DataSet changes)
        {
            // Scheduling needs the changes, plus the MonitoredEvents and RecordedEvents
            // collections that only ServerTableModuleContext carries; without them nothing is
            // scheduled.
            if (changes == null)
                return;
            var stmContext = context as ServerTableModuleContext;
            if (stmContext == null)
                return;
            
            // Loads the monitored events of the Client_WIP_Limit_Exceeded class into the context's
            // collection before it is searched.
            LoadMonitoredEvents(stmContext.DataService, stmContext.MonitoredEvents, new NameValuePair(EventClassTypeEntity.EventClassTypeKey, EventClassType.Client_WIP_Limit_Exceeded));
            var eventRows = GetMonitoredEventRows(stmContext.MonitoredEvents, EventType.Client_AR_Limit_Exceeded, EventClassType.Client_WIP_Limit_Exceeded);
            // Scheduling continues only when exactly one monitored event row matches; with none or
            // several, no test is added.
            if (eventRows == null || eventRows.Length != 1)
                return;
            
            const string wipFieldName = "wip_amount";
            var wipFieldRef = new FieldReference(wipFieldName);
            // The left join keeps clients that have no sheet entries. Through the relationships,
            // changes to clients, to sheet entries (via ClientKey) and to billing decisions (via
            // SheetEntryKey) each lead back to the affected clients.
            var descriptor = new ConstraintViolationQueryDescriptor(Entities.Client.DropAllBut(Fields.ClientKey, Fields.WipLimit).LeftJoin(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.ClientKey), Fields.ClientKey), // Outer join for left join of client.
                new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
                new EntityRelationship(Fields.ClientKey, SheetEntryEntity.Instance),
                new EntityRelationship(Fields.SheetEntryKey, BillingDecisionEntity.Instance));
            // Only the ClientKey column of this filtered query is used below, to identify the
            // clients affected by the changes.
            var violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);
            var useOptimizedConstraintQuery = AppConfigFile.GetKeyData("EnableWipLimitConstraintLockingOptimization", true);
            // afterQuery is set in every branch. old_wip_amount carries the WIP read at scheduling
            // time, and existed marks clients whose rows were captured then.
            Expression afterQuery = null;
            const string oldWipAmountFieldName = "old_wip_amount";
            var oldWipAmountFieldRef = new FieldReference(oldWipAmountFieldName);
            const string existedFieldName = "existed";
            var existedFieldRef = new FieldReference(existedFieldName);
            if (useOptimizedConstraintQuery)
            {
                // This optimized approach avoids checking the wip_amount of every client by instead only checking those affected.

                // Determine which clients are affected by the proposed change.
                var violatingClientRowsExpression = violationQuery.DropAllBut(Fields.ClientKey);
                // The key is renamed inside the correlated subqueries so that the inner client key
                // can be compared with the outer ClientKey.
                var clientKeyPrefix = Fields.ClientKey.Prefix("inner_");
                // Compute the wip values of all clients.
                var allClientRowsQuery = Entities.Client.Restrict(Expression.Constant(Fields.WipLimit != 0)).DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.WipLimit)
                    .Extend(wipFieldRef,
                        Entities.SheetEntry.Physical().DropAllBut(Fields.SheetEntryKey, Fields.ClientKey).Join(Entities.SheetEntryOpenValueCache.DropAllBut(Fields.SheetEntryKey, Fields.BillableLiveOpenAmount).Restrict(Expression.Constant(Fields.BillableLiveOpenAmount != 0m)),
                                Fields.SheetEntryKey)
                            .Rename(Fields.ClientKey, clientKeyPrefix)
                            .Restrict(clientKeyPrefix == Fields.ClientKey)
                            .SummarizeBy(new FieldReference[0], Fields.BillableLiveOpenAmount.DefinedAs(Expression.Sum(Fields.BillableLiveOpenAmount))).Scalar());
                // Determine the rows to use as the "after" query in the constraint evaluation.
                var violatingClientRowsValues = context.DataService.QueryTable(allClientRowsQuery.Restrict(Expression.Exists(violatingClientRowsExpression.Rename(Fields.ClientKey, clientKeyPrefix).Restrict(clientKeyPrefix == Fields.ClientKey))));

                // The case is chosen by how many affected clients with a nonzero limit exist now.
                // With none, old_wip_amount is null, so any affected client found over its limit
                // at test time is reported.
                if (violatingClientRowsValues.Rows.Count == 0)
                    afterQuery = allClientRowsQuery.Extend(oldWipAmountFieldRef, DBNull.Value).Restrict(Expression.Exists(violatingClientRowsExpression.Rename(Fields.ClientKey, clientKeyPrefix).Restrict(clientKeyPrefix == Fields.ClientKey)))
                        .Restrict(wipFieldRef > Fields.WipLimit);
                else if (violatingClientRowsValues.Rows.Count == 1)
                {
                    // With exactly one client, its key and WIP are embedded as constants instead
                    // of joining a captured table.
                    var primaryClientKeyFieldValue = violatingClientRowsValues.Rows[0].Field<int>("client_KEY");
                    var primaryClientWipFieldValue = violatingClientRowsValues.Rows[0].Field<decimal?>(wipFieldName);
                    // The last restriction requires the new WIP to exceed the captured value only
                    // when a value was captured; otherwise null is passed.
                    afterQuery = allClientRowsQuery.Extend(oldWipAmountFieldRef, primaryClientWipFieldValue != null ? (Expression)primaryClientWipFieldValue : DBNull.Value).Restrict(Fields.ClientKey == primaryClientKeyFieldValue).Restrict(wipFieldRef > Fields.WipLimit)
                        .Restrict(primaryClientWipFieldValue != null ? wipFieldRef > (Expression)primaryClientWipFieldValue.Value : null);
                }
                else
                    afterQuery = allClientRowsQuery.LeftJoin(new Expression(violatingClientRowsValues).DropAllBut(Fields.ClientKey, wipFieldRef).Rename(wipFieldRef, oldWipAmountFieldRef).Extend(existedFieldRef, true),
                            Fields.ClientKey)
                        .Restrict(existedFieldRef == true | Expression.Exists(violatingClientRowsExpression.Rename(Fields.ClientKey, clientKeyPrefix).Restrict(clientKeyPrefix == Fields.ClientKey))).Restrict(wipFieldRef > Fields.WipLimit).Restrict(oldWipAmountFieldRef.IsNull() | oldWipAmountFieldRef < wipFieldRef);
            }
            else
            {
                // Use the best practice approach in which the entire alert state is computed.
                var afterClientWipOverLimit =
                    Entities.Client.Restrict(Fields.WipLimit != 0).DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.WipLimit)
                        .LeftJoin(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.ClientKey).Join(Entities.SheetEntryOpenValueCache.DropAllBut(Fields.SheetEntryKey, Fields.BillableLiveOpenAmount), Fields.SheetEntryKey).SummarizeBy(new[] { Fields.ClientKey }, wipFieldRef.DefinedAs(Expression.Sum(Fields.BillableLiveOpenAmount))), Fields.ClientKey);
                var violatingClientRowsInAfterStateQuery = afterClientWipOverLimit.Restrict(Fields.ClientKey.In(violationQuery.DropAllBut(Fields.ClientKey)));
                // Executed at scheduling time, unlike afterQuery, which runs inside the test; its
                // WIP values come back as old_wip_amount.
                var violatingClientRowsInBeforeState = context.DataService.QueryTable(violatingClientRowsInAfterStateQuery);
                afterQuery = afterClientWipOverLimit.LeftJoin(
                        new Expression(violatingClientRowsInBeforeState).DropAllBut(Fields.ClientKey, wipFieldRef).Rename(wipFieldRef, oldWipAmountFieldRef).Extend(existedFieldRef, true),
                        Fields.ClientKey)
                    .Restrict(existedFieldRef == true | Fields.ClientKey.In(violationQuery.DropAllBut(Fields.ClientKey))).Restrict(wipFieldRef > Fields.WipLimit)
                    .Restrict(oldWipAmountFieldRef.IsNull() | oldWipAmountFieldRef < wipFieldRef);
            }
            context.AddIntegrityConstraintTest(() =>
            {
                // This is the only point where afterQuery reaches the database.
                var dataSignalsReadyForNotification = context.DataService.QueryTable(afterQuery);
                foreach (DataRow clientRowReadyForNotification in dataSignalsReadyForNotification.Rows)
                {
                    var oldWip = clientRowReadyForNotification.Field<decimal?>(oldWipAmountFieldRef.Name);
                    var wip = (decimal) clientRowReadyForNotification[wipFieldName];
                    // This repeats the query's rising-WIP filter on each returned row.
                    if ((oldWip == null || oldWip < wip))
                    {
                        var clientKey = (int) clientRowReadyForNotification["client_KEY"];
                        var clientId = (string) clientRowReadyForNotification["client_id"];
                        // This holds the client's WIP limit, so the excess is wip minus the limit;
                        // a WIP of 1200 against a limit of 1000 gives 200.
                        var wipFieldConverted = (decimal)clientRowReadyForNotification["wip_limit"];
                        // The order of the values (placeholder, client id, limit, excess) is what
                        // the Notification_WIPLimitExceeded resource string receives.
                        var detailsObjects = new object[]
                        {
                            "<Client>", clientId, new CurrencyDataTransferObject { Value = wipFieldConverted },
                            new CurrencyDataTransferObject { Value = wip - wipFieldConverted }
                        };
                        var details = new RecordedEventDetailsInfo
                        {
                            ResourceString = "Notification_WIPLimitExceeded",
                            Values = detailsObjects
                        };
                        var monitoredEvent = eventRows[0];
                        // The subject row is looked up per client, so each notification goes
                        // through that client's partner and manager subject.
                        var partnerManagerSubjectRow = GetClientPartnerManagerSubjectRow(
                            stmContext.DataService,
                            stmContext.MonitoredEvents,
                            clientKey,
                            monitoredEvent);
                        // The event is recorded against the single monitored event found during
                        // scheduling, using its key and event class type key.
                        CreateRecordedEventData2(
                            stmContext.MonitoredEvents,
                            monitoredEvent.Field<int>(MonitoredEventEntity.MonitoredEventKey),
                            stmContext.RecordedEvents,
                            clientKey,
                            monitoredEvent.Field<int>(MonitoredEventEntity.EventClassTypeKey),
                            partnerManagerSubjectRow,
                            null, stmContext.DataService,
                            null, details);
                    }
                }
            });
        }
    }
}
