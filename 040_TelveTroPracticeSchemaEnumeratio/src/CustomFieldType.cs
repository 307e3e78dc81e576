namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Data types for custom fields. The stored values run from 1 to 6.
    /// </summary>
    public enum CustomFieldType
    {
        Text = 1,
        Date = 2,
        Currency = Number,
        Number = 3,
        TrueFalse = CheckBox,
        CheckBox = 4,
        CustomGroupingName = List,
        Grouping = List,
        List = 5,
        GroupingReference = List,
        FinanceCode = List,
        Staff = StaffList,
        StaffList = 6,
        StaffUserId = StaffList,
        YesNo = StaffList,
        MiscellaneousCode = StaffList,
        RemotePickList = StaffList,
    }
}
