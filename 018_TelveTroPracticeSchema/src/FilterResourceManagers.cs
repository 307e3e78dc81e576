/*
 * Holds resource managers that read Filter_Base_Type and Filter_Range_Type descriptions from
 * resources in the assembly containing FilterType. Each manager is built on first access and
 * reused afterward.
 */
using System.Resources;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Various static enumeration translation helpers.
    /// </summary>
    public static class FilterResourceManagers
    {
        /// <summary>
        /// Resource manager holding the Filter_Base_Type descriptions.
        /// </summary>
        public static ResourceManager FilterBaseTypeResourceManager => _filterBaseTypeResourceManager ?? (_filterBaseTypeResourceManager = new ResourceManager("TelveTro.PracticeSchema.Enumerations.FilterBaseType", typeof(FilterType).Assembly));

        public static ResourceManager FilterRangeTypeResourceManager => _filterRangeTypeResourceManager ?? (_filterRangeTypeResourceManager = new ResourceManager("TelveTro.PracticeSchema.Enumerations.FilterRangeType", typeof(FilterType).Assembly));

        /// <summary>
        /// Null until the first read of the matching property.
        /// </summary>
        private static ResourceManager _filterBaseTypeResourceManager;
        private static ResourceManager _filterRangeTypeResourceManager;
    }
}
