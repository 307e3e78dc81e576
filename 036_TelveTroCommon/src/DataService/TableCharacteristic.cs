using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Specifies a characteristic of a table.
    /// </summary>
    public abstract class TableCharacteristic
    {
        protected TableCharacteristic()
        {
        }
    }

    /// <summary>
    /// Characteristic listing the columns of an index on a temporary table, in the given order.
    /// </summary>
    public class Index : TableCharacteristic
    {
        public Index(params FieldReference[] columns) : this((ICollection<FieldReference>) columns)
        {
        }

        public Index(ICollection<FieldReference> columns)
        {
            // The column list is copied, so later changes to the caller's collection do not alter
            // the index.
            Columns = new ReadOnlyCollection<FieldReference>(CopyAndValidateIndexColumns(columns));
        }

        /// <summary>
        /// Keeps the original order and rejects duplicates, naming every repeat; a null collection
        /// throws on reading Count.
        /// </summary>
        internal static List<FieldReference> CopyAndValidateIndexColumns(ICollection<FieldReference> columns)
        {
            List<FieldReference> list = new List<FieldReference>(columns.Count);
            SingleList repeated = SingleList.EmptyList;
            foreach (FieldReference fr in columns)
            {
                // List.Contains is linear, so validation is quadratic in the number of columns,
                // which is acceptable for short index lists.
                if (list.Contains(fr))
                {
                    // A column listed three times is pushed twice, so it appears twice in the
                    // error message.
                    SingleList.Push(fr, ref repeated);
                }
                list.Add(fr);
            }
            if (!(repeated.IsEmpty()))
            {
                throw new ArgumentException("These columns appeared more than once in the column list: " + repeated.ToSeparatedList(", "), "columns");
            }
            return list;
        }

        public IList<FieldReference> Columns { get; private set; }
    }

    /// <summary>
    /// Specifies that the given collection of columns is a key, i.e.,
    /// a unique identification of the rows based only on the given
    /// columns.
    /// 
    /// Note that any primary key is presumed to impose a uniqueness
    /// constraint; but a key imposes no implicit primary key constraint.
    /// </summary>
    public class Key : Index
    {
        public Key(params FieldReference[] columns) : base(columns)
        {
        }

        public Key(ICollection<FieldReference> columns) : base(columns)
        {
        }
    }

    /// <summary>
    /// Specifies that the given collection of columns is a primary key.
    /// </summary>
    public class PrimaryKey : Key
    {
        public PrimaryKey(params FieldReference[] columns) : base(columns)
        {
        }

        public PrimaryKey(ICollection<FieldReference> columns) : base(columns)
        {
        }
    }

    /// <summary>
    /// Specifies that the given column is read-only.
    /// </summary>
    public class ReadOnlyColumn : TableCharacteristic
    {
        public ReadOnlyColumn(FieldReference column)
        {
            Column = column;
        }

        public FieldReference Column { get; private set; }
    }

    /// <summary>
    /// Specifies that the given column assigns unique identifiers to rows across the
    /// table, and that these values are read-only.
    /// </summary>
    public class IdentityColumn : ReadOnlyColumn
    {
        public IdentityColumn(FieldReference column) : base(column)
        {
        }
    }

    /// <summary>
    /// Specifies that the given column is assigned the given expression as its default value.
    /// No other expression is legal for defining the value of the column.
    /// </summary>
    public class DefaultColumnValue : TableCharacteristic
    {
        public DefaultColumnValue(FieldReference column, Expression valueExpression)
        {
            Column = column;
            ValueExpression = valueExpression;
        }

        public FieldReference Column { get; private set; }

        public Expression ValueExpression { get; private set; }
    }

    /// <summary>
    /// Specifies the collation to be used for the given column.  Collations are MS SQL'isms
    /// that determine (for Unicode strings) such things as the locale to be used for comparisons,
    /// and whether comparisons should be case-sensitive or not.
    /// </summary>
    public class ColumnCollation : TableCharacteristic
    {
        /// <param name="column">
        /// The column in question.
        /// </param>
        /// <param name="collationName">
        /// Suggested: "Latin1_General_CI_AI".  MSDN has additional information on the format and semantics of collation names.
        /// </param>
        public ColumnCollation(FieldReference column, string collationName)
        {
            // A single quote is rejected, presumably because the name is placed into SQL text; a
            // null name throws a NullReferenceException here.
            if (collationName.Contains("'"))
            {
                throw new ArgumentOutOfRangeException("collationName", "Bad collation name.");
            }
            Column = column;
            CollationName = collationName;
        }

        public FieldReference Column { get; private set; }

        public string CollationName { get; private set; }
    }
}
