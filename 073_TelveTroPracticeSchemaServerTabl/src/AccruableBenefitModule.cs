/*
 * Server-side validation for the accruable benefit table: a changed row's benefit key triggers the
 * accruable-benefit check before base validation. Unlike the allowance modules, it schedules no
 * staff benefit entry generation.
 */
using TelveTro.Common.DataService;
using RC = TelveTro.PracticeSchema.TableModules.AccruableBenefit;
using TelveTro.Common.DataAccess.Server;


using System.Data;
using System.Data.SqlClient;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [JetBrains.Annotations.UsedImplicitly]
    class AccruableBenefitModule : ServerTableModuleBase
    {
        public AccruableBenefitModule(DataSet data, ServerTableModuleContext context)
            : base(new RC(data, context.DataService), context)
        {
        }

        public override bool ValidateDataRow(DataRow row)
        {
            int? benefitKey = AccruableBenefitAllowanceByMonthModule.GetChangedBenefitKey(row, AccruableBenefitAllowanceByMonthEntity.BenefitKey);

            // Unchanged rows give no key and skip the check entirely.
            if (benefitKey.HasValue)
            {
                BenefitModule.AddCheckAccruableBenefit(this.Context, benefitKey.Value, this.Table.DataSet);
            }

            return base.ValidateDataRow(row);
        }
    }
}
