/*
 * Detects changes incrementally since the last sync. DoWork first asks Practice for contacts
 * updated after the last sync time, keeps only keys in the selected list, and compares each with
 * its Outlook counterpart found by GUID. It then scans Outlook items modified since the last sync
 * and compares each with Practice. The second pass adds through AddIfMissing, so a pair already
 * found in the first pass is not listed twice. An OutlookComWrapperException is logged and ends
 * the pass, keeping the changes found so far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using ContactType=TelveTro.PracticeSchema.Enumerations.ContactType;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
	internal class ChangeCalculatorFastAsyncOperation : ChangeCalculatorBaseAsyncOperation
	{
		public ChangeCalculatorFastAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		protected override void DoWork()
		{
			try
			{
				// These InvalidOperationExceptions are not caught here, so they propagate out of
				// DoWork.
				if (!_lastSyncDateTimeUtc.HasValue)
				{
					throw new InvalidOperationException("Last sync date and time must be specified.");
				}
				if (_contactFolder == null)
				{
					throw new InvalidOperationException("Synchronization folder must be specified.");
				}

				var modifiedPracticeContactKeys = GetModifiedPracticeContacts(_lastSyncDateTimeUtc);

				var filteredModifiedPracticeContactKeys = new List<int>();
				// Contains does a linear search of the selected key list. The query's order is
				// kept.
				foreach (int modifiedPracticeContactKey in modifiedPracticeContactKeys)
				{
					if (_practiceContactKeys.Contains(modifiedPracticeContactKey))
					{
						filteredModifiedPracticeContactKeys.Add(modifiedPracticeContactKey);
					}
				}

				EvaluatePracticeContacts(filteredModifiedPracticeContactKeys);
				EvaluateOutlookContacts(_lastSyncDateTimeUtc);

				// The Evaluate methods only return on cancel; the cancel is acknowledged here,
				// once, after both have run.
				if (CancelRequested)
				{
					AcknowledgeCancel();
				}
			}
			catch (OutlookComWrapperException ex)
			{
				TelveTro.Common.Log.Logger.Warning(ex);
			}
		}

		private void EvaluatePracticeContacts([NotNull] IEnumerable<int> practiceContactKeys)
		{
			foreach (var practiceContactKey in practiceContactKeys)
			{
				if (CancelRequested)
				{
					return;
				}
				var practiceContact = PracticeContact.CreateFromContactKey(practiceContactKey);
				if (practiceContact != null)
				{
					// The Outlook counterpart is looked up in the folder by the Practice contact's
					// GUID. When none is found, the add is appended directly, because this pass
					// runs first and cannot produce duplicates.
					using (var outlookContact = OutlookContact.CreateFromExistingContact(_contactFolder, new Guid(practiceContact.UniqueIdentifier)))
					{
						if (outlookContact == null)
						{
							Changes.Add(new ContactSynchronizationChange(ContactSynchronizationChangeType.AddToOutlook, null,
							                                            practiceContactKey, practiceContact.LastModificationTime,
							                                            (ContactType) practiceContact.ContactType, practiceContact.FileAs,
							                                            practiceContact.Company,
							                                            ContactSynchronizationChange.CalculateFieldChangesForNewOutlookContact(practiceContact)));
						}
						else
						{
							var change = CalculateChange(outlookContact, practiceContact);
							if (change != null)
							{
								Changes.Add(change);
							}
						}
					}
				}
			}
		}

		private void EvaluateOutlookContacts(DateTime? lastSyncDateTimeUtc)
		{
			// DoWork has already checked that the value is present. The "g" invariant format gives
			// short date and short time without seconds, so the filter below can also match items
			// changed within the minute before the last sync.
			var lastSyncDateTimeLocal = lastSyncDateTimeUtc.Value;
			lastSyncDateTimeLocal = lastSyncDateTimeLocal.ToLocalTime();
			var restrictString = lastSyncDateTimeLocal.ToString("g", CultureInfo.InvariantCulture);

			using (var mapiFolder = _contactFolder.MapiFolder)
			{
				if (mapiFolder == null)
				{
					return;
				}

				using (var folderItems = mapiFolder.Items)
				{
					using (var restrictedFolderItems = folderItems.Restrict(StringFormatter.Format("[LastModificationTime] >= '{0}'", restrictString)))
					{
						IList<OutlookContactReference> handledOutlookContacts = new List<OutlookContactReference>();

						if (restrictedFolderItems != null)
						{
							var count = restrictedFolderItems.Count;
							var current = 0;

							// Outlook collections are 1-based, so the index runs from 1 to Count
							// inclusive.
							for (var i = 1; i <= restrictedFolderItems.Count; i++)
							{
								if (CancelRequested)
								{
									return;
								}
								var outlookContactItem = restrictedFolderItems[i] as ContactItem;
								if (outlookContactItem != null)
								{
									handledOutlookContacts.Add(new OutlookContactReference(outlookContactItem));
									using (var outlookContact = new OutlookContact(outlookContactItem))
									{
										// Check for new or shared contacts
										Guid guid;
										// An item whose identifier does not parse as a GUID is
										// treated as new and is imported into Practice.
										if (!Guid.TryParse(outlookContact.UniqueIdentifier, out guid))
										{
											// New contact.
											AddIfMissing(Changes, ContactSynchronizationChange.CreatePracticeAddChange(outlookContact, _importAsContactType));
										}
										else
										{
											var practiceContact = PracticeContact.CreateFromContactGuid(guid);
											// A GUID with no matching Practice contact means the
											// Practice contact is gone, so the Outlook copy is
											// marked for deletion.
											if (practiceContact == null)
											{
												AddIfMissing(Changes, ContactSynchronizationChange.CreateOutlookDeleteChange(outlookContact));
											}
											else
											{
												var change = CalculateChange(outlookContact, practiceContact);
												if (change != null)
												{
													AddIfMissing(Changes, change);
												}
											}
										}
									}
								}
								// Every restricted item counts, including items that are not
								// contacts. For example, the 5th of 20 items reports 25.
								current++;

								OnProgressChanged(new ProgressIndicatorChangedEventArgs(
									                 (int)((decimal)current / count * 100),
									                 SetupStrings.ContactSync_ChangeCalculatorBaseAsyncOperation_DetectingChanges));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Two changes match when their type and Practice key are equal. If a has an Outlook
		/// reference, b must also have one with the same EntryID and StoreID, compared ordinally.
		/// If a has no reference, b's reference is not compared.
		/// </summary>
		private static bool ChangeEquals(ContactSynchronizationChange a, ContactSynchronizationChange b)
		{
			var returnValue = a.ChangeType == b.ChangeType && a.PracticeContactKey == b.PracticeContactKey;
			if (a.OutlookContact != null)
			{
				if (b.OutlookContact == null)
				{
					return false;
				}
				returnValue = returnValue && a.OutlookContact.EntryID.Equals(b.OutlookContact.EntryID, StringComparison.Ordinal);
				returnValue = returnValue && a.OutlookContact.StoreID.Equals(b.OutlookContact.StoreID, StringComparison.Ordinal);
			}
			return returnValue;
		}

		/// <summary>
		/// Linear scan, so each call costs one ChangeEquals call per change already in the list.
		/// </summary>
		private static void AddIfMissing(ICollection<ContactSynchronizationChange> changes, ContactSynchronizationChange newChange)
		{
			foreach (var change in changes)
			{
				if (ChangeEquals(change, newChange))
				{
					return;
				}
			}
			changes.Add(newChange);
		}

		/// <summary>
		/// Reads Contact_Last_Update_Date_View for rows whose update_date_utc is strictly later
		/// than the last sync and keeps only contact_KEY. The result is merged into an
		/// invariant-locale DataSet and read back from the contact table name.
		/// </summary>
		private static IList<int> GetModifiedPracticeContacts(DateTime? lastSyncDateTimeUtc)
		{
			var physicalTable = new PhysicalTableReference("Contact_Last_Update_Date_View");

			var modifiedTable = physicalTable
				.Restrict(new FieldReference("update_date_utc") > lastSyncDateTimeUtc.Value)
				.DropAllBut(FieldReference.ToArray("contact_KEY"));

			var modifiedRows = new DataSet { Locale = CultureInfo.InvariantCulture };
			modifiedRows.Merge(TelveTro.PracticeSchema.ServiceManager.CurrentDataService.QueryTable(ContactEntity._TableName, modifiedTable, null));

			var list = new List<int>();
			foreach (DataRow row in modifiedRows.Tables[ContactEntity._TableName].Rows)
			{
				list.Add((int)row["contact_KEY"]);
			}
			return list;
		}
	}
}
