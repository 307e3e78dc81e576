namespace TelveTro.Practice.Presentation.Setup.DeleteDetails {
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.PracticeSchema;
    using JetBrains.Annotations;

    /// <summary>
    /// Represents a query dedicated to Historical Projects for display in relation to
    /// deletion dialog
    /// </summary>
    internal static class HistoricalProjectQuery {
        /// <summary>
        /// Gets an <see cref="Expression"/> that represents the columns to be displayed in the relation to
        /// delete Client dialog when deleting a Client.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        /// <param name="key">The key.</param>
        /// <returns>An <see cref="Expression"/></returns>
        [CanBeNull]
        public static Expression ProjectQuery([NotNull]string entityName, int key) {
            // Stays null for any entity name other than "Client" or "Staff", so callers must
            // handle a null query.
            Expression expression = null;

            if (entityName == "Client") {
                // The Client branch sets no SubGroup, so its rows are grouped only under the jobs
                // term.
                Expression restriction = Fields.ClientKey == key;
                expression = GetProjectQuery().Join(Entities.ScheduleItem.DropAllBut(
                    Fields.ScheduleItemKey, Fields.ClientKey).Restrict(restriction), Fields.ScheduleItemKey);
            } else if (entityName == "Staff") {
                // Three project sources are unioned: assignments, schedule entries, and projects
                // where the staff member is responsible. Each branch tags its own SubGroup so the
                // grid groups them apart. The last branch extends StaffKey from
                // ResponsibleStaffKey so the same StaffKey restriction can apply.
                expression = GetProjectQuery(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular).Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey).Restrict(Fields.StaffKey == key), Fields.ScheduleItemKey).Union(
                    GetProjectQuery(SetupStrings.HistoricalProjectQuery_ScheduledGroup).Join(Entities.ScheduleEntry.DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey).Restrict(Fields.StaffKey == key), Fields.ScheduleItemKey)).Union(
                        GetProjectQuery(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Admin).Singular).Extend(Fields.StaffKey, Fields.ResponsibleStaffKey).Restrict(Fields.StaffKey == key));
            }

            return expression;
        }

        /// <summary>
        /// Gets the project query.
        /// </summary>
        /// <param name="subGroupValue">Value for the SubGroup field.</param>
        /// <returns>An <see cref="Expression"/></returns>
        private static Expression GetProjectQuery(string subGroupValue = null) {
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            // Every row gets PrimaryGroup set to the plural jobs term, which becomes the top
            // grouping level in the details grid.
            Expression query = Entities.Project.DropAllBut(Fields.ProjectNumber, Fields.CurrentDueDate, Fields.ResponsibleStaffKey, Fields.ScheduleItemKey).Extend(new FieldReference("PrimaryGroup"), glossaryTerms.GetGlossaryTerm(CustomTerm.Jobs).Plural);

            // Null or empty leaves out the SubGroup column entirely, and the grid layout then
            // skips that grouping level.
            if (!string.IsNullOrEmpty(subGroupValue)) {
                query = query.Extend(new FieldReference("SubGroup"), glossaryTerms.Translate(subGroupValue));
            }

            return query;
        }
    }
}
