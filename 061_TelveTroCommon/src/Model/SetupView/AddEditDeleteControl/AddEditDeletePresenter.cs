/*
 * Connects an add/edit/delete view to its model in both directions. View button events call the
 * model's AddItem, EditItem and DeleteItem. Model notifications about the default button, add
 * mode, edit mode and prompts are forwarded to the view. Edit availability is pushed to the view
 * once, when the presenter is constructed. Dispose removes the handlers registered here.
 */
using System;
using TelveTro.Common.Model.Controls;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.AddEditDeleteControl
{
  public class AddEditDeletePresenter : IDisposable
  {
    public AddEditDeletePresenter(
      [State] 
      IAddEditDeleteView view, 
      [State]
      IAddEditDeleteModel model) 
    {
      _view = view;
      _model = model;

      _view.SetEditModeAvailability(_model.NeedToBeAbleToEdit);

      RegisterModelAndViewEvents();
    }

    private void RegisterModelAndViewEvents()
    {
      _view.Add += ViewAdd;
      _view.Delete += ViewDelete;
      _view.Edit += ViewEdit;

      _model.SetDefaultButton += ModelSetDefaultButton;
      _model.GoIntoAddMode += ModelGoIntoAddMode;
      _model.GoIntoEditMode += ModelGoIntoEditMode;
      _model.ShowPromptToUser += ModelShowPromptToUser;
    }

    #region Event Handlers

    /// <summary>
    /// Broker-published add-mode requests reach the view here, alongside the model's own
    /// GoIntoAddMode event.
    /// </summary>
    [EventSubscription("Go into Add mode")]
    public void GoIntoAddMode(object sender, EventArgs e)
    {
      _view.GoIntoAddMode();
    }
    
    private void ViewEdit(object sender, EventArgs e)
    {
      _model.EditItem();
    }

    private void ViewDelete(object sender, EventArgs e)
    {
      _model.DeleteItem();
    }

    private void ViewAdd(object sender, EventArgs e)
    {
      _model.AddItem();
    }

    private void ModelSetDefaultButton(object sender, DataEventArgs<bool> e)
    {
      _view.SetDefaultButton(e.Data);
    }

    private void ModelGoIntoAddMode(object sender, EventArgs e)
    {
      _view.GoIntoAddMode(); 
    }

    private void ModelGoIntoEditMode(object sender, EventArgs e)
    {
      _view.GoIntoEditMode();
    }

    private void ModelShowPromptToUser(object sender, MessageBoxEventArgs e)
    {
      // The answer is written back into the same args, so whoever raised ShowPromptToUser can read
      // DialogResult once the handler returns.
      e.DialogResult = _view.ShowPrompt(e);
    }


    #endregion // Event Handlers

    #region Dispose

    ~AddEditDeletePresenter()
    {
      this.Dispose(false);
    }

    /// <summary>
    /// Dispose method that cleans up local objects if disposing = false is needed.
    /// </summary>
    /// <param name="isDisposing"></param>
    protected virtual void Dispose(bool isDisposing)
    {
      // The flag makes repeat calls no-ops. Handlers are removed only on an explicit Dispose,
      // because the finalizer path must not touch other managed objects.
      if (this._alreadyDisposed)
      {
        return;
      }

      if (isDisposing)
      {
        _view.Add -= ViewAdd;
        _view.Delete -= ViewDelete;
        _view.Edit -= ViewEdit;

        _model.SetDefaultButton -= ModelSetDefaultButton;
        _model.GoIntoAddMode -= ModelGoIntoAddMode;
        _model.GoIntoEditMode -= ModelGoIntoEditMode;
        _model.ShowPromptToUser -= ModelShowPromptToUser;
      }

      //explicitly note that we have disposed of managed resources and local objects
      this._alreadyDisposed = true;
    }

    /// <summary>
    /// Shared method that allows a consumer to call the dispose process publicly.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion Dispose

    private readonly IAddEditDeleteView _view;
    private readonly IAddEditDeleteModel _model;
    private bool _alreadyDisposed;
  }
}
