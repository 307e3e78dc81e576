/*
 * Maps each ProfileApplication value to a fixed display label held in one static dictionary, and
 * exposes the mapped values so that callers can list every application that has a label.
 */
using System.Collections.Generic;

namespace TelveTro.Common.WebService.RestServices
{
    public static class ApplicationDescription
    {
        private static readonly Dictionary<ProfileApplication, string> _descriptions =
            new Dictionary<ProfileApplication, string>
            {
                { ProfileApplication.ClientAccess, "Client Access" },
                { ProfileApplication.Office, "Microsoft Office" },
                { ProfileApplication.FileCabinet, "File Cabinet" }
            };

        /// <summary>
        /// This is a plain indexer lookup, so an enum value with no entry in the table, such as an
        /// integer cast to ProfileApplication, throws KeyNotFoundException rather than returning
        /// null.
        /// </summary>
        public static string GetDescription(ProfileApplication enumValue)
        {
            return _descriptions[enumValue];
        }

        public static IEnumerable<ProfileApplication> GetEnumKeys()
        {
            return _descriptions.Keys;
        }
    }
}
