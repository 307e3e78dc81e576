using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Timers;
using Timer = System.Windows.Forms.Timer;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.WebService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Core.Facade
{
   /// <summary>
   /// Polls on a cron schedule for new notifications of the current staff member and queues them
   /// for desktop pop-ups, shown one per queue tick.
   /// </summary>
   public class ToastNotificationCronTask : CronTaskChime, IDisposable
   {
      #region Private Members

      /// <summary>
      /// Only events created after this instant are fetched, so notifications older than the task's
      /// start never pop up.
      /// </summary>
      private DateTime _lastCheckedDateTime   = DateTime.UtcNow;

      private readonly int _period;

      private Control _control;

      private Timer _queueTimer;

      /// <summary>
      /// Static, so every new instance replaces the queues of earlier ones.
      /// </summary>
      private static Queue<string> _notificationTextQueue;

      private static Queue<string> _systemNotificationTextQueue;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructor. Create and start cron task and check to see if there are and 
      /// notifications that need to pop up.
      /// </summary>
      /// <param name="control">Parent control, which is used to determine the brand of the icon to show</param>
      public ToastNotificationCronTask(Control control)
      {
         // Create a timer for the text queue.
         _queueTimer = new Timer();
         _queueTimer.Tick += QueueTimerTick;
         _queueTimer.Interval = 1000; // Seconds to wait before showing popup
         _queueTimer.Start();

         // Create queues
         _notificationTextQueue = new Queue<string>();
         _systemNotificationTextQueue = new Queue<string>();

         // Period in seconds, default 60, lower bound 5; if the setting cannot be applied the task
         // is disabled and no control is kept.
         if (!ReminderGeneratorCronTask.SetValueFromAppConfig("NotificationDesktopAlertCheckSeconds", 60, 5, ref _period))
         {
            DisableTaskPermanently();
            return;
         }

         _control = control;

         // First check runs 20 seconds after start, then every period.
         NextFireTime = DateTime.Now.AddSeconds(20);
      }
      #endregion

      /// <summary>
      /// Handle the timer tick events in the queue.
      /// </summary>
      private void QueueTimerTick(object sender, EventArgs e)
      {
         // Check system queue first
         if (_systemNotificationTextQueue.Count > 0)
         {
            // Show and dequeue the next system notification from the queue.
            string queueText = _systemNotificationTextQueue.Dequeue();

            var form = _control as Form;
            if (form != null && form.Icon != null)
            {
               ToastWindow.ToastIcon = new Icon(SystemIcons.Warning, 16, 16);
            }
            ToastWindow.SetColors(SystemColors.Info, SystemColors.Info);
            ToastWindow.ShowToast(GlossaryTerms.Instance.Translate(queueText), null, null, 125, 260, true);
         }
         // Check if a popup is currently showing
         else if (!ToastWindow.IsShowing && _notificationTextQueue.Count > 0)
         {
            // Show and dequeue the next notification in the queue.
            ShowToast(_notificationTextQueue.Dequeue());
         }
      }

      public override void ComputeNextFireTime(DateTime baseTime)
      {
         NextFireTime = baseTime.AddSeconds(_period);
      }

      /// <summary>
      /// Pop up the toast with the desired brand's icon
      /// </summary>
      private void ShowToast(string text)
      {
         var form = _control as Form;
         if (form != null && form.Icon != null)
         {
            ToastWindow.ToastIcon = new Icon(form.Icon, 24, 24);
         }

         ToastWindow.SetColors(Color.LightGray, Color.White);
         ToastWindow.ShowToast(GlossaryTerms.Instance.Translate(text), null, null, 125, 260, 
             7, UserPreferences.Instance.ShowDesktopNotificationsUntilClosed);
      }

      // By default, <see cref="FormsCronTask.TaskAction"/> calls BeginInvoke,
      // so everything here is done in the same invoked method to avoid
      // cross-threading exceptions.
      protected override void TaskAction()
      {
         // Check for Notifications.
         IDataService dataService = ServiceManager.CurrentDataService;

         var systemEventField = new FieldReference("recorded_event__is_system_event");
         // Since System CanvasPortal entries are hidden on Notification Portlet, hide those here also.
         Expression systemExp = UserPreferences.Instance.EnableDesktopAlertsForNotifications
                                   ? null
                                   : systemEventField == true;

         // select the staff keys that aren't hidden by the staff filter and that haven't been dismissed
         var entity = Entities.RecordedEventNotificationStaffPortlet.DropAllBut(Fields.RecordedEventText, Fields.RecordedEventDetails,
            Fields.RecordedEventEventTypeKey, Fields.StaffKey,
            Fields.DismissedDateUtc, Fields.RecordedEventCreateDateUtc, systemEventField).Restrict(
            (Fields.StaffKey == dataService.Authorization.StaffKey)
            & systemExp
            & Fields.DismissedDateUtc.IsNull()
            & (Fields.RecordedEventCreateDateUtc > _lastCheckedDateTime)
            );

         DataTable dataTable = dataService.QueryTable(entity);
         if (dataTable != null)
         {
            foreach (DataRow row in dataTable.Rows)
            {
               string details = row.Field<string>("recorded_event__details");
               string localizedText = RecordedEventDetailsInfoHelpers.GetLocalizedText(details, Formatter.CurrentCulture, Formatter.CurrentUICulture);
               // Localized details win; otherwise the raw event text is shown untranslated.
               string textToSend = !string.IsNullOrEmpty(localizedText) ? 
                  GlossaryTerms.Instance.Translate(localizedText) :
                  (string)row["recorded_event__text"];
               if ((bool)row[systemEventField.Name])
               {
                  _systemNotificationTextQueue.Enqueue(textToSend);
               }
               else
               {
                  _notificationTextQueue.Enqueue(textToSend);
               }
            }
         }
         // Set after the query, so events created while it runs may never be fetched.
         _lastCheckedDateTime = DateTime.UtcNow;
      }

      #region IDisposable Members

      public void Dispose()
      {
      }
      #endregion
   }
}
