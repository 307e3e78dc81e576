using System;
using TelveTro.Common;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	/// <summary>
	/// Converts name, telephone and web page values between the Practice contact schema and Outlook
	/// contact fields. Most conversions borrow a throwaway Outlook contact item so that Outlook's
	/// own parsing and formatting rules decide the result.
	/// </summary>
	internal static class ContactSynchronizationFormatter
	{
		/// <summary>
		///   Converts a Practice contact name to Outlook naming fields.
		/// </summary>
		/// <param name="outlookManager">Active <see cref="IOutlookManager" /> implementation for this application.</param>
		/// <param name="practiceContactName">Name from a Practice contact record.</param>
		/// <param name="outlookSalutation">Outlook Title field.</param>
		/// <param name="outlookFirstName">Outlook First Name field.</param>
		/// <param name="outlookMiddleName">Outlook Middle Name field.</param>
		/// <param name="outlookLastName">Outlook Last Name field.</param>
		/// <param name="outlookSuffix">Outlook Suffix field.</param>
		/// <returns></returns>
		public static bool ToOutlookNameFields(IOutlookManager outlookManager, string practiceContactName,
			out string outlookSalutation, out string outlookFirstName, out string outlookMiddleName,
			out string outlookLastName, out string outlookSuffix)
		{
			// All out values start empty so a caller that ignores a false return still reads empty
			// strings rather than unassigned values.
			outlookSalutation = string.Empty;
			outlookFirstName = string.Empty;
			outlookMiddleName = string.Empty;
			outlookLastName = string.Empty;
			outlookSuffix = string.Empty;

			// The item exists only to let Outlook split the full name. It is closed with olDiscard
			// so nothing is saved to a folder.
			using (var outlookContact = outlookManager.CreateItem(OlItemType.olContactItem) as ContactItem)
			{
				// A false return means Outlook could not create a contact item. The name fields
				// stay empty.
				if (outlookContact == null)
				{
					return false;
				}

				// Setting FullName makes Outlook parse it into Title, First, Middle, Last and
				// Suffix. The reads below must come after this assignment.
				outlookContact.FullName = practiceContactName;
				outlookSalutation = outlookContact.Title;
				outlookFirstName = outlookContact.FirstName;
				outlookMiddleName = outlookContact.MiddleName;
				outlookLastName = outlookContact.LastName;
				outlookSuffix = outlookContact.Suffix;
				// Discarding without saving keeps the scratch item out of every folder.
				outlookContact.Close(OlInspectorClose.olDiscard);
			}
			return true;
		}

		/// <summary>
		///   Converts Outlook contact naming fields to a Practice contact name.
		/// </summary>
		/// <param name="outlookManager">Active <see cref="IOutlookManager" /> implementation for this application.</param>
		/// <param name="outlookSalutation">Outlook Title field.</param>
		/// <param name="outlookFirstName">Outlook First Name field.</param>
		/// <param name="outlookMiddleName">Outlook Middle Name field.</param>
		/// <param name="outlookLastName">Outlook Last Name field.</param>
		/// <param name="outlookSuffix">Outlook Suffix field.</param>
		/// <param name="practiceContactName">Name from a Practice contact record.</param>
		/// <returns></returns>
		public static bool ToPracticeNameField(IOutlookManager outlookManager, string outlookSalutation, string outlookFirstName, string outlookMiddleName,
			string outlookLastName, string outlookSuffix, out string practiceContactName)
		{
			// Left empty when Outlook cannot create a contact item.
			practiceContactName = string.Empty;

			using (var outlookContact = outlookManager.CreateItem(OlItemType.olContactItem) as ContactItem)
			{
				if (outlookContact == null)
				{
					return false;
				}

				outlookContact.Title = outlookSalutation;
				outlookContact.FirstName = outlookFirstName;
				outlookContact.MiddleName = outlookMiddleName;
				outlookContact.LastName = outlookLastName;
				outlookContact.Suffix = outlookSuffix;
				// Outlook composes FullName from the parts set above. It is cut to the Practice
				// name column's maximum length so the value fits the record.
				practiceContactName = ContactUtilities.Left(outlookContact.FullName, Contact.NameColumnDescriptor.MaxLength);
				outlookContact.Close(OlInspectorClose.olDiscard);
			}
			return true;
		}

		/// <summary>
		///   Converts Practice telephone naming fields to an Outlook telephone field.
		/// </summary>
		/// <param name="outlookManager">Active <see cref="IOutlookManager" /> implementation for this application.</param>
		/// <param name="practiceTelephoneField">Telephone field from a Practice contact record.</param>
		/// <param name="practiceExtensionField">Extension field from a Practice contact record.</param>
		/// <param name="outlookTelephoneField">Telephone field for Outlook.</param>
		/// <returns></returns>
		public static bool ToOutlookTelephoneField(IOutlookManager outlookManager, string practiceTelephoneField,
			string practiceExtensionField, out string outlookTelephoneField)
		{
			// Stays null, not empty, when the contact item cannot be created.
			outlookTelephoneField = null;

			using (var outlookContact = outlookManager.CreateItem(OlItemType.olContactItem) as ContactItem)
			{
				if (outlookContact == null)
				{
					return false;
				}

				// An empty extension passes the number through unchanged. Otherwise the result has
				// the form "555-0100 x12", and Outlook may reformat it when it is read back below.
				outlookContact.PrimaryTelephoneNumber = (practiceExtensionField.Length == 0)
				                                      	? practiceTelephoneField
				                                      	: StringFormatter.Format(@"{0} x{1}", practiceTelephoneField, practiceExtensionField);
				// Reading the value back returns Outlook's normalised form of the number, not the
				// raw input.
				outlookTelephoneField = outlookContact.PrimaryTelephoneNumber;
				outlookContact.Close(OlInspectorClose.olDiscard);
			}
			return true;
		}

		/// <summary>
		///   Converts an Outlook telephone field to Practice telephone naming fields.
		/// </summary>
		/// <param name="outlookTelephoneNumber">Telephone field from Outlook.</param>
		/// <param name="practiceTelephoneField">Telephone field in Practice.</param>
		/// <param name="practiceExensionField">Extension field in Practice.</param>
		public static void ToPracticeTelephoneFields(string outlookTelephoneNumber, out string practiceTelephoneField,
			out string practiceExensionField)
		{
			// Both fields stay empty when the number before the first x is empty, including when
			// the input is empty.
			practiceTelephoneField = String.Empty;
			practiceExensionField = String.Empty;

			// Split the Telephone number on an extension indicator
			string[] phoneNumber = outlookTelephoneNumber.Split('x', 'X');

			// Both 'x' and 'X' mark an extension. "555-0100 x12" gives the number "555-0100 " and
			// the extension "12". Only the first two segments are used.
			if (phoneNumber[0].Length == 0) return;

			// The number is truncated to the phone column length before formatting, and the
			// extension is truncated to its own column length.
			string strippedNumber = ContactUtilities.Left(phoneNumber[0], ContactPhone.PhoneColumnDescriptor.MaxLength);
			practiceTelephoneField = ContactPhone.GetFormattedNumber(strippedNumber);
			practiceExensionField = phoneNumber.Length > 1 ? ContactUtilities.Left(phoneNumber[1], ContactPhone.ExtensionColumnDescriptor.MaxLength) : string.Empty;
		}

		private const string _webPageProtocol = @"http://";

		public static string ToOutlookWebPageField(string practiceWebPageField)
		{
			if (string.IsNullOrEmpty(practiceWebPageField))
			{
				return string.Empty;
			}

			string outlookField = _webPageProtocol;
			if (!practiceWebPageField.StartsWith(_webPageProtocol, StringComparison.OrdinalIgnoreCase))
			{
				outlookField += practiceWebPageField;
			}
			else
			{
				outlookField = practiceWebPageField;
			}

			return outlookField;
		}
	}
}
