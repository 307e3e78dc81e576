using System;

namespace TelveTro.Common
{
    public class Money
    {
        /// <summary>
        /// Largest monetary value possible
        /// </summary>
        public static readonly Decimal MaxValue = 922337203685477.5807M;

        /// <summary>
        /// Smallest monetary value possible
        /// </summary>
        public static readonly Decimal MinValue = -922337203685477.5808M;

        /// <summary>
        /// Force the precision of the decimal value. This intentionally truncates the decimal value
        ///  regardless of the value of the +1 digit
        /// </summary>
        /// <param name="value">the decimal value to adjust</param>
        /// <param name="precision">the number of decimal precision</param>
        public static decimal ForcePrecision(decimal value, int precision)
        {
            // Multiplying, casting to long and dividing truncates toward zero, e.g. 2.679 at
            // precision 2 gives 267/100 = 2.67, and -2.679 gives -2.67.
            decimal multiplier = (decimal)Math.Pow(10, precision);
            // The cast throws OverflowException once value times 10^precision leaves the long
            // range, e.g. values near MaxValue at any positive precision.
            return ((long)(value * multiplier)) / multiplier;
        }
    }
}
