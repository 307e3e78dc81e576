/*
 * Base recalculation reason for a change to one formula container, identified by a key that may
 * not be null. Equality compares only the key strings, so a format change and a value change for
 * the same container are equal reasons. The hash comes from the base class's string overload,
 * applied to "_" plus the key.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public abstract class ContainerChangedReason : RecalculationReasonBase
    {
        public IFormulaContainerKey FormulaContainerKey
        {
            get;
            private set;
        }

        protected ContainerChangedReason(IFormulaContainerKey formulaContainerKey)
        {
            if (formulaContainerKey == null)
            {
                throw new ArgumentNullException("formulaContainerKey");
            }
            FormulaContainerKey = formulaContainerKey;
        }

        public override bool Equals(object obj)
        {
            if (obj is ContainerChangedReason containerChangedReason)
            {
                // A reason for key "A1" equals any other ContainerChangedReason for "A1", whatever
                // its subclass.
                return FormulaContainerKey.Key == containerChangedReason.FormulaContainerKey.Key;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode("_" + FormulaContainerKey.Key);
        }
    }
}
