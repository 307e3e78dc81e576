/*
 * Groups the detail models for one service charge under a summary DataRow and keeps the row's
 * amount consistent with those details. Callers add details to the ServiceChargeDetails binding
 * list; the client header properties read from the first detail's row, so they need at least one
 * detail. Editing a detail calls ChildAppliedAmountChanged, which zeroes adjustment details and
 * adds up the others into the summary amount. Setting Amount on the summary either restores every
 * detail to its calculated amount or spreads the new total over the non-adjustment details in
 * proportion to their posted open amounts, then corrects cent rounding.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    public class ServiceChargeSummaryModel : IServiceChargeSummaryModel, INotifyPropertyChanged
    {
        private readonly DataRow _serviceChargeRow;
        /// <summary>
        /// Order matters: the header properties read element 0 and DistributeAmount walks the list
        /// front to back.
        /// </summary>
        private readonly BindingList<IServiceChargeDetailModel> _serviceChargeDetails = new BindingList<IServiceChargeDetailModel>();
        private bool _selected;

        public ServiceChargeSummaryModel(DataRow serviceChargeRow)
        {
            _serviceChargeRow = serviceChargeRow;
        }

        public DataRow ServiceChargeRow { get { return _serviceChargeRow; } }

        public int? PostedStaffKey
        {
            get
            {
                // The column may hold DBNull, so the type test yields null in that case instead of
                // failing on the cast.
                return _serviceChargeRow[Fields.PostedStaffKey.Name] is int ? (int?)_serviceChargeRow[Fields.PostedStaffKey.Name] : null;
            }
            set
            {
                // Assigning null is ignored; a non-null key records the same staff member as
                // poster and approver and sets both dates to today's date with no time part.
                if (value != null)
                {
                    var today = DateTime.Today;
                    _serviceChargeRow[Fields.PostedStaffKey.Name] = value.Value;
                    _serviceChargeRow[Fields.ApprovedStaffKey.Name] = value.Value;
                    _serviceChargeRow[Fields.ApprovedDate.Name] = today;
                    _serviceChargeRow[Fields.PostedDate.Name] = today;
                }
            }
        }

        public bool IsOverridden
        {
            get
            {
                // Compares against the sum of the details' calculated amounts, not against the
                // row's own calculated amount column that the Amount setter uses.
                return Amount != ServiceChargeDetails.Sum(x => x.CalculatedAmount);
            }
        }

        public System.Data.DataRow DataRow { get { return _serviceChargeRow; } }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// With no details added, these indexers throw ArgumentOutOfRangeException; only
        /// ClientManagerStaffId tolerates DBNull, returning an empty string.
        /// </summary>
        public string ClientId { get { return (string)ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.ClientClientId.Name]; } }
        public string GalsaVelscription { get { return (string)ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.GalsaVelscription.Name]; } }
        public string ClientOfficeId { get { return (string)ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.ClientOfficeOfficeId.Name]; } }
        public string ClientPartnerStaffId { get { return (string)ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.ClientPartnerStaffStaffId.Name]; } }
        public string ClientManagerStaffId
        {
            get
            {
                return ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.ClientManagerStaffStaffId.Name] != DBNull.Value ?
                    (string)ServiceChargeDetails[0].LedgerEntryServiceChargeRow[Fields.ClientManagerStaffStaffId.Name] : string.Empty;
            }
        }
        
        public decimal PostedOpenAmount
        {
            get
            {
                decimal postedOpenAmount = 0.00M;
                // Each item is cast to the concrete ServiceChargeDetailModel, so every entry in
                // the list has to be of that type.
                foreach (ServiceChargeDetailModel detail in _serviceChargeDetails)
                {
                    postedOpenAmount += detail.PostedOpenAmount;
                }
                return postedOpenAmount;
            }
        }
        /// <summary>
        /// Writes the row and raises "Amount" on every set, even for an unchanged value, unlike the
        /// detail's AmountCore.
        /// </summary>
        private decimal AmountCore
        {
            get
            {
                return (decimal)_serviceChargeRow["amount"];
            }
            set
            {
                _serviceChargeRow["amount"] = value;
                OnPropertyChanged("Amount");
            }
        }

        #region IServiceChargeSummaryModel Members

        public decimal Amount
        {
            get
            {
                return AmountCore;
            }
            set
            {
                // Unlike a detail, the summary accepts no negative amount.
                if (!MathInPractice.InRange(value, 0M, 9999999.99M))
                {
                    throw new InvalidOperationException(StringFormatter.Format(FacadeStrings.ServiceChargeSummaryModel_InvalidAmountMessage, Formatter.FormatCurrencyWithoutSymbol(0M, Formatter.CurrentCulture, null), Formatter.FormatCurrencyWithoutSymbol(9999999.99M, Formatter.CurrentCulture, null)));
                }
                // An unchanged value returns early, so details are not redistributed.
                if (Amount == value)
                {
                    return;
                }
                // Entering the row's calculated total again resets each detail to its own
                // calculated amount through AmountCore, skipping the per-detail parent callback,
                // e.g. details overridden to 70/30 return to calculated 60/40 when the total is
                // set back to 100.00.
                if (value == CalculatedAmount)
                {
                    foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
                    {
                        detail.AmountCore = detail.CalculatedAmount;
                    }
                    AmountCore = CalculatedAmount;
                }
                else
                {
                    // The summary row is written first; DistributeAmount only writes detail
                    // amounts, so the summary keeps value even when there is no non-adjustment
                    // detail and nothing gets distributed.
                    AmountCore = value;
                    DistributeAmount(value);
                }
            }
        }

        public decimal CalculatedAmount
        {
            get
            {
                return (decimal) _serviceChargeRow[Fields.CalculatedAmount.Name];
            }
        }

        public string PostedStaffId
        {
            get
            {
                return (string)_serviceChargeRow[Fields.PostedStaffStaffId.Name];
            }
        }

        public BindingList<IServiceChargeDetailModel> ServiceChargeDetails
        {
            get { return _serviceChargeDetails; }
        }

        public void ChildAppliedAmountChanged()
        {
            // Adjustment details are forced to 0 and left out of the sum, so details of 30.00 and
            // 20.00 plus an adjustment of 5.00 give a summary of 50.00 and leave the adjustment at
            // 0.
            decimal amount = 0.00M;
            foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
            {
                if (detail.IsAdjustment)
                    detail.AmountCore = 0;
                else
                    amount += detail.AmountCore;
            }
            AmountCore = amount;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// The first pass sums calculated amounts over all details, and open amounts and a count
        /// over non-adjustment details only, and zeroes each adjustment's proposal.
        /// </summary>
        private void DistributeAmount(decimal value)
        {
            int detailsCount = 0;
            decimal totalAppliedAmount = 0.00M;
            decimal totalOpenAmount = 0.00M;
            foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
            {
                totalAppliedAmount += detail.CalculatedAmount;
                if (!detail.IsAdjustment)
                {
                    totalOpenAmount += detail.PostedOpenAmount;
                    detailsCount++;
                }
                else
                {
                    detail.ProposedAmount = 0.00M;
                }
            }
            if (detailsCount > 0)
            {
                decimal totalProposedAmount = 0.00M;

                //calculate proposed amounts based on the overridden amount value
                foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
                {
                    // When value equals the sum of the details' calculated amounts, every detail,
                    // adjustments included, gets its calculated amount back.
                    if (totalAppliedAmount == value)
                    {   //reset all detail amounts back to calculated amounts
                        detail.ProposedAmount = detail.CalculatedAmount;
                        totalProposedAmount += detail.CalculatedAmount;
                    }
                    else if (!detail.IsAdjustment)
                    {   //distribute overridden amount across non-adjustment applications
                        // Divides by the open total of the non-adjustment details, and
                        // throws DivideByZeroException when that total is 0.
                        decimal calculatedAmount = Math.Round(detail.PostedOpenAmount / totalOpenAmount * value, 2, MidpointRounding.AwayFromZero);
                        // With value 100.00 and open amounts 10, 10 and 10, each share is
                        // 33.333... rounded to 33.33, leaving the proposals at 99.99 for the next
                        // loop to settle.
                        detail.ProposedAmount = calculatedAmount;
                        totalProposedAmount += calculatedAmount;
                    }
                }

                //need to fix the rounding problems that distribution can cause
                foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
                {
                    // All penny differences land on the first non-adjustment detail, since the loop
                    // brings the sum to the target before moving on.
                    if (detail.IsAdjustment)
                        continue;
                    // Moves one cent at a time toward value; in the 99.99 example the first
                    // non-adjustment detail rises from 33.33 to 33.34.
                    while (totalProposedAmount != value)
                    {
                        if (totalProposedAmount < value)
                        {
                            detail.ProposedAmount += .01M;
                            totalProposedAmount += .01M;
                        }
                        else
                        {
                            detail.ProposedAmount -= .01M;
                            totalProposedAmount -= .01M;
                        }
                    }
                }

                //update calculated amounts and proposed amounts for service charge applications
                foreach (IServiceChargeDetailModel detail in ServiceChargeDetails)
                {
                    // Writing through AmountCore lets each detail notify "Amount" without calling
                    // ChildAppliedAmountChanged; adjustments receive 0 unless the reset branch
                    // gave them their calculated amount.
                    detail.AmountCore = detail.ProposedAmount;
                }
            }
        }
    }
}
