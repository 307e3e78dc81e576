using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common.Log;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.Common;

/// <summary>
/// Formats and parses values into/from strings for common basic types, both intrinsic and SystemCommon-defined, taking
/// into account the individual requirements of cultural localized formats. All formatter extension methods (and most
/// utility methods) require a format provider parameter; this ensures critical passing of the culture with which to
/// format must be made by the consumer code. Localization is not supported within the formatter code itself, only in
/// resources.
/// </summary>
public static class Formatter
{
    /// <summary>
    /// This is shared across all threads, unlike CultureInfo.CurrentCulture.
    /// </summary>
    private static CultureInfo _currentCulture;

    /// <summary>
    /// Formatter functions use this as a default when no explicit culture is passed.
    /// This might not be thread-specific!
    /// </summary>
    [NotNull]
    public static CultureInfo CurrentCulture
    {
        get
        {
            var value = _currentCulture;
            // Lazy fallback: the first read takes the thread's culture at that moment, caches it
            // for good and logs a warning.
            if (value == null)
            {
                value = CultureInfo.CurrentCulture;
                _currentCulture = value;
                Logger.Warning("CurrentCulture should be set at application startup before attempting to get the value.");
            }

            return value;
        }
        private set => _currentCulture = value;
    }

    /// <summary>
    /// To avoid too many problems, use something from <see cref="CultureInfo.InvariantCulture"/>, probably best to call
    /// one of its methods off the class since it might not be thread-specific.
    /// </summary>
    public static void InitializeCurrentCulture([NotNull] CultureInfo currentCulture)
    {
        if (currentCulture == null) throw new ArgumentNullException(nameof(currentCulture));
        // A read-only copy is stored, so callers cannot mutate the shared culture afterwards.
        CurrentCulture = CultureInfo.ReadOnly(currentCulture);
    }

    private static CultureInfo _currentUICulture;

    /// <summary>
    /// Formatter functions use this as a default when no explicit culture is passed.
    /// This might not be thread-specific!
    /// </summary>
    [NotNull]
    public static CultureInfo CurrentUICulture
    {
        get
        {
            var value = _currentUICulture;
            if (value == null)
            {
                // The first read before initialization takes the thread's UI culture and keeps it
                // from then on.
                value = CultureInfo.CurrentUICulture;
                _currentUICulture = value;
                Logger.Warning("CurrentUICulture should be set at application startup before attempting to get the value.");
            }

            return value;
        }
        private set => _currentUICulture = value;
    }

    /// <summary>
    /// To avoid too many problems, use something from <see cref="CultureInfo.InvariantCulture"/>, or probably best to
    /// call one of its methods off the class, since it might not be thread-specific.
    /// </summary>
    public static void InitializeCurrentUICulture([NotNull] CultureInfo currentUICulture)
    {
        if (currentUICulture == null) throw new ArgumentNullException(nameof(currentUICulture));
        // The UI culture is stored read-only for the same reason as CurrentCulture.
        CurrentUICulture = CultureInfo.ReadOnly(currentUICulture);
    }

    /// <summary>
    /// Formats the value as some kind of numeric type.
    /// </summary>
    public static string Format(this decimal value, NumberStyle style, [NotNull] IFormatProvider provider,
        int? decimalDigits = null, bool useSymbols = true)
    {
        // Here an absent provider raises NullReferenceException rather than ArgumentNullException.
        // Callers may be catching that specific type.
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");

        decimal decValue;

        switch (style)
        {
            case NumberStyle.PercentFormat:
                // The Format styles take a value already in percent units. For example, 12.5
                // becomes 0.125 and is shown as "12.5 %" with the "p" format.
                decValue = value / 100;
                return useSymbols
                    ? FormatPercent(decValue, provider, decimalDigits)
                    : FormatPercentWithoutSymbol(decValue, provider, decimalDigits);
            case NumberStyle.PerMille:
                // Cloned because GetInstance can return the culture's shared, read-only instance.
                var perMilleFormat = (NumberFormatInfo) NumberFormatInfo.GetInstance(provider).Clone();
                perMilleFormat.PercentSymbol = perMilleFormat.PerMilleSymbol;
                // The "p" format multiplies by 100, so multiplying by 10 first yields a total of
                // ×1000. For example, 0.0125 becomes 0.125 and shows as 12.5‰.
                decValue = value * 10;
                // A null decimalDigits appends nothing, so the format is just "p" and the
                // culture's default digits apply.
                return decValue.ToString("p" + decimalDigits, perMilleFormat);
            case NumberStyle.PerMilleFormat:
                var percentFormat = (NumberFormatInfo) NumberFormatInfo.GetInstance(provider).Clone();
                percentFormat.PercentSymbol = percentFormat.PerMilleSymbol;
                // The value is already in per mille units. For example, 12.5 becomes 0.125, which
                // "p" then shows as 12.5 with the per mille symbol.
                decValue = value / 100;
                return decValue.ToString("p" + decimalDigits, percentFormat);
            case NumberStyle.Currency:
                return useSymbols
                    ? FormatCurrency(value, provider, decimalDigits)
                    : FormatCurrencyWithoutSymbol(value, provider, decimalDigits);
            case NumberStyle.Number:
                return FormatNumber(value, provider, decimalDigits);
            case NumberStyle.Percent:
                return useSymbols
                    ? FormatPercent(value, provider, decimalDigits)
                    : FormatPercentWithoutSymbol(value, provider, decimalDigits);
            default:
                throw new ArgumentOutOfRangeException(nameof(style));
        }
    }

    public static string Format(this decimal? value, NumberStyle style, [NotNull] IFormatProvider provider,
        int? decimalDigits = null, bool useSymbols = true)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return !value.HasValue ? string.Empty : Format(value.Value, style, provider, decimalDigits, useSymbols);
    }

    /// <summary>
    /// Formats the value as straight currency with all the symbols needed, number of decimal digits is determined
    /// by information stored in the provider.
    /// </summary>
    public static string FormatCurrency(this decimal value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // A null decimalDigits gives "c", which uses CurrencyDecimalDigits.
        return value.ToString("c" + decimalDigits, provider);
    }

    public static string FormatCurrency(this decimal? value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatCurrency(value.Value, provider, decimalDigits) : string.Empty;
    }

    /// <summary>
    /// Formats the value as currency with no symbol at all, number of decimal digits is determined
    /// by information stored in the provider.
    /// </summary>
    public static string FormatCurrencyWithoutSymbol(this decimal value, [NotNull] IFormatProvider provider,
        int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // Uses the "n" format with currency separators, grouping and negative pattern, so no
        // symbol appears.
        var numberFormat = CopyCurrencyPropertiesToNumberProperties(provider);
        return value.ToString("n" + decimalDigits, numberFormat);
    }

    public static string FormatCurrencyWithoutSymbol(this decimal? value, [NotNull] IFormatProvider provider,
        int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatCurrencyWithoutSymbol(value.Value, provider, decimalDigits) : string.Empty;
    }

    /// <summary>
    /// Copying Currency stuff without this letter S to avoid symbols... maybe N is a better char but I didn't see folks
    /// using it this way so far... (implying someone did even if I don't know about it).
    /// </summary>
    public static NumberFormatInfo CopyCurrencyPropertiesToNumberProperties([NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // Only the number properties of the clone are overwritten. The provider's own format stays
        // untouched.
        var numberFormat = (NumberFormatInfo) NumberFormatInfo.GetInstance(provider).Clone();
        numberFormat.NumberDecimalDigits = numberFormat.CurrencyDecimalDigits;
        numberFormat.NumberDecimalSeparator = numberFormat.CurrencyDecimalSeparator;
        numberFormat.NumberGroupSeparator = numberFormat.CurrencyGroupSeparator;
        numberFormat.NumberGroupSizes = numberFormat.CurrencyGroupSizes;
        // CurrencyNegativePattern and NumberNegativePattern use different numbering, so the value
        // must be mapped rather than copied.
        numberFormat.NumberNegativePattern = ConvertCurrencyNegativePatternToNumberNegativePattern(numberFormat.CurrencyNegativePattern);
        return numberFormat;
    }

    /// <summary>
    /// There are conflicting constant values for negative currency patterns and negative number pattern constants.
    /// This method copies
    /// from one to the other like it should be... so you can use the more types of formats involving currency in the
    /// constant spaces avail with numbers.
    /// </summary>
    public static int ConvertCurrencyNegativePatternToNumberNegativePattern(int currencyNegativePattern)
    {
        const int numberNegativePatternParentheses = 0;
        const int numberNegativePatternMinusFirst = 1;
        const int numberNegativePatternMinusWithSpace = 2;
        const int numberNegativePatternMinusLast = 3;
        const int numberNegativePatternMinusBeforeSpace = 4;

        // Each currency pattern maps to the number pattern with the same sign placement, ignoring
        // the symbol. For example, 0 "($n)" maps to 0 "(n)", and 8 "-n $" maps to 1 "-n". Values
        // outside 0 to 15 throw.
        switch (currencyNegativePattern)
        {
            // ReSharper disable BadIndentation
            case 0:
            case 4:
            case 14:
            case 15:
                return numberNegativePatternParentheses;
            case 1:
            case 2:
            case 5:
            case 8:
            case 12:
                return numberNegativePatternMinusFirst;
            case 9:
                return numberNegativePatternMinusWithSpace;
            case 3:
            case 6:
            case 7:
            case 11:
            case 13:
                return numberNegativePatternMinusLast;
            case 10:
                return numberNegativePatternMinusBeforeSpace;
            default:
                throw new ArgumentOutOfRangeException(nameof(currencyNegativePattern));
            // ReSharper restore BadIndentation
        }
    }

    private static int DetermineDecimalDigits(this decimal value)
    {
        // Use invariant culture, so that the default ToString(), which uses the current culture,
        // will not include any thousands separators or other "noise".
        var invariantCulture = CultureInfo.InvariantCulture;
        // decimal keeps trailing zeros, so 1.50m gives "1.50" and counts 2 digits.
        var invariantText = value.ToString(invariantCulture);
        // ReSharper disable once PossibleNullReferenceException
        var ptDecimal = invariantCulture.CompareInfo.IndexOf(invariantText, invariantCulture.NumberFormat.NumberDecimalSeparator);
        // Counts the characters after the point. For example, "12.345" has its point at index 2,
        // so 6 - 1 - 2 = 3. With no point the result is 0.
        return ptDecimal < 0 ? 0 : invariantText.Length - 1 - ptDecimal;
    }

    /// <summary>
    /// Format number with numeric group separator and specified number of decimal digits. Negative numbers only
    /// have one way of displaying.
    /// </summary>
    public static string FormatNumber(this decimal value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // With no digits given, the value's own scale is kept, so nothing is rounded away.
        decimalDigits ??= DetermineDecimalDigits(value);
        return value.ToString("n" + decimalDigits, provider);
    }

    public static string FormatNumber(this decimal? value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatNumber(value.Value, provider, decimalDigits) : string.Empty;
    }

    /// <summary>
    /// Formats the value as a percent -- including the '%' percent symbol -- with the provided number of decimal digits.
    /// For example 0.1234 with 2 decimal digits becomes "12.34%".
    /// </summary>
    public static string FormatPercent(this decimal value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.ToString("p" + decimalDigits, provider);
    }

    public static string FormatPercent(this decimal? value, [NotNull] IFormatProvider provider, int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatPercent(value.Value, provider, decimalDigits) : string.Empty;
    }

    /// <summary>
    /// Formats the value as an integer with or without numeric group separators. Negative numbers only have one
    /// way of displaying.
    /// </summary>
    /// <summary>
    /// The forms without a provider, as older callers use them, format for <see cref="CurrentCulture"/>.
    /// </summary>
    public static string FormatInteger(this int value) => FormatInteger(value, CurrentCulture);

    public static string FormatInteger(this int? value) => FormatInteger(value, CurrentCulture);

    public static string FormatCurrency(this decimal value) => FormatCurrency(value, CurrentCulture);

    public static string FormatCurrency(this decimal? value) => FormatCurrency(value, CurrentCulture);

    public static string FormatCurrencyWithoutSymbol(this decimal value) => FormatCurrencyWithoutSymbol(value, CurrentCulture);

    public static string FormatCurrencyWithoutSymbol(this decimal? value) => FormatCurrencyWithoutSymbol(value, CurrentCulture);

    public static string FormatInteger(this int value, [NotNull] IFormatProvider provider, bool useSeparators = true)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // The int converts implicitly to decimal here, and 0 digits gives grouping such as
        // "1,234".
        return !useSeparators ? value.ToString(provider) : FormatNumber(value, provider, 0);
    }

    public static string FormatInteger(this int? value, [NotNull] IFormatProvider provider, bool useSeparators = true)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatInteger(value.Value, provider, useSeparators) : string.Empty;
    }

    /// <summary>
    /// Retained because we might want the percent formatted ourselves without the percent symbol.
    /// </summary>
    public static string FormatPercentWithoutSymbol(this decimal value, [NotNull] IFormatProvider provider,
        int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        var perMilleFormat = NumberFormatInfo.GetInstance(provider);
        // A clone is made only when the symbol must be cleared. If it is already empty, the shared
        // instance is used unchanged.
        if (!string.Empty.Equals(perMilleFormat.PercentSymbol))
        {
            perMilleFormat = (NumberFormatInfo) perMilleFormat.Clone();
            perMilleFormat.PercentSymbol = string.Empty;
        }

        // Trim removes the space that some percent patterns keep around the missing symbol.
        return value.ToString("p" + decimalDigits, perMilleFormat).Trim();
    }

    public static string FormatPercentWithoutSymbol(this decimal? value, [NotNull] IFormatProvider provider,
        int? decimalDigits = null)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return value.HasValue ? FormatPercentWithoutSymbol(value.Value, provider, decimalDigits) : string.Empty;
    }

    /// <summary>
    /// Parses a number in the provided format, allowing its optional usage of numeric group separators,
    /// but NOT its currency symbol.
    /// </summary>
    public static bool TryParseDecimalNumber(string text, [NotNull] IFormatProvider provider, out decimal result)
    {
        const NumberStyles numberStyle = NumberStyles.AllowThousands |
                                         NumberStyles.AllowDecimalPoint |
                                         NumberStyles.AllowLeadingWhite |
                                         NumberStyles.AllowTrailingWhite |
                                         NumberStyles.AllowParentheses |
                                         NumberStyles.AllowLeadingSign |
                                         NumberStyles.AllowTrailingSign |
                                         NumberStyles.AllowExponent;

        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // On failure the out value is reset to 0 explicitly.
        if (decimal.TryParse(text, numberStyle, provider, out result)) return true;
        result = default;
        return false;
    }

    /// <summary>
    /// Parses a number in the provided format, allowing its optional usage of currency symbols,
    /// but NOT its numeric group separators.
    /// </summary>
    public static bool TryParseDecimalCurrency(string text, [NotNull] IFormatProvider provider, out decimal result)
    {
        const NumberStyles currencyStyle = NumberStyles.Currency;

        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        if (decimal.TryParse(text, currencyStyle, provider, out result)) return true;
        result = default;
        return false;
    }

    /// <summary>
    /// Parses a number in the provided format, allowing its optional usage of numeric group separators and
    /// percent symbols,
    /// but NOT its currency symbol. Currency formatings are removed first, and multipliers adjusted accordingly, if any
    /// are found.
    /// </summary>
    public static bool TryParseDecimalPercent(string text, NumberStyle? style, [NotNull] IFormatProvider provider,
        out decimal result)
    {
        const NumberStyles percentStyle = NumberStyles.AllowThousands |
                                          NumberStyles.AllowDecimalPoint |
                                          NumberStyles.AllowLeadingWhite |
                                          NumberStyles.AllowTrailingWhite |
                                          NumberStyles.AllowParentheses |
                                          NumberStyles.AllowLeadingSign |
                                          NumberStyles.AllowTrailingSign;

        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // Only percent-like styles or null are accepted. Number or Currency throws instead of
        // returning false.
        if (style.HasValue && !StyleBehavesSimilarToPercent(style.Value))
            throw new ArgumentOutOfRangeException(nameof(style));
        var nfi = NumberFormatInfo.GetInstance(provider);

        // Item2 is 1 when no symbol was removed, 100 for a percent symbol and 1000 for a per mille
        // symbol.
        var adjustedAndMultiplier = RemovePercentPerMilleSymbolAndGetMultiplier(nfi, text);

        // The percent separators and grouping are copied into the number properties, because the
        // NumberStyles flags parse with the number properties.
        var perMilleFormat = (NumberFormatInfo) nfi.Clone();
        perMilleFormat.NumberDecimalDigits = nfi.PercentDecimalDigits;
        perMilleFormat.NumberDecimalSeparator = nfi.PercentDecimalSeparator;
        perMilleFormat.NumberGroupSeparator = nfi.PercentGroupSeparator;
        perMilleFormat.NumberGroupSizes = nfi.PercentGroupSizes;

        // Without a symbol, Percent divides by 100 and PerMille by 1000. The Format styles keep
        // the text in their own units: "12.5‰" read as PercentFormat gives 1.25, and "12.5%" read
        // as PerMilleFormat gives 125. A null style divides by the found multiplier, so "12.5%"
        // gives 0.125.
        if (decimal.TryParse(adjustedAndMultiplier.Item1, percentStyle, perMilleFormat, out var dec))
        {
            // If we are converting back from a like percent function, we need to adjust by the division.
            if (style == NumberStyle.Percent && adjustedAndMultiplier.Item2 == decimal.One)
                result = dec / 100;
            else if (style == NumberStyle.PerMille && adjustedAndMultiplier.Item2 == decimal.One)
                result = dec / 1000;
            else if (style == NumberStyle.PercentFormat && adjustedAndMultiplier.Item2 == 1000)
                result = dec / 10;
            else if (style == NumberStyle.PercentFormat)
                result = dec;
            else if (style == NumberStyle.PerMilleFormat && adjustedAndMultiplier.Item2 == 100)
                result = dec * 10;
            else if (style == NumberStyle.PerMilleFormat)
                result = dec;
            else
                result = dec / adjustedAndMultiplier.Item2;

            return true;
        }
        else
        {
            result = default;
            return false;
        }
    }

    /// <summary>
    /// Removes the percent or per mille symbol and gets multipliers to adjust for it. Also adjusts for % and ‰ after
    /// the negative sign (for Latin Culture but no other (yet)).
    /// </summary>
    public static Tuple<string, decimal> RemovePercentPerMilleSymbolAndGetMultiplier(NumberFormatInfo nfi, string text)
    {
        // If no symbol is found, or it sits in an unsupported position, the original untrimmed
        // text comes back with multiplier 1.
        var ret = Tuple.Create(text, decimal.One);
        var textTrimmed = text.Trim();

        var negativeSign = nfi.NegativeSign;
        var symbol = nfi.PercentSymbol;
        var multiplier = new decimal(100);
        // ReSharper disable once PossibleNullReferenceException
        var invariantCulture = CultureInfo.InvariantCulture;
        // The percent symbol is checked first, and the per mille symbol only if no percent symbol
        // is present.
        var ptSymbol = invariantCulture.CompareInfo.IndexOf(textTrimmed, symbol);
        if (ptSymbol < 0)
        {
            symbol = nfi.PerMilleSymbol;
            multiplier = new decimal(1000);
            ptSymbol = invariantCulture.CompareInfo.IndexOf(textTrimmed, symbol);
        }

        if (ptSymbol >= 0)
        {
            // The symbol is stripped only at the very start or end, or right next to a leading or
            // trailing negative sign. For example, "-%5" becomes "-5".
            if (ptSymbol == 0 || ptSymbol == textTrimmed.Length - symbol.Length)
            {
                // either the symbol was found at the beginning or at the end, so just remove it
                var adjusted = textTrimmed.Remove(ptSymbol, symbol.Length).Trim();
                ret = Tuple.Create(adjusted, multiplier);
            }
            else if (ptSymbol == negativeSign.Length && textTrimmed.Substring(0, negativeSign.Length) ==
                     negativeSign) // starts with negative sign, adjust for symbol after
            {
                var end = textTrimmed.Remove(0, negativeSign.Length + symbol.Length).Trim();
                var adjusted = negativeSign + end;
                ret = Tuple.Create(adjusted, multiplier);
            }
            else if (ptSymbol == textTrimmed.Length - symbol.Length - negativeSign.Length &&
                     textTrimmed.Substring(textTrimmed.Length - negativeSign.Length, negativeSign.Length) ==
                     negativeSign) // ends with Negative sign, adjust for percent symbol before
            {
                // Handles "5%-": the text before the symbol is kept and the trailing sign is put
                // back.
                var adjusted = textTrimmed.Substring(0, ptSymbol).Trim() + negativeSign;
                ret = Tuple.Create(adjusted, multiplier);
            }
        }

        return ret;
    }

    /// <summary>
    /// Parses a number with flexible formatting (either number, currency, or percent
    /// formats allowed) according to the provided format provider, and returns it as a
    /// <see cref="decimal"/>. If the number is formatted as percent (and the numberStyle is null or it is explicitly
    /// a percentage format) it is automatically divided by 100 before returning (converting it to a decimal),
    /// otherwise the number will be unaltered from the string. Currency's negative must have
    /// the negative sign still placed between the symbol and the number and not placed after the closing
    /// parenthesis. Currency symbol is removed before percent symbol checks begin. Implied fixed structure number
    /// decimal digits can be specified.
    /// </summary>
    public static bool TryParseFractionImpliedDecimal(string text, NumberStyle? style, int decimalDigitsToImply,
        [NotNull] IFormatProvider provider, out decimal? result)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // Blank text counts as a successful parse that yields null.
        if (string.IsNullOrWhiteSpace(text))
        {
            result = null;
            return true;
        }

        decimal dec;

        // With a null style, number, then currency, then percent are tried in turn, and the first
        // match wins.
        if (!style.HasValue || style == NumberStyle.Number)
        {
            if (TryParseDecimalNumber(text, provider, out dec))
            {
                var nfi = NumberFormatInfo.GetInstance(provider);
                // The implied decimals apply only when the text has no explicit separator. For
                // example, "12345" with 2 implied digits gives 123.45.
                if (decimalDigitsToImply <= 0 || text.Contains(nfi.NumberDecimalSeparator))
                    result = dec;
                else
                    result = dec / Convert.ToDecimal(Math.Pow(10, decimalDigitsToImply));
                return true;
            }
        }

        if (!style.HasValue || style == NumberStyle.Currency)
        {
            if (TryParseDecimalCurrency(text, provider, out dec))
            {
                var nfi = NumberFormatInfo.GetInstance(provider);
                if (decimalDigitsToImply <= 0 || text.Contains(nfi.CurrencyDecimalSeparator))
                    result = dec;
                else
                    result = dec / Convert.ToDecimal(Math.Pow(10, decimalDigitsToImply));
                return true;
            }
        }

        if (!style.HasValue || StyleBehavesSimilarToPercent(style.Value))
            if (TryParseDecimalPercent(text, style, provider, out dec))
            {
                var nfi = NumberFormatInfo.GetInstance(provider);
                if (decimalDigitsToImply <= 0 || text.Contains(nfi.PercentDecimalSeparator))
                    result = dec;
                else
                    result = dec / Convert.ToDecimal(Math.Pow(10, decimalDigitsToImply));
                return true;
            }

        result = null;
        return false;
    }

    public static decimal? ParseFractionImpliedDecimal(string text, int decimalDigits,
        [NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");

        // ParseFractionImpliedDecimal returns null for blank text, and throws FormatException only
        // when every style fails.
        if (TryParseFractionImpliedDecimal(text, null, decimalDigits, provider, out var dec))
            return dec;
        throw new FormatException();
    }

    /// <summary>
    /// Assumes no specific style and straight decimal numbers (no extra digits appended to the right of decimal)
    /// and succeeds in parsing any that can be checked with any of the matching rules for decimal numbers, currency,
    /// and percents.
    /// </summary>
    public static bool TryParseDecimal(string text, [NotNull] IFormatProvider provider, out decimal? result)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        return TryParseFractionImpliedDecimal(text, null, 0, provider, out result);
    }

    public static decimal? ParseDecimal(string text, [NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");

        if (TryParseDecimal(text, provider, out var dec))
            return dec;
        throw new FormatException();
    }

    public static decimal ParseDecimalCurrency(string text, [NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");

        if (TryParseDecimalCurrency(text, provider, out var dec))
            return dec;
        throw new FormatException();
    }

    public static int GetDefaultDecimalDigits(NumberStyle numberStyle, [NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        var nfi = NumberFormatInfo.GetInstance(provider);
        return numberStyle switch
        {
            NumberStyle.Currency => nfi.CurrencyDecimalDigits,
            _ => StyleBehavesSimilarToPercent(numberStyle) ? nfi.PercentDecimalDigits : nfi.NumberDecimalDigits,
        };
    }

    /// <summary>
    /// Converts (parses) a string representing an <see cref="int"/> in the given format with the decimal number rules
    /// (not currency or percent or any other specific notation).  From there, the value must be convertible to int
    /// without any loss of value.
    /// </summary>
    public static bool TryParseInteger(string text, [NotNull] IFormatProvider provider, out int? result)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");
        // Only whole values in range pass, so "3.7" fails. Blank text yields null,
        // which fails this check.
        if (TryParseDecimal(text, provider, out var dec) && dec.HasValue && dec.Value <= int.MaxValue &&
            dec.Value >= int.MinValue && dec.Value == decimal.Truncate(dec.Value))
        {
            result = (int) dec.Value;
            return true;
        }

        result = null;
        return false;
    }

    public static int? ParseInteger(string text, [NotNull] IFormatProvider provider)
    {
        if (provider == null) throw new NullReferenceException(nameof(provider) + " was not provided");

        if (TryParseInteger(text, provider, out var value))
            return value;
        throw new FormatException();
    }

    private static bool StyleBehavesSimilarToPercent(NumberStyle numberStyle)
    {
        return numberStyle is NumberStyle.Percent or NumberStyle.PerMille or NumberStyle.PercentFormat or NumberStyle.PerMilleFormat;
    }

    public static DateTime? ParseDate([CanBeNull] string parseText, IFormatProvider provider = null)
    {
        if (string.IsNullOrWhiteSpace(parseText)) return null;

        var len = parseText.Length;
        var dateTimeFormat = DateTimeFormatInfo.GetInstance(provider);
        // Kept as a guard, though GetInstance falls back to the current culture when the provider
        // is null.
        if (dateTimeFormat == null) return null;

        if (DateTime.TryParse(parseText, dateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out var result))
            return result;
        // One or two digits are read as a day in the current month. The day is capped at the
        // month's length, so 31 in February becomes the last day.
        if (len <= 2)
        {
            if (!int.TryParse(parseText, out var day)) return null;
            if (day is < 1 or > 31) return null;
            var today = DateTime.Today;
            var maxDay = DateTime.DaysInMonth(today.Year, today.Month);
            return new DateTime(today.Year, today.Month, Math.Min(day, maxDay));
        }

        // The compact forms below accept digits only.
        if (!parseText.ToCharArray().All(char.IsDigit)) return null;

        if (len <= 4)
        {
            // Three or four digits are read as month then day, such as "312" becomes "3/12" and
            // "1231" becomes "12/31", with the culture's separator.
            var assumedMonthLen = len == 3 ? 1 : 2;
            var compactedSeparatedMonthDay = new StringBuilder(parseText, 5)
                .Insert(assumedMonthLen, dateTimeFormat.DateSeparator);
            if (DateTime.TryParse(compactedSeparatedMonthDay.ToString(), dateTimeFormat, DateTimeStyles.AllowWhiteSpaces,
                out result))
                return result;

            return null;
        }

        // Five to eight digits are split by the culture's section order. That order is found by
        // parsing "10/11/12" and mapping each value back to its position.
        if (len <= 8 && dateTimeFormat.Calendar is GregorianCalendar)
        {
            // "10/11/12" holds the values 10, 11 and 12 in section order, so value minus 10 is the section index
            const int firstSectionValue = 10;

            if (DateTime.TryParse("10/11/12", dateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out var now))
            {
                var nowDay = now.Day - firstSectionValue;
                var nowMonth = now.Month - firstSectionValue;
                int nowYear;
                // A section index is treated as the year when it is not claimed by the day or
                // month.
                var monthYear = nowMonth == 1 || nowDay == 1;
                var dayYear = nowMonth == 2 || nowDay == 2;
                if (monthYear & dayYear)
                    nowYear = 0;
                else if (dayYear)
                    nowYear = 1;
                else
                    nowYear = 2;
                // An odd length means one section is shortened by one digit, such as "31225"
                // giving 3/12/25.
                var yearLengthTwo = (len & 1) == 1;

                if (nowDay < 0 || nowDay > 2 || nowMonth < 0 || nowMonth > 2 || nowYear < 0 || nowMonth > 2 ||
                    nowDay == nowMonth ||
                    nowDay == nowYear || nowMonth == nowYear)
                    return null;

                // An odd length is rejected when the year comes first, because the first section
                // is the one shortened.
                if (!yearLengthTwo || nowYear != 0)
                {
                    var sectionLengths = new int[3];
                    sectionLengths[nowDay] = 2;
                    sectionLengths[nowMonth] = 2;
                    // Seven or eight digits mean a four-digit year, and five or six digits mean a
                    // two-digit year.
                    sectionLengths[nowYear] = len >= 7 ? 4 : 2;
                    if (yearLengthTwo) --sectionLengths[0];

                    var retryString = new StringBuilder(12);
                    var spot = 0;
                    foreach (var i in sectionLengths)
                    {
                        retryString.Append(parseText.Substring(spot, i));
                        spot += i;
                        if (spot < len) retryString.Append(dateTimeFormat.DateSeparator);
                    }

                    if (DateTime.TryParse(retryString.ToString(), dateTimeFormat, DateTimeStyles.AllowWhiteSpaces,
                        out result))
                        return result;
                }
            }
        }

        return null;
    }
}
