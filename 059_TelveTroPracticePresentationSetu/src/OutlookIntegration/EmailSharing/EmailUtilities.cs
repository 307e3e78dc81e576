/*
 * Resolves email addresses from Outlook mail items, preferring the MAPI SMTP-address property and
 * falling back to each object's Address. ResolveSenderEmailAddress returns the sender's address,
 * or an empty string when the sender is missing. ResolveRecipientsAddresses sorts the recipients
 * into To, Cc and Bcc lists, using the two private overloads to try the address entry first and
 * then the recipient itself. Every COM wrapper obtained here is disposed by a using block.
 */
using System.Collections.Generic;
using TelveTro.Common.Office.Outlook;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    internal static class EmailUtilities
    {
        /// <summary>
        /// MAPI property tag of the SMTP address, read through get_Fields.
        /// </summary>
        private const int PR_SMTP_ADDRESS = 0x39FE001E;

        /// <summary>
        /// Outlook recipient type values for To, Cc and Bcc; recipients of any other type are
        /// dropped by the switch in ResolveRecipientsAddresses.
        /// </summary>
        private const int RecipientTypeTo = 1;
        private const int RecipientTypeCc = 2;
        private const int RecipientTypeBcc = 3;

        /// <summary>
        /// Never returns null: the SMTP property is used if it is a non-empty string, then
        /// sender.Address, then an empty string.
        /// </summary>
        [NotNull]
        internal static string ResolveSenderEmailAddress(
            [NotNull] SafeMailItem safeMailItem)
        {
            using (var sender = safeMailItem.Sender)
            {
                if (sender == null)
                {
                    return string.Empty;
                }

                var emailAddressValue = sender.get_Fields(PR_SMTP_ADDRESS) as string;
                if (!string.IsNullOrEmpty(emailAddressValue))
                {
                    return emailAddressValue;
                }

                var finalResult = sender.Address;
                return finalResult ?? string.Empty;
            }
        }

        internal static void ResolveRecipientsAddresses(
            SafeMailItem safeMailItem,
            out List<string> to,
            out List<string> cc,
            out List<string> bcc)
        {
            using (var allRecipients = safeMailItem.Recipients)
            {
                // The lists are created before the null check, so callers always receive three
                // non-null lists, which are empty when there are no recipients.
                to = new List<string>();
                cc = new List<string>();
                bcc = new List<string>();

                if (allRecipients == null)
                {
                    return;
                }

                // Outlook collections are 1-based, so the loop runs from 1 through Count
                // inclusive.
                for (int i = 1; i <= allRecipients.Count; i++)
                {
                    using (var recipient = allRecipients.Item(i))
                    {
                        var address = ResolveRecipientAddress(recipient);
                        // Recipients whose address cannot be resolved are skipped rather than
                        // added as empty entries.
                        if (!string.IsNullOrEmpty(address))
                        {
                            switch (recipient.Type)
                            {
                                case RecipientTypeBcc:
                                    bcc.Add(address);
                                    break;
                                case RecipientTypeCc:
                                    cc.Add(address);
                                    break;
                                case RecipientTypeTo:
                                    to.Add(address);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries the address entry's SMTP property first and falls back to recipient.Address when
        /// that is null or empty; the result can still be null.
        /// </summary>
        private static string ResolveRecipientAddress(SafeRecipient recipient)
        {
            using (var addressEntry = recipient.AddressEntry)
            {
                var address = ResolveRecipientAddress(addressEntry);
                if (string.IsNullOrEmpty(address))
                {
                    address = recipient.Address;
                }

                return address;
            }
        }

        /// <summary>
        /// Returns null when there is no address entry or when the property value is not a string.
        /// </summary>
        private static string ResolveRecipientAddress(AddressEntry addressEntry)
        {
            if (addressEntry == null)
            {
                return null;
            }

            var emailAddressValue = addressEntry.get_Fields(PR_SMTP_ADDRESS);
            return emailAddressValue as string;
        }
    }
}
