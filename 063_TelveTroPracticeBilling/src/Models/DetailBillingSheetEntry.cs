using System;
using System.Data;
using System.CodeDom.Compiler;
using System.ComponentModel;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Represents a <see cref="DataRow"/> from the <see cref="SheetEntryEntity"/> entity joined with the 
	/// <see cref="SheetsInvoiceDetailBillingViewEntity"/> entity on <see name="InvoiceKey"/> and 
	/// <see name="SheetEntryKey"/> and with the <see cref="SheetsInvoiceDetailBillingViewBillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity"/> 
	/// entity on <see name="InvoiceKey"/> and <see name="SheetEntryKey"/> and writes all of the values to the Sheet_Entry, Sheets_Invoice_Detail_Billing_View, and Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View tables.
	/// </summary>
	public class DetailBillingSheetEntry : DetailBillingSheetEntryBase, IBillingDecision
	{
		// Instance variables
		private readonly InvoiceModel _invoice;
		/// <summary>
		/// Each display value is computed from the row on first read and kept until its Initialized
		/// flag is cleared; ClearCache and the setters reset the flags so the next read recomputes.
		/// </summary>
		private readonly Lazy<int> _sheetEntryKey;
		private readonly Lazy<decimal> _liveOpenUnits;
		private readonly Lazy<decimal> _liveOpenAmount;
		private readonly Lazy<decimal?> _billAmount;
		private readonly Lazy<decimal?> _adjustment;
		private readonly Lazy<decimal?> _carryOver;
		private readonly Lazy<bool> _selected;

		private readonly SheetEntryModel _sheetEntry = new SheetEntryModel();
		private DetailBillingSheetEntrySummary _parent;


		/// <summary>
		/// Initializes an instance of the <see cref="DetailBillingSheetEntry"/> model.
		/// </summary>
		/// <param name="row">The <see cref="DataRow"/> from the <see cref="SheetsInvoiceDetailBillingViewEntity"/> table from which the <see cref="DetailBillingSheetEntry"/> model is  to be initialized.</param>
		public DetailBillingSheetEntry(DataRow row, InvoiceModel invoice)
		{
			_invoice = invoice;
			_sheetEntry.DataSourceRow = row;

			_sheetEntryKey = new Lazy<int>(() => SheetEntry.SheetEntryKEY);

			// Open units are shown negated for progress relief entries so relief reduces the
			// billed total; a value of 10 is shown as -10, and a value already zero or negative is
			// left as is.
			_liveOpenUnits = new Lazy<decimal>(() =>
			{
				var sheetEntry = SheetEntry;
				decimal retVal = sheetEntry.SheetsInvoiceDetailBillingView.LiveOpenUnits;
				if (retVal > 0 && sheetEntry.IsProgressRelief)
				{
					retVal *= -1;
				}
				return retVal;
			});

			// A new progress bill has no open amount yet, so it shows zero; an old progress bill
			// keeps the open amount from the view, negated for progress relief just like the
			// units.
			_liveOpenAmount = new Lazy<decimal>(() =>
			{
				var sheetEntry = SheetEntry;
				if (sheetEntry.IsNewProgressBill) return 0;
				decimal retVal = sheetEntry.SheetsInvoiceDetailBillingView.LiveOpenAmount;//Old Progress will have open amount
				if (retVal > 0 && sheetEntry.IsProgressRelief)
				{
					retVal *= -1;
				}
				return retVal;
			});

			_billAmount = new Lazy<decimal?>(() => SheetEntry.Billing_Decision.BillAmount);
			_adjustment = new Lazy<decimal?>(() => SheetEntry.Billing_Decision.Adjustment);

			// Carryover is whatever is left of the open amount after billing, plus the adjustment:
			// open 500, bill 420, adjustment -30 gives 50. It is null until both bill amount and
			// adjustment have values.
			_carryOver = new Lazy<decimal?>(() =>
			{
				decimal? billAmount = BillAmount;
				decimal? adjustment = Adjustment;
				if (billAmount == null || adjustment == null) return null;
				return _liveOpenAmount.Value - billAmount.Value + adjustment.Value;
			});

			// The initial selection comes from the stored bill amount, so a non-billable entry
			// already billed at zero loads as selected.
			_selected = new Lazy<bool>(() => NonbillableSelectedFlag);
		}

		/// <summary>
		/// Gets the LiveOpenUnits value for the SheetsInvoiceDetailBillingView table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the LiveOpenUnits for this instance's property.
		/// </returns>
		public decimal LiveOpenUnits
		{
			get { return _liveOpenUnits.Value; }
		}

		/// <summary>
		/// Gets or sets whether this non-billable entry is selected for billing at a zero amount.
		/// </summary>
		/// <returns>
		/// True when the entry is selected; otherwise false.
		/// </returns>
		public bool Selected
		{
			get { return _selected.Value; }
			set
			{
				// The setter runs only on a real change, so the parent is not recounted and no
				// event is raised when the same value is set again.
				if(_selected.Value != value)
				{
					_selected.Value = value;
					NonbillableSelectedFlag = value;
					if(Parent != null)
					{
						Parent.UpdateSelected();
					}
					OnPropertyChanged(new PropertyChangedEventArgs("Selected"));
				}
			}
		}

		/// <summary>
		/// Gets the SheetEntryType value of the Sheet_Entry table represented by the <see cref="SheetEntryModel"/> backing this property.
		/// </summary>
		/// <value>
		/// Value of the SheetEntryType property value associated with the <see cref="SheetEntryModel"/>.
		/// </value>
		[Browsable(false), Bindable(false)]
		public SheetEntryType SheetEntryType
		{
			get { return _sheetEntry.SheetEntryType; }
		}
		
		/// <summary>
		/// Gets the <see cref="SheetEntryModel"/> model representing the Sheet_Entry table exposed by the <see cref="DetailBillingSheetEntry"/> model.
		/// </summary>
		/// <value>
		/// The <see cref="SheetEntryModel"/> model representing the <see cref="SheetEntryEntity"/> table exposed by the <see cref="DetailBillingSheetEntry"/> model.
		/// </value>
		[Browsable(false), Bindable(false)]
		public override SheetEntryModel SheetEntry
		{
			get { return _sheetEntry; }
		}

		/// <summary>
		/// Gets the SheetEntryKey value for the SheetsInvoiceDetailBillingView table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the SheetEntryKey for this instance's property.
		/// </returns>
		[Browsable(false), Bindable(false)]
		public int SheetEntryKEY
		{
			get { return _sheetEntryKey.Value; }
		}

		[Browsable(false), Bindable(false)]
		public bool IsProgressBill
		{
			get { return _sheetEntry.IsProgressBill; }
		}

		[Browsable(false), Bindable(false)]
		public bool IsNewProgressBill
		{
			get { return _sheetEntry.IsNewProgressBill; }
		}

		[Browsable(false), Bindable(false)]
		public bool IsOldProgressBill
		{
			get
			{
				if (!_sheetEntry.IsProgressBill) return false;
				return !IsNewProgressBill;
			}
		}
		[Browsable(false), Bindable(false)]
		public bool IsAdjustment
		{
			get { return _sheetEntry.IsAdjustment; }
		}

		/// <summary>
		/// Gets the ActivityMethod value of the Sheet_Entry table represented by the <see cref="SheetEntryModel"/> backing this property.
		/// </summary>
		/// <value>
		/// Value of the ActivityMethod property value associated with the <see cref="SheetEntryModel"/>.
		/// </value>
		[Browsable(false), Bindable(false)]
		public ActivityMethod ActivityMethod
		{
			get { return _sheetEntry.ActivityMethod; }
		}

		/// <summary>
		/// Gets the LiveOpenAmount value for the SheetsInvoiceDetailBillingView table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the LiveOpenAmount for this instance's property.
		/// </returns>
		public decimal LiveOpenAmount
		{
			get { return _liveOpenAmount.Value; }
		}

		/// <summary>
		/// Represents the BillAmount property of the Billing_Decision table associated with the <see cref="SheetEntryModel"/> backing this property.
		/// Sets and gets the BillAmount value for the Billing_Decision table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the BillAmount for this instance's property - may return null when no value exists.
		/// </returns>
		public decimal? BillAmount
		{
			get { return _billAmount.Value; }
			set
			{
				decimal? previous = _billAmount.Value;
				// An unchanged value returns early, so no adjustment is created and the invoice is
				// not marked dirty when the same amount is re-entered.
				if (previous == value) return;

				var newBillAmt = value;
				// Relief adjustments are calculated only while no other adjustment batch is
				// pending on the invoice; this keeps the adjustment creation below from running
				// again while a batch is being processed.
				bool calculateProgressReliefAdjustment =
					InvoiceAmountProcessor.ProgressReliefNeedsAdjustment(this, newBillAmt) && _invoice.BillingAdjustmentsToCreate.Count == 0;
				decimal? newAdjustment = null;

				if (calculateProgressReliefAdjustment)
					InvoiceAmountProcessor.CalculateProgressReliefAmounts(LiveOpenAmount, newBillAmt, out newBillAmt, out newAdjustment);

				// A relief calculation that leaves nothing to bill falls back to billing the whole
				// open amount instead of zero.
				if (calculateProgressReliefAdjustment && newBillAmt.HasValue && newBillAmt.Value == 0)
				{
					newBillAmt = LiveOpenAmount;
				}

				var sheetEntry = SheetEntry;
				var billingDescision = sheetEntry.Billing_Decision;
				billingDescision.BillAmount = newBillAmt;
				_billAmount.Value = newBillAmt;

				// The adjustment is re-read from the billing decision row because writing the bill
				// amount may change it there.
				_adjustment.Value = billingDescision.Adjustment;

				// While the invoice spreads amounts across its billing decisions, it handles
				// dirtiness and cache clearing itself, so each entry leaves the invoice alone.
				if (!_invoice.DistributingAmountsToBillingDecisions)
				{
					_invoice.IsDirty = true;
					_invoice.ClearCachedValues();
				}

				// Carryover depends on the bill amount, so it must be recomputed on the next read.
				_carryOver.Initialized = false;

				// Parent is used here without a null check, so an entry that needs a relief
				// adjustment must already belong to a summary. The list is cleared afterwards so
				// later edits can calculate again.
				if (calculateProgressReliefAdjustment)
				{
					_invoice.BillingAdjustmentsToCreate.Add(new ProgressAdjustmentEntryModel(this, newAdjustment));
					Parent.CreateBillingAdjustments();
					_invoice.BillingAdjustmentsToCreate.Clear();
				}

				if( Parent != null )
				{
					Parent.UpdateAmountTotals(false);
				}

				// Bill amount, adjustment and carryover can all change from one edit, so all three
				// notify for bound grid cells.
				OnPropertyChanged(new PropertyChangedEventArgs("BillAmount"));
				OnPropertyChanged(new PropertyChangedEventArgs("Adjustment"));
				OnPropertyChanged(new PropertyChangedEventArgs("Carryover"));
			}
		}
		
		/// <summary>
		/// Gets the Adjustment value for the Billing_Decision table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Adjustment for this instance's property - may return null when no value exists.
		/// </returns>
		public decimal? Adjustment
		{
			get
			{
				// Once a bill amount exists, a missing adjustment reads as zero, not null; without
				// a bill amount the raw, possibly null, value comes back.
				if (_billAmount.Initialized)
				{
					if (_billAmount.Value != null)
						return _adjustment.Value ?? 0M;
				}
				return _adjustment.Value;
			}
			set
			{
				// A cleared adjustment is stored as zero, so after any set the adjustment is never
				// null.
				if (value == null) value = 0;

				SheetEntry.Billing_Decision.Adjustment = value;
														
				_adjustment.Value = value;
				_carryOver.Initialized = false;

				if(!_invoice.DistributingAmountsToBillingDecisions)
				{
					_invoice.IsDirty = true;
					_invoice.ClearCachedValues();
				}

				if(Parent != null)
				{
					Parent.UpdateAmountTotals(false);
				}

				OnPropertyChanged(new PropertyChangedEventArgs("Adjustment"));
				OnPropertyChanged(new PropertyChangedEventArgs("Carryover"));
			}
		}

		public decimal? Carryover
		{
			get { return _carryOver.Value; }
			set
			{
				// The adjustment is worked back from the carryover formula: carryover 50, bill
				// 420, open 500 gives adjustment -30. A null carryover or bill amount counts as
				// zero.
				decimal? calculatedAdjustment = (value ?? 0) + (BillAmount ?? 0) - LiveOpenAmount;
				Adjustment = calculatedAdjustment;
			}
		}

		/// <summary>
		/// Gets the Discount value for the Billing_Decision table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Discount for this instance's property.
		/// </returns>
		[Browsable(false), Bindable(false)]
		public decimal Discount
		{
			get { return _sheetEntry.Billing_Decision.Discount;  }
			set
			{
				_sheetEntry.Billing_Decision.Discount = value;
			}
		}

		/// <summary>
		/// Gets the Surcharge value for the Billing_Decision table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Surcharge for this instance's property.
		/// </returns>
		[Browsable(false), Bindable(false)]
		public decimal Surcharge
		{
			get { return _sheetEntry.Billing_Decision.Surcharge; }
			set
			{
				_sheetEntry.Billing_Decision.Surcharge = value;
			}
		}

		/// <summary>
		/// Gets the SalesTax value associated with the Billing_Decision table of the <see cref="SheetEntryModel"/> backing this property.
		/// </summary>
		/// <value>
		/// Value of the SalesTax property value associated with the Billing_Decision of the <see cref="SheetEntryModel"/>.
		/// </value>
		[Browsable(false), Bindable(false)]
		public decimal SalesTax
		{
			get { return _sheetEntry.Billing_Decision.SalesTax; }
			set
			{
				_sheetEntry.Billing_Decision.SalesTax = value;
			}
		}

		/// <summary>
		/// Gets the ServiceTax value associated with the Billing_Decision table of the 
		/// <see cref="SheetEntryModel"/> backing this property.
		/// </summary>
		/// <value>
		/// Value of the ServiceTax property value associated with the Billing_Decision of the <see cref="SheetEntryModel"/>.
		/// </value>
		[Browsable(false), Bindable(false)]
		public decimal ServiceTax
		{
			get { return _sheetEntry.Billing_Decision.ServiceTax; }
			set
			{
				_sheetEntry.Billing_Decision.ServiceTax = value;
			}
		}

		[Browsable(false), Bindable(false)]
		public bool Billable
		{
			get { return _sheetEntry.Billable; }
		}

		[Browsable(false)]
		public DataRow DataSourceRow
		{
			get { return _sheetEntry.Billing_Decision.DataSourceRow; }
			set { _sheetEntry.Billing_Decision.DataSourceRow = value; }
		}

		/// <summary>
		/// A non-billable entry counts as selected only when it has a billing decision row and its
		/// bill amount is exactly zero. Without a decision row, reads give false and writes do
		/// nothing.
		/// </summary>
		private bool NonbillableSelectedFlag
		{
			get
			{
				var sheetEntry = SheetEntry;
				if (!sheetEntry.Billable && sheetEntry.Billing_Decision.DataSourceRow != null)
				{
					decimal? billAmount = BillAmount;
					if (billAmount == 0)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				var sheetEntry = SheetEntry;
				var billingDecision = sheetEntry.Billing_Decision;
				if (!sheetEntry.Billable && billingDecision.DataSourceRow != null)
				{
					if (value)
					{
						// Selecting bills at zero and clearing selection sets the bill amount to
						// null; either way the surcharge is zeroed.
						BillAmount = 0;
					}
					else
					{
						BillAmount = null;
					}
					billingDecision.Surcharge = 0;
				}
			}
		}

		/// <summary>
		/// Helper method to remove the DetailBillingSheetEntry from its parent summary and delete the underlying
		/// progress adjustment from the invoice.
		/// </summary>
		/// <param name="invoice">The invoice this item is to be deleted from.</param>
		public void DeleteUnderlyingAdjustmentRow(IInvoiceDistributionModel invoice)
		{
			// The entry is taken out of its summary before the adjustment is deleted from the
			// invoice.
			if(Parent != null)
			{
				Parent.RemoveSheetEntry(this);
			}

			var prga = new ProgressAdjustmentEntryModel(SheetEntry);
			prga.DeleteFromInvoice(invoice);
		}

		/// <summary>
		/// Gets or sets the <see cref="DetailBillingSheetEntrySummary"/> (or null if its parent).
		/// </summary>
		/// <value>
		/// The <see cref="DetailBillingSheetEntrySummary"/> (or null if its parent).
		/// </value>
		internal DetailBillingSheetEntrySummary Parent
		{
			get { return _parent; } 
			set { _parent = value; }
		}

		/// <summary>
		/// Clears the caches of all model properties and freshens the model.
		/// </summary>
		internal override void ClearCache(bool justAmounts)
		{
			base.ClearCache(justAmounts);
			_billAmount.Initialized = _adjustment.Initialized = _carryOver.Initialized = false;
			if (justAmounts) return;
			_liveOpenAmount.Initialized = _liveOpenUnits.Initialized = false;
		}
	}

	#region Lazily initialized value holder

	/// <summary>
	/// A lazy holder that is not thread-safe. Assigning Value marks it initialized, so the
	/// generator never overwrites a value that was set; clearing Initialized makes the next read
	/// run the generator again.
	/// </summary>
	internal class Lazy<T>
	{
		private readonly GenerateInitialValue _generator;

		private T _value;
		private bool _initialized;

		public Lazy(GenerateInitialValue generator)
		{
			_generator = generator;
		}

		public delegate T GenerateInitialValue();

		public T Value
		{
			get
			{
				if (!Initialized)
				{
					_value = _generator();
					Initialized = true;
				}
				return _value;
			}
			set
			{
				_value = value;
				Initialized = true;
			}
		}

		public bool Initialized
		{
			get { return _initialized; }
			set { _initialized = value; }
		}
	}

	#endregion
}
