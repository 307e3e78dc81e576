/*
 * Translates an enum value's description for a culture by forwarding to the overload that takes a
 * glossary, passing the shared GlossaryTerms instance.
 */
using System;
using System.Globalization;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Enumerations
{
  public static class DesktopEnumerationExtensions
  {
    [NotNull]
    public static string GetTranslatedDescription(
        this CultureInfo languageInfo,           
        [NotNull] Enum enumValue)
    {
      return languageInfo.GetTranslatedDescription(
        GlossaryTerms.Instance,
        enumValue);
    }
  }
}
