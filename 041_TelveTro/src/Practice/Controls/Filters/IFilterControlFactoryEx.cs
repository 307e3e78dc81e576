using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// A filter control factory that also builds its controls straight from the rows of a
    /// <see cref="FilterConfigurationDataSet"/>.
    /// </summary>
    public interface IFilterControlFactoryEx : IFilterControlFactory
    {
        IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow);
        IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow);
        IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, FilterControlUsage filterControlUsage);
        IMultipleSelectionForm GetFilterMultipleSelectionForm(FilterConfigurationDataSet.FilterLineRow filterLineRow);
    }
}
