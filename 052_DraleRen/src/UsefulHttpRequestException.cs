/*
 * An HttpRequestException that keeps the failed response, its status code and its body text, so
 * handlers can inspect what the server returned after the response check throws.
 */
using System;
using System.Net;
using System.Net.Http;
using DraleRen.Annotations;

namespace DraleRen
{
    public class UsefulHttpRequestException : HttpRequestException
    {
        public UsefulHttpRequestException(HttpResponseMessage httpResponse) : this(httpResponse, null, null)
        {
        }

        public UsefulHttpRequestException(HttpResponseMessage httpResponse, string message) : this(httpResponse, message, null)
        {
        }

        public UsefulHttpRequestException(HttpResponseMessage httpResponse, string message, Exception ex)
            : base(message, ex)
        {
            RelatedHttpResponse = httpResponse;

            // The body is read synchronously here. If reading fails, the AggregateException from
            // Result is swallowed and the content is left null.
            var readAsStringAsync = httpResponse.Content.ReadAsStringAsync();
            string content;
            try
            {
                content = readAsStringAsync.Result;
            }
            catch (AggregateException)
            {
                // if we had an exception reading the content just ignore it
                content = null;
            }

            RelatedHttpResponseContent = content;
        }

        /// <summary>
        /// Read live from the stored response rather than copied at construction.
        /// </summary>
        public HttpStatusCode StatusCode { get { return this.RelatedHttpResponse.StatusCode; } }
        public HttpResponseMessage RelatedHttpResponse { get; private set; }
        [CanBeNull]
        public string RelatedHttpResponseContent { get; private set; }
    }
}
