namespace TelveTro.PracticeSchema.TableModules
{
    #region Using Directives

    using System.Data;
    using TelveTro.Common.DataService;

    #endregion

    /// <summary>
    ///     Defines the ProjectTemplateDefinitionImported table.
    /// </summary>
    public class ProjectTemplateDefinitionImported : TableModuleBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the ProjectTemplateDefinitionImported class.
        /// </summary>
        /// <param name="data">The containing DataSet.</param>
        /// <param name="dataService">The data service.</param>
        public ProjectTemplateDefinitionImported(DataSet data, IDataService dataService)
            : base(data, "Project_Template_Definition_Imported", dataService)
        {}

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the project template definition key column descriptor.
        /// </summary>
        /// <value>The project template definition key column descriptor.</value>
        public static KeyColumnDescriptor ProjectTemplateDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_projectTemplateDefinitionKeyColumnDescriptor == null)
                {
                    _projectTemplateDefinitionKeyColumnDescriptor =
                        new KeyColumnDescriptor(
                            PracticeSchema.ProjectTemplateDefinitionImportedEntity.ProjectTemplateDefinitionKey, false,
                            false, false,
                            "Project_Template_Definition");
                }
                return _projectTemplateDefinitionKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _projectTemplateDefinitionKeyColumnDescriptor;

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
                        new IColumnDescriptor[] {ProjectTemplateDefinitionKeyColumnDescriptor});
                }
                return _columnDescriptors;
            }
        }

        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
    }
}
