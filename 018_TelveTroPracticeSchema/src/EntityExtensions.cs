/*
 * Builds display captions for tables and columns from per-table caption resources. Text that is
 * found is passed through the glossary; otherwise the raw name is used with underscores turned
 * into spaces. The data-service GetCaption overloads only read the service's language and glossary
 * and forward to the CultureInfo overloads. Those overloads call GetCaptionString, which reads
 * from resource base "Captions.<table>" and runs ValidateResourceValueForTest on the result.
 * SetCaptions uses the same lookups to set a DataTable's "DisplayTableName" extended property and
 * the Caption of each matching column.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;
using Math = TelveTro.Common.MathTools;

namespace TelveTro.PracticeSchema
{
    public static class EntityExtensions
    {
        /// <summary>
        /// Process-wide switch read by ValidateResourceValueForTest. It is false by default, so
        /// missing captions fall back silently unless a test sets it.
        /// </summary>
        public static bool ResourceRequiredForTest;

        /// <summary>
        /// Checks all three arguments, then reads resourceName in the given culture from the
        /// manager for "Captions." + tableName. For example, table "Tag" with name "_TableCaption"
        /// reads from base "Captions.Tag".
        /// </summary>
        private static string GetCaptionString(
            [NotNull] this CultureInfo languageInfo, [NotNull] string tableName,
            [NotNull] string resourceName)
        {
            if (languageInfo == null) {
                throw new ArgumentNullException("languageInfo");
            }
            if (tableName == null) {
                throw new ArgumentNullException("tableName");
            }
            if (resourceName == null) {
                throw new ArgumentNullException("resourceName");
            }

            string resourceBase = "Captions." + tableName;
            var captionString = ResourceManagers.GetManager(resourceBase).GetString(resourceName, languageInfo);
            // With ResourceRequiredForTest on, a blank value throws here, so the callers'
            // underscore fallbacks are reached only when the flag is off.
            ValidateResourceValueForTest(captionString, resourceBase, resourceName);
            return captionString;
        }

        /// <summary>
        /// For unit testing ResourceManagers
        /// </summary>
        /// <param name="resourceValue">The resource to check for an empty value. Ignored unless ResourceRequiredForTest is true</param>
        /// <param name="resourceBase">The resource base for resourceName. For display purposes only.</param>
        /// <param name="resourceName">The resource name resourceValue was retrieved from. For display purposes only.</param>
        public static void ValidateResourceValueForTest(string resourceValue, string resourceBase, string resourceName) 
        {
            // The message names the full lookup, for example "Missing resource value for
            // Captions.Tag._TableCaption."
            if(ResourceRequiredForTest && string.IsNullOrWhiteSpace(resourceValue)) {
                throw new InvalidOperationException(StringFormatter.Format("Missing resource value for {0}.{1}.", resourceBase, resourceName));
            }
        }

        [NotNull]
        public static string GetCaption(this ICommonDataService dataService, [NotNull] string tableName)
        {
            var languageInfo = dataService.LanguageProvider.Language;
            var glossaryTerms = dataService.GetGlossaryTerms();
            return GetCaption(languageInfo, glossaryTerms, tableName);
        }

        [NotNull]
        public static string GetCaption(
            [NotNull] this CultureInfo languageInfo, [NotNull] GlossaryTerms glossaryTerms,
            [NotNull] string tableName)
        {
            // Singular table caption: a non-blank resource is translated through the glossary,
            // otherwise "Time_Zone" becomes "Time Zone".
            var captionString = GetCaptionString(languageInfo, tableName, "_TableCaption");

            return !string.IsNullOrWhiteSpace(captionString)
                ? glossaryTerms.Translate(captionString, null, null)
                : tableName.Replace("_", " ");
        }

        [NotNull]
        public static string GetPluralCaption(
            [NotNull] this CultureInfo languageInfo, [NotNull] GlossaryTerms glossaryTerms,
            [NotNull] string tableName)
        {
            // Tries the plural resource first. If it is blank, returns exactly what the singular
            // overload would, including its underscore fallback.
            var captionString = GetCaptionString(languageInfo, tableName, "_TableCaption_PLURAL");
            return string.IsNullOrWhiteSpace(captionString)
                ? GetCaption(languageInfo, glossaryTerms, tableName)
                : glossaryTerms.Translate(captionString, null, null);
        }

        [NotNull]
        public static string GetCaption(
            [NotNull] this ICommonDataService dataService, [NotNull] string tableName,
            [NotNull] string columnName, DataRow row = null)
        {
            var languageInfo = dataService.LanguageProvider.Language;
            var glossaryTerms = dataService.GetGlossaryTerms();
            return GetCaption(languageInfo, glossaryTerms, tableName, columnName, row);
        }

        [NotNull]
        public static string GetCaption(
            [NotNull] this CultureInfo languageInfo, [NotNull] GlossaryTerms glossaryTerms,
            [NotNull] string tableName, [NotNull] string columnName, DataRow row = null)
        {
            // ADO.NET defaults a column's Caption to its ColumnName, so a differing Caption was
            // set explicitly and is returned as is, without glossary translation. The string
            // indexer yields null for a column the table lacks, and that case falls through to the
            // resource lookup.
            if (row != null) {
                // Check if we are using DataSet nomenclature (instead of our Localization/Resources) and return that instead
                DataColumn datasetColumn = row.Table.Columns[columnName];
                if (datasetColumn != null && !string.Equals(datasetColumn.Caption, datasetColumn.ColumnName, StringComparison.Ordinal)) {
                    return datasetColumn.Caption;
                }
            }

            // Column resources are keyed by the column name within the table's resource base, for
            // example "description" under "Captions.Tag". A blank result becomes the column name
            // with underscores turned into spaces.
            var captionString = GetCaptionString(languageInfo, tableName, columnName);

            return !string.IsNullOrWhiteSpace(captionString)
                ? glossaryTerms.Translate(captionString, null, null)
                : columnName.Replace("_", " ");
        }

        /// <summary>
        /// entity is checked before dataSet, so a null entity throws even when there is no data
        /// set, while a null data set returns quietly. A table missing from the set comes back null
        /// from the indexer, and the next overload ignores it.
        /// </summary>
        public static void SetCaptions(
            [NotNull] this CultureInfo languageInfo, [NotNull] GlossaryTerms glossaryTerms,
            [CanBeNull] DataSet dataSet, [NotNull] IEntity entity)
        {
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            if (dataSet == null) {
                return; // for test dataservices
            }

            SetCaptions(languageInfo, glossaryTerms, dataSet.Tables[entity.TableName], entity);
        }

        public static void SetCaptions(
            [NotNull] this CultureInfo languageInfo, [NotNull] GlossaryTerms glossaryTerms,
            [CanBeNull] DataTable table, [NotNull] IEntity entity)
        {
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            if (table == null) {
                return;
            }

            var tableName = entity.TableName;
            // The table gets its singular caption. Columns are captioned without a row, so any
            // existing Caption is replaced by the resource or fallback text.
            table.ExtendedProperties["DisplayTableName"] = GetCaption(languageInfo, glossaryTerms, tableName);

            // Only columns named by the entity's descriptors and present in the table are touched;
            // other table columns keep their captions.
            foreach (DataColumnDescriptor descriptor in entity.ColumnDescriptors) {
                var column = table.Columns[descriptor.ColumnName];
                if (column != null) {
                    column.Caption = GetCaption(languageInfo, glossaryTerms, tableName, descriptor.ColumnName);
                }
            }
        }

        /// <summary>
        /// Math here is the alias for TelveTro.Common.MathTools, not System.Math. The limit is
        /// computed from the descriptor's precision and scale alone.
        /// </summary>
        public static decimal DetermineMaxSupportedValue(this DataColumnDescriptor descriptor)
        {
            return Math.DetermineMaxSupportedValue(descriptor.Precision, descriptor.Scale);
        }
    }
}
