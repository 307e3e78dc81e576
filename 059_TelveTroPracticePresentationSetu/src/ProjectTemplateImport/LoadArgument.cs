/*
 * Bundles, read-only, the import service, the filter and the target grid that
 * ProjectTemplateDefinitionLoader passes to its work method. The loader checks that no member is
 * null before loading.
 */
namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class LoadArgument
    {
        private readonly IProjectTemplateImportService _service;
        private readonly FilterInfo _filterInfo;
        private readonly IGridView _grid;
        public LoadArgument(IProjectTemplateImportService service, FilterInfo filterInfo, IGridView grid)
        {
            _service = service;
            _filterInfo = filterInfo;
            _grid = grid;
        }

        public IProjectTemplateImportService Service
        {
            get { return _service; }
        }

        public FilterInfo FilterInfo
        {
            get { return _filterInfo; }
        }

        public IGridView Grid
        {
            get { return _grid; }
        }
    }
}
