/*
 * Turns a column symbol into the SQL text of a scalar column reference, quoting the column name
 * and optionally prefixing a correlation name, and keeps the symbol as ColumnName.
 */
using TelveTro.Common.DataService;
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    public class ColumnReferenceSqlTextGenerator : ScalarSqlTextGenerator
    {
        public ColumnReferenceSqlTextGenerator(Symbol columnName, CommonScalarType type, string correlationName = null)
            : base(0, ToSqlReferenceFragment(columnName, correlationName), type)
        {
            ColumnName = columnName;
        }

        /// <summary>
        /// For example, with correlation name t1 the result is t1, a dot, then the quoted column
        /// name; the correlation name itself is not quoted.
        /// </summary>
        private static string ToSqlReferenceFragment(Symbol columnName, string correlationName)
        {
            if (correlationName == null) return SqlCompiler.ToQuotedSqlIdentifier(columnName.Name);
            return correlationName + "." + SqlCompiler.ToQuotedSqlIdentifier(columnName.Name);
        }

        public Symbol ColumnName
        {
            get; private set;
        }
    }
}
