/*
 * Loads staff benefit rows and their benefit entries into one shared DataSet, shows them in a
 * preview grid, and applies one bulk edit (active flag, effective date, manual hour adjustment) to
 * every row before saving. Setting View fills the caption, grid label and editable field items.
 * Setting DataSource binds and lays out the grid, and reads _view while doing so, so View must be
 * set first. The instance ProcessUpdates asks for confirmation and then calls the static overload,
 * which edits and validates each model and saves the shared DataSet only when all rows pass.
 */
#region Using references
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls;
using TelveTro.Common.Models;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

using TelveTro.PracticeSchema.Settings;
#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditMultipleStaffBenefitsPresenter:
        IMultipleUpdatePresenter
    {

        #region Variable Declarations

        /// <summary>
        /// Dereferenced without a null check in OnDataSourceChanged and ProcessUpdates.
        /// </summary>
        private IMultipleUpdateView _view;

        /// <summary>
        /// Null until assigned or first read through DataSource; the models' rows are expected to
        /// live in one DataSet, because only the first model's DataSet is saved.
        /// </summary>
        private ModelList<StaffBenefitModel> _dataSource;

        #endregion

        #region Public Methods

        
        /// <summary>
        /// Gets the StaffBenefitModel data
        /// </summary>
        /// <param name="staffKeyExpressions"></param>
        /// <param name="benefitKeyExpressions"></param>
        /// <param name="dataService"></param>
        /// <returns></returns>
        
        public static ModelList<StaffBenefitModel> LoadStaffBenefitData(Expression[] staffKeyExpressions,
                                                                        Expression[] benefitKeyExpressions,
                                                                        ICommonDataService dataService)
        {
            ModelList<StaffBenefitModel> staffBenefitList = new ModelList<StaffBenefitModel>();

            DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};

            
            // The tables looked up by name below ("Staff_Benefit", "Staff_Benefit_Entry") must
            // exist in dataSet after these calls, so the query results merge into prepared
            // columns.
            StaffEntity.Instance.FillSchema(dataSet, false);
            StaffBenefitEntity.Instance.FillSchema(dataSet, false);
            StaffBenefitEntryEntity.Instance.FillSchema(dataSet, false);

            
            DataTable staffBenefitTable = dataSet.Tables["Staff_Benefit"];
            // The field list is taken before the two extra columns are added, so the StaffBenefit
            // projection stays limited to its own fields and the extra values come from the Staff
            // join.
            FieldReference[] staffBenefitFields = FieldReference.FromDataTable(dataSet.Tables["Staff_Benefit"]);

            // These columns hold the staff member's hire date and level on every benefit row,
            // which the effective-date update reads back later to regenerate entries.
            staffBenefitTable.Columns.Add("date_hired", typeof(DateTime));
            staffBenefitTable.Columns.Add("staff_level_KEY", typeof(int));
            
            
            // Benefits of the given staff, limited to the given benefits. Each Description is
            // renamed so the joined descriptions don't collide. Activity is reached through left
            // joins, so a benefit with no accruable activity still appears, and its activity
            // description then falls back to the comp-time string.
            Expression staffBenefitQuery =
                Entities.StaffBenefit.DropAllBut(staffBenefitFields).
                    Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description, Fields.StaffStatusKey, Fields.DateHired, Fields.StaffLevelKey).
                             Rename(Fields.Description, new FieldReference("staff__description")).
                             Restrict(Fields.StaffKey.In(staffKeyExpressions)),
                         Fields.StaffKey).
                    Restrict(Fields.BenefitKey.In(benefitKeyExpressions)).
                    LeftJoin(Entities.AccruableBenefit.DropAllBut(Fields.BenefitKey, Fields.ActivityKey),
                             Fields.BenefitKey).
                    Join(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey, Fields.RecurrenceRule, Fields.UseMaximumCarryover, Fields.MaximumCarryover),
                         Fields.BenefitKey).
                    Join(Entities.BenefitType.DropAllBut(Fields.BenefitTypeKey, Fields.Description).Rename(Fields.Description, new FieldReference("benefit_type__description")),
                         Fields.BenefitTypeKey).
                    LeftJoin(Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.Description).Rename(Fields.Description, new FieldReference("activity__description")),
                             Fields.ActivityKey).
                    Redefine(new FieldReference("activity__description"),
                             Expression.Coalesce(new FieldReference("activity__description"), Strings.EditMultipleStaffScreen_CompTime));
            
            // Only entries whose staff benefit key appears in the benefit query are fetched.
            Expression staffBenefitEntryQuery =
                Entities.StaffBenefitEntry.DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Staff_Benefit_Entry"])).
                    Join(staffBenefitQuery.DropAllBut(Fields.StaffBenefitKey), Fields.StaffBenefitKey);
            
            // Both queries go in one call, and the results are merged into the prepared tables.
            dataSet.Merge(
                dataService.QueryTables(new[]
                                        {
                                            new TableQuery("Staff_Benefit", staffBenefitQuery),
                                            new TableQuery("Staff_Benefit_Entry", staffBenefitEntryQuery)
                                        }));


            // Each model wraps the row itself, so edits on a model change the shared DataSet that
            // Update later saves.
            foreach (DataRow dataRow in staffBenefitTable.Rows)
                staffBenefitList.Add(new StaffBenefitModel
                {
                    DataSourceRow = dataRow,
                    DataService = dataService
                });
            return staffBenefitList;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        public IMultipleUpdateView View
        {
            get { return _view; }

            set
            {
                _view = value;

                // Rebuilds caption, label and field items for the new view.
                OnViewChanged();
            }
        }

        /// <summary>
        /// Order: general confirmation, then an extra warning when the effective date is being set
        /// or cleared, then the update inside a busy state. On success the form closes with OK; on
        /// failure the grid is refreshed to show row errors and the form stays open.
        /// </summary>
        public void ProcessUpdates()
        {
            bool hasErrors = false;

            // Any answer other than Yes cancels before anything is changed.
            if (_view.DisplayUpdateConfirmation(StringFormatter.Format(SetupStrings.EditMultipleStaffBenefitsPresenter_ConfirmEditMultiplePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)) != DialogResult.Yes)
                return;
            
            if (_view.FieldUpdateValues.Contains("effective_date"))
            {
                string confirmationMessage;
                DateTime? newEffectiveDate = _view.FieldUpdateValues["effective_date"] as DateTime?;

                // A key present with a null value means the date is being cleared, which gets its
                // own warning text.
                if (newEffectiveDate == null)
                {
                    confirmationMessage =
                        StringFormatter.Format(SetupStrings.EditMultipleStaffBenefitsPresenter_ClearingEffectiveDateConfirmPrompt,
                                               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular);
                }

                else
                {
                    confirmationMessage =
                        StringFormatter.Format(SetupStrings.EditMultipleStaffBenefitsPresenter_ChangingEffectiveDateConfirmPrompt,
                                               newEffectiveDate.Value.ToString("d", Formatter.CurrentCulture),
                                               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular);
                }

                DialogResult confirmResult = _view.PromptMessage(confirmationMessage,
                                                                 BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                                 MessageBoxButtons.YesNo,
                                                                 MessageBoxIcon.Warning);
                // Only an explicit No cancels here.
                if (confirmResult == DialogResult.No)
                    return;
            }

            try
            {
                _view.BeginBusyState();
                // The static overload returns true on success, including false for an empty data
                // source, which keeps the form open.
                hasErrors = !ProcessUpdates(_view.FieldUpdateValues, _dataSource);
            }
            finally
            {
                _view.EndBusyState();

                if (hasErrors)
                    _view.PreviewGrid.Refresh();
                else
                    _view.CloseForm(DialogResult.OK);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// A key missing from fieldUpdateValues leaves that field untouched. A key present with
        /// null clears it ("active" becomes false, "effective_date" becomes null). Returns false at
        /// once when dataSource is empty.
        /// </summary>
        [PublicAPI]
        public static bool ProcessUpdates([NotNull] Hashtable fieldUpdateValues,
                                          [NotNull] ModelList<StaffBenefitModel> dataSource)
        {
            if (dataSource.Count == 0)
                return false;

            bool hasErrors = false;
            // Read once so every row in this run gets the same date.
            DateTime today = DateTime.Today;
            // Tracks entry rows created in this run so they can be removed if the run fails.
            var addedEntryRows = new List<DataRow>();
            foreach (StaffBenefitModel staffBenefitModel in dataSource)
            {
                // Because EndEdit runs only after every row passes, cancelling first drops edits
                // left open by an earlier failed attempt, so each attempt starts from the saved
                // values.
                staffBenefitModel.CancelEdit();

                staffBenefitModel.BeginEdit();
                staffBenefitModel.ClearErrors();

                // "active" is applied before "effective_date". Example: active = true with no
                // effective_date key on a row whose date is empty sets the date to today. Active =
                // true with effective_date = null sets today, then clears it and writes an error.
                if (fieldUpdateValues.Contains("active"))
                {
                    if (fieldUpdateValues["active"] == null)
                    {
                        staffBenefitModel.Active = false;
                    }
                    else
                    {
                        staffBenefitModel.Active = (bool)fieldUpdateValues["active"];
                        if (staffBenefitModel.Active && staffBenefitModel.EffectiveDate == null)
                        {
                            staffBenefitModel.EffectiveDate = today;
                        }
                    }
                }
                
                if (fieldUpdateValues.Contains("effective_date"))
                {
                    // Values other than a DateTime also read as null here and take the clearing
                    // branch.
                    DateTime? newEffectiveDate = fieldUpdateValues["effective_date"] as DateTime?;

                    if (newEffectiveDate != null)
                    {
                        DataSet ds = staffBenefitModel.DataSourceRow.Table.DataSet;
                        // Read from the extra columns added in LoadStaffBenefitData; null when
                        // absent or DBNull.
                        DateTime? dateHired = staffBenefitModel.DataSourceRow["date_hired"] as DateTime?;
                        int? staffLevelKey = staffBenefitModel.DataSourceRow["staff_level_KEY"] as int?;
                        staffBenefitModel.EffectiveDate = newEffectiveDate;
                           // Generates entries for the new effective date into the shared entry
                           // table, using the firm's benefit year bounds and the row's hire date
                           // and staff level.
                           StaffBenefitEntry.GenerateBenefitEntries(ServiceManager.CurrentDataService,
                                                    FirmSettings.Instance.BenefitYearBeginDate,
                                                    FirmSettings.Instance.BenefitYearEndDate,
                                                    true,
                                                    dateHired,
                                                    staffLevelKey,
                                                    staffBenefitModel.DataSourceRow,
                                                    ds.Tables["Staff_Benefit_Entry"]);

                        // Balances are recomputed after the entries change, so the grid's balance
                        // reflects the new date.
                        StaffSetupFacade.ComputeBenefitBalances(ds, staffBenefitModel.StaffBenefitKey);
                    }

                    else
                    {
                        // An active benefit cannot have its effective date cleared; the written
                        // error makes this row fail below, and the date is still cleared in the
                        // open edit.
                        if (staffBenefitModel.Active)
                            staffBenefitModel.WriteError("effective_date",
                                                         SetupStrings.EditMultipleStaffBenefitsPresenter_InvalidEffectiveDateError);

                          staffBenefitModel.EffectiveDate = null;
                    }
                }


                if (fieldUpdateValues.Contains("Hours"))
                {
                    DataSet dataSet = staffBenefitModel.DataSourceRow.Table.DataSet;

                    DataTable staffBenefitEntryTable = dataSet.Tables["Staff_Benefit_Entry"];
                    // The entry table may be missing when the models came from a DataSet not built
                    // by LoadStaffBenefitData, so its schema is added on demand.
                    if (staffBenefitEntryTable == null)
                    {
                        StaffBenefitEntryEntity.Instance.FillSchema(dataSet, false);
                        staffBenefitEntryTable = dataSet.Tables["Staff_Benefit_Entry"];
                    }

                    // One manual-adjustment entry is added per staff benefit, carrying the same
                    // hours for each.
                    var staffBenefitEntryModel = new StaffBenefitEntryModel();
                    DataRow dr = staffBenefitEntryTable.NewRow();
                    staffBenefitEntryModel.DataSourceRow = dr;
                    
                    staffBenefitEntryModel.StaffBenefitEntryKey = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
                    staffBenefitEntryModel.BenefitEntryTypeKey = staffBenefitModel.BenefitTypeKey;
                    staffBenefitEntryModel.StaffBenefitKey = staffBenefitModel.StaffBenefitKey;
                    staffBenefitEntryModel.SheetDate = today;
                    // This later assignment is the value the row keeps, replacing the benefit type
                    // key set above.
                    staffBenefitEntryModel.BenefitEntryTypeKey = (int)BenefitEntryType.ManualAdjustment;
                    staffBenefitEntryModel.EntryDate = today;
                    // The value must be a boxed decimal; a null or any other type makes this
                    // unboxing cast throw.
                    staffBenefitEntryModel.HoursEntered = (decimal)fieldUpdateValues["Hours"];

                    dr.EndEdit();
                    // The row goes into the shared table so the same Update call saves it.
                    staffBenefitEntryTable.Rows.Add(dr);
                    addedEntryRows.Add(dr);
                }

                //Force validation of all properties
                if (staffBenefitModel.Error.Length == 0)
                {
                    //Most importantly, complex constraints provided by the model that are not
                    //constraints on the underlying data structures (such as field checkboxes being required)
                    //are evaluated here.
                    hasErrors |= !staffBenefitModel.Validate();
                }
                else
                {
                    // A row that already holds an error, such as the cleared-date error above,
                    // skips Validate and fails the whole run.
                    hasErrors = true;
                }
            }

            // All or nothing: edits are committed and saved only when every row passed, and all
            // rows are saved by one Update call.
            if (!hasErrors)
            {
                foreach (StaffBenefitModel staffBenefitModel in dataSource)
                    staffBenefitModel.EndEdit();

                // Saves only the first model's DataSet, which holds every row when the list came
                // from LoadStaffBenefitData.
                DataSet staffBenefitDataSet = dataSource.First().DataSourceRow.Table.DataSet;

                hasErrors = !Update(staffBenefitDataSet);
            }

            // Manual adjustment rows added by a failed attempt are taken out again, so a retry
            // adds only its own.
            if (hasErrors)
            {
                foreach (DataRow addedRow in addedEntryRows)
                {
                    // Only rows still in Added state are removed; rows whose state has changed
                    // since they were added stay in the table.
                    if (addedRow.RowState == DataRowState.Added)
                        addedRow.Table.Rows.Remove(addedRow);
                }
            }

            return !hasErrors;
        }

        #endregion

        #region OnRemoveItemEvents
        /// <summary>
        /// Items that are not StaffBenefitModel are ignored.
        /// </summary>
        public void RemoveItem(object item)
        {
            StaffBenefitModel staffBenefitModel = item as StaffBenefitModel;

            if (staffBenefitModel != null)
                DataSource.Remove(staffBenefitModel);
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public ModelList<StaffBenefitModel> DataSource
        {
            get
            {
                // Lazily creating the list also rebinds the grid, so reading DataSource before
                // View is set fails in OnDataSourceChanged.
                if (_dataSource == null)
                {
                    _dataSource = new ModelList<StaffBenefitModel>();
                    OnDataSourceChanged();
                }
                return _dataSource;
            }

            set 
            {
                _dataSource = value;
                OnDataSourceChanged();
            }
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Binds the grid to the current list. It captions and sizes six known columns and hides
        /// every other column, then orders the six explicitly. Example: Active gets position 0,
        /// EffectiveDate 1, StaffId 2, Sort 3, ActivityDescription 4 and BalanceYTD 5.
        /// </summary>
        protected virtual void OnDataSourceChanged()
        {
            _view.PreviewDataSource = _dataSource;

            _view.PreviewGrid.SetDataBinding(_dataSource, string.Empty);

            int columnVisiblePosition = 0;
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn in _view.PreviewGrid.DisplayLayout.Bands[0].Columns)
            {
                // Default sizes; the switch below widens Sort to 200 and ActivityDescription to
                // 150.
                ultraGridColumn.MinWidth = 20;
                ultraGridColumn.Width = 80;
                switch (ultraGridColumn.Key)
                {
                    case "StaffId":
                        ultraGridColumn.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                        break;
                    case "Sort":
                        ultraGridColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description");
                        ultraGridColumn.Width = 200;
                        break;
                    case "Active":
                        ultraGridColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff_Benefit", (string)StaffBenefitEntity.Active);
                        break;
                    case "ActivityDescription":
                        ultraGridColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Activity", (string)ActivityEntity.Description);
                        ultraGridColumn.Width = 150;
                        break;
                    case "BalanceYTD":
                        ultraGridColumn.Header.Caption = SetupStrings.EditMultipleStaffBenefitsPresenter_BalanceColumnHeader;
                        // Shows the balance as hours with the same scale as the entry Hours field.
                        GridEffects.SetColumnCalculator(ultraGridColumn, ImpliedDecimalType.Hours, false, StaffBenefitEntryEntity.Hours.Scale);
                        break;
                    case "EffectiveDate":
                        ultraGridColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff_Benefit", (string)StaffBenefitEntity.EffectiveDate);
                        break;
                    default:
                        ultraGridColumn.Hidden = true;
                        break;
                }
            }
            columnVisiblePosition = 0;
            // Columns are looked up by key, so each of these six columns must exist in the first
            // band.
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["Active"].Header.VisiblePosition = columnVisiblePosition++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["EffectiveDate"].Header.VisiblePosition = columnVisiblePosition++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["StaffId"].Header.VisiblePosition = columnVisiblePosition++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["Sort"].Header.VisiblePosition = columnVisiblePosition++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["ActivityDescription"].Header.VisiblePosition = columnVisiblePosition++;
            _view.PreviewGrid.DisplayLayout.Bands[0].Columns["BalanceYTD"].Header.VisiblePosition = columnVisiblePosition;
                
        }

        /// <summary>
        /// Sends the DataSet only when it has changes, then translates the returned errors. Success
        /// is read from HasErrors of the DataSet that was sent, not from errorDataSet. With no
        /// changes, it returns true unless rows already carry errors.
        /// </summary>
        private static bool Update(DataSet staffBenefitDataSet)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
             
            if (staffBenefitDataSet.HasChanges())
            {
                staffBenefitDataSet.EnforceConstraints = false;

                DataSet errorDataSet = dataService.Update(staffBenefitDataSet);
                TranslateErrors(errorDataSet);
            }
            return !staffBenefitDataSet.HasErrors;
        }

        /// <summary>
        /// Passes each row error and each column error through GlossaryTerms.Translate and writes
        /// the result back in place, so messages show the glossary's terms.
        /// </summary>
        private static void TranslateErrors(DataSet dataSet)
        {
            foreach (DataTable dataTable in dataSet.Tables)
            {
                DataRow[] errorRows = dataTable.GetErrors();
                foreach (var dataRow in errorRows)
                {
                    dataRow.RowError = GlossaryTerms.Instance.Translate(dataRow.RowError);

                    foreach (DataColumn dataColumn in dataRow.GetColumnsInError())
                        dataRow.SetColumnError(dataColumn.ColumnName, GlossaryTerms.Instance.Translate(dataRow.GetColumnError(dataColumn.ColumnName)));
                }
            }
        }

        protected virtual void OnViewChanged()
        {
            // Setting View to null is allowed and leaves everything else as it was.
            if (_view == null)
                return;

            _view.Caption =
                StringFormatter.Format(SetupStrings.EditMultipleStaffBenefitsPresenter_Title,
                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Plural);
            
            _view.GridLabelText =
                StringFormatter.Format(SetupStrings.EditMultipleStaffBenefitsPresenter_SelectedBenfitsGridLabelText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Plural);

            // The three editable fields. The calculator's "Hours" key is the one read in
            // ProcessUpdates and accepts 0 up to the largest value the Hours field supports.
            var fieldItems = new List<FieldItem>
            {
                new BooleanFieldItem(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff_Benefit", (string)StaffBenefitEntity.Active), (string)StaffBenefitEntity.Active, "Staff_Benefit"),
                new CalculatorFieldItem(SetupStrings.EditMultipleStaffBenefitsPresenter_ManualAdjustmentFieldItem, "Hours", "Staff_Benefit_Entry", 0m, StaffBenefitEntryEntity.Hours.DetermineMaxSupportedValue(), false, StaffBenefitEntryEntity.Hours.Scale, ImpliedDecimalType.Hours),
                new DateFieldItem(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff_Benefit", (string)StaffBenefitEntity.EffectiveDate), (string)StaffBenefitEntity.EffectiveDate, "Staff_Benefit")
            };
           _view.SetFieldItems(fieldItems, null);
        }
        #endregion
    }
}
