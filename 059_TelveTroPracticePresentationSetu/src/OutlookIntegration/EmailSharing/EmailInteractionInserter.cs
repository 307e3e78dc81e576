/*
 * Turns one Outlook mail into index rows and saves them through the data service in a single
 * Update. AddEmailToIndex clears the pending EmailIndexDataSet and then adds an interaction row,
 * an Outlook item row tied to it, and one link row per sender or recipient, creating address rows
 * only for unknown addresses. Addresses are trimmed and lowercased before any lookup, and the
 * lookup checks both the database and the pending rows, so an address repeated within one mail
 * gets one key. IsEmailIndexed reports whether an entry ID already has an Outlook item row.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Office.Outlook;
using Log = TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
	internal sealed class EmailInteractionInserter
	{
		private readonly Enumerations.InteractionSubtype _emailInteractionSubTypeKey;
		private readonly int _integrationApplicationKey;
		private readonly IDataService _dataService;
		/// <summary>
		/// Holds the pending rows for the mail being indexed; it is cleared at the start of each
		/// AddEmailToIndex call.
		/// </summary>
		private readonly EmailIndexDataSet _addIndexDataSet;

		internal EmailInteractionInserter()
		{
			_addIndexDataSet = new EmailIndexDataSet();
			_dataService = ServiceManager.CurrentDataService;
			_emailInteractionSubTypeKey = Enumerations.InteractionSubtype.Email;
			// Queried once here and reused for every interaction row this instance creates.
			_integrationApplicationKey = GetIntegrationApplicationKey();
		}

		internal bool IsEmailIndexed(string mailEntryID)
		{
			// The string ID is converted with ToBytes, the same byte form that AddOutlookItemRow
			// writes.
			bool result =
				_dataService.Exists(
					Entities.OutlookItem.Restrict(
						Expression.Equals(Fields.EntryId, new Expression(OutlookUtilities.ToBytes(mailEntryID)))
				));
			return result;
		}

		private int GetIntegrationApplicationKey()
		{
			// The unboxing cast requires a matching row whose key is an int.
			return (int)_dataService.QueryScalar(
				Entities.IntegrationApplication.Restrict(Fields.Description == "Microsoft Outlook").DropAllBut(Fields.IntegrationApplicationKey)
			);
		}

		[NotNull]
		private static string NormalizeEmailAddress([CanBeNull] string emailAddress)
		{
			if (emailAddress == null) {
				throw new ArgumentNullException("emailAddress");
			}
			if (String.IsNullOrEmpty(emailAddress)) {
				throw new ArgumentOutOfRangeException("emailAddress", "Email address must not be empty.");
			}

			return InvariantCulture.ToLower(emailAddress.Trim());
		}

		private static void RequireNormalizedEmailAddress(string emailAddress)
		{
			if (emailAddress == null) {
				throw new ArgumentNullException("emailAddress");
			}
			if (String.IsNullOrEmpty(emailAddress)) {
				throw new ArgumentOutOfRangeException("emailAddress", "Email address must not be empty.");
			}
			if (emailAddress != NormalizeEmailAddress(emailAddress)) {
				throw new ArgumentOutOfRangeException("emailAddress", "Email address must be lower case.");
			}
		}

		private int AddEmailAddressRow(string emailAddress)
		{
			RequireNormalizedEmailAddress(emailAddress);

			// The key is allocated before the row is saved, so link rows in the same pending
			// DataSet can reference it at once.
			var addressKey = _dataService.AllocateUniqueIdentifier(EmailAddressEntity.Instance);

			EmailIndexDataSet.Email_AddressRow emailAddressRow = _addIndexDataSet.Email_Address.NewEmail_AddressRow();
			emailAddressRow.email_address = emailAddress;
			emailAddressRow.email_address_KEY = addressKey;
			_addIndexDataSet.Email_Address.Rows.Add(emailAddressRow);
			return addressKey;
		}

		private void AddInteractionEmailAddressRow(OlMailRecipientType addressField, int interactionKey, int emailAddressKey)
		{
			EmailIndexDataSet.Interaction_Email_AddressRow interactionEmailAddressRow = _addIndexDataSet.Interaction_Email_Address.NewInteraction_Email_AddressRow();
			interactionEmailAddressRow.interaction_KEY = interactionKey;
			interactionEmailAddressRow.email_address_KEY = emailAddressKey;
			interactionEmailAddressRow.email_address_field = ConvertToString(addressField);
			// The lookup uses the interaction, address and field. An address listed twice in To
			// gets one link row, while the same address in To and Cc gets two.
			EmailIndexDataSet.Interaction_Email_AddressRow row = _addIndexDataSet.Interaction_Email_Address.FindByinteraction_KEYemail_address_KEYemail_address_field
				(interactionEmailAddressRow.interaction_KEY, interactionEmailAddressRow.email_address_KEY, interactionEmailAddressRow.email_address_field);

			if (row == null)
			{
				 _addIndexDataSet.Interaction_Email_Address.Rows.Add(interactionEmailAddressRow);
			}
		}

		private int GetOrAddEmailAddress(string address)
		{
			address = NormalizeEmailAddress(address);
			int? existingEmailAddressKey = IsEmailAddressStored(address);

			if (existingEmailAddressKey == null) {
				return AddEmailAddressRow(address);
			}

			return (int)existingEmailAddressKey;
		}

		private bool AddInteractionEmailAddressRows(int interactionKey, string from, List<string> to, List<string> cc, List<string> bcc)
		{
			// Links are added in the order Bcc, Cc, To, then From, and each address is resolved or
			// created first. A null list throws in foreach; a null or empty sender adds no From
			// link.
			foreach (string address in bcc) {
				AddInteractionEmailAddressRow(OlMailRecipientType.olBCC, interactionKey, GetOrAddEmailAddress(address));
			}

			foreach (string address in cc) {
				AddInteractionEmailAddressRow(OlMailRecipientType.olCC, interactionKey, GetOrAddEmailAddress(address));
			}

			foreach (string address in to) {
				AddInteractionEmailAddressRow(OlMailRecipientType.olTo, interactionKey, GetOrAddEmailAddress(address));
			}

			if (!String.IsNullOrEmpty(@from)) {
				AddInteractionEmailAddressRow(OlMailRecipientType.olOriginator, interactionKey, GetOrAddEmailAddress(@from ));
			}
		
			return true;
		}

		private static string ConvertToString(OlMailRecipientType field)
		{
			// The label is stored in email_address_field, which is part of the link row's lookup
			// key; unmapped types all become "unknown".
			switch (field) {
			case OlMailRecipientType.olOriginator:
				return "From";
			case OlMailRecipientType.olTo:
				return "To";
			case OlMailRecipientType.olCC:
				return "Cc";
			case OlMailRecipientType.olBCC:
				return "Bcc";
			default:
				return "unknown";
			}
		}

		private static string Truncate(string data, int length)
		{
			// If MaxLength is 255, a 300-character subject keeps its first 255 characters.
			if (String.IsNullOrEmpty(data)) return String.Empty;
			if (data.Length > length) return data.Substring(0, length);
			else return data;
		}


		private EmailIndexDataSet.InteractionRow AddInteractionRow(MailItem mailItem, SafeMailItem safeMailItem)
		{
			// The key is allocated first because the Outlook item row and every link row reference
			// it.
			var interactionKey = _dataService.AllocateUniqueIdentifier(InteractionEntity.Instance);
			var interactionRow = _addIndexDataSet.Interaction.NewInteractionRow();
			interactionRow.interaction_subtype_KEY = (byte)_emailInteractionSubTypeKey;
			interactionRow.integration_application_KEY = _integrationApplicationKey;
			// The body comes from the SafeMailItem, while subject, received time (converted to
			// UTC) and importance come from the MailItem.
			interactionRow.body = Truncate(safeMailItem.Body, interactionRow.Table.Columns["body"].MaxLength);
			interactionRow.entry_date_utc = mailItem.ReceivedTime.ToUniversalTime();
			interactionRow.interaction_KEY = interactionKey;
			interactionRow.subject =  Truncate(mailItem.Subject, interactionRow.Table.Columns["subject"].MaxLength);
			interactionRow.priority_KEY = ConvertOutlookImportanceToPcsPriority(mailItem.Importance);
			_addIndexDataSet.Interaction.Rows.Add(interactionRow);
			return interactionRow;
		}

		private static int ConvertOutlookImportanceToPcsPriority(OlImportance importance)
		{
			switch (importance) {
			case OlImportance.olImportanceLow:
				return 998; // Lower
			case OlImportance.olImportanceHigh:
				return 1000; // Higher
			default:
				return 999; // Normal
			}
		}

	    private void AddOutlookItemRow(Item mailItem, int interactionKey, int outlookStoreKey)
		{
			EmailIndexDataSet.Outlook_ItemRow outlookItemRow = _addIndexDataSet.Outlook_Item.NewOutlook_ItemRow();
			outlookItemRow.interaction_KEY = interactionKey;
			
            // Stored as bytes; IsEmailIndexed matches this form, and
            // DeleteInteractionsAsyncOperation reads it back with OutlookUtilities.ToString.
            outlookItemRow.entry_id = OutlookUtilities.ToBytes(mailItem.EntryID);
			outlookItemRow.last_modification_time = mailItem.LastModificationTime;

            outlookItemRow.outlook_store_KEY = outlookStoreKey;
			outlookItemRow.outlook_item_guid = Guid.Empty;
			_addIndexDataSet.Outlook_Item.Rows.Add(outlookItemRow);
		}

		public bool AddEmailToIndex(MailItem mailItem, SafeMailItem safeMailItem, int outlookStoreKey)
		{
			// Discards rows from the previous call, including those from a failed Update, so only
			// this mail's rows are sent.
			_addIndexDataSet.Clear();

			EmailIndexDataSet.InteractionRow interactionRow = AddInteractionRow(mailItem, safeMailItem);

            AddOutlookItemRow(mailItem, interactionRow.interaction_KEY, outlookStoreKey);
			
            string from = EmailUtilities.ResolveSenderEmailAddress(safeMailItem);
			List<string> to, cc, bcc;
			EmailUtilities.ResolveRecipientsAddresses(safeMailItem, out to, out cc, out bcc);
			bool success = AddInteractionEmailAddressRows(interactionRow.interaction_KEY, from, to, cc, bcc);
			if (!success) {
				Log.Logger.Warning("Could not IndexEmail: StoreEmailAddresses failed.");
				return false;
			}

			// All pending rows go in one Update; if any row has an error, only the first is logged
			// and false is returned.
			var resultDataSet = _dataService.Update(_addIndexDataSet);
			if (resultDataSet.HasErrors) {
				Log.Logger.Warning(DataSetTools.GetFirstError(resultDataSet));
				return false;
			}
			return true;
		}

		private int? IsEmailAddressStored(string emailAddress)
		{
			int? key = null;

			RequireNormalizedEmailAddress(emailAddress);

			// Takes the minimum email_address_KEY among stored rows with this address, so
			// duplicate stored addresses resolve to the smallest key.
			Expression emailAddressAggregate =
				Entities.EmailAddress
				.Restrict(Fields.EmailAddress == emailAddress)
				.SummarizeBy(Fields.EmailAddressKey.DefinedAs(Expression.Min(Fields.EmailAddressKey)));

            key = _dataService.QueryScalar(emailAddressAggregate) as int?;

			if (key != null) {
				return key;
			}

			// If the address is not stored yet, the pending rows are searched, so an address added
			// earlier for the same mail reuses its allocated key.
			EmailIndexDataSet.Email_AddressDataTable emailAddressTable = _addIndexDataSet.Email_Address;
			DataRow[] foundRows = emailAddressTable.Select(String.Format(new DataSetExpressionFormatter(), "email_address = {0}", emailAddress));
			if (foundRows.Length >= 1) {
				return (int)foundRows[0][emailAddressTable.email_address_KEYColumn];
			}

			return null;
		}
	}
}
