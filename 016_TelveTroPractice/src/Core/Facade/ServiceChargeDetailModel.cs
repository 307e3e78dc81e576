/*
 * Wraps one ledger-entry service-charge DataRow as an editable detail line under a parent summary
 * model, reading most values straight from the row's columns. Setting Amount checks the range,
 * writes through AmountCore into the row, raises PropertyChanged for "Amount" and then calls the
 * parent's ChildAppliedAmountChanged so the summary total is recomputed. The parent can also write
 * AmountCore directly, which updates the row and notifies without calling back into the parent.
 * The description text is chosen once in the constructor as a deferred getter, so it is formatted
 * again on every read of Description.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade
{
    public class ServiceChargeDetailModel : IServiceChargeDetailModel, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly DataRow _ledgerEntryServiceChargeRow;
        private readonly IServiceChargeSummaryModel _parent;
        /// <summary>
        /// Shared by every instance; it goes up by one for each handler added to PropertyChanged
        /// and down by one for each handler removed, using Interlocked so concurrent subscriptions
        /// on different instances don't lose counts.
        /// </summary>
        private static int registrationCount = 0;

        public ServiceChargeDetailModel(IServiceChargeSummaryModel parent, DataRow ledgerEntryServiceChargeRow, string descriptionOrKey)
        {
            _ledgerEntryServiceChargeRow = ledgerEntryServiceChargeRow;
            _parent = parent;
            // Must run after the row is stored, because the empty-key branch reads LedgerEntryType
            // from the row to choose between the invoice and non-invoice description.
            SetDescriptionGetter(descriptionOrKey);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged += value;
                System.Threading.Interlocked.Increment(ref registrationCount);
            }
            remove
            {
                _propertyChanged -= value;
                System.Threading.Interlocked.Decrement(ref registrationCount);
            }
        }
        /// <summary>
        /// Holds no row data; the parent's DistributeAmount fills it and then copies it into
        /// AmountCore.
        /// </summary>
        public decimal ProposedAmount { get; set; }

        public decimal CalculatedAmount
        {
            get
            {
                return (decimal) _ledgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.CalculatedAmount];
            }
        }

        public bool IsAdjustment
        {
            // A detail is an adjustment when its service-charge ledger entry key equals its
            // past-due ledger entry key, e.g. both 120; both columns are unboxed as int, so DBNull
            // in either throws InvalidCastException.
            get { return (int) _ledgerEntryServiceChargeRow[Fields.ServiceChargeLedgerEntryKey.Name] == (int) _ledgerEntryServiceChargeRow[Fields.PastDueLedgerEntryKey.Name]; }
        }

        public int EntryNumber
        {
            get
            {
                return (int)_ledgerEntryServiceChargeRow["entry_number"];
            }
        }

        public DataRow LedgerEntryServiceChargeRow { get { return _ledgerEntryServiceChargeRow; } }
        public IServiceChargeSummaryModel Parent { get { return _parent; } }
        public string Reference { get { return (string)_ledgerEntryServiceChargeRow[Fields.Reference.Name]; } }
        public int LedgerEntryTypeKey { get { return (int)_ledgerEntryServiceChargeRow[Fields.LedgerEntryTypeKey.Name]; } }

        public string Description
        {
            get
            {
                return DescriptionGetter.Invoke();
            }
        }

        /// <summary>
        /// Assigned once by SetDescriptionGetter during construction; Description invokes it on
        /// each read, so glossary and culture lookups use the settings in force at read time.
        /// </summary>
        private Func<string> DescriptionGetter { get; set; }

        private void SetDescriptionGetter(string descriptionKey)
        {
            // "Imported", "Maximum" and "Minimum" select resource formats filled with the singular
            // glossary term for the default job; null or empty builds text from the ledger entry
            // type; any other string is shown as given.
            if (descriptionKey == "Imported")
            {
                DescriptionGetter = () => StringFormatter.Format(FacadeStrings.ServiceCharge_GridChildRow_DescriptionCellValue_Imported, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.DefaultJob, null, null).Singular);
            }
            else if (descriptionKey == "Maximum")
            {
                DescriptionGetter = () => StringFormatter.Format(FacadeStrings.ServiceCharge_GridChildRow_DescriptionCellValue_Maximum, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.DefaultJob, null, null).Singular);
            }
            else if (descriptionKey == "Minimum")
            {
                DescriptionGetter = () => StringFormatter.Format(FacadeStrings.ServiceCharge_GridChildRow_DescriptionCellValue_Minimum, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.DefaultJob, null, null).Singular);
            }
            else if (string.IsNullOrEmpty(descriptionKey))
            {
                // The type is read here once to choose the branch, and the lambdas read it again
                // on each call; for an invoice with entry number 42 the text combines the
                // translated type name with 42 formatted for the current culture.
                if (LedgerEntryType == LedgerEntryType.Invoice)
                {
                    DescriptionGetter = () =>
                    {
                        return StringFormatter.Format(FacadeStrings.ServiceChargeDetailModel_InvoiceDescription, DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, LedgerEntryType), Formatter.FormatInteger(EntryNumber, Formatter.CurrentCulture, false));
                    };
                }
                else
                {
                    DescriptionGetter = () => DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, LedgerEntryType);
                }
            }
            else
            {
                DescriptionGetter = () => descriptionKey;
            }
        }

        public LedgerEntryType LedgerEntryType
        {
            get
            {
                return (LedgerEntryType)_ledgerEntryServiceChargeRow[Fields.LedgerEntryTypeKey.Name];
            }
        }

        public DateTime EntryDate { get { return (DateTime) _ledgerEntryServiceChargeRow[Fields.EntryDate.Name]; } }
        public DateTime DueDate { get { return (DateTime)_ledgerEntryServiceChargeRow[Fields.DueDate.Name]; } }
        public decimal PostedOpenAmount { get { return (decimal)_ledgerEntryServiceChargeRow[Fields.PostedOpenAmount.Name]; } }
        public int PastDueLedgerEntryKey { get { return (int)_ledgerEntryServiceChargeRow[Fields.PastDueLedgerEntryKey.Name]; } }

        public decimal Amount
        {
            get
            {
                return AmountCore;
            }
            set
            {
                // Adjustments may go negative down to -9999999.99; other details are held between
                // 0 and 9999999.99 by MathInPractice.InRange.
                var minimum = IsAdjustment ? -9999999.99M : 0M;
                if (!MathInPractice.InRange(value, minimum, 9999999.99M))
                {
                    throw new InvalidOperationException(StringFormatter.Format(FacadeStrings.ServiceChargeSummaryModel_InvalidAmountMessage, Formatter.FormatCurrencyWithoutSymbol(0M, Formatter.CurrentCulture, null), Formatter.FormatCurrencyWithoutSymbol(9999999.99M, Formatter.CurrentCulture, null)));
                }
                // Only a real change writes the row and tells the parent; because
                // ChildAppliedAmountChanged zeroes adjustment amounts, setting an adjustment to
                // 5.00 writes 5.00 and then sees the parent set it back to 0.
                if (Amount != value)
                {
                    AmountCore = value;
                    Parent.ChildAppliedAmountChanged();
                }
            }
        }

        /// <summary>
        /// Raw accessor with no range check and no parent callback, which lets the summary model
        /// push amounts down without re-entering ChildAppliedAmountChanged.
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        public decimal AmountCore
        {
            get
            {
                return (decimal) _ledgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.Amount];
            }
            set
            {
                if (value != AmountCore)
                {
                    _ledgerEntryServiceChargeRow[Fields.Amount.Name] = value;
                    // Notifies under "Amount", the bound property, since this one is marked
                    // non-bindable.
                    OnPropertyChanged("Amount");
                }
            }
        }

        public void UpdateLedgerEntryKey(int ledgerEntryKey)
        {
            //If is adjustment, then pastDueLEntryKey reflects key we are setting from LEntryPosting. Need that entryKey to update
            if (IsAdjustment) LedgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.PastDueLedgerEntryKey] = ledgerEntryKey;

            // The service-charge key is always overwritten; for an adjustment both keys receive
            // the same value, so IsAdjustment stays true after the update.
            LedgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey] = ledgerEntryKey;
        }

        public bool IsOverridden
        {
            get
            {
                // True when the stored amount differs from the row's calculated amount, e.g. 10.00
                // stored against 12.50 calculated.
                return Amount != CalculatedAmount;
            }
        }

        #region INotifyPropertyChanged Members

        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first keeps a concurrent remove from nulling it
            // between the null check and the call.
            var handler = _propertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
