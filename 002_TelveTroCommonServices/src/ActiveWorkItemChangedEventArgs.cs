namespace TelveTro.Common.Services
{
    using System;

    using Microsoft.Practices.CompositeUI;

    /// <summary>
    /// This event handler is passed when the active work item changes within the CAB.
    /// </summary>
    public class ActiveWorkItemChangedEventArgs : EventArgs
    {
        /// <summary>
        /// OldWorkItem is the previous active work item and can be null on the first activation;
        /// NewWorkItem is never null when raised from the activation service.
        /// </summary>
        public ActiveWorkItemChangedEventArgs(WorkItem oldWorkItem, WorkItem newWorkItem)
        {
            OldWorkItem = oldWorkItem;
            NewWorkItem = newWorkItem;
        }

        public WorkItem OldWorkItem { get; private set; }

        public WorkItem NewWorkItem { get; private set; }

    }
}
