/*
 * Server table module for project templates; it adds no rules and relies entirely on the shared
 * base module behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ProjectTemplateModule : ServerTableModuleBase
    {
        public ProjectTemplateModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new ProjectTemplate(data, context.DataService), context)
        {
        }
    }
}
