/*
 * Drives a batch-edit dialog for staff records: it fills the view with a fixed set of editable
 * staff fields, shows the chosen staff in a preview grid, and writes the entered values to every
 * record in one data-service call. The View setter must run before the Datasource setter, because
 * binding the grid uses the view without a null check. Any change in the view's update control
 * re-runs ShowHideColumns, so the grid shows the two identity columns plus one column per chosen
 * field. ProcessUpdates applies the values to each model inside an edit session, validates all of
 * them, commits through Update, and then either closes the form or leaves it open with the grid
 * refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    /// <summary>
    /// Collects common logic for presenters who update multiple staff records.
    /// </summary>
    public class UpdateMultipleStaffPresenter : IMultipleUpdatePresenter
    {
        /// <summary>
        /// Swapped only through the View setter, which moves the three update-control event
        /// subscriptions from the old view to the new one.
        /// </summary>
        private IMultipleUpdateView _view;
        /// <summary>
        /// The staff rows being edited; ProcessUpdates, Update and RemoveItem all work on this same
        /// list, so removing a row also drops it from the save.
        /// </summary>
        private BindingList<StaffModel> _datasource;

        #region Protected Virtual Methods
        /// <summary>
        /// Occurs when the <see cref="Datasource"/> property value changes.
        /// </summary>
        protected virtual void OnDatasourceChanged()
        {
            // _view is used without a null check here, so Datasource must be assigned after View
            // or this line throws.
            _view.PreviewDataSource = _datasource;
            _view.PreviewGrid.SetDataBinding(_datasource, string.Empty);

            // Every column gets the same starting size before StaffId and Description are moved to
            // the front; ShowHideColumns later decides which columns stay visible.
            foreach(UltraGridColumn column in _view.PreviewGrid.DisplayLayout.Bands[0].Columns)
            {
                column.MinWidth = 20;
                column.Width = 80;
            }

            // Starts at zero so StaffId takes position 0 and Description position 1;
            // ShowHideColumns uses the same numbering and continues from 2.
            int index = 0;

            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["StaffId"].Header.VisiblePosition = index++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["Description"].Header.VisiblePosition = index++;
        }

        /// <summary>
        /// Occurs when the <see cref="View"/> property value changes.
        /// </summary>
        protected virtual void OnViewChanged()
        {
            // The View setter calls this even when the view is cleared, so a null view simply
            // leaves nothing to set up.
            if(_view == null)
            {
                return;
            }

            // Set the view's properties from resources
            _view.Caption = StringFormatter.Format(SetupStrings.UpdateMultipleStaffPresenter_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Plural);
            // Caption and grid label both use the plural glossary term, so a practice that has
            // renamed its staff members sees its own word here.
            _view.GridLabelText = StringFormatter.Format(SetupStrings.UpdateMultipleStaffPresenter_SelectedStaffGridLabelText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Plural);

            CultureInfo cInfo = Formatter.CurrentUICulture;

            // The order of this list is the order of the fields offered in the view's update
            // control. Each item's column name is also the key ProcessUpdates looks up in
            // FieldUpdateValues and the name ShowHideColumns maps to a grid column, so all three
            // places must be changed together.
            List<FieldItem> fieldItems = new List<FieldItem>();

            // Description
            fieldItems.Add(new TextFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff", "description"), "Description", "Staff", StaffEntity.DescriptionColumnDescriptor.Precision));

            // First Name
            fieldItems.Add(new TextFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff", "first_name"), "FirstName", "Staff", StaffEntity.FirstNameColumnDescriptor.Precision));

            // Middle Name
            fieldItems.Add(new TextFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff", "middle_name"), "MiddleName", "Staff", StaffEntity.MiddleNameColumnDescriptor.Precision));

            // Last Name
            fieldItems.Add(new TextFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff", "last_name"), "LastName", "Staff", StaffEntity.LastNameColumnDescriptor.Precision));

            // Education Met
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_EducationMetLabel, "DateEducationMet", "Staff"));

            // Experience Met
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_ExperienceMetLabel, "DateExperienceMet", "Staff"));

            // Exam Passed
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_ExamPassedLabel, "DateExamPassed", "Staff"));

            // Certified Date
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_DateCertifiedLabel, "CertifiedDate", "Staff"));

            // Comments
            fieldItems.Add(new TextFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff", "comments"), "Comments", "Staff", StaffEntity.CommentsColumnDescriptor.Precision));

            // Hired
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_HiredLabel, "DateHired", "Staff"));

            // Left
            fieldItems.Add(new DateFieldItem(SetupStrings.StaffSetupControl_LeftLabel, "DateLeft", "Staff"));

            // Staff Status
            fieldItems.Add(new ListFieldItem(SetupStrings.StaffSetupControl_StatusLabel, "StaffStatusKey", "Staff", "Staff_Status", (string)StaffStatusEntity.StaffStatusKey, false));

            // Staff Office
            fieldItems.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffOffice).Singular, "OfficeKey", "Staff", DelegateFieldItem.CreateStaffOfficeSearchTextBox));

            // Department
            fieldItems.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular, "DepartmentKey", "Staff", DelegateFieldItem.CreateDepartmentSearchTextBox));

            // Supervisor
            fieldItems.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Supervisor).Singular, "SupervisorKey", "Staff", DelegateFieldItem.CreateActiveStaffSearchTextBox));

            // Staff Level
            fieldItems.Add(new DelegateFieldItem(DesktopEntityExtensions.GetCaption(cInfo, "Staff_Level"), "StaffLevelKey", "Staff", DelegateFieldItem.CreateStaffLevelSearchTextBox));

            // The field list is handed over only after all sixteen items are built.
            _view.SetFieldItems(fieldItems, null);
        }

        #endregion


        #region Public Properties
        /// <summary>
        /// Gets and sets a set of model objects used for batch updates.
        /// </summary>
        public BindingList<StaffModel> Datasource
        {
            get { return _datasource; }
            set
            {
                // No equality check is made: assigning the same list again still rebinds the grid
                // and resets column widths and positions.
                _datasource = value;
                OnDatasourceChanged();
            }
        }
        #endregion

        #region Private Voids
        #region Utility

        /// <summary>
        /// Time elapsed in hours and minutes .
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns>deltaTime</returns>
        private static string TimeElapsed(DateTime startTime, DateTime endTime)
        {
            // Drops the fractional second. For example, a start of 10:00:00.250 and an end of
            // 11:05:30.900 give 1:05:30.650, which is rebuilt as 01:05:30 and formatted with "c"
            // as "01:05:30"; a gap of one day and two hours gives "1.02:00:00".
            TimeSpan deltaTime = endTime - startTime;
            deltaTime = new TimeSpan(deltaTime.Days, deltaTime.Hours, deltaTime.Minutes, deltaTime.Seconds);
            return deltaTime.ToString("c", Formatter.CurrentCulture);
        }
        #endregion

        #region Data Operations

        /// <summary>
        /// Updates the contents of a batch of models to the database.
        /// </summary>
        /// <param name="modelList">The batch of models to update.</param>
        /// <returns><b>true</b> if the update was successful, otherwise false.</returns>
        private static bool Update(IEnumerable<StaffModel> modelList)
        {
            DateTime dbStartTime = DateTime.Now;

            IDataService dataSession = ServiceManager.CurrentDataService;

            // A new, empty DataSet in the invariant culture holds only the rows of this batch,
            // apart from the DataSets the models' rows belong to.
            DataSet saveDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            StaffEntity.Instance.FillSchema(saveDataSet);
            // Fetch the Staff table schema

            DataTable staffTable = saveDataSet.Tables["Staff"];
            // Get a reference to the Staff table used to commit inserts and updates

            foreach(StaffModel model in modelList)
            {
                // ImportRow copies each row together with its row state and original values, so
                // only rows the models actually changed count as changes in the save set.
                staffTable.ImportRow(model.DataSourceRow);
            }
            // Copy the loaded model objects into the table in preparation for being committed back to the database

            if(saveDataSet.HasChanges())
            {
                // Constraint checking is switched off on the save set before it is handed to the
                // data service, which returns the set it has processed.
                saveDataSet.EnforceConstraints = false;

                // The returned set replaces the local one, so the merge below and the HasErrors
                // check both read what came back from the database.
                saveDataSet = dataSession.Update(saveDataSet);
                // Commit the inserts and updates to the database in a single batch

                DataRowCollection loadedStaffTableRows = saveDataSet.Tables["Staff"].Rows;

                foreach(StaffModel model in modelList)
                {
                    // Find matches on the primary key of the returned Staff table, using each
                    // model's StaffKey.
                    DataRow loadedStaffRow = loadedStaffTableRows.Find(model.StaffKey);
                    // Merging the returned row into the DataSet that owns the model's row brings
                    // the saved values back into the model the grid is bound to.
                    model.DataSourceRow.Table.DataSet.Merge(new[] {loadedStaffRow});
                }
            }

            // When no imported row had changed, the data service is not called and only errors
            // already on the local set count.
            bool hasErrors = saveDataSet.HasErrors;
            // Look for errors coming back from the database after committing

            return !hasErrors;
            // Return the status
        }
        #endregion
        #endregion
        #region Event Handlers
        /// <summary>
        /// Wired to three update-control events in the View setter: adding a field, removing one,
        /// or changing the selection all redraw the grid columns.
        /// </summary>
        private void UpdateControl_Changed(object sender, EventArgs e)
        {
            // If the associated UpdateControl is changed we have to update the Grid.
            ShowHideColumns(_view.PreviewGrid);
        }
        #endregion
        #region IMultipleUpdatePresenter Members
        /// <summary>
        /// Gets and sets the view for the presenter.
        /// </summary>
        public IMultipleUpdateView View
        {
            get { return _view; }
            set
            {
                // Unsubscribing from the previous view first keeps a replaced view's update
                // control from still redrawing this presenter's grid.
                if(_view != null)
                {
                    _view.UpdateControl.ControlAdded -= UpdateControl_Changed;
                    _view.UpdateControl.ControlRemoved -= UpdateControl_Changed;
                    _view.UpdateControl.UpdateControlSelectionChanged -= UpdateControl_Changed;
                }
                _view = value;
                if(_view != null)
                {
                    // The new view is reset before the handlers are attached and before
                    // OnViewChanged gives it new field items.
                    _view.ResetInitialization();
                    _view.UpdateControl.ControlAdded += UpdateControl_Changed;
                    _view.UpdateControl.ControlRemoved += UpdateControl_Changed;
                    _view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_Changed;
                }
                // Called for null as well; OnViewChanged returns at once in that case.
                OnViewChanged();
            }
        }
        /// <summary>
        /// If the selected fields are changed, we must show or hide the affected columns in the grid.
        /// Show all columns associated with the selected fields and hide all other visible fields.
        /// </summary>
        /// <param name="grid">The UltraGrid to use.</param>
        private void ShowHideColumns(UltraGridBase grid)
        {
            // Starts from all columns hidden, then shows StaffId and Description at positions 0
            // and 1. After that it shows one column per selected field, in selection order from
            // position 2 on. For example, selecting Department and then Hired shows
            // DepartmentDescription at 2 and Hired at 3.
            UltraGridBand band = grid.DisplayLayout.Bands[0];
            foreach(UltraGridColumn column in band.Columns)
            {
                column.Hidden = true;
            }

            UltraGridColumn col;
            int index = 0;

            col = band.Columns["StaffId"];
            col.Hidden = false;
            col.Header.Caption = StringFormatter.Format(SetupStrings.ManageStaffBenefitView_StaffId, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular);

            col.Header.VisiblePosition = index++;
            col = band.Columns["Description"];
            col.Hidden = false;
            col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description");

            col.Header.VisiblePosition = index++;


            // These loops determine the order in which the columns appear, using the index variable.
            foreach(MultipleUpdateFieldControl field in _view.UpdateControl.SelectedUpdateControls)
            {
                // Skips entries that have no edit control, or whose control's Tag is not a
                // FieldItem, without using up a position.
                if(field.EditControl != null)
                {
                    FieldItem currentFieldItem = field.EditControl.Tag as FieldItem;

                    if(currentFieldItem != null)
                    {
                        // Key fields map to their readable description columns, and most date
                        // fields map to a column without the "Date" prefix. CertifiedDate, the
                        // text fields and any other name fall through to a grid column with the
                        // same name.
                        if(currentFieldItem.ColumnName == "StaffLevelKey")
                        {
                            col = band.Columns["StaffLevelDescription"];
                        }
                        else if(currentFieldItem.ColumnName == "OfficeKey")
                        {
                            col = band.Columns["OfficeDescription"];
                        }
                        else if(currentFieldItem.ColumnName == "SupervisorKey")
                        {
                            col = band.Columns["SupervisorDescription"];
                        }
                        else if(currentFieldItem.ColumnName == "DateEducationMet")
                        {
                            col = band.Columns["EducationMet"];
                        }
                        else if(currentFieldItem.ColumnName == "StaffStatusKey")
                        {
                            col = band.Columns["StaffStatus"];
                        }
                        else if(currentFieldItem.ColumnName == "DateExperienceMet")
                        {
                            col = band.Columns["ExperienceMet"];
                        }
                        else if(currentFieldItem.ColumnName == "DateExamPassed")
                        {
                            col = band.Columns["ExamPassed"];
                        }
                        else if(currentFieldItem.ColumnName == "DateHired")
                        {
                            col = band.Columns["Hired"];
                        }
                        else if(currentFieldItem.ColumnName == "DateLeft")
                        {
                            col = band.Columns["Left"];
                        }
                        else if(currentFieldItem.ColumnName == "DepartmentKey")
                        {
                            col = band.Columns["DepartmentDescription"];
                        }
                        else
                        {
                            // If Description itself is selected, this branch finds that column
                            // again and moves it from position 1 to its place in the selection
                            // order.
                            col = band.Columns[currentFieldItem.ColumnName];
                        }

                        col.Hidden = false;
                        // The caption comes from the field item, so the grid header matches the
                        // label the user picked in the update control.
                        col.Header.Caption = currentFieldItem.DisplayName;
                        col.Header.VisiblePosition = index++;
                    }
                }
            }
        }
        /// <summary>
        /// Called by the View to begin a batch update.
        /// </summary>
        public void ProcessUpdates()
        {
            // Nothing is changed unless the user answers Yes; any other dialog result returns
            // before busy state starts.
            if(_view.DisplayUpdateConfirmation(StringFormatter.Format(SetupStrings.UpdateMultipleStaffPresenter_ConfirmationPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular)) != DialogResult.Yes)
            {
                return;
            }

            // Prompt the user if they want to use updated data.

            bool failureDetected = false;

            // The finally block always ends busy state, and it closes the form only when
            // failureDetected is still false.
            try
            {
                _view.BeginBusyState();

                Hashtable fieldUpdateValues = _view.FieldUpdateValues;
                // Returning here also runs the finally block with failureDetected false, so the
                // form closes with OK and nothing is saved.
                if(fieldUpdateValues == null)
                {
                    return;
                }
                foreach(StaffModel model in _datasource)
                {
                    // Errors from an earlier failed attempt are cleared first, so the Error check
                    // below sees only problems found in this run.
                    model.ClearErrors();

                    // A failed earlier run leaves models inside an unfinished edit, because
                    // EndEdit is only reached on success. Cancelling here rolls those edits back
                    // before new values are applied.
                    model.CancelEdit();
                    // Drop outstanding edits in case the integrity of the previous ones cannot be guaranteed.

                    model.BeginEdit();
                    // Mark that we are starting a batch of changes so the model is restorable

                    if(fieldUpdateValues.Contains("Description"))
                    {
                        // Only keys present in the table are applied; absent keys leave the
                        // model's value as it was. For the name fields a null value becomes an
                        // empty string instead of a null.
                        if(fieldUpdateValues["Description"] == null)
                        {
                            model.Description = string.Empty;
                        }
                        else
                        {
                            model.Description = (String)fieldUpdateValues["Description"];
                        }
                    }
                    if(fieldUpdateValues.Contains("FirstName"))
                    {
                        if(fieldUpdateValues["FirstName"] == null)
                        {
                            model.FirstName = string.Empty;
                        }
                        else
                        {
                            model.FirstName = (String)fieldUpdateValues["FirstName"];
                        }
                    }
                    if(fieldUpdateValues.Contains("MiddleName"))
                    {
                        if(fieldUpdateValues["MiddleName"] == null)
                        {
                            model.MiddleName = string.Empty;
                        }
                        else
                        {
                            model.MiddleName = (String)fieldUpdateValues["MiddleName"];
                        }
                    }
                    if(fieldUpdateValues.Contains("LastName"))
                    {
                        if(fieldUpdateValues["LastName"] == null)
                        {
                            model.LastName = string.Empty;
                        }
                        else
                        {
                            model.LastName = (String)fieldUpdateValues["LastName"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DateEducationMet"))
                    {
                        // Date and key fields use DBNull to mean cleared, which sets the nullable
                        // property to null; any other value must be a boxed DateTime, or the cast
                        // throws.
                        if(fieldUpdateValues["DateEducationMet"] == DBNull.Value)
                        {
                            model.EducationMet = null;
                        }
                        else
                        {
                            model.EducationMet = (DateTime?)fieldUpdateValues["DateEducationMet"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DateExperienceMet"))
                    {
                        if(fieldUpdateValues["DateExperienceMet"] == DBNull.Value)
                        {
                            model.ExperienceMet = null;
                        }
                        else
                        {
                            model.ExperienceMet = (DateTime?)fieldUpdateValues["DateExperienceMet"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DateExamPassed"))
                    {
                        if(fieldUpdateValues["DateExamPassed"] == DBNull.Value)
                        {
                            model.ExamPassed = null;
                        }
                        else
                        {
                            model.ExamPassed = (DateTime?)fieldUpdateValues["DateExamPassed"];
                        }
                    }
                    if(fieldUpdateValues.Contains("CertifiedDate"))
                    {
                        if(fieldUpdateValues["CertifiedDate"] == DBNull.Value)
                        {
                            model.CertifiedDate = null;
                        }
                        else
                        {
                            model.CertifiedDate = (DateTime?)fieldUpdateValues["CertifiedDate"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DateHired"))
                    {
                        if(fieldUpdateValues["DateHired"] == DBNull.Value)
                        {
                            model.Hired = null;
                        }
                        else
                        {
                            model.Hired = (DateTime?)fieldUpdateValues["DateHired"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DateLeft"))
                    {
                        if(fieldUpdateValues["DateLeft"] == DBNull.Value)
                        {
                            model.Left = null;
                        }
                        else
                        {
                            model.Left = (DateTime?)fieldUpdateValues["DateLeft"];
                        }
                    }
                    if(fieldUpdateValues.Contains("StaffStatusKey"))
                    {
                        // Status is the one field that cannot be cleared: a DBNull value records
                        // an error on this model instead of changing it. That error later sets
                        // failureDetected without running validation.
                        if(fieldUpdateValues["StaffStatusKey"] == DBNull.Value)
                        {
                            model.WriteError(model.GetDataPropertyName("StaffStatusKey"), StringFormatter.Format(SetupStrings.UpdateMultipleStaffPresenter_StaffStatusCannotBeNullError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular));
                        }
                        else
                        {
                            // The unboxing cast needs a boxed int exactly; a value of another
                            // numeric type would throw.
                            model.StaffStatusKey = (int)fieldUpdateValues["StaffStatusKey"];
                        }
                    }
                    if(fieldUpdateValues.Contains("OfficeKey"))
                    {
                        if(fieldUpdateValues["OfficeKey"] == DBNull.Value)
                        {
                            model.OfficeKey = null;
                        }
                        else
                        {
                            model.OfficeKey = (int?)fieldUpdateValues["OfficeKey"];
                        }
                    }
                    if(fieldUpdateValues.Contains("DepartmentKey"))
                    {
                        if(fieldUpdateValues["DepartmentKey"] == DBNull.Value)
                        {
                            model.DepartmentKey = null;
                        }
                        else
                        {
                            model.DepartmentKey = (int?)fieldUpdateValues["DepartmentKey"];
                        }
                    }
                    if(fieldUpdateValues.Contains("SupervisorKey"))
                    {
                        if(fieldUpdateValues["SupervisorKey"] == DBNull.Value)
                        {
                            model.SupervisorKey = null;
                        }
                        else
                        {
                            model.SupervisorKey = (int?)fieldUpdateValues["SupervisorKey"];
                        }
                    }
                    if(fieldUpdateValues.Contains("StaffLevelKey"))
                    {
                        if(fieldUpdateValues["StaffLevelKey"] == DBNull.Value)
                        {
                            model.StaffLevelKey = null;
                        }
                        else
                        {
                            model.StaffLevelKey = (int?)fieldUpdateValues["StaffLevelKey"];
                        }
                    }
                    if(fieldUpdateValues.Contains("Comments"))
                    {
                        // Comments accepts both DBNull and null as cleared and stores an empty
                        // string in either case.
                        if(fieldUpdateValues["Comments"] == DBNull.Value || fieldUpdateValues["Comments"] == null)
                        {
                            model.Comments = string.Empty;
                        }
                        else
                        {
                            model.Comments = (String)fieldUpdateValues["Comments"];
                        }
                    }
                    // Validate runs only for models without a recorded error. The |= keeps one
                    // failing model marking the whole batch as failed, while the loop still goes
                    // on to update and check the rest.
                    if(model.Error.Length == 0)
                    {
                        failureDetected |= !model.Validate();
                    }
                    else
                    {
                        failureDetected = true;
                    }
                }

                // All models must pass before anything is saved, so one bad row blocks the whole
                // batch.
                if(!failureDetected)
                {
                    // Treated as failed until the save returns, so an exception keeps the form open.
                    failureDetected = true;
                    // EndEdit commits every model's pending values before the batch is built, so
                    // Update imports the new values rather than the old ones.
                    foreach(StaffModel model in _datasource)
                    {
                        model.EndEdit();
                        // Commit our edits
                    }

                    // Update reports false when the returned data has errors; the form then stays
                    // open and the grid is refreshed.
                    failureDetected = !Update(_datasource);
                    // Submit a batch update based off of the current contents of the datasource.
                }

                if(failureDetected)
                {
                    // The warning covers both validation failures and a failed save; the per-row
                    // errors are left on the models for the grid to show.
                    _view.PromptMessage(StringFormatter.Format(SetupStrings.UpdateMultipleStaffPresenter_FailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Plural), BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                _view.EndBusyState();

                // On failure the grid is refreshed to show row errors and restored values; on
                // success the form closes with OK.
                if(failureDetected)
                {
                    _view.PreviewGrid.Refresh();
                }
                else
                {
                    View.CloseForm(DialogResult.OK);
                }
            }
        }

        /// <summary>
        /// Called by the client to remove an item from the collection being displayed by the presenter.
        /// </summary>
        /// <param name="item">The view-specific object to remove from the source(s) backing the presenter.</param>
        public void RemoveItem(object item)
        {
            // A null item also fails the as-cast and throws, so callers must pass a StaffModel.
            StaffModel model = item as StaffModel;
            if(model == null)
            {
                throw new ArgumentException("Object must be of type StaffModel", "item");
            }

            // BindingList.Remove does nothing for a model that is not in the list, but the count
            // check below still runs.
            _datasource.Remove(model);

            // Removing the last staff row leaves nothing to update, so the dialog closes with
            // Cancel.
            if(_datasource.Count == 0)
            {
                _view.CloseForm(DialogResult.Cancel);
            }
        }
        #endregion
    }
}
