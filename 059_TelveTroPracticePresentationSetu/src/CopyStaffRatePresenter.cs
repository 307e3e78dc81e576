/*
 * Copies one staff member's rate table for a chosen effective date, with its billing rates, to
 * each other staff member in DataSource and saves the copies. Setting the view hooks its two
 * events. Choosing a staff member loads that member's rate tables into the view and clears the
 * effective date. Choosing an effective date loads the billing rates for that staff member and
 * date. ProcessUpdates reads both view data sources, builds new rows for each other staff member,
 * sends them in one update, and shows any row errors in a message box.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.PracticeSchema;
using System;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
	public class CopyStaffRatePresenter
	{
	    private CopyStaffRateView _copyStaffRateView;
        /// <summary>
        /// Staff members who receive the copied rates; ProcessUpdates iterates this field directly,
        /// and the DataSource getter creates it on first read.
        /// </summary>
        private ModelList<StaffModel> _datasource;

        public CopyStaffRateView CopyStaffRateView
	    {
	        get { return _copyStaffRateView;}
	        set
	        {
				// Unhooks the previous view first so a replaced view no longer drives this
				// presenter, and so assigning the same view twice does not attach the handlers
				// twice.
				if(_copyStaffRateView != null)
				{
					_copyStaffRateView.StaffSelectionChanged -= _copyStaffRateView_StaffSelectionChanged; 
					_copyStaffRateView.EffectDateChanged -= _copyStaffRateView_EffectDateChanged; 
				}

				_copyStaffRateView = value;

				_copyStaffRateView.StaffSelectionChanged += _copyStaffRateView_StaffSelectionChanged;
				_copyStaffRateView.EffectDateChanged += _copyStaffRateView_EffectDateChanged;
		    }
		}

        /// <summary>
        /// Handles the EffectDateChanged event of the _copyStaffRateView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _copyStaffRateView_EffectDateChanged(object sender, EventArgs e)
        {
            // A fresh empty dataset is assigned even when the staff key or date is missing, so the
            // view's billing rates are cleared rather than left showing the previous selection.
            DataSet billingSetDS = InvariantCulture.NewDataSet();
            int? StaffKey = _copyStaffRateView.StaffKey;
            DateTime? effect = _copyStaffRateView.EffectiveDate;

            if (StaffKey.HasValue && effect.HasValue)
            {
                // Both conditions are joined with &, so only billing rates belonging to this staff
                // member's rate table at exactly this effective date are loaded.
                billingSetDS.Merge(ServiceManager.CurrentDataService.QueryTable(PracticeSchema.Entities.StaffBillingRate.Restrict(
                                                                            PracticeSchema.Fields.StaffRateTableStaffKey == StaffKey.Value &
                                                                            PracticeSchema.Fields.StaffRateTableEffectiveDate == effect.Value
                                                                            )));
            }

            _copyStaffRateView.StaffBillingRatesDataSource = billingSetDS;
        }

        /// <summary>
        /// Handles the StaffSelectionChanged event of the _copyStaffRateView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _copyStaffRateView_StaffSelectionChanged(object sender, EventArgs e)
        {
            DataSet dataset = InvariantCulture.NewDataSet();
            // FillSchema gives the dataset the rate table's columns, and DropAllBut below limits
            // the query to those same columns so the merged rows fit that shape.
            DataTable staff_effect = StaffRateTableEntity.Instance.FillSchema(dataset, false);

            if ((_copyStaffRateView.StaffKey.HasValue))
            {
                dataset.Merge(ServiceManager.CurrentDataService.QueryTable(
                                                                                            StaffRateTableEntity._TableName,
                                                                                            ((Expression)PracticeSchema.Entities.StaffRateTable).Restrict(
                                                                                                PracticeSchema.Fields.StaffKey == _copyStaffRateView.StaffKey.Value
                                                                                            ).DropAllBut(FieldReference.FromDataTable(staff_effect)),
                                                                                            null));
            }

            _copyStaffRateView.BillingRateTableDataSource = dataset;
            // Clearing the date stops a date chosen for the previous staff member from being kept
            // against the newly loaded rate tables.
            _copyStaffRateView.EffectiveDate = null;
        }

        /// <summary>
        /// Processes the updates.
        /// </summary>
        /// <returns><c>true</c> if the rates were saved; otherwise <c>false</c>.</returns>
        public bool ProcessUpdates()
        {
            DataSet _dataset = InvariantCulture.NewDataSet();
            DataTable staff_effect = StaffRateTableEntity.Instance.FillSchema(_dataset, false);
            DataTable staff_bill = StaffBillingRateEntity.Instance.FillSchema(_dataset, false);

            // Relations are added after both schemas exist so that billing rate rows can link to
            // their parent rate table rows within this dataset.
            StaffRateTableEntity.Instance.AddRelations(_dataset);

            StaffBillingRateEntity.Instance.AddRelations(_dataset);

            // These literal names must match the table names created by FillSchema, or dt and dt2
            // are null.
            DataTable dt = _dataset.Tables["Staff_Rate_Table"];
            DataTable dt2 = _dataset.Tables["Staff_Billing_Rate"];

            DataRow[] sourceDataRow;

            DateTime? EffectiveDate = _copyStaffRateView.EffectiveDate;

            if (EffectiveDate == null) 
            {
                throw new InvalidOperationException("this._copyStaffRateView.EffectiveDate should never be null here.");
            }
           
            // Finds the source rate table row whose effective date equals the chosen date,
            // formatted through DataSetExpressionFormatter; only the first match is used.
            sourceDataRow = _copyStaffRateView.BillingRateTableDataSource.Tables[StaffRateTableEntity._TableName].Select(
                                string.Format(new DataSetExpressionFormatter(), 
                                                "{0:@} = {1}", StaffRateTableEntity.EffectiveDate, EffectiveDate.Value));

            if(sourceDataRow.Length == 0)
            {
                throw new InvalidOperationException("No Staff_Rate_Table record found for specified Effective Date");
            }

            IDataService ds = ServiceManager.CurrentDataService;

            StaffRateTableModel sourceModel = new StaffRateTableModel(sourceDataRow[0], ds);

            foreach (StaffModel s in _datasource)
            {
                // The source staff member is skipped, so they never receive a copy of their own
                // rates.
                if (s.StaffKey != _copyStaffRateView.StaffKey)
                {
                    DataRow dr = dt.NewRow();

                    StaffRateTableModel destModel = new StaffRateTableModel(dr, ds);
                    destModel.EffectiveDate = sourceModel.EffectiveDate;
                    destModel.HourlyCost = sourceModel.HourlyCost;
                    destModel.StaffKEY = s.StaffKey;
                    dt.Rows.Add(dr);

                    // The same billing rate rows, loaded for the source staff member and date, are
                    // copied for every target; with 3 other staff members and 4 billing rates,
                    // this builds 3 rate table rows and 12 billing rate rows.
                    DataRowCollection scr = _copyStaffRateView.StaffBillingRatesDataSource.Tables[StaffBillingRateEntity._TableName].Rows;
                    
                    
                   
                    foreach(DataRow row in scr)
                    {
                        DataRow dr2 = dt2.NewRow();
                        dr2[StaffBillingRateEntity.BillableRate] = row[StaffBillingRateEntity.BillableRate];
                        dr2[StaffBillingRateEntity.BillingRateTypeKey] = row[StaffBillingRateEntity.BillingRateTypeKey];
                        // Each billing row takes the key value held by the new rate table row
                        // after it is added, which links it to that parent through the relations
                        // set up earlier.
                        dr2[StaffBillingRateEntity.StaffRateTableKey] = dr[StaffRateTableEntity.StaffRateTableKey];
                        dt2.Rows.Add(dr2);
                    }
                }
            }

            // All new rows for all target staff members go to the data service in a single Update
            // call.
            DataSet result = ds.Update(_dataset);

            if (result.HasErrors)
            {
                // Only rows of the rate table in _dataset are scanned when building the error
                // text.
                dt = _dataset.Tables["Staff_Rate_Table"];

                // Get errors
                var errorTextMaker = new System.Text.StringBuilder();
                // The header is formatted with the product name and the glossary's singular term
                // for staff.
                errorTextMaker.AppendLine(
                    StringFormatter.Format(
                        SetupStrings.CopyStaffRatePresenter_CopyStaffError_Header,
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));

                errorTextMaker.AppendLine();
                foreach (DataRow row in dt.Rows)
                {
                    if (row.HasErrors)
                    {
                        // The row-level error comes first, then each column error, each translated
                        // through the glossary and written on its own line.
                        if (row.RowError.Length > 0) errorTextMaker.AppendLine(GlossaryTerms.Instance.Translate(row.RowError));                        
                        foreach (DataColumn column in row.GetColumnsInError())
                        {
                            errorTextMaker.AppendLine(GlossaryTerms.Instance.Translate(row.GetColumnError(column.ColumnName)));
                        }
                    }
                }
                
                    // The form that contains the view owns the message box.
                    MessageBox.Show(_copyStaffRateView.FindForm(),
                                    errorTextMaker.ToString(),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                // Returns false after the errors are shown; true is returned only when the update
                // reports no errors.
                return false;
            }

            return true;
        }

         /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public ModelList<StaffModel> DataSource
        {
            get
            {
                // Lazy creation means the getter never returns null, though a null assigned
                // through the setter is stored as is until the next read.
                if (_datasource == null)
                {
                    _datasource = new ModelList<StaffModel>();
                }
                return _datasource;
            }
            set { _datasource = value; }
        }
	}
}
