/*
 * Hosts a scheduling item dialog whose main tab shows a control supplied by the caller, next to
 * links and custom field tabs, and routes OK, Cancel, Schedule and Call Now clicks to a save
 * presenter and to public events. Static helpers decide the open mode and permissions for a
 * requested item and hand the opening to a form or presenter chosen by item type. On load,
 * LoadView subscribers set up the view first; privilege checks then narrow the grid, the tabs and
 * the Schedule button. Closing with unsaved changes prompts to save, and a delete-mode open asks
 * for confirmation once the form is showing. The presenter must be assigned before any button is
 * clicked, since the handlers call it directly.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
  [RememberSizeAndLocation]
  public partial class SchedulingItemForm : JalsaLiaForm, IScheduleItemFormView
  {
    #region members

    /// <summary>
    /// The control shown on the main tab; ReadOnly casts it to IScheduleItemBaseView, so it must
    /// implement that interface before ReadOnly is called.
    /// </summary>
    private Control _mainTabPageControl;
    /// <summary>
    /// Used for Save, Delete and ScheduleItemKey; the property setter ignores null, so once
    /// assigned it cannot be cleared.
    /// </summary>
    private IScheduleItemSave _presenter;
    private readonly ScheduleItemType _scheduleItemType;
    /// <summary>
    /// The same control as IScheduleItemBaseView, or null when it does not implement it, in which
    /// case its edits never mark the form dirty.
    /// </summary>
    private IScheduleItemBaseView _currentMainTabControl;
    /// <summary>
    /// Set only by the Cancel button, so OnClosing skips the unsaved-changes prompt for that path.
    /// </summary>
    private bool _cancel;
    /// <summary>
    /// Read by ShowDeleteMessage after load, so it must be set before the form is shown.
    /// </summary>
    private bool _openedForDelete;
    #endregion

    #region constructor

    public SchedulingItemForm(ScheduleItemType scheduleItemType)
    {
      // Must run before the handlers below, because they attach to buttons it creates; OK and
      // Cancel are wired here rather than in the designer.
      InitializeComponent();
      _scheduleItemType = scheduleItemType;
      _okButton.Click += (sender, e) =>
      {
        OnOkButtonClicked();
      };
      _cancelButton.Click += (sender, e) =>
      {
        OnCancelButtonClicked();
      };
      _customValueGrid.EnableOnTheFlyEditing = true;
    }
    #endregion

    #region overrides

    public override void PerformTranslation()
    {
      base.PerformTranslation();
      mainTabPage.Text = Strings.SchedulingItemForm_Main;
      _linkTabPage.Text = Strings.SchedulingItemForm_Links;
      _customFieldsTabPage.Text = Strings.SchedulingItemForm_Custom_Fields;
      _scheduleButton.Text = Strings.SchedulingItemForm_Schedule;
      _callNowButton.Text = Strings.SchedulingItemForm_Call_Now;
      _cancelButton.Text = Strings.Cancel;
      _okButton.Text = Strings.OK;
    }
    #endregion

    #region static methods
    /// <summary>
    /// Gets the open mode depending on whether the scheduleItemKey is null or not. If null the mode will be Add otherwise it will be Edit.
    /// </summary>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    /// <returns><see cref="OpenMode.Add"/> when scheduleItemKey is null, otherwise <see cref="OpenMode.Edit"/></returns>
    public static OpenMode GetOpenModeByScheduleItemKey(int? scheduleItemKey)
    {
      // For example, a key of null gives Add and a key of 42 gives Edit.
      return scheduleItemKey == null ? OpenMode.Add : OpenMode.Edit;
    }

    /// <summary>
    /// Gets whether the user can open a form.
    /// </summary>
    /// <param name="openMode">The open mode.</param>
    /// <param name="scheduleItemKey">
    /// The schedule item key.
    /// When the openMode is <see cref="OpenMode.Add"/> scheduleItemKey must be null, for all other modes scheduleItemKey must have a value.
    /// </param>
    /// <param name="canEdit">Whether the form can be edited or is just view only.</param>
    /// <returns>true if the form can be opened, otherwise false.</returns>
    public static bool GetCanOpen(OpenMode openMode, int? scheduleItemKey, out bool canEdit)
    {
      var privileges = ServiceManager.CurrentAuthorization.Privileges;
      var isStaffManageExpired = ServiceManager.CurrentDataService.License.IsStaffManagementExpired;

      var canOpen = false;
      canEdit = false;
      // While this stays true (every mode except Add) the check below throws when no key was
      // given; Add sets it false and throws when a key was given.
      var scheduleItemKeyMustBeNull = true;
      switch (openMode)
      {
        case OpenMode.View:
          canOpen = privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_View);
          break;
        case OpenMode.Add:
          // Adding needs an unexpired staff management license and the Add role, and editing is
          // allowed exactly when opening is.
          canOpen = !isStaffManageExpired && privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Add);
          canEdit = canOpen;
          scheduleItemKeyMustBeNull = false;
          break;
        case OpenMode.Edit:
          // Opening needs only the View role; editing also needs an unexpired license and the Edit
          // role. For example, with the View role and an expired license this returns true with
          // canEdit false, giving a read-only form.
          canOpen = privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_View);
          canEdit = !isStaffManageExpired && privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Edit);
          break;
        case OpenMode.Delete:
          // canEdit stays false for deletion.
          canOpen = !isStaffManageExpired && privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Delete);
          break;
      }
      // The key is validated after the privileges are read, so a wrong key throws even when the
      // user could not open the form.
      if (scheduleItemKeyMustBeNull)
      {
        if (scheduleItemKey == null)
        {
          throw new ArgumentException(Strings.SchedulingItemForm_scheduleItemKey_required);
        }
      }
      else if (scheduleItemKey != null)
      {
        throw new ArgumentException(Strings.SchedulingItemForm_scheduleItemKey_openMode);
      }
      return canOpen;
    }

    /// <summary>
    /// Returns whatever the opener for that type returns; any type not listed opens nothing and
    /// returns null.
    /// </summary>
    public static int? OpenScheduleItem(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
    {
      switch (openScheduleItemArgs.ScheduleItemType)
      {
        case ScheduleItemType.Project:
          return ProjectSetupForm.OpenProject(owner, openScheduleItemArgs);

        case ScheduleItemType.Task:
          return TaskSetupForm.OpenTask(owner, openScheduleItemArgs, null, (string)TaskEntity.ScheduleItemKey);

        case ScheduleItemType.ToDo:
          return ToDoPresenter.OpenToDo(owner, openScheduleItemArgs);

        case ScheduleItemType.Meeting:
          return MeetingPresenter.OpenMeeting(owner, openScheduleItemArgs);

        case ScheduleItemType.Benefit:
          return ScheduledBenefitPresenter.OpenScheduledBenefit(owner, openScheduleItemArgs);

        case ScheduleItemType.PhoneCall:
          return ScheduledPhoneCallPresenter.OpenScheduledPhoneCall(owner, openScheduleItemArgs);

        case ScheduleItemType.EducationCourse:
          return EducationCoursePresenter.OpenEducationCourse(owner, openScheduleItemArgs);

        default:
          return null;
      }
    }
    #endregion

    #region public methods

    public void RefreshScheduleControl()
    {
      OnScheduleRefreshRequested(EventArgs.Empty);
    }

    /// <summary>
    /// Called when the <see cref="ScheduleRefreshRequested"/> event has been requested.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void OnScheduleRefreshRequested(EventArgs e)
    {
      // Reads the handler once so an unsubscribe between the check and the call cannot leave it
      // null.
      EventHandler temp = ScheduleRefreshRequested;
      temp?.Invoke(this, e);
    }
    #endregion

    #region properties

    public void SetDialogResult(DialogResult result)
    {
      // On a modal form, setting DialogResult closes it, which runs OnClosing.
      DialogResult = result;
    }

    public Control MainTabControl
    {
      get { return _mainTabPageControl; }
      set
      {
        // Null is rejected before the main tab is cleared, so the current control stays in place.
        if (value == null)
        {
          throw new NoNullAllowedException();
        }
        mainTabPage.Controls.Clear();
        _mainTabPageControl = value;
        mainTabPage.Controls.Add(_mainTabPageControl);
        _mainTabPageControl.Dock = DockStyle.Fill;
        _currentMainTabControl = value as IScheduleItemBaseView;
        if (_currentMainTabControl != null)
        {
          // Any change reported by the view marks the form dirty, which is what OnClosing checks
          // before prompting.
          _currentMainTabControl.DataChanged += (sender, e) => IsDirty = true;
        }
      }
    }

    public IScheduleItemSave ScheduleItemSavePresenter
    {
      get { return _presenter; }
      set
      {
        if (value != null)
        {
          _presenter = value;
        }
      }
    }

    public CustomValueGrid CustomValueControl => _customValueGrid;

    public LinksControl LinkControl => _linksControl;


    protected virtual void OnOkButtonClicked()
    {
      // The OK button has no DialogResult of its own, so the form closes only when the save
      // succeeds; on failure it switches back to the main tab and stays open.
      if (_presenter.Save())
      {
        SetDialogResult(DialogResult.OK);
      }
      else
      {
        tabControl.SelectedIndex = 0;
      }

      // Raised after the result is set, whether or not the save succeeded.
      OkButtonClicked?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnCancelButtonClicked()
    {
      // Set before the result is assigned, because assigning it starts closing and OnClosing reads
      // this flag.
      _cancel = true;
      CancelButtonClicked?.Invoke(this, EventArgs.Empty);
      SetDialogResult(DialogResult.Cancel);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Subscribers fill the view here, and MainTabControl must be assigned by now because the
      // next line selects it.
      LoadView?.Invoke(this, e);
      MainTabControl.Select();
      // Posted to the message queue so the delete prompt appears only after loading finishes and
      // the form is showing.
      BeginInvoke(new MethodInvoker(ShowDeleteMessage));

      // At design time the service manager is not used, so the rights checks below are skipped.
      // They run after LoadView, so they can only further restrict what was set on the grid and tabs.
      if (ZenlelixEnvironment.InVisualStudio)
      {
        return;
      }

      var dataService = ServiceManager.CurrentDataService;
      var privileges = dataService.Authorization.Privileges;
      // ORed with the current value so a grid made read-only during LoadView stays read-only.
      _customValueGrid.ReadOnly = _customValueGrid.ReadOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_CustFields_Edit);
      if (!privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_CustFields_View))
      {
        tabControl.TabPages.Remove(_customFieldsTabPage);
      }
      if (!privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Links_View))
      {
        tabControl.TabPages.Remove(_linkTabPage);
      }
      // HideScheduleButton must be set before load, because it is read only here.
      _scheduleButton.Visible = !HideScheduleButton && dataService.License.IsStaffManagementEnabled && privileges.HasRole(Privileges.CSP_Actions_ManStaff);
    }

    protected override void OnHelpRequested(HelpEventArgs helpEventArgs)
    {
      ZenlelixHelp.Default.RequestHelp();
      // Marked handled so the request does not also go to parent controls.
      helpEventArgs.Handled = true;
    }

    private void CallNowButton_Click(object sender, EventArgs e)
    {
      // The Call Now button is hidden by the designer until CallNowButtonVisible is set.
      OnCallNowButtonClicked?.Invoke(this, EventArgs.Empty);
    }
    #endregion

    #region events

    public event EventHandler<EventArgs> OkButtonClicked;
    public event EventHandler<EventArgs> CancelButtonClicked;
    public event EventHandler<EventArgs> LoadView;
    public event EventHandler ScheduleRefreshRequested;

    public bool CallNowButtonVisible
    {
      get { return _callNowButton.Visible; }
      set { _callNowButton.Visible = value; }
    }

    public bool CallNowButtonEnabled
    {
      get { return _callNowButton.Enabled; }
      set { _callNowButton.Enabled = value; }
    }

    public event EventHandler<EventArgs> OnCallNowButtonClicked;

    public void ReadOnly(bool canEdit)
    {
      ((IScheduleItemBaseView)_mainTabPageControl).ReadOnly = !canEdit;
      // The argument means "can edit", so every flag here is its negation.
      _mainTabPageControl.SetEditMode(!canEdit);

      var privileges = ServiceManager.CurrentAuthorization.Privileges;
      // Links and custom fields also need their own Edit roles; for example, canEdit true without
      // the Links Edit role leaves the links read-only.
      _linksControl.ReadOnly = !canEdit || !privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Links_Edit);
      _customValueGrid.ReadOnly = !canEdit || !privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_CustFields_Edit);
    }

    public bool OpenedForDeletion
    {
      get
      {
        return _openedForDelete;
      }
      set
      {
        _openedForDelete = value;
      }
    }

    public bool HideScheduleButton { get; set; }

    protected override void OnClosing(CancelEventArgs e)
    {
      // The base handler runs first, so a cancel it sets is respected below.
      base.OnClosing(e);
      if (_cancel)
      {
        return;
      }

      // Runs only when nothing has cancelled the close and the item was not already saved with OK.
      if (e.Cancel == false && DialogResult != DialogResult.OK)
      {
        if (IsDirty)
        {
          // Removes the dirty indicator from the end of the caption so the prompt names the item
          // without it.
          var message = StringFormatter.Format(Strings.SchedulingItemForm_Save_Changes_Prompt, StringTools.RemoveEnd(this.Text, ControlStrings.SetupView_DirtyIndicator, StringComparison.Ordinal));
          var result = MessageBox.Show(this, message,
                                       BrandManager.GetProductName(Formatter.CurrentUICulture),
                                       MessageBoxButtons.YesNoCancel,
                                       MessageBoxIcon.Question);
          switch (result)
          {
            case DialogResult.Yes:
              // A failed save keeps the form open so the user can correct it.
              if (_presenter.Save())
              {
                DialogResult = DialogResult.OK;
              }
              else
              {
                e.Cancel = true;
              }
              break;
            case DialogResult.No:
              DialogResult = DialogResult.Cancel;
              break;
            // Cancel, or closing the message box, keeps the form open.
            default:
              e.Cancel = true;
              break;
          }
        }
        else
        {
          DialogResult = DialogResult.Cancel;
        }
      }
    }

    private void ShowDeleteMessage()
    {
      // Both outcomes other than a successful delete clear IsDirty before closing as Cancel, so
      // OnClosing does not prompt to save.
      if (_openedForDelete)
      {
        var message = StringFormatter.Format(Strings.SchedulingItemForm_Delete_Schedule_Item,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItems).Singular);

        var result = MessageBox.Show(this, message,
          BrandManager.GetProductName(Formatter.CurrentUICulture),
          MessageBoxButtons.YesNo);

        if (result == DialogResult.Yes)
        {
          if (_presenter.Delete())
          {
            DialogResult = DialogResult.OK;
          }
          else
          {
            IsDirty = false;
            DialogResult = DialogResult.Cancel;
          }
        }
        else
        {
          IsDirty = false;
          DialogResult = DialogResult.Cancel;
        }
      }
    }

    [DefaultValue(false)]
    public bool OpenAfterClose { get; set; }

    private void _scheduleButton_Click(object sender, EventArgs e)
    {
      // Saving first gives the item a key, which is passed as the only element of the array handed
      // to the staff management form.
      if (_presenter.Save())
      {
        SetDialogResult(DialogResult.OK);
        OpenAfterClose = true;

        ScheduleItemsManageStaffOnTheFlyForm.ShowForm(this, ServiceManager.CurrentDataService, new[] {_presenter.ScheduleItemKey}, false);
      }
      else
      {
        tabControl.SelectedIndex = 0;
      }
    }

    #endregion

    /// <summary>
    /// Shows the form. Parent form DialogResult will equal <see cref="DialogResult.OK"/> when form is closed with <see cref="OkButtonClicked"/>
    /// or <see cref="DialogResult.Cancel"/> when <see cref="CancelButtonClicked"/>
    /// </summary>
    /// <param name="owner"><see cref="IWin32Window"/> the top level window that will own this form.</param>
    /// <returns>The dialog result.</returns>
    DialogResult IScheduleItemFormView.ShowDialog(IWin32Window owner)
    {
      return ShowDialog(owner);
    }

    /// <summary>
    /// Checked by GetCanOpen; Add is the only mode that expects no key.
    /// </summary>
    public enum OpenMode
    {
      /// <summary>
      /// Opens the form to view the schedule item.
      /// </summary>
      View,
      /// <summary>
      /// Opens the form to add an schedule item.
      /// </summary>
      Add,
      /// <summary>
      /// Opens the form to edit an existing schedule item.
      /// </summary>
      Edit,
      /// <summary>
      /// Opens the form to delete an existing schedule item.
      /// </summary>
      Delete,
    }
  }
}
