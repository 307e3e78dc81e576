/*
 * Fills a grid with invoice rows from an import session, doing the reading and the security
 * filtering on a BackgroundWorker thread. LoadAsync clears the grid and hands a LoadArgument to
 * the worker. DoWork gathers the Integration_Invoice rows and keeps only those whose client_id
 * passes the office security query in GetClientIDsToDisplay. It reports each kept row as a Result,
 * and HandleProgress adds that row to the grid through the worker's progress event. A lock guards
 * starting, cancelling, disposing and IsBusy, and _isWorking lets a cancel wait until the work
 * method has exited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using TelveTro.Common.DataService;
using TelveTro.Practice.Billing.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration {
    public class GridLoader : Component {
        #region Class Variables
        /// <summary>
        /// Set by Dispose so that repeated disposal skips the cancel and the worker disposal.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// True only while Worker_DoWork runs on the worker thread; CancelLoadAsync polls it when
        /// asked to wait.
        /// </summary>
        private bool _isWorking;
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Serializes LoadAsync, CancelLoadAsync, Dispose and IsBusy, so a load cannot start while
        /// another is being checked or cancelled.
        /// </summary>
        private readonly object _lock = new object();
        #endregion Class Variables

        #region Constructor

        /// <summary>
        /// Progress reporting must be on because rows reach the grid only through ProgressChanged,
        /// and cancellation support lets CancelAsync be honoured.
        /// </summary>
        public GridLoader() {
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += Worker_DoWork;
            _worker.ProgressChanged += Worker_ProgressChanged;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Raised once per run: Cancelled is true after a cancel, Error holds any exception thrown
        /// by the work, and UserState is null because DoWork never sets a result.
        /// </summary>
        public event AsyncCompletedEventHandler LoadCompleted;

        #endregion Events

        #region Properties

        public bool IsBusy {
            get {
                lock (_lock) {
                    return _worker.IsBusy;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>Starts the process to load the Grid asynchronously using the Integration_Invoice data from the supplied service.</summary>
        /// <param name="grid">The grid to load.</param>
        /// <param name="service">The service containing the Integration_Invoice data.</param>
        public void LoadAsync([NotNull] IGridView grid, [NotNull] IIntegrationInvoiceService service) {
            // A call made while a load is running returns without effect, so the grid and service
            // it passes are ignored; clearing happens on the calling thread before the worker
            // starts.
            lock (_lock) {
                if (_worker.IsBusy) {
                    return;
                }
                grid.Rows.Clear();
                _worker.RunWorkerAsync(new LoadArgument(grid, service));
            }
        }

        /// <summary>Cancels the current <see cref="LoadAsync"/> operation.</summary>
        /// <param name="waitUntilCancelled">True to prevent any operations on this object until the cancellation completes; otherwise, False.</param>
        public void CancelLoadAsync(bool waitUntilCancelled) {
            lock (_lock) {
                if (_worker.IsBusy) {
                    _worker.CancelAsync();
                    if (waitUntilCancelled) {
                        // Polls once a second while still holding _lock, so every other locked
                        // member blocks until the work method has returned.
                        while (_isWorking) {
                            Thread.Sleep(1 * 1000);
                        }
                    }
                }
            }
        }

        #endregion Methods

        #region Event Handling

        /// <summary>
        /// Waits for any running load to cancel, then disposes the worker only if it no longer
        /// reports busy; the base Component disposal runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                lock (_lock) {
                    if (!_disposed) {
                        CancelLoadAsync(true);
                        if (!_worker.IsBusy) {
                            _worker.Dispose();
                        }
                        _disposed = true;
                    }
                }
            }
            base.Dispose(disposing);
        }

        protected virtual void OnLoadCompleted(AsyncCompletedEventArgs e) {
            if (LoadCompleted != null) {
                LoadCompleted(this, e);
            }
        }

        /// <summary>
        /// Runs on the worker thread; exceptions thrown here are caught by BackgroundWorker and
        /// reach Worker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void DoWork(DoWorkEventArgs e) {
            if (e == null) {
                return;
            }
            if (_worker.CancellationPending) {
                e.Cancel = true;
                return;
            }
            var argument = e.Argument as LoadArgument;
            if (argument == null) {
                throw new ArgumentException("The argument passed is not of the correct type.");
            }
            var service = argument.Service;
            var rows = new List<DataRow>();
            // Rows from every data set are collected before filtering, so one security query
            // covers all distinct client ids; a data set without the table ends the whole load
            // with an error.
            foreach (DataSet d in service.ImportSession.ImportData()) {
                var table = d.Tables["Integration_Invoice"];
                if (table == null) {
                    throw new ApplicationException("The import data does not include the Integration_Invoice table.");
                }
                foreach (DataRow row in table.Rows) {
                    // The break leaves only this table's row loop; e.Cancel stays set, and the
                    // display loop below checks cancellation again before adding any row.
                    if (_worker.CancellationPending) {
                        e.Cancel = true;
                        break;
                    }
                    rows.Add(row);
                }
            }
            // Example: rows with client ids A, A and B give one query for {A, B}; if only A comes
            // back, both A rows are shown and the B row is dropped.
            var IDsToDisplay = GetClientIDsToDisplay(rows.Select(row => (string)row["client_id"]).Distinct());
            // Deferred query: the membership test runs row by row inside the foreach below.
            var rowsToDisplay = rows.Where(row => IDsToDisplay.Contains((string)row["client_id"]));
            foreach (var row in rowsToDisplay) {
                if (_worker.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
                var newRow = new GridRow(new IntegrationInvoiceModel(row, service));
                // The percentage is always 0 because only the row matters; ProgressChanged is
                // raised on the context captured by RunWorkerAsync, so the grid is changed there
                // rather than on the worker thread.
                _worker.ReportProgress(0, new Result(argument.Grid, newRow));
            }
        }

        /// <summary>
        /// Returns the subset of the given client ids that the current staff member may bill under
        /// office security, or every id when no restriction applies.
        /// </summary>
        [NotNull]
        private static HashSet<string> GetClientIDsToDisplay([NotNull] IEnumerable<string> clientIDs) {
            var restriction = Staff.OfficeSecurityRestriction(
                ServiceManager.CurrentDataService,
                Privileges.CSP_Data_Billing_Bill_MOSO,
                Fields.OfficeKey,
                officeRestriction => Fields.ClientKey.IsNull() |
                Fields.ClientKey.In(Entities.Engagement
                    .Restrict(officeRestriction)
                    .DropAllBut(Fields.ClientKey)));
            // The cast to object forces a reference comparison, so any == overload on the
            // restriction type is bypassed; null means no office restriction, and all ids are
            // returned.
            if ((object)restriction == null) {
                return new HashSet<string>(clientIDs);
            }
            // Turns the ids into a one-column table and gives it a case-insensitive collation, so
            // the join matches client ids whatever their case.
            var clientIDsDataTable = new Expression(DataSetToolsInPractice.ToDataTable("client_id", clientIDs))
                .Redefine(Fields.ClientId, Fields.ClientId.Collate("Latin1_General_CI_AS"));
            // The left join keeps each supplied id as a row, the office restriction then removes
            // the ones not allowed, and only the ClientId column is kept.
            var basicData = clientIDsDataTable
                .LeftJoin(Entities.BillingSelectionByClientView.Rename(
                    Fields.ClientClientId,
                    Fields.ClientId), Fields.ClientId)
                .Restrict(restriction)
                .DropAllBut(Fields.ClientId);
            var results = ServiceManager.CurrentDataService.QueryTable(basicData);
            return new HashSet<string>(
                from DataRow row in results.Rows
                    select (string)row["client_id"]);
        }

        /// <summary>
        /// Ignores null arguments and any user state that is not a Result; each Result appends one
        /// row and refreshes the grid.
        /// </summary>
        private static void HandleProgress(ProgressChangedEventArgs e) {
            if (e == null) {
                return;
            }
            if (e.UserState == null) {
                return;
            }
            var result = e.UserState as Result;
            if (result != null) {
                result.Grid.Rows.Add(result.NewRow);
                result.Grid.UpdateGrid();
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            AsyncCompletedEventArgs eventArgs;
            // Cancelled is checked first, so a cancelled run reports neither an error nor a
            // result.
            if (e.Cancelled) {
                eventArgs = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null) {
                eventArgs = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else {
                eventArgs = new AsyncCompletedEventArgs(null, false, e.Result);
            }
            OnLoadCompleted(eventArgs);
        }

        private static void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            HandleProgress(e);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e) {
            // Cleared in finally, so a waiting cancel ends even when DoWork throws.
            _isWorking = true;
            try {
                DoWork(e);
            }
            finally {
                _isWorking = false;
            }
        }

        #endregion Event Handling

        #region Internal Types

        /// <summary>
        /// Bundles the grid and the service into the single object that RunWorkerAsync accepts; the
        /// grid travels along so that each Result names its target.
        /// </summary>
        private class LoadArgument {
            #region Class Variables

            private readonly IGridView _grid;
            private readonly IIntegrationInvoiceService _service;

            #endregion Class Variables

            #region Constructor

            public LoadArgument(IGridView grid, IIntegrationInvoiceService service) {
                _grid = grid;
                _service = service;
            }

            #endregion Constructor

            #region Properties

            public IGridView Grid {
                get { return _grid; }
            }

            public IIntegrationInvoiceService Service {
                get { return _service; }
            }

            #endregion Properties
        }

        /// <summary>
        /// One finished grid row on its way from the worker thread to HandleProgress.
        /// </summary>
        private class Result {
            #region Class Variables

            private readonly IGridView _grid;
            private readonly GridRow _newRow;

            #endregion Class Variables

            #region Constructor

            public Result(IGridView grid, GridRow newRow) {
                _grid = grid;
                _newRow = newRow;
            }

            #endregion Constructor

            #region Properties

            public IGridView Grid {
                get { return _grid; }
            }

            public GridRow NewRow {
                get { return _newRow; }
            }

            #endregion Properties
        }
        #endregion Internal Types
    }
}
