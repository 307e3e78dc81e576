/*
 * Event data for a data update, with a flag telling handlers whether only the data needs
 * refreshing.
 */
using System;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class DataUpdatedEventArgs : EventArgs
    {
        public DataUpdatedEventArgs(bool refreshDataOnly)
        {
            RefreshDataOnly = refreshDataOnly;
        }

        public bool RefreshDataOnly {get;private set;}
    }
}
