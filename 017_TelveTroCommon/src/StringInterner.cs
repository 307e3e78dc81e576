/*
 * Returns one shared instance per distinct string value, so equal strings passed through Intern
 * become the same reference; null and empty skip the pool.
 */
using System.Collections.Generic;

namespace TelveTro.Common {
    public class StringInterner {
        public string Intern(string str) {
            if (str == null) {
                return null;
            }
            if (str.Length == 0) {
                return string.Empty;
            }
            // The first instance added becomes canonical: two separate "abc" strings both return
            // the first one stored.
            if (_internPool.TryGetValue(str, out var interned)) {
                return interned;
            }
            _internPool.Add(str, str);
            return str;
        }

        private readonly Dictionary<string, string> _internPool = new Dictionary<string, string>();
    }
}
