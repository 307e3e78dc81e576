/*
 * Pairs a formula container key with the reason it must be recalculated, and defines equality so a
 * queue can detect duplicate entries. Two instances are equal when their key strings match and
 * their reasons are equal. The hash XORs the key string's hash with the reason's hash, so equal
 * instances always hash alike.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public class CalculationInfo
    {
        private readonly IFormulaContainerKey key;

        private readonly RecalculationReasonBase reason;

        public IFormulaContainerKey Key => key;

        public RecalculationReasonBase Reason => reason;

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException.
        /// </summary>
        public CalculationInfo(IFormulaContainerKey key, RecalculationReasonBase reason)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (reason == null)
            {
                throw new ArgumentNullException("reason");
            }
            this.key = key;
            this.reason = reason;
        }

        public override bool Equals(object obj)
        {
            if (obj is CalculationInfo calculationInfo)
            {
                return calculationInfo.Key.Key == Key.Key && Reason.Equals(calculationInfo.Reason);
            }
            // Objects of any other type, including null, compare unequal.
            return obj == this;
        }

        public override int GetHashCode()
        {
            return Key.Key.GetHashCode() ^ Reason.GetHashCode();
        }
    }
}
