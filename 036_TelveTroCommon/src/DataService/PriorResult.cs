using System.Collections.Generic;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Similar to a <see cref="Subquery"/>: exposes an intermediate relation that can be referenced
    /// by subsequent parts of a query.
    /// </summary>
    public class PriorResult
    {
        /// <summary>
        /// Columns is kept as given, not copied, so a lazy or mutable sequence is seen as it is
        /// when Columns is read.
        /// </summary>
        public PriorResult(string tableName, IEnumerable<FieldReference> columns)
        {
            TableName = tableName;
            Columns = columns;
        }

        public override string ToString()
        {
            // ToString lists the columns separated by single spaces after the table name, in
            // parenthesised list form.
            return StringFormatter.Format("(PriorResult {0} {1})", TableName, StringTools.ToSeparatedList(Columns, " "));
        }

        public string TableName { get; private set; }

        public IEnumerable<FieldReference> Columns { get; private set; }
    }
}
