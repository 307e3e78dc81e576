/*
 * Server table module for project template entities; it adds no rules of its own and relies
 * entirely on the shared base behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ProjectTemplateEntityModule : ServerTableModuleBase
    {
        public ProjectTemplateEntityModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.ProjectTemplateEntity(data, context.DataService), context)
        {
        }
    }
}
