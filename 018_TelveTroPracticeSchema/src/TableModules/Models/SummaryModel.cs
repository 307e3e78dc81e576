/*
 * Presents a group of detail models as one row. OriginalAmount, Balance and AppliedAmount are sums
 * over SummaryDetails, while the descriptive properties are read live from the single detail
 * passed in at construction. Setting AppliedAmount checks the value against the summed balance,
 * resets every detail, then hands the value to AppliedAmountDistributor to spread across the
 * details.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class SummaryModel
    {
        /// <summary>
        /// Source of every descriptive property below; adding or removing items in SummaryDetails
        /// does not affect them.
        /// </summary>
        private readonly IDetailModel _detailToCopyPropertiesFrom;
        private readonly IFormatProvider _formatProvider;

        [NotNull]
        private readonly LedgerEntryApplicationModel _parent;

        [NotNull]
        private readonly BindingList<IDetailModel> _detailRows = new BindingList<IDetailModel>();

        public SummaryModel([NotNull] LedgerEntryApplicationModel parent, [NotNull] IDetailModel detailToCopyPropertiesFrom, [NotNull] IFormatProvider formatProvider)
        {
            _parent = parent;
            _detailToCopyPropertiesFrom = detailToCopyPropertiesFrom;
            _formatProvider = formatProvider;
        }

        [NotNull]
        public LedgerEntryApplicationModel Parent
        {
            get { return _parent; }
        }

        [NotNull]
        public BindingList<IDetailModel> SummaryDetails
        {
            get { return _detailRows; }
        }

        public decimal OriginalAmount
        {
            // Summing as decimal? and falling back to 0m gives zero for an empty list.
            get { return SummaryDetails.AsQueryable().Sum(sdm => (decimal?)(sdm.OriginalAmount)) ?? 0m; }
        }

        public decimal Balance
        {
            get { return SummaryDetails.AsQueryable().Sum(sdm => (decimal?)(sdm.Balance)) ?? 0m; }
        }

        public bool AppliedAmountIsReadOnly
        {
            get
            {
                // All is true for an empty list, so a summary with no details reports its applied
                // amount as read-only.
                return SummaryDetails.All(detail => detail.AppliedAmountIsReadOnly);
            }
        }

        public decimal AppliedAmount
        {
            get { return SummaryDetails.AsQueryable().Sum(sdm => (decimal?)(sdm.AppliedAmount)) ?? 0m; }
            set
            {
                // Only magnitudes are compared, and zero always passes. Example: with Balance 100,
                // 80 and -80 pass but 150 throws; with Balance -100, 80 also passes.
                if (value != 0 && Math.Abs(value) > Math.Abs(Balance))
                {
                    // throw exception so parent is aware that the model is trying to distribute too much
                    throw new InvalidOperationException("The applied amount must be between " + Formatter.FormatCurrency(0m, _formatProvider)
                                                        + " and the available balance of " + Formatter.FormatCurrency(Balance, _formatProvider));
                }

                // A value that fails the check above throws before any detail is touched.
                // Otherwise every detail gets SafeAppliedAmountReset before the new value is
                // distributed.
                foreach (IDetailModel detailModel in _detailRows)
                {
                    detailModel.SafeAppliedAmountReset();
                }

                AppliedAmountDistributor.Distribute(value, _detailRows, _formatProvider);
            }
        }

        public string StaffId
        {
            get { return _detailToCopyPropertiesFrom.StaffId; }
        }

        public string InvoiceComponent
        {
            get { return _detailToCopyPropertiesFrom.InvoiceComponent; }
        }

        public string ClientId
        {
            get { return _detailToCopyPropertiesFrom.ClientId; }
        }

        public string EngagementTemplateId
        {
            get { return _detailToCopyPropertiesFrom.EngagementTemplateId; }
        }

        public string ProjectTemplateId
        {
            get { return _detailToCopyPropertiesFrom.ProjectTemplateId; }
        }

        public string ActivityId
        {
            get { return _detailToCopyPropertiesFrom.ActivityId; }
        }

        public string EntryType
        {
            get { return _detailToCopyPropertiesFrom.EntryType; }
        }

        public string ActivityMethod
        {
            get { return _detailToCopyPropertiesFrom.ActivityMethod; }
        }

        public DateTime EntryDate
        {
            get { return _detailToCopyPropertiesFrom.EntryDate; }
        }

        public string TaxingAuthorityDescription
        {
            get { return _detailToCopyPropertiesFrom.TaxingAuthorityDescription; }
        }
    }
}
