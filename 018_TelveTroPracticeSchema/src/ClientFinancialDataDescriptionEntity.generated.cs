/*
 * Declares the schema of the Client_Financial_Data_Description table as one shared entity object.
 * Static column descriptors give each column's name, SQL type, size, collation and initial value.
 * The overridden properties tell the EntityBase machinery which table to read and write, which
 * column is the key and which is the display identifier. ColumnDescriptors gathers the static
 * descriptors into one cached collection, and RelatedTables names Client_Financial_Data as the
 * table whose rows point back here through the description key.
 */
using System; // Guid
using System.ComponentModel; // AsyncCompletedEventArgs
using System.Collections.Generic; // IDictionary<,>
using System.Data; // DataSet
using System.Diagnostics; // DebuggerNonUserCode
using System.Diagnostics.CodeAnalysis; // SuppressMessage
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Stores data descriptions for client financial data entries
	/// </summary>
	[System.CLSCompliant(false)]
	public class ClientFinancialDataDescriptionEntity : EntityBase
	{
		#region Singleton
		/// <summary>
		/// Created once during static initialization; with the private constructor below, every
		/// caller shares this one object through Instance.
		/// </summary>
		private static readonly ClientFinancialDataDescriptionEntity _instance = new ClientFinancialDataDescriptionEntity();

		public static ClientFinancialDataDescriptionEntity Instance
			{
			get
				{
				return _instance;
				}
			}

		private ClientFinancialDataDescriptionEntity()
			{
			}
		#endregion

		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Key column whose initial value is DBNull.Value, where the two changeset columns pass 0
		/// in the same position.
		/// </summary>
		public static readonly DataColumnDescriptor ClientFinancialDataDescriptionKey = new DataColumnDescriptor("client_financial_data_description_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Free text of up to 100 characters, case-insensitive and accent-sensitive, starting as an
		/// empty string; IdentifierName points at this column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor FinancialValueFormat = new DataColumnDescriptor("financial_value_format", System.Data.SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		public const string _TableName = "Client_Financial_Data_Description";
		
		public override string TableName
			{
			get
				{
				return _TableName;
				}
			}

		public override string PrimaryKeyName
			{
			get
				{
				// A DataColumnDescriptor is returned where a string is expected, so this relies on
				// the descriptor converting implicitly to string.
				return ClientFinancialDataDescriptionKey;
				}
			}

		public override string ReadSource
			{
			get
				{
				return _TableName;
				}
			}

		public override bool HasIdentifier
			{
			get
				{
				return true;
				}
			}

		public override string IdentifierName
			{
			get
				{
				return Description;
				}
			}

		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				// A new collection is built on every read; its single entry pairs
				// Client_Financial_Data.client_financial_data_description_KEY with this table's
				// key column.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
					{
					new RelatedTableEntry("Client_Financial_Data", "client_financial_data_description_KEY", _TableName, ClientFinancialDataDescriptionKey)
					});
				}
			}

		/// <summary>
		/// Shared by all readers and filled on the first read of ColumnDescriptors; every later
		/// read returns the same collection.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors = null;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if (null == _columnDescriptors)
					{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
						{
						CreateChangesetKey,
						UpdateChangesetKey,
						ClientFinancialDataDescriptionKey,
						Description,
						FinancialValueFormat
						});
					}
				return _columnDescriptors;
				}
			}

		public override bool PersistChanges
			{
			get
				{
				return true;
				}
			}

		/// <summary>
		/// This override disables PrimaryKey's "is autonumber" option and use the value used during creation
		/// The defaultest return value is null.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
			{
			get
				{
				return false;
				}
			}
		}
}
