/*
 * Reads each item of the default Outlook contacts folder, optionally narrowed by a restriction
 * filter, into a one-table DataSet whose 48 columns GetSchema defines, and can open a new contact
 * form. The folder is fetched once in the constructor and shared by each Get call. Get sorts the
 * items by last name and walks them with GetFirst/GetNext, adding one row per ContactItem. It
 * reads the email fields through a SafeContactItem wrapper and the other fields from the item
 * itself. Dispose releases the folder.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.Log;

namespace TelveTro.Common.Office.Outlook
{
	public class Contacts
	{
		/// <summary>
		/// Resolved once per instance, but each Get reads its Items again, so contacts added after
		/// construction still appear.
		/// </summary>
		private MAPIFolder _itemsFolder;
		/// <summary>
		/// Set after the first Dispose so later calls skip releasing the folder again.
		/// </summary>
		private bool _disposed;
		
		public Contacts()
		{
			_itemsFolder = OutlookManager.InstanceInternal.MapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderContacts);	 
		}
		
		public DataSet Get() => Get(string.Empty);

		/// <summary>
		/// Returns null when reading a contact throws InvalidCastException, which is logged at Info
		/// level; other exceptions propagate. filterString must be non-null, since its Length is
		/// read.
		/// </summary>
		public DataSet Get(string filterString)
		{
			// Captured so the finally block can restore the working directory if an Outlook call
			// changed it, whichever way the method exits.
			string currentDir = Environment.CurrentDirectory;
			object outlookObject = null;
			ContactItem item = null;
			Items allItems = null;
			SafeContactItem safeRecord = null;

			try
			{
				DataSet contacts = GetSchema();
				using (allItems = _itemsFolder.Items)
				{
					using (safeRecord = COMWrapper.CreateInstance<SafeContactItem>())
					{
						allItems.Sort("[LastName]", false);
						if (filterString.Length > 0)
						{
							// Disposes the unfiltered collection once Restrict has produced the
							// filtered one, which replaces allItems for the loop.
							using (allItems)
							{
								allItems = allItems.Restrict(filterString);
							}
						}

						outlookObject = allItems.GetFirst();
						while (outlookObject != null)
						{
							// Entries that are not ContactItem get null from the cast and add no
							// row; the loop still moves on to the next entry.
							item = outlookObject as ContactItem;
							if (item != null)
							{
								using (item)
								{
									// Points the shared wrapper at the current contact so the
									// Email columns below are read from this item.
									safeRecord.Item = item;

									// Values map to columns by position, so this list must keep
									// GetSchema's order and its count of 48. Phone and
									// PrimaryTelephoneNumber both receive PrimaryTelephoneNumber,
									// Journal fills the bool column and CreationTime the DateTime
									// column.
									contacts.Tables[0].Rows.Add(
										item.FirstName,
										item.LastName,
										item.Title,
										item.CompanyName,
										item.Department,
										item.OfficeLocation,
										item.MailingAddressPostOfficeBox,
										item.MailingAddress,
										item.MailingAddressCity,
										item.MailingAddressState,
										item.MailingAddressPostalCode,
										item.MailingAddressCountry,
										item.PrimaryTelephoneNumber,
										item.MobileTelephoneNumber,
										item.PagerNumber,
										item.Home2TelephoneNumber,
										item.AssistantTelephoneNumber,
										item.BusinessFaxNumber,
										item.HomeFaxNumber,
										item.OtherFaxNumber,
										item.TelexNumber,
										item.FullName,
										safeRecord.Email1AddressType,
										safeRecord.Email1Address,
										safeRecord.Email2AddressType,
										safeRecord.Email2Address,
										safeRecord.Email3AddressType,
										safeRecord.Email3Address,
										item.Account,
										item.AssistantName,
										item.PrimaryTelephoneNumber,
										item.FileAs,
										item.HomeAddress,
										item.BusinessAddress,
										item.OtherAddress,
										item.Journal,
										item.WebPage,
										item.BusinessAddressStreet,
										item.BusinessAddressCity,
										item.BusinessAddressState,
										item.BusinessAddressPostalCode,
										item.BusinessAddressCountry,
										item.BusinessAddressPostOfficeBox,
										item.User1,
										item.User2,
										item.User3,
										item.User4,
										item.CreationTime);
								}
							}

							outlookObject = allItems.GetNext();
						}

					}
				}

				// Marks the added rows Unchanged, so the caller gets a set with no pending
				// additions.
				contacts.AcceptChanges();
				return contacts;
			}
			catch (InvalidCastException icex)
			{
				Logger.Info(icex);
			}
			finally
			{
				if (!currentDir.Equals(Environment.CurrentDirectory, StringComparison.OrdinalIgnoreCase))
				{
					Environment.CurrentDirectory = currentDir;
				}
			}

			return null;
		}

		/// <summary>
		/// One table named Contacts at index 0; this column order is the positional order Get
		/// relies on.
		/// </summary>
		public DataSet GetSchema()
		{
			// The invariant locale keeps string comparison and sorting in the set independent of
			// the thread culture.
			DataSet contacts = new DataSet { Locale = CultureInfo.InvariantCulture };
			contacts.Tables.Add("Contacts");
			contacts.Tables[0].Columns.Add("FirstName", typeof(string));
			contacts.Tables[0].Columns.Add("LastName", typeof(string));
			contacts.Tables[0].Columns.Add("Title", typeof(string));
			contacts.Tables[0].Columns.Add("Company", typeof(string));
			contacts.Tables[0].Columns.Add("Department", typeof(string));
			contacts.Tables[0].Columns.Add("Office", typeof(string));
			contacts.Tables[0].Columns.Add("PostOfficeBox", typeof(string));
			contacts.Tables[0].Columns.Add("Address", typeof(string));
			contacts.Tables[0].Columns.Add("City", typeof(string));
			contacts.Tables[0].Columns.Add("State", typeof(string));
			contacts.Tables[0].Columns.Add("ZipPostalCode", typeof(string));
			contacts.Tables[0].Columns.Add("Country", typeof(string));
			contacts.Tables[0].Columns.Add("Phone", typeof(string));
			contacts.Tables[0].Columns.Add("MobilePhone", typeof(string));
			contacts.Tables[0].Columns.Add("PagerPhone", typeof(string));
			contacts.Tables[0].Columns.Add("Home2Phone", typeof(string));
			contacts.Tables[0].Columns.Add("AssistantPhoneNumber", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessFax", typeof(string));
			contacts.Tables[0].Columns.Add("HomeFax", typeof(string));
			contacts.Tables[0].Columns.Add("OtherFax", typeof(string));
			contacts.Tables[0].Columns.Add("TelexNumber", typeof(string));
			contacts.Tables[0].Columns.Add("FullName", typeof(string));
			contacts.Tables[0].Columns.Add("Email1AddressType", typeof(string));
			contacts.Tables[0].Columns.Add("Email1Address", typeof(string));
			contacts.Tables[0].Columns.Add("Email2AddressType", typeof(string));
			contacts.Tables[0].Columns.Add("Email2Address", typeof(string));
			contacts.Tables[0].Columns.Add("Email3AddressType", typeof(string));
			contacts.Tables[0].Columns.Add("Email3Address", typeof(string));
			contacts.Tables[0].Columns.Add("Account", typeof(string));
			contacts.Tables[0].Columns.Add("AssistantName", typeof(string));
			contacts.Tables[0].Columns.Add("PrimaryTelephoneNumber", typeof(string));
			contacts.Tables[0].Columns.Add("FileAs", typeof(string));
			contacts.Tables[0].Columns.Add("HomeAddress", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddress", typeof(string));
			contacts.Tables[0].Columns.Add("OtherAddress", typeof(string));
			contacts.Tables[0].Columns.Add("Journal", typeof(bool));
			contacts.Tables[0].Columns.Add("WebPage", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressStreet", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressCity", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressState", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressPostalCode", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressCountry", typeof(string));
			contacts.Tables[0].Columns.Add("BusinessAddressPOBox", typeof(string));
			contacts.Tables[0].Columns.Add("UserField1", typeof(string));
			contacts.Tables[0].Columns.Add("UserField2", typeof(string));
			contacts.Tables[0].Columns.Add("UserField3", typeof(string));
			contacts.Tables[0].Columns.Add("User4", typeof(string));
			contacts.Tables[0].Columns.Add("CreationTime", typeof(DateTime));

			return contacts;
		}

		/// <summary>
		/// Call this method to create a new contact item
		/// </summary>
		public void CreateNewItem()
		{
			// Display(false) shows the form without blocking; if the manager returns null, nothing
			// is shown.
			using (ContactItem contactItem = OutlookManager.InstanceInternal.CreateContactItem())
			{
				if (contactItem != null)
					contactItem.Display(false);
			}
		}

		/// <summary>
		/// Releases the folder once and swallows any error from that release, so disposing does not
		/// throw; the flag is set even when the release failed.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				try
				{
					if (_itemsFolder != null) _itemsFolder.Dispose();
				}
				catch
				{
					//ignore all problems
				}

				_disposed = true;
			}
		}
	}
}
