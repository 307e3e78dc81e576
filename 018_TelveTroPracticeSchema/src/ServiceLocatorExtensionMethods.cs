/*
 * Extension methods that let code holding an ICommonDataService get the current culture, a format
 * provider and the glossary terms, each resolved from the data service's Services container on
 * every call rather than kept here.
 */
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using System;
using TelveTro.Common.Glossary;

namespace TelveTro.PracticeSchema
{
  public static class ServiceLocatorExtensionMethods
  {
    public static CultureInfo GetLanguageInfo(this ICommonDataService dataService)
    {
      return dataService.Services.GetInstance<ILanguageProvider>().Language;
    }
  
    public static IFormatProvider GetFormatProvider(this ICommonDataService dataService)
    {
      return dataService.Services.GetInstance<IFormatProvider>();
    }

    public static GlossaryTerms GetGlossaryTerms(this ICommonDataService dataService)
    {
      return dataService.Services.GetInstance<GlossaryTerms>();
    }
  }
}
