/*
 * Uses reflection to find every public enum declared in ActivityClass's assembly and namespace,
 * and lists them under the label Schema.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerationUtils
    {
        public static IEnumerable<System.Type> GetDatabaseEnumTypes()
        {
            // ActivityClass only fixes the assembly and namespace, so a public enum moved
            // elsewhere drops out of the list.
            var exampleEnumType = typeof(ActivityClass);
            return exampleEnumType.Assembly.GetExportedTypes().Where(t => t.Namespace == exampleEnumType.Namespace && t.IsEnum);
        }

        public static IEnumerable<Tuple<string, IEnumerable<System.Type>>> GetEnumNamespacesForWeb()
        {
            // A one-entry list; the Where filter runs lazily when it is enumerated.
            return new List<Tuple<string, IEnumerable<System.Type>>>
            {
                Tuple.Create("Schema", GetDatabaseEnumTypes())
            };
        }
    }
}
