/*
 * Builds queries listing tasks and task templates tied to a staff member or an activity.
 * GetTaskQuery supplies task rows joined to their project, with a PrimaryGroup label and an
 * optional SubGroup label. TaskQuery then joins that base to assignment, schedule entry or
 * schedule item rows on ScheduleItemKey. TaskTemplateQuery works on project templates joined to
 * their task templates. Any other table name returns null.
 */
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    static class HistoricalTaskQuery
    {
        [CanBeNull]
        public static Expression TaskQuery([NotNull] string entityName, int key)
        {
            // A staff member can be linked to a task in two ways. The task can be assigned to
            // them, labelled with the staff term, or they can have a schedule entry for it,
            // labelled as scheduled. Both are unioned.
            if (entityName == StaffEntity._TableName)
            {
                var staff = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                
                return GetTaskQuery(staff).Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey).Restrict(Fields.StaffKey == key), Fields.ScheduleItemKey)
                        .Union(GetTaskQuery(SetupStrings.HistoricalProjectQuery_ScheduledGroup).Join(Entities.ScheduleEntry.DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey).Restrict(Fields.StaffKey == key), Fields.ScheduleItemKey));
            }

            if (entityName == ActivityEntity._TableName)
            {
                // Passing null adds no SubGroup column, so activity results lack the SubGroup that
                // staff results carry. Only schedule items of the Task type with the given
                // activity key are kept.
                return GetTaskQuery(null)
                        .Join(Entities.ScheduleItem.DropAllBut(Fields.ActivityKey, Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey).Restrict(Fields.ScheduleItemTypeKey == (int)Enumerations.ScheduleItemType.Task).Restrict(Fields.ActivityKey == key), Fields.ScheduleItemKey);
            }

            return null;
        }

        [CanBeNull]
        public static Expression TaskTemplateQuery([NotNull] string entityName, int key)
        {
            // All template rows are labelled with the task template caption as SubGroup.
            var subGroup = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TaskTemplateEntity._TableName);
            
            if (entityName == StaffEntity._TableName)
            {
                // Project templates are joined to task templates and then to task template
                // assignments. The join keys are dropped, and the staff filter is applied last, on
                // the joined StaffKey.
                return Entities.ProjectTemplate.DropAllBut(Fields.ProjectTemplateKey, Fields.ProjectTemplateId)
                    .Extend(new FieldReference("SubGroup"), subGroup)
                    .Join(Entities.TaskTemplate.DropAllBut(Fields.ProjectTemplateKey, Fields.TaskTemplateKey), Fields.ProjectTemplateKey)
                    .Join(Entities.TaskTemplateAssignment.DropAllBut(Fields.TaskTemplateKey, Fields.StaffKey), Fields.TaskTemplateKey)
                    .Drop(Fields.ProjectTemplateKey, Fields.TaskTemplateKey)
                    .Restrict(Fields.StaffKey == key);
            }
            
            if (entityName == ActivityEntity._TableName)
            {
                // Here the activity filter is applied to task templates before the join, so only
                // project templates containing a matching task template remain.
                return Entities.ProjectTemplate.DropAllBut(Fields.ProjectTemplateKey, Fields.ProjectTemplateId)
                    .Extend(new FieldReference("SubGroup"), subGroup)
                    .Join(Entities.TaskTemplate.DropAllBut(Fields.ProjectTemplateKey, Fields.ActivityKey).Restrict(Fields.ActivityKey == key), Fields.ProjectTemplateKey)
                    .Drop(Fields.ProjectTemplateKey);
            }
            
            return null;
        }

        /// <summary>
        /// Returns task rows with project key, project number and current due date, and
        /// PrimaryGroup set to the plural project term.
        /// </summary>
        [NotNull]
        private static Expression GetTaskQuery(string subGroupValue)
        {
            var glossaryTerms = GlossaryTerms.Instance;

            var taskQuery = Entities.Task.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey).Join(Entities.Project.DropAllBut(Fields.CurrentDueDate, Fields.ProjectKey, Fields.ProjectNumber), Fields.ProjectKey)
                .Extend(new FieldReference("PrimaryGroup"), glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural);
            
            // A null or empty value leaves SubGroup off. Otherwise the value is
            // glossary-translated first.
            if (!string.IsNullOrEmpty(subGroupValue))
                taskQuery = taskQuery.Extend(new FieldReference("SubGroup"), glossaryTerms.Translate(subGroupValue));
            
            return taskQuery;
        }
    }
}
