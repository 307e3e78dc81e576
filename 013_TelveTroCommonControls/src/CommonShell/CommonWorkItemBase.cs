/*
 * Base work item that gives derived work items help, refresh-command handling, a cached data
 * service and helpers that build and tear down model, view and presenter triples. Models and views
 * are stored both in Items or SmartParts and in State under the same key, which RemoveMvp relies
 * on to remove them. The static dropdown handler finds the active work item through the activation
 * service and hands the refresh status decision to it.
 */
using System;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI;
using System.Windows.Forms;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.Collections;
using TelveTro.Common.Model.SetupView;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Common.Controls.SmartControls.Combo;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;

namespace TelveTro.Common.Controls.CommonShell
{
    public abstract class CommonWorkItemBase : WorkItem
    {
        ICommonDataService _commonDataService;

        /// <summary>
        /// Does nothing when HelpProvider returns null, so an override can turn help off.
        /// </summary>
        public virtual void OnHelpRequest()
        {
            if (this.HelpProvider != null)
            {
                this.HelpProvider.RequestHelp();
            }
        }
        protected virtual ZenlelixHelp HelpProvider { get { return ZenlelixHelp.Default; } }

        [CommandHandler("EditRefresh")]
        public void OnEditRefreshCommand(object sender, EventArgs e)
        {
            this.HandleRefreshCommand();
        }

        protected virtual void HandleRefreshCommand() { }

        /// <summary>
        /// Static, so it finds the active work item through the activation service on
        /// DropDownListManagerBase.WorkItem's root. If that work item is not a CommonWorkItemBase,
        /// the refresh command is marked unavailable there.
        /// </summary>
        public static void OnUpdateRefreshCommandBeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            var activeWorkItem = (CancelableWorkItemActivationService)DropDownListManagerBase.WorkItem.RootWorkItem.Services
                .Get<IWorkItemActivationService>();
            var commonWorkItem = activeWorkItem.ActiveWorkItem as CommonWorkItemBase;
            if (commonWorkItem != null)
            {
                commonWorkItem.UpdateRefreshCommandBeforeToolDropdown(e);
            }
            else
            {
                DropDownListManagerBase.WorkItem.Commands["EditRefresh"].Status = CommandStatus.Unavailable;
            }
        }

        /// <summary>
        /// By default refresh is unavailable, and a derived work item overrides this to enable it.
        /// </summary>
        protected virtual void UpdateRefreshCommandBeforeToolDropdown(BeforeToolDropdownEventArgs e)
        {
            base.Commands["EditRefresh"].Status = CommandStatus.Unavailable;
        }

        protected static void UpdateMenuCaption(ToolBase toolBase, string commandName, string caption)
        {
            var popMenu = (PopupMenuTool)toolBase;
            popMenu.Tools[BuildMenuKey(commandName)].SharedProps.Caption = caption;
        }

        /// <summary>
        /// For example, "EditRefresh" gives the key "EditRefreshMenuItem", which UpdateMenuCaption
        /// uses to find the tool.
        /// </summary>
        public static string BuildMenuKey(string commandName) { return commandName + "MenuItem"; }

        /// <summary>
        /// Looked up from Services on first use and cached, and it throws if nothing is registered.
        /// A derived class can replace it through the setter.
        /// </summary>
        public virtual ICommonDataService DataService
        {
            get
            {
                if (_commonDataService == null)
                {
                    _commonDataService = (ICommonDataService)Services.Get(typeof(ICommonDataService));
                }
                if (_commonDataService == null)
                {
                    throw new InvalidOperationException("No data service");
                }

                return _commonDataService;
            }
            protected set { _commonDataService = value; }
        }

        /// <summary>
        /// Removes both keys first and then registers the same instance under ICommonDataService
        /// and TAppDataService. dataService must be castable to TAppDataService.
        /// </summary>
        protected void SetDataServiceServices<TAppDataService>(ICommonDataService dataService)
        {
            this.Services.Remove(typeof(ICommonDataService));
            this.Services.Remove(typeof(TAppDataService));

            this.Services.Add(typeof(ICommonDataService), dataService, null);
            this.Services.Add(typeof(TAppDataService), (TAppDataService)dataService, null);

        }

        public TelveTro.Common.Security.PrivilegesBase UserPrivileges 
        {
            get { return this.DataService.Authorization.Privileges; }
        }


        /// <summary>
        /// Derives the model, view and presenter keys from one key and removes each object if
        /// present, then the model and view State entries. The presenter has no State entry to
        /// remove.
        /// </summary>
        internal virtual void RemoveMvp(string key)
        {
            string modelKey = ViewMethods.GetModelKey(key);
            string viewKey = ViewMethods.GetViewKey(key);
            string presenterKey = ViewMethods.GetPresenterKey(key);

            object instance = this.SmartParts.Get(viewKey);
            if (instance != null)
            {
                this.SmartParts.Remove(instance);
            }

            instance = this.Items.Get(modelKey);
            if (instance != null)
            {
                this.Items.Remove(instance);
            }

            instance = this.Items.Get(presenterKey);
            if (instance != null)
            {
                this.Items.Remove(instance);
            }

            this.State.Remove(modelKey);
            this.State.Remove(viewKey);
        }

        protected virtual TModel CreateModel<TModel>(string modelStateName, IEventDirector eventDirector = null)
            where TModel : Models.ModelBase
        {
            // Stored in Items and in State under the same key, so RemoveMvp can find it by its
            // model key.
            TModel model = this.Items.AddNew<TModel>(modelStateName, eventDirector);
            this.State[modelStateName] = model;
            return model;
        }
        
        protected virtual TPresenter CreatePresenter<TPresenter>(string presenterKey, IEventDirector eventDirector = null)
        {
            return this.Items.AddNew<TPresenter>(presenterKey, eventDirector);
        }

        /// <summary>
        /// Privileges are copied only when asked for and when the view implements
        /// IUserPrivilegeProvider. The view is also kept in State under its name.
        /// </summary>
        protected UserControl CreateView(Type viewType, string name, bool setUserPrivileges, IEventDirector eventDirector = null)
        {
            var view = (UserControl)this.SmartParts.AddNew(viewType, name, eventDirector);
            this.State[name] = view;
            if (setUserPrivileges && view is IUserPrivilegeProvider)
            {
                ((IUserPrivilegeProvider)view).UserPrivileges = this.UserPrivileges;
            }

            return view;
        }
    }
}
