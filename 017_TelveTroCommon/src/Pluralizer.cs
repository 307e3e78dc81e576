using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using TelveTro.Common.Log;

namespace TelveTro.Common
{
    /// <summary>
    /// Maps a number and language to a plural category name and picks the matching "name_category"
    /// resource, falling back to "name_other" and then the bare name.
    /// </summary>
    public static class Pluralizer
    {
        public const string Zero = "zero";
        public const string One = "one";
        public const string Two = "two";
        public const string Few = "few";
        public const string Many = "many";
        public const string Other = "other";

        /// <summary>
        /// Retrieves the correct string resource based on the CLDR's pluralization rules using the pattern 'name_type'
        /// </summary>
        /// <param name="manager">ResourceManager that we are attempting to pull the strings from</param>
        /// <param name="count">The number that we are calculating the CLDR type from</param>
        /// <param name="name">The name of the string (note that the actual string name will be 'name' concatenated with '_type', ex. "apple_one", "apple_other")</param>
        /// <param name="ci">The localized CultureInfo that we are pulling the string resource from (note that this will possibly be different from the actual culture because some languages (like Spanish) don't have zero in their CLDR rules)</param>
        /// <returns>The resource string for the corrct plural form based on 'count' and 'ci'</returns>
        public static string Pluralize(this ResourceManager manager, decimal count, string name, CultureInfo ci)
        {
            string category = GetCategory(count, ci);
            string key = name + "_" + category;
            string value = manager.GetString(key, ci);
            if (value != null)
            {
                return value;
            }

            // When the category already is 'other' the lookup just failed, so repeating it is
            // skipped.
            if (category != Other)
            {
                // Default to 'other'
                key = name + "_" + Other;
                value = manager.GetString(key, ci);
                if (value != null)
                {
                    return value;
                }
            }

            // Fallback to no category for backwards compatibility
            value = manager.GetString(name, ci);
            return value;
        }

        public static string GetCategory(decimal quantity, CultureInfo ci)
        {
            // Only the two-letter language code is used, so regional cultures such as en-GB and
            // fr-CA share one rule.
            return GetCategory(ci.TwoLetterISOLanguageName, quantity);
        }

        /// <summary>
        /// Keys are two-letter ISO language codes. A language not listed here falls back to the
        /// English rule.
        /// </summary>
        private static readonly Dictionary<string /* Language Code */, Func<decimal /*number*/, string /* Plural Form (Many, Few, One, etc.) */ >> _languagePluralRules
            = new Dictionary<string, Func<decimal, string>>
            {
                {"en", number => number == 1 ? One : Other},
                {"es", number => number == 1 ? One : Other},
                {"he", number => number == 1 ? One : Other},
                {"cy", number => number == 0 ? Zero : number == 1 ? One : number == 2 ? Two : number == 3 ? Few : number == 6 ? Many : Other},
                {"fr", number => number >= 0 && number < 2 ? One : Other}
            };

        private static string GetCategory(string languageCode, decimal quantity)
        {
            Func<decimal, string> languageFunc;
            if (_languagePluralRules.TryGetValue(languageCode, out languageFunc))
            {
                // The sign is dropped before applying the rule, so -1 is 'one' just like 1.
                return languageFunc(Math.Abs(quantity));
            }
            else
            {
                string errorMessage = StringFormatter.Format("Unsupported language '{0}'. You must add the singular/plural term rules for this culture to the Formatter.DetermineTermPluralityForm(..) method. Defaulting to en-US", languageCode);

                // An unsupported language is logged on every call, not just once.
                Logger.Error(errorMessage);
                // Default to English
                return GetCategory("en", quantity);
            }
        }

        public static string PluralizeTerm(decimal count, string oneTerm, string otherTerm, CultureInfo currentUiCulture)
        {
            string category = GetCategory(count, currentUiCulture);
            // Only 'one' picks the singular term; zero, two, few and many all use otherTerm.
            return category == Pluralizer.One ? oneTerm : otherTerm;
        }
    }
}
