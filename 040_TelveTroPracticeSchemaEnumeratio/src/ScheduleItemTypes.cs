/*
 * Answers, for each schedule item type, which behaviours apply, using fixed arrays rebuilt on
 * every access. IsAutoClose feeds SupportsGenerationOnCompletion, so editing its list changes
 * both; the other Supports and Has tests each read their own public list.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System.Collections.Generic;
    using System.Linq;

    public static class ScheduleItemTypes
    {
        /// <summary>
        /// Seven types get a bracketed plural token; any other type returns its own name through
        /// ToString.
        /// </summary>
        public static string GetPluralDescription(this ScheduleItemType type) => type switch
            {
                ScheduleItemType.Project => "<Projects>",
                ScheduleItemType.Task => "<ProjectTasks>",
                ScheduleItemType.ToDo => "<ToDos>",
                ScheduleItemType.Meeting => "<Meetings>",
                ScheduleItemType.ScheduledBenefit => "<ScheduledBenefits>",
                ScheduleItemType.ScheduledPhoneCall => "<ScheduledPhoneCalls>",
                ScheduleItemType.EducationCourse => "<CPECourses>",
                _ => type.ToString()
            };

        public static bool IsAutoClose(this ScheduleItemType type) => new[]
            {
                ScheduleItemType.Meeting,
                ScheduleItemType.ScheduledBenefit,
                ScheduleItemType.EducationCourse,
            }.Contains(type);

        public static bool SupportsGenerationOnCompletion(this ScheduleItemType type) =>
            !type.IsAutoClose() && type != ScheduleItemType.ScheduledPhoneCall;

        /// <summary>
        /// These four types are exactly those for which SupportsGenerationOnCompletion is false, so
        /// the two tests give opposite results for every value.
        /// </summary>
        public static IEnumerable<ScheduleItemType> ThatHasMatchingScheduleEntry => new[]
            {
                ScheduleItemType.Meeting,
                ScheduleItemType.ScheduledPhoneCall,
                ScheduleItemType.EducationCourse,
                ScheduleItemType.ScheduledBenefit
            };

        public static bool HasMatchingScheduleEntry(this ScheduleItemType type) => ThatHasMatchingScheduleEntry.Contains(type);

        public static IEnumerable<ScheduleItemType> ThatSupportIsAllDayEvent => new[]
            {
                ScheduleItemType.Project,
                ScheduleItemType.Task,
                ScheduleItemType.ToDo
            };

        public static bool SupportsIsAllDayEvent(this ScheduleItemType type) => ThatSupportIsAllDayEvent.Contains(type);

        public static IEnumerable<ScheduleItemType> ThatSupportRecurrence => new[]
            {
                ScheduleItemType.Project,
                ScheduleItemType.Meeting,
                ScheduleItemType.ScheduledPhoneCall,
                ScheduleItemType.ToDo
            };

        public static bool SupportsRecurrence(this ScheduleItemType type) => ThatSupportRecurrence.Contains(type);
    }
}
