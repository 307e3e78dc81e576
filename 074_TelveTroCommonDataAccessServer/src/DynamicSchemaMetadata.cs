using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Metadata providing information about the dynamically added tables on top
	/// of a base schema.
	/// </summary>
	public class DynamicSchemaMetadata : ISchemaMetadata
	{
		private readonly ConcurrentDictionary<string, TableDescriptor> _tableDescriptors =
			new ConcurrentDictionary<string, TableDescriptor>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicSchemaMetadata"/> class.
		/// </summary>
		/// <param name="baseSchema">The base schema.</param>
		public DynamicSchemaMetadata(ISchemaMetadata baseSchema)
		{
			if (baseSchema == null)
				throw new ArgumentNullException("baseSchema");
			BaseSchema = baseSchema;
		}

		/// <summary>
		/// Gets the underlying schema.
		/// </summary>
		/// <value>The base schema.</value>
		public ISchemaMetadata BaseSchema { get; private set; }

		/// <summary>
		/// Gets all table descriptors.
		/// </summary>
		/// <value>The table descriptors.</value>
		public IEnumerable<TableDescriptor> AllTableDescriptors
		{
			get
			{
				// Base tables come first, so a name present in both would be listed twice;
				// AddTableDescriptor refuses names the base schema already has, which keeps this
				// from happening.
				return BaseSchema.AllTableDescriptors.Concat(_tableDescriptors.Values);
			}
		}

		/// <summary>
		/// Gets all foreign key constraints.
		/// </summary>
		/// <value>The foreign key constraints.</value>
		public IEnumerable<ForeignKeyConstraint> AllForeignKeyConstraints
		{
			get
			{
				// Dynamic tables never contribute constraints, so only the base schema's
				// constraints are reported.
				return BaseSchema.AllForeignKeyConstraints;
			}
		}

		/// <summary>
		/// Gets all procedures.
		/// </summary>
		/// <value>The procedures.</value>
		public IEnumerable<ProcedureDescriptor> AllProcedures
		{
			get
			{
				return BaseSchema.AllProcedures;
			}
		}

		/// <summary>
		/// Gets all table type descriptors.
		/// </summary>
		/// <value>The table type descriptors.</value>
		public IEnumerable<TableDescriptor> AllTableTypeDescriptors
		{
			get
			{
				return BaseSchema.AllTableTypeDescriptors;
			}
		}

		/// <summary>
		/// Determines the source for a generated column value.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>
		/// The name of the table row from which to retrieve the column value, or <c>null</c>
		/// if the column is not a generated column.
		/// </returns>
		public string GetGeneratedColumnValueSourceTableName(string tableName, string columnName)
		{
			TableDescriptor tableDescriptor;
			// A dynamic table shadows the base lookup here, while TryGetTableDescriptor checks the
			// base first; the two only agree because AddTableDescriptor rejects names the base
			// already knows.
			if (!_tableDescriptors.TryGetValue(tableName, out tableDescriptor))
				return BaseSchema.GetGeneratedColumnValueSourceTableName(tableName, columnName);

			// A dynamic table has at most one generated column: the autonumber column if set,
			// otherwise the unique identifier column. The comparison is ordinal, so column names
			// must match in case exactly.
			return columnName.Equals(tableDescriptor.AutoNumColumnName ?? tableDescriptor.UniqueIdentifierColumnName, StringComparison.Ordinal)
				       ? tableName
				       : null;
		}

		/// <summary>
		/// Tries to get the table descriptor for the specified table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="tableDescriptor">The table descriptor.</param>
		/// <returns>True if the descriptor was found.</returns>
		public bool TryGetTableDescriptor(string tableName, out TableDescriptor tableDescriptor)
		{
			// The base schema wins when both hold the name; the dynamic dictionary is consulted
			// only on a base miss.
			return BaseSchema.TryGetTableDescriptor(tableName, out tableDescriptor)
				|| _tableDescriptors.TryGetValue(tableName, out tableDescriptor);
		}

		/// <summary>
		/// Tries to get the procedure descriptor for the specified procedure.
		/// </summary>
		/// <param name="procedureName">Name of the procedure.</param>
		/// <param name="procedureDescriptor">The procedure descriptor.</param>
		/// <returns>True if the descriptor was found.</returns>
		public bool TryGetProcedureDescriptor(string procedureName, out ProcedureDescriptor procedureDescriptor)
		{
			return BaseSchema.TryGetProcedureDescriptor(procedureName, out procedureDescriptor);
		}

		/// <summary>
		/// Tries to get the table type descriptor for the specified table type.
		/// </summary>
		/// <param name="tableTypeName">Name of the table type.</param>
		/// <param name="tableDescriptor">The table type descriptor.</param>
		/// <returns>True if the descriptor was found.</returns>
		public bool TryGetTableTypeDescriptor(string tableTypeName, out TableDescriptor tableDescriptor)
		{
			return BaseSchema.TryGetTableTypeDescriptor(tableTypeName, out tableDescriptor);
		}

		/// <summary>
		/// Gets all foreign key constraints on the specified table's columns.
		/// </summary>
		/// <param name="tableName">The name of the table whose foreign key
		/// constraints are to be considered.</param>
		/// <returns>An enumeration of every foreign key constraint attached to
		/// one of the specified table's columns.</returns>
		public IEnumerable<ForeignKeyConstraint> GetForeignKeyConstraintsOf(string tableName)
		{
			// Dynamic tables are treated as having no foreign keys, so the depth sort always
			// places them at depth 1 unless the base schema references them.
			if (_tableDescriptors.ContainsKey(tableName))
				return Enumerable.Empty<ForeignKeyConstraint>();

			return BaseSchema.GetForeignKeyConstraintsOf(tableName);
		}

		/// <summary>
		/// Tries to get the foreign key constraint with a particular name.
		/// </summary>
		/// <param name="constraintName">Name of the constraint.</param>
		/// <param name="constraint">The foreign key constraint.</param>
		/// <returns>True if the constraint was found.</returns>
		public bool TryGetForeignKeyConstraintByName(string constraintName, out ForeignKeyConstraint constraint)
		{
			return BaseSchema.TryGetForeignKeyConstraintByName(constraintName, out constraint);
		}

		/// <summary>
		/// Adds a dynamic table descriptor to the database metadata.
		/// </summary>
		/// <param name="td">The table descriptor.</param>
		public void AddTableDescriptor(TableDescriptor td)
		{
			TableDescriptor existingDescriptor;
			bool success = false;
			// A name known to the base schema leaves success false and throws the same "already
			// exists" error as a duplicate dynamic name.
			if (!BaseSchema.TryGetTableDescriptor(td.Name, out existingDescriptor))
				success = _tableDescriptors.TryAdd(td.Name, td);
			if (!success)
			{
				throw new InvalidOperationException(string.Format(
					               CultureInfo.InvariantCulture,
					               "The table descriptor for {0} could not be added because one already exists.",
					               td.Name));
			}
		}

		/// <summary>
		/// Removes a dynamic table descriptor from the database metadata.
		/// </summary>
		/// <param name="tableName">Name of the table to remove.</param>
		public void RemoveTableDescriptor(string tableName)
		{
			TableDescriptor td;
			// Removing a name that is absent, or that belongs to the base schema, is silently
			// ignored.
			_tableDescriptors.TryRemove(tableName, out td);
		}
	}
}
