/*
 * Describes a table as a heading that maps column symbols to CommonScalarType values, plus an
 * optional list of keys, each of which is a list of column symbols. InferTypeForDataTable builds
 * one from a DataTable: it infers each column's type through
 * CommonScalarType.InferTypeForDataColumn and gathers keys from the primary key and the unique
 * constraints.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
    public class CommonTableType : ICommonType
    {
        /// <summary>
        /// Null when no keys were passed; otherwise each key is copied into its own list during
        /// construction.
        /// </summary>
        [CanBeNull]
        public readonly IList<IList<Symbol>> Keys;

        public static CommonTableType EmptyHeadingInstance
        {
            get; private set; }

        /// <summary>
        /// A shared instance with no columns and null Keys.
        /// </summary>
        static CommonTableType()
        {
            EmptyHeadingInstance = new CommonTableType(new Dictionary<Symbol, CommonScalarType>());
        }
        
        /// <summary>
        /// Ordered by Symbol rather than by source column order. The constructor's Add throws on a
        /// duplicate column symbol.
        /// </summary>
        private readonly SortedDictionary<Symbol, CommonScalarType> _heading = new SortedDictionary<Symbol, CommonScalarType>();

        public CommonTableType(IEnumerable<KeyValuePair<Symbol, CommonScalarType>> valuePairs, IEnumerable<IEnumerable<Symbol>> keys = null)
        {
            foreach (var pair in valuePairs)
            {
                _heading.Add(pair.Key, pair.Value);
            }
            if (keys != null)
            {
                Keys = keys.Select(key => (IList<Symbol>) key.ToList()).ToList();
            }
        }

        public static CommonTableType InferTypeForDataTable(DataTable model)
        {
            var keys = new List<IEnumerable<Symbol>>();
            // The primary key always goes first; a table without one adds an empty key, which
            // declares no primary key. The unique constraint backing the primary key is not
            // listed again.
            keys.Add(model.PrimaryKey
                .Select(dc => Symbol.Intern(dc.ColumnName))
                .ToArray());
            keys.AddRange(model
                .Constraints
                .OfType<UniqueConstraint>()
                .Where(key => !key.IsPrimaryKey)
                .Select(key => key.Columns
                    .Select(dc => Symbol.Intern(dc.ColumnName))
                    .ToArray()));
            // Column types are inferred one column at a time, and each may scan every row of the
            // table.
            return new CommonTableType(model
                .Columns
                .Cast<DataColumn>()
                .Select(c => new { Column = c, Name = Symbol.Intern(c.ColumnName) })
                .Select(a => new { Column = a, Type = CommonScalarType.InferTypeForDataColumn(model, a.Column) })
                .Select(a => new KeyValuePair<Symbol, CommonScalarType>(a.Column.Name, a.Type)),
                keys);
        }

        public IDictionary<Symbol, CommonScalarType> Heading
        {
            get { return _heading; }
        }
    }
}
