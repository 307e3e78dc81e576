/*
 * Groups several detail billing sheet entries into one row of the billing list and shows their
 * totals and selection as a single bindable item. Totals sit in lazy holders that sum or calculate
 * over the sheets. UpdateAmountTotals and DistributeAmount mark them uninitialized, raise
 * PropertyChanged and then pass the refresh up to the parent invoice model. Setting BillAmount or
 * Adjustment pushes the amount down to the sheets through InvoiceAmountProcessor. Selection is a
 * tri-state derived from the sheets' own flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models {
    /// <summary>
    ///   model for an item in the billing list
    /// </summary>
    public class DetailBillingSheetEntrySummary : DetailBillingSheetEntryBase
    {
        /// <summary>
        /// Set only while DistributeAmount runs, so UpdateAmountTotals calls made during
        /// distribution return at once. The finally block there clears it even when distribution
        /// throws.
        /// </summary>
        bool _ingoreUpdateTotalAmtRequests = false;


        readonly Lazy<System.Windows.Forms.CheckState>                        _selected;
        readonly BindingList<DetailBillingSheetEntry>   _sheets = new BindingList<DetailBillingSheetEntry>();
        readonly Lazy<decimal>                     _liveOpenUnits; 
        readonly Lazy<decimal>                     _liveOpenAmount;
        Lazy<Decimal?>                     _billAmount;
        Lazy<Decimal?>                     _adjustment;
        readonly Lazy<Decimal?>                     _carryOver;        
        InvoiceModelForTETab _parent;


        /// <summary>
        /// Each holder defers its work until first read, so the sums cover the sheets present at
        /// that moment.
        /// </summary>
        public DetailBillingSheetEntrySummary() {
            _selected    = new Lazy<System.Windows.Forms.CheckState>( DetermineSelectedCheckState );
            _liveOpenUnits    = new Lazy<decimal>(                    () => _sheets.Sum(sheet => sheet.LiveOpenUnits)     );
            _liveOpenAmount   = new Lazy<decimal>(                    () => _sheets.Sum(sheet => sheet.LiveOpenAmount)    );
            _billAmount       = new Lazy<decimal?>(                   () => CalculateTotalAmount(InvoiceAmountType.Billed));
            _adjustment       = new Lazy<decimal?>(                   () => CalculateTotalAmount(InvoiceAmountType.Adjusted));
            // Carryover stays null when no sheet has one, and otherwise sums only the sheets that
            // do: carryovers of null, 10 and 5 give 15.
            _carryOver        = new Lazy<decimal?>(                   () => { 
                 decimal? carryOverTotal = null;
                 foreach ( var subSheet in _sheets ) {
                     var carryover = subSheet.Carryover;
                     if ( carryover.HasValue ) {
                         if ( !carryOverTotal.HasValue ) {
                             carryOverTotal = carryover;
                         }
                         else {
                             carryOverTotal += carryover;
                         }
                     }
                 }
                 return carryOverTotal;
             } );
        }


        public System.Windows.Forms.CheckState Selected {
            get {
                return _selected.Value;
            }
            set {
                // Indeterminate is coerced to Unchecked, so assigning it leaves every sheet
                // unselected.
                if ( value==System.Windows.Forms.CheckState.Indeterminate ) {
                    value = System.Windows.Forms.CheckState.Unchecked;
                }
                bool isChecked = false;
                if ( value==System.Windows.Forms.CheckState.Checked ) {
                    isChecked = true;
                }
                
                _selected.Value = value;

                // Pushes the plain checked flag to every sheet, so a later
                // DetermineSelectedCheckState agrees with the value just stored.
                foreach ( var sheet in _sheets ) {
                    sheet.Selected = isChecked;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Selected"));
            }
        }

        public BindingList<DetailBillingSheetEntry> Sheets {
            get { return _sheets;}
        }

        public decimal LiveOpenUnits {
            get { return _liveOpenUnits.Value; }
        }

        public decimal LiveOpenAmount {
            get { return _liveOpenAmount.Value;}
        }

        public decimal?  BillAmount {
            get {
                return _billAmount.Value;
            }
            set {
                this.DistributeAmount(value, ref _billAmount,  InvoiceAmountType.Billed);                
            }
        }

        public decimal?  Adjustment {
            get
            {
                // Once a bill amount exists, the adjustment reads as zero instead of null. Before
                // the bill total has been computed, the raw adjustment value is returned.
                if ( _billAmount.Initialized ) {
                    if ( this._billAmount.Value.HasValue ) {
                        return this._adjustment.Value.GetValueOrDefault();
                    }
                }
                return _adjustment.Value;
            }
            set {
                decimal? amount;
                // The typed adjustment becomes the amount to carry over: open amount minus billed
                // amount plus adjustment. With open 1000, billed 700 and adjustment 50, the value
                // 350 is distributed as a Carryover amount. Clearing the adjustment distributes
                // null as an Adjusted amount.
                if ( value.HasValue ) {
                    decimal liveOpenAmount = LiveOpenAmount;
                    decimal billAmount = BillAmount.GetValueOrDefault();
                    decimal liveOpenAmtMinusBillAmt = liveOpenAmount - billAmount;
                    decimal adjustment = value.GetValueOrDefault();
                    amount = liveOpenAmtMinusBillAmt + adjustment;
                    DistributeAmount( amount, ref _adjustment, InvoiceAmountType.Carryover );
                }
                else {
                    decimal? amountCopy2 = null;
                    DistributeAmount(amountCopy2, ref _adjustment, InvoiceAmountType.Adjusted );
                }

            }
        }

        public decimal? Carryover{
            get { return _carryOver.Value; }
        }

        [Browsable(false)]
        [Bindable(false)]
        public  InvoiceModelForTETab Parent {
            get { return _parent; }
            set { _parent = value; }
        }     

        public void CreateBillingAdjustments()
        {
            decimal vatAmountAdditions = 0;
            if ( this.Parent != null ) {
                this.Parent.CreateBillingAdjustments(null, null, ref vatAmountAdditions );
            }
        }


        /// <summary>
        /// Links the sheet back to this summary before adding it. The selection is marked for
        /// recomputation because the new sheet may turn Checked or Unchecked into Indeterminate.
        /// </summary>
        public void AddSheetEntry( DetailBillingSheetEntry sheet ) {
            sheet.Parent = this;
            ClearCache(false);
            this._sheets.Add(sheet);
            this._selected.Initialized = false;
        }


        /// <summary>
        /// Raises PropertyChanged only when the recomputed state differs from the stored one.
        /// </summary>
        public void UpdateSelected() {
            var current = this._selected.Value;
            var determined = DetermineSelectedCheckState();
            if ( determined != current ) {                
                _selected.Value = determined;
                OnPropertyChanged( new PropertyChangedEventArgs("Selected") );
            }
        }


        /// <summary>
        /// The summary has no sheet model of its own and returns its first sheet's model. An empty
        /// summary throws.
        /// </summary>
        public override SheetEntryModel SheetEntry {
            get {
                if ( _sheets.Count == 0 ) {
                    throw new InvalidOperationException("cannot perform operation without having at least one underlying sheet model");
                }
                return _sheets[0].SheetEntry;
            }
        }


        internal override void ClearCache( bool justAmounts )
        {            
        }

        
        /// <summary>
        /// When nonEditableAmounts is set, the live open units and amount are reset as well; the
        /// bill, adjustment and carryover totals are reset every time. The call does nothing while
        /// the guard flag is held, and it ends by asking the parent to refresh its totals.
        /// </summary>
        internal void UpdateAmountTotals(bool nonEditableAmounts)
        {
            if (this._ingoreUpdateTotalAmtRequests) {
                return;
            }
            if (nonEditableAmounts) {
                this._liveOpenAmount.Initialized = this._liveOpenUnits.Initialized = false;
            }
            this._billAmount.Initialized = this._adjustment.Initialized = this._carryOver.Initialized = false;
            if (nonEditableAmounts) {
                OnPropertyChanged(new PropertyChangedEventArgs("LiveOpenUnits"));
                OnPropertyChanged(new PropertyChangedEventArgs("LiveOpenAmount"));
            }
            OnPropertyChanged(new PropertyChangedEventArgs("BillAmount"));
            OnPropertyChanged(new PropertyChangedEventArgs("Adjustment"));
            OnPropertyChanged(new PropertyChangedEventArgs("Carryover"));

            if ( this.Parent != null ) {
                this.Parent.UpdateAmountTotals();
            }
        }


        /// <summary>
        /// If this is the last entry, the whole summary goes to the parent for removal and the
        /// sheet stays in Sheets. With no parent, nothing changes. Otherwise the entry is removed
        /// and all totals are refreshed, the live open ones included.
        /// </summary>
        internal void RemoveSheetEntry(DetailBillingSheetEntry sheetEntry) {
            if ( Sheets.Count == 1 ) {
                //last one left - remove this summary
                if ( Parent != null ) {
                    Parent.RemoveSummary( this );
                }
            }
            else {
                Sheets.Remove(sheetEntry);
                this.UpdateAmountTotals( true );
            }            
        }


        ICollection<IBillingDecision> GetBillingDecisions() {
            var value = new TelveTro.Common.CollectionAsBaseType<DetailBillingSheetEntry, IBillingDecision>(this._sheets);            
            return value;
        }
        

        /// <summary>
        /// Asks InvoiceAmountProcessor for the Total of the given amount type over the sheets,
        /// viewed as IBillingDecision, in the context of the parent. Unlike DistributeAmount, this
        /// path does not require a parent.
        /// </summary>
        Decimal? CalculateTotalAmount(InvoiceAmountType invoiceAmountType)
        {            
            var calculator = new InvoiceAmountProcessor(GetBillingDecisions);
            return calculator.CalculateAmount( InvoiceMethodType.Total, invoiceAmountType, this.Parent );            
        }   


        /// <summary>
        /// Throws ApplicationException without a parent. The amount is spread across the sheets
        /// under the guard flag. The edited total and the carryover are then reset, plus the
        /// adjustment for billed amounts, before the parent refreshes. PropertyChanged fires only
        /// after the guard is released and only if distribution did not throw.
        /// </summary>
        void DistributeAmount( decimal? amount, ref Lazy<decimal?> amountField, InvoiceAmountType amountType ) {
            if ( this.Parent == null ) {
                throw new ApplicationException("The Parent property is null.");
            }
            try {
                _ingoreUpdateTotalAmtRequests = true;

                var calculator = new InvoiceAmountProcessor(GetBillingDecisions);
                calculator.MethodType = InvoiceMethodType.Total;
                calculator.AmountType = amountType;
                calculator.Amount     = amount;
                
                calculator.DistributeAmount(this.Parent);
                amountField.Initialized = false;
                if ( amountType == InvoiceAmountType.Billed ) {
                    this._adjustment.Initialized = false;
                }
                _carryOver.Initialized  = false;
                Parent.UpdateAmountTotals();
        
            }
            finally {
                _ingoreUpdateTotalAmtRequests = false;
            }
            if ( amountType == InvoiceAmountType.Billed ) {
                OnPropertyChanged( new PropertyChangedEventArgs("BillAmount") );
            }
            OnPropertyChanged( new PropertyChangedEventArgs("Adjustment") );
            OnPropertyChanged( new PropertyChangedEventArgs("Carryover")  );
        }


        /// <summary>
        /// Returns Indeterminate at the first mix of selected and unselected sheets. If every sheet
        /// is selected the result is Checked; no selection, or no sheets at all, gives Unchecked.
        /// </summary>
        System.Windows.Forms.CheckState DetermineSelectedCheckState() {
            bool atLeastOneSelected   = false;
            bool atLeastOneNotSelected = false;
            
            foreach ( var sheetEntry in this._sheets ) {
                if ( sheetEntry.Selected ) {
                    atLeastOneSelected = true;
                }
                else {
                    atLeastOneNotSelected = true;
                }
                if ( atLeastOneSelected && atLeastOneNotSelected ) {
                    return System.Windows.Forms.CheckState.Indeterminate;
                }
            }
            if ( atLeastOneSelected ) {
                return System.Windows.Forms.CheckState.Checked;
            }
            return System.Windows.Forms.CheckState.Unchecked;

        }

    }
}
