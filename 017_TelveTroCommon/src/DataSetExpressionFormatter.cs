/*
 * Turns values into literals for DataSet expression strings, acting as a custom formatter for
 * string.Format.
 */
namespace TelveTro.Common
{
    using System;
    using System.Globalization;
    using System.Text;

    public class DataSetExpressionFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat( Type formatType ) => ( formatType == typeof(ICustomFormatter) ) ? this : null;

        public string Format( string format, object arg, IFormatProvider formatProvider )
        {
            var formatString = format ?? string.Empty; // Stiil nice to get rid of some `null` checks below.
            // A "@" format item, as in {0:@}, emits raw invariant text without quotes; any other
            // or missing format goes through FormatItem.
            return ( formatString == "@" ) ? Convert.ToString( arg, CultureInfo.InvariantCulture ) : FormatItem( arg );
        }

        public static string Format( string format, params object[] args ) => string.Format( new DataSetExpressionFormatter(), format, args );

        public static string FormatItem( object arg )
        {
            if ( arg == null )
            {
                // Null becomes an empty string literal.
                return "''";
            }

            if ( arg is DateTime date )
            {
                // Dates are wrapped in # and written in the invariant culture, so the literal does
                // not depend on the current culture.
                return "#" + date.ToString( CultureInfo.InvariantCulture ) + "#";
            }

            if ( arg is string text )
            {
                // Single quotes are doubled: O'Brien becomes 'O''Brien'.
                return "'" + text.Replace( "'", "''" ) + "'";
            }

            if ( arg is StringBuilder builder )
            {
                return FormatItem( builder.ToString() );
            }

            if ( arg is Guid guid )
            {
                return FormatItem( guid.ToString() );
            }

            // Other values, such as numbers, are written as unquoted invariant text.
            return Convert.ToString( arg, CultureInfo.InvariantCulture );
        }
    }
}
