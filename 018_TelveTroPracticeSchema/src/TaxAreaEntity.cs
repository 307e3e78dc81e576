/*
 * Describes the Tax_Area table to the data layer as one EntityBase object. It holds four column
 * descriptors, the key, the description column used as the row identifier, and the two tables that
 * point at this one. The descriptor fields are named after the columns themselves, and
 * PrimaryKeyName and IdentifierName return them where a String is expected, so
 * DataColumnDescriptor converts implicitly to String. This class adds no DataSet relations; the
 * Tax_Area_Taxing_Authority entity adds the relation that has this table as parent.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.Common.DataService;
using Debug=System.Diagnostics.Debug;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class
        TaxAreaEntity : EntityBase
    {
        /// <summary>
        ///   Defines the SQL table name that is used to populate the underlying typed DataSet.
        /// </summary>
        /// <remarks>
        ///   You should never be referencing the underlying table name to make filters or sorts!
        /// </remarks>
        public const String _TableName = "Tax_Area";

        /// <summary>
        /// Built before the descriptor fields because static initializers run in textual order. The
        /// empty private constructor reads none of those fields.
        /// </summary>
        private static readonly TaxAreaEntity _instance = new TaxAreaEntity();
        /// <summary>
        /// The key is an int with precision 10 and scale 0 and no default. Its fifth slot is null,
        /// the slot that text columns fill with a collation name.
        /// </summary>
        public static readonly DataColumnDescriptor TaxAreaKey = new DataColumnDescriptor("tax_area" + "_KEY",
                                                                                           SqlDbType.Int,
                                                                                           10,
                                                                                           0,
                                                                                           null,
                                                                                           DBNull.Value,
                                                                                           DataColumnDescriptorOptions
                                                                                               .
                                                                                               None);
        /// <summary>
        /// Flagged AllowDBNull, as is UpdateDateUtc, while the key and description use None.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff" + "_KEY",
                                                                                              SqlDbType.Int,
                                                                                              10,
                                                                                              0,
                                                                                              null,
                                                                                              DBNull.Value,
                                                                                              DataColumnDescriptorOptions
                                                                                                  .
                                                                                                  AllowDBNull);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date" + "_utc",
                                                                                             SqlDbType.DateTime,
                                                                                             23,
                                                                                             3,
                                                                                             null,
                                                                                             DBNull.Value,
                                                                                             DataColumnDescriptorOptions
                                                                                                 .
                                                                                                 AllowDBNull);
        /// <summary>
        /// An nvarchar(250) column under the case-insensitive, accent-sensitive
        /// Latin1_General_CI_AS collation, defaulting to an empty string. IdentifierName returns
        /// this column.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description",
                                                                                           SqlDbType.NVarChar,
                                                                                           250,
                                                                                           0,
                                                                                           String.Intern(
                                                                                               "Latin1_General_CI_AS"),
                                                                                           "",
                                                                                           DataColumnDescriptorOptions
                                                                                               .
                                                                                               None);
        /// <summary>
        /// Stays null until the first read of ColumnDescriptors.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;


        public static TaxAreaEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        private TaxAreaEntity()
        {
        }

        public override String TableName
        {
            get
            {
                return _TableName;
            }
        }

        public override String PrimaryKeyName
        {
            get
            {
                // Returns the descriptor where a String is required, relying on its implicit
                // conversion.
                return TaxAreaKey;
            }
        }

        /// <summary>
        /// Reads come from the table itself, the same value TableName returns.
        /// </summary>
        public override String ReadSource
        {
            get
            {
                return _TableName;
            }
        }

        /// <summary>
        /// Pairs with IdentifierName, which names the description column as the row identifier.
        /// </summary>
        public override Boolean HasIdentifier
        {
            get
            {
                return true;
            }
        }

        public override String IdentifierName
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
                // Both child tables hold the key under the literal name "tax_area_KEY", which must
                // match TaxAreaTaxingAuthorityEntity.TaxAreaKey. The list is rebuilt on every
                // read.
                return
                    new RelatedTableEntryCollection(
                        new[]
                            {
                                new RelatedTableEntry("Engagement", "tax_area_KEY", _TableName, TaxAreaKey),
                                new RelatedTableEntry("Tax_Area_Taxing_Authority", "tax_area_KEY", _TableName, TaxAreaKey)
                            });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The first read builds the four-entry collection in declaration order, and later
                // reads return the cached one.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {TaxAreaKey, UpdateStaffKey, UpdateDateUtc, Description});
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
