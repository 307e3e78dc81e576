using System;
using System.Text;
using System.Xml.Serialization;

namespace TelveTro.Common.DataService {
	/// <summary>
	/// This object represents a repository of a name <see cref="String"/>
	/// and an <see cref="Object"/>.
	/// </summary>
	[Serializable]
	public class NameValuePair {

		/// <summary>
		/// Both fields stay null after the parameterless constructor until the setters run.
		/// </summary>
		private string _name;
		private object _value;

		/// <summary>
		/// Empty constructor to support serialization.
		/// </summary>
		public NameValuePair() {}

		/// <summary>
		/// Constructor that accepts properties to set.
		/// </summary>
		/// <param name="name">The name of the value to set.</param>
		/// <param name="value">The value to set to name.</param>
		public NameValuePair(string name, object value) {
			_name = name;
			_value = value;
		}

		/// <summary>
		/// Constructor that accepts properties to set.
		/// </summary>
		/// <param name="name">The name of the value to set.</param>
		/// <param name="value">The value to set to the value of name.</param>
		public NameValuePair(IName name, object value) {
			// A null name throws NullReferenceException here, unlike the string overload which
			// stores null as is.
			_name = name.Name;
			_value = value;
		}

		/// <summary>
		/// The name (key) in the repository.
		/// </summary>
		public string Name {
			get {return _name;}
			set {_name = value;}
		}

		/// <summary>
		/// The value in the repository.
		/// </summary>
		public object Value {
			get {return _value;}
			set {_value = value;}
		}

		/// <summary>
		/// Creates a TSQL-compatible filter to be used as a SELECT statement's
		/// WHERE clause.
		/// </summary>
		/// <param name="keys">An array of <see cref="NameValuePair"/>
		/// instances to be included in the filter.</param>
		/// <returns>A TSQL-compatible filter to be used as a SELECT statement's
		/// WHERE clause.</returns>
		public static string GetFilter(NameValuePair[] keys) {
			StringBuilder sb = new StringBuilder();
			// An empty array yields an empty string, so callers get no WHERE text rather than a
			// trivially true one.
			if (keys.Length > 0) {
				// The first element is the only one without a leading AND; Equals is reference
				// equality unless overridden, so a later entry that is the same instance as
				// keys[0] is also written without AND.
				NameValuePair lastPair = keys[0];
				foreach (NameValuePair pair in keys) {
					if (!pair.Equals(lastPair)) {
						sb.Append(" AND ");
					}
					sb.Append(pair.Name);
					// Null and DBNull both become IS NULL, because "= NULL" never matches in SQL.
					if (pair.Value == null ||
					    pair.Value.Equals(DBNull.Value)) {
						sb.Append(" is NULL");
					} else {
						sb.Append(" = ");
						// Names are appended unquoted; only values pass through the formatter. For
						// example Name="Id", Value=5 gives "Id = " followed by the formatted 5.
						sb.Append(DataSetExpressionFormatter.FormatItem(pair.Value));
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Method to create a simple array of the correct type so you are not
		/// forced to construct it directly.
		/// </summary>
		/// <param name="name">The <see cref="IName"/> for this element.</param>
		/// <param name="value">The value related to the element.</param>
		/// <returns>A <see cref="NameValuePair"/> built from the supplied parameters.</returns>
		public static NameValuePair[] Build(IName name, object value) {
			return new NameValuePair[] { new NameValuePair(name, value) };
		}

		/// <summary>
		/// Method to create a simple array of the correct type so you are
		/// not forced to construct it directly.
		/// </summary>
		/// <param name="name">The name for this element.</param>
		/// <param name="value">The value related to the element.</param>
		/// <returns>A <see cref="NameValuePair"/> built from the supplied parameters.</returns>
		public static NameValuePair[] Build(string name, object value) {
			return new NameValuePair[] { new NameValuePair(name, value) };
			
		}

		/// <summary>
		/// Method to create an array of the correct type where the parameters
		/// are alternating <see cref="IName"/> and value pairs.
		/// </summary>
		/// <param name="objects">A parameter list containing alternating
		/// <see cref="IName"/> and value pairs.</param>
		/// <returns>A <see cref="NameValuePair"/> built from the supplied parameters.</returns>
		public static NameValuePair[] Build(params object[] objects) {
			// Names and values must alternate, so an odd count cannot be paired.
			if ((objects.Length % 2) != 0) {
				throw new ArgumentException("An even number of parameters must be supplied.");
			}

			// Example: six arguments produce three pairs, taking names at indexes 0, 2 and 4.
			int c = objects.Length / 2;
			NameValuePair[] result = new NameValuePair[c];
			for (int i = 0; i < c; ++i) {
				object name = objects[i * 2];
				object value = objects[(i * 2) + 1];
				// An exact type test is enough because string is sealed; a null name throws
				// NullReferenceException here.
				if (name.GetType() == typeof(string)) {
					result[i] = new NameValuePair((string)name, value);
				} else if (name is DataColumnDescriptor) {
					// DataColumnDescriptor is checked before the IName cast so that its ColumnName
					// is used.
					result[i] = new NameValuePair(((DataColumnDescriptor)name).ColumnName, value);
				} else {
					// Any other name type throws InvalidCastException if it does not implement
					// IName.
					result[i] = new NameValuePair((IName)name, value);
				}
			}
			return result;
		}
	}
}
