/*
 * Keeps the last firm name and one FirmLogonSettings per firm, and writes or reads the whole set
 * as XML. The list is exposed through a read-only wrapper while internal methods update it.
 * SaveLastLogin and SaveLastFirmLogin create or update the firm entry and raise
 * LogonSettingsChanged once; only SaveLastLogin also makes that firm the last one. ReadXml
 * rebuilds everything from XML without raising the event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
	public class LogonSettings : IXmlSerializable
	{
		public delegate void LogonSettingsChangedEventHandler(object sender, EventArgs e);
		public event LogonSettingsChangedEventHandler LogonSettingsChanged;

		private string _lastFirmName = String.Empty;
		private readonly List<FirmLogonSettings> _settings = new List<FirmLogonSettings>();

		public LogonSettings()
		{
			// The wrapper shares _settings, so entries added to the list appear in the collection
			// without rebuilding it.
			FirmLogonSettingsCollection = new FirmLogonSettingsCollection(_settings);
		}

		[CanBeNull]
		[XmlAttribute]
		[DefaultValue("")]
		public string LastFirmName
		{
			get { return _lastFirmName; }
			set
			{
				if (value == _lastFirmName) return;
				_lastFirmName = value;
				OnLogonSettingsChanged();
			}
		}

		[NotNull]
		public FirmLogonSettingsCollection FirmLogonSettingsCollection
		{
			get;
			private set;
		}

		internal void SaveLastLogin(string firmName, string userName, [CanBeNull] LoginTicket ticket, string userEmail)
		{
			// An empty firm name saves nothing and raises no event; a null one throws
			// NullReferenceException.
			if (firmName.Length <= 0) return;

			UpdateOrCreateFirmLogonSettings(firmName, userName, ticket, userEmail);

			// Written to the field rather than LastFirmName so that the single event below is the
			// only one raised.
			_lastFirmName = firmName;

			OnLogonSettingsChanged();
		}

		internal void SaveLastFirmLogin(string firmName, string userName, [CanBeNull] LoginTicket ticket, string userEmail)
		{
			if (firmName.Length <= 0) return;

			UpdateOrCreateFirmLogonSettings(firmName, userName, ticket, userEmail);

			OnLogonSettingsChanged();
		}

		private void UpdateOrCreateFirmLogonSettings(string firmName, string userName, LoginTicket ticket, string userEmail)
		{
			var firmLogonSettings = FirmLogonSettingsCollection[firmName];
			// An existing firm is updated in place; its LoginTicket setter drops any stored
			// password.
			if (firmLogonSettings != null)
			{
				firmLogonSettings.LastUser = userName;
				firmLogonSettings.LoginTicket = ticket;
				firmLogonSettings.LastUserEmail = userEmail;
				return;
			}

			_settings.Add(new FirmLogonSettings(firmName, userName, ticket, userEmail));
		}

		private void OnLogonSettingsChanged()
		{
			if (LogonSettingsChanged != null)
				LogonSettingsChanged(this, EventArgs.Empty);
		}

		public XmlSchema GetSchema()
		{
			return (null);
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.Settings == null || reader.Settings.DtdProcessing != DtdProcessing.Prohibit)
			{
				throw new ArgumentException(String.Format("We require DTD processing to be explicitly prohibited as a security measure. DTD processing is ${0}", reader.Settings == null ? (DtdProcessing?)null : reader.Settings.DtdProcessing), "reader");
			}

			// Clears old state first so a reload replaces entries rather than merging them.
			_lastFirmName = String.Empty;
			_settings.Clear();

			var wasEmpty = reader.IsEmptyElement;

			// The attribute is read before ReadStartElement moves off the container element; a
			// missing attribute becomes empty.
			_lastFirmName = reader.GetAttribute("LastFirmName") ?? String.Empty;

			// Move past container.
			reader.ReadStartElement();
			if (wasEmpty)
			{
				return;
			}

			// Reprocess reader's current node since it was moved by ReadStartElement().
			if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "FirmLogonSettingsCollection")
			{
				var isEmpty = reader.IsEmptyElement;

				reader.ReadStartElement();

				if (!isEmpty)
				{
					while (reader.IsStartElement("FirmLogonSettings"))
					{
						var item = new FirmLogonSettings();
						item.ReadXml(reader);

						// Entries with an empty FirmName are not kept.
						if (!String.IsNullOrEmpty(item.FirmName))
						{
							_settings.Add(item);
							reader.MoveToContent();
						}
					}

					reader.ReadEndElement();
				}
			}

			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("LastFirmName", LastFirmName ?? String.Empty);

			// Write element containing list.
			writer.WriteStartElement("FirmLogonSettingsCollection");

			// Serialize each item.
			foreach (var entry in _settings)
			{
				// The element is opened here because FirmLogonSettings.WriteXml writes only the
				// children, and its ReadXml expects to consume this element.
				writer.WriteStartElement("FirmLogonSettings");
				entry.WriteXml(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
