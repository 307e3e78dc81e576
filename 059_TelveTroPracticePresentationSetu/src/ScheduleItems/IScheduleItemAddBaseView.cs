/*
 * Defines an add view that shows errors, commits pending edits, signals loading and exposes its
 * underlying DataSet.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduleItemAddBaseView
    {
        event EventHandler<EventArgs> OnLoadView;
        void DisplayError(string errorInformation);
        void EndCurrentEdit();

        DataSet UnderlyingDataSet { get; }
    }
}
