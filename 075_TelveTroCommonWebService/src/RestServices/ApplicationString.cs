/*
 * Translates a ProfileApplication value into the lower-camel code string that ProfileRestService
 * sends to the server in form fields and URL paths.
 */
using System.Collections.Generic;

namespace TelveTro.Common.WebService.RestServices
{
    internal static class ApplicationString
    {
        private static readonly Dictionary<ProfileApplication, string> _strings =
            new Dictionary<ProfileApplication, string>
            {
                { ProfileApplication.ClientAccess, "clientAccess" },
                { ProfileApplication.Office, "office" },
                { ProfileApplication.FileCabinet, "fileCabinet" }
            };

        public static string GetCodeString(ProfileApplication code)
        {
            // An unmapped value throws KeyNotFoundException, which stops the caller before any
            // request is built.
            return _strings[code];
        }
    }
}
