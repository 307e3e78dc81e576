/*
 * Builds the staff queries for a staff record: the record itself, and the staff members whose
 * supervisor it is. Both methods act only for the entity name "Staff" and return null otherwise.
 */
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalStaffQuery
    {
        #region Public Methods
        [CanBeNull]
        public static Expression StaffQuery([NotNull] string entityName, int key)
        {
            if (entityName == "Staff")
            {
                Expression predicate = Fields.StaffKey == key;
                Expression query = Entities.Staff
                    .DropAllBut(Fields.StaffId, Fields.Description, Fields.StaffKey)
                    .Restrict(predicate);
                return query;
            }
            return null;
        }
        public static Expression StaffSupervisorQuery(string entityName, int key)
        {
            if (entityName == "Staff")
            {
                Expression predicate = Fields.StaffKey == key;
                GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
                string termGroupTerm = glossaryTerms[CustomTerm.DetailGroup].Singular;
                string termGroupType = glossaryTerms[CustomTerm.Staff].Singular;
                // StaffKey is dropped and then re-added as a copy of SupervisorStaffKey, so
                // restricting it to the key selects the staff supervised by that record; for key
                // 7, a row with SupervisorStaffKey 7 is kept and reported with StaffKey 7.
                // SubGroup and PrimaryGroup are constant labels.
                Expression query = Entities.Staff
                    .DropAllBut(Fields.StaffId, Fields.Description, Fields.SupervisorStaffKey)
                    .Extend(Fields.StaffKey, Fields.SupervisorStaffKey)
                    .Extend(new FieldReference("SubGroup"), termGroupTerm)
                    .Extend(new FieldReference("PrimaryGroup"), termGroupType)
                    .Restrict(predicate);
                return query;
            }
            return null;
        }
        #endregion Public Methods
    }
}
