using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///   Target_Date_Method
	/// </summary> 
	/// <remarks>
	///  This is the method to calculate a template&#39;s target date
	/// </remarks>
	[CLSCompliant(false)]
	public class TargetDateMethodEntity : EntityBase
	{
	   #region Instance Methods

	   /// <summary>
		/// Singleton instance of the <see cref="TargetDateMethodEntity" /> class.
		/// </summary>
		private TargetDateMethodEntity() {}

	   #endregion
      #region Instance Properties

	   /// <summary>
		///    Singleton instance of the <see cref="TargetDateMethodEntity" /> class.
		/// </summary>
		public static TargetDateMethodEntity Instance
		{
			// Returns the one shared instance.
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
			get { return TargetDateMethodKey; }
		}

		/// <summary>
		/// Name of data source (view, query, stored procedure) used to read rows.
		/// </summary>
		public override string ReadSource
		{
			// Rows are read from Target_Date_Method_View, while TableName still names the
			// Target_Date_Method table.
			get { return @"Target_Date_Method_View"; }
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
				// Three tables refer to this one through their complete__target_date_method_KEY
				// column. A new collection is built on every read.
				return new RelatedTableEntryCollection(
                    new RelatedTableEntry(@"Project_Template_Definition", @"complete__target_date_method_KEY", _TableName, TargetDateMethodKey),
                    new RelatedTableEntry(@"Schedule_Item_Series", @"complete__target_date_method_KEY", _TableName, TargetDateMethodKey),
                    new RelatedTableEntry(@"Task_Template", @"complete__target_date_method_KEY", _TableName, TargetDateMethodKey)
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
				// sort defaults to 10000 when no value is given. All three columns are marked
				// Fixed.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    TargetDateMethodKey,
                    Sort,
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
		   // Target date methods are read only. Edits to them are never saved.
		   get { return false; }
	   }

		/// <summary>
		/// {@inheritDoc}
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// The primary key is not auto-numbered, so its values come from the data rather than
			// being generated.
			get { return false; }
		}

		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Target_Date_Method";

		#endregion

		#region Private Fields

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly TargetDateMethodEntity _instance = new TargetDateMethodEntity();

		/// <summary>
		/// Column descriptors.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>target_date_method_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetDateMethodKey = new DataColumnDescriptor(
			/* Column name         */ "target_date_method_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.Fixed
			);

		/// <summary>
		///    Provides information about the column, <tt>sort</tt> column.
		///    Default value is <tt>10000</tt>.
		/// </summary>
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor(
			/* Column name         */ "sort",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ 10000,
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
