/*
 * Keeps CustomReportOption items in insertion order in an untyped ArrayList. It exposes them
 * through a typed indexer and a typed public enumerator, so foreach yields CustomReportOption
 * without casts. The collection is not synchronized. The enumerator reads positions live through
 * the indexer and Count, so changes made during a foreach are not detected: they shift or skip
 * items instead of throwing.
 */
using System.Collections;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region CustomReportOptionsCollection

    public class CustomReportOptionsCollection : ICollection
    {
        #region Private Members

        /// <summary>
        /// Only Add and AddCheckBox put items here. The indexer's "as" cast yields the option, or
        /// null if null was added.
        /// </summary>
        private readonly ArrayList _customReportOptions = new ArrayList();

        #endregion Private Members

        #region Properties

        public CustomReportOption this[int index]
        {
            get { return _customReportOptions[index] as CustomReportOption; }
        }

        #endregion Properties

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return _customReportOptions.Count; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(System.Array array, int index)
        {
            _customReportOptions.CopyTo(array, index);
        }

        #endregion ICollection Members

        #region IEnumerable Members

        /// <summary>
        /// Returning the concrete Enumerator lets foreach bind to it and use its typed Current.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal CustomReportOption AddCheckBox(string optionName)
        {
            // Appends a CheckBox option whose default is "false", without checking whether another
            // option already has the same name.
            var result = new CustomReportOption
            {
                ControlType = CustomReportOptionControlType.CheckBox,
                OptionName = optionName,
                DefaultValue = "false"
            };
            Add(result);
            return result;
        }

        #endregion IEnumerable Members

        #region CustomReportOptionsCollection Methods

        public void Add(CustomReportOption customReportOption)
        {
            _customReportOptions.Add(customReportOption);
        }

        public void Clear()
        {
            _customReportOptions.Clear();
        }

        public void Remove(CustomReportOption customReportOption)
        {
            // ArrayList.Remove removes only the first matching item and does nothing when the item
            // is absent.
            _customReportOptions.Remove(customReportOption);
        }

        public void RemoveAt(int index)
        {
            _customReportOptions.RemoveAt(index);
        }

        #endregion CustomReportOptionsCollection Methods

        #region Enumerator

        public class Enumerator : IEnumerator
        {
            private readonly CustomReportOptionsCollection _customReportOptions;
            /// <summary>
            /// -1 means before the first item. Reading Current before MoveNext indexes -1 and
            /// throws.
            /// </summary>
            private int _position = -1;

            public Enumerator(CustomReportOptionsCollection customReportOptions)
            {
                _customReportOptions = customReportOptions;
            }

            public CustomReportOption Current
            {
                get { return _customReportOptions[_position]; }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _customReportOptions[_position]; }
            }

            public void Reset()
            {
                _position = -1;
            }

            public bool MoveNext()
            {
                // Compares against the live Count on every call. With 3 items, positions 0, 1 and
                // 2 are returned, then false.
                if (_position < _customReportOptions.Count - 1)
                {
                    _position++;
                    return true;
                }
                return false;
            }

            #endregion IEnumerator Members
        }

        #endregion Enumerator
    }

    #endregion CustomReportOptionsCollection
}
