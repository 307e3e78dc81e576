using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using JetBrains.Annotations;


namespace TelveTro.Common.DataService {

	/// <summary>
	/// Represents a reference to a previously-defined query.
	/// </summary>
	public class QueryReference : Expression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QueryReference"/> class.
		/// </summary>
		/// <param name="sql">The sql to use for this query.</param>
		/// <param name="fields">The fields in the sql query.  This is a performance
		/// item, but will determine some other pieces of functionality.  Providing the
		/// wrong list of fields may result in errors when this query is used as a reference
		/// in other queries.</param>
		public QueryReference(string sql, params FieldReference[] fields) : this(sql, (ICollection<FieldReference>)fields) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryReference"/> class.
		/// </summary>
		/// <param name="sql">The sql to use for this query.</param>
		/// <param name="fields">The fields in the sql query.  This is a performance
		/// item, but will determine some other pieces of functionality.  Providing the
		/// wrong list of fields may result in errors when this query is used as a reference
		/// in other queries.</param>
		public QueryReference(string sql, ICollection<FieldReference> fields) {
			// An empty string is rejected together with null, so Sql is never empty.
			if (string.IsNullOrEmpty(sql)) {
				throw new ArgumentOutOfRangeException("sql", "Must not be null or empty.");
			}
			this.Sql = sql;
			// An empty or null field list leaves ColumnNames null, not an empty collection, which
			// matches its CanBeNull mark.
			if ((fields != null) && (fields.Count > 0)) {
				List<Symbol> columnNamesList = fields.Select(x => x.Sym).ToList();
				// Sorting makes the column list independent of the order the caller gave the
				// fields in.
				columnNamesList.Sort();
				this.ColumnNames = new ReadOnlyCollection<Symbol>(columnNamesList);
			} else {
				this.ColumnNames = null;
			}
		}

		/// <summary>
		/// The raw SQL this reference represents.
		/// </summary>
		[NotNull]
		public string Sql {get; private set;}

		/// <summary>
		/// The columns this reference represents.
		/// </summary>
		[CanBeNull]
		public IEnumerable<Symbol> ColumnNames {get; private set;}

		/// <summary>
		/// Provides a string description of this query.
		/// </summary>
		/// <returns>A <see cref="string"/> containing a description of this query.</returns>
		public override string ToString() {
			return StringFormatter.Format("QueryReference(\"{0}\")", Sql);
		}

		/// <summary>
		/// Tests two QueryReferences for equality.
		/// </summary>
		/// <param name="obj">The object to test against.</param>
		/// <returns>True if the two objects are equal by value.</returns>
		public override bool Equals(object obj) {
			// Equality compares only the SQL text; two references with the same SQL but different
			// field lists are equal.
			return (obj is QueryReference) &&
				(Sql == ((QueryReference)obj).Sql);
		}

		/// <summary>
		/// Returns the hashcode for this object.
		/// </summary>
		/// <returns>The hashcode for this object.</returns>
		public override int GetHashCode() {
			// Hashes the same Sql that Equals compares, keeping equal objects in the same hash
			// bucket.
			return Sql.GetHashCode();
		}
	}

}
