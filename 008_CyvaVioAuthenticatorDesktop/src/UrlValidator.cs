/*
 * Accepts a sign-in link only if it parses as an absolute http or https URI whose host is the
 * expected domain or a subdomain of it. It returns the text unchanged and throws ArgumentException
 * otherwise.
 */
using System;

namespace CyvaVio.Authenticator.Desktop
{
    public static class UrlValidator
    {
        public static string GetValidatedUrl(string uriString, string expectedDomain)
        {
            if (Uri.TryCreate(uriString, UriKind.Absolute, out Uri uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    if (IsDomainCorrect(uri, expectedDomain))
                    {
                        return uri.OriginalString;
                    }
                }
            }

            throw new ArgumentException("There is a problem with the sign-in link. Try again, or contact Support if the issue continues.");
        }

        /// <summary>
        /// A dot is put before the suffix test, so with "example.com" the host "a.example.com"
        /// passes but "badexample.com" does not.
        /// </summary>
        private static bool IsDomainCorrect(Uri uri, string expectedDomain) =>
            uri.Host.Equals(expectedDomain, StringComparison.OrdinalIgnoreCase) ||
            uri.Host.EndsWith(expectedDomain.StartsWith(".", StringComparison.Ordinal) ? expectedDomain : "." + expectedDomain, StringComparison.OrdinalIgnoreCase);
    }
}
