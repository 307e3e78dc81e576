using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using TelveTro.Common;

using Convert=System.Convert;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
	{
	/// <summary>
	/// Defines a simple storage unit for database table records. 
	/// </summary>
	public class XmlTableRecord
		{
		private string _action;
		private readonly string _tableName;
		
		public XmlTableRecord([NotNull]string tableName)
			: this(tableName, null)
			{
			}

		public XmlTableRecord([NotNull]string tableName, string action)
			{
			_tableName = tableName;
			// The action may be null; the one-argument constructor passes null.
			Action = action;
			}

		/// <summary>
		/// Sorted by column name, so ToString and WriteXml always emit columns in name order, not
		/// in the order they were added.
		/// </summary>
		private readonly SortedDictionary<string, string> _recordColumns = 
			new SortedDictionary<string, string>();

		/// <summary>
		/// Attributes are keyed first by column and then by attribute name. A column's inner
		/// dictionary is created on its first attribute.
		/// </summary>
		private readonly SortedDictionary<string, SortedDictionary<string, string>> _columnAttributePairs =
			new SortedDictionary<string, SortedDictionary<string, string>>();

		private readonly SortedDictionary<string, string> _attributePairs =
			new SortedDictionary<string, string>();

		/// <summary>
		/// Retrieves the value of the column which corresponds to the given key as a string.
		/// <para>
		/// When constructing queries from these values, remember that due to the sorted
		/// order of the enumeration, the leaf tables will be evaluated first before the
		/// stem tables are evaluated.  Because of this, leaf records may exist without existing
		/// stem records.  The import will probably trip these errors later on, but they shouldn't
		/// be considered fatal.
		/// </para>
		/// </summary>
		public string this[string key]
			{
			// Throws KeyNotFoundException for a column that was never added; check Columns first
			// when a column may be absent.
			get { return _recordColumns[key]; }
			}

		/// <summary>
		/// Convenience indexer which performs the conversion from the storage (string) to the specified <paramref name="type"/>.
		/// </summary>
		public object this[string key, Type type]
			{
			// An absent-but-added empty value converts to DBNull.Value rather than to the type's
			// default value.
			get { return ConvertToType(this[key], type); }
			}

		/// <summary>
		/// Returns the name of the database table this record matches.
		/// </summary>
		public string TableName
			{
			get { return _tableName; }
			}

		/// <summary>
		/// An IEnumerable over the column names of this record.  
		/// </summary>
		public SortedDictionary<string, string> Columns
			{
			// Returns the live dictionary, so changes made by callers alter this record directly.
			get { return _recordColumns; }
			}

		/// <summary>
		/// An IEnumerable over the Attributes of this record.  
		/// </summary>
		public SortedDictionary<string, string> AttributePairs
			{
			get { return _attributePairs; }
			}

		/// <summary>
		/// The transaction change indicator.  Should match one of the 
		/// known values from TransactionChangeType.
		/// </summary>
		public string Action
			{
			get { return _action; }

			set { _action = value; }
			}

		/// <summary>
		/// An arbitrary name for the source of this record.
		/// </summary>
		[CanBeNull]
		public string Source
			{
			get;
			set;
			}

		/// <summary>
		/// The line number of the source of this record.
		/// </summary>
		[CanBeNull]
		public int SourceLineNumber
			{
			get;
			set;
			}

		/// <summary>
		/// The line position of the source of this record.
		/// </summary>
		[CanBeNull]
		public int SourceLinePosition
			{
			get;
			set;
			}

		public void Add(string columnName, object columnValue)
			{
			// A null or DBNull value is stored as an empty string, which ConvertToType later reads
			// back as DBNull.
			Add(columnName, ConvertToString(columnValue));
			}

		public void Add(string columnName, string columnValue)
			{
			// Uses assignment rather than Add, so a repeated column name overwrites the earlier
			// value instead of throwing.
			_recordColumns[columnName] = columnValue;
			}

		public void AddColumnAttribute(string columnName, string attributeName, string attributeValue)
			{
			SortedDictionary<string, string> pairs;
			if (!_columnAttributePairs.TryGetValue(columnName, out pairs))
				{
				pairs = new SortedDictionary<string, string>();
				_columnAttributePairs[columnName] = pairs;
				}

			// Re-adding the same attribute on the same column replaces its earlier value.
			pairs[attributeName] = attributeValue;
			}

		[CanBeNull]
		public string LookupColumnAttribute(string columnName, string attributeName)
			{
			SortedDictionary<string, string> pairs;
			string retVal;
			// Returns null both when the column has no attributes and when the named attribute is
			// absent.
			if (_columnAttributePairs.TryGetValue(columnName, out pairs) && pairs.TryGetValue(attributeName, out retVal))
				{
				return retVal;
				}

			return null;
			}

		public void AddAttribute(string attributeName, string attributeValue)
			{
			_attributePairs[attributeName] = attributeValue;
			}
		
		public override string ToString()
			{
			var columns = new StringBuilder();
			foreach (string columnName in _recordColumns.Keys)
				{
				// Values are inserted without escaping, so this text is meant for messages and may
				// not be well-formed XML.
				columns.Append(StringFormatter.Format(@"<{0}>{1}</{0}>",
					columnName, _recordColumns[columnName]));
				}

			return
				StringFormatter.Format(@"<{0}>{1}</{0}>",
					_tableName,
					columns.ToString());
			}

		public void WriteXml([NotNull]XmlWriter writer)
			{
			// Unlike ToString, XmlWriter escapes the values it writes.
			writer.WriteStartElement(_tableName);

			foreach (KeyValuePair<string, string> pair in _recordColumns)
				{
				writer.WriteStartElement(pair.Key);

				writer.WriteString(pair.Value);
					
				writer.WriteEndElement();
				}

			writer.WriteEndElement();
			}

		public bool IsEmptyElement()
			{
			return Columns.Count == 0;
			}

		#region Value Conversion Methods
		
		/// <summary>
		/// Produces XmlConvert's culture-independent text form for each type so that ConvertToType
		/// can parse it back; byte arrays become Base64.
		/// </summary>
		private static string ConvertToString(object value)
			{
			// Handle null and DBNull values
			if (value == null || value is DBNull)
				{
				return string.Empty;
				}
			// Handle string values by simply returning
			else if (value is string)
				{
				return (string)value;
				}
			// Handle simple value types
			else if (value is bool)
				{
				return XmlConvert.ToString((bool)value);
				}
			else if (value is byte)
				{
				return XmlConvert.ToString((byte)value);
				}
			else if (value is byte[])
				{
				return Convert.ToBase64String((byte[])value);
				}
			else if (value is char)
				{
				return XmlConvert.ToString((char)value);
				}
			else if (value is DateTime)
				{
				// DateTimes are written as UTC, and ConvertToType reads them back in the same UTC
				// mode.
				return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Utc);
				}
			else if (value is DateTimeOffset)
				{
				return XmlConvert.ToString((DateTimeOffset)value);
				}
			else if (value is decimal)
				{
				return XmlConvert.ToString((decimal)value);
				}
			else if (value is double)
				{
				return XmlConvert.ToString((double)value);
				}
			else if (value is float)
				{
				return XmlConvert.ToString((float)value);
				}
			else if (value is Guid)
				{
				return XmlConvert.ToString((Guid)value);
				}
			else if (value is int)
				{
				return XmlConvert.ToString((int)value);
				}
			else if (value is long)
				{
				return XmlConvert.ToString((long)value);
				}
			else if (value is sbyte)
				{
				return XmlConvert.ToString((sbyte)value);
				}
			else if (value is short)
				{
				return XmlConvert.ToString((short)value);
				}
			else if (value is TimeSpan)
				{
				return XmlConvert.ToString((TimeSpan)value);
				}
			else
				{
				// Any type not listed above, including enums, is rejected.
				throw new ArgumentException("Argument is not known type:" + value.GetType().Name);
				}
			}

		/// <summary>
		/// Inverse of ConvertToString. An empty string means null for every target type, including
		/// string itself.
		/// </summary>
		private static object ConvertToType(string value, Type type)
			{
			// Handle null and DBNull values
			if (string.IsNullOrEmpty(value))
				{
				return DBNull.Value;
				}
			// Check if actual type is string
			else if (type.Equals(typeof(string)))
				{
				return value;
				}
			// Handle value types values
			else if (type.Equals(typeof(bool)))
				{
				return XmlConvert.ToBoolean(value);
				}
			else if (type.Equals(typeof(byte)))
				{
				return XmlConvert.ToByte(value);
				}
			else if (type.Equals(typeof(byte[])))
				{
				return Convert.FromBase64String(value);
				}
			else if (type.Equals(typeof(char)))
				{
				return XmlConvert.ToChar(value);
				}
			else if (type.Equals(typeof(DateTime)))
				{
				return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc);
				}
			else if (type.Equals(typeof(DateTimeOffset)))
				{
				return XmlConvert.ToDateTimeOffset(value);
				}
			else if (type.Equals(typeof(decimal)))
				{
				return XmlConvert.ToDecimal(value);
				}
			else if (type.Equals(typeof(double)))
				{
				return XmlConvert.ToDouble(value);
				}
			else if (type.Equals(typeof(float)))
				{
				return XmlConvert.ToSingle(value);
				}
			else if (type.Equals(typeof(Guid)))
				{
				return XmlConvert.ToGuid(value);
				}
			else if (type.Equals(typeof(short)))
				{
				return XmlConvert.ToInt16(value);
				}
			else if (type.Equals(typeof(int)))
				{
				return XmlConvert.ToInt32(value);
				}
			else if (type.Equals(typeof(long)))
				{
				return XmlConvert.ToInt64(@value);
				}
			else if (type.Equals(typeof(sbyte)))
				{
				return XmlConvert.ToSByte(value);
				}
			else if (type.Equals(typeof(TimeSpan)))
				{
				return XmlConvert.ToTimeSpan(value);
				}
			else
				{
				throw new ArgumentException("Argument is not known type:" + type.Name);
				}
			}

		#endregion
		}
	}
