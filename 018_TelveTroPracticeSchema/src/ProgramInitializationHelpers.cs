/*
 * Sets up a client program at start-up: reads application configuration, registers the brand with
 * its string resources and supported languages, and sets the formatting and UI cultures. Both
 * Initialize overloads go through ReadConfigAndInitBrand, which reads configuration once without
 * defaults to learn the brand id, registers the brand, then reads again with brand-specific
 * defaults; both then call InitializeLanguageSettings. The first overload also configures HTTP and
 * takes the UI language from saved client settings or the OS; the second takes explicit cultures
 * and no setting overrides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  public static class ProgramInitializationHelpers {
    public static void Initialize([NotNull] string companyName, [NotNull] string productName, [NotNull] IEnumerable<Type> stringResourceTypes, [NotNull]
                                  Assembly assemblyContainingBrandResources, [NotNull] IDictionary<string, string> brandIdToResourceFileMap, [CanBeNull] ISettingReader overrides = null) {
      // Only this overload configures HTTP, and it does so before any configuration is read.
      ConfigureHttp.Configure();

      ReadConfigAndInitBrand(companyName, productName, assemblyContainingBrandResources, brandIdToResourceFileMap, overrides);

      // A null or empty saved language, including the null DetermineSavedLanguage returns when
      // reading settings fails, falls back to the thread's current UI culture name, so both
      // language arguments below may be equal.
      var savedLanguage = DetermineSavedLanguage();
      var osLanguage = Thread.CurrentThread.CurrentUICulture.Name;

      if (string.IsNullOrEmpty(savedLanguage)) {
        savedLanguage = osLanguage;
      }

      InitializeLanguageSettings(savedLanguage, osLanguage, stringResourceTypes);
    }

    /// <summary>
    /// Initializes client settings.
    /// </summary>
    /// <param name="companyName">Name of the company.</param>
    /// <param name="productName">Name of the product.</param>
    /// <param name="stringResourceTypes">The satellite resources (e.g. BrandStrings, etc.) that should use the DecoratingResourceManager</param>
    /// <param name="assemblyContainingBrandResources">The assembly containing brand resources.</param>
    /// <param name="brandIdToResourceFileMap">Mapping of BrandId to brand strings resource.  Each value should begin with the product's root namespace.</param>
    /// <param name="currentCulture">The culture used for formatting.</param>
    /// <param name="currentUICulture">The culture used for the user interface.</param>
    public static void Initialize([NotNull] string companyName, [NotNull] string productName, [NotNull] IEnumerable<Type> stringResourceTypes,
                                  [NotNull] Assembly assemblyContainingBrandResources, [NotNull] IDictionary<string, string> brandIdToResourceFileMap,
                                  CultureInfo currentCulture, CultureInfo currentUICulture) {
      ReadConfigAndInitBrand(companyName, productName, assemblyContainingBrandResources, brandIdToResourceFileMap, null);

      // The UI culture name is passed as both saved and OS language, and currentCulture becomes
      // the formatting culture instead of CultureInfo.CurrentCulture.
      InitializeLanguageSettings(currentUICulture.Name, currentUICulture.Name, stringResourceTypes, currentCulture);
    }

    static void ReadConfigAndInitBrand(string companyName, string productName, Assembly assemblyContainingBrandResources, IDictionary<string, string> brandIdToResourceFileMap,
                                       ISettingReader overrides) {
      // The first read has no defaults because the defaults depend on the brand, which is known
      // only once BrandId has been read here.
      AppConfigFile.ReadConfiguration(companyName, productName, overrides, null);

      // "CS" is passed alongside the BrandId key and is also the id the registration switch falls
      // back to.
      InitializeBrandManager(AppConfigFile.GetKeyData("BrandId", "CS"), assemblyContainingBrandResources, brandIdToResourceFileMap);

      // Must follow InitializeBrandManager, since GetAppConfigFileDefaults branches on
      // BrandManager.BrandId.
      var defaults = GetAppConfigFileDefaults();

      AppConfigFile.ReadConfiguration(companyName, productName, overrides, defaults);
    }

    /// <summary>
    ///   Gets the mapping of brand ids to the names of their brand strings resources.
    /// </summary>
    [NotNull]
    public static IDictionary<string, string> PracticeBrandIdToResourceFileMap {
      get
      {
        // A new dictionary is returned on every access, so a caller changing it affects no other
        // caller.
        return new Dictionary<string, string> {
                                                {"DPM", "TelveTro.Practice.DigitaPMBrandStrings"},
                                                {"DT", "TelveTro.Practice.DTPracticeBrandStrings"},
                                                {"CS", "TelveTro.Practice.PracticeCSBrandStrings"}
                                              };
      }
    }

    public static void InitializeBrandManager([NotNull] string brandId, [NotNull] Assembly assemblyContainingBrandResources, [NotNull] IDictionary<string, string> brandIdToResourceFileMap) {
      // Languages are collected in order and registered as an array. Examples: "DT" outside debug
      // mode gives en-US, fr-CA; "DPM" gives en-GB; "CS" gives en-US; "CS" in debug mode gives
      // en-US, en-GB, fr-CA, he-IL; an unknown id outside debug mode leaves the list empty, so
      // en-US is added below.
      var supportedLanguages = new List<CultureInfo>();
	    var inDebugMode = InDebugMode();

      if (brandId == "DPM") {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("en-GB"));
      }

      if ((brandId == "CS" || brandId == "DT") ||  inDebugMode) {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("en-US"));
      }

      if (inDebugMode && brandId != "DPM") {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("en-GB"));
      }
      
      if (brandId == "DT" || inDebugMode) {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("fr-CA"));
      }

      if (supportedLanguages.Count == 0) {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("en-US"));
      }

      if (inDebugMode) {
        supportedLanguages.Add(CultureInfo.GetCultureInfo("he-IL"));
      }

      // Any id other than DPM or DT, unknown ones included, is registered as CS, so
      // brandIdToResourceFileMap must then hold a CS entry.
      switch (brandId) {
        case "DPM":
          BrandManager.Register("DPM", new ResourceManager(brandIdToResourceFileMap["DPM"], assemblyContainingBrandResources), supportedLanguages.ToArray());
          break;

        case "DT":
          BrandManager.Register("DT", new ResourceManager(brandIdToResourceFileMap["DT"], assemblyContainingBrandResources), supportedLanguages.ToArray());
          break;

        default:
          BrandManager.Register("CS", new ResourceManager(brandIdToResourceFileMap["CS"], assemblyContainingBrandResources), supportedLanguages.ToArray());
          break;
      }
    }

    /// <summary>Indicates whether the debug file is present.</summary>
    public static bool InDebugMode() {
      return ZenlelixEnvironment.DebugFilePresent;
    }

    /// <summary>Initializes the language settings.</summary>
    /// <param name="savedLanguage">The saved language.</param>
    /// <param name="osLanguage">The os language.</param>
    /// <param name="stringResourceTypes">The string resource types.</param>
    /// <param name="currentCultureOverride">(optional)</param>
    public static void InitializeLanguageSettings(string savedLanguage, string osLanguage, IEnumerable<Type> stringResourceTypes, CultureInfo currentCultureOverride = null) {
      // When no override is given, the formatting culture is left at the thread's current culture.
      if (currentCultureOverride == null) {
        // use the default CurrentCulture when no override was passed
        currentCultureOverride = CultureInfo.CurrentCulture;
      }

      Formatter.InitializeCurrentCulture(currentCultureOverride);
      // The UI culture comes from BrandManager's choice between the saved and OS language, and the
      // thread's UI culture is then set to match.
      Formatter.InitializeCurrentUICulture(BrandManager.GetSupportedLanguage(savedLanguage, osLanguage));
      Thread.CurrentThread.CurrentUICulture = Formatter.CurrentUICulture;

      // Each listed resource type gets a DecoratingResourceManager, and the factory set afterwards
      // makes resource managers created later decorating ones too.
      foreach (var stringMagic in stringResourceTypes) {
        DecoratingResourceManager.SetResourceManager(stringMagic);
      }
	    
      Resources.ResourceManagers.ResourceManagerFactory = (resourceName, assembly) => new DecoratingResourceManager(resourceName, assembly);
    }

    /// <summary>Determines the saved language from the client settings.</summary>
    /// <returns></returns>
    public static string DetermineSavedLanguage() {
      // Any exception while reading client settings yields null, which the first Initialize
      // overload treats like no saved language.
      try {
        return ClientSettings.Instance.MainAppSettings.Language;
      }
      catch (Exception) {
        return null;
      }
    }

    static ISettingReader GetAppConfigFileDefaults() {
        var defaults = new System.Collections.Specialized.StringDictionary();

        defaults["EmailValidationExpression"] = @"^.+\@.+\..+$";

        // Only DT and DPM get a NetLinkSolutionDomain default; other brands get just the email
        // expression.
        if (BrandManager.BrandId == "DT") {
          defaults["NetLinkSolutionDomain"] = "https://secure.brand-b.example";
        }

        if (BrandManager.BrandId == "DPM") {
          defaults["NetLinkSolutionDomain"] = "https://secure.brand-c.example";
        }

        return new StringDictionarySettingReader(Environment.CurrentDirectory, defaults);
    }
  }
}
