/*
 * Presents one sheet entry as a quick-bill grid row. It reads through SheetEntry to the entry's
 * engagement, project, activity, staff, billing view and billing decision. Every member checks
 * whether a sheet is attached and falls back to an empty string, zero, null or the current time if
 * none is. Billed and Adjusted write back to the entry's billing decision, and the QuickBillModel
 * totals read that decision.
 */
using System;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
    public class QuickBillSheetModel
    {
        SheetEntryModel _sheet;

        public string Staff
        {
            get
            {
                if (_sheet != null)
                    return _sheet.StaffId;
                return string.Empty;
            }
        }

        public string EngTemplId
        {
            get
            {
                if (_sheet != null)
                    return _sheet.EngagementTemplateId;
                return string.Empty;
            }
        }

        public string EngDescription
        {
            get
            {
                if (_sheet != null)
                    return _sheet.Engagement.Description;
                return string.Empty;
            }
        }

        public string ProjTemplId
        {
            get
            {
                if (_sheet != null)
                    return _sheet.ProjectTemplateId;
                return string.Empty;
            }
        }

        public string ProjectDescription
        {
            get
            {
                if (_sheet != null)
                    return _sheet.Project.Description;
                return string.Empty;
            }
        }

        public string Activity
        {
            get
            {
                if (_sheet != null)
                    return _sheet.ActivityId;
                return string.Empty;
            }
        }

        public string ActivityDescription
        {
            get
            {
                if (_sheet != null)
                    return _sheet.Activity.Description;
                return string.Empty;
            }
        }

        public DateTime Date
        {
            get
            {
                // Falls back to the current local time when there is no sheet or the entry has no
                // date.
                return _sheet != null && _sheet.EntryDate.HasValue ? _sheet.EntryDate.Value : DateTime.Now;
            }
        }

        public decimal? HoursUnits
        {
            get
            {
                // Gives the open units from the billing view. Unlike WIPAmt, it returns null
                // rather than 0 when no sheet is attached.
                return _sheet != null ? _sheet.SheetsInvoiceDetailBillingView.LiveOpenUnits : (decimal?) null;
            }
        }

        public string Rate
        {
            get
            {
                if (_sheet != null)
                    return _sheet.BillingRateDescription;
                return string.Empty;
            }
        }

        public decimal? WIPAmt
        {
            get
            {
                // Gives the open amount from the billing view, or 0 when no sheet is attached.
                return _sheet != null ? _sheet.SheetsInvoiceDetailBillingView.LiveOpenAmount : 0;
            }
        }

        public decimal? Billed
        {
            get
            {
                return _sheet != null ? _sheet.Billing_Decision.BillAmount : 0;
            }
            set
            {
                // Writes straight into the entry's billing decision. Without a sheet the value is
                // dropped.
                if (_sheet != null)
                    _sheet.Billing_Decision.BillAmount = value;
            }
        }

        public decimal? Adjusted
        {
            get
            {
                return _sheet != null ? _sheet.Billing_Decision.Adjustment : 0;
            }
            set
            {
                if (_sheet != null)
                    _sheet.Billing_Decision.Adjustment = value;
            }
        }

        public decimal? CarryOver
        {
            get
            {
                // Shows the decision's carryover only once a bill amount or an adjustment has been
                // entered. Until then the row shows null even if the decision holds a carryover.
                return _sheet != null && (_sheet.Billing_Decision.BillAmount != null ||
                                          _sheet.Billing_Decision.Adjustment != null)
                           ? _sheet.Billing_Decision.Carryover
                           : null;
            }
        }

        public SheetEntryModel SheetEntry
        {
            get { return _sheet; }
            set { _sheet = value; }
        }

        public int SheetEntryKEY
        {
            // Gives 0 when no sheet is attached.
            get { return _sheet != null ? _sheet.SheetEntryKEY : 0; }
        }

        public string Comment
        {
            get { return _sheet != null ? _sheet.Comment : string.Empty; }
        }

        public string BillerNote
        {
            get { return _sheet != null ? _sheet.BillerNote : string.Empty; }
        }
    }
}
