/*
 * Server module for the Attachment table through the generic client table module; it overrides
 * nothing in the base.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class AttachmentModule : ServerTableModuleBase {
		public AttachmentModule(DataSet data, ServerTableModuleContext context) : base(new GenericClientTableModule("Attachment", data, context.DataService), context) {}
	}
}
