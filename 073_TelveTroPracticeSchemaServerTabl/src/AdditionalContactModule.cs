/*
 * Server module for the AdditionalContact table module; it passes the data set and context to the
 * base and overrides nothing.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class AdditionalContactModule : ServerTableModuleBase {
		public AdditionalContactModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.AdditionalContact(data, context.DataService), context) {}
	}
}
