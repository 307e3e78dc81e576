/*
 * Builds Infragistics formatted tooltips for the staff management screen. The public schedule
 * item, assignment and schedule entry methods all funnel into CreateToolTipInternal, each passing
 * null for the sections it does not use. That method appends HTML fragments in a fixed order:
 * category rule, entry start and end, scheduled hours, client, engagement and activity lines,
 * target dates, status, rank, priority, urgent reasons and a wrapped note. Most text values are
 * HTML-encoded before they go into localized format strings, and staff hours tooltips are
 * assembled separately by CreateStaffHoursToolTip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Dates;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal static class ToolTipFactory
    {
        /// <summary>
        /// Minimum number of characters ParagraphWithWrap emits per line before it looks for the
        /// next space to break at.
        /// </summary>
        private const int MaxLineSize = 60;
        /// <summary>
        /// Once a wrap restart position reaches this character offset, the rest of the note is
        /// dropped and an ellipsis is appended.
        /// </summary>
        private const int MaxToolTipSize = 2000;

        /// <summary>
        /// Passes hasRankField false and nulls for the schedule entry fields, so the tooltip never
        /// shows rank, category, dates of an entry or scheduled hours, but can list urgent reasons.
        /// </summary>
        [NotNull]
        public static UltraToolTipInfo CreateScheduleItemToolTip(
            string galsaVelscription,
            string clientId,
            string engagementDescription,
            string engagementId,
            string activityDescription,
            string activityId,
            string typeDescription,
            string description,
            DateTime? targetStart,
            DateTime? targetComplete,
            string status,
            string priority,
            string note,
            IEnumerable<string> urgentDescriptions)
        {
            return CreateToolTipInternal(
                galsaVelscription,
                clientId,
                engagementDescription,
                engagementId,
                activityDescription,
                activityId,
                typeDescription,
                description,
                targetStart,
                targetComplete,
                status,
                priority,
                note,
                false,
                null,
                urgentDescriptions,
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// Always shows a rank line, with the unranked text when rank is null; it never shows
        /// urgent reasons or any schedule entry section.
        /// </summary>
        [NotNull]
        public static UltraToolTipInfo CreateAssignmentToolTip(
            string galsaVelscription,
            string clientId,
            string engagementDescription,
            string engagementId,
            string activityDescription,
            string activityId,
            string typeDescription,
            string description,
            DateTime? targetStart,
            DateTime? targetComplete,
            string status,
            string priority,
            string note,
            int? rank)
        {
            return CreateToolTipInternal(
                galsaVelscription,
                clientId,
                engagementDescription,
                engagementId,
                activityDescription,
                activityId,
                typeDescription,
                description,
                targetStart,
                targetComplete,
                status,
                priority,
                note,
                true,
                rank,
                null,
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// Each optional section is emitted only when its input is non-null or non-empty, so an
        /// all-null call yields just the title and a few separator lines.
        /// </summary>
        [NotNull]
        private static UltraToolTipInfo CreateToolTipInternal(
            string galsaVelscription,
            string clientId,
            string engagementDescription,
            string engagementId,
            string activityDescription,
            string activityId,
            string typeDescription,
            string description,
            DateTime? targetStart,
            DateTime? targetComplete,
            string status,
            string priority,
            string note,
            bool hasRankField,
            int? rank,
            IEnumerable<string> urgentDescriptions,
            int? scheduleEntryScheduled,
            DateTimeRange? scheduleEntryDateRange,
            string categoryDescription,
            int? color)
        {
            // The title pairs the type description with the item description through the localized
            // title format.
            string title = StringFormatter.Format(
                Strings.ManageStaff_ToolTipTitle,
                typeDescription,
                description);

            // Fragments are HTML because the tooltip is created with the Formatted text style
            // below.
            var text = new StringBuilder();

            //Category and associated color
            if (color != null)
            {
                //Hard rule from the designer - 200 pixels
                text.Append("<hr style=\"background-color: " + ColorTranslator.ToHtml(ColorTranslator.FromWin32((int)color)) + ";\" width=\"200\" />");
                // The category name follows the coloured rule and is written only when a color is
                // given, so a category without a color shows nothing.
                text.Append(NewLine(HttpUtility.HtmlEncode(categoryDescription)));
            }
            // This spacer line is written on every call, whether or not a category was shown.
            text.Append(NewLine(" "));

            //Schedule Entry Date Range
            if (scheduleEntryDateRange != null)
            {
                // The start uses the general "G" date and time pattern of the current culture.
                text.Append(
                    NewLine(
                        StringFormatter.Format(
                            Strings.ManageStaff_ToolTip_Start,
                            HttpUtility.HtmlEncode(scheduleEntryDateRange.Value.LowerInclusive.ToString("G", Formatter.CurrentCulture)))));

                // UpperExclusive is shown as the end, so the displayed time is the first moment
                // after the entry rather than its last included moment.
                text.Append(
                    NewLine(
                        StringFormatter.Format(
                            Strings.ManageStaff_ToolTip_End,
                            HttpUtility.HtmlEncode(scheduleEntryDateRange.Value.UpperExclusive.ToString("G", Formatter.CurrentCulture)))));
                text.Append(NewLine(" "));
            }

            //Schedule Entry Scheduled Hours
            if (scheduleEntryScheduled != null)
            {
                //Convert minutes to hours, rounded to 2 decimal places (can't use formatNumber because it
                //is not a Schema decimal field)
                decimal scheduleEntryScheduledHours = (decimal)Math.Round(scheduleEntryScheduled.Value / 60d, 2, MidpointRounding.AwayFromZero);
                // The minutes are converted to hours above: 90 minutes become 1.5 and 100 minutes
                // become 1.666…, rounded away from zero to 1.67, and then formatted with two
                // decimals.
                text.Append(
                    NewLine(
                        StringFormatter.Format(
                            Strings.ManageStaff_ToolTip_ScheduledFor,
                            Formatter.FormatNumber(scheduleEntryScheduledHours, Formatter.CurrentCulture, ((int?) 2)))));
                text.Append(NewLine(" "));
            }


            // A line appears when either the ID or the description is present; the missing half is
            // encoded as empty, so the line still shows the other.
            bool hasClient = !String.IsNullOrEmpty(galsaVelscription) || !String.IsNullOrEmpty(clientId);
            bool hasEngagement = !String.IsNullOrEmpty(engagementDescription) || !String.IsNullOrEmpty(engagementId);
            bool hasActivity = !String.IsNullOrEmpty(activityDescription) || !String.IsNullOrEmpty(activityId);

            if (hasClient)
            {
                // Client, engagement and activity share one format string, with the bold ID first
                // and the description second.
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_DatabaseIDandDescription,
                        HtmlEffects.Bold(HttpUtility.HtmlEncode(clientId)),
                        HttpUtility.HtmlEncode(galsaVelscription))));
            }
            if (hasEngagement)
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_DatabaseIDandDescription,
                        HtmlEffects.Bold(HttpUtility.HtmlEncode(engagementId)),
                        HttpUtility.HtmlEncode(engagementDescription))));
            }
            if (hasActivity)
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_DatabaseIDandDescription,
                        HtmlEffects.Bold(HttpUtility.HtmlEncode(activityId)),
                        HttpUtility.HtmlEncode(activityDescription))));
            }
            // This blank separator is written even when none of the three lines above was emitted.
            text.Append(NewLine(String.Empty));

            if (targetStart != null)
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_TargetStart,
                        HtmlEffects.Bold(HttpUtility.HtmlEncode(targetStart.Value.ToString("d", Formatter.CurrentCulture))))));
            }

            if (targetComplete != null)
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_TargetComplete,
                        HtmlEffects.Bold(HttpUtility.HtmlEncode(targetComplete.Value.ToString("d", Formatter.CurrentCulture))))));
            }

            // A single blank line closes the date block only if at least one target date was
            // written.
            if (targetStart != null || targetComplete != null)
            {
                text.Append(NewLine(String.Empty));
            }

            if (!String.IsNullOrEmpty(status))
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_Status,
                        HttpUtility.HtmlEncode(status))));
            }

            // With hasRankField set, a null rank still shows a line using the unranked text; for
            // example rank 3 becomes "3" in the invariant culture.
            if (hasRankField)
            {
                string rankText = (rank != null) ? HttpUtility.HtmlEncode(rank.Value.ToString(CultureInfo.InvariantCulture)) : Strings.ManageStaff_ToolTip_Unranked ;
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_Rank,
                        rankText)));
            }

            if (!String.IsNullOrEmpty(priority))
            {
                text.Append(NewLine(
                    StringFormatter.Format(
                        Strings.ManageStaff_ToolTip_Priority,
                        HttpUtility.HtmlEncode(priority))));
            }

            // Null and empty sequences both skip the whole urgent block.
            if (urgentDescriptions != null && urgentDescriptions.Any())
            {
                text.Append(NewLine(String.Empty));
                // The reason label gets no line break, so a single description continues on the
                // same line.
                text.Append(Strings.ManageStaff_ToolTip_UrgentReason);

                if (urgentDescriptions.Count() == 1)
                {
                    text.Append(urgentDescriptions.First());
                }
                else
                {
                    // With two or more descriptions, the label ends its line and each description
                    // gets its own formatted line.
                    text.Append(NewLine(String.Empty));
                    foreach (var urgentDescription in urgentDescriptions)
                    {
                        text.Append(
                            NewLine(
                                StringFormatter.Format(
                                    Strings.ManageStaff_ToolTip_UrgentDescription,
                                    urgentDescription)));
                    }
                }
            }


            // The note is encoded before it is wrapped, so its length and break offsets count
            // entity text such as "&amp;".
            note = HttpUtility.HtmlEncode(note);
            // The check comes after encoding, so a null or empty note adds nothing to the tooltip.
            if (!String.IsNullOrEmpty(note))
            {
                text.Append(ParagraphWithWrap(note));
            }

            // ToolTipTextStyle.Formatted makes the control render the accumulated HTML instead of
            // showing the tags literally.
            return new UltraToolTipInfo
                {
                    ToolTipTitle = title,
                    ToolTipTextStyle = ToolTipTextStyle.Formatted,
                    ToolTipTextFormatted = text.ToString(),
                };
        }

        /// <summary>
        /// Short text becomes one paragraph. Longer text breaks at the first space at or after each
        /// 60-character mark, and each new segment starts with that space. For example, a
        /// 130-character note with spaces at 65 and 128 yields segments 0–64 and 65–127, then
        /// starts at 128, where 128 + 60 exceeds 130 and the remaining tail is appended.
        /// </summary>
        [NotNull]
        private static string ParagraphWithWrap([NotNull] string text)
        {
            if (text.Length <= MaxLineSize)
            {
                return "<p>" + text + "</p>";
            }

            var result = new StringBuilder();

            int startIndex = 0;
            while (startIndex < text.Length)
            {
                // If fewer than MaxLineSize characters remain from startIndex, no break is needed
                // and the remainder ends the output.
                int minEndIndex = checked(startIndex + MaxLineSize);

                if (minEndIndex > text.Length)
                {
                    result.Append(text.Substring(startIndex));
                    break;
                }

                // The search starts at the 60-character mark, so a line can run well past 60
                // characters when a long word spans the mark.
                int nextBreakIndex = text.IndexOf(" ", minEndIndex, StringComparison.OrdinalIgnoreCase);
                if (nextBreakIndex != -1)
                {
                    result.Append(text.Substring(startIndex, checked(nextBreakIndex - startIndex)));
                    result.Append(" " + HtmlEffects.NewLine() + " ");
                    startIndex = nextBreakIndex;
                }
                else
                {
                    // With no space left after the mark, the rest of the text stays on one line,
                    // however long it is.
                    result.Append(text.Substring(startIndex));
                    break;
                }

                // The limit is checked only after a break, so output can pass 2000 characters by
                // up to one segment before the ellipsis.
                if (startIndex >= MaxToolTipSize)
                {
                    result.Append(Strings.Ellipsis);
                    break;
                }
            }

            // Wrapped text gets a leading line break instead of the paragraph element used for
            // short text.
            return HtmlEffects.NewLine() + result;
        }

        [NotNull]
        private static string NewLine([NotNull] string text)
        {
            // Appends the shared HTML line break after the fragment; every section line is built
            // through this.
            return text + HtmlEffects.NewLine();
        }

        /// <summary>
        /// The only entry point that supplies scheduled minutes, the entry date range, the category
        /// and the color, and it lets the caller choose whether a rank line appears; it never shows
        /// urgent reasons.
        /// </summary>
        [NotNull]
        public static UltraToolTipInfo CreateScheduleEntryToolTip(
            string galsaVelscription,
            string clientId,
            string engagementDescription,
            string engagementId,
            string activityDescription,
            string activityId,
            string typeDescription,
            string description,
            DateTime? targetStart,
            DateTime? targetComplete,
            string status,
            string priority,
            string note,
            bool hasRankField,
            int? rank,
            int? scheduleEntryScheduled,
            DateTimeRange? scheduleEntryDateRange,
            string categoryDescription,
            int? color)
        {
            return CreateToolTipInternal(
                galsaVelscription,
                clientId,
                engagementDescription,
                engagementId,
                activityDescription,
                activityId,
                typeDescription,
                description,
                targetStart,
                targetComplete,
                status,
                priority,
                note,
                hasRankField,
                rank,
                null,
                scheduleEntryScheduled,
                scheduleEntryDateRange,
                categoryDescription,
                color);
        }

        /// <summary>
        /// Builds the staff hours summary: an optional qualification line, the range text, target
        /// hours if known, scheduled hours always, and available hours if known, formatted with
        /// schema field scales.
        /// </summary>
        [NotNull]
        public static UltraToolTipInfo CreateStaffHoursToolTip(
            string staffDescription,
            decimal? target,
            decimal scheduled,
            decimal? available,
            bool? isStaffQualified,
            string availableHoursRangeText)
        {
            var sb = new StringBuilder();

            // Null means qualification was not evaluated, so no qualification line is shown at
            // all.
            if (isStaffQualified != null)
            {
                string isStaffQualifiedText = isStaffQualified.Value
                                                    ? Resources.Strings.ManageStaff_StaffHoursToolTip_QualifiedForSelectedItem
                                                    : Resources.Strings.ManageStaff_StaffHoursToolTip_NotQualifiedForSelectedItem;
                sb.Append(NewLine(StringFormatter.Format("<i>{0}</i>", isStaffQualifiedText)));
            }

            sb.Append(NewLine(" "));
            // The range text is placed in parentheses and italics as given.
            sb.Append(NewLine("<i>(" + availableHoursRangeText + ")</i>"));

            if (target != null)
            {
                // Target hours are formatted with the decimal scale of the schema's target hours
                // field.
                sb.Append(
                    NewLine(
                        StringFormatter.Format(
                            Resources.Strings.ManageStaff_StaffHoursToolTip_TargetHours,
                            Formatter.FormatNumber(target.Value, Formatter.CurrentCulture, StaffTargetRangeEntity.TargetHoursFriday.Scale))));
            }

            sb.Append(
                NewLine(
                    StringFormatter.Format(
                        Resources.Strings.ManageStaff_StaffHoursToolTip_ScheduledHours,
                        Formatter.FormatNumber(scheduled, Formatter.CurrentCulture, ScheduleEntryEntity.ScheduleEntryScheduledHours.Scale))));

            // Available hours are formatted with the same scale as scheduled hours, so the two
            // figures line up.
            if (available != null)
            {
                sb.Append(
                    NewLine(
                        StringFormatter.Format(
                            Resources.Strings.ManageStaff_StaffHoursToolTip_AvailableHours,
                            Formatter.FormatNumber(available, Formatter.CurrentCulture, ScheduleEntryEntity.ScheduleEntryScheduledHours.Scale))));
            }

            return new UltraToolTipInfo
                {
                    ToolTipTitle = staffDescription,
                    ToolTipTextStyle = ToolTipTextStyle.Formatted,
                    ToolTipTextFormatted = sb.ToString(),
                };
        }
    }
}
