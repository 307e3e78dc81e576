/*
 * Custom field types 1 to 6; each further name aliases one of them, so Currency reads as Number
 * and YesNo reads as StaffList.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum CustomFieldType
    {
        Text = 1,
        Date = 2,
        Number = 3,
        /// <summary>
        /// Number and Currency are one value, so a switch cannot have a separate case for each.
        /// </summary>
        Currency = Number,
        CheckBox = 4,
        TrueFalse = CheckBox,
        List = 5,
        GroupingReference = List,
        FinanceCode = List,
        CustomGroupingName = List,
        Grouping = List,
        StaffList = 6,
        StaffUserId = StaffList,
        YesNo = StaffList,
        MiscellaneousCode = StaffList,
        RemotePickList = StaffList,
        Staff = StaffList,
    }
}
