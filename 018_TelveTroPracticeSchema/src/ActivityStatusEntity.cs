using System;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region ActivityStatusEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the ActivityStatusRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public class ActivityStatusEntity : EntityBase
	{
		/// <summary>
		/// The single instance is created when the type is first touched, so every caller shares
		/// the same column descriptors and table metadata.
		/// </summary>
		private static readonly ActivityStatusEntity _instance = new ActivityStatusEntity();

		public static ActivityStatusEntity Instance => _instance;

		public const string _TableName = "Activity_Status";
		public static readonly DataColumnDescriptor ActivityStatusKey = new DataColumnDescriptor(		"activity_status_KEY",		System.Data.SqlDbType.Int,	10,	0,	null,	DBNull.Value,	DataColumnDescriptorOptions.Protected		);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(		"description",		System.Data.SqlDbType.NVarChar,	250,	0,	string.Intern("Latin1_General_CI_AS"),	"",	DataColumnDescriptorOptions.Protected		);

		private ActivityStatusEntity() { }

		public override string TableName => _TableName;

		/// <summary>
		/// Relies on DataColumnDescriptor converting to its column name, so the key name here is
		/// "activity_status_KEY".
		/// </summary>
		public override string PrimaryKeyName => ActivityStatusKey;

		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		public override string IdentifierName => Description;

		/// <summary>
		/// Activity rows reference this table through activity_status_KEY, so deleting or
		/// renumbering a status affects those rows.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Activity", "activity_status_KEY", _TableName, ActivityStatusKey ) );
			private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				// Built lazily on first read and cached in a static field shared by all callers;
				// the check is not locked.
				if( _columnDescriptors == null ) {
					_columnDescriptors = new DataColumnDescriptorCollection(ActivityStatusKey, Description);
				}
				return _columnDescriptors;
			}
		}


		/// <summary>
		/// Rows of this lookup table are never written back, which matches the Protected option on
		/// both columns.
		/// </summary>
		public override bool PersistChanges => false;

		/// <summary>
		/// Keys are not generated automatically here; a status row carries its own key value.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;
		}
	#endregion
}
#pragma warning restore 1591
