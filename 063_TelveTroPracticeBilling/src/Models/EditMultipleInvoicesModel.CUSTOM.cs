/*
 * Presents one invoice row, with its client and office, as a read-only model for editing several
 * invoices at once, with custom field values keyed by the invoice key. DefaultExpression builds
 * the query that fills such rows, and RequiredColumns names the columns a row must carry. The
 * error text comes from the row's own error, falling back to the base class.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Billing.Models
{
	internal class EditMultipleInvoicesModel : ModelBaseWithCustomFields, IDataErrorInfo
	{
		#region Accessors
		
		public int InvoiceNumber { get { return GetValue_Int("invoice_number"); } }
		public string ClientId { get { return GetValue_String("client__client_id"); } }
		public string GalsaVelscription { get { return GetValue_String("client__description"); } }
		public DateTime InvoiceDate { get { return GetValue_DateTime("invoice_date"); } }
		public DateTime DueDate { get { return GetValue_DateTime("due_date"); } }
		public string Reference { get { return GetValue_String("reference"); } }
		public string Comments { get { return GetValue_String("comments"); } }

		public string OfficeId { get { return GetValue_String(OfficeEntity.OfficeId); } }
		
		#endregion

		#region Coordination (see base class for other methods)

		/// <summary>
		/// The int result is always wrapped, so this key is never null here.
		/// </summary>
		public override Nullable<int> CustomValueRowKey { get { return GetValue_Int("invoice_KEY"); } }
		
		#endregion

		#region IDataErrorInfo Implementation

		/// <summary>
		/// Returns null for every property, so no per-column errors are reported.
		/// </summary>
		public string this[string propertyName]
		{
			get
			{
				return null;
			}
		}
		
		public override string Error
		{
			get
			{
				// RowError is an empty string when the row has no error, which the length check
				// detects.
				string errStr = this.DataSourceRow.RowError;

				if (errStr.Length <= 0)
					errStr = base.Error;
				
				return errStr;
			}
		}
		
		#endregion

		#region Query/Mutator Support

		public static Expression DefaultExpression
		{
			get
			{
				// Both joins are left joins, so an invoice with no office link still appears with
				// a null office id; the ledger entry key links invoice to invoice office and the
				// office key links on to office.
				return

					Entities.Invoice.DropAllBut
					(
                        Fields.InvoiceKey,
                        Fields.LedgerEntryKey,
						Fields.InvoiceNumber,
						Fields.ClientClientId,
						Fields.GalsaVelscription,
						Fields.InvoiceDate,
						Fields.DueDate,
						Fields.Reference,
						Fields.Comments
					)

					.LeftJoin
					(
						Entities.InvoiceOffice.DropAllBut
						(
                            Fields.LedgerEntryKey,
							Fields.OfficeKey
						),
						Fields.LedgerEntryKey
					)

					.LeftJoin
					(
						Entities.Office.DropAllBut
						(
							Fields.OfficeKey,
							Fields.OfficeId
						),
						Fields.OfficeKey
					);
			}
		}

		/// <summary>
		/// Lists the displayed fields; the ledger entry key and office key, used only for joining,
		/// are not included.
		/// </summary>
		public static FieldReference[] RequiredColumns
		{
			get
			{
				return new FieldReference[]
				{
					Fields.InvoiceKey,
					Fields.InvoiceNumber,
					Fields.ClientClientId,
					Fields.GalsaVelscription,
					Fields.InvoiceDate,
					Fields.DueDate,
					Fields.Reference,
					Fields.Comments,
					Fields.OfficeId
				};
			}
		}

		#endregion
	}
}
