/*
 * Tests contact types against fixed lists: Staff and Office support NetStaff, and Client and
 * Standalone support NetClient.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System.Collections.Generic;
    using System.Linq;

    public static class ContactTypes
    {
        /// <summary>
        /// Each get builds a new array, and aliases match as well, so Vendor (4, the same as
        /// Office) supports NetStaff.
        /// </summary>
        public static IEnumerable<ContactType> ThatSupportNetStaff => new[] { ContactType.Staff, ContactType.Office };
        public static IEnumerable<ContactType> ThatSupportNetClient => new[] { ContactType.Client, ContactType.Standalone };

        public static bool SupportsNetStaff(this ContactType type) => ThatSupportNetStaff.Contains(type);
        public static bool SupportsNetClient(this ContactType type) => ThatSupportNetClient.Contains(type);
    }
}
