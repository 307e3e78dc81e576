using System;
using System.Data;


namespace TelveTro.Common.DataService{

	/// <summary>
	/// Represents a reference to a field in the database.
	/// </summary>
	public class FieldReference: Expression, IComparable<FieldReference>
	{
        /// <summary>
        /// Converts an ADO DataTable to an array of FieldReferences.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static FieldReference[] FromDataTable(DataTable table)
        {
            // Fails fast on a null table instead of letting the Columns access throw a
            // NullReferenceException.
            if (table == null) {
                throw new ArgumentNullException("table");
            }

            // The result keeps the DataTable's column order; it is not sorted the way
            // QueryReference sorts its columns.
            var result = new FieldReference[table.Columns.Count];

            var idx = 0;
            foreach (DataColumn col in table.Columns) {
                result[idx++] = new FieldReference(col.ColumnName);
            }

            return result;
        }

		/// <summary>
		/// The base Data slot of a FieldReference always holds the Symbol passed to the
		/// constructor, so this cast relies on no other path setting Data.
		/// </summary>
		internal Symbol Sym {
			get {
				return (Symbol)Data;
			}
		}

		/// <summary>
		/// The name of the referenced field.
		/// </summary>
		/// <value>A <see cref="string"/> value containing the name of the referenced field.</value>
		public string Name {
			get {
				return Sym.Name;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldReference"/> class.
		/// </summary>
		/// <param name="name">The name of the field being referenced.</param>
		public FieldReference(string name): this(Symbol.Intern(name)) {}

		/// <summary>
		/// Converts <paramref name="name"/> to a  <see cref="FieldReference"/> object.
		/// </summary>
		/// <param name="name">The <see cref="Symbol"/> to convert.</param>
		/// <returns>A <see cref="FieldReference"/> object wrapping <paramref name="name"/>.</returns>
		public static implicit operator FieldReference(Symbol name) {
			// Each conversion allocates a new wrapper; the Symbol itself is shared, so two
			// references to one name compare equal via CompareTo.
			return new FieldReference(name);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldReference"/> class.
		/// </summary>
		/// <param name="name">The <see cref="Symbol"/> naming the field being referenced.</param>
		public FieldReference(Symbol name): base(name) {}

		/// <summary>
		/// Constructs an array of FieldReference from the specified fields.
		/// </summary>
		/// <param name="fieldNames">The field names to construct the array from.</param>
		/// <returns>An array of <see cref="FieldReference"/> describing the provided fields.</returns>
		public new static FieldReference[] ToArray(params string[] fieldNames) {
			// A null fieldNames array throws NullReferenceException here; a null element reaches
			// Symbol.Intern unchecked.
			FieldReference[] result = new FieldReference[fieldNames.Length];
			for (int i = 0; i < fieldNames.Length; ++i) {
				result[i] = new FieldReference(fieldNames[i]);
			}
			return result;
		}
		
		#region IComparable<FieldReference> Members

		/// <summary>
		/// Compares a <see cref="FieldReference"/> to another <see cref="FieldReference"/>.
		/// </summary>
		/// <param name="other">The <see cref="FieldReference"/> to compare this to.</param>
		/// <returns>-1, 0, or 1 depending on whether 'this' is less than, equal to, 
		/// or greater than <paramref name="other"/>.</returns>
		public int CompareTo(FieldReference other) {
			// Ordering is delegated entirely to Symbol; a null other throws NullReferenceException
			// rather than sorting first.
			return this.Sym.CompareTo(other.Sym);
		}

		#endregion

		/// <summary>
		/// Provides a string description of this instance.  Printed as just the name.
		/// </summary>
		/// <returns>The name of the referenced field.</returns>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Defines the specified ColumnDefinition, using this object as a name and the passed
		/// expression as the expression to define this field as.
		/// </summary>
		/// <param name="definingExpression">The <see cref="Expression"/> defining the column.</param>
		/// <returns>A new <see cref="ColumnDefinition"/> using this object as a name and
		/// the passed expression (<paramref name="definingExpression"/>) as the expression to define
		/// this field as.</returns>
		public ColumnDefinition DefinedAs(Expression definingExpression) {
			// Only the underlying Data of the defining expression is kept, so any wrapper state on
			// it is not carried into the column.
			return new ColumnDefinition(Sym, definingExpression.Data);
		}
	}
}
