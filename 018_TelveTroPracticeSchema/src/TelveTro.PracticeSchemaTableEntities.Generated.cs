#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using JetBrains.Annotations;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Security;
    using TelveTro.Common.Settings;
    
    /// <summary>
    ///  This is an entity class for the SheetEntryType table.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Scope = "namespaceanddescendants", Target = "TelveTro.PracticeSchema")]
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Scope="namespace", Target="TelveTro.PracticeSchema")]
    [CLSCompliant(false)]
    public class SheetEntryTypeEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares this one instance through
        /// Instance.
        /// </summary>
        private static readonly SheetEntryTypeEntity _instance = new SheetEntryTypeEntity();

        /// <summary>
        /// The name of the table in the application.
        /// </summary>
        public const string _TableName = "Sheet_Entry_Type";

        /// <summary>
        /// A description of the SheetEntryTypeKey field.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryTypeKey
            = new DataColumnDescriptor(
                    "sheet_entry_type_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the Description field.
        /// </summary>
        public static readonly DataColumnDescriptor Description
            = new DataColumnDescriptor(
                    "description",
                    SqlDbType.NVarChar,
                    250,
                    0,
                    string.Intern("Latin1_General_CI_AS"),
                    string.Empty,
                    DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Singleton instance of this entity class.
        /// </summary>
        [UsedImplicitly]
        public static SheetEntryTypeEntity Instance
        {
            // Always returns the same instance; the constructor is private.
            [DebuggerHidden]
            get { return _instance; }
        }

        /// <summary>
        /// The constructor is empty on purpose. Shared state lives in static field initializers, so
        /// no static constructor is needed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
                         Justification = "Avoid static constructor - compile efficient code.")]
        private SheetEntryTypeEntity()
        {
        }

        #region Table Description

        /// <summary>
        /// The name of the table for read/save operations.
        /// </summary>
        public override string TableName
        {
            // Saves and lookups use the Sheet_Entry_Type name.
            [DebuggerHidden]
            get { return _TableName; }
        }

        /// <summary>
        /// The name of the primary key column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            // Returns a descriptor where a string is expected, so this depends on the descriptor
            // converting to its column name.
            [DebuggerNonUserCode]
            get
            {
                // The key column is sheet_entry_type_KEY.
                return SheetEntryTypeKey;
            }
        }

        /// <summary>
        /// The table in the data source to read. This is not always the same table as the entity stores.
        /// </summary>
        public override string ReadSource
        {
            // Reads come from the same table the entity stores.
            [DebuggerHidden]
            get { return _TableName; }
        }

        /// <summary>
        /// Has a multi-character identifier
        /// </summary>
        public override bool HasIdentifier
        {
            // Always true, so IdentifierName below must name a real column.
            [DebuggerHidden]
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The name of the column that stores general-purpose name for object instances.
        /// </summary>
        public override string IdentifierName
        {
            // The description column serves as the readable name of a row.
            [DebuggerNonUserCode]
            get
            {
                return Description;
            }
        }

        /// <summary>
        /// A <see cref="RelatedTableEntryCollection"/> that describes the relations to other tables.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            // A new collection is built on every call, so callers should not expect the same
            // object back twice.
            [DebuggerNonUserCode]
            get
            {
                // Both Integration_Sheet_Entry and Sheet_Entry point to this table through their
                // own sheet_entry_type_KEY column.
                return new RelatedTableEntryCollection(new[]
                {
                    new RelatedTableEntry("Integration_Sheet_Entry", "sheet_entry_type_KEY", _TableName, SheetEntryTypeKey),
                    new RelatedTableEntry("Sheet_Entry", "sheet_entry_type_KEY", _TableName, SheetEntryTypeKey),
                });
            }
        }

        /// <summary>
        /// A <see cref="DataColumnDescriptorCollection"/> that represents a typed view of the data table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The descriptor set is built once and then cached.
            [DebuggerNonUserCode]
            get
            {
                if (_columnDescriptors is null)
                {
                    // Lists the key first, then the description.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        SheetEntryTypeKey,
                        Description,
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always false, so changes to entry types are never saved through this entity.
            [DebuggerNonUserCode]
            get { return false; }
        }

        /// <summary>
        /// Represents the primary key auto-number generation policy for the table.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Always false, so key values are not auto-numbered for this table.
            [DebuggerNonUserCode]
            get { return false; }
        }

        #endregion

    }
}

#pragma warning restore 1591
