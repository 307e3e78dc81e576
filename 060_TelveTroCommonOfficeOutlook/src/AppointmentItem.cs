using System;

namespace TelveTro.Common.Office.Outlook {

  /// <summary>Defines wrapper methods and properties for Outlook.AppointmentItem.</summary>
  public interface AppointmentItem : Item {
    /// <summary>
    /// Gets or sets the location of the appointment.
    /// </summary>
    string Location { get; set; }

    /// <summary>
    /// Gets or sets the starting date and time for an appointment.
    /// </summary>
    DateTime Start { get; set; }

    /// <summary>Gets or sets the ending date and time of an appointment.</summary>
    DateTime End { get; set; }

    /// <summary>Indicates whether an appointment lasts all day.</summary>
    bool AllDayEvent { get; set; }

    /// <summary>Gets or sets the duration of the appointment in minutes.</summary>
    int Duration { get; set; }


    /// <summary>Gets or sets the name of the appointment organizer.</summary>
    string Organizer { get; set; }
    /// <summary>Returns the state of an AppointmentItem object that is a recurring appointment.</summary>
    OlRecurrenceState RecurrenceState { get; set; }
    /// <summary>Gets or sets the Importance property for a Microsoft Outlook item.</summary>
    OlImportance Importance { get; set; }
  }
}
