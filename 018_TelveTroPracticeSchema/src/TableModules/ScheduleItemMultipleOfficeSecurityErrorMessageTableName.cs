/*
 * Table names used in schedule item multiple-office security error messages.
 */
namespace TelveTro.PracticeSchema.TableModules {
    public enum ScheduleItemMultipleOfficeSecurityErrorMessageTableName {
        Project,
        Task
    }
}
