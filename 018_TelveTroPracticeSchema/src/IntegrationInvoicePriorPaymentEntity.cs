/*
 * Describes the Integration_Invoice_Prior_Payment table the same way. One shared instance gives
 * the table name, key name, column names and eight column descriptors, builds the descriptor list
 * once, and adds a single DataSet link from Integration_Invoice over integration_invoice_KEY.
 * Unlike the invoice entity, it also names description as the column that identifies a row.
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
	public class IntegrationInvoicePriorPaymentEntity : EntityBase
	{
		private static readonly IntegrationInvoicePriorPaymentEntity instance = new IntegrationInvoicePriorPaymentEntity();
		public const string _TableName = "Integration_Invoice_Prior_Payment";
		private IntegrationInvoicePriorPaymentEntity() {}
		public static IntegrationInvoicePriorPaymentEntity Instance { get { return instance; } }
		/// <summary>
		/// As in the invoice entity, new hides the EntityBase members of the same four names.
		/// </summary>
		public new const string IntegrationInvoicePriorPaymentKey = "integration_invoice_prior_payment_KEY";
		public new const string RowVersion = "row_version";
		public new const string UpdateStaffKey = "update__staff_KEY";
		public new const string UpdateDateUtc = "update_date_utc";
		public const string IntegrationInvoiceKey = "integration_invoice_KEY";
		public const string PaymentDate = "payment_date";
		public const string PaymentAmount = "payment_amount";
		public const string Description = "description";
		public const string RelationToIntegrationInvoice = "FK_Integration_Invoice_Prior_Payment__Integration_Invoice";
		#region ColumnDescriptors
		public static readonly DataColumnDescriptor IntegrationInvoicePriorPaymentKeyColumnDescriptor = new DataColumnDescriptor("integration_invoice_prior_payment_KEY", SqlDbType.Int, 10, ((byte)(0)), DBNull.Value, false, true);
		public static readonly DataColumnDescriptor RowVersionColumnDescriptor = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, ((byte)(0)), ((byte)(0)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, ((byte)(0)), 0, true, true);
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, ((byte)(3)), DBNull.Value, true, true);
		public static readonly DataColumnDescriptor IntegrationInvoiceKeyColumnDescriptor = new DataColumnDescriptor("integration_invoice_KEY", SqlDbType.Int, 10, ((byte)(0)), DBNull.Value, false, true);
		public static readonly DataColumnDescriptor PaymentDateColumnDescriptor = new DataColumnDescriptor("payment_date", SqlDbType.SmallDateTime, 16, ((byte)(0)), DBNull.Value, false, true);
		/// <summary>
		/// Passes 0D, a double, where the invoice amounts pass the int 0; the column is still
		/// decimal with precision 17 and scale 2, holding up to 15 digits before the point.
		/// </summary>
		public static readonly DataColumnDescriptor PaymentAmountColumnDescriptor = new DataColumnDescriptor("payment_amount", SqlDbType.Decimal, 17, ((byte)(2)), 0D, false, true);
		/// <summary>
		/// description allows up to 250 characters and is the column IdentifierName returns.
		/// </summary>
		public static readonly DataColumnDescriptor DescriptionColumnDescriptor = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, ((byte)(0)), "", false, true);
		#endregion

		#region Relation Methods
		public override void AddRelations(DataSet ds)
		{
			// The same constant fills both sides, so the link relies on Integration_Invoice also
			// naming its key column integration_invoice_KEY.
			DataSetTools.AddRelation(ds, "Integration_Invoice", IntegrationInvoiceKey, _TableName, IntegrationInvoiceKey);
		}
		#endregion

		#region Properties
		public override string TableName { get { return _TableName; } }
		public override string PrimaryKeyName { get { return IntegrationInvoicePriorPaymentKey; } }
		/// <summary>
		/// HasIdentifier answers true and IdentifierName gives description, so each payment row is
		/// named by its description text.
		/// </summary>
		public override bool HasIdentifier { get { return true; } }
		public override string IdentifierName { get { return Description; } }
		#pragma warning disable 675
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built on the first read, then returned from the static field on every later
				// read.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
						IntegrationInvoicePriorPaymentKeyColumnDescriptor,
						RowVersionColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						UpdateDateUtcColumnDescriptor,
						IntegrationInvoiceKeyColumnDescriptor,
						PaymentDateColumnDescriptor,
						PaymentAmountColumnDescriptor,
						DescriptionColumnDescriptor}
												);
				}
				return _columnDescriptors;
			}
		}
		#pragma warning restore 675
		/// <summary>
		/// Answers true, matching the parent invoice entity.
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
