using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Contains any specific properties associated with an entity (table).
	/// </summary>
	public interface IEntity
	{
		/// <summary>
		/// Adds any relations defined by this entity, to the given dataset.
		/// </summary>
		/// <param name="ds">The dataset.</param>
		void AddRelations(DataSet ds);

		/// <summary>
		/// Fills the specified data set's schema with an empty version of this entity.
		/// Does not enforce the table module, but does ensure that the table doesn't already
		/// exist within the given dataset.
		/// </summary>
		/// <param name="ds">The data set.</param>
        /// <param name="forceDBNullToTrue">Forces columns having attribute AllowDBNull to true.</param>
		[NotNull]
        DataTable FillSchema(DataSet ds, bool forceDBNullToTrue = false);

		/// <summary>
		/// Fills the specified data set's schema with an empty version of this entity.
		/// Does not enforce the table module, but does ensure that the table doesn't already
		/// exist within the given dataset.
		/// </summary>
		/// <param name="ds">The data set.</param>
		/// <param name="columnsToAdd">Additional columns to command.</param>
		[NotNull]
		DataTable FillSchema(DataSet ds, params DataColumnDescriptor[] columnsToAdd);

		/// <summary>
		/// Fills the specified data table with an empty version of this entity.
		/// Does not enforce the table module, but does ensure that the table doesn't already
		/// exist within the given dataset.
		/// </summary>
		/// <param name="dt">The data table.</param>
        /// <param name="forceDBNullToTrue">Forces columns having attribute AllowDBNull to true.</param>
		void FillSchema([NotNull]DataTable dt, bool forceDBNullToTrue = false);

		/// <summary>
		/// Fills the specified data table with an empty version of this entity.
		/// Does not enforce the table module, but does ensure that the table doesn't already
		/// exist within the given dataset.
		/// </summary>
		/// <param name="dt">The data table.</param>
		/// <param name="columnsToAdd">Additional columns to command.</param>
		void FillSchema([NotNull]DataTable dt, params DataColumnDescriptor[] columnsToAdd);

		/// <summary>
		/// Fills the related table schema into the current dataset.
		/// </summary>
		/// <param name="ds">The dataset.</param>
		/// <param name="tableInfo">The related table info.</param>
		void FillSchema(DataSet ds, RelatedTableInfo tableInfo);

		/// <summary>
		/// Fills the related tables schema into the current dataset.
		/// </summary>
		/// <param name="relatedTables">The related tables.</param>
		/// <param name="ds">The dataset.</param>
		void FillSchema(RelatedTableInfo[] relatedTables, DataSet ds);

		/// <summary>
		/// Gets an empty dataset with the primary table for the entity.
		/// </summary>
		/// <param name="relatedTables">The related tables to use.</param>
		/// <returns>The data set have skeleton table schema.</returns>
		DataSet GetEmpty(string[] relatedTables);

		/// <summary>
		/// Gets an empty dataset with the primary table for the entity.
		/// </summary>
		/// <param name="relatedTables">The related tables to use in schema.</param>
		/// <returns>The dataset that contains the given schema.</returns>
		DataSet GetEmpty(RelatedTableInfo[] relatedTables);

		/// <summary>
		/// Gets an empty dataset with the primary table for the entity.
		/// </summary>
		/// <returns>The dataset that contains the entity's schema.</returns>
		DataSet GetEmpty();

		/// <summary>
		/// Gets whether theis entity has a name in the form "TableName + ID".
		/// </summary>
		bool HasIdentifier { get; }

		/// <summary>
		/// Gets the identifier column name. [.]+ID or empty string ("") if not set.
		/// </summary>
		/// <value>The identifier column name.</value>
		string IdentifierName { get; }

		/// <summary>
		/// Gets whether the changes should be persisted to the database.
		/// </summary>
		bool PersistChanges { get; }

		/// <summary>
		/// Gets the primary key column name. [.]+ID.
		/// </summary>
		/// <value>The primary key column name.</value>
		string PrimaryKeyName { get; }

		/// <summary>
		/// Gets the primary key column names.
		/// </summary>
		/// <value>The primary key column names.</value>
		[NotNull]
		IEnumerable<string> PrimaryKeyColumnNames { get; }

		/// <summary>
		/// Gets the related tables.
		/// </summary>
		/// <value>The related tables.</value>
		RelatedTableEntryCollection RelatedTables { get; }

		/// <summary>
		/// Gets the name of the table this entity defines.
		/// </summary>
		string TableName { get; }

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		DataColumnDescriptorCollection ColumnDescriptors { get; }

		/// <summary>Gets the read source.</summary>
		/// <value>The read source string such as "MyTable JOIN AnotherResource ON ..."</value>
		string ReadSource { get; }

        /// <summary>
        /// If this value is specified, it overrides the primary key entity's given instance
        /// of PrimaryKeyAutoNumber as provided by the model definition.
        /// </summary>
        /// <value>The primary key autonumber override.</value>
        bool? PrimaryKeyAutoNumberOverride { get; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="IEntity"/> is a prototype resource typically used
		/// for fully fixing XML serialization of the schema.
		/// </summary>
		/// <value>
		/// 	<see langword="true" /> if prototype; otherwise, <see langword="false" />.
		/// </value>
		bool IsPrototype { get; }

		/// <summary>
		/// Gets or sets a user-defined query expression, if any. Typically, this value is only non-null if
		/// the entity was created explictly with constuctor explicit IEntityOutput.
		/// The explicit property <see cref="IEntitySupportsReportingJoinOverride.ShouldInnerJoin"/> can
		/// only control the behavior of the property <see cref="QueryExpression"/>, if it is non-null.
		/// </summary>
		Expression QueryExpression { get; }
    }
}
