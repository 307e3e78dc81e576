/*
 * Builds query expressions that list records tied to an activity: the activity's own row, and
 * staff benefit entries whose accruable benefit refers to it. Each method takes a table name and a
 * key, and returns null unless the name is the activity table, so callers must handle a null
 * result.
 */
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

using TelveTro.PracticeSchema;


namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    static class HistoricalActivityQuery
    {
        [CanBeNull]
        public static Expression ActivityQuery([NotNull] string entityName, int key)
        {
            if( entityName == ActivityEntity._TableName )
            {
                // Keeps only the id, description and key columns, then filters to the one activity
                // whose key matches.
                return Entities.Activity.DropAllBut(Fields.ActivityId, Fields.Description, Fields.ActivityKey)
                        .Restrict(Fields.ActivityKey == key);
            }
            return null;
        }

        [CanBeNull]
        public static Expression AccruableBenefitEntriesQuery([NotNull] string entityName, int key)
        {
            if (entityName == ActivityEntity._TableName)
            {
                // Filters accruable benefits to the activity first, then joins outward: to staff
                // benefits on BenefitKey, then to their entries on StaffBenefitKey, then to staff
                // on StaffKey. The output keeps staff id, entry date and activity key, plus a
                // SubGroup caption built from the glossary's singular benefit term.
                return Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId)
                    .Join(Entities.StaffBenefitEntry.DropAllBut(Fields.StaffBenefitKey, Fields.EntryDate)
                    .Join(Entities.StaffBenefit.DropAllBut(Fields.StaffKey, Fields.BenefitKey, Fields.StaffBenefitKey)
                    .Join(Entities.AccruableBenefit.DropAllBut(Fields.BenefitKey, Fields.ActivityKey).Restrict(Fields.ActivityKey == key), Fields.BenefitKey),
                    Fields.StaffBenefitKey), Fields.StaffKey)
                    .DropAllBut(Fields.StaffId, Fields.EntryDate, Fields.ActivityKey)
                    .Extend(new FieldReference("SubGroup"), StringFormatter.Format(SetupStrings.HistoricalActivityQuery_AccruedBenefitEntriesGroupName, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular));
            }
            return null;
        }
    }
}
