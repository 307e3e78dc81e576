/*
 * A single shared recalculation reason that signals a current-row change; the private constructor
 * means every use refers to Instance.
 */
namespace TelveTro.Common.Reports.Formulas
{
    public sealed class CurrentRowChangedReason : RecalculationReasonBase
    {
        private static readonly CurrentRowChangedReason _instance = new CurrentRowChangedReason();

        public static CurrentRowChangedReason Instance => _instance;

        private CurrentRowChangedReason()
        {
        }
    }
}
