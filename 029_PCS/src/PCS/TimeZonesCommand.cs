/*
 * Prints every system time zone sorted by base UTC offset, then by display name. Each Id is padded
 * to one column past the longest Id and followed by its display name. Arguments are ignored and
 * the command always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCS
{
    internal class TimeZonesCommand : CommandBase, ICommand
    {
        public const int ExitSuccess = 0;

        public TimeZonesCommand()
            : base("timezones", PCSStrings.TimeZonesCommand_Description)
        {
        }

        public int Execute(IEnumerable<string> args)
        {
            var max = TimeZoneInfo.GetSystemTimeZones().Max(tz => tz.Id.Length);
            Console.WriteLine(PCSStrings.TimeZonesCommand_TimeZoneId.PadRight(max + 1) + PCSStrings.TimeZonesCommand_DisplayName);
            // The dashed underline is padded the same way so it lines up under the two header
            // columns.
            Console.WriteLine("------------".PadRight(max + 1) + "------------");
            foreach (var timeZone in TimeZoneInfo.GetSystemTimeZones().OrderBy(tx => tx.BaseUtcOffset).ThenBy(tx => tx.DisplayName))
            {
                Console.WriteLine(timeZone.Id.PadRight(max + 1) + timeZone.DisplayName);
            }

            return ExitSuccess;
        }
    }
}
