/*
 * Builds query expressions that list the schedule items pointing at a given client, staff member
 * or activity, chosen by entity name and record key. Each branch of ScheduleItemQuery unions
 * several subqueries. The Client and Staff branches build theirs with GetScheduleItemQuery, which
 * tags each subquery with a constant SubGroup2 label naming the kind of link it reports. The
 * parameterless GetScheduleItemQuery supplies the shared column set and the SubGroup and
 * PrimaryGroup labels, while the Activity branch builds its own columns. Unrecognised entity names
 * yield null.
 */
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalScheduleItemQuery
    {
        #region Public Methods
        /// <summary>
        /// Returns null for any entity name other than "Client", "Staff" or "Activity"; the
        /// comparison is exact and case-sensitive, so "client" also yields null.
        /// </summary>
        [CanBeNull]
        public static Expression ScheduleItemQuery([NotNull] string entityName, int key)
        {
            var subGroup = new FieldReference("SubGroup");
            var primaryGroup = new FieldReference("PrimaryGroup");
            // The contact-group label is formatted once here and reused by both the Client and
            // Staff branches; GetScheduleItemQuery then passes it through Translate like every
            // other SubGroup2 label.
            string groupTerm = SetupStrings.HistoricalScheduleItemQuery_WithContactGroup.Format(GlossaryTerms.Instance[CustomTerm
                .ContactGroup].Singular);

            if (entityName == "Client")
            {
                // Items stored directly against the client: the ClientKey column of the base query
                // is restricted to the key.
                Expression galsaVeltailsQuery = GetScheduleItemQuery(GlossaryTerms.Instance[CustomTerm.Client].Singular)
                    .Restrict(Fields.ClientKey == key);
                // Items whose WithContactKey is the client's contact. The item's own ClientKey is
                // dropped and replaced by the one from the joined client row, so an item belonging
                // to another client that names client 5's contact comes back with ClientKey 5.
                Expression clientWithGroupDetailsQuery = GetScheduleItemQuery(groupTerm)
                    .Drop(Fields.ClientKey)
                    .Join(Entities.Client
                        .Restrict(Fields.ClientKey == key)
                        .DropAllBut(Fields.ClientKey, Fields.ContactKey)
                        .Rename(Fields.ContactKey, Fields.WithContactKey)
                        , Fields.WithContactKey);
                // Same pattern as the previous subquery, matching the client's contact against
                // OfContactKey instead.
                Expression clientOfGroupDetailsQuery = GetScheduleItemQuery(SetupStrings.HistoricalScheduleItemQuery_OfGroup)
                    .Drop(Fields.ClientKey)
                    .Join(Entities.Client
                        .Restrict(Fields.ClientKey == key)
                        .DropAllBut(Fields.ClientKey, Fields.ContactKey)
                        .Rename(Fields.ContactKey, Fields.OfContactKey)
                        , Fields.OfContactKey);
                // All three subqueries end with the same columns: the second and third drop
                // ClientKey and get it back from the join, which matches on the renamed contact
                // column the base query already carries.
                Expression query = galsaVeltailsQuery
                    .Union(clientWithGroupDetailsQuery)
                    .Union(clientOfGroupDetailsQuery);
                return query;
            }
            if (entityName == "Staff")
            {
                // Items the staff member is assigned to, found through ScheduleItemAssignment rows
                // for the key; the join adds a StaffKey column to the base columns.
                Expression staffDetailsQuery = GetScheduleItemQuery(GlossaryTerms.Instance[CustomTerm.Assignment].Singular)
                    .Join(Entities.ScheduleItemAssignment
                        .DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey)
                        .Restrict(Fields.StaffKey == key)
                        , Fields.ScheduleItemKey);
                // Items with a ScheduleEntry for the staff member, joined the same way so they
                // gain the same StaffKey column.
                Expression ownershipDetailQuery = GetScheduleItemQuery(SetupStrings.HistoricalProjectQuery_ScheduledGroup)
                    .Join(Entities.ScheduleEntry
                        .DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey)
                        .Restrict(Fields.StaffKey == key),
                        Fields.ScheduleItemKey);
                // Items whose WithContactKey is the staff member's contact; the renamed staff row
                // supplies both the join column and StaffKey.
                Expression ownershipWithDetailQuery = GetScheduleItemQuery(groupTerm)
                    .Join(Entities.Staff
                            .DropAllBut(Fields.StaffKey, Fields.ContactKey)
                            .Rename(Fields.ContactKey, Fields.WithContactKey)
                            .Restrict(Fields.StaffKey == key),
                        Fields.WithContactKey);
                Expression ownershipOfDetailQuery = GetScheduleItemQuery(SetupStrings.HistoricalScheduleItemQuery_OfGroup)
                    .Join(Entities.Staff
                            .DropAllBut(Fields.StaffKey, Fields.ContactKey)
                            .Rename(Fields.ContactKey, Fields.OfContactKey)
                            .Restrict(Fields.StaffKey == key),
                        Fields.OfContactKey);
                // Items the staff member approved need no join, so StaffKey is added as a copy of
                // ApprovedStaffKey, giving these rows the same StaffKey column as the other four
                // before restricting on it.
                Expression approvedByQuery = GetScheduleItemQuery(SetupStrings
                    .HistoricalScheduleItemQuery_ApprovedByGroup)
                    .Extend(Fields.StaffKey, Fields.ApprovedStaffKey)
                    .Restrict(Fields.StaffKey == key);
                Expression query = staffDetailsQuery
                    .Union(ownershipDetailQuery)
                    .Union(ownershipWithDetailQuery)
                    .Union(ownershipOfDetailQuery)
                    .Union(approvedByQuery);
                return query;
            }
            // Unlike the other branches, this one does not start from GetScheduleItemQuery and has
            // no SubGroup2 column.
            if (entityName == "Activity")
            {
                GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
                string projectTerm = glossaryTerms[CustomTerm.Project].Singular;
                string taskTerm = glossaryTerms[CustomTerm.Task].Singular;
                string activityTerm = glossaryTerms[CustomTerm.Activity].Plural;
                string benefitTerm = glossaryTerms[CustomTerm.Benefit].Plural;
                // Only Project and Task are covered, matching the type restriction on the first
                // half below, so every row of that half gets a label.
                Expression subGroupType = Expression.Case(Fields.ScheduleItemTypeKey == ScheduleItemType.Project, projectTerm,
                    Fields.ScheduleItemTypeKey == ScheduleItemType.Task, taskTerm);

                // Two halves: project and task items whose ActivityKey is the key, and items of
                // any type whose BenefitKey belongs to an AccruableBenefit of the activity. The
                // first half adds an empty BenefitKey and the second gains ActivityKey from the
                // join, so both end with the same eight columns.
                Expression query = Entities.ScheduleItem
                    .DropAllBut(
                        Fields.ScheduleItemKey,
                        Fields.ScheduleItemTypeKey,
                        Fields.Description,
                        Fields.TargetCompleteDateUtc,
                        Fields.ActivityKey
                    )
                    .Extend(subGroup, subGroupType)
                    .Extend(primaryGroup, benefitTerm)
                    .Extend(Fields.BenefitKey, string.Empty)
                    .Restrict(Fields.ScheduleItemTypeKey.In(ScheduleItemType.Project, ScheduleItemType.Task))
                    .Restrict(Fields.ActivityKey == key)
                    .Union(Entities.ScheduleItem
                        .DropAllBut(
                            Fields.ScheduleItemKey,
                            Fields.ScheduleItemTypeKey,
                            Fields.Description,
                            Fields.TargetCompleteDateUtc,
                            Fields.BenefitKey
                        )
                        .Extend(subGroup, activityTerm)
                        .Extend(primaryGroup, benefitTerm)
                        .Join(Entities.AccruableBenefit
                            .DropAllBut(
                                Fields.BenefitKey,
                                Fields.ActivityKey
                            )
                            .Restrict(Fields.ActivityKey == key),
                            Fields.BenefitKey
                        )
                    );
                return query;
            }
            return null;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Wraps the base query and adds a constant SubGroup2 column holding the translated label,
        /// which is how each unioned subquery records the kind of link it stands for.
        /// </summary>
        private static Expression GetScheduleItemQuery(string subGroup2Value)
        {
            var subGroup2 = new FieldReference("SubGroup2");
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            Expression query = GetScheduleItemQuery()
                .Extend(subGroup2, glossaryTerms.Translate(subGroup2Value));
            return query;
        }
        /// <summary>
        /// Base query over schedule items of five types, keeping the columns callers restrict or
        /// join on (ClientKey, WithContactKey, OfContactKey, ApprovedStaffKey, ActivityKey) plus
        /// the display columns.
        /// </summary>
        private static Expression GetScheduleItemQuery()
        {
            var subGroup = new FieldReference("SubGroup");
            var primaryGroup = new FieldReference("PrimaryGroup");
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            string projectTerm = glossaryTerms[CustomTerm.Project].Singular;
            string activityTerm = glossaryTerms[CustomTerm.Activity].Singular;
            string taskTerm = glossaryTerms[CustomTerm.Task].Singular;
            string callTerm = glossaryTerms[CustomTerm.Call].Singular;
            string appointmentTerm = glossaryTerms[CustomTerm.Appointment].Singular;
            // PrimaryGroup receives the plural benefit term as the same constant on every row, not
            // a per-item value.
            string benefitTerm = glossaryTerms[CustomTerm.Benefit].Plural;
            // The Case arms and the type restriction below list the same five types, so SubGroup
            // always gets a term; adding a type to one list needs the other changed too.
            Expression subGroupType = Expression.Case(Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Project, projectTerm,
                Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Activity, activityTerm,
                Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Task, taskTerm,
                Fields.ScheduleItemTypeKey == (int)ScheduleItemType.ScheduledPhoneCall, callTerm,
                Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Appointment, appointmentTerm
            );
            Expression query = Entities.ScheduleItem
                .DropAllBut(
                    Fields.ScheduleItemKey,
                    Fields.ScheduleItemTypeKey,
                    Fields.Description,
                    Fields.TargetCompleteDateUtc,
                    Fields.ClientKey,
                    Fields.WithContactKey,
                    Fields.OfContactKey,
                    Fields.ApprovedStaffKey,
                    Fields.ActivityKey
                )
                .Extend(subGroup, subGroupType)
                .Extend(primaryGroup, benefitTerm)
                .Restrict(Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Project | Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Task | Fields.ScheduleItemTypeKey == (int)ScheduleItemType.ScheduledPhoneCall | Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Activity | Fields.ScheduleItemTypeKey == (int)ScheduleItemType.Appointment);
            return query;
        }

        #endregion Private Methods
    }
}
