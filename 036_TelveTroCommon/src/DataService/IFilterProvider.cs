using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides saved filter services.
	/// </summary>
	public interface IFilterProvider
	{
		/// <summary>
		/// Saves a filter.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <param name="filterID">The filter key. Pass a value of zero to indicate that a new filter is desired.</param>
		void SaveFilter(FilterConfigurationDataSet dataSet, int filterID);

		/// <summary>
		/// Loads a filter.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <param name="filterID">The filter key.</param>
		void LoadFilter(FilterConfigurationDataSet dataSet, int filterID);

		/// <summary>
		/// Populates any sub-filters that might be available within the configuration data.
		/// In this implementation, this method is simply a noop.
		/// </summary>
		/// <param name="dataSet">The populated data set.</param>
		void RefreshFilter(FilterConfigurationDataSet dataSet);
	}
}
