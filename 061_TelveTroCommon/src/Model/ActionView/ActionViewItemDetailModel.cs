/*
 * Keeps a dirty flag for an item detail model and publishes a workspace-scoped Cab event whenever
 * the flag actually changes. Cab event subscriptions can set the flag or suspend and resume
 * changes, and while suspended every assignment to IsDirty is dropped rather than queued. The
 * enable-state callback is stored as a delegate and invoked on request.
 */
using System;
using TelveTro.Common.Model.SetupView.ItemDetailControl;
using TelveTro.Common.Models;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.ActionView
{
    public class ActionViewItemDetailModel : ModelBase, IItemDetailModel
    {
        private bool _isDirty;
        private bool _suspendDirtyFlagChanges;

        public ActionViewItemDetailModel()
        {
            // Defaults to true; callers may switch it off after construction.
            SetDirtyOnControlValueChanged = true;
        }

        [EventPublication("Dirty flag changed", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<bool>> CabDirtyFlagChanged;

        public void SetDirtyFlag(bool dirty)
        {
            IsDirty = dirty;
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // While suspended the new value is discarded, so resuming does not replay a change
                // made in between.
                if (_suspendDirtyFlagChanges)
                {
                    return;
                }

                // The event fires only on a real change; setting the same value twice raises it
                // once.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    var handler = CabDirtyFlagChanged;
                    if (handler != null)
                    {
                        handler(this, new DataEventArgs<bool>(value));
                    }
                }
            }
        }

        [EventSubscription("Suspend dirty flag changes")]
        public void SuspendDirtyFlagChanges(object sender, EventArgs e)
        {
            _suspendDirtyFlagChanges = true;
        }

        [EventSubscription("Resume dirty flag changes")]
        public void ResumeDirtyFlagChanges(object sender, EventArgs e)
        {
            _suspendDirtyFlagChanges = false;
        }

        [EventSubscription("Set dirty flag")]
        public void CabSetDirtyFlag(object sender, DataEventArgs<bool> e)
        {
            IsDirty = e.Data;
        }

        public bool SetDirtyOnControlValueChanged { get; set; }

        public Action<bool, bool> UpdateViewEnabledState { get; set; }

        public void InvokeUpdateViewEnabledState(DataEventArgs<bool> e)
        {
            var handler = UpdateViewEnabledState;
            if (handler != null)
            {
                // Forwards the event data as the first argument and passes false as the second.
                handler(e.Data, false);
            }
        }
    }
}
