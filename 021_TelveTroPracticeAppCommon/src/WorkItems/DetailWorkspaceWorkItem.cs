using System;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.UserControl;
namespace TelveTro.Practice.AppCommon.WorkItems
{
    public abstract class DetailWorkspaceWorkItem : WorkItem
    {
        /// <summary>
        /// Find the detail workspace either in this workitem or in a parent workitem.
        /// To do this, find the topmost workitem that has a "detailWorkspace" workspace.
        /// </summary>
        /// <returns></returns>
        public WorkItem FindCorrectWorkItem()
        {
            return FindCorrectWorkItem("detailWorkspace");
        }

        /// <summary>
        /// Find the detail workspace either in this workitem or in a parent workitem.
        /// To do this, find the topmost workitem that has a workspace with the given name.
        /// </summary>
        /// <param name="detailWorkspaceName"></param>
        /// <returns></returns>
        public WorkItem FindCorrectWorkItem(string detailWorkspaceName)
        {
            WorkItem current = this;
            WorkItem topMostWorkItem = this;
            // The walk stops at the first ancestor lacking the named workspace, so a workitem
            // higher up that has it again past a gap is never reached.
            while (current != null && current.Workspaces.Contains(detailWorkspaceName))
            {
                topMostWorkItem = current;
                current = current.Parent;
            }
            // When this workitem itself lacks the workspace, the loop never runs and this workitem
            // is returned anyway, so callers still get a result and fail later on the lookup.
            return topMostWorkItem;
        }

        #region AddToView

        /// <summary>
        /// Add a smart part that will be displayed as a tab in the detailWorkspace
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemId"></param>
        /// <param name="tabText"></param>
        /// <param name="activateTab"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        protected T AddTabToView<T>(string itemId, string tabText, bool activateTab, PresenterBase presenter) where T : SmartUserControl
        {
            // Tabs are shown with TabSmartPartInfo so activateTab decides whether the new tab
            // takes focus.
            return AddSmartPartToView_IMPL<T>(itemId, tabText, true, activateTab, presenter, "detailWorkspace");
        }
        protected T AddTabToView<T>(string itemId, string tabText, bool activateTab, PresenterBase presenter, string detailWorkspaceName) where T : SmartUserControl
        {
            return AddSmartPartToView_IMPL<T>(itemId, tabText, true, activateTab, presenter, detailWorkspaceName);
        }

        /// <summary>
        /// Add a smart part that will be displayed as a tab in the detailWorkspace
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemId"></param>
        /// <param name="tabText"></param>
        /// <param name="activateTab"></param>
        /// <returns></returns>
        protected T AddTabToView<T, P>(string itemId, string tabText, bool activateTab) where T : SmartUserControl where P : PresenterBase, new()
        {
            return AddSmartPartToView_IMPL<T, P>(itemId, tabText, true, activateTab,  "detailWorkspace");
        }
        protected T AddTabToView<T, P>(string itemId, string tabText, bool activateTab, string detailWorkspaceName) where T : SmartUserControl where P : PresenterBase, new()
        {
            return AddSmartPartToView_IMPL<T, P>(itemId, tabText, true, activateTab, detailWorkspaceName);
        }

        /// <summary>
        /// Add a smart part to the detailWorkspace without a tab.  
        /// This smart part may be displayed above any existing tabs in the detailWorkspace, depending on the "Z-order".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemId"></param>
        /// <param name="titleText"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        protected T AddSmartPartToView<T>(string itemId, string titleText, PresenterBase presenter) where T : SmartUserControl
        {
            // Non-tab parts never activate a tab and get a plain SmartPartInfo holding only the
            // title.
            return AddSmartPartToView_IMPL<T>(itemId, titleText, false, false, presenter, "detailWorkspace");
        }

        /// <summary>
        /// Add a smart part to the detailWorkspace without a tab.  
        /// This smart part may be displayed above any existing tabs in the detailWorkspace, depending on the "Z-order".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemId"></param>
        /// <param name="titleText"></param>
        /// <param name="presenter"></param>
        /// <param name="detailWorkspaceName"></param>
        /// <returns></returns>
        protected T AddSmartPartToView<T>(string itemId, string titleText, PresenterBase presenter, string detailWorkspaceName) where T : SmartUserControl
        {
            return AddSmartPartToView_IMPL<T>(itemId, titleText, false, false, presenter, detailWorkspaceName);
        }


        /// <summary>
        /// Add a smart part to the detailWorkspace without a tab.  
        /// This smart part may be displayed above any existing tabs in the detailWorkspace, depending on the "Z-order".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemId"></param>
        /// <param name="titleText"></param>
        /// <returns></returns>
        protected T AddSmartPartToView<T, P>(string itemId, string titleText) where T : SmartUserControl where P : PresenterBase,new()
        {
            return AddSmartPartToView_IMPL<T, P>(itemId, titleText, false, false, "detailWorkspace");
        }

        /// <summary>
        /// Add a smart part to the detailWorkspace of a particular DetailWorkSpaceWorkItem.  
        /// This smart part may be displayed above any existing tabs in the detailWorkspace, depending on the "Z-order".
        /// </summary>
        /// <typeparam name="T">Control to show in the workspace</typeparam>
        /// <param name="itemId">Unique Id for the Control</param>
        /// <param name="titleText">Title for the Control</param>
        /// <param name="detailWorkspaceName">DetailWorkspace name to be displayed under</param>
        /// <returns>Control of type T</returns>
        protected T AddSmartPartToView<T, P>(string itemId, string titleText, string detailWorkspaceName) where T : SmartUserControl where P : PresenterBase, new()
        {
            return AddSmartPartToView_IMPL<T, P>(itemId, titleText, false, false, detailWorkspaceName);
        }

        /// <summary>
        /// Add a smart part to the detailWorkspace of a particular DetailWorkSpaceWorkItem with an explicit presenter.  
        /// This smart part may be displayed above any existing tabs in the detailWorkspace, depending on the "Z-order".
        /// </summary>
        /// <typeparam name="T">Control to show in the workspace</typeparam>
        /// <param name="itemId">Unique Id for the Control</param>
        /// <param name="titleText">Title for the Control</param>
        /// <param name="detailWorkspaceName">DetailWorkspace name to be displayed under</param>
        /// <param name="parentPresenterName">The name of the presenter to add the presenter to as a child.</param>
        /// <returns>Control of type T</returns>
        protected T AddSmartPartToView<T, P>(string itemId, string titleText, string detailWorkspaceName, string parentPresenterName) where T : SmartUserControl where P : PresenterBase, new()
        {
            return AddSmartPartToView_IMPL<T, P>(itemId, titleText, false, false, detailWorkspaceName, parentPresenterName);
        }

        /// <summary>
        /// If you add a smart part to the workspace using the 
        /// AddSmartPartToView_IMPL method, in addition to directly adding a 
        /// presenter to the workitem (which is done by those methods), you 
        /// need to add that presenter here.
        /// </summary>
        /// <param name="presenter"></param>
        protected void AddPrimaryPresenter(PresenterBase presenter)
        {
            // The name "PrimaryPresenter" is the default parent lookup key in
            // AddSmartPartToView_IMPL and is also read by SimpleViewWorkItem.OnActivated, so it
            // must stay in step with those.
            Items.Add(presenter, "PrimaryPresenter");
        }


        /// <summary>
        /// Show a custom SmartPart in a modal window with a given SmartPartInfo.  This is useful when the SmartPart is a SmartWindow. you can control things like the size of the window.
        /// The window workspace of the work item holding the detailWorkspace is used.
        /// </summary>
        /// <param name="smartPart"></param>
        /// <param name="smartPartInfo"></param>
        protected void ShowSmartPartInWindow(object smartPart, CommonWindowSmartPartInfo smartPartInfo)
        {
            ShowSmartPartInWindow(smartPart, smartPartInfo, "detailWorkspace");
        }

        /// <summary>
        /// Show a custom SmartPart in a modal window with a given SmartPartInfo.  This is useful when the SmartPart is a SmartWindow. you can control things like the size of the window.
        /// </summary>
        /// <param name="smartPart"></param>
        /// <param name="smartPartInfo"></param>
        /// <param name="detailWorkspaceName"></param>
        protected void ShowSmartPartInWindow(object smartPart, CommonWindowSmartPartInfo smartPartInfo, string detailWorkspaceName)
        {
            // Only the window workspace of the workitem found for the detail workspace is used;
            // when it has none the call returns silently and nothing is shown.
            CommonWindowWorkspace workSpace = FindCorrectWorkItem(detailWorkspaceName).Workspaces.Get<CommonWindowWorkspace>("commonWindowWorkspace");
            if (workSpace == null)
                return;
            // Modal is forced on regardless of what the caller put in smartPartInfo.
            smartPartInfo.Modal = true;
            workSpace.Show(smartPart, smartPartInfo);
        }
        #endregion AddToView

        #region private functions
        private T AddSmartPartToView_IMPL<T>(string itemId, string titleText, bool isTab, bool activateTab, PresenterBase presenter, string detailWorkspaceName) where T : SmartUserControl
        {
            // The smart part is created in the topmost workitem's collection, but the explicit
            // presenter passed in is not added to any Items collection here.
            T smartPart = FindCorrectWorkItem(detailWorkspaceName).SmartParts.AddNew<T>(itemId);
            return FinishAddingSmartPart<T>(smartPart, titleText, isTab, activateTab, presenter, detailWorkspaceName);
        }

        private T AddSmartPartToView_IMPL<T,P>(string itemId, string titleText, bool isTab, bool activateTab, string detailWorkspaceName) where T : SmartUserControl where P : PresenterBase, new()
        {
            // Presenters created from a type parameter are attached by default to the one
            // registered through AddPrimaryPresenter.
            return AddSmartPartToView_IMPL<T, P>(itemId, titleText, isTab, activateTab, detailWorkspaceName, "PrimaryPresenter");
        }

        private T AddSmartPartToView_IMPL<T, P>(string itemId, string titleText, bool isTab, bool activateTab,  string detailWorkspaceName, string parentPresenterName) where T : SmartUserControl where P : PresenterBase, new()
        {
            // The view lives in the topmost workitem holding the workspace, while the presenter
            // below is added to this workitem's Items under itemId plus "Presenter", so the same
            // itemId must be unique in both places.
            T smartPart = FindCorrectWorkItem(detailWorkspaceName).SmartParts.AddNew<T>(itemId);
            P presenter = Items.AddNew<P>(itemId + "Presenter");
            presenter.SmartPart = smartPart;
            // When no presenter is registered under this name, typically because
            // AddPrimaryPresenter was never called, the new presenter is simply not attached to a
            // parent.
            PresenterBase parentPresenter = Items.Get<PresenterBase>(parentPresenterName);
            if (parentPresenter != null) parentPresenter.AddPresenterToCollection(presenter);
            return FinishAddingSmartPart<T>(smartPart, titleText, isTab, activateTab, presenter, detailWorkspaceName);
        }


        private T FinishAddingSmartPart<T>(T smartPart, string titleText, bool isTab, bool activateTab, PresenterBase presenter, string detailWorkspaceName) where T : SmartUserControl
        {
            // The presenter is assigned before Show so the control already has it when the
            // workspace first displays it.
            smartPart.Presenter = presenter;
            ISmartPartInfo info;
            if (isTab)
            {
                info = new TabSmartPartInfo();
                ((TabSmartPartInfo)info).ActivateTab = activateTab;
            }
            else
            {
                info = new SmartPartInfo();
            }
            info.Title = titleText;
            // Shown through this workitem's Workspaces, not the topmost one the smart part was
            // created in; this relies on the workspace collection resolving the name through the
            // parent chain.
            Workspaces[detailWorkspaceName].Show(smartPart, info);
            return smartPart;
        }
        #endregion private functions
    }
}
