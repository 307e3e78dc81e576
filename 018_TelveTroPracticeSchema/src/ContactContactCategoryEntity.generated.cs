/*
 * Declares the Contact_Contact_Category link table, which pairs a contact with a contact category,
 * as one shared entity object. Instance verifies once that both foreign-key name constants match
 * DataSetTools.BuildRelationName, and AddRelations links rows to Contact and Contact_Category in a
 * DataSet. GetHistory passes GetStandardHistory a callback that labels each row with its key and
 * with the category's id and description. That category text is read from the database for every
 * history row.
 */
using System; // Guid
using System.ComponentModel; // AsyncCompletedEventArgs
using System.Collections.Generic; // IDictionary<,>
using System.Data; // DataSet
using System.Diagnostics; // DebuggerNonUserCode
using System.Diagnostics.CodeAnalysis; // SuppressMessage
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Stores the professional categories assigned to a prospect or client contact
	/// </summary>
	[System.CLSCompliant(false)]
	public class ContactContactCategoryEntity : EntityBase
	{
		#region Singleton
		private static readonly ContactContactCategoryEntity _instance = new ContactContactCategoryEntity();

		public static ContactContactCategoryEntity Instance
			{
			get
				{
				if (!_performedSanityCheck)
					{
					// Set before checking, so a mismatch throws only on the first access of
					// Instance.
					_performedSanityCheck = true;

					if (0 != string.CompareOrdinal(RelationToContact, DataSetTools.BuildRelationName(_TableName, ContactKey, "Contact", "contact_KEY")))
						{
						throw new System.InvalidOperationException("RelationToContact");
						}

					// The category side compares against ContactCategoryEntity's key column, so
					// renaming that column also requires updating RelationToContactCategory.
					if (0 != string.CompareOrdinal(RelationToContactCategory, DataSetTools.BuildRelationName(_TableName, ContactCategoryKey, "Contact_Category", ContactCategoryEntity.ContactCategoryKey)))
						{
						throw new System.InvalidOperationException("RelationToContactCategory");
						}
					}
				return _instance;
				}
			}

		private ContactContactCategoryEntity()
			{
			}
		#endregion

		public override void AddRelations(DataSet ds)
			{
			// Add parent(-s) relation
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, ContactKey);
			DataSetTools.AddRelation(ds, "Contact_Category", ContactCategoryEntity.ContactCategoryKey, _TableName, ContactCategoryKey);
			}

		public static readonly DataColumnDescriptor ContactContactCategoryKey = new DataColumnDescriptor("contact_contact_category_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Auto-populated, unlike the other columns, which use no options.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.IsAutoPopulated);	
		
		public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor("contact_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ContactCategoryKey = new DataColumnDescriptor("contact_category_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		private static bool _performedSanityCheck = false;
		public const string _TableName = "Contact_Contact_Category";
		public const string RelationToContact = "FK_Contact_Contact_Category__Contact";
		public const string RelationToContactCategory = "FK_Contact_Contact_Category__Contact_Category";
		
		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
		{
			// Captures context, so GetStandardHistory can label each row from the row alone.
			Func<DataRow, HistoryIdentity> getHistoryIdentity = (row) => GetHistoryIdentity(context, row);

			GetStandardHistory(context, restriction, getHistoryIdentity);
		}
		
		private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow)
		{
			string historyIdentifier = null;

			if (!string.IsNullOrEmpty(this.PrimaryKeyName))
				{
				// Formats the link row's own key, ContactContactCategoryKey, with the data
				// service's format provider.
				historyIdentifier = Convert.ToString(historyRow[this.PrimaryKeyName], context.DataService.GetFormatProvider());
				}
				
			// This breaks the default mechanism for discovering parent entities.  It may be that there are none, or that it's not exact.
			var entityKey = (int)historyRow[ContactCategoryKey];			
			// Runs one scalar query per history row. It restricts Contact_Category to the key,
			// redefines Description as id, " - " and description, and drops every other field so
			// the scalar is that text. A category with id A1 and description Audit gives "A1 -
			// Audit"; a missing row or a non-string result leaves the name empty.
			var historyName = context.DataService.QueryScalar(Entities.ContactCategory.Restrict(Fields.ContactCategoryKey == entityKey).Redefine(Fields.Description, Fields.ContactCategoryId + " - " + Fields.Description).DropAllBut(Fields.Description)) as string ?? string.Empty;
			
			return new HistoryIdentity(this, historyIdentifier, historyName);
		}
		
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
				return ContactContactCategoryKey;
				}
			}

		public override string ReadSource
			{
			get
				{
				return _TableName;
				}
			}

		private static DataColumnDescriptorCollection _columnDescriptors = null;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if (null == _columnDescriptors)
					{
					// Built once on the first read and then shared; the key column comes first and
					// the changeset columns last.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
						{
						ContactContactCategoryKey,
						UpdateStaffKey,
						ContactKey,
						ContactCategoryKey,
						CreateChangesetKey,
						UpdateChangesetKey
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
		}
}
