/*
 * Wraps one row of the Client table, and at construction the matching Contact row found by the
 * client's contact_KEY, exposing client columns as typed properties. String setters pass through
 * SetStringValue, with truncation for the name and description fields but not for client_id. The
 * nullable dates and the entity key map DBNull to null or EntityType.None. Disposing the client
 * also disposes its Contact wrapper before the base clears the row.
 */
using System;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using System.Data;

namespace TelveTro.Practice.Integration.Digita
{
    public class ClientBO : BOBase
    {
        /// <summary>
        /// Kept apart from the base class's private flag, so the contact wrapper is disposed at
        /// most once even if Dispose runs again.
        /// </summary>
        private bool isDisposed = false;

        public ContactBO Contact { get; protected set; }
        public ContactBO PreferredContact { get; set; }

        /// <summary>
        /// Only a row from the Client table is accepted. The Contact lookup uses Rows.Find on
        /// contact_KEY, which needs a primary key on the Contact table in the same DataSet; the row
        /// it finds, or null if none matches, is passed to ContactBO.
        /// </summary>
        public ClientBO(DataRow dataSource)
        {
            if (dataSource.Table.TableName != "Client")
            {
                throw new ArgumentException(StringFormatter.Format("Row must be from the [{0}] table", "Client"));
            }

            this.DataSource = dataSource;
            Contact = new ContactBO(this.DataSource.Table.DataSet.Tables["Contact"].Rows.Find(this.DataSource["contact_KEY"]));
        }

        private ClientBO()
        {
        }

        public string ClientId
        {
            get
            {
                return (string)DataSource["client_id"];
            }
            set
            {
                // Not truncated: an over-long client id is dropped by SetStringValue and the old
                // value stays.
                SetStringValue("client_id", value, false);
            }
        }

        public string Description
        {
            get
            {
                return (string)DataSource["description"];
            }
            set
            {
                SetStringValue("description", value, true);
            }
        }

        public string Name
        {
            get
            {
                return (string)DataSource["name_1"];
            }
            set
            {
                SetStringValue("name_1", value, true);
            }
        }

        public string Name2
        {
            get
            {
                return (string)DataSource["name_2"];
            }
            set
            {
                SetStringValue("name_2", value, true);
            }
        }

        public string IndividualFirstName
        {
            get
            {
                return (string)DataSource["individual_first_name"];
            }
            set
            {
                SetStringValue("individual_first_name", value, true);
            }
        }

        public string IndividualLastName
        {
            get
            {
                return (string)DataSource["individual_last_name"];
            }
            set
            {
                SetStringValue("individual_last_name", value, true);
            }
        }

        public int PreferredContactId
        {
            get
            {
                // These int getters cast directly, so they expect the column to hold a value, not
                // DBNull.
                return (int)DataSource["preferred__contact_KEY"];
            }
            set
            {
                DataSource["preferred__contact_KEY"] = value;
            }
        }

        public int FiscalYearEndMonth
        {
            get
            {
                return (int)DataSource["fiscal_year_end_month"];
            }
            set
            {
                DataSource["fiscal_year_end_month"] = value;
            }
        }

        public int ClientStatusKey
        {
            get
            {
                return (int)DataSource["client_status_KEY"];
            }
            set
            {
                DataSource["client_status_KEY"] = value;
            }
        }

        public DateTime? DateOpened
        {
            get
            {
                // DBNull is read as null and null is written back as DBNull, so the column's null
                // state round-trips through the nullable property.
                if (DataSource.IsNull("date_opened"))
                {
                    return null;
                }
                return (DateTime)DataSource["date_opened"];
            }
            set
            {
                if (value.HasValue)
                {
                    DataSource["date_opened"] = value.Value;
                }
                else
                {
                    DataSource["date_opened"] = DBNull.Value;
                }
            }
        }

        public DateTime? DateLeft
        {
            get
            {
                if (DataSource.IsNull("date_left"))
                {
                    return null;
                }
                return (DateTime)DataSource["date_left"];
            }
            set
            {
                if (value.HasValue)
                {
                    DataSource["date_left"] = value.Value;
                }
                else
                {
                    DataSource["date_left"] = DBNull.Value;
                }
            }
        }

        public EntityType Entity
        {
            get
            {
                if (DataSource.IsNull("entity_KEY"))
                {
                    return EntityType.None;
                }
                return (EntityType)DataSource["entity_KEY"];
            }
            set
            {
                // A zero enum value is written as DBNull rather than 0; reading DBNull back yields
                // EntityType.None.
                if (value == 0)
                {
                    DataSource["entity_KEY"] = DBNull.Value;
                }
                else
                {
                    DataSource["entity_KEY"] = (int)value;
                }
            }
        }

        /// <summary>
        /// True if the Digita information in PS is not up to date with Digita (PS is behind Digita
        /// in terms of information)
        /// </summary>
        public bool DigitaOutOfDate
        {
            get
            {
                return (bool)DataSource[ClientEntity.DigitaOutOfDate];
            }
            set
            {
                DataSource[ClientEntity.DigitaOutOfDate] = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The Contact wrapper is disposed only on the first explicit dispose; the base is then
            // always called, and its own flag makes repeated calls harmless.
            if (!isDisposed)
            {
                if (disposing)
                {
                    this.Contact.Dispose();
                }

                isDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
