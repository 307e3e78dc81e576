/*
 * Links DataSet tables to entities by table name. It asks each matched entity to add its
 * relations, compares a table's columns against an entity's column descriptors, and finds an
 * entity's table or creates it through FillSchema.
 */
using System;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService {
    public static class EntityTools {
        /// <summary>
        /// Same shape as a TryGetValue lookup, so ICommonDataService.TryGetEntity can be passed
        /// directly.
        /// </summary>
        public delegate bool EntityTryGetter(string name, out IEntity entity);

        public static void AddRelations(EntityTryGetter TryGetEntity, DataSet dataSet) {
            if (dataSet == null) {
                throw new ArgumentNullException("dataSet");
            }
            // Tables with no matching entity, or whose lookup yields null, are skipped.
            foreach (DataTable dt in dataSet.Tables) {
                IEntity entity;
                if (TryGetEntity.Invoke(dt.TableName, out entity) && entity != null) {
                    entity.AddRelations(dataSet);
                }
            }
        }

        public static void AddRelations(ICommonDataService dataService, DataSet dataSet) {
            AddRelations(dataService.TryGetEntity, dataSet);
        }

        /// <summary>
        /// A different table name, a missing non-nullable column or a type mismatch gives Invalid;
        /// otherwise the flags describe missing nullable columns and extra columns.
        /// </summary>
        public static EntityTableCompareStates EntityTableCompare(DataTable dataTable, IEntity entity) {
            if (dataTable == null) {
                throw new ArgumentNullException("dataTable");
            }
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            var result = EntityTableCompareStates.HasAllEntityColumns;
            var dataCols = dataTable.Columns;
            // This counts the table's columns that no descriptor has matched yet; whatever remains
            // after the loop is an extra, non-entity column.
            var remainingDataCols = dataTable.Columns.Count;
            if (!dataTable.TableName.Equals(entity.TableName, StringComparison.Ordinal)) {
                return EntityTableCompareStates.Invalid;
            }
            foreach (var entCol in entity.ColumnDescriptors) {
                var dataCol = dataCols[entCol.ColumnName];
                if (dataCol == null) {
                    if (!entCol.AllowDBNull) {
                        return EntityTableCompareStates.Invalid;
                    }
                    // For example, with a required column A, a nullable column B, and a table
                    // holding A and C, the missing B gives HasRequiredColumns and the unmatched C
                    // adds HasNonEntityColumns.
                    result = EntityTableCompareStates.HasRequiredColumns;
                } else {
                    --remainingDataCols;
                    if (dataCol.DataType != entCol.Type) {
                        return EntityTableCompareStates.Invalid;
                    }
                }
            }
            if (remainingDataCols > 0) {
                result |= EntityTableCompareStates.HasNonEntityColumns;
            }
            return result;
        }

        public static DataTable FindDataTable(DataSet dataSet, IEntity entity) {
            if (dataSet == null) {
                throw new ArgumentNullException("dataSet");
            }
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            var dt = dataSet.Tables[entity.TableName];
            if (dt == null) {
                // FillSchema adds the table under entity.TableName, so the second lookup finds it.
                entity.FillSchema(dataSet, false);
                dt = dataSet.Tables[entity.TableName];
            }
            return dt;
        }
    }
}
