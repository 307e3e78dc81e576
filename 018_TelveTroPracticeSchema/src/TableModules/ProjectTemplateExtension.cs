/*
 * Describes the four columns of the Project_Template_Extension table: a project template key, an
 * extension number, and month and day integers. Each descriptor is created on first read of its
 * static property and cached in the static field declared after it. ColumnDescriptors builds its
 * cached collection by reading those properties, so all instances share one set. The class adds no
 * row validation of its own to the base class.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    #region Using Directives

    using System.Data;
    using TelveTro.Common.DataService;


    #endregion

    /// <summary>
    ///     Defines the ProjectTemplateExtension table.
    /// </summary>
    public class ProjectTemplateExtension : TableModuleBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the ProjectTemplateExtension class.
        /// </summary>
        /// <param name="data">The containing DataSet.</param>
        /// <param name="dataService">The data service.</param>
        public ProjectTemplateExtension(DataSet data, IDataService dataService)
            : base(data, "Project_Template_Extension", dataService)
        {}

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the project template key column descriptor.
        /// </summary>
        /// <value>The project template key column descriptor.</value>
        public static KeyColumnDescriptor ProjectTemplateKeyColumnDescriptor
        {
            get
            {
                if (_projectTemplateKeyColumnDescriptor == null)
                {
                    _projectTemplateKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateExtensionEntity.ProjectTemplateKey, false,
                                                false, false,
                                                "Project_Template");
                }
                return _projectTemplateKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Cache for ProjectTemplateKeyColumnDescriptor; it stays null until that getter first
        /// runs, and the same object is returned after that.
        /// </summary>
        private static KeyColumnDescriptor _projectTemplateKeyColumnDescriptor;

        /// <summary>
        ///     Gets the extension number column descriptor.
        /// </summary>
        /// <value>The extension number column descriptor.</value>
        public static IntegerColumnDescriptor ExtensionNumberColumnDescriptor
        {
            get
            {
                if (_extensionNumberColumnDescriptor == null)
                {
                    // The extension number passes 1 where ExtensionMonth and ExtensionDay pass 0,
                    // each followed by int.MaxValue. ProjectExtension's extension number column
                    // passes 0 in the same position.
                    _extensionNumberColumnDescriptor =
                        new IntegerColumnDescriptor(PracticeSchema.ProjectTemplateExtensionEntity.ExtensionNumber, false,
                                                    false, 1,
                                                    int.MaxValue);
                }
                return _extensionNumberColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _extensionNumberColumnDescriptor;

        /// <summary>
        ///     Gets the extension month column descriptor.
        /// </summary>
        /// <value>The extension month column descriptor.</value>
        public static IntegerColumnDescriptor ExtensionMonthColumnDescriptor
        {
            get
            {
                if (_extensionMonthColumnDescriptor == null)
                {
                    // The month and day descriptors take identical arguments and differ only in
                    // the column they are bound to.
                    _extensionMonthColumnDescriptor =
                        new IntegerColumnDescriptor(PracticeSchema.ProjectTemplateExtensionEntity.ExtensionMonth, false,
                                                    false, 0, int.MaxValue);
                }
                return _extensionMonthColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _extensionMonthColumnDescriptor;

        /// <summary>
        ///     Gets the extension day column descriptor.
        /// </summary>
        /// <value>The extension day column descriptor.</value>
        public static IntegerColumnDescriptor ExtensionDayColumnDescriptor
        {
            get
            {
                if (_extensionDayColumnDescriptor == null)
                {
                    _extensionDayColumnDescriptor =
                        new IntegerColumnDescriptor(PracticeSchema.ProjectTemplateExtensionEntity.ExtensionDay, false,
                                                    false, 0, int.MaxValue);
                }
                return _extensionDayColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _extensionDayColumnDescriptor;

        #endregion

        #region ITableModule Members

        /// <summary>
        ///     Gets the <see
        ///      cref="T:TelveTro.Common.DataService.ColumnDescriptorCollection" />
        ///     for this table module.
        /// </summary>
        /// <value>The column descriptors.</value>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The collection receives the descriptors in this order: template key,
                    // extension number, month, day. Reading the properties here builds any
                    // descriptor not yet created.
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                            {
                                ProjectTemplateKeyColumnDescriptor, ExtensionNumberColumnDescriptor,
                                ExtensionMonthColumnDescriptor, ExtensionDayColumnDescriptor
                            });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        /// <summary>
        /// Cache for ColumnDescriptors. It is separate from the field of the same name in the other
        /// table modules and stays null until the getter first runs.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
    }
}
