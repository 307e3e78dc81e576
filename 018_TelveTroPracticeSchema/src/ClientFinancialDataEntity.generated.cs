/*
 * Declares the Client_Financial_Data table as one shared entity object; by its composite key, the
 * table holds one financial value per client, description and tax year. On first access, Instance
 * checks that the three foreign-key name constants match the names DataSetTools.BuildRelationName
 * builds from this table's columns and the parent tables. AddRelations adds those same three
 * parent links to a DataSet. Rows are keyed by PrimaryKeyColumnNames, since PrimaryKeyName is
 * empty, and column descriptors are cached in a static collection on first use.
 */
using System; // Guid
using System.Collections.Generic; // IDictionary<,>
using System.Data; // DataSet
using System.Diagnostics; // DebuggerNonUserCode
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Stores uploaded client financial data
	/// </summary>
	[System.CLSCompliant(false)]
	public class ClientFinancialDataEntity : EntityBase
	{
		#region Singleton
		private static readonly ClientFinancialDataEntity _instance = new ClientFinancialDataEntity();

		public static ClientFinancialDataEntity Instance
			{
			get
				{
				if (!_performedSanityCheck)
					{
					// The flag is set before the comparisons, so a failing check throws only on
					// the first access; later accesses skip the checks and return the instance.
					_performedSanityCheck = true;

					// CompareOrdinal returns 0 only on an exact character match, so any rename of
					// a table or key column here must be mirrored in the matching constant, or an
					// InvalidOperationException carrying the constant's name is raised.
					if (0 != string.CompareOrdinal(RelationToClient, DataSetTools.BuildRelationName(_TableName, ClientKey, "Client", "client_KEY")))
						{
						throw new System.InvalidOperationException("RelationToClient");
						}

					if (0 != string.CompareOrdinal(RelationToClientFinancialDataDescription, DataSetTools.BuildRelationName(_TableName, ClientFinancialDataDescriptionKey, ClientFinancialDataDescriptionEntity._TableName, ClientFinancialDataDescriptionEntity.ClientFinancialDataDescriptionKey)))
						{
						throw new System.InvalidOperationException("RelationToClientFinancialDataDescription");
						}

					if (0 != string.CompareOrdinal(RelationToIntegrationApplication, DataSetTools.BuildRelationName(_TableName, IntegrationApplicationKey, "Integration_Application", IntegrationApplicationEntity.IntegrationApplicationKey)))
						{
						throw new System.InvalidOperationException("RelationToIntegrationApplication");
						}
					}
				return _instance;
				}
			}

		private ClientFinancialDataEntity()
			{
			}
		#endregion

		/// <summary>
		/// Adds the parent-to-child relations for Client, Client_Financial_Data_Description and
		/// Integration_Application, using the same table and key pairs that Instance checks against
		/// the relation name constants.
		/// </summary>
		public override void AddRelations(DataSet ds)
			{
			// Add parent(-s) relation
			DataSetTools.AddRelation(ds, "Client", "client_KEY", _TableName, ClientKey);
			DataSetTools.AddRelation(ds, ClientFinancialDataDescriptionEntity._TableName, ClientFinancialDataDescriptionEntity.ClientFinancialDataDescriptionKey, _TableName, ClientFinancialDataDescriptionKey);
			DataSetTools.AddRelation(ds, "Integration_Application", IntegrationApplicationEntity.IntegrationApplicationKey, _TableName, IntegrationApplicationKey);
			}
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ClientFinancialDataKey = new DataColumnDescriptor("client_financial_data_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ClientFinancialDataDescriptionKey = new DataColumnDescriptor("client_financial_data_description_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor IntegrationApplicationKey = new DataColumnDescriptor("integration_application_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor IntegrationApplicationYear = new DataColumnDescriptor("integration_application_year", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor TaxYear = new DataColumnDescriptor("tax_year", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Decimal with precision 25 and scale 6: up to 19 digits before the point and 6 after, so
		/// 1234.5 is held as 1234.500000.
		/// </summary>
		public static readonly DataColumnDescriptor FinancialValue = new DataColumnDescriptor("financial_value", System.Data.SqlDbType.Decimal, 25, 6, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor EntryDateUtc = new DataColumnDescriptor("entry_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Read and written only by the Instance getter.
		/// </summary>
		private static bool _performedSanityCheck = false;
		public const string _TableName = "Client_Financial_Data";
		public const string RelationToClient = "FK_Client_Financial_Data__Client";
		public const string RelationToClientFinancialDataDescription = "FK_Client_Financial_Data__Client_Financial_Data_Description";
		public const string RelationToIntegrationApplication = "FK_Client_Financial_Data__Integration_Application";
		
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
				// No single key column is named here; the row key is the three-column set in
				// PrimaryKeyColumnNames, and ClientFinancialDataKey is not part of it.
				return string.Empty;
				}
			}

		public override string ReadSource
			{
			get
				{
				return _TableName;
				}
			}

		/// <summary>
		/// Built once on the first read of ColumnDescriptors and then shared; the changeset keys
		/// come first, then the row key, the three foreign keys and the data columns.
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
						ClientFinancialDataKey,
						ClientKey,
						ClientFinancialDataDescriptionKey,
						IntegrationApplicationKey,
						IntegrationApplicationYear,
						TaxYear,
						FinancialValue,
						EntryDateUtc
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

		public override IEnumerable<string> PrimaryKeyColumnNames
			{
			get
				{
				// Example: two rows for client 7, description 3 and the same tax year share one
				// key, while a different tax year gives a separate row.
				return new string[] { ClientKey, ClientFinancialDataDescriptionKey, TaxYear };
				}
			}
		}
}
