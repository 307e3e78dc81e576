using System;
using System.Data;
using System.Diagnostics;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity description for the Outlook_Store table.
	/// </summary>
	[global::System.CLSCompliant(false)]
	public class OutlookStoreEntity : EntityBase
	{
		/// <summary>
		/// Created during type initialization. There are no relation-name checks, because this
		/// table declares no parent relations.
		/// </summary>
		private static readonly OutlookStoreEntity _instance = new OutlookStoreEntity();
		
		/// <summary>
		/// Database table name for Outlook_Store
		/// </summary>
		public const String _TableName = "Outlook_Store";
		
		
		/// <summary>
		/// Data column descriptors (definition)
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		
		/// <summary>
		/// Provides singleton access.
		/// </summary>
		public static OutlookStoreEntity Instance
		{
			// Returns the shared instance directly, with no one-time checks.
			[DebuggerStepThrough]
			get { return (_instance); }
		}
		
		#region Constructors.
		
		/// <summary>
		/// Declared private to discourage external use.
		/// </summary>
		private OutlookStoreEntity()
		{
		}
		
		#endregion
		
		#region EntityBase Members
		
		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>Physical name of the database table.</value>
		public override string TableName
		{
			get { return (_TableName); }
		}
		
		
		/// <summary>
		/// Gets the name of the primary key for the table.
		/// </summary>
		/// <value>Primary key column name.</value>
		public override string PrimaryKeyName
		{
			get { return ((String)OutlookStoreKey); }
		}
		

		/// <summary>
		/// Gets read source (table or view name).
		/// </summary>
		/// <value>The read source name.</value>
		public override String ReadSource
		{
			get { return (_TableName); }
		}
		
		
		/// <summary>
		/// Gets related tables
		/// </summary>
		/// <value>RelatedTables object.</value>
		public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables
		{
			// A new collection is built on every read.
			get
			{
				// Lists the three tables whose outlook_store_KEY refers to this table: the contact
				// synchronization folder, the firm index folder and the item table. The child
				// column names are literals.
				return new TelveTro.Common.DataService.RelatedTableEntryCollection(new TelveTro.Common.DataService.RelatedTableEntry[]{new TelveTro.Common.DataService.RelatedTableEntry("Outlook_Contact_Synchronization_Folder", "outlook_store_KEY", _TableName, (String)OutlookStoreKey), new TelveTro.Common.DataService.RelatedTableEntry("Outlook_Index_Folder_Firm", "outlook_store_KEY", _TableName, (String)OutlookStoreKey), new TelveTro.Common.DataService.RelatedTableEntry("Outlook_Item", "outlook_store_KEY", _TableName, (String)OutlookStoreKey)});
			}
		}
		
		
		/// <summary>
		/// Gets data column descriptors
		/// </summary>
		/// <value>DataColumnDescriptors object.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			[DebuggerStepThrough]
			get
			{
				// Built lazily without locking and then reused.
				if(_columnDescriptors == null)
				{
					// This array lists every column of the table: the key, the store id and its
					// checksum.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]{OutlookStoreKey, StoreId, StoreIdChecksum});
				}
				return _columnDescriptors;
			}
		}
		
		public override bool PersistChanges
		{
			get { return true; }
		}
		
		/// <summary>
		/// Returns false rather than null to override the base class default for key
		/// auto-numbering.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
		
		#endregion
		public static readonly DataColumnDescriptor OutlookStoreKey = new DataColumnDescriptor("outlook_store_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The length is 0 and the default is DBNull, the same as entry_id in the firm index folder
		/// table.
		/// </summary>
		public static readonly DataColumnDescriptor StoreId = new DataColumnDescriptor("store_id", System.Data.SqlDbType.VarBinary, 0, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// This column carries the PrimaryKey option even though PrimaryKeyName returns
		/// outlook_store_KEY.
		/// </summary>
		public static readonly DataColumnDescriptor StoreIdChecksum = new DataColumnDescriptor("store_id_checksum", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotPersisted);
	}
}
