using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    public static class DateRangeCalculatorExtensions
    {
        /// <summary>
        /// Takes the specified <see cref="DateRangeCalculatorBase"/> and returns its name useful for presentation to the user.
        /// </summary>
        /// <param name="calculator">The <see cref="DateRangeCalculatorBase"/> for which the name is desired.</param>
        /// <param name="language">The language.</param>
        /// <param name="terms">The terms.</param>
        /// <returns>The name of the <see cref="DateRangeCalculatorBase"/>.</returns>
        [NotNull]
        public static string GetDisplayName([CanBeNull] this DateRangeCalculatorBase calculator, CultureInfo language, GlossaryTerms terms)
        {
            if (calculator == null)
            {
                // A null calculator gives an empty name instead of throwing.
                return string.Empty;
            }

            // The caption is looked up by the calculator's name under the
            // "DateRangeCalculatorName" key.
            return EntityExtensions.GetCaption(language, terms, "DateRangeCalculatorName", calculator.Name);
        }
    }
}
