/*
 * Stores an enum value as its type's full name and member name so the resolver can be serialized,
 * and later rebuilds the value to fetch its translated description. ResolveText looks the type up
 * only in the TelveTro.PracticeSchema.Enumerations assembly. For a type not found there, GetType
 * yields null and Enum.Parse throws.
 */
using System;
using System.Globalization;
using System.Reflection;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    [Serializable]
    public class EnumLanguageResolver : ILanguageResolver
    {
        private const string AssemblyName = "TelveTro.PracticeSchema.Enumerations";

        public string TypeName { get; set; }
        public string Value { get; set; }

        public static EnumLanguageResolver GetInstance(Enum enumValue)
        {
            var resolver = new EnumLanguageResolver {
                TypeName = enumValue.GetType().FullName,
                Value = enumValue.ToString()
            };
            return resolver;
        }

        public string ResolveText(CultureInfo langaugeInfo)
        {
            var t = Assembly.Load(AssemblyName).GetType(TypeName);
            // Value holds Enum.ToString output, which Enum.Parse reads back, including
            // comma-joined flag combinations.
            Enum e = (Enum)Enum.Parse(t, Value);
            return langaugeInfo.GetTranslatedDescription(GlossaryTerms.Instance, e);
        }
    }
}
