namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Data types for custom fields. The stored values run from 1 to 6.
    /// </summary>
    public enum CustomFieldType
    {
        Text = 1,
        Date = 2,
        Number = 3,
        CheckBox = 4,
        List = 5,
        StaffList = 6,
        Currency = Number,
        CustomGroupingName = List,
        Grouping = List,
        GroupingReference = List,
        Staff = StaffList,
        StaffUserId = StaffList,
        TrueFalse = CheckBox,
        YesNo = StaffList,
        FinanceCode = List,
        MiscellaneousCode = StaffList,
        RemotePickList = StaffList,
    }
}
