/*
 * Describes the Interaction table to the data layer and hands out a single shared instance through
 * Instance. The first read of Instance checks each relation-name constant against
 * DataSetTools.BuildRelationName and throws if one no longer matches. The static column
 * descriptors feed ColumnDescriptors, which builds the list once and caches it. AddRelations links
 * Interaction to its four parent tables, and RelatedTables names the five tables that point back
 * through interaction_KEY. Reads go to Interaction_View rather than the table.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [UsedImplicitly,CLSCompliant(false)]
    public class InteractionEntity : EntityBase
    {
        /// <summary>
        /// Created once when the type is initialised; the private constructor below stops any other
        /// instance from being made.
        /// </summary>
        private static readonly InteractionEntity _instance = new InteractionEntity();
        /// <summary>
        /// Static, so the relation-name check runs once per process rather than once per caller.
        /// </summary>
        private static bool _performedSanityCheck;

        private InteractionEntity()
        { }

        public static InteractionEntity Instance
        {
            get
            {
                // The flag is set before any comparison runs. If a check throws, later reads of
                // Instance skip the checks and return the instance.
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;

                    // BuildRelationName takes this table and its foreign-key column first, then
                    // the parent table and its key column. The constant must match the result
                    // exactly under an ordinal, case-sensitive comparison. Renaming a table or
                    // column without updating the constant makes the first Instance read throw.
                    if (string.Compare(RelationToFileTransferEvent,
                                    DataSetTools.BuildRelationName(_TableName,
                                                                  FileTransferEventKey.ColumnName,
                                                                  FileTransferEventEntity._TableName,
                                                                  FileTransferEventEntity.FileTransferEventKey.ColumnName),
                                    StringComparison.Ordinal) != 0)
                    {
                        // The message is the name of the constant that failed the check, which
                        // tells you which relation to fix.
                        throw new InvalidOperationException("RelationToFileTransferEvent");
                    }

                    // Checks the Integration_Application link the same way: this table's
                    // integration_application_KEY against the parent's key column.
                    if (string.Compare(RelationToIntegrationApplication, 
										DataSetTools.BuildRelationName(_TableName,
																		IntegrationApplicationKey.ColumnName,
																		IntegrationApplicationEntity._TableName,
																		IntegrationApplicationEntity.IntegrationApplicationKey.ColumnName),
										StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToIntegrationApplication");
                    }

                    // Checks the Interaction_Subtype link against the constant, using the TinyInt
                    // interaction_subtype_KEY column on both sides.
                    if (string.Compare(RelationToInteractionSubtype,
										DataSetTools.BuildRelationName(_TableName,
																		InteractionSubtypeKey.ColumnName,
																		InteractionSubtypeEntity._TableName,
																		InteractionSubtypeEntity.InteractionSubtypeKey.ColumnName),
										StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToInteractionSubtype");
                    }

                    // Checks the Priority link, which is the last of the four; after it the
                    // instance is returned.
                    if (string.Compare(RelationToPriority,
										DataSetTools.BuildRelationName(_TableName,
																		PriorityKey.ColumnName,
																		PriorityEntity._TableName,
																		PriorityEntity.PriorityKey.ColumnName),
										StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToPriority");
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Used as the child table in every relation below and as the stem of ReadSource.
        /// </summary>
        public const string _TableName = "Interaction";

		#region Relationship Constants 
		/// <summary>
		/// Each constant follows FK_&lt;this table&gt;__&lt;parent table&gt;, and the check in
		/// Instance holds them to that form.
		/// </summary>
		public const string RelationToFileTransferEvent = "FK_Interaction__File_Transfer_Event";
		public const string RelationToIntegrationApplication = "FK_Interaction__Integration_Application";
		public const string RelationToInteractionSubtype = "FK_Interaction__Interaction_Subtype";
		public const string RelationToPriority = "FK_Interaction__Priority";
		#endregion 

        /// <summary>
        /// Primary key. Int with precision 10 and scale 0, defaulting to DBNull until a key is
        /// assigned.
        /// </summary>
        public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor InteractionTypeKey = new DataColumnDescriptor("interaction_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);
        /// <summary>
        /// TinyInt (precision 3, values 0–255), the same as the key declared by
        /// InteractionSubtypeEntity. An ADO.NET DataRelation needs the parent and child columns to
        /// have the same type, so change both together.
        /// </summary>
        public static readonly DataColumnDescriptor InteractionSubtypeKey = new DataColumnDescriptor("interaction_subtype_KEY", SqlDbType.TinyInt, 3, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor IntegrationApplicationKey = new DataColumnDescriptor("integration_application_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// DateTime with precision 23 and scale 3, SQL Server's millisecond form. Flagged NoInsert,
        /// as FileTransferEventKey is.
        /// </summary>
        public static readonly DataColumnDescriptor EntryDateUtc = new DataColumnDescriptor("entry_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.NoInsert);
        /// <summary>
        /// Case-insensitive collation, and limited to 50 characters. Subject and Body default to an
        /// empty string rather than DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor Subject = new DataColumnDescriptor("subject", SqlDbType.NVarChar, 50, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Body = new DataColumnDescriptor("body", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// Unlike the other keys, this foreign key defaults to 999 instead of DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor PriorityKey = new DataColumnDescriptor("priority_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Bit column that defaults to false.
        /// </summary>
        public static readonly DataColumnDescriptor Cleared = new DataColumnDescriptor("cleared", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Nullable link to File_Transfer_Event. It defaults to DBNull and is flagged NoInsert.
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferEventKey = new DataColumnDescriptor("file_transfer_event_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NoInsert);
        /// <summary>
        /// Every descriptor from here to StaffKey carries Immutable, unlike the editable Subject,
        /// Body, PriorityKey and Cleared above.
        /// </summary>
        public static readonly DataColumnDescriptor HasBody = new DataColumnDescriptor("has_body", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Immutable);
        /// <summary>
        /// The three list columns use a case-sensitive collation, where Subject and Body use a
        /// case-insensitive one.
        /// </summary>
        public static readonly DataColumnDescriptor ContactList = new DataColumnDescriptor("contact_list", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor OfList = new DataColumnDescriptor("of_list", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor StaffList = new DataColumnDescriptor("staff_list", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor ForContactKey = new DataColumnDescriptor("for__contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor OfClientKey = new DataColumnDescriptor("of__client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor OfOfficeKey = new DataColumnDescriptor("of__office_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor OfStaffKey = new DataColumnDescriptor("of__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);

        #region Relations
        /// <summary>
        /// Each AddRelation call passes the parent table and its key first, then this table and its
        /// foreign-key column. That is the reverse of the argument order used with
        /// BuildRelationName in Instance.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                FileTransferEventEntity._TableName,
                FileTransferEventEntity.FileTransferEventKey.ColumnName,
                _TableName,
                FileTransferEventKey.ColumnName);

            DataSetTools.AddRelation(ds,
                IntegrationApplicationEntity._TableName,
                IntegrationApplicationEntity.IntegrationApplicationKey.ColumnName,
                _TableName,
                IntegrationApplicationKey.ColumnName);

            DataSetTools.AddRelation(ds,
                InteractionSubtypeEntity._TableName,
                InteractionSubtypeEntity.InteractionSubtypeKey.ColumnName,
                _TableName,
                InteractionSubtypeKey.ColumnName);

            DataSetTools.AddRelation(ds,
                PriorityEntity._TableName,
                PriorityEntity.PriorityKey.ColumnName,
                _TableName,
                PriorityKey.ColumnName);
        }
        #endregion

		#region IEntity implementation
        /// <summary>
        /// Name of the table itself, which ReadSource differs from.
        /// </summary>
        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return InteractionKey.ColumnName; } }
        /// <summary>
        /// Reads come from "Interaction_View", which is built by appending _View to the table name.
        /// </summary>
        public override string ReadSource { get { return InteractionEntity._TableName + "_View"; } }

        /// <summary>
        /// A new collection is built on every read; unlike ColumnDescriptors, nothing is cached.
        /// Each entry names a child table, its interaction_KEY column, this table and this table's
        /// key. Interaction_Phone_Number appears here and also declares its own relation back to
        /// Interaction.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection
						   (
						   	   new RelatedTableEntry
                               (
                                   "Interaction_Contact",
                                   "interaction_KEY", 
								   _TableName,
                                   InteractionEntity.InteractionKey.ColumnName
                                   ),
							   new RelatedTableEntry
                               (
                                   "Interaction_Email_Address",
                                   "interaction_KEY", 
								   _TableName,
                                   InteractionEntity.InteractionKey.ColumnName
                                   ),
							   new RelatedTableEntry
                               (
                                   "Interaction_Link",
                                   "interaction_KEY", 
								   _TableName,
                                   InteractionEntity.InteractionKey.ColumnName
                                   ),
							   new RelatedTableEntry
                               (
                                   "Interaction_Phone_Number",
                                   "interaction_KEY", 
								   _TableName,
                                   InteractionEntity.InteractionKey.ColumnName
                                   ),
							   new RelatedTableEntry
                               (
                                   "Outlook_Item",
                                   "interaction_KEY", 
								   _TableName,
                                   InteractionEntity.InteractionKey.ColumnName
                                   )

						   );
            }
        }

        /// <summary>
        /// Static cache shared by every use of the singleton; it stays null until ColumnDescriptors
        /// is first read.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // `??` builds the collection on first read and reuses it afterwards. The array
                // order sets the collection order, so new columns must be added both to the fields
                // above and here.
                return _columnDescriptors ??
                       (_columnDescriptors =
                        new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
InteractionKey,
InteractionTypeKey,
InteractionSubtypeKey,
IntegrationApplicationKey,
EntryDateUtc,
Subject,
Body,
PriorityKey,
Cleared,
FileTransferEventKey,
HasBody,
ContactList,
OfList,
StaffList,
ForContactKey,
OfClientKey,
OfOfficeKey,
OfStaffKey,
StaffKey
}));
            }
        }

        /// <summary>
        /// True here and in the phone-number entity, but false in the subtype and type lookups.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Returns an explicit false rather than null.
		/// </summary>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get { return false;  }
		}

		#endregion
	}
}
