/*
 * Holds calendar view choices for one key and reports every edit upward through events. Each
 * property setter stores a new value only when it differs from the current one, then raises
 * CalendarSettingsChanged, so assigning the same value twice raises nothing the second time.
 * CalendarSettingsCollection hooks that event on each item passed to Add or Insert and re-raises
 * it as CalendarSettingsCollectionChanged, so an owner can react to an edit inside any item with a
 * single handler. The selected shared staff key collection is chained the same way, so its own
 * change events also surface as CalendarSettingsChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class CalendarSettings
	{
		public delegate void CalendarSettingsChangedEventHandler(object sender, EventArgs e);
		public event CalendarSettingsChangedEventHandler CalendarSettingsChanged;

		/// <summary>
		/// Marks a splitter position that has never been stored. Both splitter fields start at this
		/// value and DefaultValue uses it, so XmlSerializer leaves the attribute out until a real
		/// position is set.
		/// </summary>
		public const int DefaultSplitterValue = -1;

		private string _key = string.Empty;
		/// <summary>
		/// Key has no XmlAttribute, so XmlSerializer writes it as a child element.
		/// CalendarSettingsCollection finds items by this value with an ordinal, case-sensitive
		/// match.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set
			{
				if (value != _key)
				{
					_key = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private string _clientID = string.Empty;
		[XmlAttribute]
		[DefaultValue("")]
		public string ClientID
		{
			get { return _clientID;}
			set
			{
				if (value != _clientID)
				{
					_clientID = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		/// <summary>
		/// Replacing the collection raises the change event, but this class does not subscribe to
		/// anything on the collection itself.
		/// </summary>
		private DateRangeSettingsCollection _dateRangeSettingsCollection;
		public DateRangeSettingsCollection DateRangeSettingsCollection
		{
			get { return _dateRangeSettingsCollection; }
			set
			{
				if (value != _dateRangeSettingsCollection)
				{
					_dateRangeSettingsCollection = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private int _navigationSplitPosition = DefaultSplitterValue;

		[XmlAttribute]
		[DefaultValue(DefaultSplitterValue)]
		public int NavigationSplitPosition
		{
			get { return _navigationSplitPosition; }
			set
			{
				if (value != _navigationSplitPosition)
				{
					_navigationSplitPosition = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private int _mainSplitPosition = DefaultSplitterValue;

		[XmlAttribute]
		[DefaultValue(DefaultSplitterValue)]
		public int MainSplitPosition
		{
			get { return _mainSplitPosition; }
			set
			{
				if (value != _mainSplitPosition)
				{
					_mainSplitPosition = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _practiceAppointmentsChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool PracticeAppointmentsChecked
		{
			get { return _practiceAppointmentsChecked; }
			set
			{
				if (value != _practiceAppointmentsChecked)
				{
					_practiceAppointmentsChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _practiceTasksChecked;
		[XmlAttribute]
		[DefaultValue(false)]
		public bool PracticeTasksChecked
		{
			get { return _practiceTasksChecked; }
			set
			{
				if (value != _practiceTasksChecked)
				{
					_practiceTasksChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		/// <summary>
		/// The field initializer and DefaultValue are both true, and they must agree. XmlSerializer
		/// omits an attribute equal to its DefaultValue, and on reading, a missing attribute leaves
		/// the initializer in place. Example: an unchecked box is written as
		/// OutlookAppointmentsChecked="false", while a checked box writes no attribute at all.
		/// </summary>
		private bool _outlookAppointmentsChecked = true;

		[XmlAttribute]
		[DefaultValue(true)]
		public bool OutlookAppointmentsChecked
		{
			get { return _outlookAppointmentsChecked; }
			set
			{
				if (value != _outlookAppointmentsChecked)
				{
					_outlookAppointmentsChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _outlookTasksChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool OutlookTasksChecked
		{
			get { return _outlookTasksChecked; }
			set
			{
				if (value != _outlookTasksChecked)
				{
					_outlookTasksChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _meetingsChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool MeetingsChecked
		{
			get { return _meetingsChecked; }
			set
			{
				if (value != _meetingsChecked)
				{
					_meetingsChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _toDoChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool ToDoChecked
		{
			get { return _toDoChecked; }
			set
			{
				if (value != _toDoChecked)
				{
					_toDoChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _scheduledPhoneCallChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool ScheduledPhoneCallChecked
		{
			get { return _scheduledPhoneCallChecked; }
			set
			{
				if (value != _scheduledPhoneCallChecked)
				{
					_scheduledPhoneCallChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _scheduledBenefitChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool ScheduledBenefitChecked
		{
			get { return _scheduledBenefitChecked; }
			set
			{
				if (value != _scheduledBenefitChecked)
				{
					_scheduledBenefitChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private bool _cpeCourseChecked;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool CPECourseChecked
		{
			get { return _cpeCourseChecked; }
			set
			{
				if (value != _cpeCourseChecked)
				{
					_cpeCourseChecked = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private string _viewOptionSetKey;

		[XmlAttribute]
		[DefaultValue(null)]
		public string ViewOptionSetKey
		{
			get { return _viewOptionSetKey; }
			set
			{
				if (value != _viewOptionSetKey)
				{
					_viewOptionSetKey = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private SharedCalendarStaffKeyCollection _sharedCalendarStaffKeyCollection;

		public SharedCalendarStaffKeyCollection SharedCalendarStaffKeySelectedCollection
		{
			get { return _sharedCalendarStaffKeyCollection; }
			set
			{
				if (value != _sharedCalendarStaffKeyCollection)
				{
					// Unhooks the old collection before hooking the new one, so a collection that
					// has been swapped out no longer raises this object's change event. Null is
					// accepted on either side.
					if (_sharedCalendarStaffKeyCollection != null)
					{
						_sharedCalendarStaffKeyCollection.SharedCalendarStaffKeyCollectionChanged -=
							SharedCalendarStaffKeyCollection_SharedCalendarStaffKeyCollectionChanged;
					}

					if (value != null)
					{
						value.SharedCalendarStaffKeyCollectionChanged +=
							SharedCalendarStaffKeyCollection_SharedCalendarStaffKeyCollectionChanged;
					}
					_sharedCalendarStaffKeyCollection = value;
					OnCalendarSettingsChanged();
				}
			}
		}

		private void OnCalendarSettingsChanged()
		{
			if (CalendarSettingsChanged != null)
			{
				CalendarSettingsChanged(this, EventArgs.Empty);
			}
		}

		private void SharedCalendarStaffKeyCollection_SharedCalendarStaffKeyCollectionChanged(object sender, EventArgs e)
		{
			OnCalendarSettingsChanged();
		}
	}

	public class CalendarSettingsCollection : CollectionBase
	{
		public delegate void CalendarSettingsCollectionChangedEventHandler(object sender, EventArgs e);
		public event CalendarSettingsCollectionChangedEventHandler CalendarSettingsCollectionChanged;

		private void OnCalendarSettingsCollectionChanged()
		{
			if(CalendarSettingsCollectionChanged != null)
			{
				CalendarSettingsCollectionChanged(this, EventArgs.Empty);
			}
		}

		public CalendarSettingsCollection()
		{}

		/// <summary>
		/// Assigning an item by index does not hook that item's change event; only Add and Insert
		/// do.
		/// </summary>
		public CalendarSettings this[int index]
		{
			get { return (CalendarSettings) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Scans the list in order and returns the first item whose Key matches name exactly under
		/// ordinal comparison, or null when none does. With duplicate keys, the earliest item wins.
		/// </summary>
		private object Find(string name)
		{
			foreach(object item in List)
			{
				if(((CalendarSettings) item).Key.Equals(name, StringComparison.Ordinal))
				{
					return item;
				}
			}
			return null;
		}

		public CalendarSettings this[string name]
		{
			get
			{
				return (CalendarSettings) Find(name);
			}
			set
			{
				// The name must already be present. When Find returns null, IndexOf gives -1 and
				// the assignment throws ArgumentOutOfRangeException, so this setter cannot add a
				// new item.
				var index = List.IndexOf(Find(name));
				List[index] = value;
			}
		}

		/// <summary>
		/// Hooks the item's change event before adding it, so later edits to the item raise
		/// CalendarSettingsCollectionChanged. The add itself raises no event.
		/// </summary>
		public int Add(CalendarSettings value)
		{
			value.CalendarSettingsChanged += CalendarSettingsChanged;
			return List.Add(value);
		}

		public int IndexOf(CalendarSettings value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, CalendarSettings value)
		{
			value.CalendarSettingsChanged += CalendarSettingsChanged; 
			List.Insert(index, value);
		}

		/// <summary>
		/// Unhooks before removing, so later edits to a removed item no longer reach this
		/// collection.
		/// </summary>
		public void Remove(CalendarSettings value)
		{
			value.CalendarSettingsChanged -= CalendarSettingsChanged;
			List.Remove(value);
		}

		public bool Contains(CalendarSettings value)
		{
			return List.Contains(value);
		}

		private void CalendarSettingsChanged(object sender, EventArgs e)
		{
			OnCalendarSettingsCollectionChanged();
		}
	}
}
