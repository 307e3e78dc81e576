using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Enumerations {
    /// <summary>
    /// Provides extension methods to assist with Enumeration and Entity usage of EntityEnumerations.
    /// </summary>
    public static class EnumerationExtensions {
        /// <summary>
        /// Enum GetTranslatedDescription - Returns the translated description of the enumeration value.
        /// </summary>
        /// <param name="languageInfo">The culture for which to retrieve description.</param>
        /// <param name="glossaryTerms">The relevant glossary terms.</param>
        /// <param name="enumValue">The enumeration value for which to retrieve the description.</param>
        /// <returns>System.String</returns>
        [NotNull]
        public static string GetTranslatedDescription([NotNull] this CultureInfo languageInfo , [NotNull] Common.Glossary.GlossaryTerms glossaryTerms , [NotNull] Enum enumValue)
            => glossaryTerms.Translate( GetEnumDescription( languageInfo , enumValue ) ) ?? string.Empty;

        /// <summary>
        /// Enum GetDescription - Returns the description of the enumeration value.
        /// </summary>
        /// <param name="languageInfo">The culture for which to retrieve the description.</param>
        /// <param name="enumValue">The enumeration value for which to retrieve the description.</param>
        /// <returns>System.String</returns>
        [NotNull]
        public static string GetDescription( [NotNull] this CultureInfo languageInfo , [NotNull] Enum enumValue )
            => GetEnumDescription( languageInfo , enumValue );

        /// <summary>
        /// Returns the description of every value of the enumeration type, in value order.
        /// </summary>
        [NotNull]
        public static System.Collections.Generic.IEnumerable<string> GetAllDescriptions( [NotNull] this CultureInfo languageInfo , [NotNull] Type enumType )
            => System.Linq.Enumerable.Select( System.Linq.Enumerable.Cast<Enum>( Enum.GetValues( enumType ) ) , value => GetEnumDescription( languageInfo , value ) );

        /// <summary>
        /// Enum GetDescription - Returns the description of the enumeration value.
        /// </summary>
        /// <param name="languageInfo">The culture for which to retrieve the description.</param>
        /// <param name="enumValue">The enumeration value for which to retrieve the description.</param>
        /// <returns>System.String</returns>
        [NotNull]
        public static string GetEnumDescription([NotNull] this CultureInfo languageInfo , [NotNull] object enumValue ) {
            if (languageInfo == null) {
                throw new ArgumentNullException(nameof(languageInfo));
            }
            if ( enumValue == null ) {
                throw new ArgumentNullException(nameof(enumValue));
            }

            // A resource string for the numeric value wins over the DescriptionAttribute; a null
            // or whitespace-only result falls through to the attribute lookup below.
            var baseResult = languageInfo.GetBaseEnumDescription(enumValue);
            if ( baseResult != null && !(string.IsNullOrWhiteSpace(baseResult))) {
                return baseResult;
            }

            var enumType = enumValue.GetType();
            // Aliases share a value and ToString may give any of them, so the first member declared
            // with the value names it.
            var enumFullName = Array.Find(enumType.GetFields(BindingFlags.Public | BindingFlags.Static), f => f.GetValue(null).Equals(enumValue))?.Name ?? enumValue.ToString();

            // Checked only after the resource lookup, so a non-enum value reaches
            // GetBaseEnumDescription first and fails there or here.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("value is not an Enum.", nameof(enumValue));
            }

            // For a combined flags value ToString gives "A, B", which names no single field, so
            // GetField returns null.
            var field = enumType.GetField(enumFullName);

            // Do not proceed if there is no field with that name.
            // This will happen from time to time with flag enums.
            if (field == null)
            {
                return enumFullName;
            }

            var attributes = GetFirstCustomAttribute<DescriptionAttribute>(field);

            if (attributes != null)
            {
                // Pull out the description value
                return attributes.Description ?? string.Empty;
            }
            else
            {
                // If we have no description attribute, just return the ToString of the enum
                Logger.Info("No DescriptionAttribute was found on " + enumType.Name + ", using ToString() instead.");
                // Falls back to the member name, e.g. MonthOfYear.March gives "March".
                return enumFullName;
            }
        }

        [CanBeNull]
        public static string GetBaseEnumDescription([NotNull] this CultureInfo languageInfo , [NotNull] object enumValue , Type resourceManagerType = null ) {
            if (languageInfo == null) {
                throw new ArgumentNullException(nameof(languageInfo));
            }
            if ( enumValue == null ) {
                throw new ArgumentNullException(nameof(enumValue));
            }

            var enumType = enumValue.GetType();
            var enumFullName = enumValue.ToString();

            // With no explicit type the enum's own type selects the resource set, so each enum
            // keeps its own numbered keys.
            resourceManagerType = resourceManagerType ?? enumType;

            var manager = ResourceManagers.GetManagerForType(resourceManagerType);

            // The "d" format gives the underlying integer as text, so keys survive member renames;
            // MonthOfYear.March looks up "3".
            var decimalKey = Enum.Format(enumType, enumValue, "d");

            // May return null when the key is missing for this culture, which the caller treats as
            // "no translation".
            var resourceString = manager.GetString(decimalKey, languageInfo);

            EntityExtensions.ValidateResourceValueForTest(resourceString, $"Enum.{resourceManagerType.Name}", enumFullName);

            return resourceString;
        }

        /// <summary>
        /// Gets the first <code>T</code> attribute on this provider.
        /// </summary>
        /// <typeparam name="T">The type of attribute for which to search.</typeparam>
        /// <param name="provider">The attribute provider for which to search.</param>
        /// <returns><code>T</code> or null if no attribute of such type is found.</returns>
        [CanBeNull]
        private static T GetFirstCustomAttribute<T>([NotNull] ICustomAttributeProvider provider) where T : Attribute {
            if ( provider == null ) {
                throw new ArgumentNullException(nameof(provider));
            }

            var attributes = provider.GetCustomAttributes(typeof(T), false);

            // Inherited attributes are ignored, and only the first match counts when several are
            // applied.
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
        /// <summary>
        /// An explicit mapping takes precedence; only unmapped enums get a name derived from the
        /// type name.
        /// </summary>
        public static string TableNameForEnum( Type enumType ) {
            return EnumerationTableMapping.TableNameForEnum( enumType ) ?? PascalCaseToTableName( enumType.Name );
        }

        private static string PascalCaseToTableName( string tableName ) {
            var result = new StringBuilder();
            foreach ( var character in tableName ) {
                // An underscore goes before every capital except a leading one and the letters
                // keep their case: "CharacterCasing" becomes "Character_Casing", and "ABC" becomes
                // "A_B_C".
                if ( char.IsUpper( character ) && result.Length > 0 ) {
                    result.Append( "_" );
                }

                result.Append( character );
            }
            return result.ToString();
        }
    }
}
