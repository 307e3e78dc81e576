/*
 * Runs one import pass through an IntegrationService: ImportData streams DataSets once, the caller
 * records processed XML files with MarkAsComplete, and Close or Dispose deletes those files and
 * disposes the service. When a session is closed, IsClosed turns true and further imports throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using TelveTro.Practice.Integration;

namespace TelveTro.Practice.Billing.Integration
{
    public class ImportSession : Component
    {
        private readonly IntegrationService _integrationService;
        private readonly List<string> _completed = new List<string>();

        private bool _hasImportData;
        private bool _disposed;

        public ImportSession()
        {
            _integrationService = new IntegrationService("SimpleInvoice");
        }

        public bool HasImportData
        {
            get { return _hasImportData; }
        }

        public bool IsClosed
        {
            get { return _disposed; }
        }

        public IEnumerable<IntegrationDocument> Documents
        {
            get { return _integrationService.Documents; }
        }

        /// <summary>
        /// An iterator, so both checks run only when enumeration starts, not at the call. The flag
        /// is set only once a DataSet is yielded, so an import that yields nothing leaves the
        /// session free to import again.
        /// </summary>
        public IEnumerable<DataSet> ImportData()
        {
            if (IsClosed)
                throw new InvalidOperationException("Cannot import data with a closed session.");

            if (_hasImportData)
                throw new InvalidOperationException("Cannot reload an import session once data has been imported.");

            foreach (DataSet ds in _integrationService.ImportToDataSets())
            {
                _hasImportData = true;

                yield return ds;
            }
        }

        public void MarkAsComplete(string clientInvoiceXmlFileName)
        {
            // Paths are not checked, and duplicates are kept; files are only deleted when the
            // session closes.
            _completed.Add(clientInvoiceXmlFileName);
        }

        public void Close()
        {
            if (IsClosed)
                return;

            // If deletion throws, Dispose is not reached and the session stays open; on success
            // the list is already cleared, so Dispose deletes nothing more.
            DeleteCompletedItems();

            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                try
                {
                    DeleteCompletedItems();
                }
                catch (IntegrationImportException)
                {
                    // Suppressed while disposing
                }

                _integrationService.Dispose();

                _disposed = true;
            }

            base.Dispose(disposing);
        }

        private void DeleteCompletedItems()
        {
            try
            {
                // Nothing is deleted unless data was imported, but the finally block still clears
                // the list.
                if (_hasImportData && _completed.Count > 0)
                {
                    foreach (string xmlFile in _completed)
                    {
                        try
                        {
                            File.Delete(xmlFile);
                        }
                        catch (IOException)
                        {
                            // Suppressed, too
                        }
                    }
                }
            }
            finally
            {
                // Runs even after an exception, so a later close does not retry the same files.
                _completed.Clear();
            }
        }
    }
}
