/*
 * Server table module for custom field rows. It wraps a CustomField table built from the data set
 * and data service, and adds a pre-update pass over added and modified rows that gives new rows a
 * slot and sets length or scale by field type.
 */
#region Using

using System.Data;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class CustomFieldModule : ServerTableModuleBase
    {
        public CustomFieldModule(DataSet data, ServerTableModuleContext context)
            : base(new CustomField(data, context.DataService), context)
        {
        }

        public void PerformPreUpdateModifications()
        {
            foreach (DataRow row in Table.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent))
            {
                if (row.RowState == DataRowState.Added)
                {
                    if (row.IsNull(CustomFieldEntity.CustomFieldSlot)
                        || row.Field<int>(CustomFieldEntity.CustomFieldSlot) <= 0)
                    {
                        // A new row with no slot, or a slot of zero or less, gets its key negated.
                        // For example, key 7 gives slot -7. Because of checked, a key of
                        // int.MinValue throws OverflowException.
                        row.SetField(CustomFieldEntity.CustomFieldSlot, checked(0 - row.Field<int>(CustomFieldEntity.CustomFieldKey)));
                    }
                }

                // Date fields always get length 25. Every other type has its scale forced to 0.
                if (row.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) == CustomFieldType.Date)
                {
                    row.SetField(CustomFieldEntity.Length, 25);
                }
                else
                {
                    row.SetField(CustomFieldEntity.Scale, 0);
                }
            }
        }
    }
}
