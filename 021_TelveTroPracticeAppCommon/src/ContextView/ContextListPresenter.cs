/*
 * Provides the presenter that ContextList calls back into. It offers overridable no-op hooks for
 * grid layout, row setup and translation, and passes edit-mode and leave-record requests on to its
 * ContextPresenter. ContextListPresenter adds nothing to the base.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.UserControl;

namespace TelveTro.Practice.AppCommon.ContextView
{
    [System.CLSCompliant(false)]
    public class ContextListPresenterBase : PresenterBase
    {
        public ContextListPresenterBase(SmartUserControl smartPart)
            : base(smartPart) { }

        /// <summary>
        /// Must be set before RowDoubleClickedEnterEditMode or OkayToMoveToNewRow runs, since both
        /// call it directly.
        /// </summary>
        public ContextPresenter ContextPresenter { get; set; }

        public virtual void InitializeLayout(UltraGrid grid)
        { }

        public virtual void InitializeRow(UltraGridRow grid)
        { }

        public virtual void PerformTranslation(UltraGrid grid)
        { }

        internal void RowDoubleClickedEnterEditMode()
        {
            this.ContextPresenter.EnterEditMode();
        }

        internal bool OkayToMoveToNewRow()
        {
            return this.ContextPresenter.OkayToLeaveCurrentRecord();
        }
    }

    [System.CLSCompliant(false)]
    public class ContextListPresenter : ContextListPresenterBase
    {
        public ContextListPresenter(SmartUserControl smartPart)
            : base(smartPart) { }
    }
}
