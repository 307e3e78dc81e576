/*
 * Describes the Tax_Area_Taxing_Authority link table to the data layer as one EntityBase object;
 * each row pairs a tax_area_KEY with a taxing_authority_KEY. AddRelations makes this table the
 * child of both Tax_Area and Taxing_Authority, and two constants record the relation names those
 * pairs are expected to get. The first read of Instance checks both constants against
 * DataSetTools.BuildRelationName and throws InvalidOperationException on a mismatch, so a renamed
 * table or column shows up on first access. ColumnDescriptors is built once and cached in a static
 * field.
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
        TaxAreaTaxingAuthorityEntity : EntityBase
    {
        /// <summary>
        ///   Defines the SQL table name that is used to populate the underlying typed DataSet.
        /// </summary>
        /// <remarks>
        ///   You should never be referencing the underlying table name to make filters or sorts!
        /// </remarks>
        public const String _TableName = "Tax_Area_Taxing_Authority";

        /// <summary>
        /// Built before the descriptor fields because static initializers run in textual order. The
        /// empty private constructor does not touch them.
        /// </summary>
        private static readonly TaxAreaTaxingAuthorityEntity _instance = new TaxAreaTaxingAuthorityEntity();
        /// <summary>
        /// The key column; PrimaryKeyName returns this descriptor through its implicit String
        /// conversion.
        /// </summary>
        public static readonly DataColumnDescriptor TaxAreaTaxingAuthorityKey = new DataColumnDescriptor("tax_area" +
                                                                                                         "_taxing_authority_KEY",
                                                                                                         SqlDbType.Int,
                                                                                                         10,
                                                                                                         0,
                                                                                                         null,
                                                                                                         DBNull.Value,
                                                                                                         DataColumnDescriptorOptions
                                                                                                             .
                                                                                                             None);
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
        /// The child column for the Tax_Area relation. Its name "tax_area_KEY" is also the literal
        /// that TaxAreaEntity.RelatedTables uses for this table.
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
        /// The child column for the Taxing_Authority relation. It is named "taxing_authority_KEY"
        /// to match the literal in TaxingAuthorityEntity.RelatedTables.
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
        /// Stays null until the first read of ColumnDescriptors.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Concatenates to "FK_Tax_Area_Taxing_Authority__Tax_Area". Instance throws if
        /// BuildRelationName produces anything else for the same tables and columns.
        /// </summary>
        public const String RelationToTaxArea = "FK_Tax_Area_Taxing_Authority" + "__Tax_Area";


        /// <summary>
        /// Concatenates to "FK_Tax_Area_Taxing_Authority__Taxing_Authority", and is checked the
        /// same way.
        /// </summary>
        public const String RelationToTaxingAuthority = "FK_Tax_Area_Taxing_Authority" +
                                                        "__Taxing_Authority";
        /// <summary>
        /// A static flag, so the check runs at most once per application domain.
        /// </summary>
        private static Boolean _performedSanityCheck;


        public static TaxAreaTaxingAuthorityEntity Instance
        {
            get
            {
                // The flag is set before either comparison. If a comparison throws, later reads
                // skip the check and return the instance.
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // The ordinal comparison makes the match exact and case-sensitive. The
                    // arguments give this table and its child column first, then the parent table
                    // and parent key, which is the reverse of the AddRelations argument order.
                    if (String.Compare(RelationToTaxArea,
                                       DataSetTools.BuildRelationName(
                                           _TableName,
                                           TaxAreaKey,
                                           "Tax_Area",
                                           TaxAreaEntity.TaxAreaKey),
                                       StringComparison.Ordinal) != 0)
                    {
                        // The message is the constant's name, which shows which relation name
                        // disagrees.
                        throw new InvalidOperationException("RelationToTaxArea");
                    }
                    if (String.Compare(RelationToTaxingAuthority,
                                       DataSetTools.BuildRelationName(
                                           _TableName,
                                           TaxingAuthorityKey,
                                           "Taxing_Authority",
                                           TaxingAuthorityEntity.TaxingAuthorityKey),
                                       StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException(
                            "RelationToTaxingAuthority");
                    }
                }
                return _instance;
            }
        }

        private TaxAreaTaxingAuthorityEntity()
        {
        }
        /// <summary>
        /// Adds the Tax_Area relation first and then Taxing_Authority, each given as parent table
        /// and key followed by this table and its child column. The parent key descriptors come
        /// from the parent entities, the same ones the sanity check passes to BuildRelationName.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                                     "Tax_Area",
                                     TaxAreaEntity.TaxAreaKey,
                                     _TableName,
                                     TaxAreaKey);

            DataSetTools.AddRelation(ds,
                                     "Taxing_Authority",
                                     TaxingAuthorityEntity.TaxingAuthorityKey,
                                     _TableName,
                                     TaxingAuthorityKey);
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
                return TaxAreaTaxingAuthorityKey;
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

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The first read builds the five-entry collection in declaration order, and later
                // reads return the cached one.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors =
                        new DataColumnDescriptorCollection(
                            new[] {TaxAreaTaxingAuthorityKey, UpdateStaffKey, UpdateDateUtc, TaxAreaKey, TaxingAuthorityKey});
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
