using System;
using System.IO;
using System.Net;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Hosts dataset resources in the local file system.
    /// </summary>
    public class FileSystemResourceStorage : ResourceStorage
    {
        public FileSystemResourceStorage(string rootPath)
            : base(new Uri(new Uri("file://localhost/"), rootPath))
        {
            // Without the trailing separator, resolving relative URLs against the root would
            // replace its last segment instead of going under it.
            if (!rootPath.EndsWith("" + Path.DirectorySeparatorChar))
            {
                throw new ArgumentOutOfRangeException("rootPath", "Root path must end with a directory separator character.");
            }
        }

        private Uri GetLocalUri(Uri relativeUrl)
        {
            Uri localUri = new Uri(AbsoluteRootUrl, relativeUrl);

            string rootPath = Path.GetFullPath(AbsoluteRootUrl.LocalPath);
            string localPath = Path.GetFullPath(localUri.LocalPath);

            // Full paths are compared, so "..", segments that climb out of the root are rejected
            // before any file access.
            if (!localPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentOutOfRangeException("relativeUrl", "Resource URL must resolve to a location under the root path.");
            }

            return localUri;
        }

        public override bool ResourceExists(Uri relativeUrl)
        {
            Uri localUri = GetLocalUri(relativeUrl);

            string localPath = localUri.LocalPath;

            return File.Exists(localPath);
        }

        /// <summary>
        /// Gets a resource input stream.
        /// </summary>
        /// <param name="relativeUrl">The relative URL.</param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        /// <remarks>Callers are responsible for closing the stream when finished with it.</remarks>
        public override Stream CreateResourceInputStream(Uri relativeUrl, string contentType)
        {
            try
            {
                Uri localUri = GetLocalUri(relativeUrl);

                string localPath = localUri.LocalPath;

                return File.OpenRead(localPath);
            }
            catch (DirectoryNotFoundException)
            {
                // A missing directory or file is reported as null rather than as an exception;
                // other IO errors still propagate.
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a resource output stream.
        /// </summary>
        /// <param name="relativeUrl">The relative URL.</param>
        /// <param name="contentType"></param>
        /// <remarks>Callers are responsible for closing the stream when finished with it.</remarks>
        public override Stream CreateResourceOutputStream(Uri relativeUrl, string contentType)
        {
            Uri localUri = GetLocalUri(relativeUrl);

            // Writing goes through the file: web request, so the bytes reach disk through the
            // request stream this method returns.
            WebRequest requestObject = WebRequest.Create(localUri);
            requestObject.Method = "PUT";
            
            try
            {
                // Parent directories must exist before the file: request stream opens the target
                // file.
                Directory.CreateDirectory(Path.GetDirectoryName(localUri.LocalPath));
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to create containing directories.", ex);
            }

            return requestObject.GetRequestStream();
        }
        
        /// <summary>
        /// Deletes the resource.
        /// </summary>
        /// <param name="relativeUrl">The resource URL to be deleted.</param>
        public override void DeleteResource(Uri relativeUrl)
        {
            Uri localUri = GetLocalUri(relativeUrl);

            string localPath = localUri.LocalPath;
        
            File.Delete(localPath);
        }
    }
}
