/*
 * Replaces the standard success check with one that throws a UsefulHttpRequestException. The
 * exception carries the response and its body, plus any correlation and session headers copied
 * from the sent request into its Data.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace DraleRen
{
    internal static class HttpResponseMessageExtensions
    {
        public static HttpResponseMessage UsefullyEnsureSuccessStatusCode(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            // For a 404 with reason Not Found, this reads 'Response status code does not indicate
            // success 404 (Not Found).'
            var message = string.Format("Response status code does not indicate success {0} ({1}).", (int)response.StatusCode, response.ReasonPhrase);
            
            var requestDataException = new UsefulHttpRequestException(response, message);

            foreach (var headerKey in HeadersThatNeedToBeExceptionData())
            {
                IEnumerable<string> values;
                // Read from the request because HttpClient applies its default headers to each
                // request message. A header with several values is stored as one comma-joined
                // string, and absent headers are skipped.
                if (response.RequestMessage.Headers.TryGetValues(headerKey, out values))
                {
                    var stringValues = string.Join(",", values);
                    requestDataException.Data.Add(headerKey, stringValues);
                }
            }

            throw requestDataException;
        }

        private static IEnumerable<string> HeadersThatNeedToBeExceptionData()
        {
            yield return "x-route-id";
            yield return "x-parent-id";
            yield return "x-user-id";
            yield return "x-session-id";
        }
    }
}
