using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Office;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.Setup.ManageProjects;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Custom common form for managing Task information.
    /// </summary>
    [NoZenlelixHelp("Handled by screen")]
    public partial class TaskSetupForm : JalsaLiaForm
    {
        /// <summary>
        /// Initializes a new instance of the TaskSetupForm class.
        /// </summary>
        public TaskSetupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when changes are saved.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Save
        {
            add
            {
                this._taskSetupScreen.Save += value;
            }
            remove
            {
                this._taskSetupScreen.Save -= value;
            }
        }

        /// <summary>
        /// Occurs while changes are being saved.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Saving
        {
            add
            {
                this._taskSetupScreen.Saving += value;
            }
            remove
            {
                this._taskSetupScreen.Saving -= value;
            }
        }

        /// <summary>
        /// Occurs when changes are undone.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undo
        {
            add
            {
                this._taskSetupScreen.Undo += value;
            }
            remove
            {
                this._taskSetupScreen.Undo -= value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this form can be edited.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this._taskSetupScreen.ReadOnly;
            }
            set
            {
                this._taskSetupScreen.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the TaskKey of the task to view when form is launched.
        /// </summary>
        [DefaultValue(0), Browsable(false)]
        public object TaskKey
        {
            get
            {
                return this._taskSetupScreen.TaskKey;
            }
            set
            {
                this._taskSetupScreen.TaskKey = value;
            }
        }

        /// <summary>
        /// Gets the local data source that this form stores.
        /// </summary>
        public TaskSetupFacade LocalDataSource
        {
            get
            {
                return this._taskSetupScreen.LocalDataSource;
            }
        }

        /// <summary>
        /// Gets an instance of the currently selected task
        /// </summary>
        public TaskModel TaskModel
        {
            get
            {
                return this._taskSetupScreen.TaskModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the form should open after closing.
        /// </summary>
        public bool OpenAfterClose
        {
            get
            {
                return this._taskSetupScreen.OpenAfterClose;
            }
        }

        /// <summary>
        /// Bind the data for the user controls in this form.
        /// </summary>
        /// <param name="dataSource">The data source where data is bound from.</param>
        /// <param name="dataMember">The name of the data member within the data source.</param>
        public void BindData(DataSet dataSource, string dataMember)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }
            // The screen must share the form's binding context so that the position set later
            // through form.BindingContext moves the same currency manager the screen's controls
            // are bound to.
            this._taskSetupScreen.BindingContext = this.BindingContext;
            this._taskSetupScreen.BindData(dataSource, dataMember);
        }

        /// <summary>
        /// Adds a new record to the data.
        /// </summary>
        /// <returns>The ID of the record.</returns>
        public object AddNewTask()
        {
            return this._taskSetupScreen.AddNewTask();
        }

        /// <summary>
        /// Performs all Glossary Term translation for this form.
        /// </summary>
        public override void PerformTranslation()
        {
            this.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular;
            base.PerformTranslation();
        }

        /// <summary>
        /// Open a task for viewing.
        /// </summary>
        /// <param name="owner">A window that will own the modal owner.</param>
        /// <param name="openScheduleItemArgs">The arguments describing the task to open.</param>
        /// <returns>Returns the affected task key.</returns>
        public static int? OpenTask(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
        {
            return OpenTask(owner, openScheduleItemArgs, null, TaskEntity.ScheduleItemKey);
        }

        /// <summary>
        /// Open a task for viewing.
        /// </summary>
        /// <param name="owner">A window that will own the modal owner.</param>
        /// <param name="openScheduleItemArgs">The arguments describing the task to open.</param>
        /// <param name="addTaskProjectExpression">The expression selecting the project of a new task.</param>
        /// <param name="resultKeyMember">The column whose value is returned.</param>
        /// <returns>Returns the affected task key.</returns>
        public static int? OpenTask(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs, Expression addTaskProjectExpression, string resultKeyMember)
        {
            // Gather
            var dataService = ServiceManager.CurrentDataService;
            var privileges = dataService.Authorization.Privileges;
            bool isPmExpired = dataService.License.IsProjectManagementExpired;

            // Default settings
            bool hasSecurityToOpen = false;
            bool isScheduleItemKeyRequired = true;

            // Set properties based on mode.
            var scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;
            switch (openScheduleItemArgs.DetermineOpenMode)
            {
                case SchedulingItemForm.OpenMode.View:
                    // View and Edit share the same multiple-office view check; the edit right
                    // itself is checked in EditTask, where a user without it gets a read-only
                    // form.
                    hasSecurityToOpen = Project.CheckScheduleItemHasMultipleOfficeRole(dataService, scheduleItemKey, Privileges.CSP_Data_SchItem_Project_View_MOSS, Privileges.CSP_Data_SchItem_Project_View_MOSO);
                    break;

                case SchedulingItemForm.OpenMode.Add:
                    // Adding and deleting are refused once the project-management licence has
                    // expired, whatever roles the user holds.
                    hasSecurityToOpen = (!isPmExpired) && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add);
                    isScheduleItemKeyRequired = false;
                    break;

                case SchedulingItemForm.OpenMode.Edit:
                    hasSecurityToOpen = Project.CheckScheduleItemHasMultipleOfficeRole(dataService, scheduleItemKey, Privileges.CSP_Data_SchItem_Project_View_MOSS, Privileges.CSP_Data_SchItem_Project_View_MOSO);
                    break;

                case SchedulingItemForm.OpenMode.Delete:
                    hasSecurityToOpen = (!isPmExpired) && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete) && Project.CheckScheduleItemHasMultipleOfficeRole(dataService, scheduleItemKey, Privileges.CSP_Data_SchItem_Project_View_MOSS, Privileges.CSP_Data_SchItem_Project_View_MOSO);
                    break;
            }

            // Validate parameters.
            if (isScheduleItemKeyRequired)
            {
                if (!scheduleItemKey.HasValue)
                {
                    throw new ArgumentException("scheduleItemKey is required for the given openMode.");
                }
            }
            else
            {
                if (scheduleItemKey.HasValue)
                {
                    throw new ArgumentException("scheduleItemKey must be null for adds.");
                }

                if ((object)addTaskProjectExpression == null)
                {
                    throw new ArgumentException("addTaskProjectExpression must be specified on add.");
                }
            }

            // Open or exception.
            if (hasSecurityToOpen)
            {
                if (openScheduleItemArgs.DetermineOpenMode == SchedulingItemForm.OpenMode.Add)
                {
                    return AddTask(owner, openScheduleItemArgs, addTaskProjectExpression, resultKeyMember);
                }
                else
                {
                    return EditTask(owner, openScheduleItemArgs, resultKeyMember);
                }
            }
            else
            {
                // Show prompt for limited security
                string prompt = StringFormatter.Format(SetupStrings.TaskSetupForm_InsufficientSecurityToAccessTaskPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular);
                MessageBox.Show(owner, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
        }

        /// <summary>
        /// Perform actions when the form is closing.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var settings = new PracticeFormSettings();
            // The size is stored before the base handler runs, so it is kept even when closing is
            // later cancelled.
            settings.Save("Size", this);

            base.OnClosing(e);

            // A close already marked OK needs no prompt; every other close either saves, undoes or
            // is cancelled.
            if ((!e.Cancel) && (this.DialogResult != System.Windows.Forms.DialogResult.OK))
            {
                if (this.IsDirty)
                {
                    // default prompt is "Save changes?"
                    string prompt = StringFormatter.Format(SetupStrings.TaskSetupForm_DoYouWantToSaveChangesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular);
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.Yes:
                            // The form closes as OK only when the save succeeds; otherwise it stays
                            // open.
                            if (this._taskSetupScreen.SaveChanges())
                            {
                                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                        case System.Windows.Forms.DialogResult.No:
                            this._taskSetupScreen.UndoChanges();
                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                            break;
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    this._taskSetupScreen.UndoChanges();
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Perform actions when the form is loading.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnLoad(EventArgs e)
        {
            var settings = new PracticeFormSettings();
            settings.Restore(this);

            base.OnLoad(e);

            // Reset after the base load so that binding during load neither leaves a result set
            // nor marks the form as changed.
            this.DialogResult = System.Windows.Forms.DialogResult.None;
            this.IsDirty = false;
        }

        private static int? AddTask(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs, Expression expression, string resultKeyMember)
        {
            // Load the project we are pulling the Task from.
            int? projectKey;
            var projectSetupFacade = new ProjectSetupFacade();
            projectSetupFacade.Initialize();
            projectSetupFacade.LoadProjects(expression, false);
            DataTable projectTable = projectSetupFacade.ProjectTable;
            projectKey = null;
            if (projectTable.Rows.Count > 0)
            {
                DataRow projectRow = projectTable.Rows[0];
                projectKey = projectRow[ProjectEntity.ProjectKey] as int?;
                if (projectKey != null)
                {
                    projectSetupFacade.LoadTasksForProject(projectKey.Value);
                }
            }

            // Open and add a new Task.
            using (TaskSetupForm form = new TaskSetupForm())
            {
                // Per user story 1714, prevent schedule button on add
                form.HideExtraButtons = openScheduleItemArgs.HideScheduleButton;

                // Add Custom Field tables
                DataSet customFieldTable = ServiceManager.CurrentDataService.GetByKey("Custom_Field", null, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey);
                projectSetupFacade.Tables["Custom_Value"].Clear();
                projectSetupFacade.Tables["Custom_Field"].Clear();
                projectSetupFacade.Merge(customFieldTable.Tables["Custom_Field"]);

                // Continue opening form.
                form.BindData(projectSetupFacade, "Project.FK_Task__Project");

                // The position is set to the first project row before adding, so the new task is
                // created as a child of the project loaded by the expression; only the first
                // matching project is used.
                form.BindingContext[projectSetupFacade, "Project.FK_Task__Project"].Position = 0;
                form.AddNewTask();
                form.StartPosition = FormStartPosition.CenterParent;
                form.Saving += delegate (object sender, System.ComponentModel.CancelEventArgs e)
                {
                    // When saving, load the target project with all of the tasks so the colliding target dates can be checked.
                    if (projectKey != null)
                    {
                        // A clone plus merges builds one dataset holding the loaded project, its
                        // existing tasks and the edited task, so the date check sees every task of
                        // the project together.
                        var fullDataset = projectSetupFacade.Clone();
                        fullDataset.Merge(projectSetupFacade);
                        fullDataset.Merge(form.LocalDataSource);

                        // Rows.Find needs a primary key on the Project table; a null result here
                        // gives the model no row.
                        DataRow projectRow = fullDataset.Tables["Project"].Rows.Find(projectKey.Value);
                        using (ProjectModel projModel = new ProjectModel(ServiceManager.CurrentDataService) { DataSourceRow = projectRow })
                        {
                            e.Cancel = !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(form, projModel);
                        }

                        // Merging back only when the check passed and something changed keeps a
                        // cancelled save from altering the form's data.
                        if (!e.Cancel && fullDataset.HasChanges())
                        {
                            // The LocalDataSource of the calling form does not contain the
                            // new project record, so need to merge additional data into the main facade.
                            form.LocalDataSource.Merge(fullDataset, false, MissingSchemaAction.Add);
                        }
                    }
                };

                form.Save += delegate (object sender, System.ComponentModel.CancelEventArgs e)
                {
                    TaskSetupScreen taskScreen = sender as TaskSetupScreen;
                    if (taskScreen != null)
                    {
                        ProjectSetupFacade screenFacade = taskScreen.DataSource as ProjectSetupFacade;
                        if (screenFacade != null)
                        {
                            // The outer facade is saved, not the screen's, because it holds the
                            // project and the merged task rows; the screen facade is only tested
                            // for its type.
                            e.Cancel = !projectSetupFacade.Save();
                        }
                    }
                };

                // Save
                DialogResult result = form.ShowDialog(owner);

                // Get the new task
                DataTable taskTable = projectSetupFacade.Tables["Task"];
                int? keyValue = null;
                if (result == DialogResult.OK && taskTable.Rows.Count > 0)
                {
                    // The new task is taken as the last row of the Task table, which relies on the
                    // added row being appended after the project's loaded tasks.
                    DataRow taskRow = taskTable.Rows[taskTable.Rows.Count - 1];
                    keyValue = taskRow[resultKeyMember] as int?;

                    int? scheduleItemKey;
                    scheduleItemKey = taskRow[TaskEntity.ScheduleItemKey] as int?;
                    // Reopening for edit needs the schedule item key the save assigned; if none is
                    // present the task is not reopened.
                    if (form.OpenAfterClose && scheduleItemKey != null)
                    {
                        var args = openScheduleItemArgs.Clone();
                        args.OpenMode = SchedulingItemForm.OpenMode.Edit;
                        args.ScheduleItemKey = scheduleItemKey;

                        EditTask(owner, args, resultKeyMember);
                    }
                }

                return keyValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the extra buttons of the screen are hidden.
        /// </summary>
        [DefaultValue(false)]
        public bool HideExtraButtons
        {
            get
            {
                return this._taskSetupScreen.HideExtraButtons;
            }
            set
            {
                this._taskSetupScreen.HideExtraButtons = value;
            }
        }

        /// <summary>
        /// Opens an existing task for viewing, editing or deleting.
        /// </summary>
        /// <param name="owner">The window that owns the popup.</param>
        /// <param name="openScheduleItemArgs">The arguments describing the task to open.</param>
        /// <param name="resultKeyMember">The column whose value is returned.</param>
        /// <returns>Returns the affected task key.</returns>
        private static int? EditTask(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs, string resultKeyMember)
        {
            // Get reference to the connection details.
            var privileges = ServiceManager.CurrentAuthorization.Privileges;
            bool isPmExpired = ServiceManager.CurrentDataService.License.IsProjectManagementExpired;

            // Row must have a Key
            var scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;
            if (!scheduleItemKey.HasValue)
            {
                throw new ArgumentException("Cannot edit Task with a null ScheduleItemKey");
            }

            var openMode = openScheduleItemArgs.DetermineOpenMode;

            // Only Edit mode with a valid licence and the edit role gives a writable form; View
            // and Delete always open read-only.
            bool hasSecurityToOpen = ((openMode == SchedulingItemForm.OpenMode.Edit) && (!isPmExpired) && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit));

            // Load the details.
            TaskSetupFacade setupFacade = new TaskSetupFacade();
            setupFacade.Initialize();
            setupFacade.Load(Fields.ScheduleItemKey == scheduleItemKey.Value);

            // Get base widow elements.
            DataTable taskTable = setupFacade.Tables["Task"];
            // If no task matches the key, no form is shown and null is returned.
            int tempKey = -1;
            if (taskTable.Rows.Count > 0)
            {
                DataRow taskRow = taskTable.Rows[0];
                tempKey = (int)taskRow[TaskEntity.TaskKey];
                using (TaskSetupForm form = new TaskSetupForm())
                {
                    // Per user story 1714, prevent schedule button on add
                    form.HideExtraButtons = openScheduleItemArgs.HideScheduleButton;

                    form.BindData(setupFacade, "Task");
                    form.TaskKey = tempKey;
                    if (hasSecurityToOpen)
                    {
                        form.ReadOnly = false;
                    }
                    else
                    {
                        form.ReadOnly = true;
                    }
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.Saving += delegate (object sender, System.ComponentModel.CancelEventArgs e)
                    {
                        // When saving, load the target project with all of the tasks so the colliding target dates can be checked.
                        DataRow projectRow = form.LocalDataSource.LoadPartialProject(ServiceManager.CurrentDataService, (int)(taskRow[TaskEntity.ProjectKey]));
                        if (projectRow != null)
                        {
                            using (ProjectModel projModel = new ProjectModel(ServiceManager.CurrentDataService) { DataSourceRow = projectRow })
                            {
                                e.Cancel = !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(form, projModel);
                            }
                        }
                    };

                    form.Save += delegate (object sender, System.ComponentModel.CancelEventArgs e)
                    {
                        TaskSetupScreen taskScreen = sender as TaskSetupScreen;
                        if (taskScreen != null)
                        {
                            TaskSetupFacade taskSetupFacade = taskScreen.DataSource as TaskSetupFacade;
                            if (taskSetupFacade != null)
                            {
                                e.Cancel = !taskSetupFacade.Save();
                            }
                        }
                    };

                    if (openMode == SchedulingItemForm.OpenMode.Delete)
                    {
                        // Attempt Delete
                        form.Activated += new EventHandler(form.form_ActivatedForDelete);
                    }

                    // Save.
                    DialogResult result = form.ShowDialog(owner);

                    int? keyValue = null;
                    if (result == DialogResult.OK && taskTable.Rows.Count > 0)
                    {
                        // In delete mode the row is removed and saved only after the user
                        // confirmed, so a refusal leaves the task untouched.
                        taskRow = taskTable.Rows[taskTable.Rows.Count - 1];
                        keyValue = taskRow[resultKeyMember] as int?;

                        if (openMode == SchedulingItemForm.OpenMode.Delete)
                        {
                            taskRow.Delete();
                            if (!setupFacade.Save())
                            {
                                String errorMsg = DataSetTools.GetFirstError(setupFacade);
                                errorMsg = GlossaryTerms.Instance.Translate(errorMsg);
                                MessageBox.Show(owner, errorMsg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                // A failed delete shows the first data error, translated into
                                // glossary terms, and returns null instead of the key.
                                return null;
                            }
                        }
                        else
                        {
                            if (form.OpenAfterClose)
                            {
                                // Reopens the same task with the same arguments, so the new dialog
                                // uses the same mode as the one just closed.
                                EditTask(owner, openScheduleItemArgs, resultKeyMember);
                            }
                        }
                    }

                    return keyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the form's dirty state in sync with the screen.
        /// </summary>
        /// <param name="sender">The affected object.</param>
        /// <param name="e">The event args.</param>
        private void TaskSetupScreen_IsDirtyChanged(object sender, EventArgs e)
        {
            this.IsDirty = this._taskSetupScreen.IsDirty;
        }

        /// <summary>
        /// Called when a task is being deleted.
        /// </summary>
        /// <param name="sender">The form.</param>
        /// <param name="e">The event args.</param>
        private void form_ActivatedForDelete(object sender, EventArgs e)
        {
            var terms = GlossaryTerms.Instance;

            // Remove Handler
            this.Activated -= form_ActivatedForDelete;

            string prompt = StringFormatter.Format(SetupStrings.TaskSetupForm_DeleteConfirmationPrompt, terms.GetGlossaryTerm(CustomTerm.ProjectTask).Singular);
            DialogResult confirmResult = MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
            if (confirmResult == DialogResult.Yes)
            {
                // Save Changes
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
