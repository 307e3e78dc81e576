/*
 * Builds an in-memory description of a database schema (tables and views, foreign keys,
 * stored-procedure parameters, table types) from one multi-result-set reader and answers lookups
 * against it. LoadFromReader drains lazy loaders in turn on the shared reader, and each loader
 * calls NextResult when done, so the result sets must come in this order: table keys,
 * unique-identifier columns, table columns, foreign-key columns, procedure parameters, table-type
 * keys, table-type columns. Foreign keys are bound to the table descriptors loaded before them.
 * Under data-contract serialization they travel as name-only FKey records and are rebound on
 * deserialization, while per-table foreign-key lists and generated-column answers are cached
 * lazily.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.Serialization;
using TelveTro.Common.DataService;


namespace TelveTro.Common.DataAccess.Server
{
    /// <summary>
    /// Only the fields marked DataMember are written; the foreign-key collection and both caches
    /// are rebuilt by the serialization callbacks below.
    /// </summary>
    [DataContract]
    public class SchemaMetadata : ISchemaMetadata
    {
        /// <summary>
        /// Runs the SQL text stored in the project resources as a single text command and loads
        /// every result set it returns; the connection must already be open, and the command and
        /// reader are disposed once loading ends.
        /// </summary>
        public SchemaMetadata(DbConnection connection) : this()
        {
            var sql = Properties.Resources.LoadSchemaMetadata;
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                using (var rdr = cmd.ExecuteReader())
                {
                    LoadFromReader(rdr);
                }
            }
        }

        /// <summary>
        /// The reader must be positioned on the first result set, because the first loader reads
        /// column ordinals from the current result; the caller keeps ownership and disposal of the
        /// reader.
        /// </summary>
        public SchemaMetadata(System.Data.IDataReader reader) : this()
        {
            LoadFromReader(reader);
        }

        /// <summary>
        /// Each foreach fully drains its lazy loader before the next one starts. The loaders share
        /// the reader and call NextResult only at their ends, so reordering these loops or
        /// enumerating one partially would make a loader read another loader's result set. Foreign
        /// keys must come after tables because LoadFKConstraints looks tables up in
        /// _tableDescriptors, and they go through AddForeignKeyConstraint so the base-table rule is
        /// enforced.
        /// </summary>
        protected void LoadFromReader(System.Data.IDataReader rdr)
        {
            foreach (var td in LoadTableDescriptors(rdr))
            {
                _tableDescriptors.Add(td);
            }

            foreach (var fk in LoadFKConstraints(rdr))
            {
                AddForeignKeyConstraint(fk);
            }

            foreach (var pd in LoadSprocInformation(rdr))
            {
                _sprocInfo.Add(pd);
            }

            foreach (var pd in LoadTableTypeDescriptors(rdr))
            {
                _tableTypeDescriptors.Add(pd);
            }
        }

        public IEnumerable<TableDescriptor> AllTableDescriptors => _tableDescriptors;

        public IEnumerable<ForeignKeyConstraint> AllForeignKeyConstraints => _fkConstraintsByConstraintName;

        public IEnumerable<ProcedureDescriptor> AllProcedures => _sprocInfo;

        public IEnumerable<TableDescriptor> AllTableTypeDescriptors => _tableTypeDescriptors;

        /// <summary>
        /// Maps a (table name, column name) pair to the table whose generated key ultimately
        /// supplies that column's values, or to null when none does; null answers are cached as
        /// well.
        /// </summary>
        private ConcurrentDictionary<Tuple<string, string>, string> _generatedKeyValueSourceCache = new ConcurrentDictionary<Tuple<string, string>, string>();

        /// <summary>
        /// An answer is computed on the first request and then reused; with concurrent first calls,
        /// ConcurrentDictionary may run the factory more than once and keep one result. The factory
        /// recurses back through this method, so every hop along a foreign-key chain is cached too.
        /// </summary>
        public string GetGeneratedColumnValueSourceTableName(string tableName, string columnName)
        {
            var key = Tuple.Create(tableName, columnName);
            return _generatedKeyValueSourceCache.GetOrAdd(key, k => FindGeneratedColumnValueSourceTableName(k.Item1, k.Item2));
        }

        /// <summary>
        /// Example: if Order.customer_KEY is the foreign-key column of a constraint that references
        /// Customer.customer_KEY, and that is Customer's auto-number column, then (Order,
        /// customer_KEY) resolves to Customer. If the referenced column is itself a plain
        /// foreign-key column, the search continues from the referenced table. Column names are
        /// compared ordinally, so the comparison is case-sensitive.
        /// </summary>
        private string FindGeneratedColumnValueSourceTableName(string tableName, string columnName)
        {
            var tableDescriptor = this.GetTableDescriptor(tableName);
            // When the table has an auto-number column, only that column counts here; the
            // unique-identifier column is tried only when there is no auto-number column.
            if (columnName.Equals(tableDescriptor.AutoNumColumnName ?? tableDescriptor.UniqueIdentifierColumnName, StringComparison.Ordinal))
            {
                return tableName;
            }

            foreach (var fkConstraint in GetForeignKeyConstraintsOf(tableName))
            {
                // GetForeignKeyConstraintsOf also returns constraints in which this table is the
                // referenced side; only constraints where this table holds the foreign key can
                // lead to another table's generated value.
                if (fkConstraint.ForeignKeyTableName != tableName) continue;

                // Composite keys pair their columns by position. For example, a foreign key (a, b)
                // that references (x, y) maps b to y.
                var colIndex = fkConstraint.ForeignKeyColumnNames.IndexOf(columnName);
                if (colIndex == -1) continue;
                var keyTableColName = fkConstraint.KeyColumnNames[colIndex];
                var keyTableDescriptor = GetTableDescriptor(fkConstraint.KeyTableName);
                // Unlike the check above, a referenced column counts here if it is either the
                // unique-identifier column or the auto-number column of the key table.
                if (keyTableColName.Equals(keyTableDescriptor.UniqueIdentifierColumnName, StringComparison.Ordinal)
                    || keyTableColName.Equals(keyTableDescriptor.AutoNumColumnName, StringComparison.Ordinal))
                {
                    return keyTableDescriptor.Name;
                }

                // A null answer moves on to the table's next constraint instead of ending the
                // search.
                var result = GetGeneratedColumnValueSourceTableName(keyTableDescriptor.Name, keyTableColName);
                if (result != null)
                {
                    return result;
                }
            }

            // Null means no path led to a generated source.
            return null;
        }

        /// <summary>
        /// This class defines only TryGetTableDescriptor, so the lookup by name goes through the
        /// ISchemaMetadata view of this object.
        /// </summary>
        private TableDescriptor GetTableDescriptor(string tableName)
        {
            return ((ISchemaMetadata)this).GetTableDescriptor(tableName);
        }

        /// <summary>
        /// The Try lookups report whether the name is present in the matching keyed collection.
        /// Table types are kept apart from tables and views, so each set of names is searched on
        /// its own.
        /// </summary>
        public bool TryGetTableDescriptor(string tableName, out TableDescriptor tableDescriptor)
        {
            return _tableDescriptors.TryGetValue(tableName, out tableDescriptor);
        }

        public bool TryGetProcedureDescriptor(string procedureName, out ProcedureDescriptor procedureDescriptor)
        {
            return _sprocInfo.TryGetValue(procedureName, out procedureDescriptor);
        }

        public bool TryGetTableTypeDescriptor(string tableTypeName, out TableDescriptor tableDescriptor)
        {
            return _tableTypeDescriptors.TryGetValue(tableTypeName, out tableDescriptor);
        }

        /// <summary>
        /// Returns the constraints in which the table is on either side, as the foreign-key table
        /// or as the referenced table. Matching is by descriptor identity, which works because
        /// constraints are built from the same instances stored in _tableDescriptors, both when
        /// loading and after deserialization.
        /// </summary>
        public IEnumerable<ForeignKeyConstraint> GetForeignKeyConstraintsOf(string tableName)
        {
            var tableDescriptor = this.GetTableDescriptor(tableName);
            IEnumerable<ForeignKeyConstraint> result;
            if (!_fkConstraintsByTableName.TryGetValue(tableName, out result))
            {
                result = _fkConstraintsByConstraintName
                    .Where(fk => ReferenceEquals(fk.ForeignKeyTableDescriptor, tableDescriptor) || ReferenceEquals(fk.KeyTableDescriptor, tableDescriptor))
                    .ToArray();
                // Each table's list is computed once and then reused; a constraint added after a
                // table's first lookup does not appear in that table's cached list.
                _fkConstraintsByTableName.Add(tableName, result);
            }

            return result;
        }

        public bool TryGetForeignKeyConstraintByName(string constraintName, out ForeignKeyConstraint constraint)
        {
            return _fkConstraintsByConstraintName.TryGetValue(constraintName, out constraint);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an unknown constraint name;
        /// TryGetForeignKeyConstraintByName tests for a name without throwing.
        /// </summary>
        public ForeignKeyConstraint GetForeignKeyConstraintByName(string constraintName)
        {
            ForeignKeyConstraint constraint;
            if (TryGetForeignKeyConstraintByName(constraintName, out constraint))
            {
                return constraint;
            }

            throw new ArgumentOutOfRangeException(nameof(constraintName),
                Translate.DeveloperInfo($@"Unknown constraint {constraintName}"));

        }

        protected void AddForeignKeyConstraintByTableName(string fkTableName, ICollection<string> fkColumnNames, string kTableName, ICollection<string> kColumnNames)
        {
            // The name is formed as FK_, the foreign-key table, two underscores, the key table,
            // then two underscores before each foreign-key column. For example, Order,
            // [customer_KEY], Customer gives FK_Order__Customer__customer_KEY; the key column
            // names are not part of the name.
            var param = new ForeignKeyConstraint($"FK_{fkTableName}__{kTableName}{fkColumnNames.Aggregate("", (s, c) => s + "__" + c)}",
                this.GetTableDescriptor(fkTableName), fkColumnNames, 
                this.GetTableDescriptor(kTableName), kColumnNames);
            AddForeignKeyConstraint(param);
        }

        protected void AddForeignKeyConstraint(ForeignKeyConstraint foreignKeyConstraint)
        {
            // Both sides must be base tables. A constraint that touches a view or a table type is
            // rejected with NotSupportedException, and nothing is added.
            if ((foreignKeyConstraint.KeyTableDescriptor.Type != TableType.BaseTable)
                || (foreignKeyConstraint.ForeignKeyTableDescriptor.Type != TableType.BaseTable))
            {
                throw new NotSupportedException(Translate.DeveloperInfo("Foreign key constraints involving non-base tables are not supported."));
            }

            _fkConstraintsByConstraintName.Add(foreignKeyConstraint);
        }

        /// <summary>
        /// All collections are created here because every public constructor chains to this one.
        /// Deserialization does not run constructors, so _fkConstraintsByTableName and the cache
        /// are created again in ConsumeSerializableFKeys.
        /// </summary>
        private SchemaMetadata()
        {
            _tableDescriptors = new KeyedTableDescriptorCollection();
            _fkConstraintsByConstraintName = new KeyedForeignKeyConstraintCollection();
            _sprocInfo = new KeyedProcedureDescriptorCollection();
            _fkConstraintsByTableName = new Dictionary<string, IEnumerable<ForeignKeyConstraint>>();
            _tableTypeDescriptors = new KeyedTableDescriptorCollection();
        }

        /// <summary>
        /// Keyed by table name; this collection holds base tables and views, while table types go
        /// to _tableTypeDescriptors.
        /// </summary>
        [DataMember(Order = 1, Name = "TableDescriptors")]
        private readonly KeyedTableDescriptorCollection _tableDescriptors;

        /// <summary>
        /// Primary store of foreign keys, keyed by constraint name. It is not a data member, so it
        /// is written through _serializableFKeys and rebuilt in ConsumeSerializableFKeys.
        /// </summary>
        private KeyedForeignKeyConstraintCollection _fkConstraintsByConstraintName;

        /// <summary>
        /// Procedures keyed by SPECIFIC_NAME, each with its parameter names stripped of their first
        /// character.
        /// </summary>
        [DataMember(Order = 3, Name = "ProcedureDescriptors")]
        private readonly KeyedProcedureDescriptorCollection _sprocInfo;

        [DataMember(Order = 4, Name = "TableTypeDescriptors")]
        private readonly KeyedTableDescriptorCollection _tableTypeDescriptors;

        /// <summary>
        /// Lazy per-table cache filled by GetForeignKeyConstraintsOf; it is not serialized and is
        /// recreated empty after deserialization.
        /// </summary>
        private IDictionary<string, IEnumerable<ForeignKeyConstraint>> _fkConstraintsByTableName;

        /// <summary>
        /// Holds a flat copy of the foreign keys only while serialization runs:
        /// SetSerializableFKeys fills it, and it is cleared again after writing and after reading.
        /// </summary>
        [DataMember(Order = 2, Name = "ForeignKeyConstraints")]
        private FKey[] _serializableFKeys;

        /// <summary>
        /// Name-only form of a foreign key. Tables are stored by name and looked up again in the
        /// deserialized table descriptors.
        /// </summary>
        [DataContract]
        private class FKey
        {
            [DataMember]
            public string Name;

            [DataMember]
            public string ForeignKeyTableName;

            [DataMember]
            public IList<string> ForeignKeyColumnNames;

            [DataMember]
            public string KeyTableName;

            [DataMember]
            public IList<string> KeyColumnNames;
        }

        [OnSerializing]
        private void SetSerializableFKeys(StreamingContext context)
        {
            // Sorting by constraint name with ordinal comparison gives the same foreign-key order
            // for the same set of constraints, whatever order they were loaded in.
            _serializableFKeys = AllForeignKeyConstraints
                .OrderBy(fk => fk.Name, StringComparer.Ordinal)
                .Select(fk => new FKey
                                {
                                    Name = fk.Name,
                                    ForeignKeyTableName = fk.ForeignKeyTableName,
                                    ForeignKeyColumnNames = fk.ForeignKeyColumnNames,
                                    KeyTableName = fk.KeyTableName,
                                    KeyColumnNames = fk.KeyColumnNames
                                }
                ).ToArray();
        }

        [OnSerialized]
        private void ClearSerializableFKeys(StreamingContext context)
        {
            _serializableFKeys = null;
        }

        [OnDeserialized]
        private void ConsumeSerializableFKeys(StreamingContext context)
        {
            // The serializer runs no constructors or field initializers, so every non-serialized
            // collection is created here. Constraints are rebound to the deserialized table
            // descriptors by name and go straight into the collection, without the base-table
            // check in AddForeignKeyConstraint.
            _fkConstraintsByConstraintName = new KeyedForeignKeyConstraintCollection(_serializableFKeys
            .Select(fk => new ForeignKeyConstraint(fk.Name, 
                                                    GetTableDescriptor(fk.ForeignKeyTableName), 
                                                    fk.ForeignKeyColumnNames, 
                                                    GetTableDescriptor(fk.KeyTableName), 
                                                    fk.KeyColumnNames)));
            _fkConstraintsByTableName = new Dictionary<string, IEnumerable<ForeignKeyConstraint>>();
            _generatedKeyValueSourceCache = new ConcurrentDictionary<Tuple<string, string>, string>();
            _serializableFKeys = null;
        }

        /// <summary>
        /// Each thread gets its own dictionary from name to TableDescriptor, created empty on that
        /// thread's first access.
        /// </summary>
        internal static System.Threading.ThreadLocal<IDictionary<string, TableDescriptor>> TableDeserializationCache = new System.Threading.ThreadLocal<IDictionary<string, TableDescriptor>>(() => new Dictionary<string, TableDescriptor>());

        /// <summary>
        /// Reads three result sets: keys, unique-identifier columns, then one row per column
        /// grouped by table, with each table's rows adjacent. For example, rows (A, id), (A, name),
        /// (B, id) give table A with columns id and name, then table B with id. Descriptors are
        /// yielded lazily, and the final NextResult runs only once the caller enumerates to the
        /// end.
        /// </summary>
        private static IEnumerable<TableDescriptor> LoadTableDescriptors(System.Data.IDataReader rdr)
        {
            var tempKeyDictionary = LoadKeys(rdr, "TABLE_NAME");
            var uniqueIdentifierColumns = LoadUniqueIdentifierColumns(rdr).ToDictionary(p => p.Key, p => p.Value);

            var tableNameOrdinal = rdr.GetOrdinal("TABLE_NAME");
            var tableTypeOrdinal = rdr.GetOrdinal("TABLE_TYPE");
            var columnNameOrdinal = rdr.GetOrdinal("COLUMN_NAME");
            var isAutoNumOrdinal = rdr.GetOrdinal("IS_AUTO_NUM");
            var onInsertOrdinal = rdr.GetOrdinal("ON_INSERT");
            var typeNameOrdinal = rdr.GetOrdinal("TYPE_NAME");
            var columnPrecisionOrdinal = rdr.GetOrdinal("COLUMN_PRECISION");
            var columnScaleOrdinal = rdr.GetOrdinal("COLUMN_SCALE");
            var columnCollationOrdinal = rdr.GetOrdinal("COLUMN_COLLATION");
            var isNullableOrdinal = rdr.GetOrdinal("IS_NULLABLE");

            // Columns named update_date or update__staff_KEY ignore the database's column metadata
            // and use these descriptors, whose defaults are the batch_date and batch_staff_id
            // symbols. One instance of each is shared by every table that has the column.
            var updateDateDesc = new ColumnDescriptor("update_date", 
                ColumnValueOnAdd.Required,
                new CommonScalarType(typeof(DateTime)),
                defaultExpression: Symbol.Intern("batch_date"));

            var updateStaffIdDesc = new ColumnDescriptor("update__staff_KEY",
                        ColumnValueOnAdd.Required,
                        CommonScalarType.Integer,
                        defaultExpression: Symbol.Intern("batch_staff_id"));

            string tableName;
            if (rdr.Read())
            {
                bool moreData;
                do
                {
                    var colDescriptors = new List<ColumnDescriptor>();
                    tableName = rdr.GetString(tableNameOrdinal);
                    var tt = rdr.GetString(tableTypeOrdinal);
                    TableType tableType;
                    // Only BASE TABLE and VIEW are accepted; any other TABLE_TYPE stops loading
                    // with InvalidOperationException.
                    switch (tt)
                    {
                        case "BASE TABLE":
                            tableType = TableType.BaseTable;
                            break;
                        case "VIEW":
                            tableType = TableType.View;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Error in database's metadata: Table {0} marked as type {1}.", tableName, tt));
                    }
                    string autoNumColName = null;
                    do
                    {
                        var colName = rdr.GetString(columnNameOrdinal);
                        // If several columns are flagged as auto-number, the last one read becomes
                        // the table's auto-number column.
                        if (rdr.GetBoolean(isAutoNumOrdinal)) autoNumColName = colName;
                        ColumnDescriptor colDescriptor;
                        if (colName == "update_date")
                            colDescriptor = updateDateDesc;
                        else if (colName == "update__staff_KEY")
                        {
                            colDescriptor = updateStaffIdDesc;
                        }
                        else
                        {
                            // ON_INSERT is parsed case-insensitively; a value that matches no
                            // ColumnValueOnAdd member makes Enum.Parse throw ArgumentException.
                            // Disallowed columns are marked immutable below.
                            var onInsert = (ColumnValueOnAdd)Enum.Parse(typeof(ColumnValueOnAdd), rdr.GetString(onInsertOrdinal), true);
                            var sqlType = rdr.GetString(typeNameOrdinal);
                            var colPrecision = (int?)rdr.GetInt32(columnPrecisionOrdinal);
                            var colScale = (int?)rdr.GetInt32(columnScaleOrdinal);
                            var nullable = rdr.GetBoolean(isNullableOrdinal);
                            var collation = rdr.IsDBNull(columnCollationOrdinal) ? null : rdr.GetString(columnCollationOrdinal);
                            // A precision of zero or less is treated as absent and becomes null;
                            // the scale is kept as read.
                            if (colPrecision <= 0) colPrecision = null;
                            var disallowed = onInsert == ColumnValueOnAdd.Disallowed;
                            var scalarType = new CommonScalarType(
                                SqlDataTypeTools.TypeOf(SqlDataTypeTools.SqlDbTypeOf(sqlType)),
                                colPrecision, colScale,
                                nullable, collation);
                            colDescriptor = new ColumnDescriptor(colName, onInsert, scalarType, immutable: disallowed);
                        }

                        colDescriptors.Add(colDescriptor);

                        // Reading the next row here lets the loop condition test whether the row
                        // still belongs to the same table, and moreData carries that answer to the
                        // outer loop.
                        moreData = rdr.Read();
                    } while (moreData && tableName == rdr.GetString(tableNameOrdinal));

                    string[][] keyColNames;
                    // A table with no key rows gets one key made of all its columns; for example,
                    // columns (a, b) give [[a, b]].
                    if (!tempKeyDictionary.TryGetValue(tableName, out keyColNames))
                    {
                        keyColNames = new[] { colDescriptors.Select(c => c.Name).ToArray() };
                    }

                    string uniqueIdColName;
                    // For a table missing from the unique-identifier result set, TryGetValue
                    // leaves uniqueIdColName null.
                    uniqueIdentifierColumns.TryGetValue(tableName, out uniqueIdColName);

                    yield return new TableDescriptor(tableName, tableType, colDescriptors, keyColNames, autoNumColName, uniqueIdColName);
                } while (moreData);
            }
            rdr.NextResult();
        }

        /// <summary>
        /// Same layout as LoadTableDescriptors, but for table types: key rows grouped by
        /// TABLE_TYPE_NAME, then column rows. There is no type column and no unique-identifier
        /// result set, and every descriptor is a NamedType.
        /// </summary>
        private static IEnumerable<TableDescriptor> LoadTableTypeDescriptors(System.Data.IDataReader rdr)
        {
            var tempKeyDictionary = LoadKeys(rdr, "TABLE_TYPE_NAME");

            var tableNameOrdinal = rdr.GetOrdinal("TABLE_TYPE_NAME");
            var columnNameOrdinal = rdr.GetOrdinal("COLUMN_NAME");
            var columnIndexOrdinal = rdr.GetOrdinal("COLUMN_INDEX");
            var isAutoNumOrdinal = rdr.GetOrdinal("IS_AUTO_NUM");
            var typeNameOrdinal = rdr.GetOrdinal("TYPE_NAME");
            var columnPrecisionOrdinal = rdr.GetOrdinal("COLUMN_PRECISION");
            var columnScaleOrdinal = rdr.GetOrdinal("COLUMN_SCALE");
            var columnCollationOrdinal = rdr.GetOrdinal("COLUMN_COLLATION");
            var isNullableOrdinal = rdr.GetOrdinal("IS_NULLABLE");

            var updateDateDesc = new ColumnDescriptor("update_date",
                ColumnValueOnAdd.Required,
                new CommonScalarType(typeof(DateTime)),
                defaultExpression: Symbol.Intern("batch_date"));

            var updateStaffIdDesc = new ColumnDescriptor("update__staff_KEY",
                        ColumnValueOnAdd.Required,
                        CommonScalarType.Integer,
                        defaultExpression: Symbol.Intern("batch_staff_id"));

            string tableName;
            if (rdr.Read())
            {
                bool moreData;
                do
                {
                    var colDescriptors = new List<ColumnDescriptor>();
                    tableName = rdr.GetString(tableNameOrdinal);
                    string autoNumColName = null;
                    do
                    {
                        var colName = rdr.GetString(columnNameOrdinal);
                        if (rdr.GetBoolean(isAutoNumOrdinal)) autoNumColName = colName;
                        ColumnDescriptor colDescriptor;
                        if (colName == "update_date")
                            colDescriptor = updateDateDesc;
                        else if (colName == "update__staff_KEY")
                        {
                            colDescriptor = updateStaffIdDesc;
                        }
                        else
                        {
                            var columnIndex = rdr.GetInt32(columnIndexOrdinal);
                            var sqlType = rdr.GetString(typeNameOrdinal);
                            var colPrecision = (int?)rdr.GetInt32(columnPrecisionOrdinal);
                            var colScale = (int?)rdr.GetInt32(columnScaleOrdinal);
                            var nullable = rdr.GetBoolean(isNullableOrdinal);
                            var collation = rdr.IsDBNull(columnCollationOrdinal) ? null : rdr.GetString(columnCollationOrdinal);
                            if (colPrecision <= 0) colPrecision = null;
                            var scalarType = new CommonScalarType(
                                SqlDataTypeTools.TypeOf(SqlDataTypeTools.SqlDbTypeOf(sqlType)),
                                colPrecision, colScale,
                                nullable, collation);
                            // In this branch, each table-type column is Disallowed on add,
                            // immutable, and carries COLUMN_INDEX as its position.
                            colDescriptor = new ColumnDescriptor(colName, ColumnValueOnAdd.Disallowed, scalarType, immutable: true, index: columnIndex);
                        }

                        colDescriptors.Add(colDescriptor);

                        moreData = rdr.Read();
                    } while (moreData && tableName == rdr.GetString(tableNameOrdinal));

                    string[][] keyColNames;
                    if (!tempKeyDictionary.TryGetValue(tableName, out keyColNames))
                    {
                        keyColNames = new[] { colDescriptors.Select(c => c.Name).ToArray() };
                    }

                    yield return new TableDescriptor(tableName, TableType.NamedType, colDescriptors, keyColNames, autoNumColName, null);
                } while (moreData);
            }
            rdr.NextResult();
        }

        /// <summary>
        /// Reads one result set of key columns, grouped by the name column and then by
        /// CONSTRAINT_NAME, into a map from name to an array of keys, where each key is an array of
        /// column names. For example, rows (T, PK, a), (T, PK, b), (T, UQ, c) give T → [[a, b],
        /// [c]]. The rows of one table must be adjacent; a table that appears in two separate runs
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, string[][]> LoadKeys(System.Data.IDataReader rdr, string nameColumnName)
        {
            var tableNameOrdinal = rdr.GetOrdinal(nameColumnName);
            var columnNameOrdinal = rdr.GetOrdinal("COLUMN_NAME");
            var constraintNameOrdinal = rdr.GetOrdinal("CONSTRAINT_NAME");

            var result = new Dictionary<string,string[][]>();

            if (rdr.Read())
            {
                var colList = new List<string>();
                var keyList = new List<string[]>();
                bool moreData;
                do
                {
                    var tableName = rdr.GetString(tableNameOrdinal);
                    // colList and keyList are reused between groups; ToArray copies their contents
                    // before they are cleared.
                    keyList.Clear();
                    do
                    {
                        var constraintName = rdr.GetString(constraintNameOrdinal);
                        colList.Clear();
                        do
                        {
                            var colName = rdr.GetString(columnNameOrdinal);
                            colList.Add(colName);
                            moreData = rdr.Read();
                        } while (moreData && constraintName == rdr.GetString(constraintNameOrdinal));

                        keyList.Add(colList.ToArray());
                    } while (moreData && tableName == rdr.GetString(tableNameOrdinal));

                    result.Add(tableName, keyList.ToArray());
                } while (moreData);
            }
            rdr.NextResult();
            return result;
        }

        /// <summary>
        /// This is an instance method because it resolves table names through _tableDescriptors,
        /// which must already be filled. Rows are grouped by CONSTRAINT_NAME, and each row pairs
        /// one foreign-key column with the referenced column at the same position.
        /// </summary>
        private IEnumerable<ForeignKeyConstraint> LoadFKConstraints(System.Data.IDataReader rdr)
        {
            var constraintNameOrdinal = rdr.GetOrdinal("CONSTRAINT_NAME");
            var columnNameOrdinal = rdr.GetOrdinal("COLUMN_NAME");
            var referencedColumnNameOrdinal = rdr.GetOrdinal("REFERENCED_COLUMN_NAME");
            var tableNameOrdinal = rdr.GetOrdinal("TABLE_NAME");
            var referencedTableNameOrdinal = rdr.GetOrdinal("REFERENCED_TABLE_NAME");

            if (rdr.Read())
            {
                var fkColumnNames = new List<string>();
                var kColumnNames = new List<string>();
                bool moreData;

                TableDescriptor fkTableDescriptor = null;
                TableDescriptor kTableDescriptor = null;
                do
                {
                    var constraintName = rdr.GetString(constraintNameOrdinal);
                    var fkTableName = rdr.GetString(tableNameOrdinal);
                    var kTableName = rdr.GetString(referencedTableNameOrdinal);

                    fkColumnNames.Clear();
                    kColumnNames.Clear();

                    // The last descriptors looked up are reused while consecutive constraints name
                    // the same tables, which saves a lookup per constraint.
                    if ((fkTableDescriptor == null) || (!string.Equals(fkTableDescriptor.Name, fkTableName, StringComparison.Ordinal)))
                        fkTableDescriptor = _tableDescriptors[fkTableName];

                    if ((kTableDescriptor == null) || (!string.Equals(kTableDescriptor.Name, kTableName, StringComparison.Ordinal)))
                        kTableDescriptor = _tableDescriptors[kTableName];

                    do
                    {
                        fkColumnNames.Add(rdr.GetString(columnNameOrdinal));
                        kColumnNames.Add(rdr.GetString(referencedColumnNameOrdinal));
                        moreData = rdr.Read();
                    } while (moreData && constraintName == rdr.GetString(constraintNameOrdinal));

                    var foreignKeyConstraint = new ForeignKeyConstraint(constraintName, fkTableDescriptor, fkColumnNames, kTableDescriptor, kColumnNames);
                    yield return foreignKeyConstraint;
                } while (moreData);
            }

            rdr.NextResult();
        }

        private static IEnumerable<ProcedureDescriptor> LoadSprocInformation(System.Data.IDataReader reader)
        {
            var specificNameOrdinal = reader.GetOrdinal("SPECIFIC_NAME");
            var parameterNameOrdinal = reader.GetOrdinal("PARAMETER_NAME");
            const int indexToStripParamAtSign = 1;

            var more = reader.Read();
            while (more)
            {
                var specificName = reader.GetString(specificNameOrdinal);
                var paramList = new List<string>();
                do
                {
                    if (!reader.IsDBNull(parameterNameOrdinal))
                    {
                        var param = reader.GetString(parameterNameOrdinal);
                        if (!string.IsNullOrEmpty(param))
                        {
                            param = param.Substring(indexToStripParamAtSign);
                            paramList.Add(param);
                        }
                    }
                    more = reader.Read();
                } while (more && (reader.GetString(specificNameOrdinal) == specificName));

                yield return new ProcedureDescriptor(specificName, paramList);
            }

            reader.NextResult();
        }

        /// <summary>
        /// Reads one result set by position: the first column is the table name and the second is
        /// the unique-identifier column name. The caller's ToDictionary throws on a table named
        /// twice.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> LoadUniqueIdentifierColumns(System.Data.IDataReader reader)
        {
            while (reader.Read())
            {
                yield return new KeyValuePair<string, string>((string) reader[0], (string) reader[1]);
            }
            reader.NextResult();
        }
    }
}
