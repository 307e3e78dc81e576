/*
 * Recalculation reason for a change to a container's format; its equality rules come from
 * ContainerChangedReason.
 */
namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerFormatChangedReason : ContainerChangedReason
    {
        public ContainerFormatChangedReason(IFormulaContainerKey formulaContainerKey)
            : base(formulaContainerKey)
        {
        }
    }
}
