/*
 * Shows a project's extensions as a drop-down list over the "Project_Extension" rows in the data
 * set behind ProjectModel, and keeps the model's extension number and current due date in step
 * with the selected row. Entering the control with no rows deletes the project's extension rows
 * and rebuilds them from its template, with extension number 0 as the unextended entry. Add, edit
 * and delete open a ProjectExtensionSetupForm bound to the same data set, and the delete
 * confirmation runs only after that form is active. OnEnter records the due date so that
 * OnValidated can post the due-date dialog if it moved.
 */
#region Using Statements
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using ProjectModel = TelveTro.PracticeSchema.TableModules.Models.ProjectModel;
#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Changes to ProjectExtension:
    /// 
    /// 3.9.0   IHD SP2 Item 8:     CheckboxDropDownList has been converted to ProjectExtensionDropDownList
    /// 4.0.2   Defect 16881:       Project extension options not refreshed when added, edited, or deleted
    /// 4.2.4   Defect 20254:       Currently selected extension not exhibited in drop-down list if project
    ///                             extensions are not refreshed (e.g., a project template that was not
    ///                             already visited gets changed on a record in Manage Projects)
    /// 5.3.3   Defect 29313:       Add support for generic glossary words
    /// 5.9.3.3 Work Item 5625:     Implement custom business rules mechanism
    /// 5.9.3.4 Defect 31330:       The extension number that is stored is the one that matches
    ///                             the display caption regardless of the current language
    /// </summary>
    public class ProjectExtensionDropDownList : CommonDropDownList, ITranslator
    {
        /// <summary>
        /// Lets the delete confirmation be posted through BeginInvoke on the setup form, with that
        /// form as its only argument.
        /// </summary>
        private delegate void OnTheFlyInvokeDelegate(ProjectExtensionSetupForm onTheFlyForm);

        #region Designer Generated Code
        private System.ComponentModel.Container components;

        /// <summary>
        /// Unhooks four of the handlers the constructor attaches, then lets the base class release
        /// the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                InitializeLayout -= new InitializeLayoutEventHandler(ProjectExtensionDropDownList_InitializeLayout);

                InitializeRow -= new InitializeRowEventHandler(ProjectExtensionDropDownList_InitializeRow);

                Enter -= new EventHandler(ProjectExtensionDropDownList_Enter);

                ValueChanged -= new EventHandler(ProjectExtensionDropDownList_ValueChanged);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #endregion
        /// <summary>
        /// While true, ProjectExtensionDropDownList_ValueChanged does not write back to
        /// ProjectModel. InitializeRow raises it through BoundTo inside a using block around its
        /// own row selection, so matching the selection to the model does not feed back into the
        /// model.
        /// </summary>
        private readonly DynamicallyBindable<bool> _initializingValue = new DynamicallyBindable<bool>(false);
        
        /// <summary>
        /// Raised by OnExtensionDueDateChanged after an edit gives the selected extension a
        /// different due date than the model holds.
        /// </summary>
        [System.ComponentModel.Category("Action")]
        public event EventHandler ExtensionDueDateChanged;
        /// <summary>
        /// The DropDownList style lets the user pick only existing rows, not type free text.
        /// AddItem, DeleteItem and EditItem route the list's item buttons to the setup form.
        /// </summary>
        public ProjectExtensionDropDownList()
        {
            InitializeComponent();
            InitializeLayout += new InitializeLayoutEventHandler(ProjectExtensionDropDownList_InitializeLayout);

            InitializeRow += new InitializeRowEventHandler(ProjectExtensionDropDownList_InitializeRow);

            Enter += new EventHandler(ProjectExtensionDropDownList_Enter);

            RowSelected += new RowSelectedEventHandler(ProjectExtensionDropDownList_RowSelected);

            ValueChanged += new EventHandler(ProjectExtensionDropDownList_ValueChanged);

            DropDownStyle = UltraComboStyle.DropDownList;

            AddItem += ExtensionDropDownList_AddItem;

            DeleteItem += ExtensionDropDownList_DeleteItem;

            EditItem += ExtensionDropDownList_EditItem;
        }

        /// <summary>
        /// Supplies the project key, template key, extension number and due dates, and through
        /// DataSourceRow the data set that holds the Project_Extension table. Most handlers skip
        /// their work when it is null, but the Enter path and the extension builders read it
        /// directly, so it must be set first.
        /// </summary>
        public ProjectModel ProjectModel { get; set; }


        /// <summary>
        /// Rereads each grid row's values from the bound data rows.
        /// </summary>
        public void RefreshData()
        {
            foreach (var row in Rows)
            {
                row.Refresh(RefreshRow.ReloadData);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Adds the unextended row (number 0) and then one row for each of the template's
        /// extensions. Rows of other projects are left alone. Callers remove this project's old
        /// rows first, or numbers would repeat.
        /// </summary>
        private void CreateProjectExtensions(DateTime? nextDueDate)
        {
            var projectKey = ProjectModel.ProjectKey;
            var projectTemplateKeyNullable = ProjectModel.ProjectTemplateKey;
            DataRow[] templateRows;
            // Without a template key the template list stays empty, so only the unextended row is
            // added.
            if (projectTemplateKeyNullable != null)
            {
                ListFacade.Instance.LoadList("Project_Template_Extension", true);
                // Picks the template's extension rows sorted by extension number, so rows are
                // added in the same order in which the list later sorts them.
                var filter = String.Format(new DataSetExpressionFormatter(),
                                           "{0:@} = {1}",
                                           ProjectTemplateExtensionEntity.ProjectTemplateKey,
                                           projectTemplateKeyNullable.Value);
                templateRows = ListFacade.Instance.Tables["Project_Template_Extension"]
                                         .Select(filter, ProjectTemplateExtensionEntity.ExtensionNumber);
            }
            else
            {
                templateRows = new DataRow[0];
            }


            // The table is reached through the project row's own data set. If it is missing, an
            // InvalidOperationException is thrown before any row is added.
            var projectExtensionTable = ProjectModel.DataSourceRow.Table.DataSet.Tables["Project_Extension"];
            if (projectExtensionTable == null)
            {
                throw new InvalidOperationException("Could not find Project Extension Table in data source.");
            }


            // Row 0 carries the next due date as both due date and original due date, or DBNull in
            // both columns when there is no date.
            var additionRow = projectExtensionTable.NewRow();
            additionRow[ProjectExtensionEntity.ProjectKey] = ProjectModel.ProjectKey;
            additionRow[ProjectExtensionEntity.ExtensionNumber] = 0;
            additionRow[ProjectExtensionEntity.DueDate] = nextDueDate ?? (object)DBNull.Value;
            additionRow[ProjectExtensionEntity.OriginalDueDate] = nextDueDate ?? (object)DBNull.Value;
            projectExtensionTable.Rows.Add(additionRow);
            // Selects the first grid row as soon as the unextended row exists, before the template
            // rows arrive.
            DisplayLayout.Rows[0].Selected = true;

            foreach (var templateRow in templateRows)
            {
                additionRow = projectExtensionTable.NewRow();
                additionRow[ProjectExtensionEntity.ProjectKey] = projectKey;
                additionRow[ProjectExtensionEntity.ExtensionNumber] = templateRow[ProjectTemplateExtensionEntity.ExtensionNumber];
                // With no next due date, template rows get no date columns set and keep the
                // table's defaults.
                if (nextDueDate != null)
                {
                    // Days are added before months. For example, with day 0 and month 1, a due
                    // date on the 31st becomes the last day of the following month, because
                    // AddMonths clamps to the month's length. With day 15 and month 1, the date
                    // moves 15 days and then one month.
                    var dueDate = nextDueDate.Value.AddDays((int)templateRow[ProjectTemplateExtensionEntity.ExtensionDay])
                                                     .AddMonths((int)templateRow[ProjectTemplateExtensionEntity.ExtensionMonth]);
                    additionRow[ProjectExtensionEntity.DueDate] = dueDate;
                    // Every template row keeps the unextended date as its original due date, so
                    // the base date can be recovered from any extension.
                    additionRow[ProjectExtensionEntity.OriginalDueDate] = nextDueDate.Value;
                }
                projectExtensionTable.Rows.Add(additionRow);
            }
        }

        /// <summary>
        /// Marks every Project_Extension row of the given project as deleted, then rebuilds them.
        /// The rebuild reads the key from ProjectModel rather than from the argument; the only
        /// caller passes the same key.
        /// </summary>
        private void UpdateProjectExtensions(object currentProjectKey, DateTime? nextDueDate)
        {
            // Regenerate extensions
            var filter = String.Format(new DataSetExpressionFormatter(),
                                       "{0:@} = {1}",
                                       ProjectExtensionEntity.ProjectKey,
                                       currentProjectKey);
            var projectExtensionTable = ProjectModel.DataSourceRow.Table.DataSet.Tables["Project_Extension"];
            if (projectExtensionTable == null)
            {
                throw new InvalidOperationException("Could not find Project Extension Table in data source.");
            }
            // Select returns an array, so deleting inside the loop does not change the set being
            // walked.
            var extensionRows = projectExtensionTable.Select(filter);

            foreach (var row in extensionRows)
            {
                row.Delete();
            }
            CreateProjectExtensions(nextDueDate);
        }

        #region ExtensionDropDownList

        /// <summary>
        /// The form shares this control's BindingContext, so both see the same current rows. It is
        /// bound through the Project to Project_Extension relation only when DataSource is a
        /// DataView; otherwise it is returned unbound.
        /// </summary>
        private ProjectExtensionSetupForm GetProjectExtensionSetupForm()
        {
            var form = new ProjectExtensionSetupForm
                {
                    BindingContext = BindingContext
                };

            var projectExtensionRows = DataSource as DataView;
            if (projectExtensionRows != null)
            {
                form.BindData(projectExtensionRows.Table.DataSet, "Project.FK_Project_Extension__Project");
            }
            return form;
        }

        /// <summary>
        /// Adds an unbound Description column if the band lacks one. It shows Description first and
        /// DueDate second and hides every other column. ExtensionNumber stays hidden but sorts
        /// ascending, so the list reads unextended, then 1, 2 and so on.
        /// </summary>
        private static void ProjectExtensionDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            var band = e.Layout.Bands[0];
            if (!band.Columns.Exists(ProjectEntity.Description))
                band.Columns.Add(ProjectEntity.Description);
            foreach (var column in band.Columns)
            {
                var key = column.Key;
                if (key == ProjectExtensionEntity.ExtensionNumber)
                {
                    column.SortIndicator = SortIndicator.Ascending;
                    column.Hidden = true;
                }
                else if (key == ProjectEntity.Description)
                {
                    // The description header reuses the Schedule_Item description caption for the
                    // current UI culture.
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Item", ScheduleItemEntity.Description);
                    column.Header.VisiblePosition = 0;
                }
                else if (key == ProjectExtensionEntity.DueDate)
                {
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Project_Extension", ProjectExtensionEntity.DueDate);
                    column.Header.VisiblePosition = 1;
                }
                else
                {
                    column.Hidden = true;
                }
            }
        }

        /// <summary>
        /// Fills each row's Description from its extension number. A null or 0 gives the
        /// not-extended text; for example, 2 gives the numbered format with "2" in the current
        /// culture.
        /// </summary>
        private void ProjectExtensionDropDownList_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            string projectDescription;
            var extensionNumber = e.Row.Cells[ProjectExtensionEntity.ExtensionNumber].Value as int?;
            if (extensionNumber != null && extensionNumber != 0)
            {
                projectDescription = StringFormatter.Format(SetupStrings.ProjectExtensionDropDownList_Description_ExtensionNumber,
                                        extensionNumber.Value.ToString(Formatter.CurrentCulture));
            }
            else
            {
                projectDescription = SetupStrings.ProjectExtensionDropDownList_Description_NotExtended;
            }
            e.Row.Cells[ProjectEntity.Description].Value = projectDescription;

            // While nothing is selected yet, the row whose extension number equals the model's is
            // selected as rows arrive, so the model's current extension shows even if the list was
            // built elsewhere.
            if (SelectedRow == null && ProjectModel != null)
            {
                var dataRowView = e.Row.ListObject as DataRowView;
                if (dataRowView != null && (int)dataRowView.Row[ProjectExtensionEntity.ExtensionNumber] == ProjectModel.ExtensionNumber)
                {
                    // The flag is raised around the selection so ValueChanged does not copy this
                    // row back into ProjectModel.
                    using (_initializingValue.BoundTo(true))
                    {
                        e.Row.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// An empty list on focus means no extensions were loaded for the project yet, so they are
        /// rebuilt from the template using the model's current due date.
        /// </summary>
        private void ProjectExtensionDropDownList_Enter(object sender, EventArgs e)
        {
            if (DisplayLayout.Rows.Count <= 0)
            {
                UpdateProjectExtensions(ProjectModel.ProjectKey, ProjectModel.CurrentDueDate);
            }
        }


        /// <summary>
        /// When the selection is lost while rows remain, this restores one: the first row if there
        /// is no model, otherwise the row matching the model's extension number.
        /// </summary>
        private void ProjectExtensionDropDownList_RowSelected(object sender, RowSelectedEventArgs e)
        {
            if (SelectedRow == null && DisplayLayout.Rows.Count > 0)
            {
                if (ProjectModel == null)
                {
                    DisplayLayout.Rows[0].Selected = true;
                    return;
                }

                var currentExtensionNumber = ProjectModel.ExtensionNumber;

                foreach (var row in Rows)
                {
                    var extensionNumber = (int)row.Cells[ProjectExtensionEntity.ExtensionNumber].Value;
                    if (currentExtensionNumber == extensionNumber && !row.Selected)
                    {
                        row.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the selected row's due date and extension number into ProjectModel, assigning
        /// each only when it differs. It does nothing for a null or DBNull value, during
        /// InitializeRow's selection, or without a selected row or model.
        /// </summary>
        private void ProjectExtensionDropDownList_ValueChanged(object sender, EventArgs e)
        {
            if (Value != null
                && !Value.Equals(DBNull.Value)
                && !_initializingValue.Value
                && SelectedRow != null
                && ProjectModel != null)
            {
                var dataRowView = SelectedRow.ListObject as DataRowView;
                if (dataRowView != null)
                {
                    var newDueDate = dataRowView[ProjectExtensionEntity.DueDate] as DateTime?;
                    if (!ProjectModel.CurrentDueDate.Equals(newDueDate))
                    {
                        ProjectModel.CurrentDueDate = newDueDate;
                    }
                    var newExtensionNumber = (int) dataRowView[ProjectExtensionEntity.ExtensionNumber];
                    if (!ProjectModel.ExtensionNumber.Equals(newExtensionNumber))
                    {
                        ProjectModel.ExtensionNumber = newExtensionNumber;
                    }
                }
            }
        }


        /// <summary>
        /// Only an int returned by AddNewExtension goes on to the dialog. On OK, the rows are
        /// reloaded and Value is set to that returned value, which drives the normal ValueChanged
        /// path into the model.
        /// </summary>
        private void ExtensionDropDownList_AddItem(object sender, AddNewItemEventArgs e)
        {
            using (var form = GetProjectExtensionSetupForm())
            {
                if (form != null)
                {
                    var itemValue = form.AddNewExtension();
                    if (itemValue is int)
                    {
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            Rows.Refresh(RefreshRow.ReloadData);
                            Value = itemValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the setup form read-only on the chosen extension key, and the confirmation runs
        /// once the form is active. If the dialog returns OK and the selection vanished with the
        /// deleted row, the neighbour worked out beforehand is selected.
        /// </summary>
        private void ExtensionDropDownList_DeleteItem(object sender, EditExistingItemEventArgs e)
        {
            using (var form = GetProjectExtensionSetupForm())
            {
                if (form != null)
                {
                    var projectExtensionKey = e.ItemValue as int?;

                    if (projectExtensionKey != null)
                    {
                        // This must run before the dialog, while the row to delete is still in
                        // Rows.
                        var nextRow = DetermineNextRowAfterDelete(projectExtensionKey);
                        form.Activated += ProjectExtensionSetupForm_DeleteActivated;
                        form.ProjectExtensionKey = projectExtensionKey;
                        form.ReadOnly = true;

                        if (form.ShowDialog(this) == DialogResult.OK
                            && SelectedRow == null && nextRow != null)
                        {
                            nextRow.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the grid row whose ProjectExtensionKey matches, then returns the next visible row,
        /// or the previous one if there is no next. For example, deleting the third of three rows
        /// returns the second.
        /// </summary>
        private UltraGridRow DetermineNextRowAfterDelete(int? projectExtensionKey)
        {
            UltraGridRow deleteRow = null;

            foreach (var row in Rows)
            {
                var dataRowView = row.ListObject as DataRowView;
                if (dataRowView != null)
                {
                    var projectExtensionKeyValue = (int) dataRowView[ProjectExtensionEntity.ProjectExtensionKey];
                    if (projectExtensionKeyValue == projectExtensionKey)
                    {
                        deleteRow = row;
                        break;
                    }
                }
            }
            return Rows.GetRowAtVisibleIndexOffset(deleteRow, 1) ??
                   Rows.GetRowAtVisibleIndexOffset(deleteRow, -1);
        }

        /// <summary>
        /// Unhooks itself so the check runs once per form. BeginInvoke defers it until the form's
        /// activation has finished processing.
        /// </summary>
        private void ProjectExtensionSetupForm_DeleteActivated(object sender, EventArgs e)
        {
            var onTheFlyForm = (ProjectExtensionSetupForm)sender;
            onTheFlyForm.Activated -= ProjectExtensionSetupForm_DeleteActivated;
            onTheFlyForm.BeginInvoke(new OnTheFlyInvokeDelegate(ProjectExtensionSetupForm_DeleteInvoked), onTheFlyForm);
        }

        /// <summary>
        /// Looks up the extension row by primary key. Extension 0 cannot be deleted, so a message
        /// is shown and the result is Cancel. Otherwise the user confirms: Yes deletes the row and
        /// sets OK. Setting DialogResult closes the modal form.
        /// </summary>
        private void ProjectExtensionSetupForm_DeleteInvoked(ProjectExtensionSetupForm onTheFlyForm)
        {
            var projectExtensionRows = DataSource as DataView;
            if (projectExtensionRows != null)
            {
                var projectExtensionTable = projectExtensionRows.Table.DataSet.Tables["Project_Extension"];
                if (projectExtensionTable != null)
                {
                    var projectExtensionRow = projectExtensionTable.Rows.Find(onTheFlyForm.ProjectExtensionKey);
                    if (projectExtensionRow != null)
                    {
                        if (projectExtensionRow.Field<int>(ProjectExtensionEntity.ExtensionNumber) == 0)
                        {
                            // The message uses the glossary's singular term for an extension and
                            // the product name as its title.
                            MessageBox.Show(FindForm(), StringFormatter.Format(SetupStrings.ProjectExtensionDropDownList_CannotDeleteThisExtensionPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Extension, null, null).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                        }
                        else
                        {
                            var rc = MessageBox.Show(FindForm(), StringFormatter.Format(SetupStrings.ProjectExtensionDropDownList_ConfirmDeletePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Extension, null, null).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
                            if (rc == DialogResult.Yes)
                            {
                                projectExtensionRow.Delete();
                                onTheFlyForm.DialogResult = DialogResult.OK;
                                return;
                            }
                        }
                    }
                }
            }
            // Reached when the view, table or row is missing, for extension 0, or when the user
            // answers No.
            onTheFlyForm.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// On OK, the rows are reloaded and the model is synced from the selected row, not
        /// necessarily the edited one. The extension number is assigned directly, while a due-date
        /// difference goes through OnExtensionDueDateChanged.
        /// </summary>
        private void ExtensionDropDownList_EditItem(object sender, EditExistingItemEventArgs e)
        {
            using (var form = GetProjectExtensionSetupForm())
            {
                if (form != null)
                {
                    if (e.ItemValue is int)
                    {
                        form.ProjectExtensionKey = e.ItemValue;
                        if (form.ShowDialog(FindForm()) == DialogResult.OK)
                        {
                            var projectExtensionRows = DataSource as DataView;
                            if (projectExtensionRows != null)
                            {
                                var dataRowView = SelectedRow.ListObject as DataRowView;
                                if (ProjectModel != null && dataRowView != null)
                                {
                                    // Reloading first makes the reads below see the values the
                                    // dialog just saved.
                                    Rows.Refresh(RefreshRow.ReloadData);
                                    
                                    var extensionNumber = (int)dataRowView[ProjectExtensionEntity.ExtensionNumber];
                                    if (!extensionNumber.Equals(ProjectModel.ExtensionNumber))
                                    {
                                        ProjectModel.ExtensionNumber = extensionNumber;
                                    }
                                    var dueDate = dataRowView[ProjectExtensionEntity.DueDate];
                                    if (!dueDate.Equals(ProjectModel.CurrentDueDate))
                                    {
                                        OnExtensionDueDateChanged();
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one row matches the model's project key and extension number and
        /// its due date differs from the model's. For extension 0, both current and original due
        /// dates move and the edit is committed before the original-due-date dialog is asked. Other
        /// extensions change only the current due date. Either way, ExtensionDueDateChanged is
        /// raised afterwards.
        /// </summary>
        private void OnExtensionDueDateChanged()
        {
            var projectModel = ProjectModel;
            var dataSet = projectModel.DataSourceRow.Table.DataSet;
            var projectExtensionTable = dataSet.Tables["Project_Extension"];
            var extensions = projectExtensionTable.Select(String.Format(new DataSetExpressionFormatter(), 
                "{0:@} = {1} AND {2:@} = {3}", ProjectExtensionEntity.ProjectKey, projectModel.ProjectKey, ProjectExtensionEntity.ExtensionNumber, projectModel.ExtensionNumber));
            if (extensions.Length == 1)
            {
                var dataRow = extensions[0];
                var newDueDate = dataRow[ProjectExtensionEntity.DueDate] as DateTime?;
                var currentDueDate = projectModel.CurrentDueDate;
                if (!newDueDate.Equals(currentDueDate))
                {
                    if (dataRow.Field<int>(ProjectExtensionEntity.ExtensionNumber) == 0)
                    {
                        projectModel.CurrentDueDate = newDueDate;
                        projectModel.OriginalDueDate = newDueDate;
                        projectModel.EndEdit();
                        var displayDialog = ProjectTargetDatesDialogs.CheckShowOriginalDueDateChangedDialog(this, dataSet,
                                                                                                    false);
                        // Only an explicit true from the dialog recalculates dependent dates from
                        // the new due date.
                        if (displayDialog.HasValue && displayDialog.Value)
                        {
                            projectModel.UpdateDateByCurrentDueDate(ServiceManager.CurrentDataService, newDueDate);
                            // Recording the new date here makes OnValidated see no difference, so
                            // it does not prompt a second time.
                            _previousValue = newDueDate;
                        }
                    }
                    else
                    {
                        projectModel.CurrentDueDate = newDueDate;
                        projectModel.EndEdit();
                    }
                    
                    var handler = ExtensionDueDateChanged;
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// The due date at focus entry, compared on validation. A null value means no comparison is
        /// made.
        /// </summary>
        private DateTime? _previousValue;

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Captured after the base Enter handling, so a rebuild triggered by the Enter event
            // does not count as a change.
            _previousValue = ProjectModel != null ? ProjectModel.CurrentDueDate : (DateTime?)null;
        }

        /// <summary>
        /// If the due date differs from the value recorded at entry, the due-date dialog is posted
        /// with BeginInvoke so it appears after validation has finished. When the date was null at
        /// entry, no dialog is shown even if it changed.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);

            if (_previousValue.HasValue)
            {
                if (ProjectModel != null && !_previousValue.Equals(ProjectModel.CurrentDueDate))
                {
                    BeginInvoke(new Action(() => ProjectTargetDatesDialogs.CheckShowDueDateChangedDialog(this, ProjectModel, null, false)));
                }
            }
        }

        #region Implementation of ITranslator

        /// <summary>
        /// Reapplies the two visible headers for the current UI culture and reloads the rows. The
        /// band may not exist before the first layout, hence the null check.
        /// </summary>
        public void PerformTranslation()
        {
            var band = GridEffects.GetBandOrNull(DisplayLayout.Bands, 0);
            if (band != null)
            {
                foreach (var column in band.Columns)
                {
                    if (column.Key == ProjectEntity.Description)
                    {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Item", ScheduleItemEntity.Description);
                    }
                    else if (column.Key == ProjectExtensionEntity.DueDate)
                    {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Project_Extension", ProjectExtensionEntity.DueDate);
                    }
                }
            }
            // Reloading the rows brings their contents in line with the current culture along with
            // the headers.
            Rows.Refresh(RefreshRow.ReloadData);
        }

        #endregion
    }
}
