/*
 * Describes the Taxing_Authority table to the data layer as one EntityBase object. Its nine column
 * descriptors cover the key, the audit columns, the description, the rate, the type key, the GL
 * account and two bit flags. AddRelations makes this table a child of Taxing_Authority_Type, and
 * RelatedTables names the two tables that reference it. As in the link-table entity, the first
 * read of Instance checks the relation-name constant against DataSetTools.BuildRelationName and
 * throws if they differ. The description column doubles as the row identifier, and
 * ColumnDescriptors is built once and cached.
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
    /// <summary>
    /// All descriptors are static, and the single object is reached only through Instance.
    /// </summary>
    [CLSCompliant(false)]
    public class
        TaxingAuthorityEntity : EntityBase
    {
        /// <summary>
        ///   Defines the SQL table name that is used to populate the underlying typed DataSet.
        /// </summary>
        /// <remarks>
        ///   You should never be referencing the underlying table name to make filters or sorts!
        /// </remarks>
        public const String _TableName = "Taxing_Authority";

        /// <summary>
        /// Built before the descriptor fields because static initializers run in textual order. The
        /// empty private constructor must keep off them.
        /// </summary>
        private static readonly TaxingAuthorityEntity _instance = new TaxingAuthorityEntity();
        /// <summary>
        /// The key is an int with precision 10 and scale 0, with no collation and no default.
        /// PrimaryKeyName returns it converted to String.
        /// </summary>
        public static readonly DataColumnDescriptor TaxingAuthorityKey = new DataColumnDescriptor("taxing_authority" +
                                                                                                  "_KEY",
                                                                                                  SqlDbType.Int,
                                                                                                  10,
                                                                                                  0,
                                                                                                  null,
                                                                                                  DBNull.Value,
                                                                                                  DataColumnDescriptorOptions
                                                                                                      .
                                                                                                      None);
        /// <summary>
        /// Flagged AllowDBNull, as is UpdateDateUtc; the remaining columns use None.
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
        /// Under the case-insensitive Latin1_General_CI_AS collation, "State" and "STATE" compare
        /// equal. GLAccount below uses a case-sensitive collation instead.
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
        /// Precision 7 with scale 6 leaves one digit before the point, so 0.0825 fits while 12.5
        /// needs two integer digits and does not. The default is 0.
        /// </summary>
        public static readonly DataColumnDescriptor Rate = new DataColumnDescriptor("rate",
                                                                                    SqlDbType.Decimal,
                                                                                    7,
                                                                                    6,
                                                                                    null,
                                                                                    0,
                                                                                    DataColumnDescriptorOptions.None);
        /// <summary>
        /// Defaults to 1. This is the child column of the Taxing_Authority_Type relation and the
        /// column passed to the sanity check in Instance.
        /// </summary>
        public static readonly DataColumnDescriptor TaxingAuthorityTypeKey = new DataColumnDescriptor("taxing_authority" +
                                                                                                      "_type_KEY",
                                                                                                      SqlDbType.Int,
                                                                                                      10,
                                                                                                      0,
                                                                                                      null,
                                                                                                      1,
                                                                                                      DataColumnDescriptorOptions
                                                                                                          .
                                                                                                          None);
        /// <summary>
        /// An nvarchar(60) column under the case-sensitive Latin1_General_CS_AS collation, so
        /// "ab-100" and "AB-100" count as different values here, unlike in description.
        /// </summary>
        public static readonly DataColumnDescriptor GLAccount = new DataColumnDescriptor("gl_account",
                                                                                         SqlDbType.NVarChar,
                                                                                         60,
                                                                                         0,
                                                                                         String.Intern(
                                                                                             "Latin1_General_CS_AS"),
                                                                                         "",
                                                                                         DataColumnDescriptorOptions
                                                                                             .
                                                                                             None);
        /// <summary>
        /// A bit column defaulting to false, with no collation and no options, the same as
        /// ApplyToDiscount.
        /// </summary>
        public static readonly DataColumnDescriptor ApplyToShipping = new DataColumnDescriptor("apply_to_shipping",
                                                                                               SqlDbType.Bit,
                                                                                               1,
                                                                                               0,
                                                                                               null,
                                                                                               false,
                                                                                               DataColumnDescriptorOptions
                                                                                                   .
                                                                                                   None);
        public static readonly DataColumnDescriptor ApplyToDiscount = new DataColumnDescriptor("apply_to_discount",
                                                                                               SqlDbType.Bit,
                                                                                               1,
                                                                                               0,
                                                                                               null,
                                                                                               false,
                                                                                               DataColumnDescriptorOptions
                                                                                                   .
                                                                                                   None);
        /// <summary>
        /// Stays null until the first read of ColumnDescriptors.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Concatenates to "FK_Taxing_Authority__Taxing_Authority_Type", which Instance compares
        /// with the name DataSetTools builds.
        /// </summary>
        public const String RelationToTaxingAuthorityType = "FK_Taxing_Authority" +
                                                            "__Taxing_Authority_Type";
        /// <summary>
        /// A static flag, so the relation-name check runs at most once per application domain.
        /// </summary>
        private static Boolean _performedSanityCheck;


        public static TaxingAuthorityEntity Instance
        {
            get
            {
                // The flag is set before comparing, so a failing comparison throws only on the
                // first read of Instance; later reads return the object.
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // Compares ordinally, that is exactly and case-sensitively, against the name
                    // built from this table and its type key column plus the parent table and its
                    // key. Reading TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey also triggers
                    // that class's static initialization.
                    if (String.Compare(RelationToTaxingAuthorityType,
                                       DataSetTools.BuildRelationName(_TableName, TaxingAuthorityTypeKey,
                                                                      "Taxing_Authority_Type",
                                                                      TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey),
                                       StringComparison.Ordinal) != 0)
                    {
                        // The message is the constant's name, which identifies the relation that
                        // disagreed.
                        throw new InvalidOperationException("RelationToTaxingAuthorityType");
                    }
                }
                return _instance;
            }
        }

        private TaxingAuthorityEntity()
        {
        }
        /// <summary>
        /// The single relation takes Taxing_Authority_Type as parent, pairing its key with this
        /// table's TaxingAuthorityTypeKey column.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                                     "Taxing_Authority_Type",
                                     TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey,
                                     _TableName,
                                     TaxingAuthorityTypeKey);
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
                return TaxingAuthorityKey;
            }
        }

        public override String ReadSource
        {
            get
            {
                // Reads come from the table itself, the same value TableName returns.
                return _TableName;
            }
        }

        public override Boolean HasIdentifier
        {
            get
            {
                // Pairs with IdentifierName, which names the description column.
                return true;
            }
        }

        public override String IdentifierName
        {
            get
            {
                // Returns the description descriptor as a String through its implicit conversion.
                return Description;
            }
        }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Both child tables use the literal column name "taxing_authority_KEY", which
                // matches TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey. The list is rebuilt on
                // each read.
                return
                    new RelatedTableEntryCollection(
                        new[]
                            {
                                new RelatedTableEntry("Billing_Decision_Taxing_Authority", "taxing_authority_KEY", _TableName, TaxingAuthorityKey),
                                new RelatedTableEntry("Tax_Area_Taxing_Authority", "taxing_authority_KEY", _TableName, TaxingAuthorityKey)
                            });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The first read builds the nine descriptors in declaration order, and later reads
                // return the cached collection.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                {
                                                                                    TaxingAuthorityKey,
                                                                                    UpdateStaffKey,
                                                                                    UpdateDateUtc,
                                                                                    Description,
                                                                                    Rate,
                                                                                    TaxingAuthorityTypeKey,
                                                                                    GLAccount,
                                                                                    ApplyToShipping,
                                                                                    ApplyToDiscount
                                                                                });
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get
            {
                // A constant true, as in the other three entities.
                return true;
            }
        }
    }
}
