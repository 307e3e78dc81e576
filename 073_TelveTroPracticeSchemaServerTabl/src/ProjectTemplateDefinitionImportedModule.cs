/*
 * Server table module for imported project template definitions; it only wires the data set and
 * data service into the shared base behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    internal class ProjectTemplateDefinitionImportedModule : ServerTableModuleBase
    {
        public ProjectTemplateDefinitionImportedModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new ProjectTemplateDefinitionImported(data, context.DataService), context)
        {
        }
    }
}
