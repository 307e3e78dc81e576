/*
 * Pairs a filter configuration dataset with a filter id so the two can be passed around and
 * replaced together.
 */
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public class FilterInfo
    {
        #region m_Fields

        private int _filterId;
        private FilterConfigurationDataSet _filterDataSet;

        #endregion m_Fields

        #region m_Constructors

        /// <summary>
        /// Leaves the dataset null and the id zero until ResetInfo is called.
        /// </summary>
        public FilterInfo()
        {
        }
        public FilterInfo(FilterConfigurationDataSet filterDataSet, int filterId)
        {
            _filterDataSet = filterDataSet;
            _filterId = filterId;
        }

        #endregion m_Constructors

        #region m_Properties

        /// <summary>
        /// Both properties are read-only, so after construction ResetInfo is the only way to change
        /// them, and it always sets both at once.
        /// </summary>
        public FilterConfigurationDataSet FilterDataSet
        {
            get => _filterDataSet;
        }
        public int FilterId
        {
            get => _filterId;
        }

        #endregion m_Properties

        #region m_Methods

        public void ResetInfo(FilterConfigurationDataSet filterDataSet, int filterId)
        {
            _filterDataSet = filterDataSet;
            _filterId = filterId;
        }

        #endregion m_Methods
    }
}
