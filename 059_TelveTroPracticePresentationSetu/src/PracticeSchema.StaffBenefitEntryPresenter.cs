/*
 * Drives a modal dialog for viewing and editing one staff benefit's ledger entries, acting as
 * presenter for a BenefitEntryForm whose events it subscribes to when the form is assigned.
 * Callers set the form, the data set, the benefit key and related properties, then show the
 * dialog. LoadView checks those values and builds the grid's model list from a filtered view of a
 * working copy of the data. Edits land only in that working copy; Save moves added, modified and
 * deleted rows into the original data set and raises the private Saving event so the owner can
 * persist them. CreateOnTheFlyForCompTime loads comp time data, wires such a handler to the data
 * service and shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Setup
{
    public class StaffBenefitEntryPresenter
    {
        #region Fields

        /// <summary>
        /// The form being presented; assigned through StaffBenefitEntryForm so that its event
        /// subscriptions stay in step with the field.
        /// </summary>
        private BenefitEntryForm _staffBenefitEntryForm;
        
        /// <summary>
        /// Taken from ServiceManager when the presenter is constructed; used to allocate keys for
        /// new entries and passed to models and the validator.
        /// </summary>
        private readonly IDataService _dataService;
        
        /// <summary>
        /// Raised from Save after local changes are merged into the original copy; a handler sets
        /// Cancel to keep the dialog open and report errors. Being private, it is only subscribed
        /// inside this class, by CreateOnTheFlyForCompTime.
        /// </summary>
        private event EventHandler<CancelHandledEventArgs> Saving;

        /// <summary>
        /// Working copy bound to the grid; new, edited and deleted rows live here until Save.
        /// </summary>
        private DataSet _localCopy;

        /// <summary>
        /// The data set the caller supplied; it only receives changes when Save succeeds
        /// validation.
        /// </summary>
        private DataSet _originalCopy;

        #endregion

        #region Construction

        public StaffBenefitEntryPresenter()
        {
            _dataService = ServiceManager.CurrentDataService;
        }

        #endregion

        /// <summary>
        /// Shows the entry dialog for a staff member's comp time benefit and writes changes to the
        /// data service when the user saves. If the staff member has no comp time benefit row, it
        /// returns without showing anything.
        /// </summary>
        public static void CreateOnTheFlyForCompTime(IWin32Window owner, int staffKey, DateTime? sheetDate)
        {
            DataSet benefitEntryData;
            IDataService dataService = ServiceManager.CurrentDataService;
            
            using (var frm = new BenefitEntryForm())
            {
                // Loads the comp time benefit row and its entries in one round trip.
                benefitEntryData = GetOnTheFlyData(dataService, staffKey);

                var staffBenefitTable = benefitEntryData.Tables[StaffBenefitEntity.Instance.TableName];
                if (staffBenefitTable.Rows.Count == 0)
                    return;

                // Only the first row is used; the query is restricted to one staff key and the
                // comp time type.
                var staffBenefitRow = staffBenefitTable.Rows[0];
                int staffBenefitKey = (int)staffBenefitRow[StaffBenefitEntity.StaffBenefitKey];
                decimal beginningBalance = (decimal)staffBenefitRow[StaffBenefitEntity.BeginningBalance];

                // Setting StaffBenefitEntryData stores benefitEntryData as the original copy, so
                // the Saving handler below works on the same data set that Save merges into.
                var presenter = new StaffBenefitEntryPresenter
                {
                    StaffBenefitEntryForm = frm,
                    StaffBenefitEntryData = benefitEntryData,
                    StaffBenefitKey = staffBenefitKey,
                    IsAccruableBenefit = false,
                    SheetDate = sheetDate,
                    BeginningBalance = beginningBalance
                };

                // Runs after Save has merged local changes into benefitEntryData. The errors
                // cleared first are those from an earlier attempt, so only this update's errors
                // survive.
                presenter.Saving += (sender, e) =>
                                    {
                                        DataSet changesOnLocalCopy = new DataSet {Locale = CultureInfo.InvariantCulture};
                                        // Only the entry table's schema is loaded here, so the
                                        // Merge with MissingSchemaAction.Ignore drops any changes
                                        // to other tables, such as the benefit row, and sends only
                                        // entry changes to Update.
                                        StaffBenefitEntryEntity.Instance.FillSchema(changesOnLocalCopy, false);
                                        benefitEntryData.ClearErrors();
                                        DataSet changes = benefitEntryData.GetChanges();
                                        if (changes != null)
                                        {
                                            changesOnLocalCopy.Merge(changes, true, MissingSchemaAction.Ignore);
                                            DataSet returnData = dataService.Update(changesOnLocalCopy);
                                            // Errors from the service are copied onto
                                            // benefitEntryData and the save is cancelled; Save
                                            // then copies those errors on to the working copy so
                                            // the grid can show them.
                                            if (returnData.HasErrors)
                                            {
                                                DataSetTools.CopyErrors(returnData, benefitEntryData);
                                                e.Cancel = true;
                                            }
                                        }
                                    };

                frm.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Builds a data set holding the entry schema plus the benefit table schema, filled with
        /// the staff member's comp time benefit and the entries belonging to it.
        /// </summary>
        private static DataSet GetOnTheFlyData(ICommonDataService dataService, int staffKey)
        {
            Expression benefitExpression = StaffBenefitModel.GetDefaultExpression()
                .Restrict(Fields.StaffKey == staffKey)
                .Restrict(Fields.BenefitTypeKey == BenefitType.CompTime);

            // Entries are restricted to the benefit key returned by the benefit query used as a
            // scalar subquery, so no separate lookup of the key is needed before querying.
            Expression entryExpression = StaffBenefitEntryModel.GetDefaultExpression().Restrict(Fields.StaffBenefitKey == benefitExpression.Scalar(Fields.StaffBenefitKey));

            DataSet sourceData = StaffBenefitEntryModel.FillSchema();
            StaffBenefitEntity.Instance.FillSchema(sourceData, false);
            
            // Both tables are fetched by a single QueryTables call and merged into the
            // schema-filled set, so the result has the tables even when no rows match.
            sourceData.Merge(dataService.QueryTables(new[]
                                                     {
                                                         new TableQuery(StaffBenefitEntity.Instance.TableName, benefitExpression),
                                                         new TableQuery(StaffBenefitEntryEntity.Instance.TableName, entryExpression)
                                                     }));
            return sourceData;
        }

        #region Public Properties

        public decimal BeginningBalance { get; set; }

        public string Description { get; set; }

        public bool ReadOnly { get; set; }

        public int StaffBenefitKey { get; set; }

        public DateTime? SheetDate { get; set; }

        /// <summary>
        /// Setting stores the caller's data set as the original and makes a DataSet.Copy of it
        /// (structure and data) as the working copy; reading returns the original, not the edited
        /// copy. Assigning a new value discards any unsaved working edits.
        /// </summary>
        public DataSet StaffBenefitEntryData
        {
            set
            {
                _originalCopy = value;
                _localCopy = _originalCopy.Copy();
            }

            get
            {
                return _originalCopy;
            }
        }

        /// <summary>
        /// When false the benefit is treated as comp time: the Hours column is shown, the comp time
        /// prompts and titles are used, and Description is not required.
        /// </summary>
        public bool IsAccruableBenefit { get; set; }

        public BenefitEntryForm StaffBenefitEntryForm
        {
            get { return _staffBenefitEntryForm; }

            set
            {
                // Handlers are detached from any previous form first, so reassigning the form does
                // not leave the presenter reacting to two forms or double-subscribed.
                if (_staffBenefitEntryForm != null)
                {
                    _staffBenefitEntryForm.BenefitSelectionTypeChanged -= _staffBenefitEntryForm_BenefitSelectionTypeChanged;
                    _staffBenefitEntryForm.FormClosing -= _staffBenefitEntryForm_FormClosing;
                    _staffBenefitEntryForm.OkButtonClicked -= _staffBenefitEntryForm_OkButtonClicked;
                    _staffBenefitEntryForm.CancelButtonClicked -= _staffBenefitEntryForm_CancelButtonClicked;
                    _staffBenefitEntryForm.LoadView -= _staffBenefitEntryForm_LoadView;
                    _staffBenefitEntryForm.AddingNewEntry -= _staffBenefitEntryForm_AddingNewEntry;
                    _staffBenefitEntryForm.CancelEntryUpdate -= _staffBenefitEntryForm_CancelEntryUpdate;
                    _staffBenefitEntryForm.RowsDeleting -= _staffBenefitEntryForm_RowsDeleting;
                    _staffBenefitEntryForm.RowUpdating -= _staffBenefitEntryForm_RowUpdating;
                    _staffBenefitEntryForm.RowUpdated -= _staffBenefitEntryForm_RowUpdated;
                    _staffBenefitEntryForm.InitializeGridLayout -= _staffBenefitEntryForm_InitializeGridLayout;
                    _staffBenefitEntryForm.InitializeRow -= _staffBenefitEntryForm_InitializeRow;
                }

                _staffBenefitEntryForm = value;

                _staffBenefitEntryForm.BenefitSelectionTypeChanged += _staffBenefitEntryForm_BenefitSelectionTypeChanged;
                _staffBenefitEntryForm.FormClosing += _staffBenefitEntryForm_FormClosing;
                _staffBenefitEntryForm.OkButtonClicked += _staffBenefitEntryForm_OkButtonClicked;
                _staffBenefitEntryForm.CancelButtonClicked += _staffBenefitEntryForm_CancelButtonClicked;
                _staffBenefitEntryForm.LoadView += _staffBenefitEntryForm_LoadView;
                _staffBenefitEntryForm.AddingNewEntry += _staffBenefitEntryForm_AddingNewEntry;
                _staffBenefitEntryForm.CancelEntryUpdate += _staffBenefitEntryForm_CancelEntryUpdate;
                _staffBenefitEntryForm.RowsDeleting += _staffBenefitEntryForm_RowsDeleting;
                _staffBenefitEntryForm.RowUpdated += _staffBenefitEntryForm_RowUpdated;
                _staffBenefitEntryForm.RowUpdating += _staffBenefitEntryForm_RowUpdating;
                _staffBenefitEntryForm.InitializeGridLayout += _staffBenefitEntryForm_InitializeGridLayout;
                _staffBenefitEntryForm.InitializeRow += _staffBenefitEntryForm_InitializeRow;
                _staffBenefitEntryForm.AllowAddNew = true;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Produces an expression matching entries whose EntryDate lies within both dates
        /// inclusive, formatted for DataSet filtering by DataSetExpressionFormatter.
        /// </summary>
        public static string GetEntryDateRangeFilter(DateTime lowerDate, DateTime upperDate)
        {
            return String.Format(new DataSetExpressionFormatter(), "{0:@} >= {1} AND {0:@} <= {2}", StaffBenefitEntryEntity.EntryDate, lowerDate, upperDate);
        }

        /// <summary>
        /// Rebuilds the grid's data source from the working copy, choosing the date window and
        /// starting balance from the form's selection type. Year to date uses the benefit year
        /// start through today, current benefit year uses the configured start and end, and any
        /// other selection shows every entry for the benefit key with a zero starting balance.
        /// </summary>
        private void BuildStaffBenefitEntryModel()
        {
            DateTime now = DateTime.Today;
            decimal beginningBalance;

            // Every selection is restricted to this benefit's key; the date ranges below are
            // appended with AND.
            string filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffBenefitEntryEntity.StaffBenefitKey, StaffBenefitKey);

            ModelList<StaffBenefitEntryModel> modelList;

            if (_staffBenefitEntryForm.BenefitSelectionType == BenefitSelectionType.BenefitYearToDate)
            {
                beginningBalance = BeginningBalance;
                filterString += " AND " + GetEntryDateRangeFilter(FirmSettings.Instance.BenefitYearBeginDate, now);
            }
            else if (_staffBenefitEntryForm.BenefitSelectionType == BenefitSelectionType.CurrentBenefitYear)
            {
                beginningBalance = BeginningBalance;
                var settings = FirmSettings.Instance;
                filterString += " AND " + GetEntryDateRangeFilter(settings.BenefitYearBeginDate, settings.BenefitYearEndDate);
            }
            else
            {
                // Since the benefit is now accrable historical does not really exists
                beginningBalance = 0.00m;
            }

            if (_localCopy != null)
            {
                // Running totals are requested for the two year-based views but not for the
                // all-entries view.
                bool includeTotals = _staffBenefitEntryForm.BenefitSelectionType != BenefitSelectionType.AllEntries;

                modelList = StaffBenefitEntryModel.CreateStaffBenefitEntryModels(_localCopy, filterString, _dataService, beginningBalance, includeTotals);

                // When no entry matches, a placeholder manual adjustment is offered so the grid
                // has a row to edit. Its row is created with NewRow and stays detached from the
                // table; RowUpdated attaches it once the user edits it.
                if (modelList.Count == 0)
                {
                    var newModel = new StaffBenefitEntryModel();
                    DataRow newRow = _localCopy.Tables[StaffBenefitEntryEntity.Instance.TableName].NewRow();
                    newModel.DataSourceRow = newRow;
                    newModel.DataService = _dataService;
                    newModel.StaffBenefitEntryKey = _dataService.AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
                    newModel.BenefitEntryTypeKey = (int)BenefitEntryType.ManualAdjustment;
                    newModel.StaffBenefitKey = StaffBenefitKey;
                    newModel.SheetDate = now;
                    newModel.EntryDate = newModel.SheetDate;
                    newModel.Description = SetupStrings.StaffBenefitEntryPresenter_StaffBenefitDescription_ManualAdjustment;
                    newModel.DataSourceRow = newRow;
                    modelList.Add(newModel);
                }
            }
            else
            {
                modelList = new ModelList<StaffBenefitEntryModel>();
            }

            // Assigning the data source replaces whatever list the grid showed before, so a
            // selection change discards any unsaved placeholder.
            _staffBenefitEntryForm.BenefitEntryDataSource = modelList;
        }

        /// <summary>
        /// Abandons edits: clearing IsDirty first means that the FormClosing triggered by setting
        /// DialogResult calls Save, which finds nothing dirty and lets the close proceed. Always
        /// returns true.
        /// </summary>
        private bool Undo()
        {
            _staffBenefitEntryForm.IsDirty = false;
            _staffBenefitEntryForm.DialogResult = DialogResult.Cancel;
            return true;
        }

        /// <summary>
        /// Returns true when the dialog may close. Example with performPrompt true and a dirty
        /// form: Yes validates, merges and raises Saving, returning false on any error; No discards
        /// via Undo; Cancel falls through to false so FormClosing keeps the form open. A form that
        /// is not dirty is closed with Cancel.
        /// </summary>
        private bool Save(bool performPrompt)
        {
            if (_staffBenefitEntryForm.IsDirty)
            {
                DialogResult answer = DialogResult.Yes;
                if (performPrompt)
                {
                    string prompt = IsAccruableBenefit
                                    ? Common.StringFormatter.Format(SetupStrings.StaffBenefitEntryPresenter_BenefitDoYouWantToSaveChangesPrompt, Description)
                                    : SetupStrings.StaffBenefitEntryPresenter_CompTimeDoYouWantToSaveChangesPrompt;

                    answer = MessageBox.Show(_staffBenefitEntryForm, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }

                switch (answer)
                {
                    case DialogResult.Yes:
                        _localCopy.ClearErrors();
                        // The table module validator sets row errors on the working copy; any
                        // error stops the save and the grid is refreshed to show them.
                        var validator = new PracticeSchema.TableModules.StaffBenefitEntry(_localCopy, _dataService);
                        validator.DataValidation();

                        if (_localCopy.HasErrors)
                        {
                            _staffBenefitEntryForm.RefreshGrid();
                            return false;
                        }

                        if (_localCopy.HasChanges())
                        {
                            var tableName = StaffBenefitEntryEntity.Instance.TableName;
                            // Rows deleted in the working copy are removed from the original by
                            // matching StaffBenefitEntryKey before added and modified rows are
                            // merged.
                            ProjectSetupScreen.RemoveDeletedRows(_originalCopy.Tables[tableName], _localCopy.Tables[tableName], StaffBenefitEntryEntity.StaffBenefitEntryKey, null);

                            var addedModifiedRows = DataSetToolsInPractice.RowsOfTable(_localCopy, tableName).Where(row => row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified).ToArray();

                            if (addedModifiedRows.Length > 0)
                            {
                                // Move the new rows and modified rows from localCopy back to original copy.
                                _originalCopy.Merge(addedModifiedRows);
                            }
                        }

                        // Raise the saving event so that external code can take care of the original copy.
                        var eventArgs = new CancelHandledEventArgs();

                        // The delegate is copied to a local before the null check and call.
                        EventHandler<CancelHandledEventArgs> saving = Saving;
                        if (saving != null)
                        {
                            saving(this, eventArgs);
                            if (eventArgs.Cancel)
                            {
                                // Copy the errors back to local copy
                                DataSetTools.CopyErrors(_originalCopy, _localCopy);
                                MessageBox.Show(_staffBenefitEntryForm, SetupStrings.StaffBenefitEntryPresenter_InvalidRecordsErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
                                _staffBenefitEntryForm.RefreshGrid();
                                return false;
                            }
                        }

                        // Setting OK closes the modal form; FormClosing then skips its save check
                        // because the result is already OK.
                        _staffBenefitEntryForm.DialogResult = DialogResult.OK;
                        return true;
                    case DialogResult.No:
                        return Undo();
                }
            }
            else
                return Undo();

            return false;
        }

        #endregion

        #region Form event handlers

        /// <summary>
        /// Supplies the grid's new row object: reuses the model the grid offered if it is a
        /// StaffBenefitEntryModel, and binds it to a fresh detached row with a newly allocated key.
        /// The sheet date is the caller's SheetDate when set, otherwise today; the entry date is
        /// always today.
        /// </summary>
        void _staffBenefitEntryForm_AddingNewEntry(object sender, AddingNewEventArgs e)
        {
            DateTime dateToday = DateTime.Today;
            var newModel = e.NewObject as StaffBenefitEntryModel ?? new StaffBenefitEntryModel();
            DataRow newRow = _localCopy.Tables[StaffBenefitEntryEntity.Instance.TableName].NewRow();
            newModel.DataSourceRow = newRow;
            newModel.DataService = _dataService;
            newModel.StaffBenefitEntryKey = _dataService.AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
            newModel.BenefitEntryTypeKey = (int)BenefitEntryType.ManualAdjustment;
            newModel.StaffBenefitKey = StaffBenefitKey;
            newModel.SheetDate = (SheetDate.HasValue) ? SheetDate.Value : dateToday;
            newModel.EntryDate = dateToday;
            newModel.Description = SetupStrings.StaffBenefitEntryPresenter_StaffBenefitDescription_ManualAdjustment;
            newModel.DataSourceRow = newRow;
            // The row is left in edit mode; RowUpdated adds it to the table and ends the edit,
            // while CancelEntryUpdate discards it.
            newRow.BeginEdit();

            e.NewObject = newModel;
        }

        void _staffBenefitEntryForm_CancelButtonClicked(object sender, EventArgs e)
        {
            Undo();
        }

        /// <summary>
        /// For a cancelled new entry whose row was already added to a table, removes that row; a
        /// still-detached row needs no removal.
        /// </summary>
        private static void _staffBenefitEntryForm_CancelEntryUpdate(object sender, ManageStaff.ManageStaffScreen.ModelEventArgs e)
        {
            // Remove new rows that were cancelled.
            if (e.IsAddNewModel == true && e.Model.DataSourceRow.RowState != DataRowState.Detached)
                e.Model.DataSourceRow.Table.Rows.Remove(e.Model.DataSourceRow);
        }

        /// <summary>
        /// Closing by the window's close box or any path other than OK goes through Save with a
        /// prompt; a false result cancels the close so the user can fix errors or choose Cancel.
        /// </summary>
        void _staffBenefitEntryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Perform check only if no cancel event has already occurred and the OK button was not clicked.
            if (!e.Cancel && _staffBenefitEntryForm.DialogResult != DialogResult.OK)
            {
                e.Cancel = !Save(true);
            }
        }

        void _staffBenefitEntryForm_InitializeGridLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            var band = e.Layout.Bands[0];

            // Errors are shown per row only, matching the row errors set by validation.
            band.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsOnly;

            // Hours applies only to comp time, so the column is hidden for accruable benefits.
            band.Columns["Hours"].Hidden = IsAccruableBenefit;

            // The read-only flag only reaches grids of type CommonPreferenceGrid; other grids keep
            // their own template setting.
            var grid = e.Layout.Grid as Common.Controls.Grid.CommonPreferenceGrid;
            if (grid != null)
            {
                grid.ReadOnlyTemplateOnBottom = ReadOnly;
            }
        }

        /// <summary>
        /// Sets each row's activation. In read-only mode rows stay NoEdit. Otherwise a row whose
        /// type is a defined BenefitEntryType, has a description and is not one of the excluded
        /// types (ManualAdjustment for accruable benefits; Disbursal, ManualAdjustment or
        /// EarnedAnnualBalance for comp time) becomes NoEdit, and every other row becomes
        /// AllowEdit.
        /// </summary>
        void _staffBenefitEntryForm_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            bool isValidRecord = true;

            if (!ReadOnly)
            {
                var model = e.Row.ListObject as StaffBenefitEntryModel;
                if (model == null)
                {
                    // Throws when a row is bound to any other object type.
                    throw new ArgumentException("The row must have a DataSource of StaffBenefitEntryModel");
                }

                if (Enum.IsDefined(typeof(BenefitEntryType), model.BenefitEntryType))
                {
                    isValidRecord = !String.IsNullOrEmpty(model.Description);

                    if (isValidRecord)
                    {
                        if (IsAccruableBenefit)
                        {
                            isValidRecord = model.BenefitEntryType != BenefitEntryType.ManualAdjustment;
                        }
                        else
                        {
                            isValidRecord = model.BenefitEntryType != BenefitEntryType.Disbursal &&
                                            model.BenefitEntryType != BenefitEntryType.ManualAdjustment &&
                                            model.BenefitEntryType != BenefitEntryType.EarnedAnnualBalance;
                        }
                    }
                }
            }

            e.Row.Activation = isValidRecord ? Infragistics.Win.UltraWinGrid.Activation.NoEdit : Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
        }

        /// <summary>
        /// Deletes each selected entry through its model without the grid's own confirmation
        /// prompt; rows whose object is not a StaffBenefitEntryModel are skipped.
        /// </summary>
        void _staffBenefitEntryForm_RowsDeleting(object sender, Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventArgs e)
        {
            e.DisplayPromptMsg = false;
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow element in e.Rows)
            {
                var model = element.ListObject as StaffBenefitEntryModel;
                if (model != null)
                    model.DeleteRecord();
            }
            _staffBenefitEntryForm.IsDirty = e.Rows.Length > 0;
        }

        void _staffBenefitEntryForm_RowUpdating(object sender, ModelEventArgs<StaffBenefitEntryModel> e)
        {
            // Rejects the edit when the model's dates fall outside what the current selection type
            // allows.
            e.Cancel = !e.Model.ValidateBenefitEntryDates(_staffBenefitEntryForm.BenefitSelectionType);
        }

        /// <summary>
        /// Marks the dialog dirty on any committed row edit, and attaches a detached new row to the
        /// working table so later saves see it as Added.
        /// </summary>
        void _staffBenefitEntryForm_RowUpdated(object sender, ManageStaff.ManageStaffScreen.ModelEventArgs e)
        {
            _staffBenefitEntryForm.IsDirty = true;

            var updatedModel = e.Model as StaffBenefitEntryModel;
            if (updatedModel == null)
            {
                throw new ArgumentException("The updated row must be StaffBenefitEntry.");
            }

            if (updatedModel.DataSourceRow != null && updatedModel.DataSourceRow.RowState == DataRowState.Detached)
            {
                _localCopy.Tables[StaffBenefitEntryEntity.Instance.TableName].Rows.Add(updatedModel.DataSourceRow);
                updatedModel.DataSourceRow.EndEdit();
            }
        }

        /// <summary>
        /// Checks the values the caller had to set before showing the form, sets the instructions
        /// and title for accruable or comp time use, then builds the grid. Throws
        /// InvalidOperationException when Description is empty for an accruable benefit,
        /// StaffBenefitKey is 0, or no data set was assigned.
        /// </summary>
        void _staffBenefitEntryForm_LoadView(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Description) && IsAccruableBenefit)
            {
                throw new InvalidOperationException("Description must have a value if not of type Comp Time.");
            }

            if (StaffBenefitKey == 0)
            {
                throw new InvalidOperationException("StaffBenefitKey must have a value.");
            }

            if (_localCopy == null)
            {
                throw new InvalidOperationException("_localCopy must have a value.");
            }

            if (IsAccruableBenefit)
            {
                // Accruable benefits filter the grid's entry type choices to ManualAdjustment.
                _staffBenefitEntryForm.BenefitEntryTypeFilter = BenefitEntryType.ManualAdjustment;
                _staffBenefitEntryForm.DialogText = SetupStrings.StaffBenefitEntryPresenter_AccruableBenefitInstructionText;
            }
            else
            {
                _staffBenefitEntryForm.DialogText = SetupStrings.StaffBenefitEntryPresenter_NonAccruableBenefitInstructionText;
            }

            // Title defaults to comp time title
            _staffBenefitEntryForm.Text = IsAccruableBenefit
                                          ? Common.StringFormatter.Format(SetupStrings.StaffBenefitEntryPresenter_BenefitTitle, Description)
                                          : SetupStrings.StaffBenefitEntryPresenter_CompTimeTitle;

            BuildStaffBenefitEntryModel();
        }

        /// <summary>
        /// Validates only rows that were added or changed, stopping at the first model with an
        /// error after showing a message. If the working copy then has no row errors it saves
        /// without prompting; otherwise the grid is refreshed to show the errors.
        /// </summary>
        void _staffBenefitEntryForm_OkButtonClicked(object sender, EventArgs e)
        {
            _localCopy.ClearErrors();

            foreach (StaffBenefitEntryModel model in _staffBenefitEntryForm.BenefitEntryDataSource)
            {
                if (model.DataSourceRow == null || model.DataSourceRow.RowState == DataRowState.Unchanged) continue;
                model.Validate();
                // Checks the entry's dates against the benefit table in the working copy, in
                // addition to the selection-type check on the next line.
                StaffBenefitEntryModel.ValidateBenefitEntryDates(model, _localCopy.Tables[StaffBenefitEntity.Instance.TableName]);
                model.ValidateBenefitEntryDates(_staffBenefitEntryForm.BenefitSelectionType);
                if (!String.IsNullOrEmpty(model.Error))
                {
                    MessageBox.Show(_staffBenefitEntryForm, SetupStrings.StaffBenefitEntryPresenter_InvalidRecordsErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
                    _staffBenefitEntryForm.RefreshGrid();
                    return;
                }
            }

            if (!_localCopy.HasErrors)
            {
                // With no changes Save takes the Undo path and the dialog closes with Cancel
                // rather than OK.
                Save(false);
                return;
            }

            _staffBenefitEntryForm.RefreshGrid();
        }

        /// <summary>
        /// The selection can change before any data is assigned, so the rebuild only runs once a
        /// working copy exists.
        /// </summary>
        void _staffBenefitEntryForm_BenefitSelectionTypeChanged(object sender, EventArgs e)
        {
            if (_localCopy != null)
            {
                BuildStaffBenefitEntryModel();
            }
        }

        #endregion
    }
}
