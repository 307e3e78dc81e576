/*
 * Collects the old-to-new value mappings needed while copying a graph of rows: generated
 * identifiers per table, explicit values per table and column, a table of keys seen per table, and
 * named row graph readers. Callers record mappings as rows are written. TryGetMappedColumnValue,
 * or a mapper from GetColumnValueMapper, then translates later column values, first through
 * explicit mappings and then through the source table's identifier mapping for columns the
 * metadata links to another table. A mapper holds the same dictionaries, so mappings added after
 * it is made are still seen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static TelveTro.Common.DataAccess.Server.RowGraphTools;

namespace TelveTro.Common.DataAccess.Server
{
    public class RowGraphCopyingContext
    {
        /// <summary>
        /// Per table, maps each source identifier to its destination identifier; a null destination
        /// is turned into DBNull when read.
        /// </summary>
        private readonly IDictionary<TableDescriptor, IDictionary<int, int?>> _identifierMappingsByTable =
            new Dictionary<TableDescriptor, IDictionary<int, int?>>();

        /// <summary>
        /// Caches one key table per table descriptor, created on first request.
        /// </summary>
        private readonly IDictionary<TableDescriptor, LightweightDataTable> _keysSeenByTable =
            new Dictionary<TableDescriptor, LightweightDataTable>();

        internal readonly IDictionary<string, RowGraphReader> RowGraphReaders =
            new Dictionary<string, RowGraphReader>();

        /// <summary>
        /// Per table and column, maps old values to new ones, with keys compared by
        /// ColumnValueEqualityComparer.
        /// </summary>
        private readonly IDictionary<TableDescriptor, IDictionary<string, IDictionary<object, object>>> _generalColumnMappingsByTable =
            new Dictionary<TableDescriptor, IDictionary<string, IDictionary<object, object>>>();

        private static readonly ColumnValueEqualityComparer _columnValueComparer = new ColumnValueEqualityComparer();

        /// <summary>
        /// Recording the same pair twice is harmless, but a different new value for an already
        /// mapped old value throws. Example: 5→7 then 5→7 is accepted, while 5→8 throws.
        /// </summary>
        public void AddColumnValueMapping(TableDescriptor table, string columnName, object oldValue, object newValue)
        {
            var tableMap = FindOrCreateColumnValueMap(table);
            IDictionary<object, object> columnMappings;
            if (!tableMap.TryGetValue(columnName, out columnMappings))
            {
                columnMappings = new Dictionary<object, object>(_columnValueComparer);
                tableMap.Add(columnName, columnMappings);
            }

            object existingNewValue;
            if (columnMappings.TryGetValue(oldValue, out existingNewValue))
            {
                if (!DataSetTools.ColumnValuesEqual(existingNewValue, newValue))
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                                      Translate.DeveloperInfo("Conflicting value mappings for {0}.{1}, from \"{2}\" to either \"{3}\" or \"{4}\"."),
                                      table.Name, columnName, oldValue, existingNewValue, newValue));
            }
            else
                columnMappings.Add(oldValue, newValue);
        }

        /// <summary>
        /// Creates and stores an empty map on first use, so even a plain lookup leaves an entry for
        /// the table.
        /// </summary>
        private IDictionary<string, IDictionary<object, object>> FindOrCreateColumnValueMap(TableDescriptor table)
        {
            IDictionary<string, IDictionary<object, object>> tableMap;
            if (!_generalColumnMappingsByTable.TryGetValue(table, out tableMap))
            {
                tableMap = new Dictionary<string, IDictionary<object, object>>();
                _generalColumnMappingsByTable.Add(table, tableMap);
            }
            return tableMap;
        }

        /// <summary>
        /// Tries the explicit mapping first, then the generated identifier mapping of the column's
        /// source table; on false, result equals oldValue.
        /// </summary>
        public bool TryGetMappedColumnValue(TableDescriptor table, ISchemaMetadata metadata, string columnName,
                                            object oldValue, out object result)
        {
            result = oldValue;

            IDictionary<object, object> columnMappings;
            if (FindOrCreateColumnValueMap(table).TryGetValue(columnName, out columnMappings) && columnMappings.TryGetValue(oldValue, out result))
                return true;
            // A failed inner lookup may have overwritten result, so it is reset to the old value.
            result = oldValue;

            var sourceTableName = metadata.GetGeneratedColumnValueSourceTableName(table.Name, columnName);
            if (sourceTableName == null)
                return false;

            IDictionary<int, int?> keyMappings;
            if (!_identifierMappingsByTable.TryGetValue(metadata.GetTableDescriptor(sourceTableName), out keyMappings))
                return false;

            int? newValue;
            // Here oldValue must be an int; any other value makes the cast throw.
            if (keyMappings.TryGetValue((int)oldValue, out newValue))
            {
                // A mapped null identifier becomes DBNull.Value.
                result = (object)newValue ?? DBNull.Value;
                return true;
            }

            return false;
        }

        public Func<string, object, object> GetColumnValueMapper(TableDescriptor table, ISchemaMetadata metadata, IEnumerable<string> columnNames)
        {
            // Resolved once when the mapper is built: each listed column with a source table gets
            // that table's identifier map, created if needed, and this throws if the table has no
            // generated identifier column.
            var generated = columnNames.Select(name => new {name, source = metadata.GetGeneratedColumnValueSourceTableName(table.Name, name)})
                          .Where(a => a.source != null)
                          .Select(a => Tuple.Create(a.name, GetGeneratedIdentifierMapFor(metadata.GetTableDescriptor(a.source), true)))
                          .ToDictionary(pair => pair.Item1, pair => pair.Item2);
            var columnValueMap = FindOrCreateColumnValueMap(table);
            return (columnName, oldValue) =>
                {
                    IDictionary<object, object> columnMappings;
                    object result;
                    if (columnValueMap.TryGetValue(columnName, out columnMappings) && columnMappings.TryGetValue(oldValue, out result))
                        return result;

                    // A non-int value without an explicit mapping passes through unchanged, as
                    // does an int column with no source table.
                    if (!(oldValue is int))
                        return oldValue;

                    IDictionary<int, int?> keyMappings;
                    if (!generated.TryGetValue(columnName, out keyMappings))
                        return oldValue;

                    int? newValue;
                    if (keyMappings.TryGetValue((int)oldValue, out newValue))
                        return (object)newValue ?? DBNull.Value;
                    // Unlike TryGetMappedColumnValue, a generated column value that was never
                    // mapped is an error here.
                    throw new InvalidOperationException(
                        StringFormatter.Format("Missing key value mapping for column {0}.{1}.", table.Name, columnName));
                };
        }

        public void AddGeneratedIdentifierMapping(TableDescriptor table, int sourceValue, int destinationValue)
        {
            // Adding the same source value twice throws, since Dictionary.Add rejects duplicate
            // keys.
            GetGeneratedIdentifierMapFor(table, true).Add(sourceValue, destinationValue);
        }

        public ISet<int> GetGeneratedIdentifiersFor(TableDescriptor tableDescriptor)
        {
            IDictionary<int, int?> keyMapping;
            if (!_identifierMappingsByTable.TryGetValue(tableDescriptor, out keyMapping))
                return new HashSet<int>();

            // Returns a fresh set of the destination identifiers, leaving out null mappings.
            return new HashSet<int>(keyMapping.Values.Where(i => i != null).Select(i => i.Value));
        }

        internal IDictionary<int, int?> GetGeneratedIdentifierMapFor(TableDescriptor tableDescriptor, bool createIfMissing = true)
        {
            IDictionary<int, int?> keyMapping;
            if (!_identifierMappingsByTable.TryGetValue(tableDescriptor, out keyMapping))
            {
                // Only tables with a unique identifier or auto-number column can have a map; this
                // check runs only when the map does not exist yet.
                if (tableDescriptor.UniqueIdentifierColumnName == null && tableDescriptor.AutoNumColumnName == null)
                    throw new InvalidOperationException("Table does not have a generated identifier: " + tableDescriptor.Name);
                if (!createIfMissing)
                    throw new KeyNotFoundException();

                keyMapping = new Dictionary<int, int?>();
                _identifierMappingsByTable.Add(tableDescriptor, keyMapping);
            }
            return keyMapping;
        }

        internal LightweightDataTable GetKeyTableFor(TableDescriptor tableDescriptor)
        {
            LightweightDataTable table;
            if (!_keysSeenByTable.TryGetValue(tableDescriptor, out table))
            {
                // Built from the table's first key and kept for later calls.
                table = new LightweightDataTable(tableDescriptor.Keys[0]);
                _keysSeenByTable.Add(tableDescriptor, table);
            }
            return table;
        }
    }
}
