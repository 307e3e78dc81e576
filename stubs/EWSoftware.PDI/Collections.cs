// Stand-in for the outside library EWSoftware.PDI (not served by any registry): written from this program's calls.
// Weekday flags and the collections a recurrence rule is made of.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EWSoftware.PDI
{
    [Flags]
    public enum DaysOfWeek
    {
        None = 0, Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64,
        Weekdays = Monday | Tuesday | Wednesday | Thursday | Friday,
        Weekends = Sunday | Saturday,
        EveryDay = Weekdays | Weekends
    }

    public enum RecurFrequency { Undefined, Yearly, Monthly, Weekly, Daily }

    /// <summary>A weekday, and which of its occurrences in the period (0 = every one, 1 = first, -1 = last).</summary>
    public class DayInstance
    {
        public DayInstance(int instance, DayOfWeek dayOfWeek) { Instance = instance; DayOfWeek = dayOfWeek; }
        public int Instance { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
    }

    public class DayInstanceCollection : Collection<DayInstance>
    {
        public void Add(int instance, DayOfWeek dayOfWeek) => Add(new DayInstance(instance, dayOfWeek));

        public void AddRange(IEnumerable<DayInstance> items)
        {
            foreach (var item in items) Add(item);
        }
    }

    /// <summary>Integers without repeats: adding one that is there already does nothing.</summary>
    public class UniqueIntegerCollection : Collection<int>
    {
        protected override void InsertItem(int index, int item)
        {
            if (!Contains(item)) base.InsertItem(index, item);
        }

        public void AddRange(IEnumerable<int> items)
        {
            foreach (var item in items) Add(item);
        }
    }

    public class DateTimeCollection : Collection<DateTime>
    {
    }
}
