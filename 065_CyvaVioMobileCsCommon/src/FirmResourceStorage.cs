/*
 * Gives access to one firm's resources under a gateway, rooted at firms/{firmId}/. Generic checks,
 * reads, writes and deletes of resources are passed to an inner storage, built by the base's
 * Create over that same root. Dataset storages are built for datasets/{name}/{schema}/ beneath the
 * firm root. Two methods send XML bodies directly with HttpWebRequest: one changes the firm's
 * service password using the stored credentials, and the other creates the firm using staff
 * credentials supplied by the caller. The dataset list is kept as a serialized index at
 * configuration/datasets/index.xml.
 */
using System.Net;
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml;


namespace CyvaVio.MobileCs.Common
{
    public class FirmResourceStorage : ResourceStorage
    {
        private readonly ResourceStorage _storage;

        public int FirmId { get; private set; }

        public ICredentials Credentials { get; private set; }

        public string ProgramName { get; private set; }

        /// <summary>
        /// The trailing slash in "firms/{id}/" makes later relative URIs resolve beneath the firm.
        /// For example, a root ending in gw/ with firm 7 gives gw/firms/7/, and "passwordupdate"
        /// then resolves to gw/firms/7/passwordupdate. gatewayRootUrl itself needs a trailing
        /// slash, or its last segment is replaced.
        /// </summary>
        public FirmResourceStorage(Uri gatewayRootUrl, int firmId, ICredentials credentials, string programName)
            :
                base(new Uri(gatewayRootUrl, "firms/" + firmId + "/"))
        {
            FirmId = firmId;
            Credentials = credentials;
            ProgramName = programName;
            _storage = Create(AbsoluteRootUrl, credentials, programName);
        }

        public DatasetConfigurations GetDatasetConfigurations()
        {
            var uri = new Uri("configuration/datasets/index.xml", UriKind.Relative);
            // A null result from the read is replaced by an empty list, so this method never
            // returns null.
            return ReadSerializedResource<DatasetConfigurations>(uri) ?? new DatasetConfigurations();
        }

        public void SetDatasetConfigurations(DatasetConfigurations list)
        {
            var uri = new Uri("configuration/datasets/index.xml", UriKind.Relative);
            WriteSerializedResource(list, uri);
        }

        public void UpdateFirmServicePassword(string newFirmServicePassword)
        {
            Uri requestUri = new Uri(AbsoluteRootUrl, new Uri("passwordupdate", UriKind.Relative));
            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            request.Method = "POST";
            request.ContentType = "application/xml";
            request.Credentials = Credentials;
            request.PreAuthenticate = true;
            request.UserAgent = ProgramName;

            var xDoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("password", newFirmServicePassword)
                );

            // The body is built in memory first so that its byte length is known, because
            // HttpWebRequest needs ContentLength set before the request stream is opened.
            using (var buffer = new MemoryStream())
            {
                // Disposing the XmlWriter flushes it, and by default it leaves the buffer open so
                // its length can be read below.
                using (var xmlWriter = XmlWriter.Create(buffer))
                {
                    xDoc.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                }

                request.ContentLength = buffer.Length;
                using (var stream = request.GetRequestStream())
                {
                    buffer.Position = 0;
                    // GetBuffer can be longer than the data written, so only Length bytes are
                    // sent.
                    stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                    stream.Flush();

                    // GetResponse sends the request and throws a WebException on an error status;
                    // the response body is not read and is disposed at once.
                    using (request.GetResponse())
                    {
                    }
                }
            }
        }

        public void CreateFirm(string netStaffUser, string netStaffPassword, string password)
        {
            Uri requestUri = new Uri(AbsoluteRootUrl, new Uri("CREATE_FIRM", UriKind.Relative));
            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            request.Method = "PUT";
            request.ContentType = "application/xml";
            // Firm creation authenticates with the staff credentials passed in here, not with the
            // Credentials given to the constructor.
            request.Credentials = new NetworkCredential(netStaffUser, netStaffPassword);
            request.PreAuthenticate = true;
            request.UserAgent = ProgramName;

            var xDoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("password", password)
                );

            using (var buffer = new MemoryStream())
            {
                using (var xmlWriter = XmlWriter.Create(buffer))
                {
                    xDoc.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                }

                request.ContentLength = buffer.Length;
                using (var stream = request.GetRequestStream())
                {
                    buffer.Position = 0;
                    stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                    stream.Flush();

                    using (request.GetResponse())
                    {
                    }
                }
            }
        }

        public ResourceStorage GetDatasetStorage(DatasetConfiguration configuration)
        {
            var datasetName = configuration.DatasetName;
            // The schema id is the file name of the URN's local path without its extension; for
            // example, dataset Sales with local path /schemas/orders.xsd maps to
            // datasets/Sales/orders/ under the firm root.
            var schemaId = Path.GetFileNameWithoutExtension(configuration.MobileSchemaUrn.LocalPath);
            var resourceUri =
                new Uri(AbsoluteRootUrl, String.Format("datasets/{0}/{1}/", datasetName, schemaId));
            return Create(resourceUri, Credentials, ProgramName);
        }

        public ResourceStorage GetBufferedHttpDatasetStorage(DatasetConfiguration configuration)
        {
            var datasetName = configuration.DatasetName;
            var schemaId = Path.GetFileNameWithoutExtension(configuration.MobileSchemaUrn.LocalPath);
            var resourceUri =
                new Uri(AbsoluteRootUrl, String.Format("datasets/{0}/{1}/", datasetName, schemaId));
            // Uses the same path as GetDatasetStorage, but always returns a
            // BufferedHttpResourceStorage rather than whatever Create returns.
            return new BufferedHttpResourceStorage(resourceUri, Credentials, -1, true, ProgramName);
        }

        public override bool ResourceExists(Uri relativeUrl)
        {
            // Each override forwards to the inner storage, so relative URLs resolve against the
            // firm root.
            return _storage.ResourceExists(relativeUrl);
        }

        public override Stream CreateResourceInputStream(Uri relativeUrl, string contentType)
        {
            return _storage.CreateResourceInputStream(relativeUrl, contentType);
        }

        public override Stream CreateResourceOutputStream(Uri relativeUrl, string contentType)
        {
            return _storage.CreateResourceOutputStream(relativeUrl, contentType);
        }

        public override void DeleteResource(Uri relativeUrl)
        {
            _storage.DeleteResource(relativeUrl);
        }
    }
}
