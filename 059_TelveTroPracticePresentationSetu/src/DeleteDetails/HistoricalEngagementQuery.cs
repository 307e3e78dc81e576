/*
 * Builds data-service expressions that list the engagements tied to a staff member or an activity,
 * with each row tagged by a PrimaryGroup label (the plural engagement term) and a SubGroup label.
 * The public method branches on the entity name and returns null for any other name. For Staff it
 * unions four filtered copies of the private base query, one per staff role column. For Activity
 * it builds its own query filtered on the recurring bill activity. The private overload supplies
 * the shared shape: the engagement fields, both labels and the client join on ClientKey.
 */
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalEngagementQuery
    {
        /// <summary>
        /// Matching on the entity name uses ordinal, case-sensitive string equality, so "staff"
        /// falls through to the null result.
        /// </summary>
        [CanBeNull]
        public static Expression EngagementQuery([NotNull] string entityName, int key)
        {
            var glossary = GlossaryTerms.Instance;
            // Only the Activity branch uses this label; the Staff branch gets the same label
            // through the private overload.
            var engagementGroup = glossary.GetGlossaryTerm(CustomTerm.Engagement).Plural;

            // Each union arm copies a different role column into StaffKey so that every arm
            // filters the same way, and the arm's SubGroup caption records which role matched. An
            // engagement whose biller and reviewer are both the given staff member therefore
            // yields two rows that differ by SubGroup.
            if (entityName == "Staff")
            {
                // The two captions come from the current UI culture; the manager and
                // recurring-bill labels come from the glossary and setup strings instead.
                CultureInfo currentCulture = Formatter.CurrentUICulture;
                return EngagementQuery(currentCulture.GetCaption("Engagement", (string)EngagementEntity.BillerStaffKey))
                    .Extend(Fields.StaffKey, Fields.BillerStaffKey)
                    .Restrict(Fields.StaffKey == key)
                    .Union(EngagementQuery(currentCulture.GetCaption("Engagement", (string)EngagementEntity.ReviewerStaffKey))
                        .Extend(Fields.StaffKey, Fields.ReviewerStaffKey)
                        .Restrict(Fields.StaffKey == key))
                    .Union(EngagementQuery(glossary.GetGlossaryTerm(CustomTerm.Manager).Singular)
                        .Extend(Fields.StaffKey, Fields.ManagerStaffKey)
                        .Restrict(Fields.StaffKey == key))
                    .Union(EngagementQuery(SetupStrings.HistoricalEngagementQuery_RecurringBillsGroup)
                        .Extend(Fields.StaffKey, Fields.RecurringBillStaffKey)
                        .Restrict(Fields.StaffKey == key));
            }

            if (entityName == "Activity")
            {
                // ClientId is kept for display and ClientKey is kept as the join column.
                Expression client = Entities.Client
                    .DropAllBut(Fields.ClientId, Fields.ClientKey);

                // This branch does not use the private overload, because the fixed recurring-bills
                // SubGroup and the ActivityKey copied from RecurringBillActivityKey are specific
                // to the activity case.
                return Entities.Engagement
                    .DropAllBut(Fields.ClientKey, Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.RecurringBillActivityKey)
                    .Extend(Fields.ActivityKey, Fields.RecurringBillActivityKey)
                    .Extend(new FieldReference("SubGroup"), SetupStrings.HistoricalEngagementQuery_RecurringBillsGroup)
                    .Extend(new FieldReference("PrimaryGroup"), engagementGroup)
                    .Join(client, Fields.ClientKey)
                    .Restrict(Fields.ActivityKey == key);
            }

            return null;
        }

        /// <summary>
        /// The referenceBand argument becomes the SubGroup value. All four staff key columns are
        /// kept so each caller can Extend StaffKey from the column it needs.
        /// </summary>
        private static Expression EngagementQuery(string referenceBand)
        {
            var glossary = GlossaryTerms.Instance;
            var engagementGroup = glossary.GetGlossaryTerm(CustomTerm.Engagement).Plural;

            Expression client = Entities.Client
                .DropAllBut(Fields.ClientId, Fields.ClientKey);

            return Entities.Engagement
                .DropAllBut(Fields.ClientKey, Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.BillerStaffKey, Fields.ReviewerStaffKey, Fields.ManagerStaffKey, Fields.RecurringBillStaffKey, Fields.RecurringBillActivityKey)
                .Extend(new FieldReference("SubGroup"), referenceBand)
                .Extend(new FieldReference("PrimaryGroup"), engagementGroup)
                .Join(client, Fields.ClientKey);
        }
    }
}
