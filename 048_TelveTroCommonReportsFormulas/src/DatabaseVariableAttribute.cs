/*
 * Defines an attribute that ties a formula variable name to a database table and column, with its
 * SQL type and an optional culture-dependent default-text function. A class may carry several of
 * these attributes. The order index is fixed at 0, and OtherInfo returns the attribute itself.
 */
using System;
using System.Globalization;
using System.Data;

namespace TelveTro.Common.Reports.Formulas
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class DatabaseVariableAttribute : VariableAttribute
	{
		public DatabaseVariableAttribute(string variableName, string tableName, string columnName, SqlDbType dataType) : 
			this(variableName, tableName, columnName, dataType, null) { }

		public DatabaseVariableAttribute(string variableName, string tableName, string columnName, SqlDbType dataType,
			Func<CultureInfo, string> getCoalesceDefault) : base(variableName, 0)
		{
			// An empty string is rejected just like null, and both cases throw
			// ArgumentNullException.
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException("tableName");
			}

			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentNullException("columnName");
			}

			TableName = tableName;
			ColumnName = columnName;
			DataType = dataType;
			GetCoalesceDefault = getCoalesceDefault;
		}

		public override object OtherInfo => this;

		public string TableName { get; private set; }

		public string ColumnName { get; private set; }

		public SqlDbType DataType { get; private set; }

		public Func<CultureInfo, string> GetCoalesceDefault { get; private set; }
	}
}
