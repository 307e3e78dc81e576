using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using System.Xml.Linq;

namespace TelveTro.Practice.Infolets.Project
{
    [Portlet]
    public class TaskPortlet : PortletBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private ManageTasksPresenter _presenter;
        private ApplyFilterEventArgs _applyFilterEventArgs;
        private ManageTasksView _view;
        private GridOptionsControl _gridOptionsControl;
        private ShowPaneOptionsControl _optionsControl;
        private readonly MenuItem _showOptionsMenuItem;
        private string _state;

        protected override void Dispose(bool disposing)
        {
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
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _view = new ManageTasksView();
            _gridOptionsControl = new GridOptionsControl();
            _optionsControl = new ShowPaneOptionsControl();
            SuspendLayout();
            // 
            // _view
            // 
            _view.Dock = DockStyle.Fill;
            _view.Location = new Point(0, 47);
            _view.Name = "_view";
            _view.Size = new Size(574, 325);
            _view.TabIndex = 0;
            _view.RefreshRequested += _view_RefreshRequested;
            _view.GridSettingsInitialized += _view_GridSettingsInitialized;
            // 
            // _optionsControl
            // 
            _optionsControl.AutoSize = true;
            _optionsControl.Dock = DockStyle.Top;
            _optionsControl.Location = new Point(0, 47);
            _optionsControl.Name = "_optionsControl";
            _optionsControl.Size = new Size(701, 24);
            _optionsControl.TabIndex = 2;
            _optionsControl.Visible = false;
            _optionsControl.ShowPaneChanged += _optionsControl_ShowTasksChanged;
            // 
            // _gridOptionsControl
            // 
            _gridOptionsControl.AutoSize = true;
            _gridOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _gridOptionsControl.Dock = DockStyle.Top;
            _gridOptionsControl.Location = new Point(0, 0);
            _gridOptionsControl.Name = "_gridOptionsControl";
            _gridOptionsControl.ShowOutlookDatesCheckBox = true;
            _gridOptionsControl.Size = new Size(574, 47);
            _gridOptionsControl.TabIndex = 1;
            // 
            // TaskPortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_view);
            Controls.Add(_optionsControl);
            Controls.Add(_gridOptionsControl);
            Name = "TaskPortlet";
            Size = new Size(574, 372);
            Controls.SetChildIndex(_gridOptionsControl, 0);
            Controls.SetChildIndex(_optionsControl, 0);
            Controls.SetChildIndex(_view, 0);
            ResumeLayout(false);
        }

        public TaskPortlet()
        {
            InitializeComponent();
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            UseCustomPortletTitle = true;
            Controls.SetChildIndex(_optionsControl, 0);
            _gridOptionsControl.Visible = false;
            _view.FilterVisible = false;
        }

        /// <summary>
        /// Name of the portlet to appear to the user on the screen
        /// </summary>
        public static string PortletName
        {
            get { return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural; }
        }

        private void _view_GridSettingsInitialized(object sender, EventArgs e)
        {
            _gridOptionsControl.DateColumns = _view.DateColumns;
            _gridOptionsControl.Grid = _view.Grid;
        }

        private void _view_RefreshRequested(object sender, ApplyFilterEventArgs e)
        {
            _applyFilterEventArgs = e;
            if (_presenter?.ManageTasksView != null)
            {
                UpdatePaneText();
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _gridOptionsControl.PerformTranslation();
            _optionsControl.Text = PortletStrings.TaskPortlet_ShowHistory;
            Utilities.PerformTranslationOnMenuItems(null, _showOptionsMenuItem);
            UpdatePaneText();
        }
        
        private void UpdatePaneText()
        {
            Utilities.UpdatePaneText(Pane, PortletName, _view.FilterDescription, _applyFilterEventArgs);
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

        public override bool OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            _view.FilterVisible = OptionsVisible;            
            _gridOptionsControl.Visible = OptionsVisible;
            _optionsControl.Visible = OptionsVisible;            
            _view.BringToFront();
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManageProj))
            {
                var lnk = new ManageProjectsLinkInfo
                {
                    SelectedTabIndex = 1,
                        ProjectTasksLinkInfo =
                            new ProjectTasksTabLinkInfo {FilterSettings = _view.CurrentFilterSettings}
                    };
                ShowScreen(this, "ManageProjectsScreen", "TelveTro.Practice.Presentation.Setup", lnk);
            }
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                var retVal = new Hashtable();
                retVal["Staff"] = Privileges.CSP_View_StaffDash_ProjTask;
                return retVal;
            }
        }

        protected override void OnInitialized()
        {
            _view.GridSettingsKeyBase = Utilities.GenerateGridSettingsKey(Dashboard as TabbedDashboardScreenBase, Name);
            ContextMenu = new ContextMenu(new[] {_showOptionsMenuItem});
            ContextMenu.MergeMenu(DashboardContextMenu);
            _view.TaskContextMenu.MenuItems.Add(_showOptionsMenuItem);
            _view.TaskContextMenu.MergeMenu(DashboardContextMenu);
            _view.TaskContextMenu.MenuItems.Add("-");
            _view.TableLayoutContextMenu = _view.TaskContextMenu;
            _optionsControl.ContextMenu = _view.TaskContextMenu;
            _gridOptionsControl.ContextMenu = _view.TaskContextMenu;
            _presenter = new ManageTasksPresenter
            {
                ManageTasksView = _view,
                LimitToCurrentStaff = true,
                LinkInfo = new ProjectTasksTabLinkInfo()
            };
            _view.Visible = true;
            _optionsControl.SetState(_state);
            _view.HistoryPaneVisible = _optionsControl.ShowPane;
        }

        private void _optionsControl_ShowTasksChanged(object sender, EventArgs e)
        {
            _view.HistoryPaneVisible = _optionsControl.ShowPane;
        }

        public override void RefreshData()
        {
            BeginInvoke((Action)(() =>
            {
                if (_view.Created)
                {
                    _presenter.RefreshData();
                }
            }));
        }

        public override string State
        {
            get { return new XElement("Options", _optionsControl.State).ToString(); }
            set
            {
                _state = value;
                StateInitialized = true;
            }
        }
    }
}
