/*
 * Answers whether a recurrence generation method allows automatic generation; only Specified and
 * GenerateAll do.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System.Collections.Generic;
    using System.Linq;

    public static class RecurrenceGenerationMethods
    {
        /// <summary>
        /// Builds a new array on each get; edit this list to change what SupportsAutoGeneration
        /// returns.
        /// </summary>
        public static IEnumerable<RecurrenceGenerationMethod> ThatSupportAutoGeneration => new[] { RecurrenceGenerationMethod.Specified, RecurrenceGenerationMethod.GenerateAll };

        public static bool SupportsAutoGeneration(this RecurrenceGenerationMethod type) => ThatSupportAutoGeneration.Contains(type);
    }
}
