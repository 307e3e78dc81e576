/*
 * Extension methods turn an enum value into display text for a culture. A value whose name is
 * "None" becomes the localized none string wrapped in parentheses, and any other value goes
 * through EnumerationExtensions.GetDescription. The FormulaEngine overloads take the culture from
 * the engine's LanguageInfo. The translated forms pass that text through GlossaryTerms.Translate,
 * with the glossary taken either from the caller or from the engine's data service.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using System;
using System.Globalization;

namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public static class DataEnumExtensions
      {
      internal static string GetEnumDescription( this Enum enumValue, FormulaEngine formulaEngine)
         {
         return GetEnumDescription( enumValue, formulaEngine.LanguageInfo);
         }
      public static string GetEnumDescription( this Enum enumValue, CultureInfo languageInfo, GlossaryTerms glossaryTerms)
         {
         return glossaryTerms.Translate( enumValue.GetEnumDescription( languageInfo));
         }
      public static string GetEnumDescription( this Enum enumValue, CultureInfo languageInfo)
         {
         // The test is on the member name, so a member called None in any enum type takes this
         // path, whatever its numeric value.
         if ( enumValue.ToString() == "None")
            return AngleBrackets_None( languageInfo);
         else
            return EnumerationExtensions.GetDescription( languageInfo, enumValue);
         }

      internal static string GetTranslatedEnumDescription( this Enum enumValue, FormulaEngine formulaEngine)
         {
         GlossaryTerms glossaryTerms = formulaEngine.DataService.GetGlossaryTerms();
         return glossaryTerms.Translate( enumValue.GetEnumDescription( formulaEngine.LanguageInfo));
         }

      private static string AngleBrackets_None( CultureInfo languageInfo)
         {
         return StringFormatter.Format( "({0})", new string[] { VariableStrings.DataOutput_None( languageInfo) });
         }
      }
   }
