/*
 * Resolves a culture from any format provider: null gives the current culture, a CultureInfo is
 * returned as is, and otherwise the provider is asked, falling back to the current culture.
 */
namespace TelveTro.Common
{
    using System;
    using System.Globalization;
    using JetBrains.Annotations;

    public static class CurrentCultureInfo
    {
        [ NotNull ]
        public static CultureInfo GetInstance( IFormatProvider provider ) =>
            ( provider == null )
                ? CultureInfo.CurrentCulture
                : ( provider as CultureInfo ) ?? ( provider.GetFormat( typeof(CultureInfo) ) as CultureInfo ) ?? CultureInfo.CurrentCulture;
    }
}
