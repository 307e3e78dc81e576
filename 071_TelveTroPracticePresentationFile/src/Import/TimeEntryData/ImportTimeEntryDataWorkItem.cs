/*
 * Runs the time entry import as a work item: on start it builds a presenter and a view, hands the
 * view to the presenter so its events are wired, and shows the view. The workspace name is a fixed
 * shell deck name unless UseSimpleViewAsOriginatingView is set false, in which case the settable
 * ViewsWorkSpaceName is used. The memento members return a fixed title and pass restore calls to
 * OnGetRestorationInformation and OnRestore.
 */
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;

using TelveTro.Practice.AppCommon.WorkItems;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
    public class ImportTimeEntryDataWorkItem:SimpleViewWorkItem, IMementoWorkItem
    {
        string _viewsWorkSpaceName;

        protected override void OnRunStarted()
        {
            base.OnRunStarted();
            ImportTimeEntryDataPresenter importTimeEntryDataPresenter = new ImportTimeEntryDataPresenter();
            ImportTimeEntryDataView importTimeEntryDataView = new ImportTimeEntryDataView();
            // The view must be assigned before Show, because LoadView fires during the form's load
            // and needs the presenter's handler attached.
            importTimeEntryDataPresenter.ImportTimeEntryDataView = importTimeEntryDataView;
            // Show is modeless, so this returns while the dialog is still open.
            importTimeEntryDataView.Show();
        }

        public override string WorkSpaceName
        {
            get
            {
                if (UseSimpleViewAsOriginatingView)
                {
                    return "_shellDeckWorkspace";
                }

                return ViewsWorkSpaceName;
            }
        }

        public string ViewsWorkSpaceName
        {
            get
            {
                return _viewsWorkSpaceName;
            }
            set
            {
                _viewsWorkSpaceName = value;
            }
        }

        /// <summary>
        /// Defaults to true, so WorkSpaceName gives the shell deck name until this is set false.
        /// </summary>
        private bool _useSimpleViewAsOriginatingView = true;
        public bool UseSimpleViewAsOriginatingView
        {
            get
            {
                return _useSimpleViewAsOriginatingView;
            }
            set
            {
                _useSimpleViewAsOriginatingView = value;
            }
        }

        #region IMementoWorkItem Members

        string IMementoWorkItem.Title
        {
            get
            {
                return Strings.ImportTimeEntryDataWorkItem_Title;
            }
        }

        IMemento IMementoWorkItem.GetRestorationInformation()
        {
            return OnGetRestorationInformation();
        }

        void IMementoWorkItem.Restore(IMemento memento)
        {
            OnRestore(memento);
        }

        #endregion
    }
}
