/*
 * Converts any exception into a MelvaBexWebException tagged with an endpoint label, so each catch
 * block can rethrow one type. An existing MelvaBexWebException passes through unchanged. An HTTP
 * status failure keeps its status code. Anything else is wrapped as the inner exception, with the
 * label prefixed to its message.
 */
using System;
using System.Net.Http;
using DraleRen.MelvabexCore;

namespace DraleRen
{
    internal static class ExceptionUtilities
    {
        public static MelvaBexWebException ToMelvaBexWebException(this Exception ex, string exceptionLogLabel)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            // An exception that is already converted goes straight back, so a second catch further
            // up does not add a second endpoint prefix to its message.
            var existing = ex as MelvaBexWebException;
            if (existing != null)
            {
                return existing;
            }

            // else create a new one
            var msg = "Error in Endpoint '" + exceptionLogLabel + "': " + ex.Message;
            var httpEx = ex as UsefulHttpRequestException;
            if (httpEx != null)
            {
                return httpEx.ToMelvaBexWebException(msg);
            }
            return new MelvaBexWebException(msg, ex);
        }

        private static MelvaBexWebException ToMelvaBexWebException(this UsefulHttpRequestException ex, string message)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }
            return new MelvaBexWebException(message, ex, ex.StatusCode);
        }
    }
}
