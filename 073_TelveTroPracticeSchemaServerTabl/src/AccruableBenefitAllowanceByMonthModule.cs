/*
 * Server-side validation for the monthly allowance table: each added, modified or deleted row
 * triggers an accruable-benefit check and staff benefit entry generation scheduling for its
 * benefit key, before the base validation runs. The static key lookup is reused by the sibling
 * modules.
 */
using TelveTro.Common.DataService;
using RC = TelveTro.PracticeSchema.TableModules.AccruableBenefitAllowanceByMonth;
using RE = TelveTro.PracticeSchema.AccruableBenefitAllowanceByMonthEntity;
using TelveTro.Common.DataAccess.Server;


using System.Data;
using System.Data.SqlClient;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [JetBrains.Annotations.UsedImplicitly]
    class AccruableBenefitAllowanceByMonthModule : ServerTableModuleBase
    {
        public AccruableBenefitAllowanceByMonthModule(DataSet data, ServerTableModuleContext context)
            : base(new RC(data, context.DataService), context)
        {
        }

        public override bool ValidateDataRow(DataRow row)
        {
            // Unchanged or detached rows yield null, so they queue no benefit work.
            int? benefitKey = GetChangedBenefitKey(row, RE.BenefitKey);

            if (benefitKey.HasValue)
            {
                BenefitModule.AddCheckAccruableBenefit(this.Context, benefitKey.Value, this.Table.DataSet);
                StaffBenefitEntryModule.ScheduleBenefitEntryGeneration(this.Context, false, null, benefitKey, this.Table.DataSet);
            }

            return base.ValidateDataRow(row);
        }

        /// <summary>
        /// Deleted rows are read through the Original version because their current values are
        /// inaccessible. Added and modified rows use current values, so an edited key reports only
        /// the new key.
        /// </summary>
        public static int? GetChangedBenefitKey(DataRow row, DataColumnDescriptor benefitKeyName)
        {
            int? benefitKey;
            switch (row.RowState)
            {
                case DataRowState.Deleted:
                    benefitKey = (int)row[(string)benefitKeyName, DataRowVersion.Original];
                    break;
                case DataRowState.Added:
                case DataRowState.Modified:
                    benefitKey = (int)row[(string)benefitKeyName];
                    break;
                default:
                    benefitKey = null;
                    break;
            }
            return benefitKey;
        }
    }
}
