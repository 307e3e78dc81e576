/*
 * Describes the Integration_Invoice table to the shared data layer. A single instance of this
 * entity, reached through Instance, supplies the table name, the key name, the column names as
 * string constants, and a descriptor for each column with its SQL type, size and scale.
 * ColumnDescriptors builds one shared list of the thirty descriptors on first read. AddRelations
 * adds links from the Integration_Application and Invoice tables into a DataSet. RelatedTables
 * names Integration_Invoice_Prior_Payment as a table that points back at this one through
 * integration_invoice_KEY.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
namespace TelveTro.PracticeSchema
{
#region Entity Class

	[global::System.CLSCompliant(false)]
	public class IntegrationInvoiceEntity : EntityBase
	{
		/// <summary>
		/// Created once when the type is first used; because the constructor is private, every
		/// caller shares this object and no second instance can be made.
		/// </summary>
		private static readonly IntegrationInvoiceEntity instance = new IntegrationInvoiceEntity();
		public const string _TableName = "Integration_Invoice";
		private IntegrationInvoiceEntity() {}
		public static IntegrationInvoiceEntity Instance { get { return instance; } }
		/// <summary>
		/// The new modifier hides same-named members declared by EntityBase, so code reading these
		/// four names through this type gets this table's column strings rather than the inherited
		/// ones.
		/// </summary>
		public new const string IntegrationInvoiceKey = "integration_invoice_KEY";
		public new const string RowVersion = "row_version";
		public new const string UpdateStaffKey = "update__staff_KEY";
		public new const string UpdateDateUtc = "update_date_utc";
		/// <summary>
		/// Each constant repeats the literal name passed to its descriptor below, so renaming a
		/// column means changing both places.
		/// </summary>
		public const string InvoiceKey = "invoice_KEY";
		public const string IntegrationApplicationKey = "integration_application_KEY";
		public const string IntegrationDateUtc = "integration_date_utc";
		public const string UserName = "user_name";
		public const string ClientId = "client_id";
		public const string Tin = "tin";
		public const string Entity = "entity";
		public const string FiscalYearEnd = "fiscal_year_end";
		public const string InvoiceNumber = "invoice_number";
		public const string Reference = "reference";
		public const string InvoiceDate = "invoice_date";
		public const string DueDate = "due_date";
		public const string BilledDate = "billed_date";
		public const string TimeAmountBilled = "time_amount_billed";
		public const string ExpenseAmountBilled = "expense_amount_billed";
		public const string ProgressAmountBilled = "progress_amount_billed";
		public const string TotalAmountBilled = "total_amount_billed";
		public const string Surcharge = "surcharge";
		public const string Discount = "discount";
		public const string SalesTax = "sales_tax";
		public const string ServiceTax = "service_tax";
		public const string Amount = "amount";
		public const string PriorPaymentAmount = "prior_payment_amount";
		public const string ApprovedDate = "approved_date";
		public const string PostedDate = "posted_date";
		public const string Comments = "comments";
		public const string RelationToIntegrationApplication = "FK_Integration_Invoice__Integration_Application";
		public const string RelationToInvoice = "FK_Integration_Invoice__Invoice";
		#region ColumnDescriptors

		/// <summary>
		/// The arguments are column name and SQL type, then size and scale as SQL Server reports
		/// them (int 10 and 0, datetime 23 and 3, smalldatetime 16 and 0). Next comes a value that
		/// is DBNull.Value for keys and dates, an empty string for text and 0 for numbers, then two
		/// flags.
		/// </summary>
		public static readonly DataColumnDescriptor IntegrationInvoiceKeyColumnDescriptor = new DataColumnDescriptor("integration_invoice_KEY", SqlDbType.Int, 10, ((byte)(0)), DBNull.Value, false, true);
		/// <summary>
		/// The first flag is true for the row version, the two update columns and the
		/// fiscal-year-end, invoice, due, billed, approved and posted dates. It is false for the
		/// keys, integration_date_utc, the text columns and the amounts; the second flag is true on
		/// every descriptor that takes it.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersionColumnDescriptor = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, ((byte)(0)), ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, ((byte)(0)), 0, true, true);
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, ((byte)(3)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor = new DataColumnDescriptor("invoice_KEY", SqlDbType.Int, 10, ((byte)(0)), DBNull.Value, false, true);
		public static readonly DataColumnDescriptor IntegrationApplicationKeyColumnDescriptor = new DataColumnDescriptor("integration_application_KEY", SqlDbType.Int, 10, ((byte)(0)), DBNull.Value, false, true);
		public static readonly DataColumnDescriptor IntegrationDateUtcColumnDescriptor = new DataColumnDescriptor("integration_date_utc", SqlDbType.DateTime, 23, ((byte)(3)), DBNull.Value, false, true);
		/// <summary>
		/// Text columns pass their nvarchar length as size, so user_name holds up to 30 characters
		/// and client_id, tin and entity hold 11 each.
		/// </summary>
		public static readonly DataColumnDescriptor UserNameColumnDescriptor = new DataColumnDescriptor("user_name", SqlDbType.NVarChar, 30, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor ClientIdColumnDescriptor = new DataColumnDescriptor("client_id", SqlDbType.NVarChar, 11, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor TinColumnDescriptor = new DataColumnDescriptor("tin", SqlDbType.NVarChar, 11, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor EntityColumnDescriptor = new DataColumnDescriptor("entity", SqlDbType.NVarChar, 11, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor FiscalYearEndColumnDescriptor = new DataColumnDescriptor("fiscal_year_end", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor InvoiceNumberColumnDescriptor = new DataColumnDescriptor("invoice_number", SqlDbType.NVarChar, 30, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor ReferenceColumnDescriptor = new DataColumnDescriptor("reference", SqlDbType.NVarChar, 30, ((byte)(0)), "", false, true);
		public static readonly DataColumnDescriptor InvoiceDateColumnDescriptor = new DataColumnDescriptor("invoice_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor DueDateColumnDescriptor = new DataColumnDescriptor("due_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor BilledDateColumnDescriptor = new DataColumnDescriptor("billed_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		/// <summary>
		/// Every amount column is decimal with precision 17 and scale 2, so it holds up to 15
		/// digits before the point and 2 after, for example 123456789012345.67.
		/// </summary>
		public static readonly DataColumnDescriptor TimeAmountBilledColumnDescriptor = new DataColumnDescriptor("time_amount_billed", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor ExpenseAmountBilledColumnDescriptor = new DataColumnDescriptor("expense_amount_billed", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor ProgressAmountBilledColumnDescriptor = new DataColumnDescriptor("progress_amount_billed", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor TotalAmountBilledColumnDescriptor = new DataColumnDescriptor("total_amount_billed", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor SurchargeColumnDescriptor = new DataColumnDescriptor("surcharge", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor DiscountColumnDescriptor = new DataColumnDescriptor("discount", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor SalesTaxColumnDescriptor = new DataColumnDescriptor("sales_tax", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor ServiceTaxColumnDescriptor = new DataColumnDescriptor("service_tax", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor AmountColumnDescriptor = new DataColumnDescriptor("amount", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor PriorPaymentAmountColumnDescriptor = new DataColumnDescriptor("prior_payment_amount", SqlDbType.Decimal, 17, ((byte)(2)), 0, false, true);
		public static readonly DataColumnDescriptor ApprovedDateColumnDescriptor = new DataColumnDescriptor("approved_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor PostedDateColumnDescriptor = new DataColumnDescriptor("posted_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, true, true);
		/// <summary>
		/// Only Comments uses the overload that takes a DataColumnDescriptorOptions value in place
		/// of the two flags, and its size is the largest in this table.
		/// </summary>
		public static readonly DataColumnDescriptor CommentsColumnDescriptor = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, ((byte)(0)), "", DataColumnDescriptorOptions.None);
		#endregion

		#region Relation Methods

		/// <summary>
		/// Adds this table's two parent links to ds through DataSetTools; each call names a table
		/// and a column on one side, then this table and its matching column on the other.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			// Pairs Integration_Application's own key constant with this table's
			// integration_application_KEY column.
			DataSetTools.AddRelation(ds, "Integration_Application", IntegrationApplicationEntity.IntegrationApplicationKey, _TableName, IntegrationApplicationKey);
			// Both sides use this class's InvoiceKey, so the link relies on the Invoice table also
			// naming its key column invoice_KEY.
			DataSetTools.AddRelation(ds, "Invoice", InvoiceKey, _TableName, InvoiceKey);
		}
		#endregion

		#region Properties

		public override string TableName { get { return _TableName; } }
		public override string PrimaryKeyName { get { return IntegrationInvoiceKey; } }
		/// <summary>
		/// Builds a new collection on every read, so callers get a fresh object and changing it
		/// does not affect later reads.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				return new RelatedTableEntryCollection(new RelatedTableEntry[] {
				new RelatedTableEntry(IntegrationInvoicePriorPaymentEntity._TableName, IntegrationInvoiceKey, _TableName, IntegrationInvoiceKey)});
			}
		}

		#pragma warning disable 675
		/// <summary>
		/// Static cache read by every caller through the one instance; it stays null until
		/// ColumnDescriptors is first read.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Builds the list only on the first read and returns the same collection
				// afterwards.
				if (_columnDescriptors == null)
				{
					// Order follows the declarations above: key, row version and update columns
					// first, then this table's own columns, ending with Comments.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
						IntegrationInvoiceKeyColumnDescriptor,
						RowVersionColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						UpdateDateUtcColumnDescriptor,
						InvoiceKeyColumnDescriptor,
						IntegrationApplicationKeyColumnDescriptor,
						IntegrationDateUtcColumnDescriptor,
						UserNameColumnDescriptor,
						ClientIdColumnDescriptor,
						TinColumnDescriptor,
						EntityColumnDescriptor,
						FiscalYearEndColumnDescriptor,
						InvoiceNumberColumnDescriptor,
						ReferenceColumnDescriptor,
						InvoiceDateColumnDescriptor,
						DueDateColumnDescriptor,
						BilledDateColumnDescriptor,
						TimeAmountBilledColumnDescriptor,
						ExpenseAmountBilledColumnDescriptor,
						ProgressAmountBilledColumnDescriptor,
						TotalAmountBilledColumnDescriptor,
						SurchargeColumnDescriptor,
						DiscountColumnDescriptor,
						SalesTaxColumnDescriptor,
						ServiceTaxColumnDescriptor,
						AmountColumnDescriptor,
						PriorPaymentAmountColumnDescriptor,
						ApprovedDateColumnDescriptor,
						PostedDateColumnDescriptor,
						CommentsColumnDescriptor}
												);
				}
				return _columnDescriptors;
			}
		}
		#pragma warning restore 675
		
		/// <summary>
		/// Answers true on every read, while the two view-backed Interaction entities answer false.
		/// </summary>
		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}
		#endregion
	}
#endregion
}
