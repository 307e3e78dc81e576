using JetBrains.Annotations;


namespace TelveTro.Common.DataService {
	/// <summary>
	/// Represents a reference to a table in the database.
	/// </summary>
	public class TableReference: Expression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableReference" /> class.
		/// </summary>
		/// <param name="tableName"></param>
		public TableReference(string tableName) {
			// No check is made here, so Name may be null, which makes GetHashCode throw.
			this.Name = tableName;
		}

		/// <summary>
		/// The name of the referenced table.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Returns a string containing a description of the table.
		/// </summary>
		/// <returns>The name of the referenced table.</returns>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Tests two TableReferences for equality.
		/// </summary>
		/// <param name="obj">The object to test against.</param>
		/// <returns>True if the two objects are equal by value.</returns>
		public override bool Equals(object obj) {
			// Two references are equal when their names match exactly, compared ordinally and
			// case-sensitively.
			return (obj is TableReference) &&
				(Name == ((TableReference)obj).Name);
		}

		/// <summary>
		/// Returns the hashcode for this object.
		/// </summary>
		/// <returns>The hashcode for this object.</returns>
		public override int GetHashCode() {
			// Must agree with Equals, which compares Name.
			return Name.GetHashCode();
		}
	}

}
