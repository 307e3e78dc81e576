namespace TelveTro.PracticeSchema.TableModules
{
    #region Using Directives

    using System.Data;
    using TelveTro.Common.DataService;


    #endregion

    /// <summary>
    ///     Defines the ProjectTemplateEntity table.
    /// </summary>
    public class ProjectTemplateEntity : TableModuleBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the ProjectTemplateEntity class.
        /// </summary>
        /// <param name="data">The containing DataSet.</param>
        /// <param name="dataService">The data service.</param>
        public ProjectTemplateEntity(DataSet data, IDataService dataService)
            : base(data, "Project_Template_Entity", dataService)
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
                if (_ProjectTemplateKeyColumnDescriptor == null)
                {
                    // Both descriptors of this link table are key columns, neither of them
                    // required, and each names its own referenced table.
                    _ProjectTemplateKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntityEntity.ProjectTemplateKey, false,
                                                false, false,
                                                "Project_Template");
                }
                return _ProjectTemplateKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ProjectTemplateKeyColumnDescriptor;

        /// <summary>
        ///     Gets the project template entity key column descriptor.
        /// </summary>
        /// <value>The project template entity key column descriptor.</value>
        public static KeyColumnDescriptor ProjectTemplateEntityKeyColumnDescriptor
        {
            get
            {
                if (_ProjectTemplateEntityKeyColumnDescriptor == null)
                {
                    _ProjectTemplateEntityKeyColumnDescriptor =
                        new KeyColumnDescriptor(
                            PracticeSchema.ProjectTemplateEntityEntity.ProjectTemplateEntityKey, false, false,
                            false,
                            "Project_Template_Entity");
                }
                return _ProjectTemplateEntityKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ProjectTemplateEntityKeyColumnDescriptor;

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
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                            {ProjectTemplateKeyColumnDescriptor, ProjectTemplateEntityKeyColumnDescriptor});
                }
                return _columnDescriptors;
            }
        }

        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
    }
}
