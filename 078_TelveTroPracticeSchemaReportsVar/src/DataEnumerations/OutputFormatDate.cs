namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   /// <summary>
   /// The comments give the en-US result. The real patterns come from the current culture.
   /// </summary>
   public enum OutputFormatDate
      {
      RegionalShortTime,                        // t, h:mm tt
      RegionalLongTime,                         // T, h:mm:ss tt
      RegionalShortestDateShortTime,            // "M/d/yy h:mm tt"
      FullShortestDateRegionalShortTime,        // "MM/dd/yy h:mm tt"
      RegionalShortDateShortTime,               // g, "M/d/yyyy h:mm tt"
      RegionalShortDateLongTime,                // G, "M/d/yyyy h:mm:ss tt"
      RegionalLongDateShortTime,                // f, "dddd, MMMM dd, yyyy h:mm tt"
      RegionalLongDateLongTime,                 // F, "dddd, MMMM dd, yyyy h:mm:ss tt"

      RegionalMonthDay,                         // ShortDatePattern without year, "M/d"
      RegionalShortestDate,                     // ShortDatePattern with yyyy made into yy ("M/d/yy" in en-US)
      RegionalShortDate,                        // d, "M/d/yyyy"
      RegionalShortDateMultiLine,               // ShortDatePattern with year separator made into " ", "M/d yyyy"
      FullShortestDate,                         // "MM/dd/yy"
      FullShortDate,                            // "M" made into "MM", "d" made into "dd", "MM/dd/yyyy"
      FullMonthDayShortDayName,                 // FullShortDate without year, "MM/dd ddd"
      ShortMonthNameShortDayShortDayName,       // "ddd MMM d"
      RegionalMonthDayLongDayName,              // "dddd, M/d"
      RegionalLongDate,                         // D, "dddd, MMMM dd, yyyy"
      RegionalLongMonthNameDay,                 // M, "MMMM dd"
      RegionalYearLongMonthName,                // Y, "MMMM, yyyy"
      RegionalYearLongMonthNameDay,             // "MMMM d, yyyy"
      ShortestYearShortMonthNameDash,           // "MMM-yy"
      ShortestYearShortMonthNameSpace,          // "MMM yy"
      ShortestYearLongMonthNameDash,            // "MMMM-yy"
      ShortestYearLongMonthNameSpace,           // "MMMM yy"
      YearShortMonthNameDash,                   // "MMM-yyyy"
      YearShortMonthNameSpace,                  // "MMM yyyy"
      YearLongMonthNameDash,                    // "MMMM-yyyy"
      YearLongMonthNameSpace,                   // "MMMM yyyy"
      DayName,                                  // "dddd"
      YYYY,                                     // "yyyy"
      DateShortNumericMonthYear,                // "MM/yy"
      DateTime255ISO,                           // "yyyy-MM-dd HH:mm:ss", sorts as text
      }
   }
