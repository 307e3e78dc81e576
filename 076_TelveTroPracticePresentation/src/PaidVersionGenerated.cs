/*
 * Exposes a publicly writable static Version value, initialized to 25.2.0.
 */
using System;

namespace TelveTro.Practice.Presentation
{
    public static class PaidVersionGenerated
    {
        #region Fields (1)

        public static Version PaidVersion = new Version(25, 2, 0);

        #endregion Fields
    }
}
