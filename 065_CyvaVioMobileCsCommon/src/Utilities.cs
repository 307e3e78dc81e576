/*
 * Splits request user-agent strings and request paths into parts such as app version, firm id,
 * dataset name, schema version and trailing path, using precompiled static regexes. Each Decompose
 * method sets its out values before matching, so a false result leaves them at null or 0. GetRealm
 * combines these methods: it uses the user agent to decide whether the default app is calling,
 * splits the path into a firm id and a firm-relative path, and, for the default app only, splits
 * that remainder again into dataset parts.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace CyvaVio.MobileCs.Common
{
    public class Utilities
    {
        /// <summary>
        /// The platform group is lazy up to the next ";", and a ";" must follow it. For
        /// "App/X;AppVersion/1.0.0;Model/M;OS/O;OSVersion/9;UDID/u;Platform/iOS;" this gives
        /// version "1.0.0" and platform "iOS".
        /// </summary>
        private static readonly Regex _deviceUserAgentRegex = new Regex(
            "^App/(?<appname>.*);AppVersion/(?<version>.*);Model/(?<model>.*);OS/(?<os>.*);OSVersion/(?<osversion>.*);UDID/(?<udid>.*);Platform/(?<platform>.*?);.*$",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// Only tests whether ";Platform/" appears anywhere, to tell which agents already carry a
        /// platform field.
        /// </summary>
        private static readonly Regex _deviceUserAgentRegexVersion2 = new Regex(
            @";Platform/",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// The prefix comes from the app virtual path, read once at type initialization, with its
        /// trailing "/" trimmed so a root of "/" adds nothing. With "/MCS", the path
        /// "/MCS/firms/12/datasets/sales/3/items/5" gives firm 12, dataset "sales", schema "3" and
        /// tail "items/5".
        /// </summary>
        private static readonly Regex _datasetPathRegex = new Regex(
            "^" + Regex.Escape((HttpRuntime.AppDomainAppVirtualPath ?? String.Empty).TrimEnd('/')) + "/" + @"firms/(?<firm_id>\d+)/datasets/(?<dataset_name>[^/]+)/(?<schema_version>[^/]+)(/(?<tail>.*))?$",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// The tail is everything after "firms/{id}/": "/MCS/firms/12/datasets/sales/3" gives firm
        /// 12 and tail "datasets/sales/3".
        /// </summary>
        private static readonly Regex _firmPathRegex = new Regex(
            "^" + Regex.Escape((HttpRuntime.AppDomainAppVirtualPath ?? String.Empty).TrimEnd('/')) + "/" + @"firms/(?<firm_id>\d+)(/(?<tail>.*))?$",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private static readonly Regex _pilotVersionDefaultUserAgent = new Regex(
            "^Mobile CS/1.0.0.18.*$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// Applied to the tail from DecomposeFirmPath, which has no leading slash, so no app prefix
        /// is needed here.
        /// </summary>
        private static readonly Regex _firmRelativeDatasetPathRegex = new Regex(
            @"^datasets/(?<dataset_name>[^/]+)/(?<schema_version>[^/]+)(/(?<tail>.*))?$",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Params that can be removed from user agent depending on the OS platform
        /// </summary>
        /// <param name="userAgent"></param>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="model"></param>
        /// <param name="os"></param>
        /// <param name="osVersion"></param>
        /// <param name="udid"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public static bool DecomposeUserAgent(string userAgent, out string appName, out string appVersion, out string model, out string os, out string osVersion, out string udid, out string platform)
        {
            // For Backward compatibility support only for Apple v2 and AndroidLocal v2, Android v2 and App version < 3.
            if(!_deviceUserAgentRegexVersion2.IsMatch(userAgent))
            {
                // Without this suffix an agent with no platform field could not match
                // _deviceUserAgentRegex, so such agents are reported with platform "iOS".
                userAgent = userAgent + ";Platform/iOS;";
            }

            appName = null;
            appVersion = null;
            model = null;
            os = null;
            osVersion = null;
            udid = null;
            platform = null;

            if (_deviceUserAgentRegex.IsMatch(userAgent))
            {
                var match = _deviceUserAgentRegex.Match(userAgent);

                appName = match.Groups["appname"].Value;
                appVersion = match.Groups["version"].Value;
                model = match.Groups["model"].Value;
                os = match.Groups["os"].Value;
                osVersion = match.Groups["osversion"].Value;
                udid = match.Groups["udid"].Value;
                platform = match.Groups["platform"].Value;

                return true;
            }

            return false;
        }

        public static bool DecomposeDatasetPath(string requestPath, out int firmId, out string datasetName, out string schemaVersion, out string resourceUri)
        {
            schemaVersion = null;
            datasetName = null;
            resourceUri = null;
            firmId = 0;

            var match = _datasetPathRegex.Match(requestPath);

            if (!match.Success)
            {
                return false;
            }

            var firmIdGroup = match.Groups["firm_id"].Value;

            // \d+ can hold digits beyond the Int32 range, such as "99999999999"; TryParse then
            // fails and the method returns false with firmId 0.
            if (!Int32.TryParse(firmIdGroup, out firmId))
            {
                return false;
            }

            var datasetNameGroup = match.Groups["dataset_name"];
            datasetName = datasetNameGroup.Value;

            var schemaVersionGroup = match.Groups["schema_version"];
            schemaVersion = schemaVersionGroup.Value;

            var tailGroup = match.Groups["tail"];
            // A path that ends at the schema version, like ".../datasets/sales/3", gives an empty
            // resourceUri rather than null.
            resourceUri = tailGroup.Success ? tailGroup.Value : String.Empty;

            return true;
        }


        public static bool DecomposeFirmPath(string requestPath, out int firmId, out string tail)
        {
            firmId = 0;
            tail = null;

            var match = _firmPathRegex.Match(requestPath);

            if (!match.Success)
            {
                return false;
            }

            var firmIdGroup = match.Groups["firm_id"].Value;

            if (!Int32.TryParse(firmIdGroup, out firmId))
            {
                return false;
            }

            var tailGroup = match.Groups["tail"];
            tail = tailGroup.Success ? tailGroup.Value : String.Empty;

            return true;
        }

        /// <summary>
        /// Returns "firms/{id}" for a firm path from a non-default app, or "{id}\{dataset}" for the
        /// default app when the path has a dataset part. For "/MCS/firms/12/datasets/sales/3" that
        /// is "firms/12" or "12\sales".
        /// </summary>
        public static string GetRealm(HttpRequest request)
        {
            string appVersion = null;
            bool isDefaultApp = false;


            // Apple version 3.
            if(request.UserAgent != null && Utilities.DecomposeAppleDeviceUserAgent(request.UserAgent, out appVersion))
            {
                // DecomposeAppleDeviceUserAgent adds no ";Platform/iOS;" suffix, so the agent must
                // already carry a platform field to reach this check.
                isDefaultApp = (appVersion == "1.0.0");
            }
            // AndroidLogal/Android version 2. Not yet updated with an App/x/AppVersion/x - format
            else if (request.UserAgent != null && _pilotVersionDefaultUserAgent.IsMatch(HttpUtility.UrlDecode(request.UserAgent)))
            {
                // The literal prefix is tested against the URL-decoded agent, so an agent sent
                // with "%20" or "+" for the space also matches.
                isDefaultApp = true;
            }

            var path = request.Path;

            StringBuilder realmPathBuilder = new StringBuilder();

            int firmId;
            string firmRelativePath;

            if (Utilities.DecomposeFirmPath(path, out firmId, out firmRelativePath))
            {
                if (!isDefaultApp)
                {
                    return String.Format(@"firms/{0}", firmId);
                }
                else
                {
                    // {firm_id}\{dataset_name}
                    string datasetName, schemaVersion;

                    // firmRelativePath is reused as the tail output; its earlier value is not
                    // needed after this call.
                    if (Utilities.DecomposeFirmRelativeDatasetPath(firmRelativePath, out datasetName, out schemaVersion, out firmRelativePath))
                    {
                        return String.Format(@"{0}\{1}", firmId, datasetName);
                    }
                }
            }

            // Reached for a path that is not under firms/{id}, or for a default-app path with no
            // datasets/{name}/{version} part; the result is then an empty string.
            return realmPathBuilder.ToString();
        }

        public static bool DecomposeAppleDeviceUserAgent(string userAgent, out string appVersion)
        {
            appVersion = null;

            if (_deviceUserAgentRegex.IsMatch(userAgent))
            {
                var match = _deviceUserAgentRegex.Match(userAgent);

                appVersion = match.Groups["version"].Value;

                return true;
            }

            return false;
        }

        public static bool DecomposeFirmRelativeDatasetPath(string firmRelativePath, out string datasetName, out string schemaVersion, out string tail)
        {
            schemaVersion = null;
            datasetName = null;
            tail = null;

            var match = _firmRelativeDatasetPathRegex.Match(firmRelativePath);

            if (!match.Success)
            {
                return false;
            }

            var datasetNameGroup = match.Groups["dataset_name"];
            datasetName = datasetNameGroup.Value;

            var schemaVersionGroup = match.Groups["schema_version"];
            schemaVersion = schemaVersionGroup.Value;

            var tailGroup = match.Groups["tail"];
            // As in DecomposeDatasetPath, a missing tail gives an empty string so callers need not
            // check for null after a true result.
            tail = tailGroup.Success ? tailGroup.Value : String.Empty;

            return true;
        }
    }
}
