/*
 * Describes a table of assignments that pair a project template key with a staff key. Both
 * descriptors point at other tables, and the module defines no row-key descriptor of its own. It
 * adds no validation, so rows go through the base checks. Descriptors are created on first read
 * and cached in static fields shared by every instance.
 */
using System.Data;
using TelveTro.Common.DataService;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.PracticeSchema.TableModules {
    public class ProjectTemplateAssignment : TableModuleBase {
        public ProjectTemplateAssignment(DataSet data, IDataService dataService) : base(data, TableNames.ProjectTemplateAssignment, dataService) { }

        private static KeyColumnDescriptor _ProjectTemplateKeyColumnDescriptor;
        public static KeyColumnDescriptor ProjectTemplateKeyColumnDescriptor {
            get {
                if (_ProjectTemplateKeyColumnDescriptor == null) {
                    // Names the ProjectTemplate table and is built with true, false, false,
                    // whereas row-key descriptors elsewhere pass true three times.
                    _ProjectTemplateKeyColumnDescriptor = new KeyColumnDescriptor(ProjectTemplateAssignmentEntity.ProjectTemplateKey, true, false, false, TableNames.ProjectTemplate);
                }
                return _ProjectTemplateKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        public static KeyColumnDescriptor StaffKeyColumnDescriptor {
            get {
                if (_StaffKeyColumnDescriptor == null) {
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(ProjectTemplateAssignmentEntity.StaffKey, true, false, false, TableNames.Staff);
                }
                return _StaffKeyColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // Holds both keys, template first; cached after the first read, like the
                    // descriptors.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ProjectTemplateKeyColumnDescriptor,
                        StaffKeyColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
