namespace TelveTro.Common.Office.Outlook {
  /// <summary>Defines wrapper methods and properties for Outlook.MeetingItem.</summary>
  internal interface MeetingItem : Item {

    /// <summary>
    /// Unlike the mail item, this one can be set.
    /// </summary>
    Recipients Recipients { get; set; }

    /// <summary>Gets the Importance property for a Microsoft Outlook item.</summary>
    OlImportance Importance { get; }
  }

}
