/*
 * Adds loading an education course by an optional key to the shared save and delete contract.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IEducationCoursePresenter : IScheduleItemSave
    {
        IEducationCourseView EducationCourseView { get; set; }
        bool LoadEducationCourse(int? courseKey);


    }
}
