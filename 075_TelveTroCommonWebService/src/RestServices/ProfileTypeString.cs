/*
 * Translates a ProfileType value into the code string that ProfileRestService places in request
 * paths.
 */
using System.Collections.Generic;

namespace TelveTro.Common.WebService.RestServices
{
    internal static class ProfileTypeString
    {
        private static readonly Dictionary<ProfileType, string> _strings = 
            new Dictionary<ProfileType, string>
            {
                { ProfileType.Private, "Private" },
                { ProfileType.Profile, "Profile" },
                { ProfileType.Client, "Client" }
            };

        public static string GetCodeString(ProfileType code)
        {
            // An unmapped value throws KeyNotFoundException, and no request is built.
            return _strings[code];
        }
    }
}
