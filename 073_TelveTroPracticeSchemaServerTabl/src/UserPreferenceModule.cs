/*
 * Server table module for user preferences that adds no behaviour of its own. It wraps a
 * UserPreference table module, built over the given data set and the context's data service, and
 * hands it with the context to the base class.
 */
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// UsedImplicitly tells JetBrains code inspections not to report this class as unused.
	/// </summary>
	[UsedImplicitly]
	internal class UserPreferenceModule : ServerTableModuleBase
	{
		////////////////////////////////////////////
		#region constructor

		public UserPreferenceModule(DataSet data, ServerTableModuleContext context)
			: base(new UserPreference(data, context.DataService), context)
		{
			
		}

		#endregion constructor
		////////////////////////////////////////////
	}
}
