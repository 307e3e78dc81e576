using System;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Checks on the staff grouping type a project template names for its responsible and assigned staff.
    /// </summary>
    internal static class StaffGroupingTypeExtensions
    {
        /// <summary>
        /// True when the grouping type names a source of staff (a client's or engagement's staff, or a specified staff),
        /// so a staff key can be taken from it.
        /// </summary>
        public static bool IncludesStaff(this StaffGroupingType staffGroupingType)
        {
            return Enum.IsDefined(typeof(StaffGroupingType), staffGroupingType);
        }
    }
}
