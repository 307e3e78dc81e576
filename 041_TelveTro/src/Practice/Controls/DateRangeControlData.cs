using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using XmlDocument = System.Xml.XmlDocument;
using XmlNode = System.Xml.XmlNode;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Data that captures the values from <see cref="DateRangeControl"/>.
    /// </summary>
    [Serializable, DebuggerDisplay("{" + nameof(LongDescription) + "}")]
    public sealed class DateRangeControlData : IEquatable<DateRangeControlData>
    {
        /// <summary>
        /// Saturday is the assumed week end when none is stored, and SaveSettings writes null for
        /// it, so both places must change together.
        /// </summary>
        private const DayOfWeek DefaultWeekEndsOn = DayOfWeek.Saturday;

        /// <summary>
        /// Attempts to restore the data based upon the provided settings.
        /// </summary>
        /// <param name="settings">The data source that contains the settings.</param>
        /// <param name="additionalKey">An additional value that represents the context of the settings (i.e. POStatusOverriderFilter, JobAssignmentStatusOverriderFilter).</param>
        /// <returns>The data that was restored, otherwise null.</returns>
        public static DateRangeControlData RestoreFrom([NotNull] CommonStringKeyValueSettings settings, [CanBeNull] string additionalKey)
        {
           
            // A null or empty key gives bare names such as "NamedDateRange"; a key such as
            // "JobFilter" gives "JobFilter.NamedDateRange".
            additionalKey = additionalKey ?? string.Empty;
            if (additionalKey.Length > 0)
                additionalKey += ".";
            // Check and see if the include SettingsKey contains the valid meta data.  If it does not
            // then it is not restorable.
            NamedDateRange? namedDateRange = settings.GetEnumeration<NamedDateRange>(additionalKey + nameof(NamedDateRange));
            // Without a stored NamedDateRange nothing else under this key is read, even if dates
            // are stored.
            if (namedDateRange == null)
                return null;
            
            // A missing WeekEndsOn is the normal case for Saturday, because SaveSettings clears it
            // instead of writing it.
            DayOfWeek weekEndsOn = settings.GetEnumeration<DayOfWeek>(additionalKey + nameof(WeekEndsOn)) ?? DefaultWeekEndsOn;
            // If the selected calculator is not the one depicting a custom calculation then
            // we can simple use the calculator to determine the date range.
            if (namedDateRange.Value != NamedDateRange.Custom)
            {
                // Named ranges are recalculated from today on every restore instead of using
                // stored dates, so "Last Week" moves forward with the calendar.
                DateRangeCalculator calculator = namedDateRange.Value.GetCalculator();
                // Use the current date override value as the "today" date.
                DateRange? dateRange = calculator.Calculate(TrainingDateOverride.Instance.Today, weekEndsOn, ServiceManager.CurrentDataService);

                // Only save the defaults if we have a valid date range.  
                if (dateRange != null)
                {
                    // The calculator's upper bound is inclusive here, matching EndDate, which
                    // holds the last day in the range and not the day after it.
                    return new DateRangeControlData(dateRange.Value.LowerInclusive, dateRange.Value.InclusiveUpper, namedDateRange.Value, weekEndsOn);
                }
            }
            else
            {
                // When the calculator is the one that represents a custom range then try to use the
                // begin/end dates.
                DateTime? beginDate = settings.GetDateTime(additionalKey + nameof(BeginDate));
                // Custom is the only case where dates are stored; both must be present, and a
                // half-saved pair gives null.
                DateTime? endDate = settings.GetDateTime(additionalKey + nameof(EndDate));
                if (beginDate != null && endDate != null)
                {
                    return new DateRangeControlData(beginDate.Value, endDate.Value, namedDateRange.Value, weekEndsOn);
                }
            }
            
            // Reached when a named calculator yields no range or a custom range lacks a date.
            return null;
        }

        /// <summary>
        /// Saves the settings to the specified data source with the specified additional key value.
        /// </summary>
        /// <param name="settings">The settings source that will receive the data.</param>
        /// <param name="additionalKey">An additional value that represents the context of the settings (i.e. POStatusOverriderFilter, JobAssignmentStatusOverriderFilter).</param>
        public void SaveSettings([NotNull] CommonStringKeyValueSettings settings, [CanBeNull] string additionalKey)
        {
            // Keys must be built exactly as in RestoreFrom, or the saved values are never found
            // again.
            additionalKey = additionalKey ?? string.Empty;
             if (additionalKey.Length > 0)
                additionalKey += ".";
                
            // save meta data.
            settings.SetEnumeration(additionalKey + nameof(NamedDateRange), NamedDateRange);

            // Optimize the saving of the week end since this only pertains to
            // the "current" and "last" week related calculators.  Not the others
            // so save only when different.
            if (WeekEndsOn != DayOfWeek.Saturday)
                settings.SetEnumeration(additionalKey + nameof(WeekEndsOn), WeekEndsOn);
            else
                settings.SetEnumeration(additionalKey + nameof(WeekEndsOn), null);


            // Optimize the saving of the begin and end date to only save
            // when the calculator is custom.
            if (NamedDateRange == NamedDateRange.Custom)
            {
                // Only custom ranges keep fixed dates; named ranges are recalculated on restore.
                settings.SetDateTime(additionalKey + nameof(BeginDate), BeginDate);
                settings.SetDateTime(additionalKey + nameof(EndDate),  EndDate);
            }
            else
            {
                // Clearing the dates stops a stale custom pair from an earlier save being read if
                // the name later goes back to Custom.
                settings.SetDateTime(additionalKey + nameof(BeginDate), null);
                settings.SetDateTime(additionalKey + nameof(EndDate), null);
            }
        }

        /// <summary>
        /// Creates a new instance of a <see cref="DateRange"/>.
        /// </summary>
        /// <returns>A new <see cref="DateRange"/> object.</returns>
        public DateRange ToDateRange()
        {
            // EndDate is inclusive and DateRange takes an exclusive end, so one day is added: 1 to
            // 7 March becomes [1 March, 8 March).
            return new DateRange(BeginDate, EndDate.AddDays(1));
        }

        /// <summary>
        /// Creates a new instance of a <see cref="DateTimeRange"/>.
        /// </summary>
        /// <returns>A new <see cref="DateTimeRange"/> object.</returns>
        public DateTimeRange ToDateTimeRange()
        {
            // Same exclusive end as ToDateRange: midnight after EndDate, so the whole last day is
            // covered.
            return new DateTimeRange(BeginDate, EndDate.AddDays(1));
        }

        /// <summary>
        /// Converts the instance into it's XML representation, which can be read back
        /// in with a call to <see cref="M:TelveTro.Practice.Controls.DateRangeControlData.RestoreFrom"/>.
        /// </summary>
        /// <returns>A string representation of the XML.</returns>
        public string SerializeToXml()
        {
            // Dates use the invariant culture so the XML parses the same under any user culture;
            // the overload that takes a string must parse them the same way.
            var element = new XElement("DateRangeControlData",
                new XAttribute(nameof(BeginDate), this.BeginDate.ToString("d", CultureInfo.InvariantCulture)),
                new XAttribute(nameof(EndDate), this.EndDate.ToString("d", CultureInfo.InvariantCulture)),
                new XAttribute("CalculatorName", this.NamedDateRange.GetCalculator().Name),
                new XAttribute(nameof(WeekEndsOn), (int) this.WeekEndsOn));

            // WeekEndsOn is written as its number, which Enum.TryParse accepts on reading.
            return element.ToString();
        }

        /// <summary>
        /// Creates a new instance of <see cref="DateRangeControlData"/> from saved data through <see cref="M:TelveTro.Practice.Controls.DateRangeControlData.SerializeToXml"/>. 
        /// </summary>
        [CanBeNull]
        public static DateRangeControlData RestoreFrom([NotNull] string xml)
        {
            XmlDocument record = new XmlDocument();
            // With no resolver, external entities and DTDs named in the input are not fetched
            // while loading.
            record.XmlResolver = null;
            record.LoadXml(xml);

            // The root must be the first node, so input that begins with an XML declaration or a
            // comment will not reach the attributes.
            XmlNode rootElement = record.FirstChild;
            if (rootElement == null)
                return null;

            var attributes = rootElement.Attributes;
            if (attributes == null)
                return null;

            // A missing attribute makes the indexer return null, and reading Value then throws
            // instead of returning null.
            string beginDateText = attributes["BeginDate"].Value;
            if (!DateTime.TryParse(beginDateText, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime beginDate))
                return null;

            string endDateText = attributes["EndDate"].Value;
            if (!DateTime.TryParse(endDateText, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime endDate))
                return null;

            string weekEndsOnText = attributes["WeekEndsOn"].Value;
            // Accepts either the number written by SerializeToXml or a day name, in any letter
            // case.
            if (!Enum.TryParse(weekEndsOnText, true, out DayOfWeek weekEndsOn))
                return null;

            string calculatorName = attributes["CalculatorName"].Value;
            // The calculator is looked up by the name written by SerializeToXml, so renaming a
            // calculator breaks restoring older XML.
            NamedDateRange dateRange = NamedDateRangeExtensions.GetNamedDateRange(calculatorName);

            // The dates are stored without the stored calculator being rerun, unlike the settings
            // restore.
            return new DateRangeControlData(beginDate.Date, endDate.Date, dateRange, weekEndsOn);
        }

        /// <summary>
        /// Constructs an instance of <see cref="DateRangeControlData"/> populated with the provided values.
        /// </summary>
        public DateRangeControlData(DateTime beginDate, DateTime endDate, NamedDateRange namedDateRange, DayOfWeek weekEndsOn)
        {
            // Times are dropped so that equality and hashing compare whole days only.
            BeginDate = beginDate.Date;
            EndDate = endDate.Date;
            NamedDateRange = namedDateRange;
            WeekEndsOn = weekEndsOn;
        }

        /// <summary>
        /// The value provided by <see cref="P:TelveTro.Practice.Controls.DateRangeControl.BeginDate"/>.
        /// </summary>
        public DateTime BeginDate { get; private set; }

        /// <summary>
        /// The value provided by <see cref="P:TelveTro.Practice.Controls.DateRangeControl.EndDate"/>.
        /// </summary>
        public DateTime EndDate { get; private set; }

        /// <summary>
        /// The value provided by <see cref="P:TelveTro.Practice.Controls.DateRangeControl.NamedDateRange"/>.
        /// </summary>
        public NamedDateRange NamedDateRange { get; private set; }

        /// <summary>
        /// The value provided by <see cref="P:TelveTro.Practice.Controls.DateRangeControl.WeekEndsOn"/>.
        /// </summary>
        public DayOfWeek WeekEndsOn { get; private set; }

        public bool Equals(DateRangeControlData other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // All four fields take part; two ranges with the same dates but different names or
            // week ends are not equal.
            return other.BeginDate.Equals(BeginDate) && other.EndDate.Equals(EndDate) && Equals(other.NamedDateRange, NamedDateRange) && Equals(other.WeekEndsOn, WeekEndsOn);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check; the class is sealed, so no subclass can compare equal.
            if (obj.GetType() != typeof(DateRangeControlData))
            {
                return false;
            }

            return Equals((DateRangeControlData) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = BeginDate.GetHashCode();
                // 397 is an odd prime multiplier; unchecked lets overflow wrap instead of
                // throwing.
                hashCode = (hashCode * 397) ^ EndDate.GetHashCode();
                hashCode = (hashCode * 397) ^ NamedDateRange.GetHashCode();
                hashCode = (hashCode * 397) ^ WeekEndsOn.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Object.Equals handles null on either side before calling the override.
        /// </summary>
        public static bool operator ==(DateRangeControlData left, DateRangeControlData right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(DateRangeControlData left, DateRangeControlData right)
        {
            return !Equals(left, right);
        }

        /// <inheritdoc />
        [NotNull]
        public override string ToString()
        {
            return LongDescription;
        }

        /// <summary>
        /// short friendly descriptor.  For example:  "Last Week".
        /// </summary>
        [CanBeNull]
        public string ShortDescription => NamedDateRange.GetCalculator().GetDisplayName(Formatter.CurrentUICulture, GlossaryTerms.Instance);

        /// <summary>
        /// long friendly descriptor.  For example:  "Last Week (07/07/2012 - 07/13/2012); Week End On: Saturday".
        /// </summary>
        [NotNull]
        public string LongDescription 
        {
            get
            {
                return StringFormatter.Format(ControlStrings.DateRangeControlData_LongDescriptionTemplate, 
                    new string[]
                    {
                        ShortDescription,
                        BeginDate.ToString("d", Formatter.CurrentCulture),
                        EndDate.ToString("d", Formatter.CurrentCulture),
                        Formatter.CurrentCulture.DateTimeFormat.GetDayName(WeekEndsOn)
                    });   
            }
           
        }

        /// <summary>
        /// short friendly description, suitable for small screen.
        /// </summary>
        [NotNull]
        public string MediumDescription
        {
            get
            {
                // Only week-based ranges depend on WeekEndsOn, so only they show it.
                switch (NamedDateRange)
                {
                        // Return the same as the long description, which includes the week end on day.
                    case NamedDateRange.CurrentWeek:
                    case NamedDateRange.PreviousWeek:
                    case NamedDateRange.NextWeek:
                    case NamedDateRange.CurrentWeekToDate:
                        return LongDescription;

                    default:
                        {
                            // Do not include the week end on day information
                            // as it isn't applicable to these calculators.
                            return StringFormatter.Format(ControlStrings.DateRangeControlData_MediumDescriptionTemplate, 
                                new string[]
                                {
                                    ShortDescription,
                                    BeginDate.ToString("d", Formatter.CurrentCulture),
                                    EndDate.ToString("d", Formatter.CurrentCulture)
                                });
                        }
                }
            }
            
        }
    }
}
