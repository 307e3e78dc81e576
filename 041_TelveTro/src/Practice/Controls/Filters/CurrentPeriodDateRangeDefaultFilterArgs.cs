using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Schema;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Used to specify parameters affecting default filter criteria for a current period date range.
    /// </summary>
    public class CurrentPeriodDateRangeDefaultFilterArgs : IDefaultFilterArgs
    {
        /// <summary>
        /// The base type option to use by default.
        /// </summary>
        [DefaultValue(null)]
        public int? FilterBaseTypeId { get; set; }
        /// <summary>
        /// The date range type to filter by default.
        /// </summary>
        [DefaultValue(null)]
        public int? FilterRangeTypeId { get; set; }
    }
}
