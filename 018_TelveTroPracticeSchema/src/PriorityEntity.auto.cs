#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region PriorityEntity

	/// <summary>
	/// Encapsulates access to data stored in priority table.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class cannot be instantiated; use the <see cref="PriorityEntity.Instance"/> singleton
	/// to access its functionality.
	/// </para>
	/// <para>
	/// Following is a description of the properties and operations for this logical entity:
	/// </para>
	/// <para>
	/// Entity Priority, a(n) WITH IDENTITY KEY ACCESS, read only,
	/// and accesses a database view for READ operations.
	/// </para>
	/// </remarks>
	[global::System.CLSCompliantAttribute( false )]
	public class PriorityEntity : EntityBase
	{
		#region Inner Classes
		#endregion

		#region Identifiers

		/// <summary>
		/// Name of the main table for this entity.
		/// </summary>
		public const string _TableName = "Priority";
		#endregion

		#region Fields

		/// <summary>
		/// A reference to a singleton instance of this entity.
		/// </summary>
		private static readonly PriorityEntity _instance = new PriorityEntity();

		/// <summary>
		/// Cached by ColumnDescriptors on first read. The null test is unguarded, so a race can
		/// only rebuild the same three descriptors.
		/// </summary>
		private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Descriptor for the Priority Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				PriorityKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"priority_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		/// <summary>
		/// Descriptor for the Sort column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				Sort
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"sort",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						10000,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		/// <summary>
		/// Descriptor for the Description column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				Description
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"description",
						global::System.Data.SqlDbType.NVarChar,
						250, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		#endregion

		#region Logical-Physical Access
		/// <summary>
		/// Gets the singleton instance of this type.
		/// </summary>
		public static PriorityEntity Instance => _instance;

		/// <summary>
		/// Private to enforce use of singleton <see cref="Instance"/> property.
		/// </summary>
		private PriorityEntity()
			: base()
		{
		}
		#endregion

		#region EntityBase Implementation

		#region Names

		/// <summary>
		/// Gets the name of the primary database table for this entity.
		/// </summary>
		public override string TableName => _TableName;

		/// <summary>
		/// Gets the name of the primary key column for this entity.
		/// </summary>
		public override string PrimaryKeyName => PriorityKey.ColumnName;

		/// <summary>
		/// Gets the source from which rows should be read.
		/// </summary>
		public override string ReadSource => "Priority_View";
		#endregion

		#region Identifiers

		/// <summary>
		/// If <b>true</b>, entity has a columnar identifier in domain-specific database
		/// views.
		/// </summary>
		public override bool HasIdentifier => true;

		/// <summary>
		/// This is the column in domain-specific database views that contains the identifier.
		/// </summary>
		public override string IdentifierName => Description.ColumnName;
		#endregion

		#region Related Tables

		/// <summary>
		/// Gets information about tables related to this one.
		/// </summary>
		public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables
			=> new TelveTro.Common.DataService.RelatedTableEntryCollection( new TelveTro.Common.DataService.RelatedTableEntry[]
				{
					new TelveTro.Common.DataService.RelatedTableEntry( "Interaction", "priority_KEY", PriorityEntity._TableName, PriorityKey.ColumnName ),
					new TelveTro.Common.DataService.RelatedTableEntry( "Project_Template", "priority_KEY", PriorityEntity._TableName, PriorityKey.ColumnName ),
					new TelveTro.Common.DataService.RelatedTableEntry( "Schedule_Item", "priority_KEY", PriorityEntity._TableName, PriorityKey.ColumnName )

				} );
		#endregion

		#region Columns

		/// <summary>
		/// Gets descriptors for columns used by this entity.
		/// </summary>
		public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
		{
			// All three descriptors carry IsView, which matches ReadSource being Priority_View
			// rather than the Priority table. Sort defaults to 10000 when no value is supplied.
			get
			{
				// The collection is built once and kept. The later reads return the same object.
				if ( null == _columnDescriptors )
				{
					// Order is key, sort, then description. Description also serves as
					// IdentifierName in domain-specific views.
					_columnDescriptors
						= new TelveTro.Common.DataService.DataColumnDescriptorCollection( new TelveTro.Common.DataService.DataColumnDescriptor[]
							{
										PriorityKey,
										Sort,
										Description} );
				}
				// PersistChanges is false for this entity, so these descriptors describe what is
				// read, not what is written.
				return _columnDescriptors;
			}
		}
		#endregion

		#region Character Data

		#endregion

		#region Other Properties

		/// <summary>
		/// If <b>true</b>, call stored procedures to write data.
		/// </summary>
		public override bool PersistChanges => false;

		/// <summary>
		/// If <b>false</b>, primary key does not have IDENTITY attribute in the database.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;
		#endregion
		#endregion

	}
	#endregion

}

#pragma warning restore 1591
