/*
 * Base class for shortcut table modules. When a row has no row error, it copies the first column
 * error found anywhere in the row's DataSet into the row error.
 */
namespace TelveTro.PracticeSchema.Server.TableModules
{
	using System.Data;

	using TelveTro.Common;
	using TelveTro.PracticeSchema.TableModules;

	internal abstract class ShortcutModuleBase : ServerTableModuleBase
	{
		#region Ctor

		protected internal ShortcutModuleBase(TableModuleBase tableModule, ServerTableModuleContext context)
			: base(tableModule, context)
		{
		}

		#endregion

		public override void ClarifyErrorMessages(DataRow row)
		{
			if (!string.IsNullOrEmpty(row.RowError))
			{
				return;
			}

			row.RowError = DataSetTools.GetFirstColumnError(row.Table.DataSet);
		}
	}
}
