/*
 * Specializes the base schedule item view with an EducationCourseModel data source.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IEducationCourseView : IScheduleItemBaseView
    {
        EducationCourseModel DataSource { get; set; }
        
    }
}
