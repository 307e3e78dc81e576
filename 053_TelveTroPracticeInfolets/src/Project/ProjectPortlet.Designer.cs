using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Filters;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.PracticeSchema;
using System.Xml.Linq;

namespace TelveTro.Practice.Infolets.Project
{
    [Portlet]
    public class ProjectPortlet : ClientPortletBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private ManageProjectsView _view;
        private ManageProjectPresenter _presenter;
        private ShowPaneOptionsControl _showHistoryOptionsControl;
        private GridOptionsControl _gridOptions;
        private ShowPaneOptionsControl _showTasksOptionsControl;
        private readonly MenuItem _showOptionsMenuItem;
        private bool _disposed;
        private ApplyFilterEventArgs _applyFilterEventArgs;
        private string _state;

        protected override void Dispose(bool disposing)
        {
            if(_disposed)
            {
                return;
            }
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
                if(_presenter != null)
                {
                    _presenter.Dispose();
                }
            }
            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _view = new ManageProjectsView();
            _gridOptions = new GridOptionsControl();
            _showTasksOptionsControl = new ShowPaneOptionsControl();
            _showHistoryOptionsControl = new ShowPaneOptionsControl();
            SuspendLayout();
            // 
            // _view
            // 
            _view.Dock = DockStyle.Fill;
            _view.FilterVisible = false;
            _view.Location = new Point(0, 65);
            _view.Name = "_view";
            _view.Size = new Size(886, 549);
            _view.TabIndex = 0;
            _view.RefreshRequested += _view_RefreshRequested;
            _view.GridSettingsInitialized += _view_GridSettingsInitialized;
            // 
            // _gridOptions
            // 
            _gridOptions.AutoSize = true;
            _gridOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _gridOptions.Dock = DockStyle.Top;
            _gridOptions.Location = new Point(0, 0);
            _gridOptions.Name = "_gridOptions";
            _gridOptions.ShowOutlookDatesCheckBox = true;
            _gridOptions.Size = new Size(886, 44);
            _gridOptions.TabIndex = 1;
            // 
            // _showTasksOptionsControl
            // 
            _showTasksOptionsControl.AutoSize = true;
            _showTasksOptionsControl.Dock = DockStyle.Top;
            _showTasksOptionsControl.Location = new Point(0, 44);
            _showTasksOptionsControl.Name = "_showTasksOptionsControl";
            _showTasksOptionsControl.Size = new Size(886, 21);
            _showTasksOptionsControl.TabIndex = 2;
            _showTasksOptionsControl.Visible = false;
            _showTasksOptionsControl.ShowPaneChanged += _projectPortletOptionsControl_ShowTasksChanged;
            // 
            // _showHistoryOptionsControl
            // 
            _showHistoryOptionsControl.AutoSize = true;
            _showHistoryOptionsControl.Dock = DockStyle.Top;
            _showHistoryOptionsControl.Location = new Point(0, 65);
            _showHistoryOptionsControl.Name = "_showHistoryOptionsControl";
            _showHistoryOptionsControl.Size = new Size(886, 21);
            _showHistoryOptionsControl.StateKey = "ShowHistory";
            _showHistoryOptionsControl.TabIndex = 3;
            _showHistoryOptionsControl.Visible = false;
            _showHistoryOptionsControl.ShowPaneChanged += ShowHistoryOptionsControlOnShowPaneChanged;
            // 
            // ProjectPortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_view);
            Controls.Add(_showTasksOptionsControl);
            Controls.Add(_showHistoryOptionsControl);
            Controls.Add(_gridOptions);
            Name = "ProjectPortlet";
            Size = new Size(886, 614);
            Controls.SetChildIndex(_gridOptions, 0);
            Controls.SetChildIndex(_showTasksOptionsControl, 0);
            Controls.SetChildIndex(_showHistoryOptionsControl, 0);
            Controls.SetChildIndex(_view, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        public ProjectPortlet()
        {
            InitializeComponent();
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            UseCustomPortletTitle = true;
            _gridOptions.Visible = false;
            _view.FilterVisible = false;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _gridOptions.PerformTranslation();
            _showTasksOptionsControl.Text = StringFormatter.Format(
                PortletStrings.ProjectPortlet_ShowTasks,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural);
            _showHistoryOptionsControl.Text = PortletStrings.ProjectPortlet_ShowHistory;
            Utilities.PerformTranslationOnMenuItems(null, _showOptionsMenuItem);
            UpdatePaneText();
        }

        private void UpdatePaneText()
        {
            Utilities.UpdatePaneText(Pane, PortletName, _view.FilterDescription, _applyFilterEventArgs);
        }

        /// <summary>
        /// Name of the portlet to appear to the user on the screen
        /// </summary>
        public static string PortletName
        {
            get { return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural; }
        }

        public override bool OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            SuspendLayout();
            _view.FilterVisible = OptionsVisible;
            _gridOptions.Visible = OptionsVisible;
            _showTasksOptionsControl.Visible = OptionsVisible;
            _showHistoryOptionsControl.Visible = OptionsVisible;
            Controls.SetChildIndex(_gridOptions, 0);
            Controls.SetChildIndex(_showTasksOptionsControl, 0);
            Controls.SetChildIndex(_showHistoryOptionsControl, 0);
            Controls.SetChildIndex(_view, 0);
            _view.BringToFront();
            ResumeLayout();
        }

        private void _view_GridSettingsInitialized(object sender, EventArgs e)
        {
            _gridOptions.DateColumns = _view.DateColumns;
            _gridOptions.Grid = _view.Grid;
        }

        private void _view_RefreshRequested(object sender, ApplyFilterEventArgs e)
        {
            _applyFilterEventArgs = e;
            UpdatePaneText();
        }

        /// <summary>
        /// Gets your value whether the portlet is available for use (depending on license,
        /// role privilege, etc.)
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
            }
        }

        public override void RefreshData()
        {
            if (DesignMode)
            {
                return;
            }
            base.RefreshData();
            BeginInvoke((Action)(() =>
            {
                if (_view.Created)
                {
                    if (IsClientSelected)
                    {
                        _presenter.AdditionalRestriction = Fields.EngagementClientKey == ClientKey;
                    }
                    else if (IsStaffDashboard)
                    {
                        int staffKey = ServiceManager.CurrentAuthorization.StaffKey;
                        _presenter.AdditionalRestriction = Fields.ResponsibleStaffKey == staffKey |
                                                           Fields.ScheduleItemKey.In(
                                                               Entities.ScheduleItemAssignment
                                                                   .Restrict(
                                                                       Fields.StaffKey ==
                                                                       staffKey).DropAllBut(
                                                                           Fields.ScheduleItemKey));
                    }
                    _presenter.RefreshData();
                }
            }));
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManageProj))
                ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(ManageProjectsScreen),
                    new ManageProjectsLinkInfo
                    {
                        ProjectsLinkInfo = new ProjectsTabLinkInfo { FilterSettings = _view.CurrentFilterSettings }
                    });
        }

        public override string State
        {
            get { return new XElement("Options", _showTasksOptionsControl.State, _showHistoryOptionsControl.State).ToString(); }
            set
            {
                _state = value;
                StateInitialized = true;
            }
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                var retVal = new Hashtable();
                retVal["Client"] = Privileges.CSP_View_ClientDash_Project;
                retVal["Staff"] = Privileges.CSP_View_StaffDash_Project;
                return retVal;
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            _view.GridSettingsKeyBase = Utilities.GenerateGridSettingsKey(Dashboard as TabbedDashboardScreenBase, Name);
            _view.ProjectContextMenu.MenuItems.Add(_showOptionsMenuItem);
            _view.ProjectContextMenu.MenuItems.Add("-");
            _view.ProjectContextMenu.MergeMenu(DashboardContextMenu);
            _view.TaskContextMenu.MenuItems.Add("-");
            _view.TaskContextMenu.MergeMenu(DashboardContextMenu);
            _gridOptions.ContextMenu = _view.ProjectContextMenu;
            _showTasksOptionsControl.ContextMenu = _view.ProjectContextMenu;
            _showHistoryOptionsControl.ContextMenu = _view.ProjectContextMenu;
            _view.TableLayoutContextMenu = _view.ProjectContextMenu;
            _presenter = new ManageProjectPresenter {ManageProjectsView = _view, LinkInfo = new ProjectsTabLinkInfo()};
            _showTasksOptionsControl.SetState(_state);
            _showHistoryOptionsControl.SetState(_state);
            _view.TaskPaneVisible = _showTasksOptionsControl.ShowPane;
            _view.ProjectHistoryPaneVisible = _showHistoryOptionsControl.ShowPane;
        }

        private void _projectPortletOptionsControl_ShowTasksChanged(object sender, EventArgs e)
        {
            _view.TaskPaneVisible = _showTasksOptionsControl.ShowPane;
        }

        private void ShowHistoryOptionsControlOnShowPaneChanged(object sender, EventArgs eventArgs)
        {
            _view.ProjectHistoryPaneVisible = _showHistoryOptionsControl.ShowPane;
        }
    }
}
