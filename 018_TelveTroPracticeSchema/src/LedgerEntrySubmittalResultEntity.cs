using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Ledger_Entry_Submittal_Result.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntrySubmittalResultEntity: EntityBase
	{
		#region Class Members
		/// <summary>
		/// Other classes should use Instance, so that the relation name is checked before the
		/// entity is used.
		/// </summary>
		private static readonly LedgerEntrySubmittalResultEntity _instance = new LedgerEntrySubmittalResultEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor Approvalcode = new DataColumnDescriptor("approvalcode", SqlDbType.NVarChar, 6, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Errorcode = new DataColumnDescriptor("errorcode", SqlDbType.NVarChar, 6, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		/// <summary>
		/// The error description and the response use a case-sensitive collation, while the code
		/// columns are case-insensitive. Comparisons on these columns differ accordingly.
		/// </summary>
		public static readonly DataColumnDescriptor Errordesc = new DataColumnDescriptor("errordesc", SqlDbType.NVarChar, 200, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor LedgerEntryKey = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Response = new DataColumnDescriptor("response", SqlDbType.NVarChar, 200, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Responsecode = new DataColumnDescriptor("responsecode", SqlDbType.NVarChar, 6, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		/// <summary>
		/// This defaults to false, so a result row records a timeout only when it is set
		/// explicitly.
		/// </summary>
		public static readonly DataColumnDescriptor TimedOut = new DataColumnDescriptor("timed_out", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Transactionid = new DataColumnDescriptor("transactionid", SqlDbType.NVarChar, 60, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		#endregion //Class Members
	
		#region Constants
		public const string _TableName = "Ledger_Entry_Submittal_Result";
	
		// Class relation names
		public const string RelationToLedgerEntrySubmittal = "FK_Ledger_Entry_Submittal_Result__Ledger_Entry_Submittal";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LedgerEntrySubmittalResultEntity()
		{}
		#endregion //Constructor

		#region Base Class Overrides

		/// <summary>
		/// Adds any defined relations between this entity and another.
		/// </summary>
		/// <param name="ds"><see cref="DataSet"/> object entities are added to.</param>
		/// <remarks>
		/// Implementation of this method is entirely optional.  Only models with multiple tables interrelated
		/// with defined relationships would need to add these.
		/// </remarks>
		public override void AddRelations(DataSet ds)
		{
			// this table to Ledger_Entry_Submittal
			TelveTro.Common.DataSetTools.AddRelation(ds, LedgerEntrySubmittalEntity._TableName, LedgerEntrySubmittalEntity.LedgerEntryKey, _TableName, LedgerEntryKey);
		}
		#endregion //Base Class Overrides

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LedgerEntrySubmittalResultEntity"/> defined for the library.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the a constant value does not match the relations defined by the entity.
		/// </exception>
		public static LedgerEntrySubmittalResultEntity Instance
		{
			get 
			{
				if (_performedSanityCheck == false)
				{
					// The flag is set before the check, so a failure is thrown only once, and
					// later reads return the instance unchecked.
					_performedSanityCheck = true;

					// Ledger_Entry_Submittal
					if (string.Compare(RelationToLedgerEntrySubmittal, DataSetTools.BuildRelationName(_TableName, LedgerEntryKey, LedgerEntrySubmittalEntity._TableName, LedgerEntrySubmittalEntity.LedgerEntryKey), StringComparison.Ordinal) != 0) 
						throw new InvalidOperationException("RelationToLedgerEntrySubmittal");
				}
				return _instance;
			}
		}
		#endregion //Public Instances

		#region Public Properties
		/// <summary>
		/// Gets the name of the SQL Server table the entity manages.
		/// </summary>
		/// <value>The name of the SQL Server table.</value>
		public override string TableName
		{
			get { return LedgerEntrySubmittalResultEntity._TableName; }
		}

		private static bool _performedSanityCheck;
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			// Both the result and its parent submittal are keyed by ledger_entry_KEY, which makes
			// this a one-to-one link per ledger entry.
			get { return LedgerEntrySubmittalResultEntity.LedgerEntryKey; }
		}

		/// <summary>
		/// Gets the source of the data managed by this entity.
		/// </summary>
		/// <value>The source of the data presented by the entity.</value>
		/// <remarks>
		/// This is used to specify a different data source for the table than its name in the database.
		/// Typically used when data is queried through a view.  In this case, the property is overridden
		/// and the view name returned instead of the standard <see cref="TableName"/> value.
		/// </remarks>
		public override string ReadSource
		{
			get { return _TableName; }
		}

		/// <summary>
		/// Gets the column descriptors used to create the <see cref="DataClass"/>.
		/// </summary>
		/// <value>A collection of <see cref="DataColumnDescriptor"/> objects.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection( new DataColumnDescriptor[] 
						{
							LedgerEntrySubmittalResultEntity.Approvalcode,
							LedgerEntrySubmittalResultEntity.Errorcode,
							LedgerEntrySubmittalResultEntity.Errordesc,
							LedgerEntrySubmittalResultEntity.LedgerEntryKey,
							LedgerEntrySubmittalResultEntity.Response,
							LedgerEntrySubmittalResultEntity.Responsecode,
							LedgerEntrySubmittalResultEntity.TimedOut,
							LedgerEntrySubmittalResultEntity.Transactionid
						});
				}

				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets a value that indicates if the data defined by the entity can be persisted.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the entity objects can be persisted, otherwise <c>false</c>.
		/// </returns>
		public override bool PersistChanges
		{
			get { return true; }
		}
		/// <summary>
		/// Gets a value that indicates whether the data source is set to auto increment the entity's primary key.
		/// </summary>
		/// <value>Set a <see cref="Nullable{T}.HasValue">non null</see> <b>true</b> if the source auto increments the primary key.</value>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// This is false, so ledger_entry_KEY has to come from the parent submittal row and is
			// not generated.
			get { return false; }
		}
		#endregion //Public Properties
	}
}
