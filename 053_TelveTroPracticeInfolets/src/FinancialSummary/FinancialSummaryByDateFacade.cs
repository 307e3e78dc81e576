/*
 * Runs the financial summary query for a dashboard through one shared instance that keeps at most
 * one FinancialSummaryByDateAsyncOperation alive. RefreshData turns a client or firm dashboard
 * into query parameters for RefreshDataInternal. That method starts an operation, or, while one is
 * running and the request id differs, stores the request as pending. When the operation ends, its
 * handler either starts the pending request, or keeps the result, releases the operation and
 * raises the matching event through BeginInvoke on the target.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Presentation.View;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    internal class FinancialSummaryByDateFacade
    {
        #region Class Member Declarations

        /// <summary>
        /// Set when a refresh with a different request id arrives while a run is in progress; an
        /// operation for the latest request is then started instead of reporting its result.
        /// </summary>
        private bool _refreshDataAgain;

        /// <summary>
        /// Id of the request the running operation serves; a repeat of this id while the operation
        /// runs is ignored.
        /// </summary>
        private Guid _refreshDataRequestId = Guid.Empty;

        /// <summary>
        /// Parameters of the latest request that arrived while an operation was running; each such
        /// request overwrites all five, so only the newest one runs.
        /// </summary>
        private Guid _pendingRequestId = Guid.Empty;
        private ISynchronizeInvoke _pendingTarget;
        private TelveTro.Common.DataService.NameValuePair[] _pendingParameters;
        private FilterConfigurationDataSet _pendingFilterCriteria;
        private int _pendingFilterId;

        #endregion

        #region Singleton constructor

        private FinancialSummaryByDateFacade()
        {
        }

        private static readonly FinancialSummaryByDateFacade _instance = new FinancialSummaryByDateFacade();

        /// <summary>
        ///     Gets the singleton instance of this object.
        /// </summary>
        /// <value>The singleton instance of this object.</value>
        public static FinancialSummaryByDateFacade Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// With a request pending, the failure is not reported and _resultSet is left unchanged;
        /// the pending request's run decides what is reported next.
        /// </summary>
        private void _asyncOperation_Failed(object sender, ThreadExceptionEventArgs e)
        {
            if (_refreshDataAgain)
            {
                _refreshDataAgain = false;

                // The finished operation is released and one for the latest request is started;
                // the pending flag is cleared first so that only one extra run happens.
                _target.BeginInvoke(new MethodInvoker(RefreshDataAgain), null);
            }
            else
            {
                // The operation is released before subscribers hear of the outcome, so a handler
                // may call RefreshData and start a new run at once.
                _resultSet = null;
                ReleaseAsyncOperation();

                if (Failed != null)
                    _target.BeginInvoke(Failed, new[] { sender, e });
            }
        }

        /// <summary>
        /// Unlike the failure and cancellation handlers, this one starts the pending run directly
        /// rather than through BeginInvoke.
        /// </summary>
        private void _asyncOperation_Completed(object sender, EventArgs e)
        {
            if (_refreshDataAgain)
            {
                _refreshDataAgain = false;

                RefreshDataAgain();
            }
            else
            {
                // Results returns a copy, so ResutSet keeps handing out this data set until the
                // next run ends.
                _resultSet = _asyncOperation.Results;
                ReleaseAsyncOperation();

                if (Completed != null)
                    _target.BeginInvoke(Completed, new[] { sender, e });
            }
        }

        /// <summary>
        /// Unhooks all three handlers so the finished operation no longer calls into the facade;
        /// RefreshDataInternal starts a new operation only while the field is null.
        /// </summary>
        private void ReleaseAsyncOperation()
        {
            _asyncOperation.Cancelled -= _asyncOperation_Cancelled;
            _asyncOperation.Completed -= _asyncOperation_Completed;
            _asyncOperation.Failed -= _asyncOperation_Failed;
            _asyncOperation = null;
        }

        /// <summary>
        /// Example: request A runs while B and then C arrive; the pending fields hold C, so when A
        /// ends this starts C with C's target, and only C's outcome is reported.
        /// </summary>
        private void RefreshDataAgain()
        {
            ReleaseAsyncOperation();
            RefreshDataInternal(_pendingRequestId, _pendingTarget, _pendingParameters, _pendingFilterCriteria, _pendingFilterId);
        }

        private void _asyncOperation_Cancelled(object sender, EventArgs e)
        {
            if (_refreshDataAgain)
            {
                _refreshDataAgain = false;

                _target.BeginInvoke(new MethodInvoker(RefreshDataAgain), null);
            }
            else
            {
                _resultSet = null;
                ReleaseAsyncOperation();

                if (Cancelled != null)
                    _target.BeginInvoke(Cancelled, new[] { sender, e });
            }
        }
        #endregion

        #region Events

        /// <summary>
        ///     This is a event that is fired when Calculate has completed successfully.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        ///     This is a event that is fired when Calculate has been canceled.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        ///     This is a event that is fired when Calculate has failed.
        /// </summary>
// ReSharper disable once MemberCanBeProtected.Global
        public event ThreadExceptionEventHandler Failed;

        #endregion

        #region Public Members

        /// <summary>
        /// Result of the last completed run; null before any run finishes and after a failure or
        /// cancellation.
        /// </summary>
        public DataSet ResutSet
        {
            // ReSharper disable once UnusedMember.Global
            get { return _resultSet; }
        }

        #endregion

        #region Asynchronous Members

        private ISynchronizeInvoke _target;

        private DataSet _resultSet;
        private FinancialSummaryByDateAsyncOperation _asyncOperation;

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        public static void RefreshData(DashboardScreenBaseCore dashboard, int clientKey, Guid requestId)
        {
            if (dashboard is ClientDashboardScreen clientDashboard)
            {
                if (clientKey > 0)
                {
                    Instance.RefreshDataInternal(requestId, dashboard,
                        new[]
                        {
                        new TelveTro.Common.DataService.NameValuePair("Client Key", clientKey),
                        new TelveTro.Common.DataService.NameValuePair("Include Client Family",
                            clientDashboard.IncludeClientFamilyData)
                        }, null, -1);
                }
            }
            else if (dashboard is FirmDashboardScreen firmDashboard)
            {
                if (firmDashboard.FilterId == 0)
                {
                    Instance.RefreshDataInternal(requestId, firmDashboard, null, null, 0);
                }
                else
                {
                    var p = new[]
                        {
                            new TelveTro.Common.DataService.NameValuePair("Use Client Filter", true)
                        };

                    Instance.RefreshDataInternal(requestId, firmDashboard, p,
                        firmDashboard.FilterConfigurationDataSet, firmDashboard.FilterId);
                }
            }
        }

        /// <summary>
        /// While an operation exists, a call with the same id is dropped, and a call with a
        /// different id only sets _refreshDataAgain and the pending fields.
        /// </summary>
        private void RefreshDataInternal(Guid id, ISynchronizeInvoke target, TelveTro.Common.DataService.NameValuePair[] parameters,
            FilterConfigurationDataSet filterCriteria, int filterId)
        {
            if (_asyncOperation == null)
            {
                _asyncOperation = new FinancialSummaryByDateAsyncOperation(target, parameters, filterCriteria, filterId);

                _asyncOperation.Cancelled += _asyncOperation_Cancelled;
                _asyncOperation.Completed += _asyncOperation_Completed;
                _asyncOperation.Failed += _asyncOperation_Failed;

                // Id and target are recorded only when an operation actually starts, so they
                // always describe the running request.
                _refreshDataRequestId = id;
                _target = target;
                _asyncOperation.Start();
            }
            else
            {
                // The latest request's parameters are stored; the rerun builds a new operation
                // from them.
                if (_refreshDataRequestId != id)
                {
                    _refreshDataAgain = true;
                    _pendingRequestId = id;
                    _pendingTarget = target;
                    _pendingParameters = parameters;
                    _pendingFilterCriteria = filterCriteria;
                    _pendingFilterId = filterId;
                }
            }
        }

        #endregion
    }
}
