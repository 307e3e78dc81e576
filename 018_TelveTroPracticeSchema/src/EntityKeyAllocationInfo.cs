/*
 * Tells whether an entity has a row in the key counter table, caching the answer set per instance.
 * On the first call it reads table_name and column_name from COMMON_Unique_Identifier_Counter. It
 * keeps rows whose table resolves to an entity and whose column is among that entity's
 * descriptors, and later calls only check this cached map.
 */
using System.Collections.Generic;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    public class EntityKeyAllocationInfo
    {
        private Dictionary<IEntity, string> _allocatedKeyEntities;


        public bool MustAllocateKeyFor(IEntity entity, ICommonDataService dataService)
        {
            if (_allocatedKeyEntities == null) {
                var data = dataService.QueryTable(
                    new TableReference("COMMON_Unique_Identifier_Counter").DropAllBut(
                        new FieldReference("table_name"), new FieldReference("column_name")));

                var entityMap = new Dictionary<IEntity, string>();
                foreach (System.Data.DataRow row in data.Rows) {
                    IEntity entityInstance;

                    // Rows whose table does not resolve, or whose column is not a descriptor, are
                    // skipped. A repeated table keeps the last column read.
                    if (dataService.TryGetEntity((string)row["table_name"], out entityInstance)) {
                        DataColumnDescriptor dataColumnDescriptor = entityInstance.ColumnDescriptors[(string)row["column_name"]];
                        if (dataColumnDescriptor != null) {
                            entityMap[entityInstance] = dataColumnDescriptor.ColumnName;
                        }
                    }
                }
                // The cache is set only after the whole map is built, so if the query or a cast
                // throws, the field stays null and the next call reads the table again.
                _allocatedKeyEntities = entityMap;
            }

            return _allocatedKeyEntities.ContainsKey(entity);
        }
    }
}
