/*
 * Adds tracking-description commands to a search editor's item context menu and applies the chosen
 * change to the item under the popup. The constructor puts four items ahead of the menu's existing
 * ones. Each popup rebuilds the change-tracking submenu from the Tracking_Description table, keeps
 * that table for the click handlers, and asks the subclass for the item's current description and
 * command labels. Clicks resolve the popup key, call the subclass's update method and refresh the
 * dropped-down editor. ProjectTrackingDescriptionUpdater and TaskTrackingDescriptionUpdater supply
 * the queries and presenters for projects and tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup
{
    public abstract class TrackingDescriptionUpdater
    {
        private readonly MenuItem _completeMenuItem;
        private readonly MenuItem _receiveMenuItem;
        private readonly MenuItem _editTrackingMenuItem;
        private readonly MenuItem _seperatorMenuItem;

        /// <summary>
        /// Table from the last popup. The click handler maps the clicked submenu text back to a key
        /// through it, so it must match the submenu currently shown.
        /// </summary>
        private DataTable _cachedTrackingDescriptionTable;
        private readonly SearchUltraTextEditor _searchUltraTextEditor;

        protected TrackingDescriptionUpdater(SearchUltraTextEditor searchTextBox)
        {
            _searchUltraTextEditor = searchTextBox;
            _searchUltraTextEditor.ItemContextMenuPopup += _searchUltraTextEditor_ItemContextMenuPopup;
            
            _completeMenuItem = new MenuItem {Index = 0};
            _completeMenuItem.Click += _completeTaskMenuItem_Click;

            _receiveMenuItem = new MenuItem {Index = 1};
            _receiveMenuItem.Click += _receiveMenuItem_Click;

            _editTrackingMenuItem = new MenuItem {Index = 2};

            _seperatorMenuItem = new MenuItem("-") {Index = 3};

            var contextMenu = searchTextBox.ContextMenu;
            // The existing items are snapshotted first because Clear empties the collection.
            // Re-adding them after the four new items puts the tracking commands at the top of the
            // menu.
            var existingMenus = contextMenu.MenuItems.Cast<MenuItem>().ToArray();
            contextMenu.MenuItems.Clear();
            contextMenu.MenuItems.AddRange(new[] {_completeMenuItem, _receiveMenuItem, _editTrackingMenuItem, _seperatorMenuItem});
            contextMenu.MenuItems.AddRange(existingMenus);
            // Default for the base; ProjectTrackingDescriptionUpdater overwrites it in its
            // constructor body, which runs after this one.
            AllowCompleted = true;
        }

        /// <summary>
        /// When false, the complete command is hidden and the Completed entry in the submenu is
        /// disabled.
        /// </summary>
        protected bool AllowCompleted { get; set; }

        /// <summary>
        /// Creates track description menu items based on the Tracking Description table and the specified menu item
        /// </summary>
        /// <param name="dataService">data service that will do the query</param>
        /// <param name="editTrackingMenuItem">menu items will be placed and cleared from this item and its submenus</param>
        /// <param name="trackingDescriptionClicked">eventhandler for the clicking</param>
        /// <param name="completeVisible">complete is included in the tracking descriptions added added to the menu item</param>
        /// <param name="completeEnabled">complete is disabled</param>
        /// <returns>the data table from the tracking description query</returns>
        public static DataTable BuildTrackingDescriptionMenuItems(IDataService dataService, Menu editTrackingMenuItem, EventHandler trackingDescriptionClicked, bool completeVisible, bool completeEnabled = true)
        {
            // Rows come back ordered by Sort and then by Description, which fixes the submenu
            // order and where the separator lands.
            var sorts = new[] {(OrderingListElement)Fields.Sort, Fields.Description};
            
            // With completeVisible the restriction is the constant true and keeps every row;
            // otherwise the Completed key is filtered out. Only the three needed columns are kept.
            // Example: completeVisible false removes Completed from the menu, while
            // completeVisible true with completeEnabled false shows it disabled.
            var cachedTrackingDescriptionTable = dataService.QueryTable("Tracking_Description",
            Entities.TrackingDescription
                    .Restrict(completeVisible ? (Expression)true : Fields.TrackingDescriptionKey != Expression.Constant(TrackingDescription.Completed))
                    .DropAllBut(Fields.Description, Fields.TrackingDescriptionKey, Fields.Sort), sorts);
            
            // populate the edittrackingdescription menu item with list of values to move task/project to
            foreach (MenuItem menuItem in editTrackingMenuItem.MenuItems)
            {
                // Old submenu items are disposed before Clear drops them, since each popup
                // rebuilds the list.
                if(menuItem != null)
                    menuItem.Dispose();
            }
            editTrackingMenuItem.MenuItems.Clear();
            // ToArray runs the lazy BuildMenuItems sequence once, so the returned table and the
            // new items describe the same rows.
            editTrackingMenuItem.MenuItems.AddRange(BuildMenuItems(cachedTrackingDescriptionTable, trackingDescriptionClicked, completeEnabled).ToArray());
            return cachedTrackingDescriptionTable;
        }

        /// <summary>
        /// Yields one item per row, plus a single separator before the first row whose key is not a
        /// TrackingDescription enum value; later rows follow below it whatever their key. Example:
        /// with keys sorted 1, 2, 101, 3, where 101 is not defined and the others are, the items
        /// are 1, 2, a separator, 101, 3. Only the Completed row can be disabled, and only when
        /// completeMenuItemEnabled is false.
        /// </summary>
        private static IEnumerable<MenuItem> BuildMenuItems(DataTable cachedTrackingDescriptionTable, EventHandler trackingDescriptionClicked, bool completeMenuItemEnabled)
        {
            bool foundNonStandardType = false;
            foreach (DataRow row in cachedTrackingDescriptionTable.Rows)
            {
                if (!foundNonStandardType && !Enum.IsDefined(typeof (TrackingDescription), row.Field<int>(TrackingDescriptionEntity.TrackingDescriptionKey)))
                {
                    yield return new MenuItem("-");
                    foundNonStandardType = true;
                }
                yield return new MenuItem(row.Field<string>(TrackingDescriptionEntity.Description), trackingDescriptionClicked) {Enabled = !((row.Field<int>(TrackingDescriptionEntity.TrackingDescriptionKey) == (int)TrackingDescription.Completed) && !completeMenuItemEnabled) };
            }
        }

        /// <summary>
        /// Runs before each context menu shows. The commands are offered only when the popup value
        /// is an int key and the editor allows edits. The submenu is rebuilt every time with
        /// Completed listed, enabled according to AllowCompleted.
        /// </summary>
        void _searchUltraTextEditor_ItemContextMenuPopup(object sender, ItemContextMenuPopupEventArgs e)
        {
            var key = _searchUltraTextEditor.PopupValue as int?;
            var showMenuItems = key.HasValue && _searchUltraTextEditor.AllowEdit;
            
            bool showProjectMenuItems = showMenuItems;
            if (showMenuItems)
            {
                var dataService = ServiceManager.CurrentDataService;

                _editTrackingMenuItem.Text = SetupStrings.TrackingDescriptionUpdater_ChangeTrackingToolTip;
                // Stored for TrackingDescription_Clicked, which looks keys up by text in this same
                // table.
                _cachedTrackingDescriptionTable = BuildTrackingDescriptionMenuItems(dataService, _editTrackingMenuItem, TrackingDescription_Clicked, true, AllowCompleted);

                // Null means the item's row was not found, and then all four commands are hidden.
                var data = QueryRowData(dataService, key.Value);
                if (data != null)
                {
                    var trackingDescriptionText = data.Item1;
                    // Checks the entry whose text equals the item's current description, so the
                    // menu shows the present state.
                    foreach (MenuItem item in _editTrackingMenuItem.MenuItems)
                        item.Checked = (item.Text == trackingDescriptionText);
                    
                    _completeMenuItem.Text = data.Item2;
                    _receiveMenuItem.Text = data.Item3;
                    // An empty receive label hides the receive command. Tasks always return an
                    // empty label, and projects do once a received date exists.
                    showProjectMenuItems = !String.IsNullOrEmpty(data.Item3);
                }
                else
                {
                    showMenuItems = false;
                }
            }
            
            // The complete command also needs AllowCompleted; the receive command needs both a
            // usable key and a non-empty receive label.
            _completeMenuItem.Visible = AllowCompleted & showMenuItems;
            _editTrackingMenuItem.Visible = showMenuItems;
            _seperatorMenuItem.Visible = showMenuItems;
            _receiveMenuItem.Visible = (showMenuItems & showProjectMenuItems);
        }

        #region Event Handlers

        /// <summary>
        /// Submenu click: maps the clicked text back to a key through the cached table. Nothing
        /// happens if the popup value is not an int or no row matches.
        /// </summary>
        private void TrackingDescription_Clicked(object sender, EventArgs e)
        {
            var clickedMenuItem = (MenuItem)sender;
            var projectKey = _searchUltraTextEditor.PopupValue as int?;

            var trackingDescriptionKey = ClickedTrackingDescriptionKey(_cachedTrackingDescriptionTable, clickedMenuItem);
            if (projectKey.HasValue && trackingDescriptionKey.HasValue)
            {
                UpdateTrackingDescription(_searchUltraTextEditor.FindForm(), projectKey.Value, trackingDescriptionKey.Value);
                // Refreshes the open search list, if there is one, so it reflects the change.
                if (_searchUltraTextEditor.DroppedDownSearchEditorWithText != null)
                {
                    _searchUltraTextEditor.DroppedDownSearchEditorWithText.RefreshData();
                }
            }
        }

        /// <summary>
        /// Sets the item straight to Completed without going through the submenu.
        /// </summary>
        private void _completeTaskMenuItem_Click(object sender, EventArgs e)
        {
            var projectKey = _searchUltraTextEditor.PopupValue as int?;

            if (projectKey.HasValue)
            {
                UpdateTrackingDescription(_searchUltraTextEditor.FindForm(), projectKey.Value, (int)TrackingDescription.Completed);
                if (_searchUltraTextEditor.DroppedDownSearchEditorWithText != null)
                {
                    _searchUltraTextEditor.DroppedDownSearchEditorWithText.RefreshData();
                }
            }
        }

        /// <summary>
        /// Reachable only while the receive command is visible, which requires a non-empty receive
        /// label.
        /// </summary>
        private void _receiveMenuItem_Click(object sender, EventArgs e)
        {
            int? projectKey = _searchUltraTextEditor.PopupValue as int?;

            if (projectKey.HasValue)
            {
                UpdateReceivedDate(_searchUltraTextEditor.FindForm(), projectKey.Value);
                if (_searchUltraTextEditor.DroppedDownSearchEditorWithText != null)
                {
                    _searchUltraTextEditor.DroppedDownSearchEditorWithText.RefreshData();
                }
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Matches on Description text, so if two rows share a description the first in table order
        /// wins. Returns null when no row matches or when the key column holds null.
        /// </summary>
        public static int? ClickedTrackingDescriptionKey(DataTable cachedTrackingDescription, MenuItem menuItem)
        {
            DataRow matchingRow = cachedTrackingDescription.Rows.Cast<DataRow>()
                                                    .FirstOrDefault(
                                                        row =>
                                                        row.Field<string>(Fields.Description.Name) == menuItem.Text);
            return matchingRow != null ? matchingRow.Field<int?>(Fields.TrackingDescriptionKey.Name) : null;
        }

        /// <summary>
        /// Applies trackingDescriptionKey to the item with the given key, using owner as the parent
        /// form passed on to the presenter.
        /// </summary>
        public abstract void UpdateTrackingDescription(Form owner, int key, int trackingDescriptionKey);
        
        protected abstract void UpdateReceivedDate(Form findForm, int key);

        /// <summary>
        /// Returns null when the item has no row. Otherwise it returns the current description
        /// text, the complete command label and the receive command label, where an empty receive
        /// label hides the receive command.
        /// </summary>
        protected abstract Tuple<string, string, string> QueryRowData(IDataService dataService, int key);
    }

    public class ProjectTrackingDescriptionUpdater : TrackingDescriptionUpdater
    {
        public ProjectTrackingDescriptionUpdater(SearchUltraTextEditor searchTextBox)
            : base(searchTextBox)
        {
            // using the static here is inappropriate, but this class was small and this gets it in there
            AllowCompleted = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete); 
        }

        /// <summary>
        /// Loads only the project and schedule item keys. A missing project is ignored; otherwise
        /// the presenter gets a one-element list with the chosen key.
        /// </summary>
        public override void UpdateTrackingDescription(Form owner, int key, int trackingDescriptionKey)
        {
            var dataService = ServiceManager.CurrentDataService;
            var row = dataService.QueryRow(Entities.Project
                                                   .Restrict(Fields.ProjectKey == key)
                                                   .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey));
            if (row != null)
            {
                var project = new ProjectViewModel(dataService) { DataSourceRow = row };
                EditMultipleProjectsPresenter.CompleteProjects(owner, new List<ProjectViewModel> { project }, trackingDescriptionKey);
            }
        }

        protected override void UpdateReceivedDate(Form findForm, int key)
        {
            var dataService = ServiceManager.CurrentDataService;
            // The null ReceivedDate filter means an already-received project yields no row, so the
            // call does nothing.
            var row = dataService.QueryRow(Entities.Project
                                                   .Restrict((Fields.ProjectKey == key) & Fields.ReceivedDate.IsNull())
                                                   .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey, Fields.ReceivedDate));
            
            if (row != null)
            {
                var project = new ProjectViewModel(dataService) { DataSourceRow = row };
                EditMultipleProjectsPresenter.ReceiveProjects(findForm, new List<ProjectViewModel> { project });
            }
        }

        protected override Tuple<string, string, string> QueryRowData(IDataService dataService, int key)
        {
            // Both labels use the glossary's singular term for projects and the formatted project
            // number.
            var row = dataService.QueryRow(Entities.Project
                                                   .Restrict(Fields.ProjectKey == key)
                                                   .DropAllBut(Fields.ProjectNumber, Fields.ReceivedDate, Fields.TrackingDescriptionDescription));
            if (row == null) return null;

            var trackingDescription = row.Field<string>(Fields.TrackingDescriptionDescription.Name);
            var completeText = Common.StringFormatter.Format(SetupStrings.ProjectTrackingDescriptionUpdater_CompleteProjectMenuItem,
                                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, 
                                                    Formatter.FormatInteger(row.Field<int>(Fields.ProjectNumber.Name)));
            // The receive label is built only while ReceivedDate is null; otherwise the empty
            // label hides the receive command.
            var receiveText = (row.IsNull(Fields.ReceivedDate.Name))
                                  ? Common.StringFormatter.Format(SetupStrings.ProjectTrackingDescriptionUpdater_ReceiveProjectMenuItem,
                                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular,
                                                          Formatter.FormatInteger(row.Field<int>(Fields.ProjectNumber.Name)))
                                  : string.Empty;
            return Tuple.Create(trackingDescription, completeText, receiveText);
        }
    }

    public class TaskTrackingDescriptionUpdater : TrackingDescriptionUpdater
    {
        public TaskTrackingDescriptionUpdater(SearchUltraTextEditor searchTextBox)
            : base(searchTextBox)
        { }

        /// <summary>
        /// Updates an individual task's tracking description
        /// </summary>
        public override void UpdateTrackingDescription(Form owner, int key, int trackingDescriptionKey)
        {
            var dataService = ServiceManager.CurrentDataService;
            var taskRow = dataService.QueryRow(Entities.Task
                                                   .Restrict(Fields.TaskKey == key)
                                                   .DropAllBut(Fields.TaskKey, Fields.ScheduleItemKey));

            // A missing task is skipped; otherwise the single task goes to the task presenter with
            // the chosen key.
            if (taskRow != null)
            {
                var task = new TaskViewModel {DataSourceRow = taskRow};
                ManageProjects.EditMultipleTaskPresenter.CompleteTasks(owner, new List<TaskViewModel>{task}, trackingDescriptionKey);
            }
        }

        protected override void UpdateReceivedDate(Form findForm, int key)
        {
            // Tasks never offer the receive command because QueryRowData returns an empty receive
            // label, so the menu never leads here.
            throw new NotSupportedException("There is no received date on Tasks");
        }

        protected override Tuple<string, string, string> QueryRowData(IDataService dataService, int key)
        {
            var row = dataService.QueryRow(Entities.Task
                                                   .Restrict(Fields.TaskKey == key)
                                                   .DropAllBut(Fields.CompletionOrder, Fields.TrackingDescriptionDescription));
            if (row == null) return null;

            var trackingDescription = row.Field<string>(Fields.TrackingDescriptionDescription.Name);
            // The label names the task with the glossary's singular project-phase term and numbers
            // it by CompletionOrder.
            var completeText = Common.StringFormatter.Format(SetupStrings.TaskTrackingDescriptionUpdater_CompleteTaskMenuItem,
                                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectPhase).Singular,
                                                    Formatter.FormatInteger(row.Field<int>(Fields.CompletionOrder.Name)));
            return Tuple.Create(trackingDescription, completeText, string.Empty);
        }
    }
}
