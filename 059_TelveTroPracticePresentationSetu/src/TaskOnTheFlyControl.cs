/*
 * Embeds a task setup screen over a project setup facade so that one task can be added or loaded
 * for editing on the fly. AddItem, LoadItem and OnLoad outside design mode call Initialize, which
 * wires the screen's events, initializes the facade and binds the screen to the facade's
 * project-to-task relation while the screen has no data source. Loading fills the facade with the
 * owning project and its tasks, and the screen then works on one task among them. Event handlers
 * commit the facade on the screen's Save, run a target date conflict check on its Saving, and
 * relay close, dirty and text changes to this control.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using TelveTro.Common.Glossary;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using Practice.Presentation.Setup.ManageProjects;

    using Common;
    using Common.Controls;
    using Common.DataService;
    using Common.Glossary;
    using Common.Models;
    using Common.Settings;

    using PracticeSchema;
    using PracticeSchema.TableModules.Models;
    using Reports;
    using Common.Portlets;


    using Core.Facade;

    public class TaskOnTheFlyControl : SetupControl, IOnTheFlyControl, ISetupScreenControl
    {
        #region Fields

        /// <summary>
        /// Created in InitializeComponent and bound by Initialize; its TaskKey is what delete, load
        /// and GetCurrentValueFromList read.
        /// </summary>
        private TaskSetupScreen _taskSetupScreen;

        /// <summary>
        /// Owned and disposed by this control; it holds the loaded project and tasks the task
        /// screen binds to.
        /// </summary>
        private ProjectSetupFacade _facade;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Constructs a new <see cref="TaskOnTheFlyControl"/>.
        /// </summary>
        public TaskOnTheFlyControl()
        {
            InitializeComponent();

            _facade = new ProjectSetupFacade();
            // The invariant locale keeps the facade's string comparison and sorting independent of
            // the user's culture.
            _facade.DataSetName = "NewDataSet";
            _facade.Locale = System.Globalization.CultureInfo.InvariantCulture;
        }

        #endregion

        #region IOnTheFlyControl functionality

        [Category("Action")]
        public event EventHandler Close;

        [Category("Appearance")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Show the Done button when the List is visible.")]
        public bool DoneButtonVisible
        {
            // Always false, and the setter discards values, so the Done button can't be turned on
            // here.
            get
            {
                return false;
            }
            set
            {
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        public bool HasList
        {
            get { return false; }
        }

        protected override string OnGetDeletePrompt()
        {
            // Each prompt puts the user's glossary singular term for tasks into its format string.
            return StringFormatter.Format(SetupStrings.TaskOnTheFlyControl_DeleteConfirmationPrompt, new string[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular });
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            return StringFormatter.Format(SetupStrings.TaskOnTheFlyControl_DeleteFailurePrompt, new string[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular });
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(SetupStrings.TaskSetupForm_DoYouWantToSaveChangesPrompt, new string[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular });
        }

        /// <summary>
        /// Raises the <see cref="Close"/> event.
        /// </summary>
        protected virtual void OnClose(EventArgs e)
        {
            if (Close != null)
                Close(this, e);
        }

        protected override bool OnBeforeDelete()
        {
            // Marks the hosting form's result as OK before the base pre-delete step; with no
            // hosting form nothing is set.
            Form form = this.FindForm();
            if (form != null)
                form.DialogResult = DialogResult.OK;

            return base.OnBeforeDelete();
        }

        protected override bool OnDelete()
        {
            bool deleted = false;

            // The as cast yields null when TaskKey isn't a boxed int, for example when no task is
            // selected, and then the delete reports failure without calling the facade.
            int? taskKey = _taskSetupScreen.TaskKey as int?;
            if (taskKey.HasValue)
            {
                deleted = _facade.DeleteTask(taskKey.Value);
            }

            return deleted;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Initialize is skipped in the designer.
            if (!this.DesignMode)
                Initialize();
        }

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // No failure message is supplied, whatever the confirmation flag.
            return string.Empty;
        }

        protected override bool OnSave()
        {
            // The facade commit is attached to the screen's Save event in Initialize, not done
            // here.
            bool saved = _taskSetupScreen.SaveChanges();

            return saved;
        }
        #endregion IOnTheFlyControl functionality

        #region IOnTheFlyControl Members

        public bool AddItem(string newItem)
        {
            // Initialize runs first so the screen is already bound when the project, its tasks and
            // the new task row arrive.
            Initialize();

            if (ProjectKey.HasValue)
            {
                // Both the project row and its tasks are loaded: the screen binds through the
                // project-to-task relation and the saving check reads the first project row.
                _facade.Load(ProjectKey.Value);
                _facade.LoadTasksForProject(ProjectKey.Value);

                _taskSetupScreen.AddNewTask();
                _taskSetupScreen.HideExtraButtons = true;
            }
            else
            {
                throw new InvalidOperationException("Must have provided a ProjectKey to add a new task");
            }

            return true;
        }

        public int? ProjectKey { get; set; }

        public bool LoadItem(string primaryKeyColumn, int primaryKey)
        {
            Initialize();

            // Finds the owning project by sub-query: tasks restricted to the given key, reduced to
            // ProjectKey, then projects whose key is in that set. For task 42 in project 7 this
            // loads project 7, then its tasks, and selects task 42.
            _facade.LoadProjects(Fields.ProjectKey.In(Entities.Task.Restrict(Fields.TaskKey == primaryKey).DropAllBut(new FieldReference[] { Fields.ProjectKey })), false);

            if (_facade.ProjectTable.Rows.Count > 0)
            {
                int projKey_Facade = _facade.ProjectTable.Rows[0].Field<int>(ProjectEntity.ProjectKey);

                _facade.LoadTasksForProject(projKey_Facade);
                _taskSetupScreen.TaskKey = primaryKey;
            }


            // True only when the selected TaskKey is set and not zero.
            return (_taskSetupScreen.TaskKey != null && !_taskSetupScreen.TaskKey.Equals(0));
        }


        public object GetCurrentValueFromList(string columnName)
        {
            // Returns the selected task key whatever column is asked for.
            return _taskSetupScreen.TaskKey;
        }

        public bool SetData(IAddOnTheFlyData addDataProvider)
        {
            return false;
        }

        public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
        { }

        #endregion

        #region SetupScreen

        public void RefreshData()
        {
        }

        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
        }

        public void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
        }

        #endregion SetupScreen

        private void Initialize()
        {
            // Guarded by the screen's DataSource, so handlers are added and the facade initialized
            // only while the screen is unbound, even though OnLoad, AddItem and LoadItem all call
            // this.
            if (_taskSetupScreen.DataSource == null)
            {
                _taskSetupScreen.Closed += new EventHandler(TaskSetupScreenClosed);
                _taskSetupScreen.IsDirtyChanged += new EventHandler(TaskSetupScreenIsDirtyChanged);
                _taskSetupScreen.Save += new CancelEventHandler(TaskSetupScreenSave);
                _taskSetupScreen.Saving += new CancelEventHandler(TaskSetupScreenSaving);
                _taskSetupScreen.TextChanged += new EventHandler(TaskSetupScreenTextChanged);
                _facade.Initialize();
                // Sharing this control's BindingContext puts the screen's bindings on the same
                // currency managers as this control.
                _taskSetupScreen.BindingContext = this.BindingContext;
                // The member path goes from Project through its task relation, so the screen shows
                // the tasks of the current project row.
                _taskSetupScreen.BindData(_facade, "Project.FK_Task__Project");
            }
        }

        private void TaskSetupScreenClosed(object sender, EventArgs e)
        {
            OnClose(e);
        }

        private void TaskSetupScreenIsDirtyChanged(object sender, EventArgs e)
        {
            // Mirrors the screen's dirty state onto this control.
            SetDirty(_taskSetupScreen.IsDirty);
        }

        private void TaskSetupScreenSave(object sender, CancelEventArgs e)
        {
            // Cancels the save when the facade commit reports failure.
            e.Cancel = !_facade.Save();
        }

        #region Conflicting Target Dates

        private void TaskSetupScreenSaving(object sender, CancelEventArgs e)
        {
            // Only the first project row is used, so at least one project must be loaded; the
            // model is disposed after the check, and a failed conflict check cancels the save.
            DataTable firstProjectTable = _facade.ProjectTable;

            using (ProjectModel project = new ProjectModel(PracticeSchema.ServiceManager.CurrentDataService))
            {
                project.DataSourceRow = firstProjectTable.Rows[0];
                e.Cancel = !(
                    ProjectTargetDatesDialogs.CheckForConflictingTargetDates(
                        _taskSetupScreen,
                        project
                        )
                    );
            }
        }
        #endregion

        #region Events

        #region TaskSetupScreen

        /// <summary>
        /// Handle the TaskSetupScreen's TextChanged event by raising a TextChanged event on the Control.
        /// </summary>
        private void TaskSetupScreenTextChanged(object sender, EventArgs e)
        {
            this.Text = _taskSetupScreen.Text;
        }
        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The owned task screen and facade are disposed along with the component
                // container.
                if (_taskSetupScreen != null)
                {
                    _taskSetupScreen.Closed -= new EventHandler(TaskSetupScreenClosed);
                    _taskSetupScreen.Dispose();
                }

                if (_facade != null)
                {
                    _facade.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Member data

        private System.ComponentModel.Container components = null;

        #endregion Member data

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._taskSetupScreen = new Setup.TaskSetupScreen();
            this.SuspendLayout();
            // 
            // _taskSetupScreen
            // 
            this._taskSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._taskSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._taskSetupScreen.Name = "_taskSetupScreen";
            this._taskSetupScreen.Size = new System.Drawing.Size(725, 472);
            this._taskSetupScreen.TabIndex = 0;
            // 
            // TaskOnTheFlyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._taskSetupScreen);
            this.Name = "ProjectOnTheFlyControl";
            this.Size = new System.Drawing.Size(725, 472);
            this.ResumeLayout(false);
        }

        #endregion

        #region ISetupScreenControl Members

        /// <summary>
        /// Explicit interface members route to the base control's FindForm and Size.
        /// </summary>
        Form IOnTheFlyControl.FindForm()
        {
            return base.FindForm();
        }

        System.Drawing.Size ISetupScreenControl.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        #endregion ISetupScreenControl Members
    }
}
