/*
 * Holds fixed string keys for table and group names. The first three values equal their own
 * identifiers, while the group constants drop the Name suffix.
 */
namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalConstants
    {
        public const string StaffPrimaryTableName = "StaffPrimaryTableName";
        public const string ClientPrimaryTableName = "ClientPrimaryTableName";
        public const string ActivityPrimaryTableName = "ActivityPrimaryTableName";
        public const string SubGroupName = "SubGroup";
        public const string SubGroup2Name = "SubGroup2";
        public const string PrimaryGroupName = "PrimaryGroup";
    }
}
