using System;
using System.Data;
using System.Data.SqlTypes;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// Provides methods to convert a collection of shared generic SQL data parameters to local SQL server data types.
	/// </summary>
	internal static class ConvertDataParameter
	{
		/// <summary>
		/// Converts the specified <paramref name="p"/> to an <see cref="SqlString"/>.
		/// </summary>
		/// <param name="p">The <see cref="IDbDataParameter"/> to convert.</param>
		/// <returns>The <see cref="SqlString"/> result.</returns>
		public static SqlString ToSqlString(IDbDataParameter p)
		{
			// A value that is neither null, DBNull, SqlString nor string makes the cast throw
			// InvalidCastException.
			if (p.Value is SqlString)
			{
				return (SqlString)p.Value;
			}

			// DBNull.Value is not null, so it is checked here as well.
			if (p.Value == null || p.Value is DBNull)
			{
				return SqlString.Null;
			}

			return new SqlString((string)p.Value);
		}

		/// <summary>
		/// Converts the specified <paramref name="p"/> to an <see cref="SqlDateTime"/>.
		/// </summary>
		/// <param name="p">The <see cref="IDbDataParameter"/> to convert.</param>
		/// <returns>The <see cref="SqlDateTime"/> result.</returns>
		public static SqlDateTime ToSqlDateTime(IDbDataParameter p)
		{
			// A value that is neither null, DBNull, SqlDateTime nor DateTime throws; dates outside
			// SqlDateTime's range throw in the constructor.
			if (p.Value is SqlDateTime)
			{
				return (SqlDateTime)p.Value;
			}

			if (p.Value == null || p.Value is DBNull)
			{
				return SqlDateTime.Null;
			}

			return new SqlDateTime((DateTime)p.Value);
		}
	}
}
