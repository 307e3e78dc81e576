/*
 * Builds DataTable schemas inside a DataSet from what a derived class declares through TableName,
 * ColumnDescriptors and the primary key members. A missing table is cloned from a template table
 * that is built once per instance. An existing table is only extended with the columns it lacks.
 * All column creation and primary key setup goes through AddMissingSchema, and each FillSchema
 * overload ends up there directly or through another overload. Related child tables are added by
 * getting the child entity from CreateBusinessEntity and letting it fill its own table into the
 * same DataSet, optionally trimmed to a list of fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService {
    public abstract class CommonEntityBase : IEntity {
        /// <summary>
        /// Shared empty collection returned by RelatedTables unless a derived class overrides it.
        /// </summary>
        private readonly RelatedTableEntryCollection _noRelatedTableEntries = new RelatedTableEntryCollection(new RelatedTableEntry[0]);
        private readonly bool _ignoreMaxLengthForNonPersisted;
        /// <summary>
        /// Cache for QueryExpression, set on its first read.
        /// </summary>
        private Expression _expr;
        private static readonly string[] _noPrimaryKeyColumns = new string[0];
        /// <summary>
        /// Template table, built on the first CloneTemplateTable call and never handed out itself;
        /// callers only ever receive clones of it.
        /// </summary>
        private DataTable _empty;
        private static readonly DataColumnDescriptorCollection _noColumnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[0]);
        public abstract string TableName { get; }
        public abstract bool PersistChanges { get; }
        public abstract IEntity CreateBusinessEntity(string tableName);

        protected CommonEntityBase()
            : this(false) {}

        /// <summary>
        /// When true, AddMissingSchema removes the length limit from columns that are not
        /// persisted, or from every new column when PersistChanges is false.
        /// </summary>
        protected CommonEntityBase(bool ignoreMaxLengthForNonPersisted) {
            _ignoreMaxLengthForNonPersisted = ignoreMaxLengthForNonPersisted;
        }

        /// <summary>Either finds or creates the entity table in the given <see cref="DataSet"/>.</summary>
        [NotNull]
        public DataTable FillSchema([NotNull] DataSet ds, bool forceDBNullToTrue = false) {
            if (ds == null) {
                throw new ArgumentNullException(nameof(ds));
            }

            // The table is found by name and is null when the DataSet does not have it yet.
            var dt = ds.Tables[TableName];
            if (dt == null) {
                dt = FillSchemaFromTemplate(ds);
                // This only happens on the new-table path, where every column, template ones
                // included, becomes nullable; on the existing-table path the flag reaches only the
                // columns added in this call.
                if (forceDBNullToTrue) {
                    foreach (DataColumn dc in dt.Columns) {
                        dc.AllowDBNull = true;
                    }
                }
            } else {
                FillSchema(dt, forceDBNullToTrue);
            }

            return dt;
        }

        public virtual void FillSchema([NotNull] DataTable dt, bool forceDBNullToTrue = false) {
            if (dt == null) {
                throw new ArgumentNullException(nameof(dt));
            }

            AddMissingSchema(dt, ColumnDescriptors, forceDBNullToTrue);
        }

        public virtual void FillSchema([NotNull] DataTable dt, params DataColumnDescriptor[] columnsToAdd) {
            if (dt == null) {
                throw new ArgumentNullException(nameof(dt));
            }

            AddMissingSchema(dt, columnsToAdd, false);
        }

        /// <summary>
        /// Existing columns are left untouched even if their type or nullability differs from the
        /// descriptor; only names the table lacks are created, and the key is set only when the
        /// table has none and all key columns are present.
        /// </summary>
        private void AddMissingSchema(DataTable dt, IEnumerable<DataColumnDescriptor> descriptors, bool forceAllowNull = false) {
            descriptors = descriptors as ICollection<DataColumnDescriptor> ?? descriptors.ToArray();
            var originalColumnCount = dt.Columns.Count;
            foreach (var descriptor in descriptors) {
                if (!dt.Columns.Contains(descriptor.ColumnName)) {
                    // The column is nullable if either the descriptor allows nulls or the caller
                    // forces it.
                    var column = DataSetTools.CreateColumn(descriptor.ColumnName, descriptor.Type, descriptor.AllowDBNull | forceAllowNull, false, descriptor.Precision, descriptor.DefaultValue, descriptor.Collation);
                    if (_ignoreMaxLengthForNonPersisted) {
                        if (!PersistChanges || !descriptor.Persisted) {
                            // A DataColumn MaxLength of -1 means no limit, so only columns that
                            // currently carry a limit are changed.
                            if (column.MaxLength >= 0) {
                                column.MaxLength = -1;
                            }
                        }
                    }
                    dt.Columns.Add(column);
                }
            }

            // Establish primary key.
            var primaryKeyColumnNames = PrimaryKeyColumnNames;
            if (dt.PrimaryKey.Any()) {
                return; // Do not overwrite a primary key that's already set.
            }

            // The DataColumnCollection name indexer returns null for an unknown name, which the
            // next check relies on.
            var primaryKey = primaryKeyColumnNames.Select(name => dt.Columns[name]).ToArray();
            if (primaryKey.Any(dc => dc == null)) {
                return; // The named primary key columns aren't in the table. Abort.
            }
            dt.PrimaryKey = primaryKey;

            // The ordinal test tells whether the single key column was added by this call: with 3
            // original columns, new columns get ordinals 3 and up, so a key at ordinal 3 is new
            // and may become auto-numbered, while one at ordinal 0 already existed and is left
            // alone.
            if (dt.PrimaryKey.Length == 1 && dt.PrimaryKey[0].Ordinal >= originalColumnCount) {
                // A new primary key was just established. Enable identity unless override.
                if (PrimaryKeyAutoNumberOverride != false && dt.PrimaryKey[0].DataType == typeof(int) &&
                    (PrimaryKeyAutoNumberOverride == true || !TableName.EndsWith("_List", StringComparison.Ordinal))) {
                    // List tables typically please the user to make new search string names, so don't use an AutoIncrement key.
                    DataSetTools.SetAndReseedAutoIncrement(dt.PrimaryKey[0], -1, -1);
                }
            }
        }

        private DataTable FillSchemaFromTemplate(DataSet ds) {
            var table = CloneTemplateTable();
            ds.Locale = CultureInfo.InvariantCulture;
            ds.Tables.Add(table);
            return table;
        }

        private DataTable CloneTemplateTable() {
            if (_empty == null) {
                var table = new DataTable {
                    Locale = CultureInfo.InvariantCulture,
                    TableName = TableName
                };
                // The template is built from the full ColumnDescriptors, so clones already carry
                // the primary key and any auto-numbering set up in AddMissingSchema.
                AddMissingSchema(table, ColumnDescriptors);
                _empty = table;
            }
            // Clone copies the schema but not the rows, so each caller gets an independent table
            // and the cached template stays unchanged; because the template is built once,
            // ColumnDescriptors is read only on the first call.
            return _empty.Clone();
        }

        public void FillSchema([NotNull] DataSet ds, [CanBeNull] RelatedTableInfo tableInfo) {
            if (ds == null) {
                throw new ArgumentNullException("ds");
            }
            FillSchema(ds, false);
            if (tableInfo == null) {
                return;
            }
            if (tableInfo.Fields.Count == 0) {
                // do not filter column names
                return;
            }
            foreach (var fieldName in tableInfo.Fields) {
                // Every requested field is checked before any column is removed, so an unknown
                // name throws without trimming anything, though the table has already been filled
                // above.
                if (!ColumnDescriptors.Contains(fieldName)) {
                    var message = StringFormatter.Format("The requested column '{0}' doesn't exist in the {1} entity!", fieldName, TableName);
                    throw new ArgumentException(message);
                }
            }

            // remove columns
            var dataTable = ds.Tables[tableInfo.TableName];
            // Columns are removed from the table named by tableInfo.TableName, which need not be
            // this entity's TableName; nothing is removed if that table is absent.
            if (dataTable == null) {
                return;
            }

            // The loop runs backwards so removals do not shift the indexes still to be visited;
            // with 4 columns it visits indexes 3, 2, 1, 0.
            for (var index = dataTable.Columns.Count; index > 0; index--) {
                var colName = dataTable.Columns[index - 1].ColumnName;
                if (!tableInfo.Fields.Contains(colName)) {
                    dataTable.Columns.RemoveAt(index - 1);
                }
            }
        }

        [NotNull]
        public DataTable FillSchema([NotNull] DataSet ds, [NotNull] params DataColumnDescriptor[] columnsToAdd) {
            if (ds == null) {
                throw new ArgumentNullException("ds");
            }

            var dt = ds.Tables[TableName];
            if (dt == null) {
                dt = FillSchemaFromTemplate(ds);
                // Only the names in columnsToAdd are used here; the kept columns come from the
                // template, and a name the template lacks is simply not added.
                var toAdd = new HashSet<string>(columnsToAdd.Select(c => c.ColumnName));
                var columns = dt.Columns;
                for (var c = columns.Count - 1; c >= 0; c--) {
                    if (!toAdd.Contains(columns[c].ColumnName)) {
                        columns.RemoveAt(c);
                    }
                }
            } else {
                // On an existing table, columns are only added from columnsToAdd and none are
                // removed.
                FillSchema(dt, columnsToAdd);
            }

            return dt;
        }

        public virtual string PrimaryKeyName {
            get {
                // Skip(1).Any() is true when there are two or more key column names.
                if (PrimaryKeyColumnNames.Skip(1).Any()) {
                    throw new InvalidOperationException("The primary key has more than one column.");
                }
                // FirstOrDefault returns null when there are no key columns.
                return PrimaryKeyColumnNames.FirstOrDefault();
            }
        }

        [NotNull]
        public virtual IEnumerable<string> PrimaryKeyColumnNames {
            get {
                var primaryKeyName = PrimaryKeyName;
                // A null or empty name yields the shared empty array rather than a one-element
                // array holding it.
                return string.IsNullOrEmpty(primaryKeyName) ? _noPrimaryKeyColumns : new[] {primaryKeyName}; // no primary key columns
            }
        }

        public virtual DataColumnDescriptorCollection ColumnDescriptors {
            get { return _noColumnDescriptors; } // no column descriptors
        }

        public virtual string ReadSource {
            get { return null; }
        }

        public virtual bool HasIdentifier {
            get { return false; }
        }

        public virtual bool? PrimaryKeyAutoNumberOverride {
            get { return null; }
        }

        public virtual string IdentifierName {
            get { throw new NotImplementedException(TableName + " does not implement IdentifierName."); }
        }

        public virtual RelatedTableEntryCollection RelatedTables {
            get { return _noRelatedTableEntries; } // no related tables
        }

        public virtual void AddRelations(DataSet ds) {} // no relations

        public Expression QueryExpression {
            // The expression is built from TableName and ColumnDescriptors on first access and
            // reused afterwards, so later changes to either are not reflected.
            get { return _expr = _expr ?? new TableReference(TableName).DropAllBut(ColumnDescriptors.Select(x => new FieldReference(x.ColumnName))); }
        }

        /// <summary>
        /// Fills this entity's table, then the table of each requested child that appears among
        /// RelatedTables; requested names that match no related entry are collected and reported in
        /// a single ArgumentException after all matches are processed.
        /// </summary>
        public void FillSchema([CanBeNull] RelatedTableInfo[] relatedTables, [NotNull] DataSet ds) {
            FillSchema(ds, false);
            // fill schema from related tables manually since we can't do it from the relations (because the relations may be removed)
            if (relatedTables == null) {
                return;
            }
            var matchCount = 0;
            // There is one flag per requested table, marking whether a related entry has already
            // matched it.
            var foundRelTable = new bool[relatedTables.Length];
            foreach (var relEntry in RelatedTables) {
                for (var i = 0; i < relatedTables.Length; i++) {
                    // The names are compared with the ordinal, case-sensitive string equality
                    // operator.
                    if (relatedTables[i].TableName != relEntry.ChildTableName) {
                        continue;
                    }
                    // Only the first requested entry with a given name is ever considered, so a
                    // name requested twice leaves the second index unmatched and it is reported in
                    // the exception.
                    if (foundRelTable[i]) {
                        break;
                    }
                    foundRelTable[i] = true;
                    ++matchCount;
                    // The child entity fills its own table into the same DataSet and trims it to
                    // the fields in relatedTables[i].
                    var childEnt = CreateBusinessEntity(relEntry.ChildTableName);
                    childEnt.FillSchema(ds, relatedTables[i]);
                    break;
                }
            }
            // For example, if A and B are requested but only A is a related child, matchCount is 1
            // against a length of 2, and the message reads "...not related to X: B."
            if (matchCount == relatedTables.Length) {
                // All the requested tables were found.
                return;
            }

            // Build an exception message about the requested but non-existent tables.
            var sb = new StringBuilder("The following table(s) are not related to ");
            sb.Append(TableName);
            sb.Append(':');
            for (var i = 0; i < relatedTables.Length; i++) {
                if (foundRelTable[i]) {
                    continue;
                }

                sb.Append(' ');
                sb.Append(relatedTables[i].TableName);
            }
            sb.Append('.');
            throw new ArgumentException(sb.ToString(), "relatedTables");
        }

        public void FillSchema([NotNull] DataSet ds, params string[] relatedTableNames) {
            FillSchema(RelatedTableInfo.BuildArray(relatedTableNames), ds);
        }

        /// <summary>
        /// Returns a new DataSet holding only a fresh clone of this entity's table, with no related
        /// tables or relations.
        /// </summary>
        public DataSet GetEmpty() {
            var ds = new DataSet {Locale = CultureInfo.InvariantCulture};
            ds.Tables.Add(CloneTemplateTable());
            return ds;
        }

        public DataSet GetEmpty(string[] relatedTables) {
            return GetEmpty(RelatedTableInfo.BuildArray(relatedTables));
        }

        public DataSet GetEmpty(RelatedTableInfo[] relatedTables) {
            var ds = new DataSet {Locale = CultureInfo.InvariantCulture};
            // An unrelated name in relatedTables makes this throw before the DataSet is returned.
            FillSchema(relatedTables, ds);
            return ds;
        }

        /// <summary>True if this instance is created for the purposes of enumerating entites, but not intended for use.</summary>
        public virtual bool IsPrototype {
            get { return false; }
        }
    }
}
