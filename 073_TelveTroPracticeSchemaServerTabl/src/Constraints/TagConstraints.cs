/*
 * Schedules an orphan check on Tagged_Item whenever Schedule_Item or Staff rows change. Tagged
 * rows are keyed by table information key plus row key, and their row key is related to the
 * schedule item key and to the staff key. The prepared protector runs later as an integrity test,
 * and the attributes declare that it may change Tagged_Item.
 */
using JetBrains.Annotations;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    [ContainsConstraintSchedulers]
    [UsedImplicitly]
    internal class TagConstraints {

        [SchedulesTestOf("Schedule_Item")]
        [SchedulesTestOf("Staff")]
        [MayScheduleChangesTo("Tagged_Item")]
        public static void CheckForOrphanedTaggedItemRows(CommonRequestContext context, DataSet changes) {
            var entityRelationships = new[] {
                new EntityRelationship(new[] { Fields.TableInformationKey, Fields.RowKey }, TaggedItemEntity.Instance),
                new EntityRelationship(Fields.RowKey, ScheduleItemEntity.Instance, Fields.ScheduleItemKey),
                new EntityRelationship(Fields.RowKey, StaffEntity.Instance, Fields.StaffKey),
            };
            var op = OrphanProtector.Prepare(TaggedItemEntity.Instance, entityRelationships, changes);
            // Prepare returning null means the changes touch nothing that needs protecting, so no
            // test is added.
            if (op == null)
                return;
            context.AddIntegrityConstraintTest(() => {
                // The AllowTagsOnTablesWithoutOrphanProtection setting defaults to false when it
                // is absent. It is passed to the protector together with an empty Tagged_Item
                // table.
                op.Execute(context, AppConfigFile.GetKeyData("AllowTagsOnTablesWithoutOrphanProtection", false), 
                    TaggedItemEntity.Instance.GetEmpty());
            });
        }

    }

}
