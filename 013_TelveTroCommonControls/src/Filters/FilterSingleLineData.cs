/*
 * Plain holder for one filter line's edited values: the field to filter by, the filter method, the
 * first and second values and the expanded state. Every property is nullable, and null means not
 * set.
 */
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>
    /// Container for values edited in a <see cref="FilterSingleLineControl"/>.
    /// </summary>
    /// <see cref="FilterSingleLineControl.FromData"/>.
    /// <see cref="FilterSingleLineControl.ToData"/>.
    public sealed class FilterSingleLineData {
        [CanBeNull]
        public string FilterBy {
            get;
            set;
        }

        [CanBeNull]
        public FilterMethod? FilterMethod {
            get;
            set;
        }

        [CanBeNull]
        public string FilterFirstValue {
            get;
            set;
        }

        [CanBeNull]
        public string FilterSecondValue {
            get;
            set;
        }

        public bool? Expanded {
            get;
            set;
        }
    }
}
