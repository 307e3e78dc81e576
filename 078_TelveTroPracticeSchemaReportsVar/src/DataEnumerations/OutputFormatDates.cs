/*
 * Turns an OutputFormatDate choice into a .NET date format string for a culture, and maps format
 * strings back to those choices. GetConvertedDatePattern returns either a one-letter standard
 * format or a custom pattern built by the nested DateTimeFormatParser from the culture's
 * DateTimeFormatInfo. Parser methods call back into GetConvertedDatePattern through
 * GetDatePattern, expanding any one-letter result, so one choice is often built from another.
 * Parsers are cached per culture name in a static dictionary, and each parser memoizes three
 * derived patterns.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   internal static class OutputFormatDates
      {
      /// <summary>
      /// Expands the ten one-letter standard formats into the culture's pattern text. "f", "g" and
      /// "G" are built by joining a date and a time pattern with a space. Any other input throws
      /// NotSupportedException, including the lowercase aliases "m" and "y".
      /// </summary>
      [NotNull]
      internal static string GetUIPatternFromShorthandPattern( string datePattern, DateTimeFormatInfo dtfi)
         {
         switch ( datePattern)
            {
            case "d":   return dtfi.ShortDatePattern;
            case "D":   return dtfi.LongDatePattern;
            case "f":   return dtfi.LongDatePattern + " " + dtfi.ShortTimePattern;
            case "F":   return dtfi.FullDateTimePattern;
            case "g":   return dtfi.ShortDatePattern + " " + dtfi.ShortTimePattern;
            case "G":   return dtfi.ShortDatePattern + " " + dtfi.LongTimePattern;
            case "M":   return dtfi.MonthDayPattern;
            case "t":   return dtfi.ShortTimePattern;
            case "T":   return dtfi.LongTimePattern;
            case "Y":   return dtfi.YearMonthPattern;
            }

         throw new NotSupportedException();
         }

      /// <summary>
      /// Gives "m" for "M" and "y" for "Y", which .NET treats as equal standard formats, and null
      /// for any other input.
      /// </summary>
      [CanBeNull]
      internal static string GetEquivalentShorthandPattern( string datePattern)
         {
         switch ( datePattern)
            {
            case "M":   return "m";
            case "Y":   return "y";
            default:    return null;
            }
         }

      /// <summary>
      /// Where .NET already has a standard format, returns its one letter, so the culture expands
      /// it when the date is formatted. Otherwise returns a custom pattern derived from the
      /// culture's own patterns; the last four cases return fixed, culture-independent text. A
      /// value outside the switch throws NotSupportedException. Example: RegionalShortestDate in
      /// en-US resolves "d" to "M/d/yyyy" and shortens it to "M/d/yy".
      /// </summary>
      [NotNull]
      internal static string GetConvertedDatePattern( this OutputFormatDate outputFormatDate, [NotNull] IFormatProvider formatProvider)
         {
         // Fetched before the switch, even for cases that return a fixed string. A culture
         // rejected by GetInstance therefore throws for every choice.
         DateTimeFormatParser dateFormatParser = DateTimeFormatParser.GetInstance( formatProvider);

         switch ( outputFormatDate)
            {
            //
            // Simple standard formats
            //
            case OutputFormatDate.RegionalShortTime:                                // shorthand pattern
                return "t";
            case OutputFormatDate.RegionalLongTime:                                 // shorthand pattern
                return "T";
            //
            // Simple custom formats (a date pattern with the short time pattern appended)
            //
            case OutputFormatDate.RegionalShortestDateShortTime:                    // "M/d/yy h:mm tt"
                // RegionalShortestDate is resolved first, then a space and the culture's
                // ShortTimePattern are appended, giving "M/d/yy h:mm tt" in en-US.
                return dateFormatParser.AppendShortTime( OutputFormatDate.RegionalShortestDate);
            case OutputFormatDate.FullShortestDateRegionalShortTime:                // "MM/dd/yy h:mm tt"
                return dateFormatParser.AppendShortTime( OutputFormatDate.FullShortestDate);
            case OutputFormatDate.RegionalShortDateShortTime:                       // shorthand pattern
                return "g";
            case OutputFormatDate.RegionalShortDateLongTime:                        // shorthand pattern
                return "G";
            case OutputFormatDate.RegionalLongDateShortTime:                        // shorthand pattern
                return "f";
            case OutputFormatDate.RegionalLongDateLongTime:                         // shorthand pattern
                return "F";
            //
            // Simple standard formats
            //
            case OutputFormatDate.RegionalMonthDay:                                 // ShortDatePattern without year, "M/d"
                // The year and the single separator before it are cut from the expanded short
                // date, giving "M/d" from "M/d/yyyy".
                return dateFormatParser.RemoveYearElement( OutputFormatDate.RegionalShortDate);
            case OutputFormatDate.RegionalShortestDate:                             // ShortDatePattern with yyyy made into yy ("M/d/yy" in en-US)
                return dateFormatParser.ShortenYearElement( OutputFormatDate.RegionalShortDate);
            case OutputFormatDate.RegionalShortDate:                                // shorthand pattern, "M/d/yyyy"
                return "d";
            //
            // Custom formats
            //
            case OutputFormatDate.RegionalShortDateMultiLine:                       // ShortDatePattern with year separator made into " ", "M/d yyyy"
                // Keeps the year but swaps its separator for a space, so "M/d/yyyy" becomes "M/d
                // yyyy".
                return dateFormatParser.RemoveYearElement( OutputFormatDate.RegionalShortDate, removeSeparatorOnly: true);
            case OutputFormatDate.FullShortestDate:                                 // FullShortDate with "yyyy" made into "yy", "MM/dd/yy"
                return dateFormatParser.ShortenYearElement( OutputFormatDate.FullShortDate);
            case OutputFormatDate.FullShortDate:                                    // "M" made into "MM", "d" made into "dd", "MM/dd/yyyy"
                return dateFormatParser.GetFullShortDate();
            case OutputFormatDate.FullMonthDayShortDayName:                         // FullShortDate without year, "MM/dd ddd"
                // The year-less full short date gets a short day name appended, e.g. "MM/dd/yyyy"
                // becomes "MM/dd" and then "MM/dd ddd".
                return dateFormatParser.RemoveYearElement( OutputFormatDate.FullShortDate) + " ddd";
            case OutputFormatDate.ShortMonthNameShortDayShortDayName:               // "ddd MMM d"
                return "ddd " + dateFormatParser.GetShortMonthNameShortDay();
            case OutputFormatDate.RegionalMonthDayLongDayName:                      // "dddd, M/d"
                // Built on RegionalMonthDay. Where RemoveYearElement keeps the whole short date,
                // the year stays in this pattern too.
                return "dddd, " + dateFormatParser.GetDatePattern( OutputFormatDate.RegionalMonthDay);
            //
            // Simple standard formats
            //
            case OutputFormatDate.RegionalLongDate:                                 // shorthand pattern, "dddd, MMMM dd, yyyy"
                return "D";
            case OutputFormatDate.RegionalLongMonthNameDay:                         // shorthand pattern, "MMMM dd"
                return "M";
            case OutputFormatDate.RegionalYearLongMonthName:                        // shorthand pattern, "MMMM, yyyy"
                return "Y";
            //
            // Custom formats
            //
            case OutputFormatDate.RegionalYearLongMonthNameDay:                     // element order taken from LongDatePattern
                return dateFormatParser.GetRegionalYearLongMonthNameDay();
            case OutputFormatDate.ShortestYearShortMonthNameDash:                   // "MMM-yy"
                // The six year-month cases differ only in their three flags; element order always
                // comes from the culture's YearMonthPattern.
                return dateFormatParser.GetYearMonthPattern( shortestYear: true, shortMonthName: true, dash: true);
            case OutputFormatDate.ShortestYearShortMonthNameSpace:                  // "MMM yy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: true, shortMonthName: true, dash: false);
            case OutputFormatDate.ShortestYearLongMonthNameDash:                    // "MMMM-yy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: true, shortMonthName: false, dash: true);
            case OutputFormatDate.ShortestYearLongMonthNameSpace:                   // "MMMM yy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: true, shortMonthName: false, dash: false);
            case OutputFormatDate.YearShortMonthNameDash:                           // "MMM-yyyy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: false, shortMonthName: true, dash: true);
            case OutputFormatDate.YearShortMonthNameSpace:                          // "MMM yyyy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: false, shortMonthName: true, dash: false);
            case OutputFormatDate.YearLongMonthNameDash:                            // "MMMM-yyyy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: false, shortMonthName: false, dash: true);
            case OutputFormatDate.YearLongMonthNameSpace:                           // "MMMM yyyy"
                return dateFormatParser.GetYearMonthPattern( shortestYear: false, shortMonthName: false, dash: false);
            case OutputFormatDate.DayName: return "dddd";
            case OutputFormatDate.YYYY: return "yyyy";
            case OutputFormatDate.DateShortNumericMonthYear: return "MM/yy";
            // HH is the 24-hour clock, so this pattern has no AM/PM designator.
            case OutputFormatDate.DateTime255ISO: return "yyyy-MM-dd HH:mm:ss";
            }

         throw new NotSupportedException();
         }

      /// <summary>
      /// Accepts exactly five patterns by exact, case-sensitive comparison. Anything else returns
      /// false, including null and other patterns .NET could format.
      /// </summary>
      internal static bool ValidateCustomDatePattern( string outputFormat)
         {
         if ( outputFormat == "yyyy.MM.dd")
            return true;

         if ( outputFormat == "d-MMM-yyyy")
            return true;

         if ( outputFormat == "yy")
            return true;

         if ( outputFormat == "ddd")
            return true;

         if ( outputFormat == "dddd")
            return true;

         return false;
         }

      /// <summary>
      /// True when PracticeReportFormulaEngine.GetTimestampValue, called with null and an empty
      /// string, returns a non-null value. While this holds, GetInstance accepts only four culture
      /// names.
      /// </summary>
      internal static bool IsTesting()
         {
         return PracticeReportFormulaEngine.GetTimestampValue( null, string.Empty) != null;
         }

      /// <summary>
      /// Maps a format string to its OutputFormatDate by exact, case-sensitive match, accepting
      /// one-letter standard formats, the "m" and "y" aliases and en-US expansions; unmatched text
      /// returns null. Both "dddd, MMMM d, yyyy" and "dddd, MMMM dd, yyyy" give RegionalLongDate.
      /// No case yields YearShortMonthNameDash, YearShortMonthNameSpace, DayName, YYYY,
      /// DateShortNumericMonthYear or DateTime255ISO.
      /// </summary>
      internal static OutputFormatDate? GetOutputFormatDate_2014_1_0_25( string outputFormat)
         {
         switch ( outputFormat)
            {
         //
         // All en-US custom patterns in database 
         //
         case "D":
         case "dddd, MMMM d, yyyy":
         case "dddd, MMMM dd, yyyy":
            return OutputFormatDate.RegionalLongDate;                       // Wednesday, July 23, 2014

         case "F":
         case "dddd, MMMM dd, yyyy h:mm:ss tt":
            return OutputFormatDate.RegionalLongDateLongTime;               // Wednesday, July 23, 2014 9:32:10 AM

         case "f":
         case "dddd, MMMM dd, yyyy h:mm tt":
            return OutputFormatDate.RegionalLongDateShortTime;              // Wednesday, July 23, 2014 9:32 AM

         case "M":
         case "m":
         case "MMMM dd":
            return OutputFormatDate.RegionalLongMonthNameDay;               // July 23

         case "T":
         case "h:mm:ss tt":
            return OutputFormatDate.RegionalLongTime;                       // 9:32:10 AM

         case "M/d":
            return OutputFormatDate.RegionalMonthDay;                       // 7/23

         case "dddd, M/d":
            return OutputFormatDate.RegionalMonthDayLongDayName;            // Wednesday, 7/23

         case "d":
         case "M/d/yyyy":
            return OutputFormatDate.RegionalShortDate;                      // 7/23/2014

         case "G":
         case "M/d/yyyy h:mm:ss tt":
            return OutputFormatDate.RegionalShortDateLongTime;              // 7/23/2014 9:32:10 AM

         case "g":
         case "M/d/yyyy h:mm tt":
            return OutputFormatDate.RegionalShortDateShortTime;             // 7/23/2014 9:32 AM

         case "M/d yyyy":
            return OutputFormatDate.RegionalShortDateMultiLine;             // 7/23 2014

         case "M/d/yy":
            return OutputFormatDate.RegionalShortestDate;                   // 7/23/14

         case "t":
         case "h:mm tt":
            return OutputFormatDate.RegionalShortTime;                      // 9:32 AM

         case "Y":
         case "y":
         case "MMMM, yyyy":
            return OutputFormatDate.RegionalYearLongMonthName;              // July, 2014

         case "MMMM d, yyyy":
            return OutputFormatDate.RegionalYearLongMonthNameDay;           // July 23, 2014

         case "MM/dd ddd":
            return OutputFormatDate.FullMonthDayShortDayName;               // 07/23 Wed

         case "MM/dd/yyyy":
            return OutputFormatDate.FullShortDate;                          // 07/23/2014

         case "MM/dd/yy":
            return OutputFormatDate.FullShortestDate;                       // 07/23/14

         case "MM/dd/yy h:mm tt":
            return OutputFormatDate.FullShortestDateRegionalShortTime;      // 07/23/14 9:32 AM

         case "ddd MMM-d":
         case "ddd MMM d":
            return OutputFormatDate.ShortMonthNameShortDayShortDayName;     // Wed Jul 23

         case "MMM-yy":
            return OutputFormatDate.ShortestYearShortMonthNameDash;         // Jul-14

         case "MMM yy":
            return OutputFormatDate.ShortestYearShortMonthNameSpace;        // Jul 14

         case "MMMM-yy":
            return OutputFormatDate.ShortestYearLongMonthNameDash;          // July-14

         case "MMMM yy":
            return OutputFormatDate.ShortestYearLongMonthNameSpace;         // July 14

         case "MMMM-yyyy":
            return OutputFormatDate.YearLongMonthNameDash;                  // July-2014

         case "MMMM yyyy":
            return OutputFormatDate.YearLongMonthNameSpace;                 // July 2014

         default:
            return null;
            }
         }
      /// <summary>
      /// Per-culture helper that derives patterns from one culture's DateTimeFormatInfo. Its
      /// constructor is private, so instances come only from GetInstance.
      /// </summary>
      private class DateTimeFormatParser
         {
         private DateTimeFormatParser( System.Globalization.CultureInfo currentCulture)
            {
            _currentCulture = currentCulture;
            _dtfi = currentCulture.DateTimeFormat;
            }

         /// <summary>
         /// Passed back into GetConvertedDatePattern so nested lookups resolve against this same
         /// culture.
         /// </summary>
         private readonly CultureInfo _currentCulture;
         private readonly DateTimeFormatInfo _dtfi;

         #region Factory methods

         /// <summary>
         /// Created on the first GetInstance call and only added to, so each culture's parser, with
         /// its memoized patterns, is built once per process.
         /// </summary>
         private static Dictionary<string, DateTimeFormatParser> DateTimeFormatParsers;

         internal static DateTimeFormatParser GetInstance( [NotNull] IFormatProvider formatProvider)
            {
            if ( formatProvider == null)
               throw new ArgumentNullException( "formatProvider");

            if ( DateTimeFormatParsers == null)
               DateTimeFormatParsers = new Dictionary<string, DateTimeFormatParser>();

            // The key is the resolved culture's name, so two providers that resolve to the same
            // name share one parser.
            var currentCulture = CurrentCultureInfo.GetInstance( formatProvider);
            string cultureKey = currentCulture.Name;
            DateTimeFormatParser dateTimeFormatParser;
            if ( !DateTimeFormatParsers.TryGetValue( cultureKey, out dateTimeFormatParser))
               {
               // Checked only on a cache miss and before the Add, so a rejected culture is never
               // cached and throws again on every call.
               if ( IsTesting() && cultureKey != "fr-CA" && cultureKey != "en-CA" && cultureKey != "en-GB" && cultureKey != "en-US")
                  throw new NotSupportedException( InvariantCulture.Format( "formatProvider = \"{0}\"", new object[] { formatProvider }));

               dateTimeFormatParser = new DateTimeFormatParser( currentCulture);
               DateTimeFormatParsers.Add( cultureKey, dateTimeFormatParser);
               }

            return dateTimeFormatParser;
            }

         #endregion

         /// <summary>
         /// Resolves another choice with this parser's culture. A one-letter result is a standard
         /// format, so it is expanded to pattern text that callers can edit. Every one-letter value
         /// GetConvertedDatePattern returns is one GetUIPatternFromShorthandPattern handles.
         /// Example: RegionalShortDate gives "d", which becomes "M/d/yyyy" in en-US.
         /// </summary>
         internal string GetDatePattern( OutputFormatDate outputFormatDate)
            {
            string datePattern = outputFormatDate.GetConvertedDatePattern( _currentCulture);
            if ( datePattern.Length == 1)
               datePattern = GetUIPatternFromShorthandPattern( datePattern, _dtfi);

            return datePattern;
            }

         internal string AppendShortTime( OutputFormatDate outputFormatDate)
            {
            return GetDatePattern( outputFormatDate) + " " + _dtfi.ShortTimePattern;
            }

         /// <summary>
         /// Plain text replace of "yyyy" with "yy"; a pattern with no "yyyy" comes back unchanged.
         /// </summary>
         internal string ShortenYearElement( OutputFormatDate outputFormatDate)
            {
            return GetDatePattern( outputFormatDate).Replace( "yyyy", "yy");
            }

         /// <summary>
         /// Only the two numeric short-date choices are handled; any other value reaches the
         /// InvalidOperationException. The first "M" marks the month, and the year and day
         /// positions relative to it decide where to cut.
         /// </summary>
         internal string RemoveYearElement( OutputFormatDate outputFormatDate, bool removeSeparatorOnly = false)
            {
            switch ( outputFormatDate)
               {
               case OutputFormatDate.RegionalShortDate:
               case OutputFormatDate.FullShortDate:
                  string datePattern = GetDatePattern( outputFormatDate);
                  int monthDayBoundary = StringOrdinal.IndexOf( datePattern, "M");
                  bool yearFirst = StringOrdinal.IndexOf( datePattern, "y") < monthDayBoundary;
                  bool dayLast = StringOrdinal.IndexOf( datePattern, "d") > monthDayBoundary;

                  // With the year first, the cut falls between the last "y" and the first "M".
                  // Otherwise it falls between the first "y" and the last "d" when the day follows
                  // the month, or the last "M" when the day precedes it.
                  string yearOrMonth = yearFirst ? "M" : "y";
                  string monthOrDay = yearFirst ? "y" : dayLast ? "d" : "M";

                  int firstYearOrMonth = StringOrdinal.IndexOf( datePattern, yearOrMonth);
                  int sepToMonthOrDay = StringOrdinal.LastIndexOf( datePattern, monthOrDay);       // index of "M" or "d"
                  // The cut needs exactly one separator character between the two elements. With
                  // any other gap the whole pattern is returned, year included. Example: "dd. MM.
                  // yyyy" has "y" at 8 and its last "M" at 5; 8 - 5 = 3, so it comes back whole.
                  if ( firstYearOrMonth - sepToMonthOrDay != 2)
                     return datePattern;

                  // The names fit the year-last case. With the year first, dayMonthPattern holds
                  // the year and yearMonthPattern holds month and day: "yyyy-MM-dd" splits at
                  // index 4 into "yyyy" and "MM-dd".
                  string dayMonthPattern = datePattern.Substring( startIndex: 0, length: sepToMonthOrDay + 1);
                  string yearMonthPattern = datePattern.Substring( firstYearOrMonth);

                  // Both halves are kept with a space in place of the one separator, so
                  // "dd/MM/yyyy" becomes "dd/MM yyyy" and "yyyy-MM-dd" becomes "yyyy MM-dd".
                  if ( removeSeparatorOnly)
                     return dayMonthPattern + " " + yearMonthPattern;
                  else
                     {
                     // Returns whichever half lacks the year: the tail when the year leads, the
                     // head otherwise.
                     if ( yearFirst)
                        return yearMonthPattern;
                     else
                        return dayMonthPattern;
                     }
               }

            throw new InvalidOperationException();
            }

         /// <summary>
         /// Memoized per parser, and so per culture; null means not yet computed.
         /// </summary>
         private string _fullShortDate;
         internal string GetFullShortDate()
            {
            // Month and day are doubled only when not already doubled, so "M/d/yyyy" becomes
            // "MM/dd/yyyy" while "dd/MM/yyyy" is kept as it is.
            if ( _fullShortDate == null)
               {
               string result = _dtfi.ShortDatePattern;
               if ( !result.Contains( "MM"))
                  result = result.Replace( "M", "MM");
               if ( !result.Contains( "dd"))
                  result = result.Replace( "d", "dd");
               _fullShortDate = result;
               }
            return _fullShortDate;
            }

         private string _shortMonthNameShortDay;
         /// <summary>
         /// Picks "MMM d" or "d MMM" by whether "MMM" comes before the day number in
         /// LongDatePattern. A pattern without "MMM" gives -1 and so "MMM d". Example "dddd, MMMM
         /// d, yyyy": the first "d" is the day name at 0, the search resumes at 4 and finds the day
         /// at 11, and "MMM" at 6 is earlier, giving "MMM d".
         /// </summary>
         internal string GetShortMonthNameShortDay()
            {
            if ( _shortMonthNameShortDay == null)
               {
               string longPattern = _dtfi.LongDatePattern;

               int dddIndex = StringOrdinal.IndexOf( longPattern, "ddd");
               int dayPatternIndex = StringOrdinal.IndexOf( longPattern, "d");
               // The first "d" found starts the day-name run, so the search restarts four
               // characters on, which clears a "dddd" run.
               if ( dddIndex == dayPatternIndex)
                  dayPatternIndex = StringOrdinal.IndexOf( longPattern, "d", dddIndex + 4);

               _shortMonthNameShortDay = StringOrdinal.IndexOf( longPattern, "MMM") < dayPatternIndex ? "MMM d" : "d MMM";
               }
            return _shortMonthNameShortDay;
            }

         private string _regionalYearLongMonthNameDay;
         /// <summary>
         /// Rebuilds the long date as day, full month name and four-digit year, in the long
         /// pattern's element order. The day is "dd" when the short date pads it. LongDatePattern
         /// is split on spaces and , . / - and each token's position is recorded by its leading
         /// letters. A day-name token only fills the "dddd" slot, which stands in for the day when
         /// no day-number token exists.
         /// </summary>
         internal string GetRegionalYearLongMonthNameDay()
            {
            if ( _regionalYearLongMonthNameDay == null)
               {
               string dayPattern = GetDatePattern( OutputFormatDate.RegionalShortDate).Contains( "dd") ? "dd" : "d";

               var patternLocationByType = new Dictionary<string, int?>() {
                  { "dddd", null },
                  { "dd", null },
                  { "MMMM", null },
                  { "MM", null },
                  { "yyyy", null },
                  };

               // Every token advances the position, matched or not, so literal words count but
               // only the relative order is used.
               int location = 1;
               foreach ( var longDatePart in _dtfi.LongDatePattern.Split( new char[] { ' ', ',', '.', '/', '-' }, StringSplitOptions.RemoveEmptyEntries))
                  {
                  if ( StringOrdinal.StartsWith( longDatePart, "ddd"))
                     patternLocationByType[ "dddd"] = location;
                  else if ( StringOrdinal.StartsWith( longDatePart, "d"))
                     patternLocationByType[ "dd"] = location;
                  else if ( StringOrdinal.StartsWith( longDatePart, "MMM"))
                     patternLocationByType[ "MMMM"] = location;
                  else if ( StringOrdinal.StartsWith( longDatePart, "M"))
                     patternLocationByType[ "MM"] = location;
                  else if ( StringOrdinal.StartsWith( longDatePart, "yy"))
                     patternLocationByType[ "yyyy"] = location;
                  ++location;
                  }

               // Missing elements take distinct negative positions, -3, -2 and -1, so they sort
               // before any real token and the first, middle and last choice stays well defined.
               int dayPatternLocation = patternLocationByType[ "dd"] ?? patternLocationByType[ "dddd"] ?? -3;
               int monthPatternLocation = patternLocationByType[ "MMMM"] ?? patternLocationByType[ "MM"] ?? -2;
               int yearPatternLocation = patternLocationByType[ "yyyy"] ?? -1;

               int firstLocation = Math.Min( dayPatternLocation, Math.Min( monthPatternLocation, yearPatternLocation));
               int lastLocation = Math.Max( dayPatternLocation, Math.Max( monthPatternLocation, yearPatternLocation));
               // With three distinct positions, the one strictly between the smallest and the
               // largest is the middle.
               int middleLocation = firstLocation < dayPatternLocation && dayPatternLocation < lastLocation ? dayPatternLocation :
                  firstLocation < monthPatternLocation && monthPatternLocation < lastLocation ? monthPatternLocation : yearPatternLocation;
               // A comma follows the day when the day sits right before the year. Example "dddd,
               // MMMM d, yyyy": the month is at 2, the day at 3 and the year at 4, so with
               // "M/d/yyyy" as short date the result is "MMMM d, yyyy".
               if ( (firstLocation == dayPatternLocation && middleLocation == yearPatternLocation) ||
                    (middleLocation == dayPatternLocation && lastLocation == yearPatternLocation))
                  dayPattern += ",";

               _regionalYearLongMonthNameDay = 
                  (firstLocation == dayPatternLocation ? dayPattern : firstLocation == monthPatternLocation ? "MMMM" : "yyyy") + " " +
                  (middleLocation == dayPatternLocation ? dayPattern : middleLocation == monthPatternLocation ? "MMMM" : "yyyy") + " " +
                  (lastLocation == dayPatternLocation ? dayPattern : lastLocation == monthPatternLocation ? "MMMM" : "yyyy");
               }
            return _regionalYearLongMonthNameDay;
            }

         /// <summary>
         /// Uses YearMonthPattern only to decide whether the year leads the month. The culture's
         /// own separators and literals are dropped for a single dash or space. If the pattern has
         /// an "M" but no "y", IndexOf gives -1 and the year goes first. Example: a month-first
         /// pattern with all three flags set gives "MMM-yy".
         /// </summary>
         internal string GetYearMonthPattern( bool shortestYear, bool shortMonthName, bool dash)
            {
            string yearMonthPattern = _dtfi.YearMonthPattern;
            int monthIndex = StringOrdinal.IndexOf( yearMonthPattern, "M");
            bool yearFirst = StringOrdinal.IndexOf( yearMonthPattern, "y") < monthIndex;
            string year = shortestYear ? "yy" : "yyyy";
            string month = shortMonthName ? "MMM" : "MMMM";

            return StringFormatter.Format( "{0}{1}{2}", new string[] { yearFirst ? year : month, dash ? "-" : " ", yearFirst ? month : year });
            }
         }
      }
   }
