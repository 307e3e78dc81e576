/*
 * Wraps the shared ScheduleItemAssignment table module for server use and turns a duplicate-key
 * row error into a localized message saying the staff member is already assigned.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Online;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    internal class ScheduleItemAssignmentModule : ServerTableModuleBase
    {
        public ScheduleItemAssignmentModule(DataSet data, ServerTableModuleContext context) 
            : base(new TelveTro.PracticeSchema.TableModules.ScheduleItemAssignment(data, context.DataService), context)
        {
        }

        public override void ClarifyErrorMessages(DataRow row)
        {
            base.ClarifyErrorMessages(row);
            // The base clarification runs first, so this check sees the RowError it left behind
            // and replaces it wholesale.
            if (Gateway.IsDuplicateKeyError(row, row.RowError))
            {
                row.RowError = ServerStrings.ScheduleItemAssignmentModule_StaffAlreadyAssigned(DataService.LanguageProvider.Language);
            }
        }
    }
}
