namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Keys 998 to 1000 are fixed values kept apart from ordinary department keys.
    /// </summary>
    public enum DepartmentGroupingType
    {
        ProjectResponsiblesDepartment = 998,
        Project_Template = ProjectAssignedsDepartment,
        ProjectAssignedsDepartment = 999,
        SpecifiedDepartment = 1000,
        Parent_Engagement = SpecifiedDepartment,
    }
}
