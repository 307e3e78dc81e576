/*
 * Reads project template definition rows from a service, turns each into a
 * ProjectTemplateDefinition and appends it to a grid. Load does this on the caller's thread.
 * LoadAsync runs it on a BackgroundWorker, which sends each definition through ReportProgress so
 * the grid is filled in the ProgressChanged handler. _isWorking is true only inside the worker's
 * DoWork and is what tells the shared code which path to take. Only the asynchronous path can be
 * cancelled and raises LoadCompleted. Both load methods do nothing while the worker is busy.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class ProjectTemplateDefinitionLoader : IDisposable
    {
        /// <summary>
        /// Serialises Load, LoadAsync, CancelLoadAsync and Dispose against each other.
        /// </summary>
        private readonly object _lock = new object();
        private readonly BackgroundWorker _worker = new BackgroundWorker();

        private bool _disposed;
        /// <summary>
        /// Set and cleared by Worker_DoWork; CancelLoadAsync(true) polls it to know when the
        /// worker's loop has ended.
        /// </summary>
        private bool _isWorking;

        public ProjectTemplateDefinitionLoader()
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

        /// <summary>
        /// Cancels any asynchronous load and waits for it, then disposes the worker only if it is
        /// no longer busy. _disposed makes repeat calls do nothing; with disposing false nothing
        /// happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_lock)
                {
                    if (!_disposed)
                    {
                        CancelLoadAsync(true);

                        if (!_worker.IsBusy)
                        {
                            _worker.Dispose();
                        }

                        _disposed = true;
                    }
                }
            }
        }

        ~ProjectTemplateDefinitionLoader()
        {
            Dispose(false);
        }

        public event AsyncCompletedEventHandler LoadCompleted;

        /// <summary>
        /// Reflects only asynchronous loads; a running synchronous Load does not make this true.
        /// </summary>
        public bool IsBusy
        {
            get { return _worker.IsBusy; }
        }

        public void Load(LoadArgument argument)
        {
            lock (_lock)
            {
                // A busy worker makes the call return without clearing the grid or loading.
                if (_worker.IsBusy)
                {
                    return;
                }

                // Existing rows are removed so the new load replaces rather than extends them.
                argument.Grid.Rows.Clear();

                // Runs on the caller's thread while holding the lock. Rows are added directly on
                // this thread rather than through ReportProgress.
                DoWork(new DoWorkEventArgs(argument));
            }
        }

        public void LoadAsync(LoadArgument argument)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
                    return;
                }

                argument.Grid.Rows.Clear();

                // The lock is held only until the worker has started; the rows arrive later
                // through ProgressChanged.
                _worker.RunWorkerAsync(argument);
            }
        }

        public void CancelLoadAsync()
        {
            CancelLoadAsync(false);
        }

        /// <summary>
        /// Waiting polls once a second while the lock is held, so Load and LoadAsync callers block
        /// until the worker's loop exits. Cancellation is seen before the next row, so the current
        /// row still finishes first.
        /// </summary>
        public void CancelLoadAsync(bool waitUntilCancelled)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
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
        }

        protected virtual void OnLoadCompleted(AsyncCompletedEventArgs e)
        {
            if (LoadCompleted != null)
            {
                LoadCompleted(this, e);
            }
        }

        /// <summary>
        /// A null event, a non-LoadArgument argument or an argument with a null member ends the
        /// work with no rows and no error.
        /// </summary>
        private void DoWork(DoWorkEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var argument = e.Argument as LoadArgument;
            if (argument == null)
            {
                return;
            }

            if (!ValidateLoadArgument(argument))
            {
                return;
            }

            LoadDefinitions(argument);

            // Only an asynchronous run marks itself cancelled, which makes RunWorkerCompleted
            // report Cancelled.
            if (_isWorking && _worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void LoadDefinitions(LoadArgument argument)
        {
            // Rows are read through the object that Clone returns, not through argument.Service
            // directly.
            IProjectTemplateImportService service = argument.Service.Clone();

            foreach (var row in service.GetProjectTemplateDefinitionRows(argument.FilterInfo))
            {
                // Checked only on the worker path, so a synchronous Load always reads every row.
                if (_isWorking && _worker.CancellationPending)
                {
                    return;
                }

                var definition = new ProjectTemplateDefinition();
                LoadDefinition(definition, row);

                // The percentage is always 0; only the user state matters. Cancellation is
                // checked before each row is read.
                var workResult = new WorkResult(argument, definition);
                // On the worker path the grid is filled in the ProgressChanged handler; otherwise
                // the same handler code runs here on the caller's thread.
                if (_isWorking)
                {
                    _worker.ReportProgress(0, workResult);
                }
                else
                {
                    HandleProgress(new ProgressChangedEventArgs(0, workResult));
                }
            }
        }

        /// <summary>
        /// Copies the key, id and description from the row and derives the recurrence texts from a
        /// RecurrenceRuleInfo built on the row. Imported is set true when there is at least one
        /// imported child row, for example two rows, and left untouched when there are none.
        /// </summary>
        private static void LoadDefinition(ProjectTemplateDefinition definition, ProjectTemplateImportDataSet.Project_Template_DefinitionRow definitionRow)
        {
            definition.Key = definitionRow.project_template_definition_KEY;
            definition.Id = definitionRow.project_template_definition_id;
            definition.Description = definitionRow.description;

            var importRows = definitionRow.GetProject_Template_Definition_ImportedRows();
            if (importRows.Length > 0)
            {
                definition.Imported = true;
            }

            var recurrence = new RecurrenceRuleInfo(definitionRow);
            definition.Recurs = recurrence.TypeDescription;
            definition.RecurrenceDetails = recurrence.DetailDescription;
        }

        /// <summary>
        /// Ignores empty or foreign progress states, then adds the definition and refreshes the
        /// grid once per row.
        /// </summary>
        private static void HandleProgress(ProgressChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.UserState == null)
            {
                return;
            }

            var workResult = e.UserState as WorkResult;
            if (workResult == null||workResult.Definition == null)
            {
                return;
            }

            workResult.LoadArgument.Grid.Rows.Add(workResult.Definition);
            workResult.LoadArgument.Grid.UpdateGrid();
        }

        private static bool ValidateLoadArgument(LoadArgument argument)
        {
            if (argument.Service == null)
            {
                return false;
            }

            if (argument.FilterInfo == null)
            {
                return false;
            }

            if (argument.Grid == null)
            {
                return false;
            }

            return true;
        }

        #region Event Handlers

        /// <summary>
        /// Cancellation is checked before errors, so a cancelled run reports no error. DoWork never
        /// sets a Result, so the state passed on in the success case is null.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AsyncCompletedEventArgs completedArgs;
            if (e.Cancelled)
            {
                completedArgs = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null)
            {
                completedArgs = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else
            {
                completedArgs = new AsyncCompletedEventArgs(null, false, e.Result);
            }
            OnLoadCompleted(completedArgs);
        }

        private static void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            HandleProgress(e);
        }

        /// <summary>
        /// The finally clears _isWorking even when loading throws, so a waiting
        /// CancelLoadAsync(true) call can still return.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _isWorking = true;
            try
            {
                DoWork(e);
            }
            finally
            {
                _isWorking = false;
            }
        }

        #endregion

        /// <summary>
        /// Carries the target argument with each definition through ReportProgress, so the static
        /// handler knows which grid to fill.
        /// </summary>
        private class WorkResult
        {
            private readonly LoadArgument _loadArgument;
            private readonly ProjectTemplateDefinition _definition;

            public WorkResult(LoadArgument loadArgument, ProjectTemplateDefinition definition)
            {
                _loadArgument = loadArgument;
                _definition = definition;
            }

            public LoadArgument LoadArgument
            {
                get { return _loadArgument; }
            }

            public ProjectTemplateDefinition Definition
            {
                get { return _definition; }
            }
        }
    }
}
