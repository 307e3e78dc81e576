/*
 * Department groupings at 998 to 1000; Project_Template and Parent_Engagement alias the upper two.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum DepartmentGroupingType
    {
        ProjectResponsiblesDepartment = 998,
        ProjectAssignedsDepartment = 999,
        Project_Template = ProjectAssignedsDepartment,
        SpecifiedDepartment = 1000,
        Parent_Engagement = SpecifiedDepartment,
    }
}
