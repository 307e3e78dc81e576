/*
 * Sends one HTTP POST with an XML content type and passes the whole response body, decoded as
 * UTF-8, to a caller-supplied parser whose result it returns. The caller fills the body through a
 * stream callback and may supply one extra header. The body is buffered in memory first, then
 * written in 64 KB chunks, with a percent-complete callback after each chunk. A cancel callback is
 * polled before anything is sent, before every chunk and after the response is read; a true answer
 * at any of these points returns null. WebException and IOException are logged as warnings and
 * turn into null, while exceptions of any other type, including those thrown by the callbacks,
 * reach the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using TelveTro.Common.Log;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// Posts one request to the filing service: the caller writes the body (and may add one header), the
    /// response text goes to the caller's parser, whose result is returned. A cancelled, timed-out or failed
    /// request returns null.
    /// </summary>
    public static class AsyncWebRequest
    {
        /// <summary>
        /// Polled at three points: before the request is built, before each chunk is written and
        /// after the response text is read.
        /// </summary>
        public delegate bool CancelDelegate();

        public delegate void GetPercentCompleteDelegate(int percentComplete);

        public delegate void WriteRequestDelegate(Stream requestStream);

        /// <summary>
        /// Both refs start as null; leaving the name null or empty adds no header, and a null value
        /// is sent as an empty string.
        /// </summary>
        public delegate void AddHeaderDelegate(ref string headerName, ref string headerValue);

        /// <summary>
        /// Receives the complete response text and its return value becomes the result of
        /// SendRequest; exceptions it throws are not caught here unless they are IOException.
        /// </summary>
        public delegate object ReadResponseDelegate(string response);

        /// <summary>
        /// 65,536 bytes per write, so progress is reported once per 64 KB of body.
        /// </summary>
        private const int ChunkSize = 64 * 1024;

        public static object SendRequest(string url, WriteRequestDelegate writeRequest, ReadResponseDelegate readResponse,
            int timeoutMilliseconds, GetPercentCompleteDelegate getPercentComplete, CancelDelegate cancel)
        {
            return SendRequest(url, null, writeRequest, readResponse, timeoutMilliseconds, getPercentComplete, cancel);
        }

        public static object SendRequest(string url, AddHeaderDelegate addHeader, WriteRequestDelegate writeRequest, ReadResponseDelegate readResponse,
            int timeoutMilliseconds, GetPercentCompleteDelegate getPercentComplete, CancelDelegate cancel)
        {
            // An empty url is rejected with the same exception as a null one.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(nameof(url));
            }

            if (readResponse == null)
            {
                throw new ArgumentNullException(nameof(readResponse));
            }

            // Cancelling up front returns null before any connection is opened.
            if (cancel != null && cancel())
            {
                return null;
            }

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "text/xml; charset=utf-8";
                // Zero or a negative value leaves the framework's default timeouts in place.
                if (timeoutMilliseconds > 0)
                {
                    request.Timeout = timeoutMilliseconds;
                    request.ReadWriteTimeout = timeoutMilliseconds;
                }

                if (addHeader != null)
                {
                    string name = null, value = null;
                    addHeader(ref name, ref value);
                    if (!string.IsNullOrEmpty(name))
                    {
                        request.Headers[name] = value ?? string.Empty;
                    }
                }

                // The whole body is built in memory first so ContentLength can be set before the
                // request stream is opened; a null writeRequest gives an empty body and the chunk
                // loop then never runs.
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    writeRequest?.Invoke(buffer);
                    body = buffer.ToArray();
                }

                request.ContentLength = body.Length;
                using (var requestStream = request.GetRequestStream())
                {
                    for (int offset = 0; offset < body.Length; offset += ChunkSize)
                    {
                        if (cancel != null && cancel())
                        {
                            // Aborting drops the half-sent request so the server does not wait for
                            // the remaining bytes.
                            request.Abort();
                            return null;
                        }

                        requestStream.Write(body, offset, Math.Min(ChunkSize, body.Length - offset));
                        // Percent is taken from bytes sent so far. Example with a 150,000-byte
                        // body: 65,536 gives 43, 131,072 gives 87, and the last chunk gives 100.
                        // The 100L keeps the product in 64 bits for large bodies, and an empty
                        // body never reaches this division.
                        getPercentComplete?.Invoke((int)(100L * Math.Min(body.Length, offset + ChunkSize) / body.Length));
                    }
                }

                string text;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream() ?? Stream.Null, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }

                // A cancel that arrives while waiting for the response discards the text without
                // calling the parser.
                if (cancel != null && cancel())
                {
                    return null;
                }

                // Reported again so a caller whose body was empty still sees 100.
                getPercentComplete?.Invoke(100);
                return readResponse(text);
            }
            catch (WebException e)
            {
                // A timeout or an HTTP error status surfaces as a WebException and ends here, so
                // the caller gets null instead of an exception.
                Logger.Warning(e);
            }
            catch (IOException e)
            {
                Logger.Warning(e);
            }

            return null;
        }
    }
}
