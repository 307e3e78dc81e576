/*
 * Supports one project template setup screen in three ways. It warns when a solution extension
 * event is chosen but the current template has no extension rows. It builds the copy context menu
 * and runs the copies it offers. A whole-template copy adds a list row, copies the current row and
 * its task templates into a dataset, gives that copy its own schedule item series key, clears its
 * ID and merges it into the screen's facade. The partial copies (main values, tasks, links, custom
 * values) load a user-chosen target template into a separate facade, copy one part from the
 * current row into it, merge it back, then refresh the bound views and select the matching tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup Control for Project Templates.
    /// </summary>
    public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        #region [ Extension Events ]

        /// <summary>
        /// Row changes in the extension grid and changes of the solution's extension event both
        /// re-run the same check, so the warning follows whichever side changes last.
        /// </summary>
        private void _projectTemplateExtensionGrid_AfterRowAddOrRemove(object sender, EventArgs e)
        {
            CheckSolutionExtensionEventWarning();
        }

        private void _solutionControl_ExtensionEventChanged(object sender, EventArgs e)
        {
            CheckSolutionExtensionEventWarning();
        }

        private void CheckSolutionExtensionEventWarning()
        {
            // The warning appears only while the enter button is enabled, an extension event is
            // selected and the current template has zero child rows over the extension relation;
            // e.g. event chosen with no extension rows gives the warning, and adding one row
            // clears it through the else branch.
            if (_enterButton.Enabled &&
                !String.IsNullOrEmpty(_solutionControl.ExtensionEvent) &&
                (CurrentProjectDataRowView.Row.GetChildRows("FK_Project_Template_Extension__Project_Template").Length == 0))
            {
                GlossaryTerm projectTemplateTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate);
                _warningProvider.SetError(_solutionControl.ExtensionEventDropDownList,
                    StringFormatter.Format(Strings.ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarning, projectTemplateTerm.Singular, projectTemplateTerm.Plural),
                    StringFormatter.Format(Strings.ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarningTitle, projectTemplateTerm.Singular));
            }
            else
            {
                // Setting an empty message removes any warning on the dropdown.
                _warningProvider.SetError(_solutionControl.ExtensionEventDropDownList, string.Empty);
            }
        }

        #endregion

        #region [ Initialization ]

        /// <summary>
        /// Builds the whole-template copy item, a separator, then four partial-copy items; each
        /// partial item passes itself to CopyDataTo, which picks the part to copy by comparing that
        /// reference to these fields.
        /// </summary>
        private void InitializeCopyMenu()
        {
            // Form and menu text are the same string, formatted on each call from the glossary's
            // singular term for project template.
            _copyMenu = new CopyValueMenuItem
                            {
                                GetFormText = () => StringFormatter.Format(Strings.ProjectTemplateSetupControl_CopyProjectTemplateContextMenuItem, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular),
											   GetMenuItemText = () => StringFormatter.Format(Strings.ProjectTemplateSetupControl_CopyProjectTemplateContextMenuItem, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular)
                            };

            _copyMenu.Click += (sender, e) => {

                // Get the currently selected row
                var row = (DataRowView)_itemBindingManager.Current;
                // The key is read as a nullable int, and the copy runs only when the current row
                // and this key are both present.
                var key = (Int32?)row[ProjectTemplateEntity.ProjectTemplateKey];

                if (row != null
                    && key != null)
                {
                    // Nothing is added or copied unless CopyItem returns true.
                    if (CopyItem() == true)
                    {
                        // Add a NEW row
                        _listBindingManager.AddNew();

                        // The copied dataset's first Project_Template row is taken below as the
                        // new template, and its key is the destination for the task template copy.
                        DataSet facade = ExtensionMethods.CopyRow(ServiceManager.CurrentDataService, row.Row, false, true, true, new string[] { "Task_Template" });

                        var source = row.Row;
                        var projectTemplate = facade.Tables["Project_Template"].Rows[0];
                        var destProjectTemplateKey = (Int32)projectTemplate[ProjectTemplateEntity.ProjectTemplateKey];

                        // Copy the tasks
                        CopyTaskTemplate(key, facade, source, destProjectTemplateKey);

                        // Runs before the merge so the rows merged into the screen's facade
                        // already carry the new series key.
                        UpdateScheduleItemSeriesKey(projectTemplate);

                        // Clear the ID
                        projectTemplate[ProjectTemplateEntity.ProjectTemplateId] = String.Empty;

                        // Add to the facade
                        _projectTemplateSetupFacade.Merge(facade);

                        // Moves the item binding to its last position so the screen shows the copy
                        // after the merge.
                        _itemBindingManager.Position = _itemBindingManager.Count - 1;

                        // Flags the screen as edited so the copy is treated as a pending change.
                        OnEditStateChanged(true);
                    }
                }
            };

            _copyContextMenu.MenuItems.Add(_copyMenu);
            // A MenuItem captioned "-" draws as a separator line in WinForms menus.
            _copyContextMenu.MenuItems.Add(new MenuItem("-"));

            _copyMainValues = new CopyValueMenuItem
                              {
                                  GetFormText = () => Strings.ClientSetupScreen_CopyMainValuesCopyDataFormText,
                                  GetMenuItemText = () => Strings.ClientSetupScreen_CopyMainValuesMenuItem
                              };

            // Each partial-copy item hands itself to CopyDataTo; the three items below follow the
            // same pattern.
            _copyMainValues.Click += (s, e) => CopyDataTo(_copyMainValues);

            _copyContextMenu.MenuItems.Add(_copyMainValues);

            _copyTaskTemplate = new CopyValueMenuItem
                                {
                                    GetFormText = () => StringFormatter.Format(Strings.ProjectTemplateSetupControl_CopyTasksCopyDataText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplateTask).Plural),
                                    GetMenuItemText = () => StringFormatter.Format(Strings.ProjectTemplateSetupControl_CopyTasksContextMenuItem, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplateTask).Plural)
                                };

            _copyTaskTemplate.Click += (s, e) => CopyDataTo(_copyTaskTemplate);

            _copyContextMenu.MenuItems.Add(_copyTaskTemplate);

            _copyLinks = new CopyValueMenuItem
                         {
                             GetFormText = () => Strings.ProjectTemplateSetupControl_CopyLinksCopyDataText,
                             GetMenuItemText = () => Strings.ProjectTemplateSetupControl_CopyLinksContextMenuItem
                         };

            _copyLinks.Click += (s, e) => CopyDataTo(_copyLinks);

            _copyContextMenu.MenuItems.Add(_copyLinks);

            _copyCustomValues = new CopyValueMenuItem
                                {
                                    GetFormText = () => Strings.ProjectTemplateSetupControl_CopyCustomFieldsCopyDataText,
                                    GetMenuItemText = () => Strings.ProjectTemplateSetupControl_CopyCustomValuesContextMenuItem
                                };

            _copyCustomValues.Click += (s, e) => CopyDataTo(_copyCustomValues);

            _copyContextMenu.MenuItems.Add(_copyCustomValues);
        }

        #endregion

        #region [ Copy ]

        /// <summary>
        /// Replaces the destination template's task templates in the facade with copies of the
        /// source template's tasks, then copies each task's links and custom values under its new
        /// key. A null source key returns without changes. Used both by the whole-template copy and
        /// by the tasks menu item.
        /// </summary>
        private static void CopyTaskTemplate(int? currentKey, DataSet facade, DataRow row, int destinationKey)
        {
            if (currentKey == null)
                return;

            var service = ServiceManager.CurrentDataService;

            // Returns a map per table from old task template keys to the keys they received in the
            // facade.
            var taskTemplateOldAndNewKeys = ExtensionMethods.DeleteExistingAndCopyFromSource(service, "Task_Template", row, ProjectTemplateEntity.ProjectTemplateKey, currentKey.Value, facade, destinationKey, null);

            // Source tasks come from the source row's own dataset, matched on
            // project_template_KEY; Equals compares the boxed int to the column value, so rows
            // holding DBNull never match.
            IEnumerable<DataRow> taskTemplateRows = row.Table.DataSet.Tables["Task_Template"].Rows.Cast<DataRow>().Where(r => currentKey.Value.Equals(r["project_template_KEY"]));
            var taskTemplateLookup = taskTemplateOldAndNewKeys["Task_Template"];

            // Copy task template links and custom values
            if (taskTemplateOldAndNewKeys != null)
            {
                foreach (var taskTemplateRow in taskTemplateRows)
                {
                    var oldTaskTemplateKey = (int)taskTemplateRow["task_template_KEY"];
                    // Translates the source task key through the lookup, e.g. old key 12 mapped to
                    // 57 means its links and custom values are written against 57.
                    var newTaskTemplateKey = taskTemplateLookup[oldTaskTemplateKey];

                    // Links use the "Task_Template" name while custom values use "Task"; both pass
                    // the old and new task keys.
                    ExtensionMethods.CopyLinks(service, row.Table.DataSet, facade, "Task_Template", oldTaskTemplateKey, newTaskTemplateKey);
                    ExtensionMethods.CopySourceCustomValues(service, row.Table.DataSet, facade, "Task", oldTaskTemplateKey, newTaskTemplateKey);
                }
            }
        }

        /// <summary>
        /// Update the schedule item series key field in the project template row so it does not refer to the source copy.
        /// </summary>
        /// <param name="destinationProjectTemplateRow">New project template row.</param>
        private static void UpdateScheduleItemSeriesKey(DataRow destinationProjectTemplateRow)
        {
            // A template without a parent series row is left unchanged.
            DataRow destinationScheduleItemSeriesRow = destinationProjectTemplateRow.GetParentRow("FK_Project_Template__Schedule_Item_Series");

            if (destinationScheduleItemSeriesRow != null)
            {
                // The table has been setup to automatically inherit the key value but it won't do so until EndEdit is called.
                destinationScheduleItemSeriesRow.SetAdded();

                // A fresh key is allocated from the data service so the copy does not share a
                // series with its source.
                var key = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                var dataSet = destinationProjectTemplateRow.Table.DataSet;
                // With constraints off, the parent key and the template's foreign key can change
                // one after the other without the relation rejecting the in-between state; the
                // finally block turns them back on even if an assignment throws.
                dataSet.EnforceConstraints = false;

                try
                {
                    destinationScheduleItemSeriesRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = key;
                    destinationScheduleItemSeriesRow.EndEdit();

                    destinationProjectTemplateRow[ProjectTemplateEntity.ScheduleItemSeriesKey] = key;
                    destinationProjectTemplateRow.EndEdit();
                }
                finally
                {
                    // Re-enabling constraints makes the dataset check them at this point.
                    dataSet.EnforceConstraints = true;
                }
            }
        }

        /// <summary>
        /// Copies one part of the current template into another template that the user picks in a
        /// dialog listing Project_Template rows. Nothing happens unless the dialog returns OK, a
        /// key was chosen and Edit() succeeds. Each branch works on a facade loaded for the target,
        /// and afterwards that facade is merged into the screen's facade and the views are
        /// refreshed.
        /// </summary>
        private void CopyDataTo(CopyValueMenuItem copyValueMenuItem)
        {
            CommonDropDownList ddl = new CommonDropDownList();

            DataRow row = CurrentProjectDataRowView.Row;

            // Shows the source as ID and description joined by " - " in the dialog.
            string from = StringFormatter.Format("{0} - {1}", row.Field<String>(ProjectTemplateEntity.ProjectTemplateId), row.Field<String>(ProjectTemplateEntity.Description));

            DropDownListManagerBase.Instance.Configure(ddl, "Project_Template", true, null);

            using (CopyDataForm form = new CopyDataForm { CopyFromDescription = from, FormCaption = copyValueMenuItem.GetFormText() })
            {
                form.DisplayListControl(ddl);
                
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (form.SelectedKey != null && Edit())
                    {
                        TabPage page = null;

                        // Key of project template being copied from
                        var currentKey = (Int32)row[ProjectTemplateEntity.ProjectTemplateKey];

                        // Key of project template being copied to
                        var destinationKey = form.SelectedKey.Value;

                        // The target template is loaded into its own facade so the copy is built
                        // there before the merge.
                        var copyFacade = new ProjectTemplateSetupFacade();
                        copyFacade.Initialize();
                        copyFacade.Load(form.SelectedKey.Value);

                        // Items are matched by reference, so at most one branch runs, and page
                        // stays null if none matches.
                        if (copyValueMenuItem == _copyLinks)
                        {
                            ExtensionMethods.CopyLinks(ServiceManager.CurrentDataService, row.Table.DataSet, copyFacade, "Project_Template", currentKey, destinationKey);

                            page = _linksTabPage;
                        }

                        if (copyValueMenuItem == _copyTaskTemplate)
                        {
                            CopyTaskTemplate(currentKey, copyFacade, row, destinationKey);

                            page = _tasksTabPage;
                        }

                        if (copyValueMenuItem == _copyCustomValues)
                        {
                            ExtensionMethods.CopySourceCustomValues(ServiceManager.CurrentDataService, row.Table.DataSet, copyFacade, "Project", currentKey, destinationKey);

                            page = _customFieldsTabPage;
						}

                        if (copyValueMenuItem == _copyMainValues)
                        {
                            // CopyFields runs twice for main values: first skipping the template
                            // ID and "ClientId", then, after the assignment and entity rows are
                            // copied, with an array holding only an empty string.
                            var service = ServiceManager.CurrentDataService;

                            // Copy field data
                            ExtensionMethods.CopyFields(service, _mainTabPage, row, copyFacade.Tables["Project_Template"].Rows[0], new string[] { ProjectTemplateEntity.ProjectTemplateId, "ClientId" });

                            // Turn off constraints
                            copyFacade.EnforceConstraints = false;

                            // Copy assignment rows
                            String tablename = "Project_Template_Assignment";
                            // These names drive the assignment table copy; the same variables are
                            // then reassigned for the Project_Template_Entity table.
                            String keyColumnName = ProjectTemplateAssignmentEntity.ProjectTemplateKey;
                            String primaryKey = ProjectTemplateAssignmentEntity.ProjectTemplateAssignmentKey;
                            IEntity entity = ProjectTemplateAssignmentEntity.Instance;

                            CopyAssignmentRows(copyFacade, currentKey, destinationKey, tablename, keyColumnName, primaryKey, entity);

                            // Copy entity rows
                            tablename = "Project_Template_Entity";
                            keyColumnName = ProjectTemplateEntityEntity.ProjectTemplateKey;
                            primaryKey = ProjectTemplateEntityEntity.ProjectTemplateEntityKey;
                            entity = ProjectTemplateEntityEntity.Instance;

                            CopyAssignmentRows(copyFacade, currentKey, destinationKey, tablename, keyColumnName, primaryKey, entity);

                            ExtensionMethods.CopyFields(service, _mainTabPage, row, copyFacade.Tables["Project_Template"].Rows[0], new string[] { String.Empty });

                            // Copy ScheduleItemSeries fields
                            var destinationProjectTemplateRow = copyFacade.Tables["Project_Template"].Rows.Find(destinationKey);
                            var projectTemplateRow = row.GetParentRow("FK_Project_Template__Schedule_Item_Series");
                            // The series values are copied only when both templates have a series
                            // row; otherwise they are skipped and the rest of the copy stands.
                            var destinationScheduleItemSeriesRow = destinationProjectTemplateRow.GetParentRow("FK_Project_Template__Schedule_Item_Series");

                            if (projectTemplateRow != null && destinationScheduleItemSeriesRow != null)
                            {
                                foreach (DataColumn column in destinationScheduleItemSeriesRow.Table.Columns)
                                {
                                    // Read-only columns and the series key are skipped, so the
                                    // target keeps its own series key while every other writable
                                    // value comes from the source series row, read by column name.
                                    if (column.ReadOnly == false && column.ColumnName != ScheduleItemSeriesEntity.ScheduleItemSeriesKey)
                                    {
                                        destinationScheduleItemSeriesRow[column] = projectTemplateRow[column.ColumnName];
                                    }
                                }
                            }

                            // Constraints come back on only after both tables and the series
                            // values are in place, and are checked at that point.
                            copyFacade.EnforceConstraints = true;

                            page = _mainTabPage;
                        }

                        // must find the recently added row so we can highlight the grid correctly
                        ActivateRow(ProjectTemplateEntity.ProjectTemplateKey, destinationKey);

                        // Merging brings the copied rows into the screen's facade; the calls after
                        // it refresh the staff list, the assignment view, entity values and rule
                        // text, then raise position and edit-state changes.
                        _projectTemplateSetupFacade.Merge(copyFacade);
                        _assignedStaffControl.RefreshData();
                        _assignmentView.UpdateBinding();

                        RefreshEntityValues();
                        UpdateRuleText();

                        OnPositionChanged(EventArgs.Empty);
                        OnEditStateChanged(true);

                        // Shows the tab for the copied part.
                        _projectTemplateTabControl.SelectedTab = page;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the destination template's rows in one child table with copies of the source
        /// template's rows taken from the screen's facade. Existing rows are deleted, each source
        /// row is imported, marked Added, given a new primary key and pointed at destinationKey.
        /// </summary>
        private void CopyAssignmentRows(ProjectTemplateSetupFacade destinationFacade, int templateKey, int destinationKey, string tableName, string keyColumnName, string primaryKey, IEntity entity)
        {
            // Clear the table
            foreach (DataRow row in destinationFacade.Tables[tableName].Rows)
            {
                row.Delete();
            }

            IEnumerable<DataRow> projectAssignmentRows = _projectTemplateSetupFacade.Tables[tableName].Rows.Cast<DataRow>().Where(r => templateKey.Equals(r[keyColumnName]));

            // The primary key column is made writable so imported rows can receive new keys.
            destinationFacade.Tables[tableName].Columns[primaryKey].ReadOnly = false;

            int takenKey = -1;

            foreach( DataRow projectAssignmentRow in projectAssignmentRows) // Import rows into the destination facade
            {
                destinationFacade.Tables[tableName].ImportRow(projectAssignmentRow);

                // Find works because the imported row still carries the source row's primary key
                // until it is replaced below.
                DataRow importedRow = destinationFacade.Tables[tableName].Rows.Find(projectAssignmentRow[primaryKey]);
                importedRow.SetAdded(); // Ensure the row's row state gets set to added.

                // A new key is allocated from the service only when the entity's auto-number
                // override is present and false; a null override or true takes the placeholder
                // path.
                if (entity.PrimaryKeyAutoNumberOverride != null && entity.PrimaryKeyAutoNumberOverride.Value == false)
                {
                    importedRow[primaryKey] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(entity);
                }
                else // If the primary key is an idenity, then use temp negative ids as placeholders, and the data source will assign the ids.
                {
                    // Placeholders count down from -1, e.g. three imported rows get -1, -2 and -3,
                    // so they cannot collide with each other.
                    importedRow[primaryKey] = takenKey--;
                }

                // Moves the imported row to the destination template.
                importedRow[keyColumnName] = destinationKey;
                importedRow.EndEdit();
            }
        }

        #endregion

        #region [ Events ]

        /// <summary>
        /// Deletion is cancelled outright while the delete task button is disabled; otherwise
        /// PromptForDelete's return value decides whether it is cancelled.
        /// </summary>
        private void TaskTemplateGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            if (_deleteTaskButton.Enabled == false)
            {
                e.Cancel = true;
                return;
            }

            e.Cancel = _taskTemplateGrid.PromptForDelete();
        }

        #endregion
    }
}
