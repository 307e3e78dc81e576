#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using TelveTro.Common.Datasharing.CisTool;

#endregion

namespace TelveTro.Common.Datasharing
{
	/// <summary>Provides methods that returns some datasharing specific data for us.</summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	public class SectionData : ISection
	{
		#region Private Fields

		private readonly string _clientId;
		private readonly string _clientName;
		private readonly int _clientKey;
		/// <summary>
		/// Text, date and custom values are kept apart; fieldCount and fieldAt number text fields
		/// first, then dates, then custom data.
		/// </summary>
		private readonly Dictionary<Field, string> _data = new Dictionary<Field, string>();
		private readonly Dictionary<Field, DateTime?> _dates = new Dictionary<Field, DateTime?>();
		private readonly Dictionary<Field, object> _customObjects = new Dictionary<Field, object>();

		#endregion

		#region Constructors

		public SectionData(Section section, string clientId, string clientName, int clientKey,
			string preTin, string preSecondaryTin)
		{
			Section = section;
			_clientId = clientId;
			_clientName = clientName;
			_clientKey = clientKey;

			// we must always have a TIN.
			if (string.IsNullOrEmpty(preTin))
			{
				throw new ArgumentOutOfRangeException("preTin", @"TIN must not be empty.");
			}

			PreTin = preTin;
			PreSecondaryTin = preSecondaryTin;

			// the tin field must always be there (and first), and we must have a tin.
			_data[Section.Fields.First()] = string.Empty;
		}

		#endregion
		#region Public Properties

		/// <summary>When constructed, the DataHasChanged property is set to false.
		/// It is set to true when setFieldData changes a value.
		/// </summary>
		public bool DataHasChanged { get; set; }

		public int ClientKey
		{
			get { return _clientKey; }
		}

		public string ClientName
		{
			get { return _clientName; }
		}

		public string ClientId
		{
			get { return _clientId; }
		}

		public Section Section { get; private set; }

		public string PreTin { get; private set; }

		public string PreSecondaryTin { get; private set; }

		/// <summary>
		/// Text that replaces the &lt;#&gt; placeholder in field names.
		/// </summary>
		public string ClientInfo { get; set; }

		#endregion

		#region Public Methods

		public string this[Field field]
		{
			get
			{
				if (!Section.Fields.Contains(field))
				{
					throw new ArgumentException(@"Field must be a part of our section.");
				}
				// Throws KeyNotFoundException for a field of this section that has never been set.
				return _data[field];
			}
			set
			{
				if (!Section.Fields.Contains(field))
				{
					throw new ArgumentException(@"Field must be a part of our section.");
				}
				// Null is stored as an empty string.
				_data[field] = value ?? string.Empty;
			}
		}

		public bool HasData(Field field)
		{
			if (!Section.Fields.Contains(field))
			{
				throw new ArgumentException(@"Field must be a part of our section.");
			}
			return _data.ContainsKey(field);
		}

		public bool HasDate(Field field)
		{
			if (!Section.Fields.Contains(field))
			{
				throw new ArgumentException(@"Field must be a part of our section.");
			}
			return _dates.ContainsKey(field);
		}

		public bool HasCustomData(Field field)
		{
			if (!Section.Fields.Contains(field))
			{
				throw new ArgumentException(@"Field must be a part of our section.");
			}
			return _customObjects.ContainsKey(field);
		}

		public DateTime? GetDate(Field field)
		{
			if (!Section.Fields.Contains(field))
			{
				throw new ArgumentException(@"Field must be a part of our section.");
			}
			return _dates[field];
		}

		public object GetCustomData(Field field)
		{
			if (!Section.Fields.Contains(field))
			{
				throw new ArgumentException(@"Field must be a part of our section.");
			}
			return _customObjects[field];
		}

		/// <summary>
		/// Adds or changes the data but only if it has changed.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="value"></param>
		/// <param name="oldData">Data to compare against, can be the datasharing data, or some other section data.</param>
		public void SetData(Field field, string value, SectionData oldData)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			// Writes only when the value differs from oldData, so an unchanged field is left unset
			// here and is not counted as data.
			if (oldData == null || !oldData.HasData(field) || value != oldData[field])
			{
				this[field] = value;
			}
		}

		/// <summary>
		/// Adds or changes the data but only if it has changed.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="value"></param>
		/// <param name="oldData">Data to compare against, can be the datasharing data, or some other section data.</param>
		public void SetData(Field field, DateTime? value, SectionData oldData)
		{
			if (oldData == null || !oldData.HasDate(field) || value != oldData.GetDate(field))
			{
				_dates[field] = value;
			}
		}

		/// <summary>
		/// Adds or changes the data but only if it has changed.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="value"></param>
		/// <param name="oldData">Data to compare against, can be the datasharing data, or some other section data.</param>
		public void SetCustomData(Field field, object value, SectionData oldData)
		{
			// Compares by reference, so an equal but different object still counts as a change.
			if (oldData == null || !oldData.HasCustomData(field) || value != oldData.GetCustomData(field))
			{
				_customObjects[field] = value;
			}
		}


		// the following methods are just wrappers around the section, so it can implement the ISection interface

		public string getTIN()
		{
			// getTIN needs the first field to be named "TIN" and throws otherwise.
			if (Section.Fields.First().Name != @"TIN")
			{
				throw new InvalidOperationException("We need to enhance our Datasharing code to support sections that don't have a TIN field in them.");
			}

			return _data[Section.Fields.First()];
		}

		public string getSecondaryTIN()
		{
			return PreSecondaryTin;
		}

		public string getPreTIN()
		{
			return PreTin;
		}

		public string getPreSecondaryTIN()
		{
			return PreSecondaryTin;
		}

		public object getFieldData(string fieldName)
		{
			Field field = FindField(fieldName);

			// custom fields have highest priority
			if (_customObjects.ContainsKey(field))
			{
				return _customObjects[field];
			}

			if (_dates.ContainsKey(field))
			{
				return _dates[field];
			}

			// Throws KeyNotFoundException when the field has no text value stored.
			string value = _data[field];

			// make sure we replace any null values with an empty string as byte marshaling doesn't handle null strings
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			return value;
		}

		private Field FindField(string fieldName)
		{
			// Turns the client-specific name back into the stored template. For example, with
			// ClientInfo "2", "Name2" becomes "Name<#>". When ClientInfo is null or empty the name is
			// unchanged. First throws when no field matches.
			string originalFieldName = fieldName.Replace(string.IsNullOrEmpty(ClientInfo) ? @"<#>" : ClientInfo, @"<#>");
			return Section.Fields.First(f => f.Name == originalFieldName);
		}

		public int getFieldMaxLength(string fieldName)
		{
			Field field = FindField(fieldName);
			return field.MaxLength;
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool TINSValid(string strTIN, string strTIN2)
		{
			return true;
		}

		public int fieldCount()
		{
			// custom fields go after the other two
			return _data.Count + _dates.Count + _customObjects.Count;
		}

		/// <summary>
		/// Returns the name of the field at the given position: text fields first, then dates, then custom data.
		/// </summary>
		public string fieldAt(int pos)
		{
			Field field;
			// Example: with 3 text fields and 2 dates, pos 4 is date index 1 and pos 6 is custom
			// index 1.
			if (pos >= _data.Count + _dates.Count)
			{
				int customDataPosition = pos - _data.Count - _dates.Count;
				// The position depends on Dictionary enumeration order, which is insertion order
				// only while nothing has been removed.
				field = _customObjects.ElementAt(customDataPosition).Key;
			}
			else if (pos >= _data.Count)
			{
				int datePosition = pos - _data.Count;
				field = _dates.ElementAt(datePosition).Key;
			}
			else
			{
				field = _data.ElementAt(pos).Key;
			}

			return field.Name.Replace(@"<#>", ClientInfo ?? @"<#>");
		}

		/// <summary>
		/// Whether the field holds demographic data.
		/// </summary>
		public bool fieldIsDemographic(string fieldName)
		{
			Field field = FindField(fieldName);
			return field.IsDemographicData;
		}

		public bool setFieldData(string fieldName, ref object var)
		{
			Field field = FindField(fieldName);
			if (_customObjects.ContainsKey(field))
			{
				// see if we changed the value for the datasharing "has changed" tests
				if (_customObjects[field] != var)
				{
					DataHasChanged = true;
				}
				_customObjects[field] = var;
				return true;
			}

			if (_dates.ContainsKey(field))
			{
				// var can be a string.
				DateTime? date;
				if (var == null)
				{
					date = null;
				}
				else if (var is DateTime)
				{
					date = (DateTime) var;
				}
				else
				{
					// Strings are parsed with the invariant culture; an unparsable string throws
					// FormatException.
					date = DateTime.Parse(var.ToString(), CultureInfo.InvariantCulture);
				}

				// see if we changed the value for the datasharing "has changed" tests
				if (_dates[field] != date)
				{
					DataHasChanged = true;
				}
				_dates[field] = date;
				return true;
			}

			string val;
			if (var == null)
			{
				val = string.Empty;
			}
			else
			{
				// when object contains a string, ToString just returns the object as is.
				val = var.ToString();
			}

			// A field with no text entry yet is stored as a text field and counts as a change.
			if (!_data.ContainsKey(field) || _data[field] != val)
			{
				DataHasChanged = true;
			}

			_data[field] = val;

			return true;
		}

		public string getSectionDesc()
		{
			return DatasharingLogicBase.Instance.SectionDescription;
		}

		#endregion
	}
}
