using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Describes a table in the database, including its columns and keys.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{Name}")]
	public sealed class TableDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableDescriptor"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The table model type.</param>
		/// <param name="columns">Information about the columns.</param>
		/// <param name="keys">The table's superkeys.</param>
		/// <param name="autoNumColumnName">Name of the column with its
		/// value automatically generated.</param>
		/// <param name="uniqueIdentifierColumnName">Name of the column with its
		/// value automatically generated from a <see cref="Guid"/>.</param>
		public TableDescriptor(string name, TableType type, IEnumerable<ColumnDescriptor> columns, IEnumerable<IEnumerable<string>> keys, string autoNumColumnName, string uniqueIdentifierColumnName)
		{
			Name = name;
			Type = type;
			Columns = new KeyedColumnDescriptorCollection(columns);
			// Each key is copied into its own list, so later changes to the caller's sequences do
			// not reach the descriptor.
			Keys = keys.Select(key => (IList<string>)key.ToList()).ToList();
			AutoNumColumnName = autoNumColumnName;
			UniqueIdentifierColumnName = uniqueIdentifierColumnName;
		}

		/// <summary>
		/// The name of the table.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709", MessageId = "Member", Justification = "Name is not Symbol *yet*.")]
		[DataMember(Order = 1)]
		public readonly string Name;

		/// <summary>
		/// The table's row model type.
		/// </summary>
		[DataMember(Order = 2)]
		public readonly TableType Type;

		/// <summary>
		/// A descriptor for each column on the table accessible to the application.
		/// </summary>
		[DataMember(Order = 3)]
		public readonly KeyedColumnDescriptorCollection Columns;

		/// <summary>
		/// A collection of lists of columns that uniquely identify a row on the table.
		/// </summary>
		[DataMember(Order = 4)]
		public readonly IList<IList<string>> Keys;

		/// <summary>
		/// The name of the column with its value generated from a database sequence.
		/// </summary>
		[CanBeNull]
		[DataMember(Order = 5, EmitDefaultValue = false)]
		public readonly string AutoNumColumnName;

		/// <summary>
		/// The name of the column with its value generated from a <see cref="Guid"/>.
		/// </summary>
		[CanBeNull]
		[DataMember(Order = 6, EmitDefaultValue = false)]
		public readonly string UniqueIdentifierColumnName;

		/// <summary>
		/// Determines whether the specified collection of column names includes all of the columns in at least one of the table's keys.
		/// </summary>
		/// <param name="proposedKeyColumnNames">The column names.</param>
		/// <returns><c>true</c> if the specified collection includes all columns in at least one key; otherwise, <c>false</c>.</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1309", MessageId = "System.String.CompareTo(System.String)", Justification = "That's not a method call on a string.")]
		public bool HasSuperKey(IEnumerable<string> proposedKeyColumnNames)
		{
			// An existing collection is used as given; any other sequence is materialized once, so
			// it is not enumerated again for every key.
			var proposedKeyColumnNameCollection = proposedKeyColumnNames as ICollection<string> ?? proposedKeyColumnNames.ToArray();
			// A key matches when none of its columns is missing from the proposal. For keys {A}
			// and {B,C}, the proposal {B,C,D} matches; the proposal {B} does not. With no keys
			// this is always false.
			return Keys.Any(key => !key.Except(proposedKeyColumnNameCollection).Any());
		}

		/// <summary>
		/// Projects an entity's table descriptor into the table type the data service expects.
		/// </summary>
		/// <param name="tableDescriptor">The table descriptor.</param>
		/// <returns>The corresponding table type.</returns>
		public static implicit operator CommonTableType(TableDescriptor tableDescriptor)
		{
			return new CommonTableType(
				tableDescriptor.Columns.Select(c => new KeyValuePair<Symbol, CommonScalarType>(Symbol.Intern(c.Name), c.Type)),
				tableDescriptor.Keys.Select(k => k.Select(c => Symbol.Intern(c))));
		}
	}
}
