namespace TelveTro.Common.Services
{
    using System;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.WinForms;

    using TelveTro.Common.Services.Cab;

    /// <summary>
    /// Provides a default implementation of the <see cref="IWorkItemActivationService" />
    /// interface
    /// </summary>
    /// <seealso cref="Microsoft.Practices.CompositeUI.IWorkItemActivationService" />
    public class CancelableWorkItemActivationService : IWorkItemActivationService
    {
        /// <summary>
        /// Serializes ChangeStatus so that two activations started back to back cannot interleave
        /// their deactivate and swap steps.
        /// </summary>
        private readonly object syncroot = new object();

        /// <summary>
        /// This event is raised when the CAB state changes
        /// </summary>
        [EventPublication("General/activeworkitemchanged", PublicationScope.Global)]
        public event EventHandler<ActiveWorkItemChangedEventArgs> CabActiveWorkItemChanged;

        /// <summary>
        /// Non-null only while ChangeStatus is inside its try block; the finally resets it to null
        /// on every exit path.
        /// </summary>
        private WorkItem _inProcessOfActivatingNewWorkItem;
        private WorkItem _activeWorkItem;

        /// <summary>
        /// Gets the active work item.  This could well be the root work item that was created first when the
        /// application was launched.
        /// </summary>
        /// <value>The active work item.</value>
        public WorkItem ActiveWorkItem
        {
            get { return _activeWorkItem; }
            private set
            {
                // The event fires only when the new value is non-null, so clearing the active work
                // item never notifies subscribers.
                WorkItem previousWorkItem = _activeWorkItem;
                _activeWorkItem = value;

                if (_activeWorkItem != null)
                {
                    if (CabActiveWorkItemChanged != null)
                    {
                        // Published globally through the event broker under
                        // "General/activeworkitemchanged", so any subscriber in the tree receives
                        // the old and new work items.
                        CabActiveWorkItemChanged(this, new ActiveWorkItemChangedEventArgs(previousWorkItem, _activeWorkItem));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a work item to terminate after active work item gets activated.
        /// </summary>
        public WeakReference WorkItemToTerminate { get; set; }

        /// <summary>
        /// When another work item is trying to activate, but this work item isn't done getting
        /// ready (tie up the first click of the cab), use this property so the <see cref="BaseShellForm"/>
        /// can activate once the other work item is done.
        /// </summary>
        public WorkItem InProcessOfActivatingNewWorkItem
        {
            get { return _inProcessOfActivatingNewWorkItem; }
        }

        /// <summary>
        /// Gets or sets a delegate that will be called to determine if it is okay to turn off the specified work item.
        /// </summary>
        /// <value>The delegate.</value>
        public Func<Type, Type, bool> CanContinueWithWorkItemActivation { get; set; }

        /// <summary>
        /// Changes the active work item -> Even though we are using a CancelableWorkItemActivationService, we still want
        /// to prevent re-entrancy.  If there are two controls on the shell that are kicking off workItems via critalizing an event
        /// like a click event, the second work item will get kicked off before the first has been able to come up.  The base shell form must
        /// keep track of the second workitem and force it to activate when the sequence is done. (That is why this class is needed.)
        /// </summary>
        /// <param name="newWorkItem">The new work item.</param>
        public void ChangeStatus(WorkItem newWorkItem)
        {
            lock (syncroot)
            {
                // Work items flagged through SetWorkItemToBeExcludedDuringManagement never become
                // active here and leave the current one untouched.
                if (newWorkItem.ExcludeWorkItemDuringManagement())
                {
                    return;
                }

                WorkItem current = ActiveWorkItem;
                // Re-activating the current item, or a call for an item not in the Activating
                // state, is ignored so the event is not raised twice.
                if (newWorkItem == ActiveWorkItem
                    || newWorkItem.Status != WorkItemStatus.Activating)
                {
                    return;
                }

                try
                {
                    _inProcessOfActivatingNewWorkItem = newWorkItem;

                    // With no active item, or one already terminated, there is nothing to veto or
                    // deactivate, and the new item is taken directly.
                    if (ActiveWorkItem != null &&
                        ActiveWorkItem.Status != WorkItemStatus.Terminated)
                    {
                        if (CanContinueWithWorkItemActivation != null)
                        {
                            // The veto delegate gets the current and requested work item types;
                            // false cancels the switch unless the current item's state carries the
                            // continue-anyway topic.
                            if (!CanContinueWithWorkItemActivation(ActiveWorkItem.GetType(), newWorkItem.GetType()))
                            {
                                if (!ContinueAnyway(newWorkItem))
                                {
                                    // the new user interface controls for the new WorkItem have already been created
                                    // so they must be released here before they are exited.
                                    return;
                                }
                            }
                        }

                        // Deactivate can leave the old item still in the Activating state; that is
                        // treated as a refusal, subject to the same continue-anyway override.
                        ActiveWorkItem.Deactivate();
                        if (ActiveWorkItem.Status == WorkItemStatus.Activating)
                        {
                            if (!ContinueAnyway(newWorkItem))
                            {
                                return;
                            }
                        }

                        // Detaches the old item's control activation service from its work item;
                        // the cast assumes the registered service is a ControlActivationService.
                        IControlActivationService currentControlActService = (IControlActivationService)ActiveWorkItem.Services.Get<IControlActivationService>();
                        ((ControlActivationService)currentControlActService).WorkItem = null;
                    }

                    // Setting ActiveWorkItem raises CabActiveWorkItemChanged while the lock is
                    // still held.
                    ActiveWorkItem = newWorkItem;
                    WorkItemToTerminate = null;
                    // The previous item is queued for termination only if it is not the root and
                    // is not already Terminated; it is held weakly so this service keeps nothing alive.
                    if (current != null
                        && current != current.RootWorkItem
                        && current.Status != WorkItemStatus.Terminated)
                    {
                        WorkItemToTerminate = new WeakReference(current);
                    }
                }
                finally
                {
                    _inProcessOfActivatingNewWorkItem = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the active item's state holds the continue-anyway topic;
        /// otherwise the requested item is deactivated so its already created controls are
        /// released, and false is returned.
        /// </summary>
        private bool ContinueAnyway(WorkItem item)
        {
            if (ActiveWorkItem.State["topic://continueactivatingnewworkitemanyways"] == null)
            {
                item.Deactivate();
                return false;
            }

            return true;
        }
    }
}
