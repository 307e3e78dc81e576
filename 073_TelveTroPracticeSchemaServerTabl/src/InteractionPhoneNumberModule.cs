using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for InteractionPhoneNumber
	/// </summary>
	internal class InteractionPhoneNumberModule : ServerTableModuleBase
	{
		/// <summary>
		/// InteractionPhoneNumber / InteractionPhoneNumberModule
		/// </summary>
		public InteractionPhoneNumberModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.InteractionPhoneNumber(data, context.DataService), context)
		{
		}
	}
}
