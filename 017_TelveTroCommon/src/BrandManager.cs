/*
 * Holds process-wide brand settings that Register sets and every other member reads: an
 * identifier, a ResourceManager for localized strings, and the list of offered languages. String
 * lookups throw until a ResourceManager has been registered. GetSupportedLanguage maps a requested
 * language onto one of the offered ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    public static class BrandManager
    {
        private static string _brandId = string.Empty;
        private static IEnumerable<CultureInfo> _supportedLanguages;

        public static string BrandId
        {
            get
            {
                return _brandId;
            }
        }

        public static ResourceManager ResourceManager { get; private set; }

        /// <summary>
        /// Each call replaces all three values. Passing null for the languages restores the en-US
        /// default.
        /// </summary>
        public static void Register
            (
            string brandId,
            ResourceManager resourceManager,
            CultureInfo[] supportedLanguages = null
            )
        {
            _brandId = brandId;
            ResourceManager = resourceManager;
            _supportedLanguages = supportedLanguages;
        }

        public static IEnumerable<CultureInfo> SupportedLanguages
        {
            get
            {
                return _supportedLanguages ?? new CultureInfo[]
                {
                    CultureInfo.GetCultureInfo("en-US")
                };
            }
        }

        public static string GetString(string name, CultureInfo language)
        {
            // Reading the property once keeps the null check and the lookup on the same instance.
            // A missing name yields null from ResourceManager.GetString.
            var resourceManager = ResourceManager;
            if (resourceManager != null)
                return resourceManager.GetString(name, language);

            throw new InvalidOperationException("Resource Manager must be registered before this method is called.");
        }

        /// <summary>The forms without a language, as older callers use them, read the current UI culture's text.</summary>
        public static string GetString(string name) => GetString(name, Formatter.CurrentUICulture);

        public static string GetProductName() => GetProductName(Formatter.CurrentUICulture);

        public static string GetProductName(CultureInfo language)
        {
            return GetString("Product_Name", language);
        }

        [NotNull]
        public static CultureInfo GetSupportedLanguage
            ([NotNull] string preferredLanguage,
            [NotNull] string osLanguage
            )
        {
            // Example with en-US, de-DE and de-CH offered, preferred de-AT and OS de-CH: there is
            // no exact match, so de-AT becomes de-CH, which matches. With OS fr the built name is
            // "de-", which matches nothing, so the two-letter match picks de-DE, the first in list
            // order. Names are compared with case-sensitive ordinal equality. A registered empty
            // list makes First throw.
            var resultLanguage =
                SupportedLanguages.FirstOrDefault(c => c.Name == preferredLanguage);
            if (resultLanguage == null)
            {
                string[] languageSplit = preferredLanguage.Split('-');
                string[] osSplit = osLanguage.Split('-');
                preferredLanguage = languageSplit[0] + '-' + (osSplit.Length > 1 ? osSplit[1] : string.Empty);
                resultLanguage =
                    SupportedLanguages.FirstOrDefault
                    (c => c.Name == preferredLanguage) ??
                    SupportedLanguages.FirstOrDefault
                    (c => c.TwoLetterISOLanguageName == languageSplit[0]) ??
                    SupportedLanguages.FirstOrDefault(c => c.Name == "en-US") ??
                    SupportedLanguages.First();
            }
            return resultLanguage;
        }
    }
}
