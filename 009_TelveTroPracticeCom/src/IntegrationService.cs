/*
 * Implements the COM import interface by forwarding each request as a FileImportRequest over a
 * named copy-data channel instead of importing in-process. The constructor registers that channel
 * on a CopyDataObject owned by the instance. ImportFromFile may attach the caller's window handle
 * and then sends. Close and the finalizer both go through Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TelveTro.Common.Windows.CopyData;

namespace TelveTro.Practice.Com
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None),
     Guid("3926956A-F5A1-4b45-BDBE-978FCABFA850")]
    public sealed class IntegrationService : IIntegrationService, IDisposable
    {
        /// <summary>
        /// Registered in InitializeCopyDataObject and looked up by this exact string in
        /// ImportFromFile.
        /// </summary>
        public const string ImportCopyDataChannelName = "{3c8231e1-b6f5-41a3-bfa1-45b19924b524}";

        private bool _disposed;

        private readonly CopyDataObject _copyDataObject = new CopyDataObject();

        public IntegrationService()
        {
            InitializeCopyDataObject();
        }

        ~IntegrationService()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The flag makes a second call, such as Dispose after Close, do nothing.
            if (!_disposed)
            {
                if (_copyDataObject != null)
                {
                    _copyDataObject.Dispose();
                }

                _disposed = true;

                GC.SuppressFinalize(this);
            }
        }

        public bool ImportFromFile(string importMethod, string xmlFileName, IntPtr ownerWindowHandle)
        {
            // A zero handle keeps whatever handle the CopyDataObject already holds.
            if (ownerWindowHandle != IntPtr.Zero)
            {
                _copyDataObject.AssignHandle(ownerWindowHandle);
            }

            // Note the argument order: the file name goes first, and the import method becomes
            // IntegrationDataType.
            var fileImportRequest = new FileImportRequest(xmlFileName, importMethod);

            _copyDataObject.Channels[ImportCopyDataChannelName].Send(fileImportRequest);
            return true;
        }

        public string ListImportMethods()
        {
            return "NOT IMPLEMENTED";
        }

        public bool Open()
        {
            return true;
        }

        public bool Close()
        {
            Dispose();
            return true;
        }

        public string GetResults()
        {
            return null;
        }

        private void InitializeCopyDataObject()
        {
            _copyDataObject.Channels.Add(ImportCopyDataChannelName);
        }
    }
}
