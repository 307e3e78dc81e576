using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Common.DataService {
	/// <summary>
	/// A relatively trivial object that serves as an elementary data structure
	/// for describing tables that are related to a report.
	/// </summary>
	public class RelatedTableInfo {
		/// <summary>
		/// Constructor taking only a table name; the field list is left empty.
		/// </summary>
		/// <param name="tableName">The table name of this <see cref="RelatedTableInfo"/>.</param>
		public RelatedTableInfo(string tableName) : this(tableName, null) {}

		/// <summary>
		/// Constructor taking a table name and an array of field specifications and configures
		/// this object with these values.
		/// </summary>
		/// <param name="tableName">The table name to use.</param>
		/// <param name="fields">The fields to include when selecting from the formTable.  This will not potentially reduce the number of fields provided to rules or callbacks.</param>
		public RelatedTableInfo(string tableName, params string[] fields) {
			// A null or empty table name is stored as given; nothing here checks it.
			_tableName = tableName;
			// A null array, which the one-argument constructor passes, and an empty array both end
			// up as an empty list.
			if ((fields != null) && (fields.Length > 0)) {
                // The fields are copied first, so changing the caller's array afterwards does not
                // change this object.
                List<string> list = new List<string>(fields.Length);
                list.AddRange(fields);

                _fields = new ReadOnlyCollection<string>(list);
            } else {
                _fields = new ReadOnlyCollection<string>(new List<string>(0));
            }
        }

        /// <summary>
        /// An empty <see cref="RelatedTableInfo"/> array that can be returned from GetRelatedTables. 
        /// </summary>
        public static readonly RelatedTableInfo[] Empty = new RelatedTableInfo[0];

        /// <summary>
        /// Builds a <see cref="RelatedTableInfo"/> array from a variety of table names.
        /// </summary>
        /// <param name="tableArray">An array containing all of the table names to initialize.</param>
        /// <returns>An initialized <see cref="RelatedTableInfo"/> array.</returns>
        public static RelatedTableInfo[] BuildArray(params string[] tableArray)
        {
            // Only a null array maps to the shared Empty; an empty array gets a new zero-length
            // array.
            if (tableArray == null)
            {
                return RelatedTableInfo.Empty;
            }

            RelatedTableInfo[] result = new RelatedTableInfo[tableArray.Length];
            for (int i = 0; i < tableArray.Length; ++i)
            {
                // Each entry gets the table name only, so its field list is empty.
                result[i] = new RelatedTableInfo(tableArray[i]);
            }

            return result;
        }

        /// <summary>
        /// Gets the TableName property value.
        /// </summary>
        /// <value>A <see cref="string"/> value containing the name of the related table.</value>
        public string TableName {
			get {
				return _tableName;
			}
		}

		/// <summary>
		/// Gets the Fields property value.
		/// </summary>
		/// <value>A <see cref="IList{string}"/> element of the names of the fields to use when 
		/// selecting from <see cref="TableName"/>.</value>
		public IList<string> Fields {
			get {
				// Every read returns a new read-only wrapper over the same stored list.
				return new ReadOnlyCollection<string>(_fields);
			}
		}

		private readonly string _tableName;
		private readonly IList<string> _fields;
	}
}
