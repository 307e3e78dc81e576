/*
 * Writes log messages to the Windows event log. Each entry is the message prefixed with the
 * current User and Database values, followed by any extended properties. All four Write and
 * WriteLine overloads go through WriteCore, which maps the category text to an entry type. The
 * writer owns its EventLog, so it should be disposed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

namespace TelveTro.Common.Log
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EventLogWriter : ILogWriter, IDisposable
	{
		private readonly EventLog _eventLog;

		public EventLogWriter() : this("Application", "CyvaVio") { }
		public EventLogWriter(string logName, string source)
		{
			_eventLog = new EventLog(logName, Environment.MachineName, source);
		}

		public void Dispose()
		{
			_eventLog.Dispose();
		}

		/// <summary>
		/// The match is case-sensitive: "error", null or any unknown category falls to Information.
		/// </summary>
		private static EventLogEntryType EntryTypeFromCategory(string category)
		{
			switch (category)
			{
				case "ERROR":
					return EventLogEntryType.Error;
				case "WARNING":
					return EventLogEntryType.Warning;
				case "INFO":
					return EventLogEntryType.Information;
				default:
					return EventLogEntryType.Information;
			}
		}
		private void WriteCore(string message, string category)
		{
			// A null message throws here at message.Length; User and Database never return null,
			// so their lengths are always usable.
			var builder = new StringBuilder(message.Length + "User[{0}] Database[{1}]:{2}".Length + User.Length + Database.Length);
			builder.AppendFormat("User[{0}] Database[{1}]:{2}", User, Database, message);

			if (ExtendedProperties != null && ExtendedProperties.Count > 0)
				builder.Append(WriteExtendedProperties());

			_eventLog.WriteEntry(builder.ToString(), EntryTypeFromCategory(category));
		}
		private string WriteExtendedProperties()
		{
			var sb = new StringBuilder();

			foreach (DictionaryEntry entry in ExtendedProperties)
			{
				string name = entry.Key.ToString();
				// Hashtable keys cannot be null, but values can, and a null value is written as
				// the text "null".
				string value = entry.Value == null ? "null" : entry.Value.ToString();

				string nameKey = "PropertyName";
				string valueKey = "PropertyValue";

				// For example, {"Id": 7} appends a new line, then "PropertyName:Id;
				// PropertyValue:7", then another new line. The order follows the Hashtable, not
				// the order of insertion.
				sb.Append(Environment.NewLine);
				sb.Append(nameKey);
				sb.Append(":");
				sb.Append(name);
				sb.Append("; ");
				sb.Append(valueKey);
				sb.Append(":");
				sb.Append(value);
				sb.Append(Environment.NewLine);
			}

			return sb.ToString();
		}

		private string _user;
		public string User
		{
			get
			{
				if (_user == null)
					_user = "";
				return _user;
			}
			set
			{
				_user = value ?? "";
			}
		}

		private string _database;
		public string Database
		{
			get
			{
				if (_database == null)
					_database = "";
				return _database;
			}
			set
			{
				_database = value ?? "";
			}
		}

		private Hashtable _extendedProperties;
		public Hashtable ExtendedProperties
		{
			get
			{
				if (_extendedProperties == null)
				{
					_extendedProperties = new Hashtable();
				}
				return _extendedProperties;
			}
		}

		/// <summary>
		/// Write and WriteLine produce identical entries; no line terminator is added to the event
		/// text.
		/// </summary>
		public void Write(string message)
		{
			WriteCore(message, "INFO");
		}
		public void Write(string message, string category)
		{
			WriteCore(message, category);
		}
		public void WriteLine(string message)
		{
			WriteCore(message, "INFO");
		}
		public void WriteLine(string message, string category)
		{
			WriteCore(message, category);
		}
	}
}
