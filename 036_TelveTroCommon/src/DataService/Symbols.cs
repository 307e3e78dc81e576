using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Common.DataService
{
    #region Symbols

    /// <summary>
    ///     The well-known operator and function symbols used when building expressions.
    /// </summary>
    public static class Symbols
    {
        #region constructors

        /// <summary>
        /// Every constant below goes through Symbol.Intern, so each name maps to one shared Symbol
        /// and callers can compare against these fields directly.
        /// </summary>
        private static Symbol Intern(string name)
        {
            return Symbol.Intern(name);
        }

        #endregion

        #region constants

        /// <summary>
        ///     The TrueTable symbol that relational representation of the <strong>SqlBoolean.True</strong> value.
        /// </summary>
        public static readonly Symbol TrueTable = Intern("TrueTable");

        /// <summary>
        ///     The FalseTable symbol that relational representation of the <strong>SqlBoolean.False</strong> value.
        /// </summary>
        public static readonly Symbol FalseTable = Intern("FalseTable");

        /// <summary>
        ///     The <see cref="Scalar" /> <see cref="Symbol" />.that converts a single record, single column
        ///     table to scalar value
        /// </summary>
        public static readonly Symbol Scalar = Intern("Scalar");

        #region Math Operators

        /// <summary>
        ///     The <see cref="Add" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Add = Intern("+");

        /// <summary>
        ///     The <see cref="Subtract" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Subtract = Intern("-");

        /// <summary>
        ///     The <see cref="Multiply" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Multiply = Intern("*");

        /// <summary>
        ///     The <see cref="Divide" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Divide = Intern("/");

        /// <summary>
        ///     The <see cref="Remainder" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Remainder = Intern("%");

        #endregion

        #region String Manipulation

        /// <summary>
        ///     The <see cref="Case" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Case = Intern("Case");

        /// <summary>
        ///     The <see cref="Coalesce" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Coalesce = Intern("Coalesce");

        /// <summary>
        ///     The <see cref="Collate" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Collate = Intern("Collate");

        /// <summary>
        /// The <see cref="Substring"/> <see cref="Symbol"/>.
        /// </summary>
        public static readonly Symbol Substring = Intern("Substring");

        /// <summary>
        ///     The <see cref="StringIndexOf" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol StringIndexOf = Intern("StringIndexOf");

        /// <summary>
        ///     The <see cref="CharacterCount" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol CharacterCount = Intern("CharacterCount");

        /// <summary>
        ///     The <see cref="Replace" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Replace = Intern("Replace");

        #endregion

        #region Dates

        /// <summary>
        ///     The <see cref="Date" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Date = Intern("Date");

        /// <summary>
        ///     The <see cref="Year" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Year = Intern("Year");

        /// <summary>
        ///     The <see cref="Month" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Month = Intern("Month");

        /// <summary>
        ///     The <see cref="Day" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Day = Intern("Day");

        /// <summary>
        ///     The <see cref="DayOfYear" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol DayOfYear = Intern("DayOfYear");

        /// <summary>
        ///     The <see cref="DayOfWeek" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol DayOfWeek = Intern("DayOfWeek");

        /// <summary>
        ///     The <see cref="Hour" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Hour = Intern("Hour");

        /// <summary>
        ///     The <see cref="Minute" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Minute = Intern("Minute");

        /// <summary>
        ///     The <see cref="Second" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Second = Intern("Second");

        /// <summary>
        ///     The <see cref="AddYears" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddYears = Intern("AddYears");

        /// <summary>
        ///     The <see cref="AddMonths" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddMonths = Intern("AddMonths");

        /// <summary>
        ///     The <see cref="AddDays" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddDays = Intern("AddDays");

        /// <summary>
        ///     The <see cref="AddHours" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddHours = Intern("AddHours");

        /// <summary>
        ///     The <see cref="AddMinutes" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddMinutes = Intern("AddMinutes");

        /// <summary>
        ///     The <see cref="AddSeconds" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol AddSeconds = Intern("AddSeconds");

        /// <summary>
        ///     The <see cref="DateDiffDays" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol DateDiffDays = Intern("DateDiffDays");

        #endregion

        #region Boolean Operators

        /// <summary>
        ///     The <see cref="Equal" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Equal = Intern("=");

        /// <summary>
        ///     The <see cref="NotEqual" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol NotEqual = Intern("!=");

        /// <summary>
        ///     The <see cref="LessThan" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol LessThan = Intern("<");

        /// <summary>
        ///     The <see cref="GreaterThan" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol GreaterThan = Intern(">");

        /// <summary>
        ///     The <see cref="LessThanEqual" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol LessThanEqual = Intern("<=");

        /// <summary>
        ///     The <see cref="GreaterThanEqual" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol GreaterThanEqual = Intern(">=");

        /// <summary>
        ///     The <see cref="And" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol And = Intern("And");

        /// <summary>
        ///     The <see cref="Or" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Or = Intern("Or");

        /// <summary>
        ///     The <see cref="Exists" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Exists = Intern("Exists");

        /// <summary>
        ///     The <see cref="In" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol In = Intern("In");

        /// <summary>
        ///     The <see cref="IsNull" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol IsNull = Intern("IsNull");

        /// <summary>
        ///     The <see cref="Not" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Not = Intern("Not");

        /// <summary>
        ///     The <see cref="Like" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Like = Intern("Like");

        #endregion

        #region Relational Operators

        /// <summary>
        ///     The <see cref="Extend" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Extend = Intern("Extend");

        /// <summary>
        ///     The <see cref="Drop" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Drop = Intern("Drop");

        /// <summary>
        ///     The <see cref="DropAllBut" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol DropAllBut = Intern("DropAllBut");

        /// <summary>
        ///     The <see cref="Join" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Join = Intern("Join");

        /// <summary>
        ///     The <see cref="LeftJoin" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol LeftJoin = Intern("LeftJoin");

        /// <summary>
        ///     The <see cref="RightJoin" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol RightJoin = Intern("RightJoin");

        /// <summary>
        ///     The <see cref="FullOuterJoin" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol FullOuterJoin = Intern("FullOuterJoin");

        /// <summary>
        ///     The <see cref="Union" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Union = Intern("Union");

        /// <summary>
        ///     The <see cref="Restrict" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Restrict = Intern("Restrict");

        /// <summary>
        ///     The <see cref="Rename" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Rename = Intern("Rename");

        /// <summary>
        ///     The <see cref="Redefine" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Redefine = Intern("Redefine");

        /// <summary>
        ///     The <see cref="Prefix" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Prefix = Intern("Prefix");

        /// <summary>
        ///     The <see cref="Quota" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Quota = Intern("Quota");

        /// <summary>
        ///     The <see cref="Limit" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Limit = Intern("Limit");

        /// <summary>
        ///     The <see cref="Ascending" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Ascending = Intern("Ascending");

        /// <summary>
        ///     The <see cref="Descending" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Descending = Intern("Descending");

        /// <summary>
        ///     The <see cref="SummarizeBy" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol SummarizeBy = Intern("SummarizeBy");

        /// <summary>
        ///     The <see cref="Except" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Except = Intern("Except");

        #endregion

        #region Modifying DML

        /// <summary>
        ///     The <see cref="InsertRow" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol InsertRow = Intern("InsertRow");

        /// <summary>
        ///     The <see cref="Insert" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Insert = Intern("Insert");

        /// <summary>
        ///     The <see cref="Delete" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Delete = Intern("Delete");

        /// <summary>
        ///     The <see cref="Update" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Update = Intern("Update");

        #endregion

        #region DML Functions

        /// <summary>
        ///     The <see cref="GetServerDateTime" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol GetServerDateTime = Intern("GetServerDateTime");

        #endregion

        #region Query Literals

        /// <summary>
        ///     The <see cref="Constant" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Constant = Intern("Constant");

        /// <summary>
        ///     The <see cref="Varying" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Varying = Intern("Varying");

        /// <summary>
        ///     The <see cref="Sum" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Sum = Intern("Sum");

        /// <summary>
        ///     The <see cref="Max" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Max = Intern("Max");

        /// <summary>
        ///     The <see cref="Min" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Min = Intern("Min");

        /// <summary>
        ///     The <see cref="Count" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Count = Intern("Count");

        /// <summary>
        ///     The <see cref="Let" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Let = Intern("Let");

        /// <summary>
        ///     The <see cref="ReadQueries" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol ReadQueries = Intern("read-queries");

        /// <summary>
        ///     The <see cref="GetLastIdentityValue" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol GetLastIdentityValue = Intern("get-last-identity-value");

        #endregion

        #region Special operators

        /// <summary>
        ///     The <see cref="Sort" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Sort = Intern("Sort");

        /// <summary>
        ///     The <see cref="Comment" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol Comment = Intern("Comment");

        /// <summary>
        ///     The <see cref="ExecuteLiterally" /> <see cref="Symbol" />.
        /// </summary>
        public static readonly Symbol ExecuteLiterally = Intern("ExecuteLiterally");

        /// <summary>
        ///     The Coerce <see cref="Symbol" /> that represents a type cast.
        /// </summary>
        public static readonly Symbol Coerce = Intern("Coerce");

        #endregion

        #region Internal Symbols

        /// <summary>
        ///     This field contains the collection of query-generating operator names.
        /// </summary>
        public static readonly ICollection<Symbol> QueryProducingOperators = new ReadOnlySymbolCollection(
            Constant, Drop, DropAllBut, Extend, FullOuterJoin, Join, LeftJoin, Limit, Except, Prefix, Quota, Redefine,
            Rename, Restrict, RightJoin, Sort, SummarizeBy, Union, Varying
        );

        /// <summary>
        ///     This field contains the collection of join operator names.
        /// </summary>
        public static readonly ICollection<Symbol> JoinOperators = new ReadOnlySymbolCollection(
            Join, LeftJoin, RightJoin, FullOuterJoin
        );

        /// <summary>
        ///     This field contains the collection of aggregating operator names.
        /// </summary>
        public static readonly ICollection<Symbol> AggregatingOperatorNames = new ReadOnlySymbolCollection(
            Count, Sum, Min, Max
        );

        /// <summary>
        ///     This field contains the collection of scalarizing operator names.
        /// </summary>
        public static readonly ICollection<Symbol> ScalarizingOperatorNames = new ReadOnlySymbolCollection(
            Scalar, Exists, In
        );

        /// <summary>
        ///     This field contains the collection of operator names which require special treatment
        ///     during code generation.
        /// </summary>
        public static readonly ICollection<Symbol> SpecialOperatorNames = new ReadOnlySymbolCollection(
            Comment, Drop, DropAllBut, ExecuteLiterally, Extend, FullOuterJoin, Join, LeftJoin, Let, Limit, Prefix, Quota,
            Redefine, Rename, Restrict, RightJoin, Scalar, Sort, SummarizeBy
        );
        #endregion

        #endregion

        /// <summary>
        /// Keyed by the symbol itself, which lets Contains look up by key instead of scanning.
        /// </summary>
        private class KeyedSymbolCollection : KeyedCollection<Symbol, Symbol> {
            public KeyedSymbolCollection(params Symbol[] values) {
                foreach (Symbol sym in values) {
                    // KeyedCollection throws ArgumentException on a duplicate key, so a symbol
                    // listed twice in a set breaks the static initialisation of Symbols.
                    this.Add(sym);
                }
            }

            #region Overrides of KeyedCollection<Symbol,Symbol>

            /// <summary>
            /// Each item is its own key.
            /// </summary>
            protected override Symbol GetKeyForItem(Symbol item) {
                return item;
            }

            #endregion
        }

        /// <summary>
        /// Wraps the keyed collection so the public operator sets cannot be changed after Symbols
        /// is initialised.
        /// </summary>
        private sealed class ReadOnlySymbolCollection : ICollection<Symbol> {
            public ReadOnlySymbolCollection(params Symbol[] values) {
                // Collections are filled once here; the mutating members below always throw.
                this._keyedCollection = new KeyedSymbolCollection(values);
            }

            #region Implementation of IEnumerable

            /// <summary>
            ///     Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>
            ///     A System.Collections.Generic.IEnumerator`1 that can be used to iterate through the collection.
            /// </returns>
            public IEnumerator<Symbol> GetEnumerator() {
                return this._keyedCollection.GetEnumerator();
            }

            #endregion

            #region Implementation of IEnumerable

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }

            #endregion

            #region Implementation of ICollection<Symbol>

            public void Add(Symbol item) {
                // Read-only: every mutation throws NotSupportedException, which matches IsReadOnly
                // returning true.
                throw new NotSupportedException();
            }

            public void Clear() {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Used to test whether an operator belongs to one of the sets above.
            /// </summary>
            public bool Contains(Symbol item) {
                return this._keyedCollection.Contains(item);
            }

            public void CopyTo(Symbol[] array, int arrayIndex) {
                this._keyedCollection.CopyTo(array, arrayIndex);
            }

            public bool Remove(Symbol item) {
                throw new NotSupportedException();
            }

            public int Count {
                get {
                    return this._keyedCollection.Count;
                }
            }

            public bool IsReadOnly {
                get {
                    return true;
                }
            }

            #endregion

            private readonly KeyedSymbolCollection _keyedCollection;
        }
    }

    #endregion
}
