using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Models
{
    /// <summary>
    /// Model for one progress adjustment line on an invoice. Its keys, ids and amount live in the
    /// data container, and it is backed by a sheet entry only after it is loaded from one or saved.
    /// </summary>
    public class ProgressAdjustmentEntryModel : ModelBase
    {
        #region member variables
        /// <summary>
        /// Null until the entry is loaded from a sheet or first saved, and again once it is deleted;
        /// DeleteFromInvoice does nothing while it is null.
        /// </summary>
        private SheetEntryModel _sheet;

        #endregion
        #region constructors
        /// <summary>
        /// Default constructor so this can be used in the DataContainer
        /// </summary>
        public ProgressAdjustmentEntryModel() {}
        /// <summary>
        /// Constructor for a blank entry for the input
        /// </summary>
        public ProgressAdjustmentEntryModel(SheetEntryModel sheet)
        {
            // A null sheet leaves a blank entry whose later SaveToInvoice adds a new sheet entry.
            if (sheet == null) return;
            _sheet = sheet;
            InitializeKeysAndIds(_sheet);
            // Without a billing decision Amount stays null, so saving with every key also cleared
            // counts as a delete.
            if (_sheet.Billing_Decision != null)
                Amount = _sheet.Billing_Decision.BillAmount;
            LiveOpenAmount = _sheet.LiveOpenAmount;
            SheetEntryType = _sheet.SheetEntryType;
        }
        /// <summary>
        /// This is for turning a Billing Decision into a Progress Adjustment.
        /// </summary>
        public ProgressAdjustmentEntryModel(IBillingDecision bd, decimal? amount)
        {
            // Unlike the sheet constructor, this one never sets _sheet, so saving the result
            // always adds a new sheet entry.
            if (bd == null) return;

            InitializeKeysAndIds(bd.SheetEntry);

            // The amount is negated so the adjustment offsets the decision, e.g. 250 becomes -250;
            // a null amount leaves Amount null.
            if (amount != null) Amount = -amount;
        }
        #endregion

        #region table-based Properties

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public int? ClientKEY
        {
            get { return GetValue_NullableInt("client_KEY", FieldLocation.Local); }
            set { SetValue_NullableInt("client_KEY", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public object ClientId
        {
            get { return GetValue_Object("client__client_id", FieldLocation.Local); }
            set { SetValue_Object("client__client_id", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public int? EngagementKEY
        {
            get { return GetValue_NullableInt("engagement_KEY", FieldLocation.Local); }
            set { SetValue_NullableInt("engagement_KEY", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public object EngagementId
        {
            get { return GetValue_Object("engagement__engagement_template__engagement_template_id", FieldLocation.Local); }
            set { SetValue_Object("engagement__engagement_template__engagement_template_id", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public int? ProjectKEY
        {
            get { return GetValue_NullableInt("project_KEY", FieldLocation.Local); }
            set { SetValue_NullableInt("project_KEY", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public object ProjectId
        {
            get { return GetValue_Object("project_template__project_template_id", FieldLocation.Local); }
            set { SetValue_Object("project_template__project_template_id", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public int? ActivityKEY
        {
            get { return GetValue_NullableInt("activity_KEY", FieldLocation.Local); }
            set { SetValue_NullableInt("activity_KEY", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public object ActivityId
        {
            get { return GetValue_Object("activity__activity_id", FieldLocation.Local); }
            set { SetValue_Object("activity__activity_id", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public int? StaffKEY
        {
            get { return GetValue_NullableInt("staff_KEY", FieldLocation.Local); }
            set { SetValue_NullableInt("staff_KEY", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public object StaffId
        {
            get { return GetValue_Object("staff__staff_id", FieldLocation.Local); }
            set { SetValue_Object("staff__staff_id", value, FieldLocation.Local); }
        }

        /// <summary>
        /// Required when adding a new sheet entry.
        /// </summary>
        /// <security read="true" write="true" />
        [CanBeNull]
        public decimal? Amount
        {
            get { return GetValue_NullableDecimal("Amount", FieldLocation.Local); }
            set { SetValue_NullableDecimal("Amount", value, FieldLocation.Local); }
        }
        #endregion

        #region sheet-based Properties

        [Bindable(false)]
        [Browsable(false)]
        public decimal LiveOpenAmount
        {
            get { return GetValue_Decimal("LiveOpenAmount", FieldLocation.Local); }
            set { SetValue_Decimal("LiveOpenAmount", value, FieldLocation.Local); }
        }

        [Bindable(false)]
        [Browsable(false)]
        public string Error
        {
            get { return GetValue_String("Error", FieldLocation.Local); }
            set { SetValue_String("Error", value, FieldLocation.Local); }
        }

        [Bindable(false)]
        [Browsable(false)]
        public bool IsAdjustmentChangeable
        {
            // Reads as true while the field has never been set.
            get { return GetValue_Bool("IsAdjustmentChangeable", true, FieldLocation.Local); }
            set { SetValue_Bool("IsAdjustmentChangeable", value, FieldLocation.Local); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Remove this ProgressAdjustmentEntry from the current Invoice.
        /// </summary>
        public virtual void DeleteFromInvoice(IInvoiceDistributionModel invoice)
        {
            // An entry never saved has no rows on the invoice to remove.
            if (_sheet == null) return;

            var bd = _sheet.Billing_Decision;
            if (bd == null) return;

            // Rows are deleted sheet entry first, then its tax rows, then the billing decision,
            // all through the decision read before any delete.
            var se = bd.SheetEntry;
            if (se.DataSourceRow != null)
                se.DataSourceRow.Delete();

            foreach (var taxingAuthority in bd.BillingDecisionTaxingAuthorities)
                if (taxingAuthority.DataSourceRow != null)
                    taxingAuthority.DataSourceRow.Delete();

            if (bd.DataSourceRow != null)
                bd.DataSourceRow.Delete();

            _sheet = null;

            // The invoice caches derived totals, which are stale once these rows are gone.
            invoice.CachedValues.Clear();
            invoice.IsDirty = true;
        }

        /// <summary>
        /// Save this ProgressAdjustmentEntry to the current Invoice.
        /// </summary>
        public virtual void SaveToInvoice(InvoiceModel invoice)
        {
            // if all the values are null, then the user wishes to clear/delete
            // the progress adjustment, so simply remove it from the invoice.
            if (AllValuesCleared())
            {
                // Deleting an entry that was never saved is a no-op, so clearing a blank input row
                // just returns.
                DeleteFromInvoice(invoice);
                return;
            }

            // With no backing sheet entry a new one is added; otherwise the existing sheet entry
            // and billing decision are updated in place.
            if (_sheet == null)
            {
                _sheet = AddNewSheetEntry(invoice, ClientKEY, EngagementKEY, ProjectKEY, ActivityKEY,
                    StaffKEY, invoice.InvoiceKEY, Amount, SheetEntryType, false);
            }
            else
            {
                // This branch expects the sheet to have a billing decision and throws if it has
                // none.
                var bd = _sheet.Billing_Decision;
                var se = bd.SheetEntry;
                se.ClientKEY = ClientKEY;
                se.EngagementKEY = EngagementKEY;
                se.ProjectKEY = ProjectKEY;
                se.ActivityKEY = ActivityKEY;
                se.StaffKEY = StaffKEY;
                // The staff may have changed, so the old staff billing rate is dropped.
                se.StaffBillingRateKEY = null;

                bd.BillAmount = Amount;

                // Old tax rows are deleted before FinishDefaultingBillingDecisionData builds them
                // again for the new keys and amount.
                foreach (var taxingAuthority in bd.BillingDecisionTaxingAuthorities)
                    if (taxingAuthority.DataSourceRow != null)
                        taxingAuthority.DataSourceRow.Delete();

                FinishDefaultingBillingDecisionData(bd.Invoice, se, bd);

                // The invoice totals must be recomputed after the amount or keys change.
                invoice.ClearCachedValues();
                invoice.IsDirty = true;
            }
        }


        /// <summary>
        /// Performs the grunt work needed to add a new sheet entry and billing decision
        /// to a specified invoice.
        /// </summary>
        /// <param name="invoice">Invoice to attach the new sheet and billing decision to</param>
        /// <param name="clientKEY">Client contact the entry will be made against.</param>
        /// <param name="engagementKEY">Engagement the entry will be made against.</param>
        /// <param name="projectKEY">Project the entry will be made against.</param>
        /// <param name="activityKEY">Activity being performed by the specified staff member.</param>
        /// <param name="staffKEY">The staff member who is performing the described work.</param>
        /// <param name="invoiceKEY">Invoice the entry will be billed on.</param>
        /// <param name="amount">Amount to be billed.</param>
        /// <param name="sheetEntryType">Type of entry this sheet represents.</param>
        /// <param name="recurringBill">If the billing decision is for a recurring bill.</param>
        /// <returns>Newly added SheetEntryModel.</returns>
        public static SheetEntryModel AddNewSheetEntry(
            InvoiceModel invoice, int? clientKEY, int? engagementKEY, int? projectKEY, int? activityKEY, int? staffKEY,
            int? invoiceKEY, decimal? amount, SheetEntryType sheetEntryType, bool recurringBill)
        {
            // The new rows go into the same DataSet as the invoice row, so the invoice must
            // already be attached to a table.
            DataSet ds = invoice.DataSourceRow.Table.DataSet;
            var sheetTable = ds.Tables["Sheet_Entry"];
            DataRow drnew = sheetTable.NewRow();

            var sheetEntry = new SheetEntryModel(drnew, null);
            // The key comes from the data service, not from the DataTable, so it is known before
            // the row is added.
            sheetEntry.SheetEntryKEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
            sheetEntry.ClientKEY = clientKEY;
            sheetEntry.EngagementKEY = engagementKEY;
            sheetEntry.ProjectKEY = projectKEY;
            sheetEntry.ActivityKEY = activityKEY;
            sheetEntry.StaffKEY = staffKEY;
            sheetEntry.SheetEntryType = sheetEntryType;
            sheetEntry.AmountIsOverridden = false;
            sheetEntry.BillerNote = string.Empty;
            sheetEntry.Comment = string.Empty;
            sheetEntry.EntryDate = invoice.EntryDate;
            sheetEntry.SheetDate = sheetEntry.EntryDate;
            // The sheet row is added before the billing decision that refers to its key.
            sheetTable.Rows.Add(drnew);

            var billingDecisionTable = ds.Tables["Billing_Decision"];
            DataRow bdrnew = billingDecisionTable.NewRow();

            var billingDecision = new BillingDecisionModel(bdrnew, null);
            billingDecision.BillingDecisionGuid = Guid.NewGuid();
            // Throws InvalidOperationException when invoiceKEY is null; a billing decision always
            // needs an invoice.
            billingDecision.InvoiceKEY = invoiceKEY.Value;
            billingDecision.SheetEntryKEY = sheetEntry.SheetEntryKEY;
            billingDecision.UnitsClosed = 0.0m;
            billingDecision.Discount = 0.0m;
            billingDecision.Surcharge = 0.0m;
            billingDecision.BillAmount = amount;
            billingDecision.RecurringBill = recurringBill;
            billingDecisionTable.Rows.Add(bdrnew);

            // This runs only after both rows are in their tables, because the related sheet data
            // it loads is found through them.
            FinishDefaultingBillingDecisionData(invoice, sheetEntry, billingDecision);

            invoice.ClearCachedValues();
            invoice.IsDirty = true;

            return sheetEntry;
        }

        internal SheetEntryModel SheetEntryModel
        {
            get { return _sheet; }
        }

        #endregion

        internal SheetEntryType SheetEntryType
        {
            // Reads as Time while the field has never been set.
            get { return GetValue_Enum<SheetEntryType>("SheetEntryType", SheetEntryType.TimeEntry, FieldLocation.Local); }
            set { SetValue_Enum<SheetEntryType>("SheetEntryType", value, FieldLocation.Local); }
        }

        #region Private Methods

        /// <summary>
        /// Copies the key and id pairs from the sheet so that the input shows the existing values.
        /// </summary>
        private void InitializeKeysAndIds(SheetEntryModel fromSheet)
        {
            ClientKEY = fromSheet.ClientKEY;
            ClientId = fromSheet.ClientId;
            EngagementKEY = fromSheet.EngagementKEY;
            EngagementId = fromSheet.EngagementTemplateId;
            ProjectKEY = fromSheet.ProjectKEY;
            ProjectId = fromSheet.ProjectTemplateId;
            ActivityKEY = fromSheet.ActivityKEY;
            ActivityId = fromSheet.ActivityId;
            StaffKEY = fromSheet.StaffKEY;
            StaffId = fromSheet.StaffId;
        }

        private static void FinishDefaultingBillingDecisionData(InvoiceModel invoice, SheetEntryModel sheetEntry, BillingDecisionModel billingDecision)
        {
            // populates the tax-related data
            invoice.LoadRelatedSheetEntryData(sheetEntry);

            // Taxes are set up only after the related sheet data, which includes the tax data, is
            // loaded.
            billingDecision.InitializeTaxes();
        }

        /// <summary>
        /// Client is not checked, so an entry counts as cleared even when ClientKEY is still set.
        /// </summary>
        private bool AllValuesCleared()
        {
            return EngagementKEY == null
                   && ProjectKEY == null
                   && ActivityKEY == null
                   && StaffKEY == null
                   && Amount == null;
        }
        #endregion
    }
}
