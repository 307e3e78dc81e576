/*
 * Describes the GL_Entry_Export_Accounting_Method table to the data layer through one shared
 * instance. The table has a key column and a description column, and both are flagged
 * IsIdentifier. The instance reports its table name as its read source, names the description as
 * its identifier and lists GL_Entry_Export_Option as a related table. It returns false for both
 * PersistChanges and PrimaryKeyAutoNumberOverride.
 */
namespace TelveTro.PracticeSchema
{
    using JetBrains.Annotations;

    using System;
    using System.Data;
    using System.Diagnostics;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;


    using TelveTro.PracticeSchema.Resources;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.Common.Model;

    [CLSCompliant(false)]
    public class GLEntryExportAccountingMethodEntity : EntityBase
    {
        #region Construction

        /// <summary>
        /// Built once during type initialization, before the two descriptor fields at the bottom,
        /// so the empty constructor must not read them.
        /// </summary>
        private static readonly GLEntryExportAccountingMethodEntity _instance = new GLEntryExportAccountingMethodEntity();

        public static GLEntryExportAccountingMethodEntity Instance
        {
            [DebuggerStepThrough]
            get { return _instance; }
        }

        private GLEntryExportAccountingMethodEntity()
        {
        }

        #endregion

        #region Explicit Implementations

        public override string TableName
        {
            get { return _TableName; }
        }

        public override string PrimaryKeyName
        {
            get { return GLEntryExportAccountingMethodKey; }
        }

        public override string ReadSource
        {
            get { return _TableName; }
        }

        public override bool HasIdentifier
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the Description descriptor where a string is expected, so DataColumnDescriptor
        /// must convert implicitly to string. RelatedTables uses GLEntryExportAccountingMethodKey
        /// the same way.
        /// </summary>
        public override string IdentifierName
        {
            get { return Description; }
        }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection(new []
                {
                    new RelatedTableEntry("GL_Entry_Export_Option", "gl_entry_export_accounting_method_KEY", _TableName, GLEntryExportAccountingMethodKey)
                });
            }
        }

        #endregion

        #region Column Descriptors

        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Builds a two-entry collection on the first read and caches it. There are no name
        /// constants, so these descriptor fields are the only source of the column names.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new []
                    {
                        GLEntryExportAccountingMethodKey, Description
                    });
                }

                return _columnDescriptors;
            }
        }

        #endregion

        #region Lifecycle

        public override bool PersistChanges
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false rather than null for this nullable override.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get { return false; }
        }

        #endregion

        #region Partial Methods



        #endregion

        #region Column Names

        public const string _TableName = "GL_Entry_Export_Accounting_Method";

        #endregion

        #region Column Descriptors

        /// <summary>
        /// Passes null where text columns pass a collation name, and DBNull.Value as the following
        /// value.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportAccountingMethodKey = new DataColumnDescriptor(
            "gl_entry_export_accounting_method_KEY",
            SqlDbType.Int,
            10,
            0, null,
            DBNull.Value, DataColumnDescriptorOptions.IsIdentifier);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description",
            SqlDbType.NVarChar,
            250,
            0,
            string.Intern("Latin1_General_CI_AS"),
            "",
            DataColumnDescriptorOptions.IsIdentifier);
        #endregion

        #region Relations

        #endregion
    }
}
