/*
 * Shows projects and tasks on two tabs, each driven by a presenter bound to one of the
 * designer-built views, and keeps the chosen tab and per-tab settings in the screen's
 * ManageProjectsLinkInfo. When the screen becomes visible, the presenters are created once, the
 * link info is pushed into them, the saved tab and result limits are restored, and then only the
 * active tab is refreshed. A guard flag stops the tab-change handler from refreshing while the
 * link info is being applied. When the screen changes and the change is not cancelled, the current
 * tab index is written back to the link info.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    ///<summary>
    /// The Setup Manage Projects/Tasks Screen.
    ///</summary>
    [Screen("Manage Projects", typeof(ManageProjectsLinkInfo), "tbd", false, true, true)]
    public partial class ManageProjectsScreen : ApplicationScreenBase
    {
        #region Fields (2) 

        /// <summary>
        /// Created on first visibility rather than in the constructor, then reused each time the
        /// screen is shown again.
        /// </summary>
        private ManageProjectPresenter _mangeProjectPresenter;
        private ManageTasksPresenter _manageTasksPresenter;

	    #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Constructor
        /// </summary>
        public ManageProjectsScreen()
        {
            InitializeComponent();
        }

        #endregion Constructors 

        #region Methods (6) 


        // Protected Methods (2) 

        ///<summary>
        /// Basic override of OnScreenVisible.
        ///</summary>
        protected override void OnScreenVisible()
        {
            base.OnScreenVisible();

            //Instantiate presenter if needed.
            if (_mangeProjectPresenter == null)
            {
                _mangeProjectPresenter = new ManageProjectPresenter
                                             {ManageProjectsView = _manageProjectsView1};
            }

            if (_manageTasksPresenter == null)
            {
                _manageTasksPresenter = new ManageTasksPresenter
                                            {ManageTasksView = _manageTasksView1};
            }
            // Must run after both presenters exist, because LoadLinkInfo assigns their LinkInfo
            // directly.
            LoadLinkInfo();

            // Runs after LoadLinkInfo so that it reads the tab index just restored or corrected
            // there.
            RefreshData();
        }

        ///<summary>
        /// Basic override of OnScreenChanging.
        ///</summary>
        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            if (!e.Cancel)
            {
                ManageProjectsLinkInfo linkInfo = LinkInfo as ManageProjectsLinkInfo;
                if (linkInfo != null)
                {
                    // Saves the visible tab so the screen reopens on it; a cancelled change leaves
                    // the link info as it was.
                    linkInfo.SelectedTabIndex = manageProjectsTabControl.SelectedIndex;
                }
            }

            base.OnScreenChanging(e);
        }

        /// <summary>
        /// Override the RefreshData
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();

            if (manageProjectsTabControl.SelectedTab == null)
            {
                return;
            }

            // A direct cast, so this path requires LinkInfo to be a ManageProjectsLinkInfo.
            ManageProjectsLinkInfo linkInfo = (ManageProjectsLinkInfo)LinkInfo;

            // Only the tab recorded in the link info is refreshed, and only once its view has been
            // created; any index other than 0 or 1 refreshes nothing.
            if (linkInfo.SelectedTabIndex == 0)
            {
                //Project
                if (_manageProjectsView1.Created)
                {
                    // A missing projects link info sends null filter settings to the presenter.
                    FilterSingleLineData projectData = linkInfo.ProjectsLinkInfo == null ? null : linkInfo.ProjectsLinkInfo.FilterSettings;
                    _mangeProjectPresenter.RefreshData(projectData);
                }
            }
            else if (linkInfo.SelectedTabIndex == 1)
            {
                //Tasks
                if (_manageTasksView1.Created)
                {
                    FilterSingleLineData taskData = linkInfo.ProjectTasksLinkInfo == null ? null : linkInfo.ProjectTasksLinkInfo.FilterSettings;
                    _manageTasksPresenter.RefreshData(taskData);
                }
            }
        }

        /// <summary>
        /// Load current LinkInfo
        /// </summary>
        private void LoadLinkInfo()
        {
            try
            {
                // Setting the tab index below raises SelectedIndexChanged; this flag makes that
                // handler return early. The finally block clears the flag on every exit, including
                // the early return.
                _loadingLinkInfo = true;
                //Grab link info
                ManageProjectsLinkInfo linkInfo = LinkInfo as ManageProjectsLinkInfo;
                if (linkInfo == null) return;

                //Assing link info
                _mangeProjectPresenter.LinkInfo = linkInfo.ProjectsLinkInfo;
                _manageTasksPresenter.LinkInfo = linkInfo.ProjectTasksLinkInfo;

                //Select appropriate tab
                if (linkInfo.SelectedTabIndex < 0 || linkInfo.SelectedTabIndex >= manageProjectsTabControl.TabCount)
                {
                    // Out-of-range indexes fall back to the first tab, e.g. with 2 tabs a stored 2
                    // or -1 becomes 0, and the corrected value is saved back.
                    linkInfo.SelectedTabIndex = 0;
                }
                manageProjectsTabControl.SelectedIndex = linkInfo.SelectedTabIndex;

                //Restore result limits
                if (linkInfo.ProjectsLinkInfo.ResultLimit.HasValue)
                {
                    // A stored limit is restored; without one, the view's limit is reset.
                    _manageProjectsView1.RestoreResultLimit(linkInfo.ProjectsLinkInfo.ResultLimit.Value);
                }
                else
                {
                    _manageProjectsView1.ResetResultLimit();                    
                }

                if (linkInfo.ProjectTasksLinkInfo.ResultLimit.HasValue)
                {
                    _manageTasksView1.RestoreResultLimit(linkInfo.ProjectTasksLinkInfo.ResultLimit.Value);
                }
                else
                {
                    _manageTasksView1.ResetResultLimit();
                }
            }
            finally
            {
                _loadingLinkInfo = false;
            }
        }

        /// <summary>
        /// True only while LoadLinkInfo is applying settings.
        /// </summary>
        private bool _loadingLinkInfo;

        private void manageProjectsTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingLinkInfo)
            {
                return;
            }
            // A tab switch by the user records the new index and refreshes only that tab, using
            // the presenter's parameterless RefreshData rather than the filter settings passed in
            // RefreshData above.
            ManageProjectsLinkInfo linkInfo = LinkInfo as ManageProjectsLinkInfo;
            if (linkInfo != null)
            {
                linkInfo.SelectedTabIndex = manageProjectsTabControl.SelectedIndex;
            }
            if (manageProjectsTabControl.SelectedIndex == 0)
            {
                //Project
                _mangeProjectPresenter.RefreshData();
            }
            else if (manageProjectsTabControl.SelectedIndex == 1)
            {
                //Tasks
                _manageTasksPresenter.RefreshData();
            }
        }

        /// <summary>
        /// Update the header using the current UI language.
        /// </summary>
        public override void PerformTranslation()
        {
            //Grab glossary
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            //Grab a few glossary terms
            GlossaryTerm projectsGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project);
            GlossaryTerm tasksGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.ProjectTask);

            // The title uses the plural project term from the glossary, so renamed terms show up
            // here.
            Text = StringFormatter.Format(Strings.ManageProjectsScreen_ManageProjectsHeader,
                                          projectsGlossaryTerm.Plural);

            // Setting Text does not update the header label, so the label is given the same text
            // separately.
            manageProjectsHeaderLabel.Text = Text; //Need to update the header label separately from the screen text.
            projectsTab.Text = projectsGlossaryTerm.Plural;
            tasksTab.Text = tasksGlossaryTerm.Plural;

            base.PerformTranslation();
        }

        #endregion Methods 
    }
}
