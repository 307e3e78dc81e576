/*
 * Describes the Contact_Email table's four columns to the base table module and adds two static
 * row helpers. GetEmailRow checks that a row belongs to a Contact table, then searches the same
 * DataSet's Contact_Email table for that contact's email of a given type. AutoFillDisplayName
 * keeps the DisplayAs column in step with Email. It builds a display text from the linked
 * contact's name when an email has none, clears the text when the email is gone, and writes the
 * result back into the row, cut to the column's maximum length.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ContactEmail : TableModuleBase
    {
        public ContactEmail(System.Data.DataSet data, IDataService dataService)
            : base(data, "Contact_Email", dataService)
        {
        }

        #region Column descriptors
        private static KeyColumnDescriptor _contactKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactKeyColumnDescriptor
        {
            get
            {
                if (_contactKeyColumnDescriptor == null)
                {
                    _contactKeyColumnDescriptor = new KeyColumnDescriptor(ContactEmailEntity.ContactKey,
                            true, false, true, "Contact");
                }
                return _contactKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _contactEmailTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactEmailTypeKeyColumnDescriptor
        {
            get
            {
                if (_contactEmailTypeKeyColumnDescriptor == null)
                {
                    // Unlike the contact key above, the first flag is false here.
                    _contactEmailTypeKeyColumnDescriptor = new KeyColumnDescriptor(ContactEmailEntity.ContactEmailTypeKey,
                            false, false, true, "Contact_Email_Type");
                }
                return _contactEmailTypeKeyColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _emailColumnDescriptor;
        public static StringColumnDescriptor EmailColumnDescriptor
        {
            get
            {
                if (_emailColumnDescriptor == null)
                {
                    _emailColumnDescriptor = new StringColumnDescriptor(ContactEmailEntity.Email,
                            false, false, 0, true, StringColumnDescriptor.Style.General,
                            CharacterCasing.Normal);
                }
                return _emailColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _displayAsColumnDescriptor;
        public static StringColumnDescriptor DisplayAsColumnDescriptor
        {
            get
            {
                if (_displayAsColumnDescriptor == null)
                {
                    _displayAsColumnDescriptor = new StringColumnDescriptor(ContactEmailEntity.DisplayAs,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _displayAsColumnDescriptor;
            }
        }
        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ContactKeyColumnDescriptor, ContactEmailTypeKeyColumnDescriptor,
                        EmailColumnDescriptor, DisplayAsColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Returns the contact's email row of the given type.
        /// </summary>
        /// <param name="contactRow">The Contact row for which to find the email row.</param>
        /// <param name="emailType">The type of email to find.</param>
        /// <returns>The contact's email row of that type, or null if this contact has no such row.</returns>
        public static DataRow GetEmailRow(DataRow contactRow, ContactEmailType emailType)
        {
            if (contactRow == null) { throw new ArgumentNullException("contactRow"); }

            // The contact row's table is compared with ContactEntity, and only the Invalid result
            // is rejected; any other result lets the search go ahead.
            EntityTableCompareStates state = EntityTools.EntityTableCompare(contactRow.Table, ContactEntity.Instance);
            if (state == EntityTableCompareStates.Invalid)
            {
                throw new ArgumentException("GetEmailRow: contactRow is EntityTableCompareStates.Invalid.");
            }

            // Find the row(s) with this contact and email type
            string selectExpression = string.Format(new DataSetExpressionFormatter(),
                "{0:@} = {1} AND {2:@} = {3}",
                ContactEmailEntity.ContactKey, contactRow["contact_KEY"],
                ContactEmailEntity.ContactEmailTypeKey, (int)emailType);
            // The email type is cast to its int value for the filter, and the contact's key is
            // read from its contact_KEY column. If several rows match, only the first element of
            // the array that Select returns is used.
            DataRow[] emailRows = contactRow.Table.DataSet.Tables["Contact_Email"]
                .Select(selectExpression);
            if (emailRows.Length == 0) { return null; }
            return emailRows[0];
        }

        public static string AutoFillDisplayName(DataRow contactEmailRow, CultureInfo language,
            CultureInfo currentCulture)
        {
            // Field<string> gives null for a DBNull value, so a missing email or display name
            // counts as empty here.
            string email = contactEmailRow.Field<string>(ContactEmailEntity.Email);
            bool emailEmpty = string.IsNullOrEmpty(email);
            bool displayAsEmpty = string.IsNullOrEmpty(contactEmailRow.Field<string>(ContactEmailEntity.DisplayAs));

            string displayAs = null;
            // There are three outcomes. An email with no display name gets one built, and a
            // display name without an email is cleared. When both are filled, or both are empty,
            // displayAs stays null and the row is not touched.
            if (!emailEmpty && displayAsEmpty)
            {
                // Auto-fill display name from contact name
                DataRow contactRow = contactEmailRow.Table.DataSet.Tables["Contact"]
                    .Rows.Find(contactEmailRow[ContactEmailEntity.ContactKey]);
                // Rows.Find looks up the Contact table by its primary key, using this email row's
                // ContactKey; when no contact matches, nothing is written and null is returned.
                if (contactRow != null)
                {
                    string contactName;
                    string fullName = contactRow.Field<string>("name");
                    // A non-blank name is split by ContactNameParser under currentCulture and
                    // rejoined from first, middle and last name and suffix; a blank name falls
                    // back to the file_as column.
                    if (!string.IsNullOrWhiteSpace(fullName))
                    {
                        ContactName parsedName = new ContactNameParser().Parse(fullName, currentCulture);
                        contactName = ContactName.JoinStrings(parsedName.FirstName, parsedName.MiddleName,
                            parsedName.LastName, parsedName.Suffix);
                    }
                    else
                    {
                        contactName = contactRow.Field<string>("file_as");
                    }
                    // When both sources give an empty result, displayAs stays null and the row
                    // keeps its empty display name.
                    if (!string.IsNullOrEmpty(contactName))
                    {
                        // The template comes from the resources for language, not currentCulture,
                        // and receives the contact name and then the email.
                        displayAs = StringFormatter.Format(
                            PracticeSchemaStrings.ContactEmail_DisplayAs(language),
                            contactName, email);
                    }
                }
            }
            else if ((emailEmpty && !displayAsEmpty))
            {
                // Set to an empty string rather than DBNull, so the column ends up holding text of
                // length zero.
                displayAs = string.Empty;
            }

            if (displayAs != null)
            {
                DataColumn displayAsCOLUMN = contactEmailRow.Table.Columns[ContactEmailEntity.DisplayAs];
                // Example: with a MaxLength of 40 and a display text of 52 characters, only the
                // first 40 characters are kept and written.
                if (displayAs.Length > displayAsCOLUMN.MaxLength)
                {
                    displayAs = displayAs.Substring(0, displayAsCOLUMN.MaxLength);
                }
                contactEmailRow[displayAsCOLUMN] = displayAs;
            }

            // Returns the value written to the row, or null when the row was left as it was.
            return displayAs;
        }
    }

}
