using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Maps to Schema table FileTransferFile
    /// </summary>
    [CLSCompliant(false)]
    public class FileTransferFileEntity : EntityBase
    {
        #region Predefined code

        /// <summary>
        /// The single instance is built once when the class is first used and is shared by all
        /// callers; the private constructor keeps it the only one.
        /// </summary>
        private static readonly FileTransferFileEntity _instance = new FileTransferFileEntity();
        /// <summary>
        /// Set before the relation names are compared, so a mismatch throws only on the first
        /// access and later reads return the instance without checking again.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Prevents external instantiation.
        /// </summary>
        private FileTransferFileEntity() { }
        #endregion Predefined code

        #region Class Constants
        /// <summary>
        /// Keeps track of the real database table name that this class maps to.
        /// </summary>
        public const string _TableName = "File_Transfer_File";

        /// <summary>
        /// File_Transfer_File.file_transfer_KEY -> File_Transfer.file_transfer_KEY
        /// </summary>
        public const string RelationToFileTransfer = "FK_File_Transfer_File__File_Transfer";

        /// <summary>
        /// File_Transfer_File.file_transfer_file_signature_status_KEY -> File_Transfer_File_Signature_Status.file_transfer_file_signature_status_KEY
        /// </summary>
        public const string RelationToFileTransferFileSignatureStatus = "FK_File_Transfer_File__File_Transfer_File_Signature_Status";

        /// <summary>
        /// File_Transfer_File.file_transfer_file_status_KEY -> File_Transfer_File_Status.file_transfer_file_status_KEY
        /// </summary>
        public const string RelationToFileTransferFileStatus = "FK_File_Transfer_File__File_Transfer_File_Status";
        #endregion Class Constants

        /// <summary>
        /// Maintains a static store of the class instance, regardless of class type (so can be used polymorphically).
        /// On first access, checks that the relation names match the names built from the related columns and
        /// throws an invalid operation exception if there is a mismatch.
        /// </summary>
        public static FileTransferFileEntity Instance
        {
            get
            {
                // This flag is read and set without a lock, so two threads reaching the first
                // access together may both run the comparison, which only repeats the same work.
                if (!_performedSanityCheck)
                {
                    // Set before the checks run, so after one thrown exception later calls return
                    // the instance without throwing again.
                    _performedSanityCheck = true;
                    // The parent table name is written here as a literal, so renaming
                    // File_Transfer has to change this call, the one in AddRelations and the
                    // RelationToFileTransfer constant together.
                    if (string.Compare(RelationToFileTransfer, DataSetTools.BuildRelationName(_TableName, FileTransferFileEntity.FileTransferKey, "File_Transfer", FileTransferEntity.FileTransferKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToFileTransfer");
                    }
                    // Compared ordinally, so a relation constant that differs from the built name
                    // only in letter case still counts as a mismatch.
                    if (string.Compare(RelationToFileTransferFileSignatureStatus, DataSetTools.BuildRelationName(_TableName, FileTransferFileEntity.FileTransferFileSignatureStatusKey, FileTransferFileSignatureStatusEntity._TableName, FileTransferFileSignatureStatusEntity.FileTransferFileSignatureStatusKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToFileTransferFileSignatureStatus");
                    }
                    if (string.Compare(RelationToFileTransferFileStatus, DataSetTools.BuildRelationName(_TableName, FileTransferFileEntity.FileTransferFileStatusKey, FileTransferFileStatusEntity._TableName, FileTransferFileStatusEntity.FileTransferFileStatusKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToFileTransferFileStatus");
                    }
                }
                // Reached only once all three relation names match the names built from their key
                // columns.
                return _instance;
            }
        }

        #region Class Property Declarations
        /// <summary>
        /// Maps to physical column: 'create__changeset_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0);
        
        /// <summary>
        /// Maps to physical column: 'update__changeset_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0);
        
        /// <summary>
        /// Maps to physical column: 'file_transfer_file_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferFileKey = new DataColumnDescriptor("file_transfer_file_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'file_transfer_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferKey = new DataColumnDescriptor("file_transfer_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'file_transfer_file_status_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferFileStatusKey = new DataColumnDescriptor("file_transfer_file_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'file_transfer_file_signature_status_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferFileSignatureStatusKey = new DataColumnDescriptor("file_transfer_file_signature_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'file_name'
        /// </summary>
        public static readonly DataColumnDescriptor FileName = new DataColumnDescriptor("file_name", SqlDbType.NVarChar, 260, 0, /*Locale:*/ string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'file_size'
        /// </summary>
        public static readonly DataColumnDescriptor FileSize = new DataColumnDescriptor("file_size", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'source_path'
        /// </summary>
        public static readonly DataColumnDescriptor SourcePath = new DataColumnDescriptor("source_path", SqlDbType.NVarChar, 260, 0, /*Locale:*/ string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'source_machine_name'
        /// </summary>
        public static readonly DataColumnDescriptor SourceMachineName = new DataColumnDescriptor("source_machine_name", SqlDbType.NVarChar, 50, 0, /*Locale:*/ string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'signature_request_date_utc'
        /// </summary>
        public static readonly DataColumnDescriptor SignatureRequestDateUtc = new DataColumnDescriptor("signature_request_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        
        /// <summary>
        /// Maps to physical column: 'signature_sign_date_utc'
        /// </summary>
        public static readonly DataColumnDescriptor SignatureSignDateUtc = new DataColumnDescriptor("signature_sign_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        
        /// <summary>
        /// Maps to physical column: 'signature_reject_date_utc'
        /// </summary>
        public static readonly DataColumnDescriptor SignatureRejectDateUtc = new DataColumnDescriptor("signature_reject_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        
        #endregion Class Property Declarations

        #region Inherited Abstract Methods

        /// <summary>
        /// Adds the relations.
        /// </summary>
        /// <param name="ds">The data set.</param>
        public override void AddRelations(DataSet ds)
        {
            // Each call joins a lookup or parent key to a key column of this table, the same pairs
            // the Instance check validates, so a column change has to be made in both places.
            DataSetTools.AddRelation(ds, "File_Transfer", FileTransferEntity.FileTransferKey, _TableName, FileTransferKey);
            DataSetTools.AddRelation(ds, FileTransferFileSignatureStatusEntity._TableName, FileTransferFileSignatureStatusEntity.FileTransferFileSignatureStatusKey, _TableName, FileTransferFileSignatureStatusKey);
            DataSetTools.AddRelation(ds, FileTransferFileStatusEntity._TableName, FileTransferFileStatusEntity.FileTransferFileStatusKey, _TableName, FileTransferFileStatusKey);
            // Three relations are added, one for each foreign key constant declared above.
            return;
        }

        /// <summary>
        /// Gets the name of the database table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string TableName => _TableName;

        /// <summary>
        /// Gets the name of the primary key column in the table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string PrimaryKeyName => FileTransferFileKey;

        /// <summary>
        /// Gets the table name / view name used when reading data from the database. Normally this will be the same as the TableName except when a view is used.
        /// </summary>
        /// <value></value>
        public override string ReadSource => _TableName;

        /// <summary>
        /// Gets the related table collection.
        /// </summary>
        /// <value></value>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("File_Transfer_Event", "file_transfer_file_KEY", _TableName, FileTransferFileKey)
        });

        /// <summary>
        /// Built on first read and kept for every later read; without a lock two threads may each
        /// build one, and either result lists the same columns.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the column descriptors for this entity type.
        /// </summary>
        /// <value>
        /// The column descriptors.
        /// </value>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Listed in the order the columns are declared above, with the two changeset
                    // keys first.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        CreateChangesetKey, UpdateChangesetKey, FileTransferFileKey, FileTransferKey, FileTransferFileStatusKey, FileTransferFileSignatureStatusKey, FileName, FileSize, SourcePath, SourceMachineName, SignatureRequestDateUtc, SignatureSignDateUtc, SignatureRejectDateUtc
                    });
                }
                return _columnDescriptors;
            }
        }

        #region core property access

        /// <summary>
        /// Will be true if the class can persist updates back into the database. A read only class should return false.
        /// </summary>
        /// <value></value>
        public override bool PersistChanges => true;

        /// <summary>
        /// Will be true if the identity value is database generated.
        /// </summary>
        /// <value></value>
        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion core property access

        #endregion Inherited Abstract Methods
    }
}
