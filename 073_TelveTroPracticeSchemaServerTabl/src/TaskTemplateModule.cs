/*
 * Server table module for task templates that only wraps a TaskTemplate table module and adds no
 * rules of its own.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TaskTemplateModule : ServerTableModuleBase
	{
		public TaskTemplateModule(DataSet data, ServerTableModuleContext context) :
			base(new TaskTemplate(data, context.DataService), context) { }
	}
}
