/*
 * Reads and opens Outlook calendar appointments through the MAPI namespace held by OutlookManager.
 * Get copies each appointment matched by an Items.Find filter into a one-table DataSet laid out by
 * GetSchema. Enumerate instead lazily yields the live AppointmentItem objects from the folder that
 * GetMapiCalendarFolder resolves. Both search paths use a named recipient's shared calendar when a
 * name is given and the default calendar otherwise, and sort by Start and include recurrences
 * before searching. The remaining methods display an existing item by entry and store ID, or a new
 * appointment created by OutlookManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Useful outlook mgmt code for Outlook Calendarr operations
    /// </summary>
    public static class Appointments
    {
        /// <summary>Columns of the appointment table read by callers.</summary>
        public const string SubjectColumn = "Subject";
        /// <summary>
        /// These values equal column names created in GetSchema, so callers can index rows of the
        /// returned table with them; renaming a column there without changing the matching constant
        /// breaks those lookups.
        /// </summary>
        public const string StartColumn = "Start";
        public const string EndColumn = "End";
        public const string AllDayEventColumn = "AllDayEvent";
        public const string DurationColumn = "Duration";
        public const string EntryIdColumn = "EntryID";
        public const string StoreIdColumn = "StoreID";

        /// <summary>
        /// Opens the appointment item from ID.
        /// </summary>
        /// <param name="entryID">The entry ID.</param>
        /// <param name="storeID">The store ID.</param>
        /// <param name="modalFlag">if set to <c>true</c> [modal flag].</param>
        public static void OpenAppointmentItemFromID(string entryID, object storeID, bool modalFlag)
        {
            // The pattern match ignores any item that is not an appointment, so a mail or contact
            // entry ID shows nothing and throws nothing here.
            if (OutlookManager.InstanceInternal.MapiNamespace.GetItemFromID(entryID, storeID) is AppointmentItem appointment) {
                // The wrapper is disposed after Display returns; with modalFlag true, Display is
                // modal, so disposal waits until the user closes the window.
                using (appointment) {
                    appointment.Display(modalFlag);
                }
            }
        }
        /// <summary>
        /// Gets calendar appointments matching a filter.
        /// </summary>
        /// <param name="filter">Filter expression for Items.Find. Used to filter items based on date.</param>
        /// <param name="recipientName">Name of the recipient.</param>
        /// <returns>
        /// Table with columns corresponding to properties of Microsoft.Office.Interop.Outlook.AppointmentItem.
        /// </returns>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/bb207972(VS.85).aspx"/>
        public static DataSet Get(string filter, string recipientName)
        {
            // Only filter is checked; a null or empty recipientName is valid and selects the
            // current user's default calendar.
            if (filter == null) {
                throw new ArgumentNullException(nameof(filter));
            }

            var sw = Stopwatch.StartNew();
            try {
                // The empty schema is built first so that every early exit and every caught
                // failure returns a table with all columns and zero rows, never null.
                DataSet schema = GetSchema();
                NameSpace nmsp = OutlookManager.InstanceInternal.MapiNamespace;
                if (nmsp == null) {
                    return schema;
                }
                try {
                    MAPIFolder apptsFolder;

                    if (!string.IsNullOrEmpty(recipientName)) {
                        try {
                            // The recipient wrapper is only needed to resolve the shared folder,
                            // so it is disposed as soon as GetSharedDefaultFolder returns.
                            using (var rcpt = nmsp.CreateRecipient(recipientName)) {
                                apptsFolder = nmsp.GetSharedDefaultFolder(rcpt, OlDefaultFolders.olFolderCalendar);
                            }
                        }
                        catch (OutlookComWrapperException ex) {
                            // A recipient that cannot be resolved, or a calendar that is not
                            // shared, ends the search with a logged warning and the empty table.
                            Logger.Warning(ex);
                            return schema;
                        }
                    }
                    else {
                        apptsFolder = nmsp.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
                    }

                    // A using block accepts a null resource, so the null check inside still runs
                    // and returns the empty table.
                    using (apptsFolder) {
                        if (apptsFolder == null) {
                            return schema;
                        }
                        using (var appts = apptsFolder.Items) {
                            if (appts == null) {
                                return schema;
                            }
                            // Items are sorted by Start before IncludeRecurrences is set; Outlook
                            // expands recurring series into individual occurrences only on a
                            // collection sorted this way.
                            appts.Sort("[Start]", false);
                            appts.IncludeRecurrences = true;

                            var rows = schema.Tables[0].Rows;
                            // One SafeAppointmentItem is reused for every match: its Item is
                            // repointed at each appointment, and Organizer and Body are read
                            // through it rather than from the appointment directly.
                            using (var apptItem = COMWrapper.CreateInstance<SafeAppointmentItem>()) {
                                object found = appts.Find(filter);
                                while (found != null) {
                                    // Every found object is disposed once its row is copied,
                                    // including objects that are not appointments and get skipped.
                                    using (found as IDisposable) {
                                        var appt = found as AppointmentItem;
                                        if (appt != null) {
                                            apptItem.Item = appt;
                                            // The thirteen values must stay in the exact column
                                            // order of GetSchema, because Rows.Add assigns them by
                                            // position; StoreID comes from the folder, so every
                                            // row carries the same store.
                                            rows.Add(appt.Subject, appt.Location, appt.Start, appt.End, appt.AllDayEvent, appt.Duration, apptItem.Organizer, appt.Importance, appt.Sensitivity,
                                                     apptItem.Body, appt.RecurrenceState, appt.EntryID, apptsFolder.StoreID);
                                        }
                                    }
                                    found = appts.FindNext();
                                }
                            }
                            // AcceptChanges marks all added rows Unchanged, so callers that
                            // inspect row state or call GetChanges see an unmodified snapshot
                            // rather than thirteen columns of Added rows.
                            schema.AcceptChanges();
                            return schema;
                        }
                    }
                }
                catch (OutlookComWrapperException ex) {
                    // A failure while reading the folder or its items returns the table as it
                    // stands; rows copied before the failure remain, still in Added state, since
                    // AcceptChanges was not reached.
                    Logger.Warning(ex);
                    return schema;
                }
            }
            finally {
                sw.Stop();
            }
        }

        /// <summary>
        /// Gets calendar appointments matching a filter.
        /// </summary>
        /// <param name="filter">Filter expression for Items.Find.</param>
        /// <param name="recipientName">Name of the recipient.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">filter</exception>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public static IEnumerable<AppointmentItem> Enumerate(string filter, string recipientName)
        {
            // Because this is an iterator, the null check and all Outlook access run only when
            // enumeration begins, not when Enumerate is called.
            if (filter == null) {
                throw new ArgumentNullException(nameof(filter));
            }

            // The folder stays open for the whole enumeration and is disposed when the foreach
            // finishes or the caller disposes the enumerator early; a null folder yields nothing.
            using (var apptsFolder = Appointments.GetMapiCalendarFolder(recipientName)) {
                foreach (var appt in Appointments.Enumerate(filter, apptsFolder)) {
                    yield return appt;
                }
            }
        }

        /// <summary>
        /// Enumerates the specified filter.
        /// </summary>
        /// <param name="filter">Filter expression for Items.Find.</param>
        /// <param name="calendarMAPIFolder">The calendar MAPI folder.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public static IEnumerable<AppointmentItem> Enumerate(string filter, MAPIFolder calendarMAPIFolder)
        {
            if (filter == null) {
                throw new ArgumentNullException(nameof(filter));
            }
            if (calendarMAPIFolder == null) {
                // A null folder, such as GetMapiCalendarFolder returns on failure, ends the
                // sequence empty.
                yield break;
            }
            // Only the Items collection is disposed here; the yielded AppointmentItem objects are
            // handed to the caller undisposed.
            using (var appointments = calendarMAPIFolder.Items) {
                if (appointments == null) {
                    yield break;
                }
                appointments.Sort("[Start]", false);
                appointments.IncludeRecurrences = true;

                string[] columnNames = { "Subject", "Start", "End", "AllDayEvent" };
                // The names are joined with the current culture's list separator; with a comma
                // separator this gives "Subject,Start,End,AllDayEvent", limiting the properties
                // Outlook loads for each item to these four.
                var cols = string.Join(Formatter.CurrentCulture.TextInfo.ListSeparator, columnNames);
                appointments.SetColumns(cols);
                object found = appointments.Find(filter);
                while (found != null) {
                    // Non-appointment results are skipped and the search simply continues with
                    // FindNext.
                    if (found is AppointmentItem) {
                        yield return (AppointmentItem)found;
                    }
                    found = appointments.FindNext();
                }
            }
        }

        /// <summary>
        /// Gets the MAPI calendar folder.
        /// </summary>
        /// <param name="recipientName">Name of the recipient.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "dispose on left in calling method")]
        [CanBeNull]
        public static MAPIFolder GetMapiCalendarFolder(string recipientName)
        {
            // Returns null when there is no namespace or the shared folder lookup fails; the
            // caller owns a non-null folder and must dispose it.
            NameSpace nmsp = OutlookManager.InstanceInternal.MapiNamespace;
            if (nmsp == null) {
                return null;
            }

            MAPIFolder apptsFolder;
            if (!string.IsNullOrEmpty(recipientName)) {
                try {
                    using (var rcpt = nmsp.CreateRecipient(recipientName)) {
                        apptsFolder = nmsp.GetSharedDefaultFolder(rcpt, OlDefaultFolders.olFolderCalendar);
                    }
                }
                catch (OutlookComWrapperException ex) {
                    Logger.Warning(ex);
                    return null;
                }
            }
            else {
                apptsFolder = nmsp.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            }
            return apptsFolder;
        }

        /// <summary>
        /// Creates the new item.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validated at OutlookManager.CreateAppointmentItem")]
        public static void CreateNewItem(DateTime startDate)
        {
            // CreateAppointmentItem may return null, in which case nothing is shown; otherwise the
            // start is set before the non-modal Display, and the wrapper is disposed right after.
            using (var newAppointment = OutlookManager.InstanceInternal.CreateAppointmentItem()) {
                if (newAppointment != null) {
                    newAppointment.Start = startDate;
                    newAppointment.Display(false);
                }
            }
        }

        /// <summary>
        /// Creates the new item.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static void CreateNewItem()
        {
            using (var newAppointment = OutlookManager.InstanceInternal.CreateAppointmentItem()) {
                newAppointment?.Display(false);
            }
        }

        /// <summary>
        /// Gets the schema.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [System.Diagnostics.Contracts.Pure]
        public static DataSet GetSchema()
        {
            // An invariant locale keeps sorting, filtering and comparisons on this DataSet
            // independent of the user's culture.
            var data = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
            data.DataSetName = "Calendar";
            // Get addresses this table as Tables[0], so it must remain the first and only table.
            data.Tables.Add("Appointment");
            data.Tables[0].Columns.Add("Subject", typeof(string));
            data.Tables[0].Columns.Add("Location", typeof(string));
            data.Tables[0].Columns.Add("Start", typeof(DateTime));
            data.Tables[0].Columns.Add("End", typeof(DateTime));
            data.Tables[0].Columns.Add("AllDayEvent", typeof(bool));
            data.Tables[0].Columns.Add("Duration", typeof(int));
            data.Tables[0].Columns.Add("Organizer", typeof(string));
            data.Tables[0].Columns.Add("Importance", typeof(int));
            data.Tables[0].Columns.Add("Sensitivity", typeof(int));
            data.Tables[0].Columns.Add("Body", typeof(string));
            data.Tables[0].Columns.Add("RecurrenceState", typeof(int));
            data.Tables[0].Columns.Add("EntryID", typeof(string));
            // StoreID is typed object because Get stores the folder's StoreID value as it comes,
            // without converting it to a string.
            data.Tables[0].Columns.Add("StoreID", typeof(object));
            return data;
        }

    }
}
