/*
 * Recalculation reason for a change to a container's value; it equals any ContainerChangedReason
 * with the same key.
 */
namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerValueChangedReason : ContainerChangedReason
    {
        public ContainerValueChangedReason(IFormulaContainerKey formulaContainerKey)
            : base(formulaContainerKey)
        {
        }
    }
}
