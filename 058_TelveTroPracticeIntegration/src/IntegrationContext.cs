using System;
using System.Collections.Generic;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration {
    /// <summary>
    /// Provides information about the environment for the current <em>add to</em> operation.
    /// </summary>
    internal class IntegrationContext : System.ComponentModel.Component {
        /// <summary>
        /// Both adapters live as long as the context; only the external adapter is disposed here.
        /// </summary>
        private readonly IntegrationInternalAdapter _internalAdapter = new IntegrationInternalAdapter();
        private readonly IntegrationExternalAdapter _externalAdapter = new IntegrationExternalAdapter();
        private readonly IntegrationTransform _transform;

        private readonly string _type;

        private readonly Dictionary<string, IntegrationDocument> _documents = new Dictionary<string, IntegrationDocument>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationContext"/> class.
        /// </summary>
        /// <param name="type">The type of content that's may be returned in each document.</param>
        public IntegrationContext(string type) {
            _type = type;
            _transform = new IntegrationTransform(type);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the client and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><strong>true</strong> to release both managed and unmanaged resources; 
        /// <strong>false</strong> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (_externalAdapter != null) {
                    _externalAdapter.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the type of content that's may be returned in each document of the collection.
        /// </summary>
        public string Type {
            get {
                return _type;
            }
        }

        /// <summary>
        /// Gets the <see cref="IntegrationInternalAdapter"/> that's used to read (internal) data from the Practice database.
        /// </summary>
        public IntegrationInternalAdapter InternalAdapter {
            get {
                return _internalAdapter;
            }
        }

        /// <summary>
        /// Gets the <see cref="IntegrationExternalAdapter"/> that's used to read and write (external) files for the <em>add to</em>
        /// operation.
        /// </summary>
        public IntegrationExternalAdapter ExternalAdapter {
            get {
                return _externalAdapter;
            }
        }

        /// <summary>
        /// Gets the <see cref="IntegrationTransform"/> that's used to transform XML into the data structure
        /// that's required to merge the changes.
        /// </summary>
        public IntegrationTransform Transform {
            get {
                return _transform;
            }
        }

        /// <summary>
        /// Gets the collection of contained documents.
        /// </summary>
        public IEnumerable<IntegrationDocument> Documents {
            get {
                return this._documents.Values;
            }
        }

        /// <summary>
        /// Appends the specified document to the collection.
        /// </summary>
        /// <param name="file">The name of the file.</param>
        /// <param name="document">The <see cref="IntegrationDocument"/> to process into Practice.</param>
        /// <exception cref="InvalidOperationException">The document content type is not of the correct type.</exception>
        public void AddDocument(string file, IntegrationDocument document) {
            if (string.IsNullOrEmpty(file)) {
                throw new ArgumentException("The file cannot be null or empty.", nameof(file));
            }

            if (document == null) {
                throw new System.ArgumentNullException(nameof(document));
            }

            // Every document must match the context's type, ignoring case, so one operation never
            // mixes content types.
            if (!document.ContentType.Equals(this._type, StringComparison.OrdinalIgnoreCase)) {
                throw new InvalidOperationException("The document content type is not of the correct type.");
            }

            // Adding the same file name again replaces its earlier document instead of throwing.
            this._documents[file] = document;
        }

        /// <summary>
        /// Clears the collection of documents.
        /// </summary>
        public void ClearDocuments() {
            _documents.Clear();
        }
        /// <summary>
        /// Deletes each file in the collection by using the <see cref="IntegrationContext.ExternalAdapter"/> object.
        /// </summary>
        public void DeleteDocuments() {
            // With no documents there is nothing to delete, so the adapter is not called.
            if (this._documents.Count == 0) {
                return;
            }

            try {
                // A false result from the adapter means at least one file remains; this is
                // reported as an import exception.
                if (!this._externalAdapter.DeleteFiles(this._documents.Keys)) {
                    throw new IntegrationImportException("One or more of the import files could not be deleted.");
                }
            } finally {
                // The collection is cleared even when deletion fails or throws, so a retry never
                // sees documents from the earlier attempt.
                this.ClearDocuments();
            }
        }
    }
}
