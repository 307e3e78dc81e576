/*
 * Defines a service that lists definition rows by filter and checks whether a project template ID
 * exists. It also creates a project template from a definition key and a default engagement
 * template key.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public interface IProjectTemplateImportService
    {
        IProjectTemplateImportService Clone();

        List<ProjectTemplateImportDataSet.Project_Template_DefinitionRow> GetProjectTemplateDefinitionRows(FilterInfo filterInfo);

        bool CreateProjectTemplate(int definitionKey, int defaultEngagementTemplateKey);

        bool ProjectTemplateExists(string id);
    }
}
