// Stand-in for Microsoft.Owin (package not restorable here): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Owin.Infrastructure
{
    public static class WebUtilities
    {
        /// <summary>Appends each pair, URL-encoded, to the uri's query ('?' first, then '&amp;'),
        /// before any '#' fragment.</summary>
        public static string AddQueryString(string uri, IDictionary<string, string> queryString)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            if (queryString == null) throw new ArgumentNullException(nameof(queryString));
            int anchor = uri.IndexOf('#');
            string path = anchor < 0 ? uri : uri.Substring(0, anchor), fragment = anchor < 0 ? string.Empty : uri.Substring(anchor);
            var sb = new StringBuilder(path);
            bool hasQuery = path.IndexOf('?') >= 0;
            foreach (var pair in queryString)
            {
                sb.Append(hasQuery ? '&' : '?').Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                hasQuery = true;
            }
            return sb.Append(fragment).ToString();
        }
    }
}
