/*
 * Stores resources addressed by URLs relative to a root, with a factory that picks an HTTP or
 * file-system implementation from the root URL's scheme. Subclasses supply existence checks, input
 * and output streams and deletion, and the base adds XML object reading and writing on top of
 * those streams.
 */
namespace CyvaVio.MobileCs.Common {
    using System;
    using System.IO;
    using System.Net;
    using System.Xml;
    using CyvaVio.MobileCs.Common.Serialization;

    public abstract class ResourceStorage {
        protected ResourceStorage(Uri absoluteRootUrl) {
            if (! absoluteRootUrl.IsAbsoluteUri) {
                throw new ArgumentOutOfRangeException("absoluteRootUrl", "Root URL must be absolute.");
            }
            AbsoluteRootUrl = absoluteRootUrl;
        }

        /// <summary>
        /// Leaves AbsoluteRootUrl null, for subclasses that work without a root URL.
        /// </summary>
        protected ResourceStorage() {
        }

        public Uri AbsoluteRootUrl { get; private set; }

        public abstract bool ResourceExists(Uri relativeUrl);
        public abstract Stream CreateResourceInputStream(Uri relativeUrl, string contentType);
        public abstract Stream CreateResourceOutputStream(Uri relativeUrl, string contentType);

        /// <summary>
        /// The default ignores the hash and falls back to the two-argument overload.
        /// </summary>
        public virtual Stream CreateResourceOutputStream(Uri relativeUrl, string contentType, byte[] hash) {
            return CreateResourceOutputStream(relativeUrl, contentType);
        }
        
        public abstract void DeleteResource(Uri relativeUrl);

        public static ResourceStorage Create(Uri absoluteRootUrl, ICredentials credentials, string programName) {
            if (absoluteRootUrl == null) {
                throw new ArgumentNullException("absoluteRootUrl");
            }
            // Uri.Scheme is lowercase, so these literal matches also cover URLs written with
            // capital letters.
            switch (absoluteRootUrl.Scheme) {
                case "http":
                case "https":
                        return new HttpResourceStorage(absoluteRootUrl, credentials, -1, true, programName);
                case "file":
                    // LocalPath turns the file URL into a local path for the file-system storage.
                    return new FileSystemResourceStorage(absoluteRootUrl.LocalPath);
                default:
                    throw new ArgumentOutOfRangeException("absoluteRootUrl",
                                                          "Unsupported URL scheme: " + absoluteRootUrl.Scheme);
            }
        }

        public T ReadSerializedResource<T>(Uri relativeUrl) where T : class {
            using (Stream input = CreateResourceInputStream(relativeUrl, "application/xml")) {
                // A null stream from the subclass is taken as a missing resource and read as null;
                // the using statement accepts a null stream.
                if (input == null) {
                    return null;
                }
                return SerializationTools.Deserialize<T>(input);
            }
        }

        public void WriteSerializedResource<T>(T obj, Uri relativeUrl) where T : class {
            using (Stream output = CreateResourceOutputStream(relativeUrl, "application/xml")) {
                // The output stream is disposed when the using block ends, after serialization has
                // finished writing.
                SerializationTools.Serialize(obj, output, new XmlWriterSettings { Indent = true });
            }
        }

        public virtual void Flush() {
        }
    }
}
