using System;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides additional information about a data column.
	/// </summary>
	[Flags]
    public enum DataColumnDescriptorOptions
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,

		/// <summary>
		/// The associated column allows <see cref="DBNull"/> values.
		/// </summary>
		AllowDBNull = 1,

		/// <summary>
		/// The associated column is not a persisted element of the schema. Instead, this column
		/// is typically a derived or otherwise calculated value.
		/// </summary>
		NotPersisted = 2,

		/// <summary>
		/// The associated column represents a value that is actually non-DB related. This type of column
		/// is typically used in calculations, but is not stored in the backing set of tables.
		/// </summary>
		NotProvided = 4,

		/// <summary>
		/// The associated column does not participate in the natural sorting rules of the
		/// underlying index. This value is typically not used, and is mainly available for
		/// specialized sorting.
		/// </summary>
		NotNaturallySorted = 8,

		/// <summary>
		/// The associated column is ignored when a row is checked (as in the integration tables,
		/// whose files may leave it out), so it allows <see cref="DBNull"/> values.
		/// </summary>
		Ignored = AllowDBNull,

		// The entity files of 018 mark their columns with names of their own; each stands for
		// the options of the columns it marks.
		// Names that mark a column with no flags.
		AllowExternalSet = None,
		AlwaysRetrieve = None,
		AutoNumber = None,
		AutoNumberKey = None,
		CanLookup = None,
		Default = None,
		DisplayOnly = None,
		DoNotIncludeForInsert = None,
		ExcludeFromUpdates = None,
		Fixed = None,
		IncludeInUpdate = None,
		IsIdentifier = None,
		IsPrimaryKey = None,
		IsView = None,
		KeyFieldAutoNumberDisabled = None,
		ListColumn = None,
		Lookup = None,
		NoFlags = None,
		Nothing = None,
		Null = None,
		PersistChanges = None,
		PersistenceIgnored = None,
		PersistOnDataSet = None,
		PersistOnInsertOrUpdate = None,
		PersistValueToDB = None,
		PrimaryGetValueKey = None,
		PrimaryKey = None,
		PrimaryKeyColumn = None,
		Protected = None,
		Read = None,
		ReadWrite = None,
		Required = None,
		Search = None,
		StringId = None,
		Unknown = None,
		Unsafe = None,
		UpdateCallRequired = None,
		Writeable = None,

		// Names that mark a column that allows DBNull.
		AllowDbNull = AllowDBNull,
		AllowNull = AllowDBNull,
		AllowNulls = AllowDBNull,
		Audit = AllowDBNull,
		AutoCreateWithoutDefault = AllowDBNull,
		ForceServerInitialization = AllowDBNull,
		HasDefaultValue = AllowDBNull,
		Identifying = AllowDBNull,
		IgnoreChanges = AllowDBNull,
		IgnoreForUpdate = AllowDBNull,
		IsAutoPopulated = AllowDBNull,
		IsNullable = AllowDBNull,
		IsNullableColumn = AllowDBNull,
		IsUpdateStamp = AllowDBNull,
		MayBeNull = AllowDBNull,
		NoInsert = AllowDBNull,
		NotInDatabase = AllowDBNull,
		NotNull = AllowDBNull,
		Nullable = AllowDBNull,
		PersistOnInsert = AllowDBNull,
		PostBackAllowed = AllowDBNull,
		ReadonlyColumn = AllowDBNull,
		RejectEmptyString = AllowDBNull,
		RestrictedByReadRange = AllowDBNull,
		ServerGenerated = AllowDBNull,
		ServerUpdated = AllowDBNull,
		SubscriptKey = AllowDBNull,
		Volatile = AllowDBNull,

		// Names that mark a column that is not persisted (a read-only or calculated column of the read source).
		BulkCopyIgnored = NotPersisted,
		Calculated = NotPersisted,
		ExpressionColumn = NotPersisted,
		IgnoreForCreate = NotPersisted,
		IsReadOnly = NotPersisted,
		Persisted = NotPersisted,
		ReadOnly = NotPersisted,

		// Names that mark a calculated or joined column of the read source that allows DBNull.
		AllowNullAlways = NotPersisted | AllowDBNull,
		AllowNullOnInsert = NotPersisted | AllowDBNull,
		CalculatedField = NotPersisted | AllowDBNull,
		Computed = NotPersisted | AllowDBNull,
		Immutable = NotPersisted | AllowDBNull,
		NotEditable = NotPersisted | AllowDBNull,
		PrecalculatedExpression = NotPersisted | AllowDBNull,
		Virtual = NotPersisted | AllowDBNull
	}
}
