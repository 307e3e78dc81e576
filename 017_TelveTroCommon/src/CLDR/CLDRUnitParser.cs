/*
 * Looks up CLDR unit display patterns, such as the text for a count of hours, from XML resources
 * embedded in the assembly, and parses duration text back into a TimeSpan. The constructor loads
 * three tables (culture, language, root), and every query walks them in that order so the most
 * specific data wins. GetUnitPatternFormat picks one pattern by count and short or long form, with
 * fallbacks. ConvertTextToDuration instead gathers every pattern of a unit and tries each against
 * the input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TelveTro.Common.Log;

namespace TelveTro.Common.CLDR
{
    public class CLDRUnitParser
    {
        /// <summary>
        /// 10080 minutes; with DailyMinutes and HourlyMinutes it turns a parsed amount into
        /// minutes.
        /// </summary>
        public const int WeeklyMinutes = 60 * 24 * 7;
        public const int DailyMinutes = 60 * 24;
        public const int HourlyMinutes = 60;

        /// <summary>
        /// Unit keys as they appear in the type attribute of unit elements.
        /// </summary>
        public const string Minute = "minute";
        public const string Hour = "hour";
        public const string Day = "day";
        public const string Week = "week";

        /// <summary>
        /// Tables keyed by unit type, built from the culture file (e.g. en_US), the language file
        /// (en) and root; an absent file gives an empty table, not null.
        /// </summary>
        private Dictionary<string, IEnumerable<UnitPattern>> _firstLevelDictionary;
        private Dictionary<string, IEnumerable<UnitPattern>> _secondLevelDictionary;
        private Dictionary<string, IEnumerable<UnitPattern>> _rootLevelDictionary;

        public CLDRUnitParser(CultureInfo culture)
        {
            LoadData(culture);
        }

        public void LoadData(CultureInfo culture)
        {
            // A failed load is only logged, not thrown; lookups then rely on root and may come
            // back empty.
            if (!LoadXmlFiles(culture))
            {
                string errorMessage = string.Format(CultureInfo.InvariantCulture, "No CLDR xml data provided for culture '{0}'", culture.Name);
                Logger.Error(errorMessage);
            }
        }

        private bool LoadXmlFiles(CultureInfo culture)
        {
            _firstLevelDictionary = LoadXmlFile(culture.Name.Replace('-', '_'));
            _secondLevelDictionary = LoadXmlFile(culture.TwoLetterISOLanguageName);
            _rootLevelDictionary = LoadXmlFile("root");

            // Root is not counted, so a culture with only root data still reports failure.
            return _firstLevelDictionary.Count > 0 || _secondLevelDictionary.Count > 0;
        }

        private Dictionary<string, IEnumerable<UnitPattern>> LoadXmlFile(string name)
        {
            Type type = GetType();
            Assembly currentAssembly = type.Assembly;
            // Resource names follow the runtime type's namespace, e.g.
            // TelveTro.Common.CLDR.Data.en_US.xml.
            string xmlFile = string.Format(CultureInfo.InvariantCulture, "{0}.Data.{1}.xml", type.Namespace, name);

            if (currentAssembly.GetManifestResourceInfo(xmlFile) == null)
            {
                return new Dictionary<string, IEnumerable<UnitPattern>>();
            }

            using (Stream manifestResourceStream = currentAssembly.GetManifestResourceStream(xmlFile))
            {
                Func<XElement, string, string> attributeValue = (element, n) =>
                    element.Attribute(n) != null ? element.Attribute(n).Value : null;

                // Each unit element's type attribute becomes the key and every descendant element
                // a pattern; ToDictionary throws on a repeated type. Select is deferred, so each
                // enumeration builds fresh UnitPattern objects.
                Dictionary<string, IEnumerable<UnitPattern>> dictionary = XDocument.Load(manifestResourceStream).Descendants("ldml").Descendants("units").Descendants("unit")
                    .ToDictionary(e => e.Attribute("type").Value, e =>
                        e.Descendants().Select(up => new UnitPattern(attributeValue(up, "count"), attributeValue(up, "alt"), up.Value)));
                return dictionary;
            }
        }

        public string GetUnitPatternFormat(string unitType, string countType, bool alternativeShort = false)
        {
            var value = GetUnitPatternFormat(_firstLevelDictionary, unitType, countType, alternativeShort) ??
                    GetUnitPatternFormat(_secondLevelDictionary, unitType, countType, alternativeShort) ??
                    GetUnitPatternFormat(_rootLevelDictionary, unitType, countType, alternativeShort);
            // Fallback order is to drop the short form first, then use count other. E.g. (hour,
            // one, true) with nothing found retries (hour, one, false), which retries (hour,
            // other, false), and only then yields an empty string.
            if (value == null)
            {
                if (alternativeShort)
                    return this.GetUnitPatternFormat(unitType, countType, false);
                if (countType != "other")
                    return this.GetUnitPatternFormat(unitType, "other", false);
            }
            return value ?? string.Empty;
        }

        private static string GetUnitPatternFormat(IDictionary<string, IEnumerable<UnitPattern>> dictionary, string unitType, string countType, bool alternativeShort)
        {
            IEnumerable<UnitPattern> enumerable;
            if (dictionary.TryGetValue(unitType, out enumerable))
            {
                // Count must match exactly; without short, only patterns lacking an alt attribute
                // qualify.
                var unitPattern = enumerable.FirstOrDefault(e => e.Count == countType && (alternativeShort ? e.Alt == "short" : e.Alt == null));

                var value = unitPattern != null ? unitPattern.Text : null;

                // Empty text counts as absent so the caller moves on to the next table.
                return string.IsNullOrEmpty(value) ? null : value;
            }
            return null;
        }

        public IEnumerable<string> GetUnitPatternFormats(string unitType)
        {
            // Duplicates across tables merge; the set's enumeration order keeps no table priority.
            HashSet<string> result = new HashSet<string>();
            GetUnitPatternFormats(_firstLevelDictionary, unitType, result);
            GetUnitPatternFormats(_secondLevelDictionary, unitType, result);
            GetUnitPatternFormats(_rootLevelDictionary, unitType, result);
            return result;
        }

        private static void GetUnitPatternFormats(IDictionary<string, IEnumerable<UnitPattern>> dictionary, string unitType, ISet<string> result)
        {
            IEnumerable<UnitPattern> enumerable;
            if (dictionary.TryGetValue(unitType, out enumerable))
            {
                foreach (UnitPattern unitPattern in enumerable)
                {
                    if (!result.Contains(unitPattern.Text))
                    {
                        result.Add(unitPattern.Text);
                    }
                }
            }
        }

        public TimeSpan ConvertTextToDuration(string text)
        {
            decimal decimalMatch;
            // Units are tried minute, hour, day, week, and the first that parses wins. Math.Round
            // rounds halves to even, so 2.5 minutes gives 2; 1.5 hours gives 90 minutes. A result
            // beyond int range makes the cast throw; unmatched text gives TimeSpan.Zero.
            if (TryGetMatch(text, GetUnitPatternFormats(Minute), out decimalMatch)) return new TimeSpan(0, 0, (int)Math.Round(decimalMatch), 0);
            if (TryGetMatch(text, GetUnitPatternFormats(Hour), out decimalMatch)) return new TimeSpan(0, 0, (int)Math.Round(decimalMatch * HourlyMinutes), 0);
            if (TryGetMatch(text, GetUnitPatternFormats(Day), out decimalMatch)) return new TimeSpan(0, 0, (int)Math.Round(decimalMatch * DailyMinutes), 0);
            if (TryGetMatch(text, GetUnitPatternFormats(Week), out decimalMatch)) return new TimeSpan(0, 0, (int)Math.Round(decimalMatch * WeeklyMinutes), 0);
            return TimeSpan.Zero;
        }

        private static bool TryGetMatch(string text, IEnumerable<string> units, out decimal decimalMatch)
        {
            foreach (string u in units)
            {
                // E.g. {0} hours splits into an empty prefix and the suffix hours.
                int placeholderStart = u.IndexOf("{0}", StringComparison.Ordinal);
                string uStart = u.Substring(0, placeholderStart).Trim();
                string uEnd = u.Substring(placeholderStart + "{0}".Length).Trim();
                // An empty prefix or suffix always matches, so the number parse below decides.
                if (text.StartsWith(uStart, StringComparison.OrdinalIgnoreCase) && text.EndsWith(uEnd, StringComparison.OrdinalIgnoreCase))
                {
                    string match = text;
                    if (uStart.Length > 0)
                    {
                        match = match.Remove(0, uStart.Length);
                    }

                    if (uEnd.Length > 0)
                    {
                        // With the example, 2 hours loses its last 5 characters and 2 is parsed.
                        match = match.Remove(match.Length - uEnd.Length).Trim();
                    }

                    if (Formatter.TryParseDecimalNumber(match.Trim(), Formatter.CurrentCulture, out decimalMatch))
                        return true;
                }
            }

            decimalMatch = default(decimal);
            return false;
        }

        /// <summary>
        /// Count and Alt are null when the element lacks that attribute; Text is the element's
        /// text.
        /// </summary>
        private class UnitPattern
        {
            public String Count
            {
                get;
                private set;
            }

            public String Alt
            {
                get;
                private set;
            }

            public String Text
            {
                get;
                private set;
            }

            public UnitPattern(string count, string alt, string text)
            {
                Count = count;
                Alt = alt;
                Text = text;
            }
        }
    }
}
