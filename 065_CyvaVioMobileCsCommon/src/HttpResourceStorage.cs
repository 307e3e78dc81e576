// Missing from the tree (the base of BufferedHttpResourceStorage, made by ResourceStorage.Create for
// http/https roots): written from this program's calls. Resources are read, written and deleted with
// HTTP GET, PUT and DELETE below the root URL.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Hosts dataset resources on a web server.
    /// </summary>
    public class HttpResourceStorage : ResourceStorage
    {
        private readonly ICredentials _credentials;
        private readonly int _putTimeoutSeconds;
        private readonly bool _compressEntityBodies;
        private readonly string _programName;

        /// <param name="putTimeoutSeconds">Time limit of a PUT in seconds; zero or less keeps the default.</param>
        /// <param name="compressEntityBodies">True sends written resources gzip-compressed.</param>
        public HttpResourceStorage(Uri absoluteRootUrl, ICredentials credentials, int putTimeoutSeconds, bool compressEntityBodies, string programName)
            : base(absoluteRootUrl)
        {
            _credentials = credentials;
            _putTimeoutSeconds = putTimeoutSeconds;
            _compressEntityBodies = compressEntityBodies;
            _programName = programName;
        }

        private HttpWebRequest CreateRequest(Uri relativeUrl, string method)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(AbsoluteRootUrl, relativeUrl));
            request.Method = method;
            request.Credentials = _credentials;
            request.PreAuthenticate = true;
            request.UserAgent = _programName;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return request;
        }

        private static bool IsNotFound(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;
            return ex.Status == WebExceptionStatus.ProtocolError && response != null && response.StatusCode == HttpStatusCode.NotFound;
        }

        public override bool ResourceExists(Uri relativeUrl)
        {
            try
            {
                using (CreateRequest(relativeUrl, "HEAD").GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex) when (IsNotFound(ex))
            {
                return false;
            }
        }

        /// <remarks>A missing resource (404) gives null. Callers close the stream.</remarks>
        public override Stream CreateResourceInputStream(Uri relativeUrl, string contentType)
        {
            HttpWebRequest request = CreateRequest(relativeUrl, "GET");
            request.Accept = contentType;
            try
            {
                return request.GetResponse().GetResponseStream();
            }
            catch (WebException ex) when (IsNotFound(ex))
            {
                return null;
            }
        }

        /// <remarks>The PUT completes when the returned stream is closed; a failure is thrown then.</remarks>
        public override Stream CreateResourceOutputStream(Uri relativeUrl, string contentType)
        {
            HttpWebRequest request = CreateRequest(relativeUrl, "PUT");
            request.ContentType = contentType;
            request.AllowWriteStreamBuffering = false;
            request.SendChunked = true;
            if (_putTimeoutSeconds > 0)
            {
                request.Timeout = _putTimeoutSeconds * 1000;
                request.ReadWriteTimeout = _putTimeoutSeconds * 1000;
            }
            if (_compressEntityBodies)
            {
                request.Headers.Add("Content-Encoding", "gzip");
            }
            Stream body = request.GetRequestStream();
            return new PutStream(request, _compressEntityBodies ? new GZipStream(body, CompressionMode.Compress) : body);
        }

        /// <remarks>A resource that is already gone is not an error.</remarks>
        public override void DeleteResource(Uri relativeUrl)
        {
            try
            {
                using (CreateRequest(relativeUrl, "DELETE").GetResponse())
                {
                }
            }
            catch (WebException ex) when (IsNotFound(ex))
            {
            }
        }

        private class PutStream : Stream
        {
            private readonly HttpWebRequest _request;
            private Stream _body;

            internal PutStream(HttpWebRequest request, Stream body)
            {
                _request = request;
                _body = body;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() => _body.Flush();
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => _body.Write(buffer, offset, count);

            protected override void Dispose(bool disposing)
            {
                // The body is finished before the response is read, as the server answers only then.
                if (disposing && _body != null)
                {
                    _body.Dispose();
                    _body = null;
                    using (_request.GetResponse())
                    {
                    }
                }
                base.Dispose(disposing);
            }
        }
    }
}
