/*
 * Server table module for tracking descriptions that only wraps a TrackingDescription table module
 * and adds no rules of its own.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TrackingDescriptionModule : ServerTableModuleBase
	{
		public TrackingDescriptionModule(DataSet data, ServerTableModuleContext context) :
			base(new TrackingDescription(data, context.DataService), context) { }
	}
}
