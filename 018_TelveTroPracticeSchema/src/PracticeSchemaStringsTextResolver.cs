/*
 * Resolves localized text by looking up ResourceName in the PracticeSchemaStrings resource manager
 * for the requested culture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  [Serializable]
  public class PracticeSchemaStringsTextResolver : ILanguageResolver {
    public decimal? PluralizeValue { get; set; }
    public string ResourceName { get; set; }

    /// <summary>
    ///   Resolves the text.
    /// </summary>
    /// <param name="langaugeInfo">The langauge info.</param>
    /// <returns></returns>
    public string ResolveText(CultureInfo langaugeInfo) {
      // ResourceName must be set before this call; PluralizeValue plays no part in the lookup.
      return PracticeSchemaStrings.ResourceManager.GetString(ResourceName, langaugeInfo);
    }
  }
}
