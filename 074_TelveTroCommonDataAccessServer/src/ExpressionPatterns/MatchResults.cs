/*
 * Holds the values a pattern match has bound by name, or marks that the match failed. A null
 * binding list means failure, so `default(MatchResults)` and `Failure` both fail, while `Empty`
 * starts from `SingleList.EmptyList`. `Add` never changes an instance. It returns a new one whose
 * list has the new pair prepended onto the old one, and a failed result stays failed.
 */
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    public struct MatchResults
    {
        private readonly SingleList _bindings;

        public MatchResults(string boundName, object value)
            : this( new[] { new KeyValuePair<string, object>(boundName, value) } )
        {}

        public MatchResults(IEnumerable<KeyValuePair<string, object>> initialBindings)
        {
            _bindings = initialBindings.ToSingleList();
        }

        public static MatchResults Failure
        {
            get;
            private set;
        }

        public static MatchResults Empty
        {
            get;
            private set;
        }

        static MatchResults()
        {
            Failure = new MatchResults();
            Empty = new MatchResults(SingleList.EmptyList);
        }

        private MatchResults(SingleList list)
        {
            _bindings = list;
        }

        private MatchResults(MatchResults other, string name, object value)
        {
            // A null name adds nothing, and the new value shares the old list unchanged.
            _bindings = name == null ? other._bindings : SingleList.Prepend(new KeyValuePair<string, object>(name, value), other._bindings);
        }

        internal MatchResults Add(string name, object value)
        {
            return Failed ? this : new MatchResults(this, name, value);
        }

        /// <summary>
        /// Returns the value of the first pair in enumeration order whose key matches, or null when
        /// none does. An unbound name and a name bound to null therefore look the same here;
        /// `TryGet` tells them apart.
        /// </summary>
        internal object Get(string name)
        {
            return _bindings.Cast<KeyValuePair<string, object>>().Where(element => name == element.Key).Select(element => element.Value).FirstOrDefault();
        }

        /// <summary>
        /// Both lookups need a succeeded result. On a failed one the list is null and enumerating
        /// it throws.
        /// </summary>
        public bool TryGet(string name, out object result)
        {
            foreach (KeyValuePair<string, object> element in _bindings)
            {
                if (element.Key == name)
                {
                    result = element.Value;
                    return true;
                }
            }
            result = null;
            return false;
        }

        public bool Failed => _bindings == null;

        public bool Succeeded => _bindings != null;
    }
}
