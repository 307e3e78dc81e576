/*
 * Keeps engagements consistent with the clients and staff they reference. When a client is made
 * inactive, its engagements that are still active are set to inactive through a triggered change.
 * Engagements of clients that were already inactive are reported as violations. Engagements whose
 * recurring-billing staff member is inactive are also reported, with a message that names the
 * staff, engagement template and, when present, the client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    [ContainsConstraintSchedulers]
    [UsedImplicitly]
    internal class EngagementConstraints {
        [SchedulesTestOf(ClientEntity._TableName)]
        [MayScheduleChangesTo(EngagementEntity._TableName)]
        public static void EngagementsOfInactiveClientsMustBeInactive(CommonRequestContext context, DataSet changes) {
            // Violation rows are engagements not yet inactive that belong to inactive clients,
            // keeping engagement key, client key and status.
            var constraint = new ConstraintViolationQueryDescriptor(
                Entities.Client
                    .Restrict(Fields.ClientStatusKey == ClientStatus.Inactive)
                    .DropAllBut(Fields.ClientKey)
                .Join(
                    Entities.Engagement
                        .Restrict(Fields.EngagementStatusKey != EngagementStatus.Inactive)
                        .DropAllBut(Fields.EngagementKey, Fields.ClientKey, Fields.EngagementStatusKey),
                    new[] { Fields.ClientKey })
                .DropAllBut(Fields.EngagementKey, Fields.ClientKey, Fields.EngagementStatusKey),
                new [] {
                    new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
                    new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance)
                }
                );
            // Narrows the violation query to data touched by this change set.
            var query = constraint.GetViolationQueryFilteredByProposedChanges(changes);
            
            // if the query expression is Null, it means that no relevant data has been changed
            // so no further work is required
            if ((object)query == null) return;

            // Finds clients in this change set that were not inactive before the edit. For these,
            // an active engagement can be fixed by the cascade below. If the Client table or its
            // status column is absent, the set is empty.
            DataTable clientsChanges = changes?.Tables["Client"];
            DataColumn statusColumn = clientsChanges?.Columns[Fields.ClientStatusKey.Name];
            var initiallyActiveClientKeys =
                new HashSet<int>(statusColumn == null
                                 ? Enumerable.Empty<int>()
                                 : from row in clientsChanges.AsEnumerable()
                                   where row.RowState == DataRowState.Modified
                                      && row.Field<ClientStatus>(statusColumn, DataRowVersion.Original) != ClientStatus.Inactive
                                   select row.Field<int>(Fields.ClientKey.Name));

            context.AddIntegrityConstraintTest(() => {
                var violations = context.DataService.QueryTable(query);

                // No inactive client with an active engagement means nothing to enforce.
                if (violations.Rows.Count == 0) {
                    return;
                }

                // Keeps only violations whose client was just deactivated; rows with a null client
                // key are dropped.
                var potentialViolations = 
                    (from b in violations.AsEnumerable()
                     let clientKey = b.Field<int?>(Fields.ClientKey.Name)
                     where clientKey != null && initiallyActiveClientKeys.Contains((int)clientKey)
                     select b).ToArray();

                // If any violation row falls outside that subset, the cascade cannot cover it and
                // the general error is reported. For example, 3 violations with 2 just-deactivated
                // clients gives 2 < 3.
                if (potentialViolations.Length < violations.Rows.Count) {
                    constraint.BuildAndThrowDataConstraintViolation(violations,
                        ServerStrings.EngagementConstraints_InactiveError(context.DataService.LanguageProvider.Language).Format("<Engagement>", "<Client>")
                        );
                }

                //Client was made inactive
                // ReSharper disable once ConvertToLocalFunction
                var scheduleOnSuccess = new Action<DataSet>(failedChanges => {
                    constraint.BuildAndThrowDataConstraintViolation(violations,
                        ServerStrings.EngagementConstraints_InactiveClientEngagementError(context.DataService.LanguageProvider.Language).Format("<Engagements>", "<Client>")
                    );
                });

                // Builds the proposed change: an Engagement table of the affected rows without the
                // client key, with each status set to Inactive.
                var dataset = new DataSet { Locale = CultureInfo.InvariantCulture };
                DataTable changesTable = potentialViolations.CopyToDataTable();
                changesTable.Columns.Remove(Fields.ClientKey.Name);
                changesTable.TableName = EngagementEntity._TableName;
                dataset.Tables.Add(changesTable);
                foreach (var row in changesTable.AsEnumerable()) {
                    row.SetField(Fields.EngagementStatusKey.Name, EngagementStatus.Inactive);
                }

                context.AddTriggeredAction(dataset, scheduleOnSuccess);
            });
        }

        [SchedulesTestOf(StaffEntity._TableName)]
        [SchedulesTestOf(EngagementEntity._TableName)]
        [UsedImplicitly]
        public static void StaffUsedForRecurringBillingMustBeActive(CommonRequestContext context, DataSet changes) {
            // Renames the engagement's recurring-billing staff key to StaffKey so the join matches
            // only inactive staff; each row is an engagement billed by an inactive staff member.
            Expression enteredData = Entities.Engagement.Physical()
                .DropAllBut(Fields.EngagementKey, Fields.RecurringBillStaffKey, Fields.EngagementTemplateKey, Fields.ClientKey)
                .Rename(Fields.RecurringBillStaffKey, Fields.StaffKey)
                .Join(Entities.Staff.Physical()
                        .Restrict(Fields.StaffStatusKey == StaffStatus.Inactive)
                        .DropAllBut(Fields.StaffKey, Fields.StaffId), Fields.StaffKey
                      );
            var constraint = new ConstraintViolationQueryDescriptor(enteredData,
                new[] {
                    new EntityRelationship(Fields.StaffKey, StaffEntity.Instance),
                    new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance)
                });

            // A null delegate means no relevant change. The delegate runs inside the test and may
            // itself yield null, which is checked again there.
            var getViolationQuery = constraint.GetViolationQueryFilteredByProposedChangesDelegate(changes);

            if (getViolationQuery == null) {
                return;
            }

            context.AddIntegrityConstraintTest(() => {
                Expression violationQuery = getViolationQuery();
                if ((object)violationQuery == null) {
                    return;
                }

                DataTable violations = context.DataService.QueryTable(violationQuery);
                // Builds one message per violation, looking up the template id and, if the
                // engagement has a client, the client id. An engagement with a null client key
                // gets the template-only message.
                constraint.BuildAndThrowDataConstraintViolation(violations, row => {
                    string staffId = (string)row[Fields.StaffId.Name];
                    var engagementTemplateId = (string)context.DataService.QueryScalar(
                        Entities.EngagementTemplate
                            .Restrict(Fields.EngagementTemplateKey == (int)row[Fields.EngagementTemplateKey.Name])
                            .DropAllBut(Fields.EngagementTemplateId));

                    if (row.IsNull(Fields.ClientKey.Name)) {
                        return ServerStrings.EngagementConstraints_InactiveStaffWithRecurringBillError(context.DataService.LanguageProvider.Language).Format(staffId, engagementTemplateId, "<Staff>", "<Engagement>");
                    }

                    var clientId = (string)context.DataService.QueryScalar(
                                    Entities.Client
                                        .Restrict(Fields.ClientKey == (int)row[Fields.ClientKey.Name])
                                        .DropAllBut(Fields.ClientId));
                    return ServerStrings.EngagementConstraints_InactiveStaffWithEngagementError(context.DataService.LanguageProvider.Language).Format(staffId, engagementTemplateId, clientId, "<Staff>", "<Engagement>", "<Client>");
                });
            });
        }
    }
}
