/*
 * Wraps the task grid with Add, Edit and Delete buttons for the tasks of a project. The grid is
 * bound to the Project-to-Task relation of a caller's DataSet, and its events are exposed as this
 * control's own. Button states combine four things: the ReadOnly flag, the current user's task
 * privileges, the add and delete flags passed to EnableTaskGrid, and whether the grid has an
 * active row. UpdateTaskButtons recomputes them after every change to any of these.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Summary description for ProjectSetupTasksControl.
    /// </summary>
    public partial class ProjectSetupTasksControl : UserControl, ITranslator
    {
        #region Data Table Bindings
        /// <summary>
        /// Each accessor passes subscribe and unsubscribe straight to the grid's event, so this
        /// control keeps no handler list of its own.
        /// </summary>
        public event CancelEventHandler TaskSave { add { _taskGrid.Save += value; } remove { _taskGrid.Save -= value; } }
        public event CancelEventHandler TaskUndo { add { _taskGrid.Undo += value; } remove { _taskGrid.Undo -= value; } }
        public event Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler InitializeTaskGridLayout { add { _taskGrid.InitializeLayout += value; } remove { _taskGrid.InitializeLayout -= value; } }
        /// <summary>
        /// This is raised on the grid's AfterSelectChange, that is, when the selection changes.
        /// </summary>
        public event Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler TaskGridRowCountChanged { add { _taskGrid.AfterSelectChange += value; } remove { _taskGrid.AfterSelectChange -= value; } }
        #endregion

        /// <summary>
        /// These flags start false, so the Add and Delete buttons stay disabled until
        /// EnableTaskGrid sets them.
        /// </summary>
        private bool _canAddTask;
        private bool _canDeleteTask;
        private bool _readOnly;

        public ProjectSetupTasksControl()
        {
            InitializeComponent();
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Only a real change refreshes the buttons; assigning the current value does
                // nothing.
                if (value != _readOnly)
                {
                    _readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        [DefaultValue(null)]
        public string GridSettingsKey
        {
            get { return _taskGrid.GridSettingsKey; }
            // The key lives only on the grid; this property keeps no copy.
            set { _taskGrid.GridSettingsKey = value; }
        }

        void OnReadOnlyChanged()
        {
            UpdateTaskButtons();
        }

        #region ITranslator Members
        public void PerformTranslation()
        {
            _taskGrid.PerformTranslation();

            _addTaskButton.Text = ControlStrings.SetupView_Add_Button;
            _editTaskButton.Text = ControlStrings.SetupView_Edit_Button;
            _deleteTaskButton.Text = ControlStrings.SetupView_Delete_Button;
        }
        #endregion

        public void BindData(DataSet localDataSource)
        {
            // The data member is a relation path, so the grid lists the Task rows that belong to
            // the current Project row; the DataSet must contain that table and relation.
            _taskGrid.SetDataBinding(localDataSource, "Project.FK_Task__Project");
        }

        public void ActivateFirstRow()
        {
            _taskGrid.ActivateFirstRow();
            // The buttons are refreshed after activation because Edit and Delete depend on the
            // grid's active row.
            UpdateTaskButtons();
        }

        public void EnableTaskGrid(bool enabled)
        {
            EnableTaskGrid(enabled, enabled, enabled);
        }

        public void EnableTaskGrid(bool enabled, bool canAdd, bool canDelete)
        {
            _canAddTask = canAdd;
            _canDeleteTask = canDelete;

            var privs = ServiceManager.CurrentAuthorization.Privileges;
            _taskGrid.CanView = true;
            // Add and Delete on the grid need all three of: enabled, the matching privilege, and
            // the caller's flag. For example, with enabled true and canAdd false, CanAdd is false
            // even for a user who holds the Add role. Edit depends only on enabled, and View is
            // always on.
            _taskGrid.CanAdd = (enabled && privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add)) && canAdd;
            _taskGrid.CanEdit = enabled;
            _taskGrid.CanDelete = (enabled && privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete)) && canDelete;

            UpdateTaskButtons();
        }

        void UpdateTaskButtons()
        {
            var privs = ServiceManager.CurrentAuthorization.Privileges;
            // The buttons test ReadOnly rather than the enabled argument. Edit needs only an
            // active row, so with ReadOnly true and a row active, Edit stays enabled while Add and
            // Delete are disabled.
            _addTaskButton.Enabled = (!ReadOnly && privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add)) && _canAddTask;
            _editTaskButton.Enabled = _taskGrid.ActiveRow != null;
            _deleteTaskButton.Enabled = (!ReadOnly && _taskGrid.ActiveRow != null) && privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete) && _canDeleteTask;
        }

        #region Button Actions
        void _addTaskButton_Click(object sender, EventArgs e)
        {
            _taskGrid.Add();
            // Adding or deleting can change the active row, so the buttons are recomputed
            // afterwards.
            UpdateTaskButtons();
        }

        void _editTaskButton_Click(object sender, EventArgs e)
        {
            _taskGrid.Edit();
        }

        void _deleteTaskButton_Click(object sender, EventArgs e)
        {
            _taskGrid.Delete();
            UpdateTaskButtons();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The grid is disposed whether or not disposing is true.
            _taskGrid?.Dispose();

            base.Dispose(disposing);
        }
    }
}
