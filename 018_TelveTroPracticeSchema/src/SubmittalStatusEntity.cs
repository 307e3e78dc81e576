using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///   Submittal_Status
	/// </summary> 
	/// <remarks>
	///  Used to record departments financial responsibility status from Time and Expenses to tax preparation or review departments
	/// </remarks>
	[CLSCompliant(false)]
	public class SubmittalStatusEntity : EntityBase
	{
	   #region Instance Methods

	   /// <summary>
		/// Singleton instance of the <see cref="SubmittalStatusEntity" /> class.
		/// </summary>
		private SubmittalStatusEntity() {}

	   #endregion
      #region Instance Properties

	   /// <summary>
		///    Singleton instance of the <see cref="SubmittalStatusEntity" /> class.
		/// </summary>
		public static SubmittalStatusEntity Instance
		{
			// Returns the one shared instance. The constructor is private.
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
			get { return SubmittalStatusKey; }
		}

		/// <summary>
		/// Name of data source (view, query, stored procedure) used to read rows.
		/// </summary>
		public override string ReadSource
		{
			// Rows are read directly from Submittal_Status.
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
			get { return Description; }
		}

		/// <summary>
		/// Related Tables
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Ledger_Entry_Submittal refers to this table through submittal_status_KEY.
				return new RelatedTableEntryCollection(
                    new RelatedTableEntry(@"Ledger_Entry_Submittal", @"submittal_status_KEY", _TableName, SubmittalStatusKey)
				);
			}
		}

		/// <summary>
		/// Column descriptors.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Only two columns, both marked Fixed.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    SubmittalStatusKey,
                    Description
					);
				return _columnDescriptors;
			}
		}

	   /// <summary>
	   /// {@inheritDoc}
	   /// </summary>
	   public override bool PersistChanges
	   {
		   // Submittal statuses are never saved from here. The table is treated as fixed lookup
		   // data.
		   get { return false; }
	   }

		/// <summary>
		/// {@inheritDoc}
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}

		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Submittal_Status";

		#endregion

		#region Private Fields

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly SubmittalStatusEntity _instance = new SubmittalStatusEntity();

		/// <summary>
		/// Column descriptors.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>submittal_status_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor SubmittalStatusKey = new DataColumnDescriptor(
			/* Column name         */ "submittal_status_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.Fixed
			);

		/// <summary>
		///    Provides information about the column, <tt>description</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
			/* Column name         */ "description",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 250,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CI_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.Fixed
			);

		#endregion

	}

}
