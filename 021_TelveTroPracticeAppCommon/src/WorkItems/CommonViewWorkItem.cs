/*
 * Records and restores where the user was in a context view. On activation, the primary presenter
 * refreshes its data, and the view is shown in the workspace the subclass names.
 * OnGetRestorationInformation stores two things in a ContextViewMemento: the active list key,
 * looked up by the presenter's primary key field, and the index of the active detail smart part.
 * OnRestore reads those back to reselect the list item and reactivate that smart part. Both
 * methods depend on a ContextPresenter stored in Items under "PrimaryPresenter" and on the
 * ContextView field.
 */
namespace TelveTro.Practice.AppCommon.WorkItems
{
    using System;
    using TelveTro.Common.Controls.CommonShell;
    using TelveTro.Common.Controls.SmartControls.UserControl;
    using TelveTro.Practice.AppCommon.ContextView;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.Collections;

    [CLSCompliant(false)]
    public abstract class ContextViewWorkItem : BaseViewWorkItem
    {
        /// <summary>
        /// This is shown on each activation and read for the active list key, but this class never
        /// assigns it.
        /// </summary>
        protected IContextView ContextView;
        /// <summary>
        /// Names the entry in Workspaces where OnActivated shows ContextView.
        /// </summary>
        public abstract string WorkSpaceName { get; }

        #region Protected Methods

        /// <summary>
        /// Activation work
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            ContextPresenter presenter = Items["PrimaryPresenter"] as ContextPresenter;

            // The refresh is skipped when either is missing, but the view is still shown below.
            if (presenter != null && ContextView != null)
            {
                presenter.RefreshDataAfterActivate();
            }

            this.Workspaces[WorkSpaceName].Show(ContextView);
        }

        protected virtual IMemento OnGetRestorationInformation()
        {
            // -1 means no detail smart part was recorded, and OnRestore checks for it before
            // reactivating.
            int smartPartIndex = -1;
            object contextListKey = null;

            ContextPresenter presenter = Items["PrimaryPresenter"] as ContextPresenter;

            if (presenter != null && ContextView != null)
            {
                contextListKey = ContextView.GetActiveKey(presenter.PrimaryKeyFieldName);

                if (Workspaces["detailWorkspace"] != null)
                {
                    // Zero-based position of the active smart part, so the third smart part gives
                    // 2.
                    smartPartIndex =
                        Workspaces["detailWorkspace"].SmartParts.IndexOf(Workspaces["detailWorkspace"].ActiveSmartPart);
                }
            }

            return new ContextViewMemento(GetType(), smartPartIndex, contextListKey);
        }

        protected virtual void OnRestore(IMemento memento)
        {
            ContextViewMemento savedState = memento as ContextViewMemento;

            ContextPresenter presenter = Items["PrimaryPresenter"] as ContextPresenter;

            // Without a memento of this type and a presenter, nothing is restored.
            if (savedState == null || presenter == null)
            {
                return;
            }

            if (savedState.ContextListKey != null)
            {
                ContextView.SelectListItem(presenter.PrimaryKeyFieldName, savedState.ContextListKey);
            }

            // An index of -1 leaves the detail workspace's current smart part in place.
            if (Workspaces["detailWorkspace"] != null && savedState.SmartPartIndex != -1)
            {
                Workspaces["detailWorkspace"].Activate(Workspaces["detailWorkspace"].SmartParts[savedState.SmartPartIndex]);
            }
        }

        #endregion
    }

    /// <summary>
    /// ContextViewMemento
    /// </summary>
    public class ContextViewMemento : SimpleViewMemento
    {
        /// <summary>
        /// Primary key value of the list item that was active when the memento was made.
        /// </summary>
        readonly object _contextListKey;

        /// <summary>
        /// Initializes a new instance of the ViewMemento class.
        /// </summary>
        /// <param name="workItemType"></param>
        /// <param name="smartPartIndex"></param>
        /// <param name="contextListKey"></param>
        public ContextViewMemento(System.Type workItemType, int smartPartIndex, object contextListKey) : base(
            workItemType, smartPartIndex)
        {
            _contextListKey = contextListKey;
        }

        /// <summary>
        /// When this is null, OnRestore skips reselecting the list item.
        /// </summary>
        public object ContextListKey
        {
            get { return _contextListKey; }
        }
    }
}
