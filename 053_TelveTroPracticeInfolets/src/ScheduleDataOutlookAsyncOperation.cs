/*
 * Runs in the background to read appointments, and tasks if asked, from Outlook, then turns them
 * into a schedule DataSet through ScheduleDataOutlook. Input carries the date range, a request
 * Guid that is echoed back in Output, and a flag for fetching tasks. Outlook errors do not stop
 * the work: each is logged, and only the first is kept and returned in Output beside whatever data
 * was gathered.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using TelveTro.Practice.Presentation.View.CalendarView;

namespace TelveTro.Practice.Infolets
{
    internal class ScheduleDataOutlookAsyncOperation :
        AsyncOperationEx<Tuple<TelveTro.Common.Dates.DateRange, Guid, bool>,
        Tuple<DataSet, Exception, Guid>>
    {
        public ScheduleDataOutlookAsyncOperation([NotNull] ISynchronizeInvoke target)
            : base(target)
        {
        }

        protected override void DoWork()
        {
            // Until the final assignment, Output holds an empty DataSet and the request Guid.
            Output = new Tuple<DataSet, Exception, Guid>(new DataSet { Locale = CultureInfo.InvariantCulture }, null, Input.Item2);

            var rawData = new DataSet { Locale = CultureInfo.InvariantCulture };

            // Without Outlook, rawData stays empty and GetData still builds an empty result.
            if (OutlookManager.IsOutlookInstalled)
            {
                this.GetAppointments(rawData);

                bool getTasks = this.Input.Item3;
                if (getTasks)
                {
                    GetTasks(rawData);
                }
            }

            var scheduleData = new ScheduleDataOutlook(ServiceManager.CurrentDataService, ServiceManager.CurrentAuthorization.StaffKey, this.Input.Item1);
            DataSet data = scheduleData.GetData(rawData);

            Output = new Tuple<DataSet, Exception, Guid>(data, this._firstError, this.Input.Item2);
        }

        /// <summary>
        /// Appointments are read before tasks, so an appointment failure takes precedence here.
        /// </summary>
        private Exception _firstError;

        private void GetTasks([NotNull] DataSet rawData)
        {
            DataSet tasks = null;
            try
            {
                // Only tasks whose status column is not "2" are requested.
                tasks = Tasks.Get(StringFormatter.Format("[{0}] <> {1}", Tasks.StatusColumn, "2"));
            }
            catch (OutlookComWrapperException outlookException)
            {
                Logger.Warning(outlookException);
                if (this._firstError == null)
                {
                    this._firstError = outlookException;
                }
            }

            if (tasks != null)
            {
                // On failure tasks stays null and nothing is merged, so the result is built from
                // appointments alone.
                rawData.Merge(tasks);
            }
        }

        private void GetAppointments([NotNull] DataSet rawData)
        {
            DataSet appointments = null;
            try
            {
                // The filter is built from the requested date range by the calendar screen.
                appointments = Appointments.Get(StaffCalendarBaseScreen.GenerateAppointmentFilter(this.Input.Item1), null);
            }
            catch (OutlookComWrapperException outlookException)
            {
                Logger.Warning(outlookException);
                if (this._firstError == null)
                {
                    this._firstError = outlookException;
                }
            }

            if (appointments != null)
            {
                rawData.Merge(appointments);
            }
        }
    }
}
