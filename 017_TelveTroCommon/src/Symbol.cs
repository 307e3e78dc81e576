using System;
using System.Collections.Concurrent;
using System.Threading;
using JetBrains.Annotations;

namespace TelveTro.Common {
    /// <summary>
    /// Represents a symbol (also known as an atom).  A symbol is an identifier which evaluates to itself (i.e. <c>Equals(Symbol.Find("foo"), Symbol.Find("foo"))</c>
    /// is true).  This implementation also allows for unintered symbols via <see cref="CreateUninterned"/> and <see cref="Generate"/>.  Interned symbols prefer faster
    /// compare operations, while uninterned symbols optimize for the upper bounds of operations on the symbols.
    /// </summary>
    /// <example>This example shows how to create an interned symbol.
    /// <code>
    /// var internedSym = Symbol.Intern("foo");  //interned symbols are "faster" comparisons
    /// </code>
    /// </example>
    /// <example>This example shows how to create an uninterned symbol.
    /// <code>
    /// var strSym = Symbol.CreateUninterned("foo");  //a symbol where the programmer can control the printed representation
    /// var genSym = Symbol.Generate();  //a symbol where we don't really care what the value is (eg. a unique missing value)
    /// </code>
    /// </example>
    public class Symbol : IComparable<Symbol> {
        /// <summary>
        /// Is the symbol interned at this time?
        /// </summary>
        public bool Interned {
            // Id 0 marks interned symbols. Uninterned ids start at 1, because the counter is
            // incremented from 0 before use.
            get { return _id == 0; }
        }

        public readonly string Name;
        private readonly int _id;
        /// <summary>
        /// One counter is shared by Generate and CreateUninterned, and it is only changed through
        /// Interlocked.
        /// </summary>
        private static int _uninternedSymbolCounter;
        /// <summary>
        /// Keys compare ordinally. Nothing in this class removes an entry, so interned symbols last
        /// for the process lifetime.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Symbol> _symbolTable = new ConcurrentDictionary<string, Symbol>();

        /// <summary>
        /// Generate a unique <see cref="Symbol"/> value.
        /// </summary>
        /// <param name="prefix">An optional prefix to be used when printing a generated symbol.</param>
        /// <returns>A new generated <see cref="Symbol"/> value.</returns>
        [NotNull]
        public static Symbol Generate(string prefix = "G") {
            int newId = GetUninternedSymbolId();
            // The id is part of the name. The third uninterned symbol made, with the default
            // prefix, is named "G3". Numbers can skip because CreateUninterned uses the same
            // counter.
            return new Symbol(prefix + newId, newId);
        }

        /// <summary>
        /// Create a new uninterned symbol without enduring the overhead of having the symbol interned
        /// and included in some global lookup table.
        /// </summary>
        /// <param name="name">The string to use when reporting the symbol.</param>
        /// <returns>A new uninterned <see cref="Symbol"/> value</returns>
        [NotNull]
        public static Symbol CreateUninterned(string name) {
            int newId = GetUninternedSymbolId();
            // Names may repeat. Two uninterned symbols with the same name are distinct objects and
            // differ by id.
            return new Symbol(name, newId);
        }

        /// <summary>
        /// Create a new interned symbol, or find the symbol already associated with the value specified by <c>name</c>.
        /// </summary>
        /// <param name="name">The value to use when identifying the tag (should generally be a <see cref="System.String"/> and the unique
        /// label associated with the symbol).</param>
        /// <returns>The <see cref="Symbol"/> object associated with the value specified by <c>name</c>.
        /// If the value has been used already in a package symbol, the existing value is returned, otherwise,
        /// the newly created symbol is returned.</returns>
        [NotNull]
        public static Symbol Intern(string name) {
            // Under contention the factory may run more than once, but only one Symbol is stored
            // and returned to every caller.
            return _symbolTable.GetOrAdd(name, n => new Symbol(n, 0));
        }

        /// <summary>
        /// Only interned symbols can be found; this never creates one and returns null when the
        /// name is absent.
        /// </summary>
        public static Symbol Find(string name) {
            if (_symbolTable.TryGetValue(name, out var sym)) {
                return sym;
            }
            return null;
        }

        /// <returns>The string view of the symbol -- the value used to create the symbol originally.
        /// <para/>
        /// Uninterned symbols are prefixed with "#:" so that they can be distinguished from interned symbols.</returns>
        public override string ToString() {
            if (Interned) {
                return Name;
            }
            // Example: the first Generate() prints as "#:G1".
            return "#:" + Name;
        }

        private Symbol(string name, int id) {
            Name = name;
            _id = id;
        }

        private static int GetUninternedSymbolId() {
            int newId = Interlocked.Increment(ref _uninternedSymbolCounter);
            // After int.MaxValue increments the counter wraps negative. Throwing here keeps a
            // negative id from being handed out.
            if (newId < 0) {
                throw new InvalidOperationException("Internal error: Too many uninterned symbols generated. Please restart the program.");
            }

            return newId;
        }

        #region Object Overrides

        /// <summary>
        /// Equals is not overridden, so equality is by reference. Adding the id spreads uninterned
        /// symbols that share a name.
        /// </summary>
        public override int GetHashCode() {
            return Name.GetHashCode() + 1 + _id;
        }

        #endregion

        #region IComparable<Symbol> Members

        /// <summary>
        /// Compares this Symbol to another object.
        /// </summary>
        /// <param name="other">The object to compare this symbol to.</param>
        /// <returns>A signed integer that indicates the relative position of
        /// this object in the sort order.  A natural ordering for both
        /// interned and uninterned symbols is defined.  If this object comes before
        /// the other object, it returns -1.  If this object comes after the other,
        /// it returns 1.  Otherwise, 0.</returns>
        public int CompareTo(Symbol other) {
            if (other == null) {
                return 1; // we cannot ever be null
            }
            if (ReferenceEquals(this, other)) {
                return 0;
            }
            // Order: interned before uninterned, then by ordinal name, then by id. Example: a, b,
            // #:a (id 1), #:a (id 2).
            if (Interned) {
                if (!other.Interned) {
                    return -1; // interned symbols before uninterned
                }
            }
            else if (other.Interned) {
                return 1;  // uninterned after interned
            }

            int compareNames = String.Compare(Name, other.Name, StringComparison.Ordinal);

            // Two interned symbols with equal names are the same object and were already matched
            // by the reference check, so only uninterned ones need the id tie-break.
            if (!Interned && (0 == compareNames)) {
                return _id.CompareTo(other._id);
            }

            return compareNames;
        }
        #endregion
    }
}
