/*
 * Presents one amount column of a billed sheet entry, picked by ComponentColumnName, as an
 * editable line of a ledger entry application. Original and already-collected amounts come from
 * the joined billing decision row. The amount applied now is read from and written to the billing
 * decision collection row, and every value is multiplied by Sign. A change to AppliedAmount is
 * checked against Balance, stored, announced through PropertyChanged and then reported to the
 * parent LedgerEntryApplicationModel, which re-totals its details. ProposedCollection is a
 * separate staged value that is checked by the same rule but not written to any row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public class DetailModel :
		INotifyPropertyChanged,
		IDetailModel
	{
		/// <summary>
		/// Both rows are held by reference, and every property reads them on demand, so later edits
		/// to either row show up at once.
		/// </summary>
		public DetailModel ( LedgerEntryApplicationModel parent,
			DataRow billingDecisionJoinedToSheetEntryRow,
			DataRow billingDecisionCollection,
			string componentColumnName,
			decimal sign,
			ICommonDataService dataService )
		{
			this.Parent = parent;
			this.BillingDecisionJoinedToSheetEntryRow = billingDecisionJoinedToSheetEntryRow;
			this.BillingDecisionCollectionRow = billingDecisionCollection;
			Sign = sign;
			ComponentColumnName = componentColumnName;
			DataService = dataService;
		}

		protected ICommonDataService DataService
		{
			get; private set;
		}

		public string ComponentColumnName
		{
			get; private set;
		}

		protected DataRow BillingDecisionJoinedToSheetEntryRow
		{
			get; set;
		}

		protected DataRow BillingDecisionCollectionRow
		{
			get; set;
		}

		public LedgerEntryApplicationModel Parent
		{
			get; set;
		}

		/// <summary>
		/// Every amount read from or written to the rows is multiplied by this. With 1 or -1, a
		/// value written through AppliedAmount reads back unchanged, because it is multiplied on
		/// the write and again on the read.
		/// </summary>
		public decimal Sign
		{
			get; private set;
		}


		/// <summary>
		/// Gets the invoice component.
		/// </summary>
		/// <value>The invoice component.</value>
		public virtual string InvoiceComponent
		{
			get
			{
				// Only these three column names have a text. Any other name reaches the throw
				// below, so a model built over another column must override this property, as the
				// tax subclass does for its "amount" column.
				if ( ComponentColumnName == "bill_amount" )
				{
					return PracticeSchemaStrings.DetailModel_InvoiceComponent_BilledAmount(DataService.LanguageProvider.Language);
				}

				if ( ComponentColumnName == "discount" )
				{
					return PracticeSchemaStrings.DetailModel_InvoiceComponent_Discount(DataService.LanguageProvider.Language);
				}

				if ( ComponentColumnName == "surcharge" )
				{
					return PracticeSchemaStrings.DetailModel_InvoiceComponent_Surcharge(DataService.LanguageProvider.Language);
				}

				throw new NotSupportedException( "Tax not implemented." );
			}
		}

		public virtual int UniqueKey
		{
			get
			{
					return (int) this.BillingDecisionCollectionRow["sheet_entry_KEY"];
			}
		}

		public decimal AppliedAmount
		{
			get
			{
				return (decimal) BillingDecisionCollectionRow[ComponentColumnName + "_collected"] * Sign;
			}
			set
			{
				// Validation runs before the write, so a rejected value throws and leaves the row
				// unchanged. The parent is told last, once the row holds the new value, because it
				// re-sums AppliedAmount across all details.
				CheckProposedCollection(value, true);
				BillingDecisionCollectionRow[ComponentColumnName + "_collected"] = value * Sign;
				OnPropertyChanged( "AppliedAmount" );
				Parent.ChildAppliedAmountChanged();
			}
		}

		/// <summary>
		/// Gets the taxing authority type.
		/// </summary>
		/// <value>The taxing authority type.</value>
		public virtual TaxingAuthorityType TaxingAuthorityType
		{
			get
			{
				return TaxingAuthorityType.NotApplicable;
			}
		}

		/// <summary>
		/// Gets the taxing authority description.
		/// </summary>
		/// <value>The taxing authority description.</value>
		public virtual string TaxingAuthorityDescription
		{
			get
			{
				return String.Empty;
			}
		}

		public decimal OriginalAmount
		{
			get
			{
				return (decimal)BillingDecisionJoinedToSheetEntryRow[ ComponentColumnName ] * Sign;
			}
		}

		public decimal Collected
		{
			get
			{
				string columnName = ComponentColumnName + "_collected";
				decimal inBatchCollected = (decimal)BillingDecisionJoinedToSheetEntryRow[ columnName ] * Sign;
				decimal inDatabaseCollected = 0;

				DataRow thisRow = this.BillingDecisionCollectionRow;
				DataTable table = thisRow.Table;
				// The joined row's collected column is added to that column of every collection
				// row matching this one on all primary key columns except the source ledger entry
				// key. This row matches itself, so its own applied amount is inside the total.
				// Example: joined row 20, this row 30 and one other matching row 10, with Sign 1,
				// give 60.
				DataColumn[] primaryKey = table.PrimaryKey.Where( column => column.ColumnName != BillingDecisionCollectionEntity.CollectionSourceLedgerEntryKey ).ToArray();
				foreach ( DataRow otherBdcRow in table.Rows )
				{
					if ( primaryKey.All( col => Equals( otherBdcRow[col], thisRow[col] ) ) )
					{
						inDatabaseCollected += (decimal)otherBdcRow[ columnName ] * Sign;
					}
				}

				return inBatchCollected + inDatabaseCollected;
			}
		}

		public decimal Balance
		{
			get
			{
				// Collected already holds this row's AppliedAmount, so subtracting it again leaves
				// only what others collected. With the numbers above and an original of 100: 100 -
				// (60 - 30) = 70, the most this line may hold.
				return OriginalAmount - ( Collected - AppliedAmount );
			}
		}

		public string StaffId
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ Fields.StaffId.Name ];
			}
		}

		public string ClientId
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ Fields.ClientId.Name ];
			}
		}

		public string ActivityId
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ Fields.ActivityId.Name ];
			}
		}

		public string EngagementTemplateId
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ Fields.EngagementTemplateId.Name ];
			}
		}

		public DateTime EntryDate
		{
			get
			{
				return (DateTime) BillingDecisionJoinedToSheetEntryRow[ Fields.EntryDate.Name ];
			}
		}

		public int SheetEntryKey
		{
			get
			{
				return (int) BillingDecisionJoinedToSheetEntryRow[ Fields.SheetEntryKey.Name ];
			}
		}

		public string ProjectTemplateId
		{
			get
			{
				// The as cast turns DBNull into null, so an empty cell yields an empty string
				// rather than a cast failure.
				return BillingDecisionJoinedToSheetEntryRow[ Fields.ProjectTemplateId.Name ] as string ?? string.Empty;
			}
		}

		public string EntryType
		{
			get
			{
				switch ( this.SheetEntryType )
				{
					case SheetEntryType.Standard:
						return PracticeSchemaStrings.DetailModel_EntryType_Standard(DataService.LanguageProvider.Language);

					case SheetEntryType.RecoveredWIP:
						return PracticeSchemaStrings.DetailModel_EntryType_RecoveredWIP(DataService.LanguageProvider.Language);

					case SheetEntryType.BillableRecoveredWIP:
						return PracticeSchemaStrings.DetailModel_EntryType_BillableRecoveredWIP(DataService.LanguageProvider.Language);

					case SheetEntryType.BillingAdjustment:
						return PracticeSchemaStrings.DetailModel_EntryType_Adjustment(DataService.LanguageProvider.Language);

					case SheetEntryType.ProgressBilling:
						// A progress billing with a negative bill amount is labelled progress
						// relief. Zero or positive counts as ordinary progress.
						return this.BillAmount < 0m
							? PracticeSchemaStrings.DetailModel_EntryType_ProgressRelief(DataService.LanguageProvider.Language)
							: PracticeSchemaStrings.DetailModel_EntryType_Progress(DataService.LanguageProvider.Language);

					default:
						return EnumerationExtensions.GetDescription( DataService.LanguageProvider.Language, this.SheetEntryType );
				}
			}
		}

		/// <summary>
		/// Returns whether or not this item's AppliedAmount property should be shown to the user as read-only
		/// </summary>
		public bool AppliedAmountIsReadOnly
		{
			get
			{
				// The line is locked when nothing is left to apply, or when it is progress relief,
				// unless the parent ledger entry is a remaining-WIP adjustment.
				return this.Balance == 0m ||
				       (this.IsProgressRelief && !( Parent.LedgerEntrySubtype == LedgerEntrySubtype.RemainingWIPAdjustment ));
			}
		}

		private bool IsProgressRelief
		{
			get
			{
				return ( this.SheetEntryType == SheetEntryType.ProgressBilling ) &&
				       ( this.BillAmount < 0.00m );
			}
		}

		private SheetEntryType SheetEntryType
		{
			get
			{
				return (SheetEntryType) BillingDecisionJoinedToSheetEntryRow[ Fields.SheetEntryTypeKey.Name ];
			}
		}

		private decimal BillAmount
		{
			get
			{
				return (decimal) BillingDecisionJoinedToSheetEntryRow[ "bill_amount" ];
			}
		}

		public string ActivityMethod
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ "activity_method_description" ];
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void SafeAppliedAmountReset ()
		{
			// Zero is written straight to the row with no validation, no PropertyChanged and no
			// call to the parent, so the parent can clear its details before redistributing
			// without each reset re-totalling it.
			BillingDecisionCollectionRow[ ComponentColumnName + "_collected" ] = 0m;
		}


		protected virtual void OnPropertyChanged ( string propertyName )
		{
			if ( PropertyChanged != null )
			{
				PropertyChanged.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		private decimal _proposedCollection = 0m;

		public decimal ProposedCollection
		{
			get
			{
				return _proposedCollection;
			}
			set
			{
				this.CheckProposedCollection( value, shouldThrow: true );
				_proposedCollection = value;
			}
		}

		/// <summary>
		/// Checks the proposed collection based on the inputs and the current state of the BillingDecisionCollectionRow. If shouldThrow is
		/// true, an InvalidOperationException will be thrown rather than returning false
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="shouldThrow">if set to <c>true</c> [should throw].</param>
		private bool CheckProposedCollection ( decimal value, bool shouldThrow )
		{
			// Example with original 100 and balance 70: a value of 70 passes because 70 - 70 = 0,
			// but 80 leaves -10 and fails as over-collection. For a negative original the test is
			// mirrored, so -80 against a balance of -70 fails. An original of zero skips the
			// second test, leaving only the zero-balance rule.
			decimal balance = this.Balance;

			decimal originalAmount = this.OriginalAmount;

			if ( balance == 0 && value != 0 )
			{
				if ( shouldThrow )
				{
					throw new InvalidOperationException( "The requested value can only be zero if this part has a balance of zero." );
				}
				return false;
			}

			if ( ( originalAmount > 0 && ( balance - value ) < 0 ) ||
			     ( originalAmount < 0 && ( balance - value ) > 0 ) )
			{
				if ( shouldThrow )
				{
					throw new InvalidOperationException( "The requested value would cause this part to be over-collected." );
				}
				return false;
			}

			return true;
		}

		public decimal ProposedCollectionRoundingError
		{
			get
			{
				return this.ProposedCollection - this.ProposedCollectionRounded;
			}
		}

		public decimal ProposedCollectionRounded
		{
			get
			{
				// Rounds to two places with midpoints away from zero, so 10.005 becomes 10.01 and
				// -10.005 becomes -10.01. The rounding error for 10.005 is then -0.005.
				return Math.Round( this.ProposedCollection, 2, MidpointRounding.AwayFromZero );
			}
		}

		public bool TrySetProposedCollection ( decimal value )
		{
			// The value is first checked without throwing. The setter checks again with throwing
			// on, and that check passes because nothing has changed in between.
			if ( CheckProposedCollection( value, shouldThrow: false ) )
			{
				ProposedCollection = value;
				return true;
			}

			return false;
		}
	}
}
