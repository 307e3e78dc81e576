/*
 * Imports project template definitions either on the caller's thread through Import or on a
 * BackgroundWorker through ImportAsync. When the worker runs, its progress and completion events
 * are passed on as ImportProgressChanged and ImportCompleted. One lock covers starting an async
 * run, cancelling and disposing. The _isWorking flag tells a blocking cancel when the worker body
 * has returned. Each definition is validated and created through a clone of the service, and
 * progress is reported before and after each one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class ProjectTemplateImporter : IDisposable
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Set only inside Worker_DoWork, so it stays false during a synchronous Import;
        /// CancelImportAsync(true) polls it.
        /// </summary>
        private bool _isWorking;
        private readonly object _lock = new object();
        private bool _disposed;

        public ProjectTemplateImporter()
        {
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += Worker_DoWork;
            _worker.ProgressChanged += Worker_ProgressChanged;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path returns here, so no managed objects are touched from the
            // finalizer thread.
            if (!disposing)
            {
                return;
            }

            lock (_lock)
            {
                if (_disposed) return;

                // Cancels and blocks until any running import body returns. The worker is disposed
                // only if it no longer reports busy, and _disposed is set in both cases, so a
                // second call does nothing.
                CancelImportAsync(true);
                if (!_worker.IsBusy)
                {
                    _worker.Dispose();
                }
                _disposed = true;
            }
        }

        ~ProjectTemplateImporter()
        {
            Dispose(false);
        }

        public event AsyncCompletedEventHandler ImportCompleted;

        public event ProgressChangedEventHandler ImportProgressChanged;

        /// <summary>
        /// Runs on the caller's thread and raises no progress or completion events, because
        /// progress is only relayed while the worker is running.
        /// </summary>
        public void Import(ImportArgument argument)
        {
            if (_worker.IsBusy)
            {
                return;
            }

            DoWork(new DoWorkEventArgs(argument));
        }

        public void ImportAsync(ImportArgument argument)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
                    return;
                }

                // The busy check and the start share the lock, so of two racing calls only one
                // starts the worker and the other is ignored.
                _worker.RunWorkerAsync(argument);
            }
        }

        public void CancelImportAsync()
        {
            CancelImportAsync(false);
        }

        public void CancelImportAsync(bool waitUntilCancelled)
        {
            lock (_lock)
            {
                if (!_worker.IsBusy)
                {
                    return;
                }

                // CancelAsync only sets CancellationPending. The loop then polls _isWorking once a
                // second while holding the lock, so ImportAsync and Dispose wait too. The import
                // checks for cancellation only between definitions, so the wait lasts until the
                // current definition finishes, plus up to one second.
                _worker.CancelAsync();
                if (waitUntilCancelled)
                {
                    while (_isWorking)
                    {
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        public bool IsBusy
        {
            get { return _worker.IsBusy; }
        }

        protected virtual void OnImportCompleted(AsyncCompletedEventArgs e)
        {
            if (ImportCompleted != null)
            {
                ImportCompleted(this, e);
            }
        }

        protected virtual void OnImportProgressChanged(ProgressChangedEventArgs e)
        {
            if (ImportProgressChanged != null)
            {
                ImportProgressChanged(this, e);
            }
        }

        private void DoWork(DoWorkEventArgs e)
        {
            // A null or wrong-typed argument, or one without Service or Definitions, returns
            // without setting Cancel. The async run then completes as not cancelled, with a null
            // result.
            if (e == null)
            {
                return;
            }
            ImportArgument argument = e.Argument as ImportArgument;
            if (argument == null)
            {
                return;
            }

            if (!ValidateImportArgument(argument))
            {
                return;
            }

            if (_worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            if (argument.Definitions.Count > 0)
            {
                ImportDefinitions(argument.Service.Clone(), argument.Definitions, 
                    argument.DefaultEngagementTemplateKey);
            }

            // Cancel reflects a request that arrived at any point, even after the last definition
            // was done.
            e.Cancel = _worker.CancellationPending;

        }

        private void ImportDefinitions(IProjectTemplateImportService service, ICollection<ProjectTemplateDefinition> definitions,
            int defaultEngagementTemplateKey)
        {
            if (definitions.Count == 0)
            {
                return;
            }

            int count = definitions.Count;
            int progress = 0;
            var validator = new ImportValidator(service);
            foreach (ProjectTemplateDefinition definition in definitions)
            {
                // A definition that has already started is always finished and reported before
                // cancellation takes effect.
                if (_worker.CancellationPending)
                {
                    return;
                }

                // Integer percentages, traced with count 3: 0 then 33 for the first definition, 33
                // then 66 for the second, 66 then 100 for the third.
                ReportProgress(progress * 100 / count, new ImportResult(definition, ImportStatus.InProgress));
                ImportStatus status = ImportStatus.Failed;
                // Because of short-circuit evaluation, CreateProjectTemplate is skipped when
                // validation fails; either failure reports Failed.
                if (definition.Validate(validator) && service.CreateProjectTemplate(definition.Key, defaultEngagementTemplateKey))
                {
                    status = ImportStatus.Success;
                }
                ReportProgress((++progress) * 100 / count, new ImportResult(definition, status));
            }
        }

        private void ReportProgress(int percentProgress, object userState)
        {
            // Guarding on IsBusy keeps ReportProgress from being called while the worker is idle.
            if (_worker.IsBusy)
            {
                _worker.ReportProgress(percentProgress, userState);
            }
        }
        private static bool ValidateImportArgument(ImportArgument argument)
        {
            if (argument.Service == null)
            {
                return false;
            }

            if (argument.Definitions == null)
            {
                return false;
            }

            return true;
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AsyncCompletedEventArgs args;
            // Cancelled is checked before Error, and Result is read only in the last branch,
            // because RunWorkerCompletedEventArgs.Result throws when the run was cancelled or
            // failed. An exception from DoWork arrives here as Error.
            if (e.Cancelled)
            {
                args = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null)
            {
                args = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else
            {
                args = new AsyncCompletedEventArgs(null, false, e.Result);
            }
            OnImportCompleted(args);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnImportProgressChanged(e);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _isWorking = true;
            try
            {
                DoWork(e);
            }
            finally
            {
                // Reset in finally, so an exception in the import cannot leave a blocking cancel
                // polling forever.
                _isWorking = false;
            }
        }

    }
}
