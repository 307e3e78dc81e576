using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;


namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Associates an e-mail with a contact, including information on the type of e-mail address 
	/// and its relative position. This allows one contact to store many e-mail address and 
	/// specify which, of possibly several, is the primary address. 
	/// </summary>
	[CLSCompliant(false)]
	public class ContactEmailEntity : EntityBase
	{
		/// <summary>
		/// Single shared instance; the constructor is private, so all access goes through Instance.
		/// </summary>
		private static readonly ContactEmailEntity _instance = new ContactEmailEntity();
		/// <summary>
		/// Set before the relation names are compared, so the check runs on the first access only,
		/// even when that access throws.
		/// </summary>
		private static bool _performedSanityCheck;

		public const string _TableName = "Contact_Email";

		#region Related Tables

		public const string RelationToContact = "FK_Contact_Email__Contact";
		public const string RelationToContactEmailType = "FK_Contact_Email__Contact_Email_Type";
		#endregion
		
		#region Column Descriptors

		/// <summary>
		/// Primary key of the contact_Email table.
		/// </summary>
		public static readonly DataColumnDescriptor ContactEmailKey = new DataColumnDescriptor
		(
			"contact_email_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, 0
		);
		/// <summary>
		/// Staff represented by the update__staff_KEY column. Links to primary key of the Staff table.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor
		(
			"update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull
		);
		/// <summary>
		/// Greenwich mean time representation of the last time this row was updated.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor
		(
			"update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull
		);
		/// <summary>
		/// Contact represented by the contact_KEY column. Links to primary key of the Contact table.
		/// </summary>
		public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor
		(
			"contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, 0
		);
		/// <summary>
		/// Contact_Email_Type represented by the contact_email_type_KEY column. Links to primary key of the Contact_Email_Type table.
		/// </summary>
		public static readonly DataColumnDescriptor ContactEmailTypeKey = new DataColumnDescriptor
		(
			"contact_email_type_KEY", SqlDbType.Int, 10, 0, null, 1, 0
		);
		/// <summary>
		/// The email address being associated with a contact.
		/// </summary>
		public static readonly DataColumnDescriptor Email = new DataColumnDescriptor
		(
			"email", SqlDbType.NVarChar, 320, 0, "Latin1_General_CI_AS", "", 0
		);
		/// <summary>
		/// Changeset represented by the create__changeset_KEY column. Links to primary key of the Changeset table.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor
		(
			"create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, 0
		);
		/// <summary>
		/// Changeset represented by the update__changeset_KEY column. Links to primary key of the Changeset table.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor
		(
			"update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, 0
		);
		/// <summary>
		/// Defaults to an empty string, like Email, rather than DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor DisplayAs = new DataColumnDescriptor
		(
			"display_as", SqlDbType.NVarChar, 320, 0, "Latin1_General_CI_AS", "", 0
		);
		#endregion

		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
		{
			// Every history row for this table is labelled with its e-mail type and address
			// instead of the key alone.
			GetStandardHistory(context, restriction, row => GetHistoryIdentity(row, context));
		}

		/// <summary>
		/// Builds the label shown for one Contact_Email row in the change history.
		/// </summary>
		private HistoryIdentity GetHistoryIdentity(DataRow historyRow, HistoryContext context)
		{
			string primaryKey = null;

			// With no primary key name the identity carries a null key and only the description.
			if (!string.IsNullOrEmpty(PrimaryKeyName))
			{
				primaryKey = Convert.ToString(historyRow[PrimaryKeyName], context.DataService.GetFormatProvider());
			}

			// Unboxes the stored int straight to the enum, so a DBNull type key throws
			// InvalidCastException here; the column defaults to 1 to keep new rows from reaching
			// this with DBNull.
			ContactEmailType contactEmailType = (ContactEmailType)historyRow[ContactEmailTypeKey];

			string objectDescription =
				String.Format(
					"{0}: {1}",
					contactEmailType, historyRow[Email]
				);

			return new HistoryIdentity(this, primaryKey, objectDescription);
		}

		public static ContactEmailEntity Instance
		{
			[DebuggerHidden]
			get
			{
				// Not locked; concurrent first callers may both run the comparisons, which is
				// harmless because they only read constants.
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;

					// The constant must equal the name DataSetTools builds from child table, child
					// column, parent table and parent column; the ordinal comparison also makes
					// case differences fail.
					if (String.Compare(RelationToContact, DataSetTools.BuildRelationName(_TableName, ContactKey, "Contact", ContactEntity.ContactKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToContact");
					}
					if (String.Compare(RelationToContactEmailType, DataSetTools.BuildRelationName(_TableName, ContactEmailTypeKey, "Contact_Email_Type", ContactEmailTypeEntity.ContactEmailTypeKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToContactEmailType");
					}
				}

				return _instance;
			}
		}
		
		[DebuggerHidden]
		private ContactEmailEntity()
		{
		}
		
		/// <summary>
		/// Contact and Contact_Email_Type are the parents here and Contact_Email is the child in
		/// both relations.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Contact", ContactEntity.ContactKey, _TableName, ContactKey);
			DataSetTools.AddRelation(ds, "Contact_Email_Type", ContactEmailTypeEntity.ContactEmailTypeKey, _TableName, ContactEmailTypeKey);
		}

		/// <summary>
		/// Returns the name of the table being represented by this schema entity.
		/// </summary>
		[DebuggerHidden]
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}
		
		/// <summary>
		/// Primary key of the Contact_Email table.
		/// </summary>
		[DebuggerHidden]
		public override string PrimaryKeyName
		{
			get
			{
				return ContactEmailKey;
			}
		}

		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}

		[DebuggerHidden]
		public override RelatedTableEntryCollection RelatedTables
		{
			get	
			{
				// A new collection is built on each access, so callers may change it without
				// affecting others.
				return new RelatedTableEntryCollection
				(
					new RelatedTableEntry[]
					{
						new RelatedTableEntry("Monitored_Event_Action", "contact_email_KEY", _TableName, ContactEmailKey), 
						new RelatedTableEntry("Recorded_Event_Notification", "contact_email_KEY", _TableName, ContactEmailKey)
					}
				);
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns a description of the columns in Contact_Email.
		/// </summary>
		[DebuggerHidden]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get 
			{
				// Built lazily and without a lock; concurrent first callers may each build an
				// equal collection, and the last one assigned is kept.
				if (_columnDescriptors == null)
				{
					// This order is the column order of the descriptor collection.
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new DataColumnDescriptor[]
						{
							ContactEmailKey, 
							UpdateStaffKey, 
							UpdateDateUtc, 
							ContactKey, 
							ContactEmailTypeKey, 
							Email, 
							CreateChangesetKey, 
							UpdateChangesetKey, 
							DisplayAs
						}
					);
				}

				return _columnDescriptors;
			}
		}
		
		[DebuggerHidden]
		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}
	}
}
