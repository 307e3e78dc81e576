/*
 * Maps each ProfileType value to a display label and lets callers enumerate the types that have
 * one, in the same shape as ApplicationDescription.
 */
using System.Collections.Generic;

namespace TelveTro.Common.WebService.RestServices
{
    public static class ProfileTypeDescription
    {
        private static readonly Dictionary<ProfileType, string> _descriptions = 
            new Dictionary<ProfileType, string>
            {
                { ProfileType.Private, "Private Profile" },
                { ProfileType.Profile, "Shared Profile" },
                { ProfileType.Client, "CBS Client Profile" }
            };

        public static string GetDescription(ProfileType enumValue)
        {
            // A plain indexer lookup, so an enum value with no entry throws KeyNotFoundException
            // instead of returning null.
            return _descriptions[enumValue];
        }

        // Defined for symmetry with application enum description.
        public static IEnumerable<ProfileType> GetEnumKeys()
        {
            return _descriptions.Keys;
        }
    }
}
