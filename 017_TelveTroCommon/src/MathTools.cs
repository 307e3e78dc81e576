// Stand-in for the missing TelveTro.Common.Math, written from this program's calls. A type named
// Math in this namespace would make every "Math." of the parts that import TelveTro.Common and
// System ambiguous, so the class carries another name and its callers name it.
using System;

namespace TelveTro.Common
{
    /// <summary>Money and hours rounding as the business does it: halves round away from zero.</summary>
    public static class MathTools
    {
        public static decimal Round(decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>The nearest multiple of <paramref name="interval"/> (e.g. quarter hours); a non-positive interval leaves the value.</summary>
        public static decimal RoundToInterval(decimal value, decimal interval)
        {
            return interval <= 0 ? value : Math.Round(value / interval, 0, MidpointRounding.AwayFromZero) * interval;
        }

        /// <summary>The largest value a SQL decimal(<paramref name="precision"/>, <paramref name="scale"/>) holds, e.g. 999.99 for (5, 2).</summary>
        public static decimal DetermineMaxSupportedValue(int precision, int scale)
        {
            decimal step = 1m;
            for (var i = 0; i < scale; i++)
                step /= 10m;
            decimal whole = 1m;
            for (var i = 0; i < precision - scale; i++)
                whole *= 10m;
            return whole - step;
        }
    }
}
