/*
 * Holds view state for two tabs. It stores which tab is selected and, for each tab, the active row
 * key, the selected rows, an open-only filter flag, filter settings and a result limit.
 * ManageProjectsLinkInfo creates one holder per tab in its constructor, and either can be replaced
 * through its setter. The projects tab tracks both project and task rows, while the tasks tab
 * tracks only task rows.
 */
using System.Collections;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public class ManageProjectsLinkInfo
    {
        #region Constructors

        public ManageProjectsLinkInfo()
        {
            _projectsLinkInfo = new ProjectsTabLinkInfo();
            _projectTasksLinkInfo = new ProjectTasksTabLinkInfo();
        }

        #endregion Constructors

        #region Properties

        public int SelectedTabIndex
        {
            get { return (_selectedTabIndex); }
            set { _selectedTabIndex = value; }
        }

        public ProjectsTabLinkInfo ProjectsLinkInfo
        {
            get { return (_projectsLinkInfo); }
            set { _projectsLinkInfo = value; }
        }

        public ProjectTasksTabLinkInfo ProjectTasksLinkInfo
        {
            get { return (_projectTasksLinkInfo); }
            set { _projectTasksLinkInfo = value; }
        }

        #endregion Properties

        #region Data Members

        /// <summary>
        /// Starts at -1, which is not a valid zero-based index, until a caller assigns one.
        /// </summary>
        private int _selectedTabIndex = -1;
        private ProjectsTabLinkInfo _projectsLinkInfo;
        private ProjectTasksTabLinkInfo _projectTasksLinkInfo;

        #endregion Data Members
    }

    public class ProjectsTabLinkInfo
    {
        #region Data Members

        /// <summary>
        /// Active keys are typed object and start as a boxed 0, so comparisons should use Equals
        /// rather than ==, which compares references.
        /// </summary>
        private object _projectActiveRowKey = 0;
        private object _taskActiveRowKey = 0;
        /// <summary>
        /// The lists are readonly, so callers change a selection by editing the returned ArrayList
        /// in place rather than replacing it.
        /// </summary>
        private readonly ArrayList _projectSelectedRows = new ArrayList();
        private readonly ArrayList _taskSelectedRows = new ArrayList();
        /// <summary>
        /// The open-only filter starts checked.
        /// </summary>
        private bool _openOnlyFilterChecked = true;

        #endregion Data Members

        #region Constructors

        public ProjectsTabLinkInfo()
        {
        }

        /// <summary>
        /// Copies the filter flag, both active keys and both selection lists; FilterSettings and
        /// ResultLimit are not copied and stay null.
        /// </summary>
        public ProjectsTabLinkInfo(ProjectsTabLinkInfo ptLinkInfo)
        {
            _openOnlyFilterChecked = ptLinkInfo.OpenOnlyFilterChecked;
            _projectActiveRowKey = ptLinkInfo.ProjectActiveRowKey;
            _taskActiveRowKey = ptLinkInfo.TaskActiveRowKey;
            // ToArray gives this instance its own list, but the row objects themselves are shared
            // with the source.
            _projectSelectedRows.AddRange(ptLinkInfo.ProjectSelectedRows.ToArray());
            _taskSelectedRows.AddRange(ptLinkInfo.TaskSelectedRows.ToArray());
        }

        #endregion Constructors

        #region Properties

        public object ProjectActiveRowKey
        {
            get { return (_projectActiveRowKey); }
            set { _projectActiveRowKey = value; }
        }

        public object TaskActiveRowKey
        {
            get { return (_taskActiveRowKey); }
            set { _taskActiveRowKey = value; }
        }

        public ArrayList ProjectSelectedRows
        {
            get { return (_projectSelectedRows); }
        }

        public ArrayList TaskSelectedRows
        {
            get { return (_taskSelectedRows); }
        }

        public bool OpenOnlyFilterChecked
        {
            get { return (_openOnlyFilterChecked); }
            set { _openOnlyFilterChecked = value; }
        }

        /// <summary>
        /// Null until a caller assigns filter settings, so readers must handle a missing value.
        /// </summary>
        [CanBeNull]
        public Common.Controls.Filters.FilterSingleLineData FilterSettings { get; set; }

        /// <summary>
        /// Null until a caller sets a limit.
        /// </summary>
        public int? ResultLimit { get; set; }

        #endregion Properties
    }

    public class ProjectTasksTabLinkInfo
    {
        /// <summary>
        /// Getter only, so the same list lives for the whole instance.
        /// </summary>
        public ArrayList TaskSelectedRows
        {
            get { return (taskSelectedRows); }
        }

        public object TaskActiveRowKey
        {
            get { return (_taskActiveRowKey); }
            set { _taskActiveRowKey = value; }
        }

        public bool OpenOnlyFilterChecked
        {
            get { return (_openOnlyFilterChecked); }
            set { _openOnlyFilterChecked = value; }
        }

        [CanBeNull]
        public Common.Controls.Filters.FilterSingleLineData FilterSettings { get; set; }

        public int? ResultLimit { get; set; }

        #region Data Members

        private object _taskActiveRowKey = 0;
        private readonly ArrayList taskSelectedRows = new ArrayList();
        private bool _openOnlyFilterChecked = true;

        #endregion Data Members
    }

}
