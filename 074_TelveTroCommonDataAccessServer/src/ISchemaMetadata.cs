using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	public interface ISchemaMetadata
	{
		/// <summary>
		/// Tries to get the table definition for the table with the specified name.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="tableDescriptor">Table definition.</param>
		/// <returns><c>True</c> if the named table is defined in the schema; otherwise <c>False</c>.</returns>
		bool TryGetTableDescriptor(string tableName, out TableDescriptor tableDescriptor);

		/// <summary>
		/// Follows the Try pattern: false means not defined, and the out value is then not
		/// meaningful.
		/// </summary>
		bool TryGetProcedureDescriptor(string procedureName, out ProcedureDescriptor procedureDescriptor);

		/// <summary>
		/// Tries to get the table describing the syntax of a named table type (a table-valued prototype type).
		/// </summary>
		/// <param name="tableTypeName">Name of the table type.</param>
		/// <param name="tableDescriptor">Table type syntax metadata.</param>
		/// <returns><c>True</c> if the named table type is defined in the schema; otherwise <c>False</c>.</returns>
		bool TryGetTableTypeDescriptor(string tableTypeName, out TableDescriptor tableDescriptor);

		/// <summary>
		/// Declared non-null: a table without constraints yields an empty sequence.
		/// </summary>
		[NotNull]
		IEnumerable<ForeignKeyConstraint> GetForeignKeyConstraintsOf(string tableName);

		bool TryGetForeignKeyConstraintByName(string constraintName, out ForeignKeyConstraint constraint);

		IEnumerable<TableDescriptor> AllTableDescriptors { get; }

		IEnumerable<ForeignKeyConstraint> AllForeignKeyConstraints { get; }

		IEnumerable<ProcedureDescriptor> AllProcedures { get; }

		IEnumerable<TableDescriptor> AllTableTypeDescriptors { get; }

		/// <summary>
		/// Names the table a generated column's value comes from.
		/// </summary>
		string GetGeneratedColumnValueSourceTableName(string tableName, string columnName);
	}
}
