using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Helper that can merge keys from proposed changes and existing rows in the bag
	/// that is about to be tested for constraint violations.
	/// This allows the developer to refer to parent items
	/// regardless of if the key is found in existing rows, or in a proposed change.
	/// </summary>
	internal class IntegrityContraintKeyBagHelper
	{
		/// <summary>
		/// Key column read from every row passed to AddKeys; each value must be a boxed int or the
		/// casts below throw.
		/// </summary>
		private readonly string _keyColumnName;

		public IntegrityContraintKeyBagHelper([NotNull] string keyColumnName)
		{
			_keyColumnName = keyColumnName;
			ExistingRowKeys = new HashSet<int>();
			NewRows = new List<DataRow>();
		}

		/// <summary>
		/// Gets or sets the keys from existing rows
		/// </summary>
		private HashSet<int> ExistingRowKeys { get; set; }

		/// <summary>
		/// Gets or sets the keys in the new rows.
		/// This is just a row because it can wait until we need to parse it
		/// until we read the Keys property.
		/// </summary>
		private List<DataRow> NewRows { get; set; }

		private void AddKey([NotNull] DataRow row)
		{
			// Deleted and modified rows only expose their stored key through the Original version;
			// reading the current version of a deleted row throws.
			if (row.RowState == DataRowState.Deleted
			    || row.RowState == DataRowState.Modified)
			{
				// A HashSet, so a row touched twice in one change set yields its key once;
				// unchanged and detached rows add nothing.
				ExistingRowKeys.Add((int)row[_keyColumnName, DataRowVersion.Original]);
			}
			else if (row.RowState == DataRowState.Added)
			{
				// Added rows are kept whole and read lazily in Keys, so a key assigned after
				// AddKeys but before enumeration is still picked up.
				NewRows.Add(row);
			}
		}

		/// <summary>
		/// Add rows to the internals of this helper.
		/// </summary>
		/// <param name="dataRows">
		/// Added if new, deletes / modified pull the original key out
		/// because the proposed changes delete the row anyway
		/// </param>
		public void AddKeys([NotNull] IEnumerable<DataRow> dataRows)
		{
			foreach (var row in dataRows)
			{
				AddKey(row);
			}
		}

		/// <summary>
		/// Combines the added keys and the existing keys.
		/// Adding the resulting enumerable to an expression should
		/// result in an expression that ignores existing keys recently deleted via proposedchanges,
		/// and includes any keys from added rows.
		/// </summary>
		public IEnumerable<int> Keys
		{
			get
			{
				// Keys of added rows come first, then original keys of modified or deleted rows. A
				// duplicate between the two groups is not removed.
				foreach (var row in NewRows)
				{
					yield return (int)row[_keyColumnName];
				}

				foreach (var key in ExistingRowKeys)
				{
					yield return key;
				}
			}
		}

		/// <summary>
		/// Creating an expression library that converts a set of keys
		/// to an expression is likely in when delegating a condition to an external
		/// system but for now, this should be sufficient.
		/// </summary>
		public IEnumerable<Expression> KeysAsExpressions
		{
			// Deferred like Keys, so each enumeration rereads the current row values.
			get { return Keys.Select(key => new Expression(key)); }
		}
	}
}
