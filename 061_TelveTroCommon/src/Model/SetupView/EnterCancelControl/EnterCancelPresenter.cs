#region

using System;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Utility;

#endregion

namespace TelveTro.Common.Model.SetupView.EnterCancelControl
{
    /// <summary>
    /// Connects an enter/cancel view with its model. Construction subscribes to the view's Enter,
    /// Cancel and Done clicks, which are forwarded to the model. It also subscribes to the model's
    /// default-button and prompt requests, which are forwarded to the view. Explicit disposal
    /// removes all five subscriptions.
    /// </summary>
    public class EnterCancelPresenter : IDisposable
    {
        #region Methods

        #region Constructors

        /// <summary>
        /// Both arguments are injected from work item state, and the subscriptions are registered
        /// immediately.
        /// </summary>
        public EnterCancelPresenter([State] [NotNull] IEnterCancelView view, [State] [NotNull] IEnterCancelModel model)
        {
            _view = view;
            _model = model;

            RegisterViewModelEvents();
        }

        #endregion

        #endregion

        #region Fields

        private readonly IEnterCancelModel _model;
        private readonly IEnterCancelView _view;
        private bool _alreadyDisposed;

        #endregion

        #region Properties

        protected IEnterCancelModel Model
        {
            get
            {
                return _model;
            }
        }

        protected IEnterCancelView View
        {
            get
            {
                return _view;
            }
        }

        #endregion

        #region Event Handling

        private void RegisterViewModelEvents()
        {
            View.EnterClick += ViewEnterClick;
            View.CancelClick += ViewCancelClick;
            View.DoneClick += ViewDoneClick;

            Model.SetDefaultButton += ModelSetDefaultButton;
            Model.ShowPromptToUser += ModelShowPromptToUser;
        }

        private void ModelShowPromptToUser(object sender, Controls.MessageBoxEventArgs e)
        {
            // The view's answer is written back into the event arguments, so the model can read
            // the user's choice once its event returns.
            e.DialogResult = View.ShowPrompt(e);
        }

        private void ModelSetDefaultButton(object sender, EventArgs e)
        {
            View.SetDefaultButton();
        }

        private void ViewDoneClick(object sender, EventArgs e)
        {
            Model.Done();
        }

        private void ViewCancelClick(object sender, DataEventArgs<bool> e)
        {
            // The flag supplied by the view is passed through unchanged, and the second argument
            // is always false from this path.
            Model.Cancel(e.Data, false);
        }

        private void ViewEnterClick(object sender, EventArgs e)
        {
            Model.Enter();
        }

        #region IDisposable Members

        ~EnterCancelPresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            // Unsubscribing only happens on explicit Dispose; the finalizer path leaves the other
            // objects alone.
            if (isDisposing)
            {
                View.EnterClick -= ViewEnterClick;
                View.CancelClick -= ViewCancelClick;
                View.DoneClick -= ViewDoneClick;

                Model.SetDefaultButton -= ModelSetDefaultButton;
                Model.ShowPromptToUser -= ModelShowPromptToUser;
            }

            // Set on either path, so later Dispose calls do nothing.
            _alreadyDisposed = true;
        }

        #endregion

        #endregion
    }
}
