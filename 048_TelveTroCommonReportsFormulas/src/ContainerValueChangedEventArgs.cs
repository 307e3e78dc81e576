/*
 * Container event arguments that also carry a value for the container; the value may be null and
 * is fixed once the arguments are built.
 */
namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerValueChangedEventArgs : ContainerEventArgs
    {
        private readonly object value;

        public object Value => value;

        public ContainerValueChangedEventArgs(IFormulaContainer formulaContainer, object value)
            : base(formulaContainer)
        {
            this.value = value;
        }
    }
}
