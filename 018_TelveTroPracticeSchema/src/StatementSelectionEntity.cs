using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///   Statement_Selection
	/// </summary> 
	[CLSCompliant(false)]
	public class StatementSelectionEntity : EntityBase
	{
	   #region Instance Methods

	   /// <summary>
		/// Singleton instance of the <see cref="StatementSelectionEntity" /> class.
		/// </summary>
		private StatementSelectionEntity() {}

	   #endregion
      #region Instance Properties

	   /// <summary>
		///    Singleton instance of the <see cref="StatementSelectionEntity" /> class.
		/// </summary>
		public static StatementSelectionEntity Instance
		{
			// No relation check runs here, unlike in StatusEventEntity, because this entity
			// declares no relations.
			get { return instance; }
		} 

	  /// <summary>
	  /// Database table name.
	  /// </summary>
	  public override string TableName
		{
			get { return _TableName; }
		}

		/// <summary>
		///    Primary key column name.
		/// </summary>
		public override string PrimaryKeyName
		{
			// client_KEY identifies each row, so one selection row exists per client.
			get { return ClientKey; }
		}

	   /// <summary>
		/// Column descriptors.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Eleven descriptors, listed in column order. The collection is cached after its
				// first build.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    ClientKeyColumnDescriptor,
                    ClientClientIdColumnDescriptor,
                    GalsaVelscriptionColumnDescriptor,
                    ClientOfficeOfficeIdColumnDescriptor,
                    ClientPartnerStaffStaffIdColumnDescriptor,
                    ClientManagerStaffStaffIdColumnDescriptor,
                    OpenDateColumnDescriptor,
                    PostedOpenAmountColumnDescriptor,
                    OldestBalanceDaysColumnDescriptor,
                    NewestInvoiceDateColumnDescriptor,
                    NewestEntryDateColumnDescriptor
					);
				return _columnDescriptors;
			}
		}

	   /// <summary>
	   /// {@inheritDoc}
	   /// </summary>
	   public override bool PersistChanges
	   {
		   // Statement selection rows are read only. Edits to them are never saved.
		   get { return false; }
	   }


		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Statement_Selection";

		/// <summary>
		/// Name of primary key column. Value = <tt>"client_KEY"</tt>.
		/// </summary>
		public const string ClientKey = @"client_KEY";
		/// <summary>
		/// Name of column. Value = <tt>"client__client_id"</tt>.
		/// </summary>
		public const string ClientClientId = @"client__client_id";
		/// <summary>
		/// Name of column. Value = <tt>"client__description"</tt>.
		/// </summary>
		public const string GalsaVelscription = @"client__description";
		/// <summary>
		/// Name of column. Value = <tt>"client__office__office_id"</tt>.
		/// </summary>
		public const string ClientOfficeOfficeId = @"client__office__office_id";
		/// <summary>
		/// Name of column. Value = <tt>"client__partner__staff__staff_id"</tt>.
		/// </summary>
		public const string ClientPartnerStaffStaffId = @"client__partner__staff__staff_id";
		/// <summary>
		/// Name of column. Value = <tt>"client__manager__staff__staff_id"</tt>.
		/// </summary>
		public const string ClientManagerStaffStaffId = @"client__manager__staff__staff_id";
		/// <summary>
		/// Name of column. Value = <tt>"open_date"</tt>.
		/// </summary>
		public const string OpenDate = @"open_date";
		/// <summary>
		/// Name of column. Value = <tt>"posted_open_amount"</tt>.
		/// </summary>
		public const string PostedOpenAmount = @"posted_open_amount";
		/// <summary>
		/// Name of column. Value = <tt>"oldest_balance_days"</tt>.
		/// </summary>
		public const string OldestBalanceDays = @"oldest_balance_days";
		/// <summary>
		/// Name of column. Value = <tt>"newest_invoice_date"</tt>.
		/// </summary>
		public const string NewestInvoiceDate = @"newest_invoice_date";
		/// <summary>
		/// Name of column. Value = <tt>"newest_entry_date"</tt>.
		/// </summary>
		public const string NewestEntryDate = @"newest_entry_date";

		#endregion

		#region Private Fields

		/// <summary>
		/// Singleton instance.
		/// </summary>
      private static readonly StatementSelectionEntity instance = new StatementSelectionEntity();

		/// <summary>
		/// Column descriptors.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>client_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Default value       */ DBNull.Value,
		    false,
			true
			);

		/// <summary>
		///    Provides information about the column, <tt>client__client_id</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor ClientClientIdColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client__client_id",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Default value       */ @"",
		    false,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>client__description</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client__description",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 30,
			/* Precision           */ 0,
			/* Default value       */ @"",
		    false,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>client__office__office_id</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor ClientOfficeOfficeIdColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client__office__office_id",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Default value       */ @"",
		    true,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>client__partner__staff__staff_id</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor ClientPartnerStaffStaffIdColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client__partner__staff__staff_id",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Default value       */ @"",
		    true,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>client__manager__staff__staff_id</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor ClientManagerStaffStaffIdColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "client__manager__staff__staff_id",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Default value       */ @"",
		    true,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>open_date</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "open_date",
			/* SQL data type       */ SqlDbType.DateTime,
			/* Size                */ 23,
			/* Precision           */ 3,
			/* Default value       */ DBNull.Value,
		    true,
			true
			);

		/// <summary>
		///    Provides information about the column, <tt>posted_open_amount</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "posted_open_amount",
			/* SQL data type       */ SqlDbType.Decimal,
			/* Size                */ 17,
			/* Precision           */ 2,
			/* Default value       */ DBNull.Value,
		    false,
			true
			);

		/// <summary>
		///    Provides information about the column, <tt>oldest_balance_days</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor OldestBalanceDaysColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "oldest_balance_days",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Default value       */ DBNull.Value,
		    true,
			false
			);

		/// <summary>
		///    Provides information about the column, <tt>newest_invoice_date</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor NewestInvoiceDateColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "newest_invoice_date",
			/* SQL data type       */ SqlDbType.DateTime,
			/* Size                */ 23,
			/* Precision           */ 3,
			/* Default value       */ DBNull.Value,
		    true,
			true
			);

		/// <summary>
		///    Provides information about the column, <tt>newest_entry_date</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor NewestEntryDateColumnDescriptor = new DataColumnDescriptor(
			/* Column name         */ "newest_entry_date",
			/* SQL data type       */ SqlDbType.DateTime,
			/* Size                */ 23,
			/* Precision           */ 3,
			/* Default value       */ DBNull.Value,
		    false,
			true
			);

		#endregion

	}
	
}
