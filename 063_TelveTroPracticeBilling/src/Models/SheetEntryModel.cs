/*
 * Wraps one sheet entry row and reaches its related rows through named relations: billing
 * decision, client, activity, project, staff billing rate, staff, invoice detail billing view and
 * engagement. Each related model is requested again on every read and stored in a field. Assigning
 * a new row clears all of those fields. Setting a foreign key clears the field that belongs to it.
 * The parent-field properties read and write through those related models. Billable,
 * IsNewProgressBill and the other flags combine the entry type, the row state and the related
 * billing data.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Models
{
    public class SheetEntryModel : ModelBase
    {
        /// <summary>
        /// Each of these fields holds the model last returned by the matching property. They are
        /// reset by the DataSourceRow setter and by the setter of the related key.
        /// </summary>
        BillingDecisionModel _billingDecisionModel;
        ClientModel _clientModel;
        ActivityModel _activityModel;
        ProjectModel _projectModel;
        StaffBillingRateModel _staffBillingRateModel;
        StaffModel _staffModel;
        SheetsInvoiceDetailBillingViewModel _sheetsInvoiceDetailBillingViewModel;
        EngagementModel _engagementModel;

        /// <summary>
        /// Set by BillingDecisions. Unlike the fields above, the DataSourceRow setter does not
        /// clear it.
        /// </summary>
        TelveTro.Common.Models.ModelCollection<BillingDecisionModel> _billingDecisionModels;

        /// <summary>
        /// The data service defaults to null, so the entry can be built from a row alone. A null
        /// row throws ArgumentException.
        /// </summary>
        public SheetEntryModel([NotNull] DataRow dr, [NotNull] ICommonDataService dataService = null)
            : base(dataService)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: dr cannot be null!");
            }

            DataSourceRow = dr;
        }

        public SheetEntryModel([NotNull] DataSet ds, [NotNull] ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");

            // Only the first Sheet_Entry row is used. A missing or empty table leaves the model
            // without a row.
            if (ds.Tables.Contains("Sheet_Entry") && ds.Tables["Sheet_Entry"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Sheet_Entry"].Rows[0];
            }
        }

        public SheetEntryModel()
        {
        }

        #region SINGLE MODELS

        public BillingDecisionModel Billing_Decision
        {
            get
            {
                // Uses the Billing_Decision_Sheet_Entry relation, the same one BillingDecisions
                // reads as a collection. This call differs from the other single-model calls by
                // passing true as its first flag.
                _billingDecisionModel = CreateNewModel<BillingDecisionModel>("Billing_Decision_Sheet_Entry", true, true);

                return _billingDecisionModel;
            }
        }

        public ClientModel Client
        {
            get
            {
                _clientModel = CreateNewModel<ClientModel>("Sheet_Entry_Client", false, true);

                return _clientModel;
            }
        }

        public ActivityModel Activity
        {
            get
            {
                _activityModel = CreateNewModel<ActivityModel>("Sheet_Entry_Activity", false, true);

                return _activityModel;
            }
        }

        public ProjectModel Project
        {
            get
            {
                // Project, like the other related models, comes from CreateNewModel on every read.
                // The same applies to parent fields such as ProjectTemplateId, so each of those
                // calls builds the model again.
                _projectModel = CreateNewModel<ProjectModel>("Sheet_Entry_Project", false, true);

                return _projectModel;
            }
        }

        public StaffBillingRateModel StaffBillingRate
        {
            get
            {
                _staffBillingRateModel = CreateNewModel<StaffBillingRateModel>("Sheet_Entry_Staff_Billing_Rate", false,
                                                                               true);

                return _staffBillingRateModel;
            }
        }

        public StaffModel Staff
        {
            get
            {
                _staffModel = CreateNewModel<StaffModel>("Sheet_Entry_Staff", false, true);

                return _staffModel;
            }
        }

        public SheetsInvoiceDetailBillingViewModel SheetsInvoiceDetailBillingView
        {
            get
            {
                _sheetsInvoiceDetailBillingViewModel =
                    CreateNewModel<SheetsInvoiceDetailBillingViewModel>(
                        "Sheet_Entry_Sheets_Invoice_Detail_Billing_View", false, true);

                return _sheetsInvoiceDetailBillingViewModel;
            }
        }

        public EngagementModel Engagement
        {
            get
            {
                _engagementModel = CreateNewModel<EngagementModel>("Sheet_Entry_Engagement", false, true);

                return _engagementModel;
            }
        }

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }

            set
            {
                // All eight related models are cleared before the base row changes, so none of
                // them can describe the previous row.
                _billingDecisionModel = null;
                _clientModel = null;
                _activityModel = null;
                _projectModel = null;
                _staffBillingRateModel = null;
                _staffModel = null;
                _sheetsInvoiceDetailBillingViewModel = null;
                _engagementModel = null;
                base.DataSourceRow = value;
            }
        }

        #endregion

        #region FIELDS

        #region sheet_entry_KEY 
        public int SheetEntryKEY
        {
            get { return GetValue_Int("sheet_entry_KEY"); }
            // Changing the key resets both models joined on sheet_entry_KEY: the billing decision
            // and the billing view.
            set { SetValue_Int("sheet_entry_KEY", value); _billingDecisionModel = null; _sheetsInvoiceDetailBillingViewModel = null; }
        }
        #endregion sheet_entry_KEY

        #region client_KEY 
        public int? ClientKEY
        {
            get { return GetValue_NullableInt("client_KEY"); }
            // The client, engagement, activity, staff billing rate, staff and project key setters
            // each clear only their own related model.
            set { SetValue_NullableInt("client_KEY", value); _clientModel = null; }
        }
        #endregion client_KEY

        #region engagement_KEY 
        public int? EngagementKEY
        {
            get { return GetValue_NullableInt("engagement_KEY"); }
            set { SetValue_NullableInt("engagement_KEY", value); _engagementModel = null; }
        }
        #endregion engagement_KEY

        #region activity_KEY 
        public int? ActivityKEY
        {
            get { return GetValue_NullableInt("activity_KEY"); }
            set { SetValue_NullableInt("activity_KEY", value); _activityModel = null; }
        }
        #endregion activity_KEY

        #region entry_date 
        public DateTime? EntryDate
        {
            get { return GetValue_NullableDateTime("entry_date"); }
            set { SetValue_NullableDateTime("entry_date", value); }
        }
        #endregion entry_date

        #region staff_billing_rate_KEY 
        public int? StaffBillingRateKEY
        {
            get { return GetValue_NullableInt("staff_billing_rate_KEY"); }
            set { SetValue_NullableInt("staff_billing_rate_KEY", value); _staffBillingRateModel = null; }
        }
        #endregion staff_billing_rate_KEY

        #region units 
        public decimal? Units
        {
            get { return GetValue_NullableDecimal("units"); }
            set { SetValue_NullableDecimal("units", value); }
        }
        #endregion units

        #region unit_cost 
        public decimal? UnitCost
        {
            get { return GetValue_NullableDecimal("unit_cost"); }
            set { SetValue_NullableDecimal("unit_cost", value); }
        }
        #endregion unit_cost

        #region unit_price 
        public decimal? UnitPrice
        {
            get { return GetValue_NullableDecimal("unit_price"); }
            set { SetValue_NullableDecimal("unit_price", value); }
        }
        #endregion unit_price

        #region amount 
        public decimal Amount
        {
            get { return GetValue_Decimal("amount"); }
            set { SetValue_Decimal("amount", value); }
        }
        #endregion amount

        #region comment 
        public string Comment
        {
            get { return GetValue_String("comment"); }
            set { SetValue_String("comment", value); }
        }
        #endregion comment

        #region biller_note 
        public string BillerNote
        {
            get { return GetValue_String("biller_note"); }
            set { SetValue_String("biller_note", value); }
        }
        #endregion biller_note

        #region sheet_entry_type_KEY 
        public SheetEntryType SheetEntryType
        {
            // TimeEntry is given to GetValue_Enum as the default value for this column.
            get { return GetValue_Enum<SheetEntryType>("sheet_entry_type_KEY", SheetEntryType.TimeEntry); }
            set { SetValue_Enum<SheetEntryType>("sheet_entry_type_KEY", value); }
        }
        #endregion sheet_entry_type_KEY

        #region staff_KEY
        public int? StaffKEY
        {
            get { return GetValue_NullableInt("staff_KEY"); }
            set { SetValue_NullableInt("staff_KEY", value); _staffModel = null; }
        }
        #endregion

        #region sheet_date 
        public DateTime? SheetDate
        {
            get { return GetValue_NullableDateTime("sheet_date"); }
            set { SetValue_NullableDateTime("sheet_date", value); }
        }
        #endregion sheet_date

        #region approved_date 
        public DateTime? ApprovedDate
        {
            get { return GetValue_NullableDateTime("approved_date"); }
            set { SetValue_NullableDateTime("approved_date", value); }
        }
        #endregion approved_date

        #region approved__staff_KEY 
        public int? Approved_staffKEY
        {
            // The approver, poster and task keys have no related model here, so their setters
            // clear nothing.
            get { return GetValue_NullableInt("approved__staff_KEY"); }
            set { SetValue_NullableInt("approved__staff_KEY", value); }
        }
        #endregion approved__staff_KEY

        #region posted_date 
        public DateTime? PostedDate
        {
            get { return GetValue_NullableDateTime("posted_date"); }
            set { SetValue_NullableDateTime("posted_date", value); }
        }
        #endregion posted_date

        #region posted__staff_KEY 
        public int? Posted_staffKEY
        {
            get { return GetValue_NullableInt("posted__staff_KEY"); }
            set { SetValue_NullableInt("posted__staff_KEY", value); }
        }
        #endregion posted__staff_KEY

        #region project_KEY 
        public int? ProjectKEY
        {
            get { return GetValue_NullableInt("project_KEY"); }
            set { SetValue_NullableInt("project_KEY", value); _projectModel = null; }
        }
        #endregion project_KEY

        #region task_KEY 
        public int? TaskKEY
        {
            get { return GetValue_NullableInt("task_KEY"); }
            set { SetValue_NullableInt("task_KEY", value); }
        }
        #endregion task_KEY

        #region calculated_amount 
        public decimal? CalculatedAmount
        {
            get { return GetValue_NullableDecimal("calculated_amount"); }
            set { SetValue_NullableDecimal("calculated_amount", value); }
        }
        #endregion calculated_amount

        #region amount_is_overridden 
        public bool AmountIsOverridden
        {
            get { return GetValue_Bool("amount_is_overridden"); }
            set { SetValue_Bool("amount_is_overridden", value); }
        }
        #endregion amount_is_overridden

        #region sheet_entry_has_links 
        public bool SheetEntryHasLinks
        {
            get { return GetValue_Bool("sheet_entry_has_links"); }
            set { SetValue_Bool("sheet_entry_has_links", value); }
        }
        #endregion sheet_entry_has_links

        #region sheet_entry_has_custom_values 
        public bool SheetEntryHasCustomValues
        {
            get { return GetValue_Bool("sheet_entry_has_custom_values"); }
            set { SetValue_Bool("sheet_entry_has_custom_values", value); }
        }
        #endregion sheet_entry_has_custom_values

        #endregion FIELDS

        #region PARENT FIELDS

        #region CLIENT.client_id 

        public string ClientId
        {
            // Reads and writes go to the related client model. Setting this changes the client's
            // value, not a column of the sheet entry.
            get { return Client.ClientId; }
            set { Client.ClientId = value; }
        }
        #endregion CLIENT.client_id

        #region CLIENT.galsavelscription 

        public string GalsaVelscription
        {
            get { return Client.GalsaVelscription; }
            set { Client.GalsaVelscription = value; }
        }
        #endregion CLIENT.galsavelscription

        #region ACTIVITY.activity_class 

        public ActivityClass ActivityClass
        {
            get { return Activity.ActivityClass; }
            set { Activity.ActivityClass = value; }
        }
        #endregion ACTIVITY.activity_class

        #region ACTIVITY.activity_id 

        public string ActivityId
        {
            get { return Activity.ActivityId; }
            set { Activity.ActivityId = value; }
        }
        #endregion ACTIVITY.activity_id

        #region ACTIVITY.activity_method 

        public ActivityMethod ActivityMethod
        {
            get { return Activity.ActivityMethod; }
            set { Activity.ActivityMethod = value; }
        }
        #endregion ACTIVITY.activity_method

        #region ACTIVITY.activity_method_description 

        public string ActivityMethodDescription
        {
            get { return Activity.ActivityMethodDescription; }
            set { Activity.ActivityMethodDescription = value; }
        }
        #endregion ACTIVITY.activity_method_description

        #region PROJECT.current_due_date 

        public DateTime? CurrentDueDate
        {
            get { return Project.CurrentDueDate; }
            set { Project.CurrentDueDate = value; }
        }
        #endregion PROJECT.current_due_date

        #region PROJECT.project_template_id 

        public string ProjectTemplateId
        {
            get { return Project.ProjectTemplateId; }
            set { Project.ProjectTemplateId = value; }
        }
        #endregion PROJECT.project_template_id

        #region STAFF_BILLING_RATE.billing_rate_description 

        public string BillingRateDescription
        {
            get { return StaffBillingRate.BillingRateDescription; }
            set { StaffBillingRate.BillingRateDescription = value; }
        }
        #endregion STAFF_BILLING_RATE.billing_rate_description

        #region STAFF.staff_id 

        public string StaffId
        {
            get { return Staff.StaffId; }
            set { Staff.StaffId = value; }
        }
        #endregion STAFF.staff_id

        #region STAFF.staff_description 

        public string StaffDescription
        {
            get { return Staff.StaffDescription; }
            set { Staff.StaffDescription = value; }
        }
        #endregion STAFF.staff_description

        #region SHEETS_INVOICE_DETAIL_BILLING_VIEW.live_open_amount 

        public decimal LiveOpenAmount
        {
            // Open amount and units come from the related billing view model, not from this
            // entry's own amount and units columns.
            get { return SheetsInvoiceDetailBillingView.LiveOpenAmount; }
            set { SheetsInvoiceDetailBillingView.LiveOpenAmount = value; }
        }
        #endregion SHEETS_INVOICE_DETAIL_BILLING_VIEW.live_open_amount

        #region SHEETS_INVOICE_DETAIL_BILLING_VIEW.live_open_units 

        public decimal LiveOpenUnits
        {
            get { return SheetsInvoiceDetailBillingView.LiveOpenUnits; }
            set { SheetsInvoiceDetailBillingView.LiveOpenUnits = value; }
        }
        #endregion SHEETS_INVOICE_DETAIL_BILLING_VIEW.live_open_units

        #region ENGAGEMENT.engagement_template_id 

        public string EngagementTemplateId
        {
            get { return Engagement.EngagementTemplateId; }
            set { Engagement.EngagementTemplateId = value; }
        }
        #endregion ENGAGEMENT.engagement_template_id

        #region BILLING_DECISION_ar

        public ModelCollection<BillingDecisionModel> BillingDecisions
        {
            get
            {
                // Same relation as Billing_Decision, requested as a collection. A new collection
                // is built on every read.
                _billingDecisionModels = CreateNewModelCollection<BillingDecisionModel>("Billing_Decision_Sheet_Entry", true, true);
                return _billingDecisionModels;
            }
        }

        #endregion

        #endregion PARENT FIELDS

        #region METHODS

        public bool Billable
        {
            get
            {
                // A new progress bill counts as billable whatever its activity class is. Every
                // other entry is billable only when its activity class is Billable.
                if (IsNewProgressBill)
                    return true;

                return Activity.ActivityClass == ActivityClass.Billable;
            }
        }

        public bool IsProgressRelief
        {
            get
            {
                // The flag is taken from the related billing decision.
                return Billing_Decision.IsProgressRelief;
            }
        }

        public bool IsAdjustment
        {
            get
            {
                return SheetEntryType == SheetEntryType.BillingAdjustment;
            }
        }

        public bool IsProgressBill
        {
            get
            {
                return SheetEntryType == SheetEntryType.ProgressBilling;
            }
        }

        public bool IsNew
        {
            get
            {
                // An entry with no row is not new. Otherwise it is new only while its row is in
                // the Added state, that is, before it has been accepted or saved.
                return DataSourceRow != null && DataSourceRow.RowState == DataRowState.Added;
            }
        }

        public bool IsNewProgressBill
        {
            get
            {
                // The entry type is checked first, so entries that are not progress bills return
                // false without reaching any related model.
                if (IsProgressBill == false)
                    return false;

                if (IsNew)
                    return true;

                // Uses the billing view's originating ledger entry key; the local variable treats
                // it as the open invoice key.
                var openInvoiceKey = SheetsInvoiceDetailBillingView.OriginatingLedgerEntryKEY;

                // A saved progress bill still counts as new when its billing decision is on that
                // invoice. For example, key 42 with decision InvoiceKEY 42 gives true, while a
                // null key or a different invoice gives false.
                if (openInvoiceKey.HasValue && Billing_Decision.InvoiceKEY == openInvoiceKey.Value)
                    return true;

                return false;
            }
        }

        #endregion METHODS
    }
}
