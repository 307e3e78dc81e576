/*
 * Static helpers that drive Outlook through its object model, Safe* wrappers and RDO objects. They
 * copy the inbox into a DataSet keyed by MailSchema names, compose mail and then send, show or
 * save it, check whether addresses resolve, and show the address book to edit semicolon-separated
 * To, CC and BCC strings. Both address book methods first load the incoming strings into the
 * recipient list of a throwaway mail item, then rebuild the strings from the dialog's result. COM
 * objects handed out along the way are held in using blocks or collected into lists, and are
 * disposed when the call ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Log;

namespace TelveTro.Common.Office.Outlook
{
	public static class Mail
	{
		/// <summary>
		/// Creates a recipient list with the email addresses in the string.
		/// </summary>
		private static SafeRecipients CreateExistingRecipientList(string toAddresses, string ccAddresses, string bccAddresses)
		{
			// Splits each string on ';' and adds the pieces as To (1), CC (2) and BCC (3)
			// recipients of a new mail item that is never saved. The returned list preloads
			// PromptAddressBook's dialog. Each argument must be non-null for Split. Example:
			// "a@x;;b@y" splits into "a@x", "" and "b@y", and FillRecipients drops the empty
			// piece.
			SafeRecipients recipients;
			using (MailItem newMailItem = OutlookManager.InstanceInternal.CreateMailItem())
			using (SafeMailItem safeMailItem = COMWrapper.CreateInstance<SafeMailItem>())
			{
				safeMailItem.Item = newMailItem;

				recipients = safeMailItem.Recipients;

				char[] charArray = { ';' };
				string[] addresses = toAddresses.Split(charArray);
				FillRecipients(recipients, addresses, 1);

				addresses = ccAddresses.Split(charArray);
				FillRecipients(recipients, addresses, 2);

				addresses = bccAddresses.Split(charArray);
				FillRecipients(recipients, addresses, 3);
			}

			return recipients;
		}

		/// <summary>
		/// Adds each non-empty address, using it as both the display name and the SMTP address,
		/// with the given type, and then resolves the whole list. A failed resolve is only logged;
		/// exceptions are logged and rethrown. It runs once per box, so ResolveAll runs three times
		/// for each list built.
		/// </summary>
		private static void FillRecipients(SafeRecipients recipients, IEnumerable<string> addresses, int addressType)
		{
			List<IDisposable> disposables = new List<IDisposable>();
			try
			{
				foreach (string address in addresses)
				{
					if (!string.IsNullOrEmpty(address))
					{
						disposables.Add(recipients.AddEx(address, address, "SMTP", addressType));
					}
				}

				bool success = recipients.ResolveAll();
				if (!success)
				{
					Logger.Error("FillRecipients ResolveAll failed.");
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw;
			}
			finally
			{
				// Releases every recipient object returned by AddEx, including when adding or
				// resolving threw.
				foreach (IDisposable disposable in disposables)
				{
					disposable?.Dispose();
				}
			}
		}

		/// <summary>
		/// Creates a recipient list with the email addresses in the string.
		/// </summary>
		private static RDORecipients CreateExistingRDORecipientList(string toAddresses, string ccAddresses, string bccAddresses)
		{
			// RDO counterpart of CreateExistingRecipientList. It assigns the three strings whole
			// to a new "IPM.Mail" item in the inbox's item collection and lets RDO parse them into
			// recipients. The item is not saved; only its Recipients collection is returned, after
			// the item, collection and folder wrappers are disposed.
			using (RDOFolder inbox = OutlookManager.InstanceInternal.RDO.GetDefaultFolder(rdoDefaultFolders.olFolderInbox))
			using (RDOItems items = inbox.Items)
			using (RDOMail newMailItem = items.Add("IPM.Mail"))
			{
				newMailItem.To = toAddresses;
				newMailItem.CC = ccAddresses;
				newMailItem.BCC = bccAddresses;

				RDORecipients recipients = newMailItem.Recipients;
				return recipients;
			}
		}

		/// <summary>
		/// Get adds rows by position, so this column order must match its Rows.Add lists. Unread
		/// and Importance are string columns, although Get passes a bool and an enum for them.
		/// </summary>
		public static DataSet GetSchema()
		{
			DataSet mailbox = new DataSet { Locale = CultureInfo.InvariantCulture };
			mailbox.DataSetName = MailSchema.DataSetName;
			mailbox.Tables.Add(MailSchema.AllMailTable.TableName);
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.From, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.FromEmailAddress, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.To, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Cc, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Subject, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Received, typeof(DateTime));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Message, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Unread, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.FolderName, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Importance, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.CreateDate, typeof(DateTime));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.Filter, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.EntryID, typeof(string));
			mailbox.Tables[0].Columns.Add(MailSchema.AllMailTable.StoreID, typeof(string));

			return mailbox;
		}

		/// <summary>
		/// inboxEmailCount is read before any filter, so it is the inbox's total item count, not
		/// the number of rows returned. filterString must be non-null. Rows come newest first
		/// because of the descending ReceivedTime sort.
		/// </summary>
		public static DataSet Get(string filterString, int maxCount, out int inboxEmailCount)
		{
			string currentDir = Environment.CurrentDirectory;

			DataSet mailbox = GetSchema();
			bool usingFilter = false;
			Items items;
			using (SafeMailItem safeMail = COMWrapper.CreateInstance<SafeMailItem>())
			using (SafeMeetingItem safeMeeting = COMWrapper.CreateInstance<SafeMeetingItem>())
			using (SafeAppointmentItem safeAppt = COMWrapper.CreateInstance<SafeAppointmentItem>())
			using (MAPIFolder inbox = OutlookManager.InstanceInternal.MapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderInbox))
			{
				// The using captures this unfiltered collection, so reassigning items below does
				// not change what is disposed here.
				using (items = inbox.Items)
				{
					// Read once and written to every row next to each item's EntryID, so a row
					// identifies its item within this store.
					string storeID = inbox.StoreID;
					inboxEmailCount = items.Count;

					items.Sort("[ReceivedTime]", true);
					if (filterString.Length > 0)
					{
						usingFilter = true;
						items = items.Restrict(filterString);
					}

					// Disposes the restricted collection only when Restrict made one. Without a
					// filter the expression is null, which using accepts, and the unfiltered
					// collection is left to the outer using.
					using (usingFilter ? items : null)
					{
						object outlookObject = items.GetFirst();
						while (outlookObject != null)
						{
							// Each entry is released here, including types that add no row.
							// GetNext runs inside the block, so the next entry is fetched before
							// the current one is released; reassigning outlookObject does not
							// change what using disposes.
							using (outlookObject as IDisposable)
							{
								// Only mail, meeting and appointment items produce rows; other
								// entries are skipped.
								if (outlookObject is MailItem)
								{
									MailItem item = (MailItem) outlookObject;
									safeMail.Item = item;
									mailbox.Tables[0].Rows.Add(
										safeMail.SenderName,
										safeMail.SenderEmailAddress,
										safeMail.To,
										safeMail.CC,
										item.Subject,
										item.ReceivedTime,
										safeMail.Body,
										item.UnRead,
										inbox.Name,
										item.Importance,
										item.CreationTime,
										string.Empty,
										item.EntryID,
										storeID);
								}
								else if (outlookObject is MeetingItem)
								{
									MeetingItem item = (MeetingItem) outlookObject;
									safeMeeting.Item = item;
									// Meeting rows get empty strings for the sender address, To
									// and Cc columns.
									mailbox.Tables[0].Rows.Add(
										safeMeeting.SenderName,
										string.Empty,
										string.Empty,
										string.Empty,
										item.Subject,
										item.ReceivedTime,
										safeMeeting.Body,
										item.UnRead,
										inbox.Name,
										item.Importance,
										item.CreationTime,
										string.Empty,
										item.EntryID,
										storeID);
								}
								else if (outlookObject is AppointmentItem)
								{
									AppointmentItem item = (AppointmentItem) outlookObject;
									safeAppt.Item = item;
									// For appointments, CreationTime fills both the Received and
									// the CreateDate columns.
									mailbox.Tables[0].Rows.Add(
										safeAppt.Sender,
										string.Empty,
										string.Empty,
										string.Empty,
										item.Subject,
										item.CreationTime,
										safeAppt.Body,
										item.UnRead,
										inbox.Name,
										item.Importance,
										item.CreationTime,
										string.Empty,
										item.EntryID,
										storeID);
								}

								outlookObject = items.GetNext();
							}
						}
					}
				}
			}

			// Marks the rows Unchanged, so the returned set carries no pending additions.
			mailbox.AcceptChanges();

			// Restores the working directory captured at entry if an Outlook call changed it.
			if (!currentDir.Equals(Environment.CurrentDirectory, StringComparison.OrdinalIgnoreCase))
			{
				Environment.CurrentDirectory = currentDir;
			}

			return mailbox;
		}

		/// <summary>
		/// Call this method to create a new mail item
		/// </summary>
		public static void CreateNewItem()
		{
			// Opens an empty message window without blocking; nothing is shown if creation
			// returned null.
			using (MailItem mailItem = OutlookManager.InstanceInternal.CreateMailItem())
			{
				if (mailItem != null)
					mailItem.Display(false);
			}
		}

		/// <summary>
		/// Call this method to create a new mail item
		/// </summary>
		public static void CreateNewItem(
			string[] emailAddresses, 
			string[] attachmentPaths, 
			string subject, 
			string body, 
			MailActionTypes action)
		{
			// Forwards to the overload below with a plain-text body format.
			CreateNewItem(emailAddresses, attachmentPaths, subject, OlBodyFormat.olFormatPlain, body, action);
		}
		/// <summary>
		/// Call this method to create a new mail item
		/// </summary>
		public static void CreateNewItem(
			string[] emailAddresses,
			string[] attachmentPaths,
			string subject,
			OlBodyFormat bodyFormat,
			string body,
			MailActionTypes action)
		{
			// Builds the message through the SafeMailItem wrapper, then sends, shows or saves it
			// according to action. This list collects the recipient, attachment and collection
			// objects handed out below, so finally releases them even when an earlier step throws.
			List<IDisposable> disposables = new List<IDisposable>();

			try
			{

				MailItem mailItem;
				SafeMailItem safeMailItem;
				using (mailItem = OutlookManager.InstanceInternal.CreateMailItem())
				using (safeMailItem = COMWrapper.CreateInstance<SafeMailItem>())
				{
					safeMailItem.Item = mailItem;

					SafeRecipients recipients = safeMailItem.Recipients;
					disposables.Add(recipients);
					if (recipients != null)
					{
						foreach (string emailAddress in emailAddresses)
							disposables.Add(recipients.Add(emailAddress));
					}

					// A null subject leaves the item's default; an empty string still overwrites
					// it.
					if (subject != null) mailItem.Subject = subject;

					if (!string.IsNullOrEmpty(body))
					{
						if (bodyFormat == OlBodyFormat.olFormatHTML)
						{
							safeMailItem.HTMLBody = body;
						}
						else
						{
							// A plain body gets one leading space per attachment, matching the
							// body positions 1, 2, and so on that Attachments.Add receives below.
							// For example, "Hi" with two attachments becomes "  Hi". HTML bodies
							// are not padded.
							safeMailItem.Body =
								(attachmentPaths == null || attachmentPaths.Length == 0) ?
									body :
									body.PadLeft(body.Length + attachmentPaths.Length, ' ');
						}

					}

					int attachmentLocation = 1;
					if (attachmentPaths != null)
					{
						Attachments attachments = safeMailItem.Attachments;
						if (attachments != null)
						{
							disposables.Add(attachments);

							foreach (string attachmentPath in attachmentPaths)
							{
								// olByValue embeds a copy of the file. attachmentLocation goes up
								// by one, so each file takes the next body position.
								disposables.Add(attachments.Add(attachmentPath, OlAttachmentType.olByValue, attachmentLocation, null));
								attachmentLocation++;
							}
						}
					}


					// Send files the sent copy in the default Sent Items folder. Display shows the
					// message without blocking. Any other action value saves the item unsent.
					if (action == MailActionTypes.Send)
					{
						var mapiNamespace = OutlookManager.InstanceInternal.MapiNamespace;
						using (MAPIFolder sentMailFolder = mapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderSentMail))
						{
							mailItem.SaveSentMessageFolder = sentMailFolder;
							safeMailItem.Send();
						}
					}
					else if (action == MailActionTypes.Display)
					{
						mailItem.Display(false);
					}
					else
					{
						mailItem.Save();
					}
				}
			}
			finally
			{
				foreach (IDisposable disposable in disposables)
				{
					disposable?.Dispose();
				}
			}
		}

		/// <summary>
		/// Call this method to resolve an email address
		/// </summary>
		/// <param name="emailAddress">Email address to resolve</param>
		public static bool ResolveAddress(string emailAddress)
		{
			// Resolving a single address means resolving a one-element array.
			return ResolveAddress(new[] { emailAddress });
		}
		
		/// <summary>
		/// Call this method to resolve an email address
		/// </summary>
		/// <param name="emailAddresses">Email addresses to resolve</param>
		public static bool ResolveAddress(string[] emailAddresses)
		{
			// Null or empty input counts as resolved without touching Outlook. Otherwise the
			// addresses are added to a throwaway mail item that is never saved, and ResolveAll's
			// result is returned: true only if every address resolved.
			if (emailAddresses == null || emailAddresses.Length == 0) return true;

			bool result;
			using (MailItem newMailItem = OutlookManager.InstanceInternal.CreateMailItem())
			using (SafeMailItem safeMailItem = COMWrapper.CreateInstance<SafeMailItem>())
			{
				safeMailItem.Item = newMailItem;

				using (SafeRecipients safeRecipient = safeMailItem.Recipients)
				{
					List<IDisposable> disposable= new List<IDisposable>(emailAddresses.Length);
					try
					{

						foreach (string emailAddress in emailAddresses)
							disposable.Add(safeRecipient.Add(emailAddress));

						result = safeRecipient.ResolveAll();
					}
					finally
					{
						foreach (IDisposable d in disposable)
							d?.Dispose();
					}

				}
			}

			return result;
		}


		/// <summary>
		/// Call this method to prompt the users outlook address book
		/// </summary>
		public static void PromptAddressBook(int addressBoxes, ref string toAddresses, ref string ccAddresses, ref string bccAddresses)
		{
			// Defaults: resolution is forced, and display names rather than SMTP addresses are
			// written back.
			PromptAddressBook(addressBoxes, ref toAddresses, ref ccAddresses, ref bccAddresses, true, false);
		}

		/// <summary>
		/// Call this method to prompt the users outlook address book
		/// </summary>
		public static void PromptAddressBook(
			int addressBoxes, 
			ref string toAddresses, 
			ref string ccAddresses, 
			ref string bccAddresses, 
			bool forceResolution, 
			bool useSMTPAddressFormat)
		{
			// Shows the address book preloaded with the current strings and captioned with the
			// product name, passing addressBoxes through to the dialog. If the dialog returns no
			// list or an empty one, the three strings are left untouched. Otherwise all three are
			// cleared and rebuilt from the returned recipients.
			using (MAPIUtils mapiUtils = COMWrapper.CreateInstance<MAPIUtils>())
			using (SafeRecipients existingRecipients = CreateExistingRecipientList(toAddresses, ccAddresses, bccAddresses))
			using (SafeRecipients recipients = mapiUtils.AddressBook(
				existingRecipients,
				BrandManager.GetProductName(Formatter.CurrentUICulture),
				false,
				forceResolution,
				addressBoxes,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value))
			{
				// Recipient indexes start at 1, so the walk runs from 1 to Count.
				int i = 1;
				if (recipients != null && recipients.Count > 0)
				{
					SafeRecipient recipient = recipients.Item(i);

					toAddresses = string.Empty;
					ccAddresses = string.Empty;
					bccAddresses = string.Empty;

					int count = 0;
					while (recipient != null)
					{
						using (recipient)
						{
							string recipientAddress = string.Empty;

							// A resolved entry uses its address entry: the value read by property
							// tag when useSMTPAddressFormat is set, otherwise the entry's name. An
							// unresolved entry uses its typed name. In either case an empty result
							// falls back to recipient.Address.
							if (recipient.Resolved)
							{
								using (AddressEntry addressEntry = recipient.AddressEntry)
								{
									if (useSMTPAddressFormat)
									{
										object smtpField = addressEntry.get_Fields(0x39FE001E);
										if (smtpField != null)
										{
											recipientAddress = (string)smtpField;
										}
									}
									else
									{
										recipientAddress = addressEntry.Name;
									}
								}
							}
							else
							{
								recipientAddress = recipient.Name;
							}

							if (string.IsNullOrEmpty(recipientAddress))
							{
								recipientAddress = recipient.Address;
							}

							if (recipientAddress != null)
							{
								recipientAddress = recipientAddress.Trim();

								if (recipientAddress.Length > 0)
								{
									// count is shared across all three boxes, so "; " goes before
									// each non-empty address except the first overall. For
									// example, To "a" and CC "b" give toAddresses "a" and
									// ccAddresses "; b". Recipients of any other type still
									// advance count without being written.
									if (count > 0)
									{
										recipientAddress = "; " + recipientAddress;
									}

									switch (recipient.Type)
									{
										case (int)OlMailRecipientType.olTo:
											toAddresses += recipientAddress;
											break;
										case (int)OlMailRecipientType.olCC:
											ccAddresses += recipientAddress;
											break;
										case (int)OlMailRecipientType.olBCC:
											bccAddresses += recipientAddress;
											break;
									}

									count++;
								}
							}
						}
						i++;
						if (i <= recipients.Count)
						{
							recipient = recipients.Item(i);
						}
						else
						{
							recipient = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Call this method to prompt the users outlook address book and return SMTP formatter
		/// e-mail addresses
		/// </summary>
		public static void PromptAddressBookReturnSmtpAddresses(
			int addressBoxes,
			ref string toAddresses, 
			ref string ccAddresses, 
			ref string bccAddresses,
			IntPtr parentWindowHandle)
		{
			// Same round trip as PromptAddressBook, but through RDO. The existing entries are
			// first resolved with the dialog flag set and parented to parentWindowHandle. The
			// dialog then forces resolution, and only resolved recipients are written back, as
			// their SMTP addresses.
			using (RDORecipients existingRecipients = CreateExistingRDORecipientList(toAddresses, ccAddresses, bccAddresses))
			{
				RDORecipients recipients = existingRecipients;
				recipients.ResolveAll(true, parentWindowHandle);
				using (RDOAddressBook addressBook = OutlookManager.InstanceInternal.RDO.AddressBook)
				using (recipients = addressBook.ShowAddressBook(
						recipients,
						BrandManager.GetProductName(Formatter.CurrentUICulture),
						false,
						true,
						addressBoxes,
						Missing.Value,
						Missing.Value,
						Missing.Value,
						Missing.Value))
				{
					// A null result, or an empty one below, leaves the three strings unchanged.
					// The preloaded list is still disposed by the outer using.
					if (recipients == null) return;

					int i = 1;
					if (recipients.Count > 0)
					{
						toAddresses = string.Empty;
						ccAddresses = string.Empty;
						bccAddresses = string.Empty;

						RDORecipient recipient = recipients.Item(i);

						while (recipient != null)
						{
							using (recipient)
							{
								if (recipient.Resolved)
								{
									using (RDOAddressEntry addressEntry = recipient.AddressEntry)
									{
										if (addressEntry != null)
										{
											// Each address is followed by "; ", so two To
											// recipients give "a@x; b@y; ". Unresolved recipients
											// and entries without an address entry are skipped.
											string smtpAddress = addressEntry.SMTPAddress;

											switch (recipient.Type)
											{
												case (int)OlMailRecipientType.olTo:
													toAddresses += smtpAddress + "; ";
													break;
												case (int)OlMailRecipientType.olCC:
													ccAddresses += smtpAddress + "; ";
													break;
												case (int)OlMailRecipientType.olBCC:
													bccAddresses += smtpAddress + "; ";
													break;
											}
										}
									}
								}
							}

							i++;
							if (i <= recipients.Count)
							{
								recipient = recipients.Item(i);
							}
							else
							{
								recipient = null;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Table and column names shared by Mail.GetSchema and by code that reads the resulting
	/// DataSet.
	/// </summary>
	public class MailSchema
	{
		public static readonly string DataSetName = "Mailbox";

		public class AllMailTable
		{
			public static readonly string TableName = "AllMail";
			public static readonly string From = "From";
			public static readonly string FromEmailAddress = "FromEmailAddress";
			public static readonly string To = "To";
			public static readonly string Cc = "Cc";
			public static readonly string Subject = "Subject";
			public static readonly string Received = "Received";
			public static readonly string Message = "Message";
			public static readonly string Unread = "Unread";
			public static readonly string FolderName = "FolderName";
			public static readonly string Importance = "Importance";
			public static readonly string CreateDate = "CreateDate";
			public static readonly string Filter = "Filter";
			public static readonly string EntryID = "EntryID";
			public static readonly string StoreID = "StoreID";
		}
	}

}
