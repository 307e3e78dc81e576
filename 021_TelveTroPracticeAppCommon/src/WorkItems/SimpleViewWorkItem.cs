/*
 * Base work item that shows its simple view in the workspace named by WorkSpaceName each time it
 * is activated. Before showing the view, it asks the primary presenter to refresh its data. A
 * SimpleViewMemento records which smart part was active in "detailWorkspace" as a position index,
 * and OnRestore reactivates the smart part at that position.
 */
using System;
using Microsoft.Practices.CompositeUI.Collections;
using TelveTro.Common.Controls.CommonShell;

using TelveTro.Practice.AppCommon.SimpleView;

namespace TelveTro.Practice.AppCommon.WorkItems
{
    [CLSCompliant(false)]
    public abstract class SimpleViewWorkItem : BaseViewWorkItem
    {
        protected ISimpleView _simpleView;

        /// <summary>
        /// Set the workspace where the simple view will be displayed
        /// </summary>
        public abstract string WorkSpaceName { get; }

        protected override void OnActivated()
        {
            base.OnActivated();
            // Activation does nothing extra unless a workspace name is given and a view has been
            // assigned.
            if (WorkSpaceName != null && _simpleView != null)
            {
                // If "PrimaryPresenter" is not a SimplePresenter, the refresh is skipped but the
                // view is still shown.
                SimplePresenter presenter = Items["PrimaryPresenter"] as SimplePresenter;
                if (presenter != null) presenter.RefreshDataAfterActivate();
                Workspaces[WorkSpaceName].Show(_simpleView);
            }
        }

        /// <summary>
        /// WorkItem-Specific code should override this!
        /// </summary>
        protected virtual IMemento OnGetRestorationInformation()
        {
            if (Workspaces["detailWorkspace"] != null)
            {
                // Stores the active smart part's position in detailWorkspace's collection; -1
                // means there is no detailWorkspace.
                return new SimpleViewMemento(this.GetType(), Workspaces["detailWorkspace"].SmartParts.IndexOf(Workspaces["detailWorkspace"].ActiveSmartPart));
            }
            return new SimpleViewMemento(this.GetType(), -1);
        }
        protected virtual void OnRestore(IMemento memento)
        {
            SimpleViewMemento myMemento = memento as SimpleViewMemento;
            // -1 skips restoring. Otherwise the index selects by position in the current
            // SmartParts collection, not by identity.
            if (myMemento != null && myMemento.SmartPartIndex != -1 && Workspaces["detailWorkspace"] != null)
            {
                Workspaces["detailWorkspace"].Activate(Workspaces["detailWorkspace"].SmartParts[myMemento.SmartPartIndex]);
            }

        }
    }
    public class SimpleViewMemento : CommonMemento
    {
        /// <summary>
        /// Readonly and set only by the constructor, so a memento never changes after creation.
        /// </summary>
        private readonly int _smartPartIndex;
        public SimpleViewMemento(Type workItemType, int smartPartIndex)
            : base(workItemType)
        {
            _smartPartIndex = smartPartIndex;

        }
        public int SmartPartIndex
        {
            get { return _smartPartIndex; }
        }
    }

}
