/*
 * Checks that a definition's Id is free by negating the service's ProjectTemplateExists answer; a
 * null definition throws.
 */
namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class ImportValidator
    {
        private readonly IProjectTemplateImportService _service;

        public ImportValidator(IProjectTemplateImportService service)
        {
            _service = service;
        }

        public bool CheckProjectTemplateIdDoesNotExist(ProjectTemplateDefinition definition)
        {
            return !_service.ProjectTemplateExists(definition.Id);
        }
    }
}
