using System;
using System.Data;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Review_Invoice" Table

	[CLSCompliant(false)]
	public class ReviewInvoiceEntity : EntityBase
	{
		public const string _TableName = "Review_Invoice";

		#region Public Constants
		public const string InvoiceKey = "invoice_KEY";
		public const string InvoiceNumber = "invoice_number";
		public const string ClientClientId = "client__client_id";
		public const string GalsaVelscription = "client__description";
		public const string InvoiceDate = "invoice_date";
		public const string DueDate = "due_date";
		public const string Amount = "amount";
		public const string Comments = "comments";
		public const string BilledStaffId = "billed__staff__staff_id";
		public const string ApprovedStaffStaffId = "approved__staff__staff_id";
		public const string PostedStaffStaffId = "posted__staff__staff_id";
		public const string UnapprovedOnly = "unapproved_only";
		public const string UnpostedOnly = "unposted_only";
        #endregion Public Constants

        private static readonly ReviewInvoiceEntity instance = new ReviewInvoiceEntity();

		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor = new DataColumnDescriptor("invoice_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor InvoiceNumberColumnDescriptor = new DataColumnDescriptor("invoice_number", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor ClientIdColumnDescriptor = new DataColumnDescriptor("client__client_id", SqlDbType.NVarChar, 11, 0, "", true, true);
		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor = new DataColumnDescriptor("client__description", SqlDbType.NVarChar, 30, 0, "", true, true);
		public static readonly DataColumnDescriptor InvoiceDateColumnDescriptor = new DataColumnDescriptor("invoice_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor DueDateColumnDescriptor = new DataColumnDescriptor("due_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor AmountColumnDescriptor = new DataColumnDescriptor("amount", SqlDbType.Decimal, 17, 2, 0, false, false);
		public static readonly DataColumnDescriptor CommentsColumnDescriptor = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, "", true, true);
		public static readonly DataColumnDescriptor BilledStaffIdColumnDescriptor = new DataColumnDescriptor("billed__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, true);
		public static readonly DataColumnDescriptor ApprovedStaffIdColumnDescriptor = new DataColumnDescriptor("approved__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, true);
		#endregion

		private static DataColumnDescriptor _PostedStaffStaffIdColumnDescriptor;
		public static DataColumnDescriptor PostedStaffIdColumnDescriptor
		{
			get
			{
				if (_PostedStaffStaffIdColumnDescriptor == null)
					_PostedStaffStaffIdColumnDescriptor = new DataColumnDescriptor(PostedStaffStaffId, SqlDbType.NVarChar, 11, 0, "", true, true);
				return _PostedStaffStaffIdColumnDescriptor;
			}
		}

		public static ReviewInvoiceEntity Instance
		{
			get { return instance; }
		}
		private ReviewInvoiceEntity()
		{
		}

		public override void AddRelations(DataSet ds)
		{
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return String.Empty; }
		}

		#region Overrides

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
																{
																	InvoiceKeyColumnDescriptor,
																	InvoiceNumberColumnDescriptor, ClientIdColumnDescriptor, GalsaVelscriptionColumnDescriptor,
																	InvoiceDateColumnDescriptor, DueDateColumnDescriptor, AmountColumnDescriptor, CommentsColumnDescriptor,
																	BilledStaffIdColumnDescriptor, PostedStaffIdColumnDescriptor, ApprovedStaffIdColumnDescriptor,
																});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}

		#endregion ovverides

	}
}
