/*
 * Describes a table of assignments that pair a schedule item key with a staff key. Both
 * descriptors point at other tables, and the module defines no row-key descriptor of its own. It
 * adds no validation, so rows go through the base checks. Descriptors are created on first read
 * and cached in static fields shared by every instance.
 */
using System.Data;
using TelveTro.Common.DataService;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.PracticeSchema.TableModules {
    public class ScheduleItemAssignment : TableModuleBase {
        public ScheduleItemAssignment(DataSet data, IDataService dataService) : base(data, TableNames.ScheduleItemAssignment, dataService) { }

        private static KeyColumnDescriptor _ScheduleItemKeyColumnDescriptor;
        public static KeyColumnDescriptor ScheduleItemKeyColumnDescriptor {
            get {
                if (_ScheduleItemKeyColumnDescriptor == null) {
                    // Names the ScheduleItem table and is built with true, false, false, whereas
                    // row-key descriptors elsewhere pass true three times.
                    _ScheduleItemKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemAssignmentEntity.ScheduleItemKey, true, false, false, TableNames.ScheduleItem);
                }
                return _ScheduleItemKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        public static KeyColumnDescriptor StaffKeyColumnDescriptor {
            get {
                if (_StaffKeyColumnDescriptor == null) {
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemAssignmentEntity.StaffKey, true, false, false, TableNames.Staff);
                }
                return _StaffKeyColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // Holds both keys, schedule item first; cached after the first read, like the
                    // descriptors.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ScheduleItemKeyColumnDescriptor,
                        StaffKeyColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
