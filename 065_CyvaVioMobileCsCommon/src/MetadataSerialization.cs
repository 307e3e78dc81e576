using System;
using System.Xml;
using System.Data;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using CyvaVio.MobileCs.Common.Serialization;

namespace CyvaVio.MobileCs.Common
{
    // properties and surface needed to return a generated DataSet
    [DataContract(Namespace = "")]
    public class BulkDataTransfer
    {
        [DataMember]
        public string SchemaUri { get; set; }

        [DataMember]
        public DataSet Data { get; set; }
    }

    /// <summary>
    /// Caches fetched schema documents and parsed grammars by physical URL for the life of the
    /// instance. The dictionaries are unsynchronized.
    /// </summary>
    public class MetadataCache
    {
        public Uri AbsoluteRootUrl { get; private set; }

        private readonly IDictionary<Uri, XmlDocument> _schemaDocuments = new Dictionary<Uri, XmlDocument>();
        private readonly IDictionary<Uri, ExtendedRngGrammar> _extendedGrammars = new Dictionary<Uri, ExtendedRngGrammar>();

        /// <summary>
        /// Relative roots are rejected, so the root URL can always resolve document paths. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public MetadataCache(Uri metadataRootUrl)
        {
            if (!metadataRootUrl.IsAbsoluteUri)
                throw new ArgumentOutOfRangeException("metadataRootUrl", "Must be an absolute URL.");
            this.AbsoluteRootUrl = metadataRootUrl;
        }

        /// <summary>
        /// Grammars are cached separately from their documents, so a cached document is parsed at
        /// most once per URL.
        /// </summary>
        private ExtendedRngGrammar GetExtendedRngGrammar(Uri schemaUrn, Uri metadataRootUrl)
        {
            Uri physicalDocumentUri = MetadataUrnToUrl(schemaUrn, metadataRootUrl, RelaxNgFileExtension);
            ExtendedRngGrammar grammarInst;
            
            if (_extendedGrammars.TryGetValue(physicalDocumentUri, out grammarInst))
                return grammarInst;

            var grammarDoc = this.GetSchemaDefinition(physicalDocumentUri);
            grammarInst = new ExtendedRngGrammar(grammarDoc);
            _extendedGrammars.Add(physicalDocumentUri, grammarInst);
            return grammarInst;
        }

        /// <summary>
        ///     Attempts to retrieve an <see cref="ExtendedRngGrammar" /> representation of the specified 
        ///     URN from the schema cache.
        /// </summary>
        /// <param name="schemaUrn">
        ///     Webhost-relative path representation of canonical schema document, without its .rng file extension.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     The provided <paramref name="schemaUrn"/> refers to the generator's own schema document.
        /// </exception>
        public ExtendedRngGrammar GetExtendedRngGrammar(Uri schemaUrn)
        {
            return this.GetExtendedRngGrammar(schemaUrn, this.AbsoluteRootUrl);
        }

        /// <summary>
        ///     Attempts to retrieve an equivalent <see cref="XmlDocument" /> representation of the specified 
        ///     URN from the schema cache.
        /// </summary>
        /// <param name="schemaUrn">
        ///     Webhost-relative path representation of canonical schema document, without its .xsd file extension.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     The provided <paramref name="schemaUrn"/> refers to the generator's own schema document.
        /// </exception>
        public XmlDocument GetXmlSchemaDefinitionDocument(Uri schemaUrn)
        {
            Uri physicalDocumentUri = MetadataUrnToUrl(schemaUrn, this.AbsoluteRootUrl, WXSFileExtension);
            return this.GetSchemaDefinition(physicalDocumentUri);
        }

        /// <summary>
        /// Not cached; every call issues a new web request.
        /// </summary>
        public AddInProductCodes GetAddInProductCodes()
        {
            Uri physicalDocumentUri = new Uri(this.AbsoluteRootUrl, AddInCodesRelativeUrl);
            using (WebResponse response = WebRequest.Create(physicalDocumentUri).GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    return SerializationTools.Deserialize<AddInProductCodes>(stream, null);
                }
            }
        }

        #region helpers

        private static Uri MetadataUrnToUrl(Uri canonicalDocumentUri, Uri metadataRootUrl, string extension)
        {
            // dummy document uri to determine relative path from root of metadata namespace
            Uri dummyDocumentUri = MetadataRootUrn.MakeRelativeUri(new Uri(MetadataRootUrn, RncUri));

            // determines whether the provided canonical document is for the generator's own schema documents.
            if (dummyDocumentUri == canonicalDocumentUri)
                throw new ArgumentOutOfRangeException("canonicalDocumentUri");

            // compute physical document URI
            Uri physicalDocumentUri = new Uri(metadataRootUrl, canonicalDocumentUri + extension);
            // The extension is appended to the string form, so the URN must not already end with
            // it.
            return physicalDocumentUri;
        }

        #region UriType enumerators

        public readonly static Uri MetadataRootUrn = new Uri("http://mobilecs.cyvavio.com/GatewayService/metadata/");
        const string RncUri = "mobilecs-1.1";
        const string RelaxNgFileExtension = ".rng";
        const string WXSFileExtension = ".xsd";
        const string AddInCodesRelativeUrl = "add-ins.xml";

        /// <summary>
        ///     Retrieves a loaded <see cref="XmlDocument"/> schema specified by the canonical document <see cref="Uri"/> reference <paramref name="physicalDocumentUri"/>.
        /// </summary>
        /// <remarks>
        ///     Physical documents are loaded whenever this method is called if they don't exist yet in the cache.
        /// </remarks> 
        private XmlDocument GetSchemaDefinition(Uri physicalDocumentUri)
        {
            // Network or XML errors propagate, and the failed document is not cached, so the next
            // call retries.
            XmlDocument schemaDoc;
            if (_schemaDocuments.TryGetValue(physicalDocumentUri, out schemaDoc))
                return schemaDoc;

            using (var response = WebRequest.Create(physicalDocumentUri).GetResponse())
            {
                using (var textReader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    schemaDoc = new XmlDocument();
                    // Clearing the resolver stops the document from fetching external DTDs or
                    // entities while it loads.
                    schemaDoc.XmlResolver = null;
                    schemaDoc.Load(textReader);

                    _schemaDocuments.Add(physicalDocumentUri, schemaDoc);
                }
            }

            return schemaDoc;
        }

        #endregion

        #endregion
    }
}
