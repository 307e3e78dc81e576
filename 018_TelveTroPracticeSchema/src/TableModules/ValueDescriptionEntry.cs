/*
 * Builds arrays of value-and-description pairs, either from an enumeration's members with
 * localized descriptions or from a string array numbered consecutively. The Type overload expands
 * the enumeration into its values and passes them to the params overload. That overload looks up
 * each description in the requested language, applies the requested casing, and stores the value
 * either as an int or as the enum itself.
 */
using System;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// A read-only pair outside this class, since the setters are private; Value holds either an
    /// int or an enum value, depending on how the entry was built.
    /// </summary>
    public class ValueDescriptionEntry
    {
        public ValueDescriptionEntry(object value, string description)
        {
            this.Value = value;
            this.Description = description;
        }

        public object Value { get; private set; }
        public string Description { get; private set; }

        public static ValueDescriptionEntry[] BuildEntries(
            Type enumType,
            CharacterCasing descriptionCasing,
            CultureInfo language,
            IFormatProvider currentCulture,
            bool valueAsInt)
        {
            // Enum.GetValues returns the members sorted by their underlying values as unsigned
            // magnitudes, and that sets the order of the entries.
            Array values = Enum.GetValues(enumType);
            return BuildEntries(descriptionCasing, language, currentCulture,
                valueAsInt, values.Cast<Enum>().ToArray());
        }

        public static ValueDescriptionEntry[] BuildEntries(
            CharacterCasing descriptionCasing,
            CultureInfo language,
            IFormatProvider formatProvider,
            bool valueAsInt,
            params Enum[] values)
        {
            // Casing uses the culture obtained from formatProvider, which is separate from the
            // language used to look up descriptions.
            CultureInfo currentCulture =
                CurrentCultureInfo.GetInstance(formatProvider);
            ValueDescriptionEntry[] entries =
                new ValueDescriptionEntry[values.Length];
            int i = 0;

            foreach (Enum value in values)
            {
                string descr =
                    EnumerationExtensions.GetEnumDescription(language, value);

                switch (descriptionCasing)
                {
                    case CharacterCasing.Lower:
                        descr = descr.ToLower(currentCulture);
                        break;
                    case CharacterCasing.Upper:
                        descr = descr.ToUpper(currentCulture);
                        break;
                    case CharacterCasing.Normal:
                    default:
                        break;
                }

                // With valueAsInt set, the enum is stored as its int value; otherwise the enum
                // value itself is stored.
                entries[i++] = new ValueDescriptionEntry(
                    (valueAsInt)?InvariantCulture.ToInt32(value):value, descr);
            }

            return entries;
        }

        /// <summary>
        /// Numbers descriptions from startValue upward, taking them from index 0: start 3 and end 5
        /// give (3, d[0]), (4, d[1]), (5, d[2]). An end below the start, or a range longer than the
        /// array, throws ArgumentException; descriptions past the range are ignored.
        /// </summary>
        public static ValueDescriptionEntry[] BuildEntries(
            string[] descriptions, int startValue, int endValue)
        {
            int count = endValue - startValue + 1;

            if (count <= 0 || count > descriptions.Length)
            {
                throw new ArgumentException(
                    "Start value or end value are not valid.");
            }
            var entries = new ValueDescriptionEntry[count];

            for (int i = 0; i < count; ++i)
            {
                entries[i] = new ValueDescriptionEntry(startValue,
                    descriptions[i]);
                ++startValue;
            }

            return entries;
        }
    }
}
