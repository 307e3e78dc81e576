using System;
using System.Collections.Generic;
using System.Diagnostics;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// An entity applicable for a temporary table we create.
	/// </summary>
	public class TemporaryTableEntity : CommonEntityBase
	{
		private readonly string _tableName;
		private readonly IDataAccessProvider _accessProvider;
		private readonly DataColumnDescriptorCollection _columnDescriptors;
		private readonly string _primaryKeyName;
		private readonly bool _autonumPrimaryKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="TemporaryTableEntity"/> class.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="accessProvider">The access provider.</param>
		/// <param name="primaryKey">The primary key.</param>
		/// <param name="autonumPrimaryKey">if set to <c>true</c> [autonum primary key].</param>
		/// <param name="columnDescriptors">The column descriptors.</param>
		public TemporaryTableEntity(string tableName, IDataAccessProvider accessProvider, IList<string> primaryKey, bool autonumPrimaryKey, DataColumnDescriptorCollection columnDescriptors)
		{
			_tableName = tableName;
			_accessProvider = accessProvider;
			_columnDescriptors = columnDescriptors;

			// Only a single-column key gets a name; composite keys leave the name empty and must
			// not be autonumbered.
			if (primaryKey.Count == 1)
			{
				_primaryKeyName = primaryKey[0];
				_autonumPrimaryKey = autonumPrimaryKey;
			}
			else
			{
				_primaryKeyName = string.Empty;
				// Trace.Assert reports a failure rather than throwing, so construction may still
				// continue with autonumbering turned off.
				Trace.Assert(!autonumPrimaryKey);
			}
		}

		/// <summary>
		/// Gets the primary key auto number override.
		/// </summary>
		/// <value>The primary key auto number override.</value>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// The result is never null, so it always overrides the default instead of deferring to
			// it.
			get { return _autonumPrimaryKey; }
		}

		/// <summary>
		/// Gets the read source.
		/// </summary>
		/// <value>The read source.</value>
		public override string ReadSource
		{
			get { return _tableName; }
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get { return _columnDescriptors; }
		}

		/// <summary>
		/// Creates the business entity.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>The entity for the specified table.</returns>
		public override IEntity CreateBusinessEntity(string tableName)
		{
			IEntity result;
			// Entity lookup goes through the access provider, so any table it knows can be
			// resolved, not only this temporary one.
			if (_accessProvider.TryGetEntity(tableName, out result))
				return result;
			throw new ArgumentOutOfRangeException("tableName");
		}

		/// <summary>
		/// Gets a value indicating whether to persist changes to this entity.
		/// </summary>
		/// <value><c>true</c> if persist changes; otherwise, <c>false</c>.</value>
		public override bool PersistChanges
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the name of the primary key.
		/// </summary>
		/// <value>The name of the primary key.</value>
		public override string PrimaryKeyName
		{
			get { return _primaryKeyName; }
		}

		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public override string TableName
		{
			get { return _tableName; }
		}
	}
}
