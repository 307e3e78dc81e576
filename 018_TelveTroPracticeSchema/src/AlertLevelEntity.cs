using System;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region AlertLevelEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the AlertLevelRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public class AlertLevelEntity : EntityBase
	{
		/// <summary>
		/// The single instance is created on first use of the type and shared by every caller.
		/// </summary>
		private static readonly AlertLevelEntity _instance = new AlertLevelEntity();

		public static AlertLevelEntity Instance => _instance;

		public const string _TableName = "Alert_Level";
		/// <summary>
		/// Protected with no default key: alert levels are predefined rows and are not created
		/// here.
		/// </summary>
		public static readonly DataColumnDescriptor AlertLevelKey = new DataColumnDescriptor(		"alert_level_KEY",		System.Data.SqlDbType.Int,	10,	0,	null,	DBNull.Value,	DataColumnDescriptorOptions.Protected		);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(		"description",		System.Data.SqlDbType.NVarChar,	250,	0,	string.Intern("Latin1_General_CI_AS"),	"",	DataColumnDescriptorOptions.Protected		);

		private AlertLevelEntity() { }

		public override string TableName => _TableName;

		public override string PrimaryKeyName => AlertLevelKey;

		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		public override string IdentifierName => Description;

		/// <summary>
		/// Both monitored and recorded events refer to an alert level by alert_level_KEY, so
		/// changing a level's key affects both tables.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Monitored_Event", "alert_level_KEY", _TableName, AlertLevelKey ),new RelatedTableEntry( "Recorded_Event", "alert_level_KEY", _TableName, AlertLevelKey ) );
			private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				// Built once on first access and cached statically. Unsynchronised concurrent
				// first calls may each build a collection, and the last one assigned is kept.
				if( _columnDescriptors == null ) {
					_columnDescriptors = new DataColumnDescriptorCollection(AlertLevelKey, Description);
				}
				return _columnDescriptors;
			}
		}


		/// <summary>
		/// Alert levels are reference data and are never written back.
		/// </summary>
		public override bool PersistChanges => false;

		/// <summary>
		/// Alert level keys are fixed values and are not generated automatically.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;
		}
	#endregion
}
#pragma warning restore 1591
