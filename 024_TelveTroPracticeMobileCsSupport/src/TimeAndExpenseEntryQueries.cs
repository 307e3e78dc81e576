/*
 * Builds the named table queries behind the time and expense entry pick lists: active engagements
 * that have a client, currently open projects, open tasks for each activity method, and active
 * activities split by administrative class. Each public method wraps one expression in a
 * MobileCsTableQuery under a fixed name. The task and activity variants share private builders,
 * which take an ActivityMethod and, for activities, an admin flag. Each expression chains
 * Restrict, Join, Rename and DropAllBut, so a result carries only the columns named last.
 */
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeMobileCs.Support
{
    public static class TimeAndExpenseEntryQueries
    {
        public static MobileCsTableQuery ClientEngagements()
        {
            // Keeps only engagements that have a client and Active status. The template id is
            // renamed to EngagementId and the client id to ClientId, so exactly five columns come
            // out.
            var expression = Entities.Engagement.Restrict(Fields.ClientKey.IsNotNull())
                .Restrict(Fields.EngagementStatusKey == EngagementStatus.Active)
                .Rename(Fields.EngagementTemplateEngagementTemplateId, Fields.EngagementId)
                .Rename(Fields.ClientClientId, Fields.ClientId)
                .DropAllBut(Fields.EngagementKey, Fields.Description, Fields.EngagementId, Fields.ClientKey, Fields.ClientId);

            return new MobileCsTableQuery("ClientEngagements", expression);
        }

        public static MobileCsTableQuery EngagementProjects()
        {

            // Reuses the open-project expression from ProjectAndTaskQueries and trims it to key,
            // number, name, due date and engagement key, so each project can be matched to its
            // engagement.
            var expression = ProjectAndTaskQueries.CurrentlyOpenProjects().DropAllBut(Fields.ProjectKey, Fields.ProjectNumber, ProjectAndTaskQueries.ProjectName, Fields.CurrentDueDate, Fields.EngagementKey);
            return new MobileCsTableQuery("EngagementProjects", expression);
        }

        public static MobileCsTableQuery ExpenseTaskList()
        {
            // The expense and time task lists differ only in the activity method passed to the
            // shared builder.
            return new MobileCsTableQuery("ExpenseTaskList", OpenTaskListOfGivenType(ActivityMethod.Expense));
        }

        public static MobileCsTableQuery TimeTaskList()
        {
            return new MobileCsTableQuery("TimeTaskList", OpenTaskListOfGivenType(ActivityMethod.Time));
        }

        /// <summary>
        /// Gets expression for a list of tasks with activity method of given type
        /// </summary>
        private static Expression OpenTaskListOfGivenType(ActivityMethod activityMethod)
        {
            // Drops miscellaneous and non-work tracking descriptions, then left joins activities
            // so that a task with no activity keeps a null method. The null test keeps those rows,
            // so a task without an activity appears in both the time and the expense list.
            return Entities.Task
                .Restrict(
                    !Fields.TrackingDescriptionKey.In(TrackingDescription.MiscellaneousActivitiesCode,
                        TrackingDescription.NonWorkActivityCode))
                .LeftJoin(Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.ActivityId, Fields.ActivityMethodKey),
                    Fields.ActivityKey)
                .Restrict(Fields.ActivityMethodKey.IsNull() | Fields.ActivityMethodKey == activityMethod)
                .DropAllBut(Fields.TaskKey, Fields.ActivityKey, Fields.ActivityId, Fields.Description,
                    Fields.TargetCompleteDate, Fields.ProjectKey);
        }
        public static MobileCsTableQuery AdminExpenseActivities()
        {
            return new MobileCsTableQuery("AdminExpenseActivities", ActiveActivityListOfGivenType(ActivityMethod.Expense, true));
        }

        public static MobileCsTableQuery AdminTimeActivities()
        {
            return new MobileCsTableQuery("AdminTimeActivities", ActiveActivityListOfGivenType(ActivityMethod.Time, true));
        }

        public static MobileCsTableQuery NonAdminExpenseActivities()
        {
            return new MobileCsTableQuery("NonAdminExpenseActivities", ActiveActivityListOfGivenType(ActivityMethod.Expense, false));
        }

        public static MobileCsTableQuery NonAdminTimeActivities()
        {
            return new MobileCsTableQuery("NonAdminTimeActivities", ActiveActivityListOfGivenType(ActivityMethod.Time, false));
        }

        private static Expression ActiveActivityListOfGivenType(ActivityMethod activityMethod, bool adminClientType)
        {
            // True keeps only Administrative activities and false keeps every other class, so for
            // the same method the admin and non-admin lists never overlap.
            Expression activityClassExpression = adminClientType
                ? Fields.ActivityClassKey == ActivityClass.Administrative
                : Fields.ActivityClassKey != ActivityClass.Administrative;
                
            // All three restrictions must hold together. For example, AdminTimeActivities keeps
            // only active Time activities of Administrative class and returns their description,
            // id and key.
            return Entities.Activity
                .Restrict(Fields.ActivityMethodKey == activityMethod)
                .Restrict(Fields.ActivityStatusKey == ActivityStatus.Active)
                .Restrict(activityClassExpression)
                .DropAllBut(Fields.Description, Fields.ActivityId, Fields.ActivityKey);
        }
    }
}
