using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	/// <summary>
	/// Represents one tax component for a given ledger entry.
	/// </summary>
	public class DetailTaxModel : DetailModel
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="DetailTaxModel"/> class.
        /// </summary>
        /// <param name="billingDecisionJoinedToSheetEntryRow">The BillingDecision row which is joined to sheet entry.</param>
        /// <param name="billingDecisionCollection">The billing decision collection row.</param>
        /// <param name="parentBillingDecisionCollectionRow">The parent billing decision collection row.</param>
        public DetailTaxModel ( LedgerEntryApplicationModel parent, DataRow billingDecisionJoinedToSheetEntryRow, DataRow billingDecisionCollection, DataRow parentBillingDecisionCollectionRow, decimal sign, ICommonDataService dataService )
			: base( parent, billingDecisionJoinedToSheetEntryRow, billingDecisionCollection, "amount", sign, dataService )
		{
			this.ParentBillingDecisionCollectionRow = parentBillingDecisionCollectionRow;
		}


		/// <summary>
		/// Gets the taxing authority type.
		/// </summary>
		/// <value>The taxing authority type.</value>
		public override TaxingAuthorityType TaxingAuthorityType
		{
            get
            {
                return (TaxingAuthorityType)this.BillingDecisionJoinedToSheetEntryRow[TaxingAuthorityEntity.TaxingAuthorityTypeKey];
            }
		}

        public override int UniqueKey
        {
            get
            {
                // The key is the taxing authority of the joined tax row, so each tax line of a
                // sheet entry has its own key; the sheet entry key the base class reads is shared.
                return (int)this.BillingDecisionJoinedToSheetEntryRow[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey];
            }
        }

		public override string TaxingAuthorityDescription
		{
			get
			{
				return (string) BillingDecisionJoinedToSheetEntryRow[ "taxing_authority_description" ];
			}
		}


		protected DataRow ParentBillingDecisionCollectionRow
		{
			get; private set;
		}


		/// <summary>
		/// Gets the invoice component.
		/// </summary>
		/// <value>The invoice component.</value>
		public override string InvoiceComponent
		{
			get
			{
				// Federal taxes are shown under the sales tax glossary term and every other
				// authority type under the use tax term.
				CustomTerm key = this.TaxingAuthorityType == TaxingAuthorityType.FederalTax ?
															CustomTerm.TaxAuthority_SalesTax :
															CustomTerm.TaxAuthority_UseTax;
				return this.DataService.GetGlossaryTerms().GetGlossaryTerm( key ).Singular;
			}
		}
	}
}
