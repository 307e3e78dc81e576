/*
 * Describes a table of assignments that pair a task template key with a staff key. Both
 * descriptors point at other tables, and the module defines no row-key descriptor of its own. It
 * adds no validation, so rows go through the base checks. Descriptors are created on first read
 * and cached in static fields shared by every instance.
 */
using System.Data;
using TelveTro.Common.DataService;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.PracticeSchema.TableModules {
    public class TaskTemplateAssignment : TableModuleBase {
        public TaskTemplateAssignment(DataSet data, IDataService dataService) : base(data, TableNames.TaskTemplateAssignment, dataService) { }

        private static KeyColumnDescriptor _TaskTemplateKeyColumnDescriptor;
        public static KeyColumnDescriptor TaskTemplateKeyColumnDescriptor {
            get {
                if (_TaskTemplateKeyColumnDescriptor == null) {
                    // Names the TaskTemplate table and is built with true, false, false, whereas
                    // row-key descriptors elsewhere pass true three times.
                    _TaskTemplateKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateAssignmentEntity.TaskTemplateKey, true, false, false, TableNames.TaskTemplate);
                }
                return _TaskTemplateKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        public static KeyColumnDescriptor StaffKeyColumnDescriptor {
            get {
                if (_StaffKeyColumnDescriptor == null) {
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateAssignmentEntity.StaffKey, true, false, false, TableNames.Staff);
                }
                return _StaffKeyColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // Holds both keys, task template first; cached after the first read, like the
                    // descriptors.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        TaskTemplateKeyColumnDescriptor,
                        StaffKeyColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
