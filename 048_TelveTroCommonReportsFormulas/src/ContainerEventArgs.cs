/*
 * Event arguments carrying the formula container an event concerns; the constructor rejects null,
 * and code outside the class cannot change the container afterward.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerEventArgs : EventArgs
    {
        public IFormulaContainer FormulaContainer
        {
            get;
            private set;
        }

        public ContainerEventArgs(IFormulaContainer formulaContainer)
        {
            if (formulaContainer == null)
            {
                throw new ArgumentNullException("formulaContainer");
            }
            FormulaContainer = formulaContainer;
        }
    }
}
