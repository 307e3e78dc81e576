/*
 * Describes the "Term" table for the data service and checks its rows before they are saved. The
 * column descriptors are static, so all Term instances share them. Each one is created on first
 * access and then kept. The ColumnDescriptors collection is built from them through their public
 * getters. DataValidation refuses deletions and passes every other row to the base class.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules {
    /// <summary>
    /// Table Term.
    /// </summary>
    public class Term : TableModuleBase {
        /// <summary>
        /// The _description column descriptor.
        /// </summary>
        private static StringColumnDescriptor _DescriptionColumnDescriptor;

        /// <summary>
        /// The _plural column descriptor.
        /// </summary>
        private static StringColumnDescriptor _PluralColumnDescriptor;

        /// <summary>
        /// The _singular column descriptor.
        /// </summary>
        private static StringColumnDescriptor _SingularColumnDescriptor;

        /// <summary>
        /// The _columns.
        /// </summary>
        [UsedImplicitly]private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Initializes a new instance of the <see cref="Term"/> type.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="dataService">
        /// The data service.
        /// </param>
        public Term(DataSet data, IDataService dataService)
            : base(data, "Term", dataService) {
        }

        /// <summary>
        /// Gets DescriptionColumnDescriptor.
        /// </summary>
        public static StringColumnDescriptor DescriptionColumnDescriptor {
            get {
                // On first access the descriptor is created and stored in the static field, and
                // later calls return that same object.
                if (_DescriptionColumnDescriptor == null) {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(TermEntity.Description, false, false, 0);
                }

                return _DescriptionColumnDescriptor;
            }
        }

        /// <summary>
        /// Gets PluralColumnDescriptor.
        /// </summary>
        public static StringColumnDescriptor PluralColumnDescriptor {
            get {
                if (_PluralColumnDescriptor == null) {
                    // Plural and Singular are built with the same arguments apart from their
                    // entity column; Description passes 0 in the fourth place and has no fifth
                    // argument.
                    _PluralColumnDescriptor = new StringColumnDescriptor(TermEntity.Plural, false, false, 1, true);
                }

                return _PluralColumnDescriptor;
            }
        }

        /// <summary>
        /// Gets SingularColumnDescriptor.
        /// </summary>
        public static StringColumnDescriptor SingularColumnDescriptor {
            get {
                if (_SingularColumnDescriptor == null) {
                    _SingularColumnDescriptor = new StringColumnDescriptor(TermEntity.Singular, false, false, 1, true);
                }

                return _SingularColumnDescriptor;
            }
        }

        /// <inheritdoc/>
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // The order is fixed as Description, Plural, Singular. Calling the public
                    // getters makes sure each descriptor exists before it is added.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { DescriptionColumnDescriptor, PluralColumnDescriptor, SingularColumnDescriptor });
                }

                return _columnDescriptors;
            }
        }

        /// <inheritdoc/>
        public override bool DataValidation(DataRow row) {
            // Any deleted row fails here before base validation runs, so this check never lets a
            // Term deletion through.
            if (row.RowState == DataRowState.Deleted) {
                // The message text is looked up in the data service's current language, and the
                // table's display name is filled in as its only argument.
                row.RowError = StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_DeleteSecurityNotGranted(DataService.LanguageProvider.Language), new[] { DataSetTools.GetDisplayTableName(Table) });
                return false;
            }

            // Added, modified and unchanged rows are judged only by the base class rules.
            return base.DataValidation(row);
        }
    }
}
