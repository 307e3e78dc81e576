namespace TelveTro.Common.DataService
{
    using System;
    using System.Data;
    using System.Linq;

    using JetBrains.Annotations;

    /// <summary>
    /// Defines extension methods to the <see cref="DataSet"/> and <see cref="DataTable"/> classes
    /// </summary>
    public static class DataSetExpressionExtensions
    {
        /// <summary>
        /// Determines whether the data set contains all of the specified <paramref name="entities"/>.
        /// </summary>
        public static bool Contains(this DataSet dataSet, params IEntity?[] entities)
        {
            if (dataSet == null)
            {
                throw new ArgumentNullException(nameof(dataSet));
            }

            // A null entity makes the result false instead of throwing, and an empty array gives
            // true.
            return entities.All(x => x != null && dataSet.Tables.Contains(x.TableName));
        }

        /// <summary>
        /// Determines whether the <paramref name="table"/> contains all of the specified <paramref name="names"/>.
        /// </summary>
        public static bool Contains([CanBeNull] this DataTable? table, params FieldReference[] names)
        {
            // A null table gives false; an empty names array gives true for any table that is not
            // null.
            return table != null && names.All(x => table.Columns.Contains(x.Name));
        }
    }
}
