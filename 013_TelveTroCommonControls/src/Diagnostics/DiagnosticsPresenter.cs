/*
 * Connects the diagnostics view, the model and the event-topic trace source. On construction it
 * subscribes to the view's Clear and Add Break events and turns them into model calls. It also
 * points the trace listener named "diagnostics" at a DiagnosticsModelWriter, so traced text goes
 * into the model. Disposing unsubscribes from the view events.
 */
using System;
using System.Diagnostics;

using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.Diagnostics
{
    public class DiagnosticsPresenter : IDisposable
    {
        private readonly IDiagnosticsView _view;
        private readonly IDiagnosticsModel _model;
        private TraceSource _diagnosticsTraceSource;
        private bool _alreadyDisposed = false;

        public DiagnosticsPresenter([State] IDiagnosticsView view,
            [State] IDiagnosticsModel model,
            [TraceSource("Microsoft.Practices.CompositeUI.EventBroker.EventTopic")] TraceSource diagnosticsTraceSource)
        {
            _view = view;
            _model = model;
            _diagnosticsTraceSource = diagnosticsTraceSource;
            this.RegisterViewEvents();
            this.RegisterModelTraceListener();
        }

        #region Private Methods

        private void RegisterViewEvents()
        {
            _view.OnClear += new EventHandler(_view_OnClear);
            _view.OnAddBreak += new EventHandler(_view_OnAddBreak);
        }

        private void RegisterModelTraceListener()
        {
            // A null trace source leaves tracing unchanged.
            if (_diagnosticsTraceSource != null)
            {
                foreach (TraceListener listener in _diagnosticsTraceSource.Listeners)
                {
                    // Only the first listener that is a TextWriterTraceListener named
                    // "diagnostics" gets a new Writer; the break ends the search there.
                    if (listener as TextWriterTraceListener != null &&
                        listener.Name == "diagnostics")
                    {
                        (listener as TextWriterTraceListener).Writer = new DiagnosticsModelWriter(_model);
                        break;
                    }
                }
            }
        }


        private void _view_OnClear(object sender, EventArgs e)
        {
            _model.ClearMessages();
        }


        private void _view_OnAddBreak(object sender, EventArgs e)
        {
            // Two empty lines separate later output from earlier messages.
            _model.AddEmptyLines(2);
        }

        #endregion

        ~DiagnosticsPresenter()
        {
            this.Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; any later call returns at the flag. Unsubscribing happens only on an explicit
        /// Dispose, not from the finalizer. A newly created delegate removes the earlier one
        /// because delegates compare equal by target and method.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                _view.OnClear -= new EventHandler(_view_OnClear);
                _view.OnAddBreak -= new EventHandler(_view_OnAddBreak);
            }

            _alreadyDisposed = true;
        }

        #endregion

    }
}
