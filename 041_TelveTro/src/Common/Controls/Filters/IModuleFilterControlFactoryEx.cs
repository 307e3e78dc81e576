using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.Filters
{
    /// <summary>
    /// A module filter control factory that also builds its controls straight from the rows of a
    /// <see cref="FilterConfigurationDataSet"/> (the filter line or its base type).
    /// </summary>
    public interface IModuleFilterControlFactoryEx : IModuleFilterControlFactory
    {
        IMultipleSelectionForm GetFilterMultipleSelectionForm(FilterConfigurationDataSet.FilterLineRow filterLineRow);
        IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow);
        IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow);
        IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, FilterControlUsage filterControlUsage);
    }
}
