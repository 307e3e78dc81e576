using System;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region ActivitySurchargeMethodEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the ActivitySurchargeMethodRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public class ActivitySurchargeMethodEntity : EntityBase
	{
		/// <summary>
		/// The single instance is created when the type is first touched, so every caller shares
		/// the same descriptors.
		/// </summary>
		private static readonly ActivitySurchargeMethodEntity _instance = new ActivitySurchargeMethodEntity();

		public static ActivitySurchargeMethodEntity Instance => _instance;

		public const string _TableName = "Activity_Surcharge_Method";
		/// <summary>
		/// Protected with a DBNull default: the key must come from existing data, since this table
		/// is not written back.
		/// </summary>
		public static readonly DataColumnDescriptor ActivitySurchargeMethodKey = new DataColumnDescriptor(		"activity_surcharge_method_KEY",		System.Data.SqlDbType.Int,	10,	0,	null,	DBNull.Value,	DataColumnDescriptorOptions.Protected		);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(		"description",		System.Data.SqlDbType.NVarChar,	250,	0,	string.Intern("Latin1_General_CI_AS"),	"",	DataColumnDescriptorOptions.Protected		);

		private ActivitySurchargeMethodEntity() { }

		public override string TableName => _TableName;

		public override string PrimaryKeyName => ActivitySurchargeMethodKey;

		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		/// <summary>
		/// The description is the human-readable identifier, which is why HasIdentifier is true.
		/// </summary>
		public override string IdentifierName => Description;

		/// <summary>
		/// Activity rows point here through activity_surcharge_method_KEY, so a surcharge method
		/// cannot be removed while activities still reference it.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Activity", "activity_surcharge_method_KEY", _TableName, ActivitySurchargeMethodKey ) );
			private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				if( _columnDescriptors == null ) {
					_columnDescriptors = new DataColumnDescriptorCollection(ActivitySurchargeMethodKey, Description);
				}
				return _columnDescriptors;
			}
		}


		/// <summary>
		/// Surcharge methods are read-only reference data and are not saved from this layer.
		/// </summary>
		public override bool PersistChanges => false;

		/// <summary>
		/// Keys are supplied explicitly and not generated automatically.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;
		}
	#endregion
}
#pragma warning restore 1591
