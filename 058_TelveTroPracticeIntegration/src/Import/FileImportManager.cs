using System;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Com;

namespace TelveTro.Practice.Integration.Import
{
    /// <summary>
    /// Process-wide singleton with two lanes. ClientStatusEvent requests have their own operation
    /// and queue, so they never wait behind other types. Each lane runs one file at a time, and
    /// extra requests wait first in, first out.
    /// </summary>
    public sealed class FileImportManager : IDisposable
    {
        #region Declarations

        /// <summary>
        /// The form handle belongs to the thread that causes this type to initialise, so Instance
        /// should first be touched from the thread that is to receive the events.
        /// </summary>
        public static readonly FileImportManager Instance = new FileImportManager();

        private bool _disposed;
        private readonly FileImportAsyncOperation _highPriorityOperation;
        private readonly FileImportAsyncOperation _normalPriorityOperation;
        /// <summary>
        /// Plain Queue is not synchronised, so requests and completions must all be handled on one
        /// thread.
        /// </summary>
        private readonly Queue _highPriorityQueue = new Queue();
        private readonly Queue _normalPriorityQueue = new Queue();
        private Form _target = new Form();
        #endregion
        #region Constructors and Destructor

        private FileImportManager()
        {
            // This is done to ensure the handle has been created for the main thread of execution.
            // FileImportAsyncOperation is our __worker thread__.
            var handle = _target.Handle;

            _highPriorityOperation = new FileImportAsyncOperation(_target);
            _normalPriorityOperation = new FileImportAsyncOperation(_target);

            _highPriorityOperation.Completed += HighPriorityOperation_Completed;
            _highPriorityOperation.Failed += Operation_Failed;
            _highPriorityOperation.Failed += HighPriorityOperation_Completed;
            _highPriorityOperation.Imported += Operation_Imported;

            _normalPriorityOperation.Completed += NormalPriorityOperation_Completed;
            _normalPriorityOperation.Failed += Operation_Failed;
            _normalPriorityOperation.Failed += NormalPriorityOperation_Completed;
            _normalPriorityOperation.Imported += Operation_Imported;
        }   // FileImportManager()

        ~FileImportManager()
        {
            Dispose(false);
        }   // ~FileImportManager()

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }   // Dispose()
        #endregion

        #region Events

        public event ImportedEventHandler Imported;

        #endregion
        /// <summary>
        /// IntegrationDataType must not be null: it is read to choose the lane before
        /// StartOperation validates anything.
        /// </summary>
        public void AddRequest(FileImportRequest fileImportRequest)
        {
            if (fileImportRequest == null)
            {
                throw new ArgumentNullException("fileImportRequest");
            } // if

            FileImportAsyncOperation operation;
            Queue queue;

            if (RequestIsHighPriority(fileImportRequest))
            {
                operation = _highPriorityOperation;
                queue = _highPriorityQueue;
            }
            else
            {
                operation = _normalPriorityOperation;
                queue = _normalPriorityQueue;
            } // if

            // Requests are queued only while their own lane is busy; queued requests are started
            // only by that lane's Completed or Failed handler.
            if (operation.IsRunning)
            {
                queue.Enqueue(fileImportRequest);
            }
            else
            {
                StartOperation(operation, fileImportRequest);
            } // if
        }   // AddRequest()

        /// <summary>
        /// The queues are cleared first, so completions raised by the cancelled runs find nothing
        /// left to start.
        /// </summary>
        public void CancelRequests()
        {
            _highPriorityQueue.Clear();
            _normalPriorityQueue.Clear();

            if (_highPriorityOperation.IsRunning)
            {
                _highPriorityOperation.CancelAndWait();
            } // if

            if (_normalPriorityOperation.IsRunning)
            {
                _normalPriorityOperation.CancelAndWait();
            } // if
        }   // CancelRequests()

        /// <summary>
        /// Cancel does not wait, so the form is disposed only if both lanes have already ended.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from events.
                    _highPriorityOperation.Completed -= HighPriorityOperation_Completed;
                    _highPriorityOperation.Failed -= Operation_Failed;
                    _highPriorityOperation.Failed -= HighPriorityOperation_Completed;
                    _highPriorityOperation.Imported -= Operation_Imported;

                    // Cancel the operation.
                    _highPriorityOperation.Cancel();

                    _normalPriorityOperation.Completed -= NormalPriorityOperation_Completed;
                    _normalPriorityOperation.Failed -= Operation_Failed;
                    _normalPriorityOperation.Failed -= NormalPriorityOperation_Completed;
                    _normalPriorityOperation.Imported -= Operation_Imported;

                    _normalPriorityOperation.Cancel();

                    // Dispose the target form if both operations have terminated.
                    if (_normalPriorityOperation.IsDone && _highPriorityOperation.IsDone && _target != null)
                    {
                        _target.Dispose();
                    } // if

                    _target = null;
                } // if

                _disposed = true;
            } // if
        }   // Dispose()

        /// <summary>
        /// Requests with an empty file name or data type, or a type that is not imported
        /// automatically, are dropped without logging, and false is returned for them.
        /// </summary>
        private static bool StartOperation(FileImportAsyncOperation operation, FileImportRequest fileImportRequest)
        {
            // Start the next operation in the queue.
            if (String.IsNullOrEmpty(fileImportRequest.FileName))
            {
                return false;
            } // if

            if (String.IsNullOrEmpty(fileImportRequest.IntegrationDataType))
            {
                return false;
            } // if

            var importedTypes = new StringCollection();
            // The type list is re-read for every request, so it follows the current configuration.
            importedTypes.AddRange(IntegrationDataFacade.GetAutomaticallyImportedTypes());

            if (!importedTypes.Contains(fileImportRequest.IntegrationDataType))
            {
                // Only imported what needs to be imported.
                return false;
            } // if

            // Overwrites the previous request's values on the reused operation.
            operation.FileName = fileImportRequest.FileName;
            operation.IntegrationDataType = fileImportRequest.IntegrationDataType;

            try
            {
                operation.Start();
            }
            catch (AsyncOperation.AlreadyRunningException ex)
            {
                Logger.Info(ex.Message);
            }

            return true;
        }   // StartOperation()

        private static bool RequestIsHighPriority(FileImportRequest request)
        {
            // Ordinal and case-insensitive, so for example "clientstatusevent" also goes to the
            // high-priority lane.
            return request.IntegrationDataType.Equals(
                "ClientStatusEvent", StringComparison.OrdinalIgnoreCase);
        }   // RequestIsHighPriority()

        private static void HandleOperationCompleted(FileImportAsyncOperation operation, Queue queue)
        {
            // Requests that would not start are skipped; only one run is started per completion,
            // and the next one waits for the following Completed or Failed event.
            if (operation.IsDone)
            {
                while (queue.Count > 0)
                {
                    var next = queue.Dequeue() as FileImportRequest;
                    if (next != null && StartOperation(operation, next))
                    {
                        break;
                    } // if
                } // while
            } // if
        }   // HandleOperationCompleted()

        private void OnImported(ImportedEventArgs e)
        {
            if (Imported != null)
            {
                Imported(this, e);
            } // if
        }   // OnImported()

        private void HighPriorityOperation_Completed(object sender, EventArgs e)
        {
            HandleOperationCompleted(_highPriorityOperation, _highPriorityQueue);
        }   // HighPriorityOperation_Completed()

        private static void Operation_Failed(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Warning(e.Exception);
        }   // Operation_Failed()

        private void NormalPriorityOperation_Completed(object sender, EventArgs e)
        {
            HandleOperationCompleted(_normalPriorityOperation, _normalPriorityQueue);
        }   // NormalPriorityOperation_Completed()

        private void Operation_Imported(object sender, ImportedEventArgs e)
        {
            OnImported(e);
        }   // Operation_Imported()
    }   // FileImportManager
}
