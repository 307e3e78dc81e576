using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///   Standard_Text
	/// </summary> 
	/// <remarks>
	///  This table is for all verbiage used for standard text in ledger entry description, sopes of work, and recurring templates
	/// </remarks>
	[CLSCompliant(false)]
	public class StandardTextEntity : EntityBase
	{
	   #region Instance Methods

	   /// <summary>
		/// Singleton instance of the <see cref="StandardTextEntity" /> class.
		/// </summary>
		private StandardTextEntity() {}

	   #endregion

	   #region Instance Properties

	   /// <summary>
		///    Singleton instance of the <see cref="StandardTextEntity" /> class.
		/// </summary>
		public static StandardTextEntity Instance
		{
			// The instance is created by a static field initializer, so every caller gets the same
			// object.
			get { return _instance; }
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
			// The key descriptor is returned where a string is expected. This relies on a
			// conversion from DataColumnDescriptor to its column name.
			get { return StandardTextKey; }
		}

		/// <summary>
		/// Name of data source (view, query, stored procedure) used to read rows.
		/// </summary>
		public override string ReadSource
		{
			// Rows are read straight from the table itself, not from a view.
			get { return _TableName; }
		}

		/// <summary>
		/// <tt>true</tt> if there is an identifier property/column, and <tt>false</tt> otherwise.
		/// </summary>
		public override bool HasIdentifier
		{
			get { return true; }
		}

	   /// <summary>
      /// A human-readable descriptive name or identifier for the entity.
	   /// </summary>
	      public override string IdentifierName
		{
			// standard_text_id, at most 11 characters, is the name users see for a row.
			get { return StandardTextId; }
		}

		/// <summary>
		/// Column descriptors.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built once on first read and then shared by all callers. The order given here is
				// the column order.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    StandardTextKey,
                    UpdateStaffKey,
                    UpdateDateUtc,
                    StandardTextId,
                    LongDescription,
                    StandardTextIdSortable
					);
				return _columnDescriptors;
			}
		}

	   /// <summary>
	   /// {@inheritDoc}
	   /// </summary>
	   public override bool PersistChanges
	   {
		   // Changes are saved back to Standard_Text.
		   get { return true; }
	   }


		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Standard_Text";

		#endregion

		#region Private Fields

		/// <summary>
		/// Static, so every use of the singleton shares one column list.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
      private static readonly StandardTextEntity _instance = new StandardTextEntity();

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>standard_text_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StandardTextKey = new DataColumnDescriptor(
			/* Column name         */ "standard_text_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the foreign key, <tt>update__staff_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
			/* Column name         */ "update__staff_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			DataColumnDescriptorOptions.AllowDBNull
			);

		/// <summary>
		///    Provides information about the column, <tt>update_date_utc</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
			/* Column name         */ "update_date_utc",
			/* SQL data type       */ SqlDbType.DateTime,
			/* Size                */ 23,
			/* Precision           */ 3,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			DataColumnDescriptorOptions.AllowDBNull
			);

		/// <summary>
		///    Provides information about the column, <tt>standard_text_id</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StandardTextId = new DataColumnDescriptor(
			/* Column name         */ "standard_text_id",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CI_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the column, <tt>long_description</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor(
			/* Column name         */ "long_description",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 1073741823,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CI_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the column, <tt>standard_text_id_sortable</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StandardTextIdSortable = new DataColumnDescriptor(
			/* Column name         */ "standard_text_id_sortable",
			/* SQL data type       */ SqlDbType.VarChar,
			/* Size                */ 48,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CS_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

	#endregion

	}

}
