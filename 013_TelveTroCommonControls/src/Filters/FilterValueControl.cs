/*
 * Provides a drop-down filter value control and the list item that describes one filter method.
 * FilterValueControl raises the user-changed notification after its text is set, but only when a
 * value results. FilterMethodListItem keeps a method, its lookup display member, a filter id, a
 * range type id and two delegates.
 */
using System;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls.Filters
{
    public class FilterValueControl : CommonDropDownList
    {
        public FilterValueControl()
        {
        }

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                if (base.Value != null)
                {
                    FireUserChangedValue();
                }
            }
        }
    }

    public class FilterMethodListItem
    {
        private readonly FilterMethod _filterMethod;
        /// <summary>
        /// This is called with _filterMethod on every read of Description, and the result is not
        /// cached.
        /// </summary>
        private readonly Func<FilterMethod, string> _descriptionDelegate;
        private readonly string _lookupDisplayMember;
        /// <summary>
        /// This is called with _filterMethod on every read of MethodOperator.
        /// </summary>
        private readonly Func<FilterMethod, string> _methodOperator;
        private readonly int _filterID;
        private readonly int _filterRangeTypeID;

        /// <summary>
        /// No argument is checked, so a null delegate only fails when Description or MethodOperator
        /// is read.
        /// </summary>
        public FilterMethodListItem(FilterMethod filterMethod, Func<FilterMethod, string> descriptionDelegate, string lookupDisplayMember, Func<FilterMethod, string> methodOperator, int filterID, int filterRangeTypeID)
        {
            _filterMethod = filterMethod;
            _descriptionDelegate = descriptionDelegate;
            _lookupDisplayMember = lookupDisplayMember;
            _methodOperator = methodOperator;
            _filterID = filterID;
            _filterRangeTypeID = filterRangeTypeID;
        }

        /// <summary>
        /// Get the associated filter method.
        /// </summary>
        public FilterMethod FilterMethod => _filterMethod;

        public string Description => _descriptionDelegate(_filterMethod);

        public string LookupDisplayMember => _lookupDisplayMember;

        public string MethodOperator => _methodOperator(_filterMethod);

        public int FilterID => _filterID;

        public int FilterRangeTypeID => _filterRangeTypeID;
    }
}
