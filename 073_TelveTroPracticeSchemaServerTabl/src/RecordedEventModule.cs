/*
 * Server table module for recorded events. It adds warning logging for rows that fail to save
 * before the base module clarifies the error messages.
 */
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    internal class RecordedEventModule : ServerTableModuleBase
    {
        public RecordedEventModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new RecordedEvent(data, context.DataService), context)
        {
        }

        /// <summary>
        /// Rows without errors produce no log entry and skip the base call. Otherwise the row error
        /// and one line per column, in the form "name value: error", are joined with newlines. No
        /// leading newline is added when the row error is empty.
        /// </summary>
        public override void ClarifyErrorMessages(DataRow row)
        {
            if (row.HasErrors)
            {
                var message = new StringBuilder();
                message.Append(row.RowError);
                var columns = row.GetColumnsInError();
                foreach (var column in columns)
                {
                    if (message.Length > 0)
                    {
                        message.Append("\n");
                    }
                    message.Append(StringFormatter.Format("{0} {1}: {2}", column.ColumnName, row[column].ToString(), row.GetColumnError(column)));
                }
                Logger.Warning(message.ToString());
                base.ClarifyErrorMessages(row);
            }
        }
    }
}
