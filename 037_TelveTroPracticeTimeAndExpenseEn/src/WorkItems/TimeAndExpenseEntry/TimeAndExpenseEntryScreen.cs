/*
 * Hosts the time and expense work item inside an application screen. The constructor creates a
 * child work item and registers the tab workspace with it. Load, show, visible, changing, refresh
 * and translation each hand the current LinkInfo or the call on to that work item. Leaving the
 * screen first saves the current record. It then looks up sheet entries of the signed-in staff
 * that carry a timer, and asks whether to stop, show or keep those timers, which can cancel the
 * change. On becoming visible, the screen restores the tab, the result limits and the sheet entry
 * named in LinkInfo.
 */
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using System.Windows.Forms;
  using TelveTro.Common;
  using TelveTro.Common.Controls;
  using TelveTro.Common.Controls.IUI;
  using TelveTro.Common.Controls.VistaStyleTaskDialog;
  using TelveTro.Common.Model;
  using TelveTro.Practice.Presentation.ActiveTimers;
  using TelveTro.Practice.Presentation.Setup;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.Settings;

  [Screen("Time & Expense Entry Screen", typeof(TimeExpenseEntryLinkInfo), "tbd", false, true, true)]
  public partial class TimeAndExpenseEntryScreen : ApplicationScreenBase
  {
    #region Fields (1)

      /// <summary>
      /// Created once in the constructor and shared by every lifecycle hook below.
      /// </summary>
      private readonly TimeAndExpenseWorkItem _timeAndExpenseWorkItem;

    #endregion Fields

    #region Constructors (1)

      public TimeAndExpenseEntryScreen()
      {
        InitializeComponent();

        // The workspace key and ViewsWorkSpaceName must use the same string, so the work item's
        // views land in detailWorkspace.
        _timeAndExpenseWorkItem = SetupControl.WorkItem.WorkItems.AddNew<TimeAndExpenseWorkItem>();
        _timeAndExpenseWorkItem.Workspaces.Add(detailWorkspace, "_detailWorkspace");
        _timeAndExpenseWorkItem.ViewsWorkSpaceName = "_detailWorkspace";
        // The "as" cast yields null when LinkInfo is not a TimeExpenseEntryLinkInfo. Load and
        // OnShowScreen assign it again later.
        _timeAndExpenseWorkItem.LinkInfo = LinkInfo as TimeExpenseEntryLinkInfo;
      }

    #endregion Constructors

    #region Methods (9)

      private void TimeAndExpenseEntryScreen_Load(object sender, EventArgs e)
      {
        // Wired to the Load event in the designer; it runs the work item after taking the latest
        // link.
        _timeAndExpenseWorkItem.LinkInfo = LinkInfo as TimeExpenseEntryLinkInfo;
        _timeAndExpenseWorkItem.Run();
      }

      protected override void OnShowScreen()
      {
        // The link is updated before RefreshDefaults and Activate so both see the link being
        // shown.
        _timeAndExpenseWorkItem.LinkInfo = LinkInfo as TimeExpenseEntryLinkInfo;
        _timeAndExpenseWorkItem.RefreshDefaults();
        _timeAndExpenseWorkItem.Activate();
        base.OnShowScreen();
      }

      protected override void OnScreenChanging(ScreenChangingEventArgs e)
      {
        // The target screen's LinkInfo is adopted and handed to the work item before any save or
        // timer check.
        LinkInfo = e.Screen.LinkInfo;
        _timeAndExpenseWorkItem.GetLinkInfo(LinkInfo as TimeExpenseEntryLinkInfo);
        base.OnScreenChanging(e);
        // A save is tried only if the base did not cancel. A failed save blocks the change.
        if (!e.Cancel)
        {
          if (_timeAndExpenseWorkItem.SaveCurrentRecord() == false)
          {
            e.Cancel = true;
          }
        }

        // Timer checks run only while the change is still allowed.
        if (!e.Cancel)
        {
          IDataService dataService = ServiceManager.CurrentDataService;
          // Selects entries of the logged-in staff with a non-null TimerKey and keeps only that
          // column. That is why the code below reads column 0 as the int timer key.
          var tableRecordsQuery = Entities.SheetEntry
            .Restrict(
              ((Fields.StaffKey == dataService.Authorization.StaffKey)
              & (Fields.TimerKey.IsNotNull()))
            )
            .DropAllBut(Fields.TimerKey);

          var runningTimerTable = dataService.QueryTable(tableRecordsQuery);

          // With no running timers the change goes ahead without a prompt.
          if (runningTimerTable.Rows.Count > 0)
          {
            ShowRunningTimersDialog(e, runningTimerTable.Rows.Cast<DataRow>().Select(r => r.Field<int>(0)));
          }
        }
      }

      private void ShowRunningTimersDialog(ScreenChangingEventArgs e, IEnumerable<int> runningTimers)
      {
        var result = VistaStyleTaskDialog.ShowOptionalPrompt(FindForm(), "T&EE_Timer_Running_Vista_Style", dialog =>
        {
          dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
          dialog.BoxIcon = Images.Loader.LoadImage("information");
          // The timer count picks the pluralized resource form, for example 1 timer versus 3
          // timers.
          dialog.InstructionText = Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, runningTimers.Count(), "TimeAndExpenseEntryScreen_LeavingScreenHasRunningTimersPrompt", Formatter.CurrentUICulture);
          dialog.PromptText = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_PromptText;
          dialog.TaskButtons = new[]
          {
            new VistaStyleTaskDialog.TaskButton("LeaveTimersRunning")
            {
              Text = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_LeaveTimersRunningButton
            },
            new VistaStyleTaskDialog.TaskButton("StopTimers")
            {
              Text = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_StopRunningTimersButton,
              InitialFocus = true
            },
            new VistaStyleTaskDialog.TaskButton("ShowTimers")
            {
              Text = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_ShowAllTimersButton,
              DisableWhenDontShowAgainChecked = true
            }
          };

          // Cancel is the only common button. Cancel, or any key other than the three task
          // buttons, ends in the last branch below, which cancels the change.
          dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;
          dialog.DontShowAgainVisible = true;
          dialog.DontShowAgainText = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_DontShowAgainText;
        });

        if (result.TaskButtonResultKey == "StopTimers")
        {
          // Every timer gets a stop attempt even after one fails. The &= keeps false once any stop
          // fails, so true, false, true gives false. The change is not cancelled here; only a
          // message is shown.
          bool allTimersStoppedSuccessfully = true;
          foreach (int timerKey in runningTimers)
          {
            allTimersStoppedSuccessfully &= ActiveTimerManager.Instance.StopTimer(timerKey, this);
          }

          if (!allTimersStoppedSuccessfully)
          {
            MessageBox.Show(FindForm(), TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_ShowRunningTimersDialog_StoppingTimersError,
              BrandManager.GetProductName(Formatter.CurrentUICulture));
          }
        }
        else if (result.TaskButtonResultKey == "ShowTimers")
        {
          // The change is cancelled only if the screen is closing. First() has a key to use
          // because the dialog appears only when rows exist.
          e.Cancel = IsClosing;
          ActiveTimerManager.Instance.ExposeTimerForm(runningTimers.First(), false);
        }
        else if (result.TaskButtonResultKey != "LeaveTimersRunning")
        {
          // This covers Cancel and any unmatched result key.
          e.Cancel = true;
        }
      }

      protected override void OnScreenVisible()
      {
        base.OnScreenVisible();
        var linkInfo = _timeAndExpenseWorkItem.LinkInfo;
        // A negative index means no tab was requested, so the user's preferred startup tab is
        // opened instead.
        if (linkInfo.TabSelectedIndex >= 0)
        {
          _timeAndExpenseWorkItem.ActivateEntryTab(linkInfo.TabSelectedIndex);
        }
        else
        {
          _timeAndExpenseWorkItem.ActivateEntryTab(UserPreferences.Instance.EntryStartupTab);
        }

        // Each view is looked up by item key and may be absent. Its limit comes from the link, or
        // is reset when the link has none.
        var overviewView = _timeAndExpenseWorkItem.Items.Get<OverviewView>("OverviewTab");
        if (overviewView != null)
        {
          if (linkInfo.OverviewResultLimit.HasValue)
          {
            overviewView.RestoreResultLimit(linkInfo.OverviewResultLimit.Value);
          }
          else
          {
            overviewView.ResetResultLimit();
          }
        }

        var reviewView = _timeAndExpenseWorkItem.Items.Get<ReviewView>("ReviewTab");
        if (reviewView != null)
        {
          if (linkInfo.ReviewResultLimit.HasValue)
          {
            reviewView.RestoreResultLimit(linkInfo.ReviewResultLimit.Value);
          }
          else
          {
            reviewView.ResetResultLimit();
          }
        }

        // A key of zero or below becomes null. For example, 0 gives RefreshData(null) and 42 gives
        // RefreshData(42).
        _timeAndExpenseWorkItem.RefreshData(linkInfo.TimeExpenseControlLinkInfo.SheetEntryKey <= 0 ? (int?)null : linkInfo.TimeExpenseControlLinkInfo.SheetEntryKey);
        _timeAndExpenseWorkItem.OnScreenVisible();
      }
      #endregion Methods

      #region Translation

      public override void PerformTranslation()
      {
          // The header label repeats the title. The work item is translated before the base
          // translation runs.
          Text = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_Title;
          outlookNavPaneHeaderLabel1.Text = Text;
          _timeAndExpenseWorkItem.PerformTranslation();
          base.PerformTranslation();
      }

      #endregion

      #region Public Interface Implemented

      /// <summary>
      /// Called by the UI framework to refresh all the data in the current screen.
      /// </summary>
      public override void RefreshData()
      {
        // Data reloads only after a successful save, so a failed save keeps unsaved edits.
        // base.RefreshData runs either way.
        if (_timeAndExpenseWorkItem.SaveCurrentRecord())
        {
          _timeAndExpenseWorkItem.RefreshData(null);
        }

        base.RefreshData();
      }
    #endregion
  }
}
