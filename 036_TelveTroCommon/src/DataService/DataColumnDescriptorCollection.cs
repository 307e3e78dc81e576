/*
 * Wraps a list of column descriptors as a read-only collection and builds a name-to-descriptor
 * dictionary once, at construction, so columns can be found by name. The string indexer first
 * checks that the dictionary and list counts still agree, throwing a diagnostic
 * InvalidOperationException if they differ, then returns the match or null. Contains(string)
 * consults only the dictionary.
 */
namespace TelveTro.Common.DataService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System;
    using System.Globalization;

    /// <summary>
    /// Represents a collection of <see cref="DataColumnDescriptor"/> objects and allows for 
    /// looking up column descriptors by name.
    /// </summary>
    public class DataColumnDescriptorCollection : ReadOnlyCollection<DataColumnDescriptor>
    {
        private readonly IDictionary<string, DataColumnDescriptor> _columnNameToDescriptor;


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptorCollection"/> class.
        /// </summary>
        public DataColumnDescriptorCollection(IList<DataColumnDescriptor> list)
            : base(list)
        {
            // Sized to the list count; the default string comparer makes name lookups
            // case-sensitive.
            Dictionary<string, DataColumnDescriptor> map = new Dictionary<string, DataColumnDescriptor>(Count);

            foreach (DataColumnDescriptor c in this)
            {
                // Add throws on a repeated column name, so every descriptor in the list must have
                // a distinct name.
                map.Add(c.ColumnName, c);
            }

            _columnNameToDescriptor = map;
        }

        /// <summary>
        /// The array is wrapped by the base collection rather than copied, so later writes to it
        /// show up in the list but not in the dictionary, which is the mismatch VerifyCount
        /// reports.
        /// </summary>
        public DataColumnDescriptorCollection(params DataColumnDescriptor[] list) : this((IList<DataColumnDescriptor>)list) { }

        /// <summary>
        /// Provides some debug information re: why we're having an out-of-sync condition between the two collections.
        /// </summary>
        private void VerifyCount(string columnName)
        {
            int d = _columnNameToDescriptor.Count;
            int l = Count;

            if (d != l)
            {
                string msg = StringFormatter.Format("Attempting to access column {0}\n\n", columnName);

                // More dictionary entries than list items: report, for each dictionary descriptor,
                // whether the list still holds it.
                if (d > l)
                {
                    foreach (DataColumnDescriptor c in _columnNameToDescriptor.Values)
                    {
                        if (base.Contains(c))
                        {
                            msg += StringFormatter.Format("{0} : Match Found", c.ColumnName);
                        }
                        else
                        {
                            msg += StringFormatter.Format("{0} : Match Not Found", c.ColumnName);
                        }
                    }
                }

                // More list items than dictionary entries: report, for each listed name, whether
                // the dictionary has it.
                if (l > d)
                {
                    foreach (DataColumnDescriptor descriptor in this)
                    {
                        string listedColumnName = descriptor.ColumnName;

                        if (_columnNameToDescriptor.ContainsKey(listedColumnName))
                        {
                            msg += StringFormatter.Format("{0} : Match Found", listedColumnName);
                        }
                        else
                        {
                            msg += StringFormatter.Format("{0} : Match Not Found", listedColumnName);
                        }
                    }
                }

                throw new InvalidOperationException( string.Format(CultureInfo.InvariantCulture, "dictionary.Count:{0} this.Count:{1}\n{2}", d, l, msg));
            }
        }

        /// <summary>
        /// Gets a column by name.
        /// </summary>
        public DataColumnDescriptor? this[string columnName]
        {
            get
            {
                this.VerifyCount(columnName);
                // An unknown name yields null rather than an exception.
                return _columnNameToDescriptor.TryGetValue(columnName, out var match) ? match : null;
            }
        }

        /// <summary>
        /// Determines whether the collection contains a column with the specified <paramref name="columnName"/>.
        /// </summary>
        public bool Contains(string columnName)
        {
            // Unlike the indexer, this skips VerifyCount.
            return _columnNameToDescriptor.ContainsKey(columnName);
        }
    }
}
