using System;
using System.Collections.Generic;
using System.Linq;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
    /// <summary>
    /// Appends query parameters to URLs. Static parameters go on every URL built; a volatile one
    /// goes on the next URL built only. Setting a name again replaces its value.
    /// </summary>
    public class ParameterizedUrlBuilder
    {
        private readonly Dictionary<string, string> staticParameters = new Dictionary<string, string>();
        private readonly Dictionary<string, string> volatileParameters = new Dictionary<string, string>();

        public void SetStaticQueryParameter(string name, string value)
        {
            staticParameters[name] = value ?? string.Empty;
        }

        public void SetVolatileQueryParameter(string name, string value)
        {
            volatileParameters[name] = value ?? string.Empty;
        }

        /// <summary>
        /// The URL with the given, static and pending volatile parameters (in that order, a name
        /// given earlier wins), each escaped; the volatile ones are then cleared.
        /// </summary>
        public string Build(string url, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            var all = new List<KeyValuePair<string, string>>();
            foreach (var p in (parameters ?? Enumerable.Empty<KeyValuePair<string, string>>()).Concat(staticParameters).Concat(volatileParameters))
            {
                if (!all.Any(a => a.Key == p.Key))
                {
                    all.Add(p);
                }
            }
            volatileParameters.Clear();
            if (all.Count == 0)
            {
                return url;
            }
            var query = string.Join("&", all.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            return url + (url.Contains("?") ? "&" : "?") + query;
        }
    }
}
