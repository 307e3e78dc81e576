/*
 * Server table module for project template extensions; it only passes the data set and data
 * service into the shared base behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ProjectTemplateExtensionModule : ServerTableModuleBase
    {
        public ProjectTemplateExtensionModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new ProjectTemplateExtension(data, context.DataService), context)
        {
        }
    }
}
