/*
 * Rejects every modified InteractionContact row, with an update error that names the table's
 * caption. Added and deleted rows keep the base module's result.
 */
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for InteractionContact
	/// </summary>
	internal class InteractionContactModule : ServerTableModuleBase
	{
		/// <summary>
		/// InteractionContact / InteractionContactModule
		/// </summary>
		public InteractionContactModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.InteractionContact(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Verifies the business logic
		/// </summary>
		public override bool ValidateDataRow(DataRow row)
		{
			// Base validation runs first. For modified rows the RowError set below replaces any
			// row error it left, and false is returned.
			var isValid = base.ValidateDataRow(row);

			if (row.RowState == DataRowState.Modified)
			{
				var dataService = Context.DataService;
				var language = dataService.LanguageProvider.Language;
				row.RowError = TelveTro.Common.StringFormatter.Format(ServerStrings.InteractionContactModule_UpdateError(language), dataService.GetCaption(Table.TableName));
				return false;
			}
			return isValid;
		}
	}
}
