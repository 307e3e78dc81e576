/*
 * Models one application of a ledger entry against another. It wraps the application row, the
 * ledger entry row and a receipt row, and holds the IDetailModel lines below it. The applied
 * amount flows both ways. Setting it on an invoice clears every detail and hands the total to
 * AppliedAmountDistributor. A detail's own edit calls ChildAppliedAmountChanged, which writes the
 * sum of all details back here. Two flags keep these paths from feeding into each other: one
 * silences the child callback during distribution, and the other skips validation and distribution
 * while a child total is written.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public class LedgerEntryApplicationModel :
		INotifyPropertyChanged,
		ILedgerEntryApplicationModel
	{
		/// <summary>
		/// This class never adds to the list itself; items reach it through the Details property.
		/// </summary>
		private readonly BindingList<IDetailModel> _detailModels;
		private readonly DataRow _ledgerEntryApplicationRow;
		private readonly DataRow _ledgerEntryRow;
        private readonly DataRow _receiptLedgerEntryRow;
		/// <summary>
		/// Fixed at construction as the entry's open amount plus what this application already
		/// holds: 60 open and 40 applied give 100. It is not refreshed when AppliedAmount changes,
		/// so it stays the ceiling for the range check.
		/// </summary>
		private readonly decimal _cachedBalance;
        private ICommonDataService DataService { get; set; }

        private readonly BindingList<SummaryModel> _summaryModels = new BindingList<SummaryModel>();

        /// <summary>
        /// Raised while ChildAppliedAmountChanged writes the detail total, so the AppliedAmount
        /// setter skips range checking and redistribution.
        /// </summary>
        private readonly DynamicallyBindable<bool> _suspendDistribution = new DynamicallyBindable<bool>(false);
        /// <summary>
        /// Raised while the setter resets and distributes across details, so
        /// ChildAppliedAmountChanged returns early instead of re-totalling a half-distributed list.
        /// </summary>
        private readonly DynamicallyBindable<bool> _suspendAppliedAmountHandler = new DynamicallyBindable<bool>(false);

		public LedgerEntryApplicationModel (  DataRow ledgerEntryApplicationRow,
                                              DataRow ledgerEntryRow,
                                              DataRow receiptLedgerEntryRow, 
                                              ICommonDataService dataService )
		{
			_ledgerEntryApplicationRow = ledgerEntryApplicationRow;
			_ledgerEntryRow = ledgerEntryRow;
		    _receiptLedgerEntryRow = receiptLedgerEntryRow;
            DataService = dataService;
			_detailModels = new BindingList<IDetailModel>();
			_cachedBalance = (decimal)_ledgerEntryRow["live_open_amount"] + (decimal) ledgerEntryApplicationRow["applied_amount"];

           

            // Any ledger entry type not listed below keeps 99, a larger key than the four named
            // types.
            AutoApplySort = 99;
		    switch( LedgerEntryType )
            {
                case LedgerEntryType.Credit :
                    this.AutoApplySort = 1;
                    break;

                case LedgerEntryType.Receipt :
                    this.AutoApplySort = 2;
                    break;

                case LedgerEntryType.Invoice :
                    this.AutoApplySort = 3;
                    break;

                case LedgerEntryType.OpeningBalance :
                    this.AutoApplySort = 4;
                    break;
            }

		}


		public decimal AppliedAmount
		{
			get
			{
				return (decimal) _ledgerEntryApplicationRow[ LedgerEntryApplicationEntity.AppliedAmount ];
			}
			set
			{
				if ( !_suspendDistribution.Value )
				{
					// Only direct edits are range-checked; totals arriving from the details skip
					// this check.
					if ( !MathInPractice.InRange( value, 0, this.Balance ) )
					{
						throw new InvalidOperationException(
							StringFormatter.Format( PracticeSchemaStrings.AppliedAmountModelLoader_AppliedAmountRangeError(DataService.GetLanguageInfo()),
							                   this.Description,
							                   Formatter.FormatCurrency( 0,this.DataService.Services.GetInstance<IFormatProvider>() ),
							                   Formatter.FormatCurrency( this.Balance,this.DataService.Services.GetInstance<IFormatProvider>() ),
							                   string.Empty ) );
					}

					if ( this.LedgerEntryType == LedgerEntryType.Invoice )
					{
						// Only invoices spread the amount over their details; other types just
						// write the row. Resetting every line first means the distributor starts
						// from zero on each one.
						using ( this._suspendAppliedAmountHandler.BoundTo( true ) )
						{
							foreach ( IDetailModel model in this.Details )
							{
								model.SafeAppliedAmountReset();
							}

							AppliedAmountDistributor.Distribute( value, this.Details, DataService.Services.GetInstance<IFormatProvider>() );
						}
					}
				}

				// The row is written whether or not distribution ran. Both events follow the
				// write, so listeners see the new value.
				_ledgerEntryApplicationRow[ LedgerEntryApplicationEntity.AppliedAmount ] = value;
				OnAppliedAmountChanged();
				OnPropertyChanged( "AppliedAmount" );
			}
		}

		public event EventHandler AppliedAmountChanged;

		private void OnAppliedAmountChanged()
		{
			if ( AppliedAmountChanged != null )
			{
				AppliedAmountChanged( this, EventArgs.Empty );
			}
		}

		public DataRow LedgerEntryApplicationRow
		{
			get
			{
				return this._ledgerEntryApplicationRow;
			}
		}

        public DataRow ReceiptRow
        {
            get
            {
                return this._receiptLedgerEntryRow;
            }
        }

		public string Description
		{
			get
			{
                CultureInfo culture = this.DataService.LanguageProvider.Language;
                string description = this.DataService.GetGlossaryTerms().Translate( EnumerationExtensions.GetDescription( culture, this.LedgerEntryType ) );
                
                // For invoices, the type text may be replaced by a subtype text. The two WIP
                // adjustment subtypes are replaced only under one brand id, while the two progress
                // subtypes are replaced under any brand. The result is then combined with the
                // entry number, so every invoice description carries its number.
                if (this.LedgerEntryType == LedgerEntryType.Invoice) 
                {
                    if (BrandManager.BrandId == "DPM")
                    {
                        if (this.LedgerEntrySubtype == LedgerEntrySubtype.WIPAdjustment)
                        {
                            description = EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.WIPAdjustment);
                        }
                        else if (this.LedgerEntrySubtype == LedgerEntrySubtype.RemainingWIPAdjustment)
                        {
                            description = EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.RemainingWIPAdjustment);
                        }
                    }
                    
                    if (this.LedgerEntrySubtype == LedgerEntrySubtype.Progress)
                    {
                        description = EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.Progress);
                    }
                    else if (this.LedgerEntrySubtype == LedgerEntrySubtype.ProgressForNonRecoveredWIP)
                    {
                        description = EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.ProgressForNonRecoveredWIP);
                    }


                    description = StringFormatter.Format(PracticeSchemaStrings.LedgerEntryApplication_InvoiceDescriptionWithEntryNumber(this.DataService.LanguageProvider.Language),
                                                         description,
                                                         Formatter.FormatInteger(this.EntryNumber, this.DataService.GetFormatProvider(), false));
                }
                return description;
			}
		}

		public int FromLedgerEntryKey
		{
			get
			{
				return (int) _ledgerEntryApplicationRow[ LedgerEntryApplicationEntity.FromLedgerEntryKey ];
			}
		}

		public int ToLedgerEntryKey
		{
			get
			{
				return (int) _ledgerEntryApplicationRow[ LedgerEntryApplicationEntity.ToLedgerEntryKey ];
			}
		}

		public int AutoApplySort
		{
			get; private set;
		}

		public LedgerEntryType LedgerEntryType
		{
			get
			{
				return (LedgerEntryType) this._ledgerEntryRow["ledger_entry_type_KEY"];
			}
		}

		public LedgerEntrySubtype LedgerEntrySubtype
		{
			get
			{
				return (LedgerEntrySubtype) this._ledgerEntryRow["ledger_entry_subtype_KEY"];
			}
		}

		public decimal Balance
		{
			get
			{
				return _cachedBalance;
			}
		}

		public decimal OriginalAmount
		{
			get
			{
				return (decimal)_ledgerEntryRow["amount"];
			}
		}

		public string Reference
		{
			get
			{
				return (string) this._ledgerEntryRow["reference"];
			}
		}

		public DateTime EntryDate
		{
			get
			{
				return (DateTime) this._ledgerEntryRow["entry_date"];
			}
		}

		public BindingList<IDetailModel> Details
		{
			get
			{
				return _detailModels;
			}
		}

        public BindingList<SummaryModel> SummaryModels
        {
            get
            {
                return _summaryModels;
            }
        }

		public int EntryNumber
		{
			get
			{
				return (int) _ledgerEntryRow["entry_number"];
			}
		}

        public Guid? OnlineInvoiceGuid
        {
            // Field<Guid?> maps DBNull to null, which HasOnlineInvoice reads as no online invoice.
            get { return this._ledgerEntryRow.Field<Guid?>(OnlineInvoiceEntity.OnlineInvoiceGuid); }
        }

        public bool HasOnlineInvoice
        {
            get { return this.OnlineInvoiceGuid.HasValue; }
            set 
            {
                // Only clearing takes effect. Setting false while a guid exists nulls the column
                // and raises the change. Setting true cannot create a guid, so it does nothing.
                if (value != this.OnlineInvoiceGuid.HasValue)
                {
                    if (!value)
                    {
                        this._ledgerEntryRow[OnlineInvoiceEntity.OnlineInvoiceGuid] = DBNull.Value;
                        OnPropertyChanged("HasOnlineInvoice");
                    }
                }
            }
        }

		/// <summary>
		/// Called by a detail after it stores its own applied amount. For example, details holding
		/// 30 and 20 set this entry to 50, with validation and distribution skipped because the
		/// total already reflects the details.
		/// </summary>
		internal void ChildAppliedAmountChanged ()
		{
			if ( _suspendAppliedAmountHandler.Value )
			{
				return;
			}

			using ( _suspendDistribution.BoundTo( true ) )
			{
				this.AppliedAmount = _detailModels.AsQueryable().Sum( dm => dm.AppliedAmount );
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged ( string propertyName )
		{
			if ( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
	}
}
