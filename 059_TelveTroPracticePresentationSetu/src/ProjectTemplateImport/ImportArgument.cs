/*
 * Bundles the import service, the definitions to import and a default engagement template key into
 * one object. Its fields are set once, in the constructor.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
   public class ImportArgument
   {
      private readonly IProjectTemplateImportService _service;
      private readonly List<ProjectTemplateDefinition> _definitions;
      private readonly int _defaultEngagementTemplateKey;

      /// <summary>
      /// The list is stored as passed, not copied, so later changes to it are seen through
      /// Definitions.
      /// </summary>
      public ImportArgument(IProjectTemplateImportService service, List<ProjectTemplateDefinition> definitions, int defaultEngagementTemplateKey)
      {
         _service = service;
         _definitions = definitions;
         _defaultEngagementTemplateKey = defaultEngagementTemplateKey;
      }

      public IProjectTemplateImportService Service
      {
         get { return _service; }
      }

      public List<ProjectTemplateDefinition> Definitions
      {
         get { return _definitions; }
      }

      public int DefaultEngagementTemplateKey
      {
         get { return _defaultEngagementTemplateKey; }
      }
   }
}
