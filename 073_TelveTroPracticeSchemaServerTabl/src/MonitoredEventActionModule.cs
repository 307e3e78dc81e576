/*
 * Logs the validation failures of monitored event action rows before the base error-message
 * handling runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class MonitoredEventActionModule : ServerTableModuleBase
	{
		#region Constructors

		public MonitoredEventActionModule(DataSet data, ServerTableModuleContext context)
			: base(new MonitoredEventAction(data, context.DataService), context)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only rows with errors are touched. The row error and one formatted line per column in
		/// error, giving the column name, value and error text, are joined by newlines and logged
		/// as a warning. Rows without errors skip the base handling too.
		/// </summary>
		public override void ClarifyErrorMessages(DataRow row)
		{
			if (row.HasErrors)
			{
				var buffer = new StringBuilder();

				buffer.Append(row.RowError);

				var columns = row.GetColumnsInError();
				foreach (var column in columns)
				{
					if (buffer.Length > 0) buffer.Append(Environment.NewLine);

					buffer.Append(ServerStrings.MonitoredEventActionModule_Error(Context.DataService.LanguageProvider.Language).Format(column.ColumnName, row[column].ToString(), row.GetColumnError(column)));
				}

				Logger.Warning(buffer.ToString());
				base.ClarifyErrorMessages(row);
			}
		}

		#endregion
	}
}
