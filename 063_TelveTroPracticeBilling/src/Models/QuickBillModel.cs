/*
 * Holds one quick-bill line for a client, engagement and project. It combines the invoice totals
 * with the sheet entries shown under that line. SetDataSourceRowsForModels points the three
 * internal models at the rows of a chosen sheet entry, and the display properties read from those
 * rows. Invoice must be set before the amount properties return anything. Otherwise they give zero
 * or null and their setters do nothing. Every amount goes through InvoiceModel over the billing
 * decisions built from SheetEntries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelveTro.Practice.Billing.Models
{
    public class QuickBillModel
    {
        InvoiceModel _invoice;
        /// <summary>
        /// These three models are created empty here and only receive rows through
        /// SetDataSourceRowsForModels.
        /// </summary>
        readonly EngagementModel _engagement = new EngagementModel();
        readonly ClientModel _client = new ClientModel();
        readonly ProjectModel _project = new ProjectModel();
        readonly BindingList<QuickBillSheetModel> _sheetEntries = new BindingList<QuickBillSheetModel>();
        /// <summary>
        /// Filled lazily by the BillingDecisions property and then kept.
        /// </summary>
        List<IBillingDecision> _billingDecisions;

        public string ID
        {
            get
            {
                if (_client != null)
                    return _client.ClientId;
                return string.Empty;
            }
        }

        public string Sort
        {
            get
            {
                if (_client != null)
                    return _client.GalsaVelscription;
                return string.Empty;
            }
        }

        public string EngTemplId
        {
            get
            {
                if (_engagement != null)
                    return _engagement.EngagementTemplateId;
                return string.Empty;
            }
        }

        public string EngTemplDesc
        {
            get
            {
                if (_engagement != null)
                    return _engagement.Description;
                return string.Empty;
            }
        }

        public int? ProjectNumber
        {
            get
            {
                // Returns null when the project key is 0 or below, for example when no project row
                // is attached. Otherwise it returns the project number.
                return _project != null && _project.ProjectKEY > 0 ? (int?) _project.ProjectNumber : null;
            }
        }

        public string ProjTemplId
        {
            get
            {
                if (_project != null)
                    return _project.ProjectTemplateId;
                return string.Empty;
            }
        }

        public string ProjectDescription
        {
            get
            {
                if (_project != null)
                    return _project.Description;
                return string.Empty;
            }
        }

        public DateTime? ProjDueDate
        {
            get
            {
                return _project != null ? _project.CurrentDueDate : null;
            }
        }

        public decimal WipAmt
        {
            get
            {
                // Asks the invoice for the WIP total across the billing decisions and passes that
                // total through InvoiceModel.GetAsDecimal. Without an invoice the result is zero.
                if (_invoice != null)
                    return
                        InvoiceModel.GetAsDecimal(_invoice.CalculateTotalAmount(InvoiceMethodType.Total,
                                                                                InvoiceAmountType.Wip, BillingDecisions));
                return decimal.Zero;
            }
        }

        public decimal? Billed
        {
            get
            {
                if (_invoice != null)
                    return _invoice.CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Billed,
                                                         BillingDecisions);
                return null;
            }
            set
            {
                // Hands the whole billed figure to the invoice, which spreads it over the billing
                // decisions.
                if (_invoice != null)
                    _invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Total, InvoiceAmountType.Billed, value,
                                                                BillingDecisions);
            }
        }

        public decimal? Adjusted
        {
            get
            {
                if (_invoice != null)
                    return _invoice.CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Adjusted,
                                                         BillingDecisions);
                return null;
            }
            set
            {
                if (_invoice != null)
                {
                    // Sets a carryover rather than an adjusted amount: carryover = WIP − billed +
                    // adjustment, with a null billed or adjustment counted as 0. For example, WIP
                    // 500, billed 300 and adjustment 50 give a carryover of 250, which is then
                    // spread over the decisions.
                    decimal? carryover = WipAmt - (Billed.GetValueOrDefault()) + (value.GetValueOrDefault());
                    _invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Total, InvoiceAmountType.Carryover,
                                                                carryover, BillingDecisions);
                }
            }
        }

        public decimal? CarryOver
        {
            get
            {
                if (_invoice != null)
                    return _invoice.CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Carryover,
                                                         BillingDecisions);
                return null;
            }
        }

        public InvoiceModel Invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }

        #region CHILD MODELS

        public BindingList<QuickBillSheetModel> SheetEntries
        {
            get { return _sheetEntries; }
        }

        #endregion

        /// <summary>
        /// Copies the client, engagement and project rows from the sheet entry into the internal
        /// models, so ID, Sort and the project fields show that entry's parents.
        /// </summary>
        public void SetDataSourceRowsForModels(SheetEntryModel sheetEntry)
        {
            _client.DataSourceRow = sheetEntry.Client.DataSourceRow;
            _engagement.DataSourceRow = sheetEntry.Engagement.DataSourceRow;
            _project.DataSourceRow = sheetEntry.Project.DataSourceRow;
        }

        /// <summary>
        /// The list is built on the first read from the sheet entries present at that moment and is
        /// kept afterwards. Entries added to SheetEntries later are not included.
        /// </summary>
        List<IBillingDecision> BillingDecisions
        {
            get
            {
                if (_billingDecisions != null)
                    return _billingDecisions;

                _billingDecisions = new List<IBillingDecision>();

                foreach (QuickBillSheetModel p in _sheetEntries)
                {
                    // Each decision wraps the row of the entry's billing decision and is built
                    // with a null data service.
                    _billingDecisions.Add(new BillingDecisionModel(p.SheetEntry.Billing_Decision.DataSourceRow, null));
                }

                return _billingDecisions;
            }
        }
    }
}
