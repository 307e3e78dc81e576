/*
 * Holds, read-only, a definition and its import status, which ImportFeedbackView uses to find the
 * row by Definition.Id and relabel it.
 */
namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class ImportResult
    {
        private readonly ProjectTemplateDefinition _definition;
        private readonly ImportStatus _status;

        public ImportResult(ProjectTemplateDefinition definition, ImportStatus status)
        {
            _definition = definition;
            _status = status;
        }

        public ProjectTemplateDefinition Definition { get { return _definition; } }

        public ImportStatus Status { get { return _status; } }
    }
}
