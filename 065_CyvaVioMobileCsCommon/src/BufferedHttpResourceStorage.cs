/*
 * Collects resource writes and deletions in memory and sends them to the server as one serialized
 * package in a single POST. The constructor first probes the INCREMENTAL URL under the root with
 * HEAD, then prepares the chunked POST request that Flush later sends. Each output stream handed
 * out is tied to a ResourceItem already listed in the shared container, and disposing the stream
 * copies its bytes into that item. Callers must dispose every output stream and make all deletions
 * before calling Flush, which serializes the container, optionally gzipped, into the request body.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using CyvaVio.MobileCs.Common.Serialization;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Provides HTTP-based resource storage; resources are buffered in memory and only 
    /// flushed to the remote endpoint at the end.
    /// </summary>
    public class BufferedHttpResourceStorage : HttpResourceStorage
    {
        private readonly HttpWebRequest _request;
        private readonly PackagedResourceContainer _container = new PackagedResourceContainer();

        public BufferedHttpResourceStorage(Uri absoluteRootUrl, ICredentials credentials, int putTimeoutSeconds, bool compressEntityBodies, string programName)
            : base(absoluteRootUrl, credentials, putTimeoutSeconds, compressEntityBodies, programName)
        {
            // Issue HEAD request to test MCS installation.
            Uri incrementalRootUrl = new Uri(AbsoluteRootUrl, "INCREMENTAL");
            _request = (HttpWebRequest)WebRequest.Create(incrementalRootUrl);
            _request.Method = "HEAD";
            _request.Credentials = credentials;
            _request.PreAuthenticate = true;
            _request.UserAgent = programName;
            try
            {
                // Any successful response, or the 404 handled below, counts as a passing probe;
                // the response is disposed at once because only the status matters.
                using (_request.GetResponse())
                {
                }
            }
            catch (WebException ex)
            {
                // Only a protocol error with status 404 is swallowed; a timeout, a name lookup
                // failure or any other HTTP status is rethrown and construction fails.
                if (ex.Status != WebExceptionStatus.ProtocolError || ((HttpWebResponse)ex.Response).StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }

            // Open the main request here to keep the connection alive for the duration of transfer
            _request = (HttpWebRequest)WebRequest.Create(incrementalRootUrl);
            _request.Method = "POST";
            _request.Credentials = credentials;
            _request.PreAuthenticate = true;
            _request.UserAgent = programName;
            _request.ContentType = "application/xml";
            // Both timeouts are in milliseconds, so 900000 allows 15 minutes each for the upload
            // and the response.
            _request.Timeout = 900000;
            _request.ReadWriteTimeout = 900000;
            // With write buffering off and no length known until serialization ends, the body is
            // sent in chunks instead of being held in memory.
            _request.AllowWriteStreamBuffering = false;
            _request.SendChunked = true;
            _request.AllowAutoRedirect = false;
            if (compressEntityBodies)
            {
                // Flush reads this header back to decide whether to wrap the body in a GZipStream.
                _request.Headers.Add("Content-Encoding", "gzip");
            }
        }

        public override Stream CreateResourceOutputStream(Uri relativeUrl, string contentType, byte[] hash)
        {
            var item = new ResourceItem { ContentType = contentType, RelativeUrl = relativeUrl.ToString(), ComputedHash = hash};
            var buffer = new BufferedMemoryStream(item);
            // The item is listed now, but its ResourceBytes stays null until the returned stream
            // is disposed.
            _container.Items.Add(item);
            return buffer;
        }

        public override void DeleteResource(Uri relativeUrl)
        {
            // Nothing is sent here; the URL only travels to the server inside the package written
            // by Flush.
            _container.ObsoleteResources.Add(relativeUrl.ToString());
        }

        public override void Flush()
        {
            // For a root whose path is /a/b/, Segments is {"/", "a/", "b/"}, so index 1 gives "a/"
            // and the trimmed name is "a".
            string datasetName = AbsoluteRootUrl.Segments[AbsoluteRootUrl.Segments.Length - 2].TrimEnd('/');
            Log.Debug(MethodBase.GetCurrentMethod(), string.Format("Beginning packaged incremental update of dataset : {0}.", datasetName));

            try
            {
                // The body stream is disposed before GetResponse so the (possibly compressed) body is
                // completed and the request stream closed first.
                Stream requestStream = _request.GetRequestStream();
                using (var mainStream = _request.Headers["Content-Encoding"] == "gzip" ? new GZipStream(requestStream, CompressionMode.Compress) : requestStream)
                {
                    SerializationTools.Serialize(_container, mainStream);
                }
                // Disposing the response completes the exchange; an error status surfaces as a
                // WebException, which is logged and rethrown below.
                using (_request.GetResponse()) { }
            }
            catch (Exception ex)
            {
                Log.Fatal(MethodBase.GetCurrentMethod(), string.Format("Incremental update failed for dataset : {0} : {1}", datasetName, ex.Message));
                throw;
            }
            Log.Info(MethodBase.GetCurrentMethod(), string.Format("Completed packaged incremental update of dataset : {0}.", datasetName));
        }

        private class BufferedMemoryStream : MemoryStream
        {
            private readonly ResourceItem _item;

            internal BufferedMemoryStream(ResourceItem item)
            {
                _item = item;
            }

            protected override void Dispose(bool disposing)
            {
                // The bytes are copied before base.Dispose because a disposed MemoryStream can no
                // longer be read.
                _item.SetBytes(this);
                base.Dispose(disposing);
            }
        }
    }
}
