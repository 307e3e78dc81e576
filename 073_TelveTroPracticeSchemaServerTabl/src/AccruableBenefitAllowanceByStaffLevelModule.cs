/*
 * Server-side validation for the staff-level allowance table that mirrors the monthly module: a
 * changed row's benefit key triggers an accruable-benefit check and entry generation scheduling
 * before base validation.
 */
using TelveTro.Common.DataService;
using RC = TelveTro.PracticeSchema.TableModules.AccruableBenefitAllowanceByStaffLevel;
using RE = TelveTro.PracticeSchema.AccruableBenefitAllowanceByStaffLevelEntity;
using TelveTro.Common.DataAccess.Server;


using System.Data;
using System.Data.SqlClient;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [JetBrains.Annotations.UsedImplicitly]
    class AccruableBenefitAllowanceByStaffLevelModule : ServerTableModuleBase
    {
        public AccruableBenefitAllowanceByStaffLevelModule(DataSet data, ServerTableModuleContext context)
            : base(new RC(data, context.DataService), context)
        {
        }

        public override bool ValidateDataRow(DataRow row)
        {
            // Reuses the monthly module's lookup with this table's own BenefitKey column, so
            // deleted rows still yield their original key.
            int? benefitKey = AccruableBenefitAllowanceByMonthModule.GetChangedBenefitKey(row, RE.BenefitKey);

            if (benefitKey.HasValue)
            {
                BenefitModule.AddCheckAccruableBenefit(this.Context, benefitKey.Value, this.Table.DataSet);
                StaffBenefitEntryModule.ScheduleBenefitEntryGeneration(this.Context, false, null, benefitKey, this.Table.DataSet);
            }

            return base.ValidateDataRow(row);
        }
    }
}
