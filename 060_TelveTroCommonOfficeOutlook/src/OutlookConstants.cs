/*
 * Groups string constants: property names of Outlook items, and data-set and table names for
 * appointments and for tasks.
 */
namespace TelveTro.Common.Office.Outlook {
  /// <summary>
  /// Defines constant values used with Outlook collections.
  /// </summary>
  public static class OutlookConstants {
    /// <summary>
    /// Each string equals the constant's own name and matches a property name on the item
    /// interfaces, such as Start and End on AppointmentItem or EntryID on Item.
    /// </summary>
    public static class ColumnsNames {
      public const string Subject = "Subject";
      public const string Location = "Location";
      public const string Start = "Start";
      public const string End = "End";
      public const string AllDayEvent = "AllDayEvent";
      public const string Duration = "Duration";
      public const string Organizer = "Organizer";
      public const string Importance = "Importance";
      public const string Sensitivity = "Sensitivity";
      public const string Body = "Body";
      public const string RecurrenceState = "RecurrenceState";
      public const string EntryID = "EntryID";
      public const string StoreID = "StoreID";
      public const string StartDate = "StartDate";
      public const string DueDate = "DueDate";
      public const string Status = "Status";
      public const string PercentComplete = "PercentComplete";
    }

    /// <summary>
    /// The Calendar data set holds an Appointment table.
    /// </summary>
    public static class Appointments {
      public const string DataSetName = "Calendar";
      public const string TableName = "Appointment";
    }

    /// <summary>
    /// Tasks uses the same string for both the data-set name and the table name.
    /// </summary>
    public static class Tasks {
      public const string DataSetName = "Tasks";
      public const string TableName = "Tasks";
    }
  }
}
