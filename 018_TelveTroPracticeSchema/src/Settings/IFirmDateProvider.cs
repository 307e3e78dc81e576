/*
 * Supplies the firm's current period, year and benefit year, each as a begin date and an end date.
 */
using System;

namespace TelveTro.PracticeSchema.Settings {
    public interface IFirmDateProvider {
        DateTime PeriodBeginDate { get; }
        DateTime PeriodEndDate { get; }
        DateTime YearBeginDate { get; }
        DateTime YearEndDate { get; }
        DateTime BenefitYearBeginDate { get; }
        DateTime BenefitYearEndDate { get; }
    }
}
