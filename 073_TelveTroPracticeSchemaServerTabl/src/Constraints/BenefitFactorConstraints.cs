/*
 * Guards the benefit factor table. Every changed or deleted row must be a comp-time row of the
 * Earned entry type, or the change fails at once with a ConstraintException. A deferred test then
 * requires that a comp-time Earned factor ending on December 31 still exists. That test is
 * scheduled even when no change set is given.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    class BenefitFactorConstraints
    {
        [SchedulesTestOf("Benefit_Factor")]
        public static void CheckLastEntryExists(CommonRequestContext context, DataSet changes)
        {
            //after statement or defer row level until constraint checking phase
            if (changes != null)
            {
                // The change set is assumed to carry a Benefit_Factor table, since this method is
                // scheduled for that table.
                var table = changes.Tables["Benefit_Factor"];
                foreach (DataRow row in table.Rows)
                {
                    // A deleted row keeps only its original values, so reading the current version
                    // would throw.
                    DataRowVersion rowVersion;
                    if (row.RowState == DataRowState.Deleted)
                    {
                        rowVersion = DataRowVersion.Original;
                    }
                    else
                    {
                        rowVersion = DataRowVersion.Current;
                    }
                    //don't worry about vacation or sick, should never be changed
                    if (row.Field<int>((string)BenefitFactorEntity.BenefitKey, rowVersion) !=
                        (int)BenefitType.CompTime)
                    {
                        // Any row for another benefit fails the whole change.
                        throw new ConstraintException(ServerStrings.BenefitFactorConstraints_MustBeCompTime(context.DataService.LanguageProvider.Language).Format("<Benefit>"));
                    }
                    // Within comp time, only rows of the Earned entry type may be touched.
                    if (row.Field<BenefitEntryType>((string)BenefitFactorEntity.BenefitEntryTypeKey, rowVersion) !=
                        BenefitEntryType.Earned)
                    {
                        throw new ConstraintException(ServerStrings.BenefitFactorConstraints_TypeMustBeEarned(context.DataService.LanguageProvider.Language).Format("<Benefit>"));
                    }
                }
            }

            //fairly expensive operation on the marginal chance benefit_factor gets changed
            context.AddIntegrityConstraintTest(() =>
            {
                //@formatter:off
                var ex = Entities.BenefitFactor
                    .Restrict(
                                    BenefitKey == (int)BenefitType.CompTime
                        & BenefitEntryTypeKey == BenefitEntryType.Earned
                        & ToMonth == 12 & ToDay == 31
                    )
                    .DropAllBut(BenefitFactorKey);
                //@formatter:on
                var keyValue = context.DataService.QueryScalar(ex) as int?;
                // A null scalar means no comp-time Earned factor ends on December 31, which is
                // treated as a violation.
                if (!keyValue.HasValue)
                {
                    string message = ServerStrings.BenefitFactorConstraints_NoBenefitFactor(context.DataService.LanguageProvider.Language).Format("<Benefit>");
                    throw new ConstraintException(message);
                }
            });
        }

    }
}
