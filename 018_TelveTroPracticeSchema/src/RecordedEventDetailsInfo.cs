/*
 * Turns a resource key and format arguments into a localized message, and also into XML from which
 * the message can be rebuilt later. GetXmlAndFormattedString formats the text now and serializes
 * the key, raw arguments and plural count as a RecordedEventDetailsInfo. GetLocalizedText
 * deserializes that XML and repeats the same steps: convert dates to local time, resolve the
 * arguments, look up the template, then call string.Format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    #region Helpers

    /// <summary>
    /// The XmlInclude list lets XmlSerializer write and read these types when they appear as
    /// elements of the object-typed Values array; an argument of any other custom type cannot be
    /// serialized.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CurrencyDataTransferObject))]
    [XmlInclude(typeof(PracticeSchemaStringsTextResolver))]
    [XmlInclude(typeof(EnumLanguageResolver))]
    [XmlInclude(typeof(LocalFormattedDateTime))]
    [XmlInclude(typeof(DateTimeRangeDataTransferObject))]
    [XmlInclude(typeof(DateTimeTransferObject))]
    public class RecordedEventDetailsInfo
    {
        public string ResourceString
        {
            get;
            set;
        }

        /// <summary>
        /// When null, the template comes from a plain resource lookup; otherwise Pluralizer picks
        /// the template form for this count.
        /// </summary>
        public decimal? PluralizeValue
        {
            get;
            set;
        }

        public object[] Values
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Overriding Encoding makes XmlSerializer declare encoding="utf-8" in the XML header instead
    /// of StringWriter's default UTF-16.
    /// </summary>
    internal class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter()
            : base(CultureInfo.InvariantCulture)
        {
        }

        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }
    }

    public static class RecordedEventDetailsInfoHelpers
    {
        #region  Public Methods

        /// <summary>
        /// Item1 of the result is the formatted text and Item2 is the XML. The int? plural count
        /// widens to decimal? for the lookup and the XML.
        /// </summary>
        public static Tuple<string, string> GetXmlAndFormattedString(string resourceName, object[] args,
            IFormatProvider format, CultureInfo language, TimeZoneInfo timeZone, int? pluralizeValue = null)
        {
            var localArgs = DateTimeTools.ToLocalTimes(timeZone, args, true);

            //
            // Build the original, translated string first.
            //
            ResolveText(localArgs, format, language);
            // ResolveText has to run before string.Format so that resolvers and decimals are
            // already text when they fill the template.
            var templateString = GetResourceValue(resourceName, language, pluralizeValue);
            var formattedString = GlossaryTerms.Instance.Translate(
                string.Format(format, templateString, localArgs),
                language);

            //
            // Build the non-translated XML that can be resolved at runtime.
            //
            var xml = Serialize(resourceName, args, pluralizeValue);

            // The XML is built from the caller's args, not from localArgs, so it stores the values
            // as they were passed in.
            return new Tuple<string, string>(formattedString, xml);
        }

        #endregion

        #region  Private

        private static string Serialize(string templateString, object[] args)
        {
            return Serialize(templateString, args, null);
        }

        private static string Serialize(string templateString, object[] args, decimal? pluralizeValue)
        {
            var serializer = new XmlSerializer(typeof(RecordedEventDetailsInfo));
            using (var stringWriter = new Utf8StringWriter())
            {
                var details = new RecordedEventDetailsInfo
                              {
                                  ResourceString = templateString,
                                  PluralizeValue = pluralizeValue,
                                  Values = args
                              };

                serializer.Serialize(stringWriter, details);
                return stringWriter.ToString();
            }
        }

        private static RecordedEventDetailsInfo Deserialize(string xml)
        {
            var serializer = new XmlSerializer(typeof(RecordedEventDetailsInfo));
            using (var stringReader = new StringReader(xml))
            {
                return (RecordedEventDetailsInfo)serializer.Deserialize(stringReader);
            }
        }

        public static string GetLocalizedText(string recordedEventDetailsInfoXml, IFormatProvider formatProvider,
            CultureInfo language)
        {
            RecordedEventDetailsInfo details;

            // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
            // which is logged and turned into a null result.
            try
            {
                details = Deserialize(recordedEventDetailsInfoXml);
            }
            catch (InvalidOperationException e)
            {
                Logger.Info(e);
                return null;
            }

            // Dates are converted with the machine's local time zone here, not with the zone the
            // caller gave when the XML was written.
            var localArgs = DateTimeTools.ToLocalTimes(TimeZoneInfo.Local, details.Values, false);
            ResolveText(localArgs, formatProvider, language);

            var resource = GetResourceValue(details.ResourceString, language, details.PluralizeValue);
            // A missing resource key gives null rather than a format error.
            if (string.IsNullOrEmpty(resource))
            {
                return null;
            }

            return string.Format(formatProvider, resource, localArgs);
        }

        private static void ResolveText(
            [NotNull] object[] args,
            IFormatProvider formatProvider,
            CultureInfo languageInfo)
        {
            // Elements are replaced inside the array passed in, so the caller's array is changed.
            for (var i = 0; i < args.Length; i++)
            {
                var languageResolvable = args[i] as ILanguageResolver;
                if (languageResolvable != null)
                {
                    args[i] = languageResolvable.ResolveText(languageInfo);
                }
                else if (args[i] is decimal)
                {
                    var number = (decimal)args[i];
                    // Decimals become strings here, so string.Format sees text and any format
                    // specifier in the template has no effect on them.
                    args[i] = Formatter.FormatNumber(number, formatProvider);
                }
            }
        }

        private static string GetResourceValue(string resourceString, CultureInfo language, decimal? pluralizeValue = null)
        {
            // For example, a null count reads the key straight from PracticeSchemaStrings, while a
            // count of 3 goes through Pluralizer with that same key.
            return pluralizeValue == null
                       ? PracticeSchemaStrings.ResourceManager.GetString(resourceString, language)
                       : Pluralizer.Pluralize(PracticeSchemaStrings.ResourceManager, pluralizeValue.Value,
                                              resourceString, language);
        }

        #endregion
    }

    #endregion
}
