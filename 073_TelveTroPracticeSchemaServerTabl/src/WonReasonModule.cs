/*
 * Server table module for won reasons that adds no behaviour of its own. It passes a WonReason
 * table module and the context to the base class.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// UsedImplicitly keeps JetBrains inspections from reporting this class as unused.
	/// </summary>
	[UsedImplicitly]
	internal class WonReasonModule : ServerTableModuleBase
	{
		////////////////////////////////////////////
		#region constructor

		public WonReasonModule(DataSet data, ServerTableModuleContext context)
			: base(new WonReason(data, context.DataService), context)
		{
			
		}

		#endregion constructor
		////////////////////////////////////////////
	}
}
