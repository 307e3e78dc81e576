/*
 * Detects changes in full by comparing every item in the Outlook folder with every selected
 * Practice contact. The first pass sorts Outlook items into those with a UniqueIdentifier, indexed
 * by GUID, and those without, each of which becomes an AddToPractice change. The second pass loads
 * each Practice contact, matches it by its contact GUID, and records a modify or add-to-Outlook
 * change, removing each matched GUID from a copy of the index. GUIDs left in that copy become
 * delete-from-Outlook changes. Both passes share one progress scale, out of the combined Outlook
 * item and Practice key count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
	internal class ChangeCalculatorSlowAsyncOperation : ChangeCalculatorBaseAsyncOperation
	{
		public ChangeCalculatorSlowAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		protected override void DoWork()
		{
			try
			{
				var outlookContactsExportedByPractice = new Dictionary<Guid, OutlookContactReference>();
				IList<OutlookContactReference> outlookContactsNotExportedByPractice = new List<OutlookContactReference>();

				using (var mapiFolder = _contactFolder.MapiFolder)
				{
					// Find and identify existing contacts (allows recovery of handled contacts after cancel)
					if (mapiFolder == null)
					{
						return;
					}

					using (var items = mapiFolder.Items)
					{
						// Progress is measured against Outlook items plus Practice keys. When both
						// are zero, DoWork returns with no changes.
						var totalWork = items.Count + _practiceContactKeys.Count;
						if (totalWork == 0)
						{
							return;
						}

						EvaluateExistingOutlookContacts(outlookContactsExportedByPractice, outlookContactsNotExportedByPractice, items, totalWork);

						EvaluateExistingPracticeContacts(_practiceContactKeys, outlookContactsExportedByPractice, outlookContactsNotExportedByPractice, totalWork);
					}
				}

				if (CancelRequested)
				{
					AcknowledgeCancel();
				}
			}
			catch (SecurityException)
			{
			}
			catch (OutlookComWrapperException ex)
			{
				TelveTro.Common.Log.Logger.Warning(ex);
			}
		}

		private void EvaluateExistingOutlookContacts(IDictionary<Guid, OutlookContactReference> outlookContactsExportedByPractice, ICollection<OutlookContactReference> outlookContactsNotExportedByPractice, Items items, int totalWork)
		{
			// Starts at 1 so that each report includes the item just handled. For example, the 1st
			// of 4 reports 25.
			var current = 1;

			// Walks the folder with GetFirst/GetNext. The loop ends when a call returns null or a
			// non-IDisposable object. Items that are not contacts still advance progress.
			for (var itemIterator = items.GetFirst() as IDisposable; itemIterator != null; itemIterator = items.GetNext() as IDisposable)
			{
				if (CancelRequested)
				{
					return;
				}
              
				var outlookContactItem = itemIterator as ContactItem;
				if (outlookContactItem != null)
				{
					using (var outlookContact = new OutlookContact(outlookContactItem))
					{
						// An empty identifier means the item was never exported from Practice, so
						// it is queued as an import.
						if (string.IsNullOrEmpty(outlookContact.UniqueIdentifier))
						{
							// new contact to Practice
							outlookContactsNotExportedByPractice.Add(new OutlookContactReference(outlookContactItem));
							var change = ContactSynchronizationChange.CreatePracticeAddChange(outlookContact, _importAsContactType);
							_changes.Add(change);
						}
						else
						{
							// duplicate guid, ignore
							if (!outlookContactsExportedByPractice.ContainsKey(new Guid(outlookContact.UniqueIdentifier)))
							{
								// The first item with a given GUID is kept. Later duplicates are
								// not indexed, so they are neither compared nor deleted.
								outlookContactsExportedByPractice.Add(new Guid(outlookContact.UniqueIdentifier), new OutlookContactReference(outlookContactItem));
							}
						}
					}
				}

				OnProgressChanged(new ProgressIndicatorChangedEventArgs(
					                 (int)((decimal)current / totalWork * 100),
					                 SetupStrings.ContactSync_ChangeCalculatorBaseAsyncOperation_DetectingChanges));
				current++;
			}
		}


		private void EvaluateExistingPracticeContacts(IEnumerable<int> practiceContactKeys, IDictionary<Guid, OutlookContactReference> outlookContactsExportedByPractice, ICollection<OutlookContactReference> outlookContactsNotExportedByPractice, int totalWork)
		{
			// One facade is reused for every key; Clear and Initialize run before each Load so its
			// tables hold only the current contact.
			var standaloneContactSetup = new StandaloneContactSetupFacade();
			standaloneContactSetup.Initialize();

			// Eliminate deleted contacts
			// Clone with original contacts
			var deletedOutlookContacts = new Dictionary<Guid, OutlookContactReference>(outlookContactsExportedByPractice);
			// Progress continues from the number of Outlook items sorted in the first pass. For
			// example, with 10 contacts and 4 keys, the first Practice contact reports 10/14,
			// which is 71.
			var current = outlookContactsExportedByPractice.Count + outlookContactsNotExportedByPractice.Count;

			foreach (var practiceContactKey in practiceContactKeys)
			{
				if (CancelRequested)
				{
					return;
				}
				// Reset
				standaloneContactSetup.Clear();
				standaloneContactSetup.Initialize();
				standaloneContactSetup.Load(practiceContactKey, true);

				// A key with no contact row is skipped without a progress report.
				if (standaloneContactSetup.Tables[TelveTro.PracticeSchema.ContactEntity._TableName].Rows.Count == 0)
				{
					continue;
				}
				var practiceContactRow = standaloneContactSetup.Tables[TelveTro.PracticeSchema.ContactEntity._TableName].Rows[0];
				var contactType = (ContactType) (int) practiceContactRow[TelveTro.PracticeSchema.ContactEntity.ContactTypeKey];
				var fileAs = practiceContactRow[TelveTro.PracticeSchema.ContactEntity.FileAs] as string;
				var company = practiceContactRow[TelveTro.PracticeSchema.ContactEntity.Company] as string;
				var uid = (Guid) practiceContactRow[TelveTro.PracticeSchema.ContactEntity.ContactGuid];
				var practiceContact = PracticeContact.CreateFromContactKey(practiceContactKey);
				var practiceContactLastModification = practiceContact.LastModificationTime;
				// When neither modification time is later, no change is recorded. The GUID is
				// still removed below, so a matched contact is never deleted.
				if (outlookContactsExportedByPractice.ContainsKey(uid))
				{
					var outlookContactReference = outlookContactsExportedByPractice[uid];
					using (var outlookContact = new OutlookContact(outlookContactReference.Contact))
					{
						// Uses the date stored in the reference rather than reading the item
						// again.
						var outlookContactLastModification = outlookContactReference.LastModifiedDate;
						// don't check for non-equality of modifications in the two databases
						//   else changes made and compared in the same second may not be seen;
						//   assume deleted export option flags were lost instead
						if (!ContactUtilities.ContactEquals(practiceContact, outlookContact))
						{
							if (ContactUtilities.Compare(outlookContactLastModification, practiceContactLastModification) > 0)
							{
								var changes = ContactSynchronizationChange.CalculateFieldChangesForModifyInPractice(practiceContact, outlookContact);
								if (changes.Count > 0)
								{
									_changes.Add(new ContactSynchronizationChange(ContactSynchronizationChangeType.ModifyInPractice,
									                                             outlookContactReference, practiceContactKey,
									                                             practiceContactLastModification, contactType, fileAs, company, changes));
								}
							}
							else if (ContactUtilities.Compare(practiceContactLastModification, outlookContactLastModification) > 0)
							{
								_changes.Add(new ContactSynchronizationChange(ContactSynchronizationChangeType.ModifyInOutlook,
								                                             outlookContactReference, practiceContactKey,
								                                             practiceContactLastModification, contactType, fileAs, company,
								                                             ContactSynchronizationChange.CalculateFieldChanges(practiceContact, outlookContact)));
							}
						}
					}
					deletedOutlookContacts.Remove(uid);
				}
				else
				{
					// new contact to Outlook
					// total practice work outweighs any anticipated extra outlook work
					_changes.Add(new ContactSynchronizationChange(ContactSynchronizationChangeType.AddToOutlook, null,
					                                             practiceContactKey, practiceContactLastModification, contactType, fileAs, company,
					                                             ContactSynchronizationChange.CalculateFieldChangesForNewOutlookContact(practiceContact)));
				}

				OnProgressChanged(new ProgressIndicatorChangedEventArgs(
					                 (int)((decimal)current / totalWork * 100),
					                 SetupStrings.ContactSync_ChangeCalculatorBaseAsyncOperation_DetectingChanges));
				current++;
			}

			// Deletions are computed only after every Practice key is checked. A cancel returns
			// earlier, so a cancelled run never adds a deletion for a contact it did not get to
			// check.
			foreach (var outlookContactReference in deletedOutlookContacts.Values)
			{
				if (CancelRequested)
				{
					return;
				}
				using (var outlookContact = new OutlookContact(outlookContactReference.Contact))
				{
					_changes.Add(ContactSynchronizationChange.CreateOutlookDeleteChange(outlookContact));
				}
			}
		}
	}
}
