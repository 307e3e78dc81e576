using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace TelveTro.Common {
    /// <summary>
    /// Convenience methods for accessing system functions that accept an <see cref="IFormatProvider"/> or other culture-dependent value
    /// using <see cref="CultureInfo.InvariantCulture"/>.
    /// These should only be used when a function call requires a culture-dependent value, but a culture-independent result is required.
    /// </summary>
    /// <example><c>double.TryParse("2.1", loc);</c> becomes <c>InvariantCulture.TryParseToDouble("2.1");</c></example>
    public static class InvariantCulture {
#if !AndroidApp
        /// <summary>
        /// Converts a string to lowercase using <see cref="CultureInfo.InvariantCulture"/>.
        /// Best used for data which is not CurrentCulture-dependent, such as user ids, account codes,
        /// in which lowercasing based upon the customer's CurrentCulture could interpret a string differently.
        /// </summary>
        /// <param name="input">The string to lowercase using <see cref="CultureInfo.InvariantCulture"/>.</param>
        /// <returns>The <paramref name="input"/> string lowercased based upon <see cref="CultureInfo.InvariantCulture"/></returns>
        /// <example><c>str.ToLower(loc);</c> becomes <c>InvariantCulture.ToLower(str);</c></example>
        public static string ToLower(string input) {
            return input.ToLowerInvariant();
        }
#endif

        /// <summary>
        /// Formats a string and replaces format items with its value using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        /// <returns>A copy of <paramref name="format"/> in which any format items are replaced by the string representation of 
        /// the corresponding objects in <paramref name="args"/>.</returns>
        public static string Format(string format, params object[] args) {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Appends a formatted string to the current string builder instance using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="sb">The current string builder instance.</param>
        /// <param name="format">The format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        /// <returns>The current string builder instance.</returns>
        public static StringBuilder AppendFormat(StringBuilder sb, string format, params object[] args) {
            return sb.AppendFormat(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Converts an object to a boolean using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns><paramref name="value"/> converted to a boolean using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static bool ToBoolean(object value) {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to a boolean using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns><paramref name="value"/> converted to a boolean using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static bool ToBoolean(string value) {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an object to a <see cref="DateTime"/> using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns><c>value</c> converted to a <see cref="DateTime"/> using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static DateTime ToDateTime(object value) {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an object to a decimal using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns><paramref name="value"/> converted to a decimal using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static decimal ToDecimal(object value) {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to a decimal using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns><paramref name="value"/> converted to a decimal using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static decimal ToDecimal(string value) {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an object to a double using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns><paramref name="value"/> converted to a double using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static double ToDouble(object value) {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to a double using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns><paramref name="value"/> converted to a double using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static double ToDouble(string value) {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an object to an int using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns><paramref name="value"/> converted to an int using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        /// <example><c>Convert.ToInt32(value, loc);</c> becomes <c>InvariantCulture.ToInt32(value);</c></example>
        public static int ToInt32(object value) {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to an int using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns><paramref name="value"/> converted to an int using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        /// <example><c>str.ToInt32(loc);</c> becomes <c>InvariantCulture.ToInt32(str);</c></example>
        public static int ToInt32(string value) {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a object to a string using <see cref="CultureInfo.InvariantCulture"/>.
        /// Best used for data which is not CurrentCulture-dependent, such as user ids, account codes,
        /// in which culture-dependent string conversions could interpret a string differently.  Typically,
        /// however, <see cref="object.ToString()"/> can be used instead.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns><paramref name="value"/> converted to a string using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static string ToString(object value) {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an int to a string using <see cref="CultureInfo.InvariantCulture"/>.
        /// Best used for data which is not CurrentCulture-dependent...or formatting strings which need to be parsed using <see cref="InvariantCulture"/>.
        /// Typically, in C#, int.ToString() can be used.
        /// </summary>
        /// <param name="value">The int to convert.</param>
        /// <returns><paramref name="value"/> converted to a string using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        /// <example><c>String.Format("{0}", int1)</c> becomes <c>InvariantCulture.ToString(int1)</c></example>
        public static string ToString(int value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a double to a string using the specified format and <see cref="CultureInfo.InvariantCulture"/>.  Think about using <see cref="Tools.ToEnglishString"/> instead.
        /// </summary>
        /// <param name="value">The double to convert.</param>
        /// <param name="format">The format of the double.</param>
        /// <returns><paramref name="value"/> converted to a string using <see cref="CultureInfo.InvariantCulture"/> and <paramref name="format"/></returns>
        public static string ToString(double value, string format = null) {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a bool to a string using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The bool to convert.</param>
        /// <returns><paramref name="value"/> converted to a string using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        public static string ToString(bool value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to a Boolean using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">Receives the result if the parse succeeded.</param>
        /// <returns>True if the conversion succeeded; otherwise false.</returns>
        /// <example><c>bool.TryParse(value, boolean)</c> becomes <c>InvariantCulture.TryParseToBoolean(value, out boolean);</c></example>
        public static bool TryParseToBoolean(string value, out bool result) {
            return bool.TryParse(value, out result);
        }

        /// <summary>
        /// Converts a string to a <see cref="DateTime"/> using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">Receives the result if the parse succeeded.</param>
        /// <returns>True if the conversion succeeded; otherwise false.</returns>
        public static bool TryParseToDateTime(string value, out DateTime result) {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }

        /// <summary>
        /// Converts a string to a decimal using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">Receives the result if the parse succeeded.</param>
        /// <returns>True if the conversion succeeded; otherwise false.</returns>
        public static bool TryParseToDecimal(this string value, out decimal result) {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Converts a string to a double using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">Receives the result if the parse succeeded.</param>
        /// <returns>True if the conversion succeeded; otherwise false.</returns>
        public static bool TryParseToDouble(string value, out double result) {
            return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Converts a string to an int using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">Receives the result if the parse succeeded.</param>
        /// <returns>True if the conversion succeeded; otherwise false.</returns>
        /// <example><c>int.TryParse(value, out val)</c> becomes <c>InvariantCulture.TryParseToInt32(value, out val);</c></example>
        public static bool TryParseToInt32(string value, out int result) {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Creates a new <see cref="DataSet"/> using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <returns>A new <see cref="DataSet"/> using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        /// <example><c>new DataSet()</c> becomes <c>InvariantCulture.NewDataSet()</c></example>
        public static DataSet NewDataSet(DataTable table = null) {
            if (table != null) {
                return new DataSet { Tables = { table }, Locale = CultureInfo.InvariantCulture };
            }
            else {
                return new DataSet { Locale = CultureInfo.InvariantCulture };
            }
        }

        /// <summary>
        /// Creates a new <see cref="DataTable"/> using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="name">Name to use when creating new DataTable</param>
        /// <returns>A new <see cref="DataTable"/> using <see cref="CultureInfo.InvariantCulture"/>.</returns>
        /// <example><c>new DataTable(name)</c> becomes <c>InvariantCulture.NewDataTable(name)</c>.</example>
        public static DataTable NewDataTable(string name = null) {
            if (name != null) {
                return new DataTable { TableName = name, Locale = CultureInfo.InvariantCulture };
            }
            else {
                return new DataTable { Locale = CultureInfo.InvariantCulture };
            }
        }
    }
}
