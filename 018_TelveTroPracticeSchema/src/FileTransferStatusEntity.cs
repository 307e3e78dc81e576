using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Maps to Schema table FileTransferStatus
    /// </summary>
    [CLSCompliant(false)]
    public class FileTransferStatusEntity : EntityBase
    {
        #region Predefined code

        /// <summary>
        /// Created once when the class is first used; this entity has no relation-name check, so
        /// Instance returns it directly.
        /// </summary>
        private static readonly FileTransferStatusEntity _instance = new FileTransferStatusEntity();

        /// <summary>
        /// Prevents external instantiation.
        /// </summary>
        private FileTransferStatusEntity() { }
        #endregion Predefined code

        #region Class Constants
        /// <summary>
        /// Keeps track of the real database table name that this class maps to.
        /// </summary>
        public const string _TableName = "File_Transfer_Status";

        #endregion Class Constants

        /// <summary>
        /// Maintains a static store of the class instance, regardless of class type (so can be used polymorphically).
        /// </summary>
        public static FileTransferStatusEntity Instance => _instance;

        #region Class Property Declarations
        /// <summary>
        /// Maps to physical column: 'file_transfer_status_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor FileTransferStatusKey = new DataColumnDescriptor("file_transfer_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        
        /// <summary>
        /// Maps to physical column: 'description'
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, /*Locale:*/ string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
        
        #endregion Class Property Declarations

        #region Inherited Abstract Methods

        /// <summary>
        /// Gets the name of the database table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string TableName => _TableName;

        /// <summary>
        /// Gets the name of the primary key column in the table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string PrimaryKeyName => FileTransferStatusKey;

        /// <summary>
        /// Gets the table name / view name used when reading data from the database. Normally this will be the same as the TableName except when a view is used.
        /// </summary>
        /// <value></value>
        public override string ReadSource => _TableName;

        /// <summary>
        /// Gets a value indicating whether this instance has an identifier.
        /// </summary>
        public override bool HasIdentifier => true;

        /// <summary>
        /// Gets the name of the identifier.
        /// </summary>
        /// <value>The name of the identifier.</value>
        public override string IdentifierName => Description;

        /// <summary>
        /// Gets the related table collection.
        /// </summary>
        /// <value></value>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("File_Transfer", "file_transfer_status_KEY", _TableName, FileTransferStatusKey)
        });

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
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
                // Without a lock two threads may both build the collection, and both hold the same
                // two descriptors.
                if (_columnDescriptors == null)
                {
                    // Key and description are both ReadOnly, which matches PersistChanges
                    // returning false for this table.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FileTransferStatusKey, Description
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
        public override bool PersistChanges => false;

        /// <summary>
        /// Will be true if the identity value is database generated.
        /// </summary>
        /// <value></value>
        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion core property access

        #endregion Inherited Abstract Methods
    }
}
