/*
 * Looks up localized report and standard chart descriptions in the Reports.DescriptionStrings
 * resources, deriving the resource name from a report Guid or a chart XML file name. A missing,
 * empty or whitespace value raises InvalidOperationException instead of returning blank text.
 */
using System.Globalization;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Resources;
using System;
using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
    public static class GuidExtensions
    {
        private static string GetDescriptionString(this CultureInfo languageInfo, [NotNull] string resourceName)
        {
            if (languageInfo == null)
            {
                throw new ArgumentNullException("languageInfo");
            }
            if (resourceName == null)
            {
                throw new ArgumentNullException("resourceName");
            }

            string result = ResourceManagers.GetManager("Reports.DescriptionStrings").GetString(resourceName, languageInfo);

            if (string.IsNullOrWhiteSpace(result))
            {
                throw new InvalidOperationException(StringFormatter.Format("Missing resource value for {0}.{1}.", "Reports.DescriptionStrings", resourceName));
            }

            return result;
        }

        [NotNull]
        public static string GetReportDescription(this CultureInfo languageInfo, Guid guidValue)
        {
            // Default Guid text is hyphenated hex; uppercasing it and replacing hyphens with
            // underscores gives a name made only of letters, digits and underscores after the "G_"
            // prefix.
            string guidAsString = guidValue.ToString().ToUpperInvariant();

            return GetDescriptionString(languageInfo, "G_" + guidAsString.Replace('-', '_'));
        }

        [NotNull]
        public static string GetStandardChartDescription(this CultureInfo languageInfo, string xmlFileName)
        {
            // Every ".xml" occurrence is removed, case-sensitively, so "sales.xml" looks up
            // "XML_sales".
            return GetDescriptionString(languageInfo, "XML_" + xmlFileName.Replace(".xml", string.Empty));
        }
    }
}
