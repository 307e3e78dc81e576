/*
 * Keeps an ordered list of DateRangeSettings items plus one flag, and turns a change reported by
 * any item added through either Add overload into a single DateRangeSettingsCollectionChanged
 * event raised by the collection. Changing UseAlternateSelectedDateRange raises no event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class DateRangeSettingsCollection : CollectionBase
	{
		public delegate void DateRangeSettingsCollectionChangedEventHandler(object sender, EventArgs e);
		public event DateRangeSettingsCollectionChangedEventHandler DateRangeSettingsCollectionChanged;

		/// <summary>
		/// Kept as a constant because the DefaultValue attribute below needs a compile-time value;
		/// XmlSerializer leaves the attribute out when the flag equals it.
		/// </summary>
		public const bool DefaultValue = false;
		private bool _useAlternateSelectedDateRange;

		public DateRangeSettingsCollection()
		{
		}

		[XmlAttribute]
		[DefaultValue(DefaultValue)]
		public bool UseAlternateSelectedDateRange
		{
			get { return _useAlternateSelectedDateRange; }
			set { _useAlternateSelectedDateRange = value; }
		}

		public DateRangeSettings this[int index]
		{
			get { return (DateRangeSettings) List[index]; }
			set { List[index] = value; }
		}

		public int Add(DateRangeSettings value)
		{
			value.DateRangeSettingsChanged += DateRangeSettings_DateRangeSettingsChanged;

			return (List.Add(value));
		}

		/// <summary>
		/// Builds the item from the two date strings and subscribes to it exactly as the other
		/// overload does.
		/// </summary>
		public int Add(string startDate, string endDate)
		{
			var newDateRangeSettings = new DateRangeSettings(startDate, endDate);
			newDateRangeSettings.DateRangeSettingsChanged += DateRangeSettings_DateRangeSettingsChanged;

			return (List.Add(newDateRangeSettings));
		}

		private void OnDateRangeSettingsCollectionChanged()
		{
			if (DateRangeSettingsCollectionChanged != null)
				DateRangeSettingsCollectionChanged(this, EventArgs.Empty);
		}

		private void DateRangeSettings_DateRangeSettingsChanged(object sender, EventArgs e)
		{
			OnDateRangeSettingsCollectionChanged();
		}
	}
}
