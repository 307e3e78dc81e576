/*
 * Wraps the BankAccount table module for the server base class and adds no overrides.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class BankAccountModule : ServerTableModuleBase {
		public BankAccountModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.BankAccount(data, context.DataService), context) {}
	}
}
