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
        Currency = 7,
        CustomGroupingName = 8,
        Grouping = 9,
        GroupingReference = 10,
        Staff = 11,
        StaffUserId = 12,
        TrueFalse = 13,
        YesNo = 14,
        FinanceCode = 15,
        MiscellaneousCode = 16,
        RemotePickList = 17,
    }
}
