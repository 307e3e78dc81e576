using System;
using System.Net;
using System.Net.Http;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    /// <summary>
    /// An exception class that optionally stores a status code and make it available.
    /// </summary>
    public class RestServiceException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message">Required exception message</param>
        public RestServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Status code that triggered this exception
        /// </summary>
        [CanBeNull]
        public HttpStatusCode? StatusCode { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message">Required exception message</param>
        /// <param name="request">Request that triggered this exception</param>
        /// <param name="statusCode">Status code that was in the response</param> 
        /// <param name="responseText">Response txt</param> 
        public RestServiceException([NotNull] string message, [CanBeNull] HttpWebRequest request, HttpStatusCode statusCode, [CanBeNull] string responseText)
            : base(BuildComplicatedMessage(message, request, statusCode, responseText))
        {
            // Only this overload and the HttpRequestMessage one set the code; the message-only
            // constructor leaves StatusCode null.
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message">Required exception message</param>
        /// <param name="request">Request that triggered this exception</param>
        /// <param name="statusCode">Status code that was in the response</param> 
        public RestServiceException([NotNull] string message, [CanBeNull] HttpRequestMessage request, HttpStatusCode statusCode)
            : base(BuildComplicatedMessage(message, request, statusCode))
        {
            this.StatusCode = statusCode;
        }

        [NotNull]
        private static string BuildComplicatedMessage([NotNull] string message, [CanBeNull] HttpWebRequest request, HttpStatusCode statusCode, [CanBeNull] string responseText)
        {
            // Lines are message, request URI, login user name, status, then the reply text when
            // there is any.
            var sb = new StringBuilder();
            sb.AppendLine(message);
            if (request != null)
            {
                sb.AppendLine(request.RequestUri.AbsoluteUri);
                // Only a NetworkCredential carries a user name; null or other ICredentials types
                // leave the name empty.
                sb.AppendLine("entry point:" + (request.Credentials as NetworkCredential)?.UserName);
            }

            // Enum.GetName returns null for codes outside HttpStatusCode, so e.g. 299 prints as
            // "Status Code:  (299)".
            sb.AppendLine($"Status Code: {Enum.GetName(typeof(HttpStatusCode), statusCode)} ({(int)statusCode})");
            if (!string.IsNullOrEmpty(responseText))
            {
                sb.AppendLine(responseText);
            }

            return sb.ToString();
        }

        [NotNull]
        private static string BuildComplicatedMessage([NotNull] string message, [CanBeNull] HttpRequestMessage request, HttpStatusCode statusCode)
        {
            var sb = new StringBuilder();
            sb.AppendLine(message);
            if (request != null)
            {
                sb.AppendLine(request.RequestUri.AbsoluteUri);
            }

            sb.AppendLine($"Status Code: {Enum.GetName(typeof(HttpStatusCode), statusCode)} ({(int)statusCode})");

            string responseText = null;
            if (request != null)
            {
                try
                {
                    // Reads the request body, not the response, and blocks on .Result; any failure
                    // is caught so that building the message never throws.
                    responseText = request.Content.ReadAsStringAsync().Result;
                }
                catch (Exception ex)
                {
                    responseText = "Error getting request.Content:" + ex.Message;
                }
            }

            if (!string.IsNullOrEmpty(responseText))
            {
                sb.AppendLine(responseText);
            }

            return sb.ToString();
        }
    }
}
