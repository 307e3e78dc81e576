/*
 * Describes the Item_Tags data for the shared entity layer. A single instance reports the table
 * name, a separate read source, three column descriptors and a two-column key, and returns false
 * from PersistChanges. The descriptors are static fields, so callers can use them directly or
 * through ColumnDescriptors, which bundles them into one cached collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///     Gateway for Item_Tags table C#
    /// </summary>
    [CLSCompliant(false)]
    public class ItemTagsEntity : EntityBase
    {
        public const string _TableName = "Item_Tags";
        private static readonly ItemTagsEntity _instance = new ItemTagsEntity();
        public static ItemTagsEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        #region Static DataColumnDescriptors
        public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor( 
            "row_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.ReadOnly 
        );
        public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor( 
            "table_information_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.ReadOnly 
        );
        /// <summary>
        /// Nullable and read-only text column; it passes the empty string as its default, where the
        /// two key columns pass DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor TagList = new DataColumnDescriptor( 
            "tag_list", 
            System.Data.SqlDbType.NVarChar, 
            1073741823,
            0,
           String.Intern( "Latin1_General_CS_AS" ),
            "",
            DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly 
        );
        #endregion

        /// <summary>
        /// The key spans two columns, so it is reported here while PrimaryKeyName stays empty. The
        /// array initializer relies on each descriptor converting implicitly to string.
        /// </summary>
        public override IEnumerable<String> PrimaryKeyColumnNames
        {
            get
            {
                return new string[] { RowKey, TableInformationKey };
            }
        }
        #region Entity Implementation
        private ItemTagsEntity()
        {
        }

        public override string TableName
        {
            get
            {
                return _TableName;
            }
        }

        /// <summary>
        /// Empty because the key is the pair listed in PrimaryKeyColumnNames rather than one
        /// column.
        /// </summary>
        public override string PrimaryKeyName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Rows are read from Item_Tags_View rather than from the table named by TableName.
        /// </summary>
        public override string ReadSource
        {
            get
            {
                return "Item_Tags_View";
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on first access and kept in the static field, so later calls return the
                // same collection, in the order RowKey, TableInformationKey, TagList.
                if( _columnDescriptors == null )
                   _columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[]
                            {
                                    RowKey
                                    ,TableInformationKey
                                    ,TagList
                           });
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get
            {
                return false;
            }
        }

        public override Boolean? PrimaryKeyAutoNumberOverride
        {
            get
            {
                return false;
            }
        }

        #endregion

    }
}
