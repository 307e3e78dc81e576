/*
 * Base class for the fast and slow change calculators. It holds the inputs that Initialize sets
 * (the contact type for imports, the Outlook folder, the Practice contact keys in scope, and the
 * last sync time) and the Changes list that subclasses fill in DoWork. CalculateChange decides
 * which single change, if any, brings one Outlook/Practice pair into line, using modification
 * times to pick the direction. COM wrapper failures for a pair are logged and yield no change, so
 * one unreadable item does not stop a pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using ContactType=TelveTro.PracticeSchema.Enumerations.ContactType;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	internal abstract class ChangeCalculatorBaseAsyncOperation : AsyncOperation
	{
		protected ContactType _importAsContactType;
		protected OutlookFolderReference _contactFolder;
		protected IList<int> _practiceContactKeys;
		protected DateTime? _lastSyncDateTimeUtc;
		protected IList<ContactSynchronizationChange> _changes;

		public delegate void HandleCalculateChangeCompletedDelegate(object sender);

		public delegate void HandleCalculateChangesFailedDelegate(object sender, ThreadExceptionEventArgs e);

		public ChangeCalculatorBaseAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		public IList<ContactSynchronizationChange> Changes
		{
			get
			{
				return _changes;
			}
		}

		/// <summary>
		/// Must run before DoWork, because subclasses use these fields directly. Each call also
		/// resets Changes to an empty list.
		/// </summary>
		public void Initialize(ContactType importAsContactType, IList<int> practiceContactKeys, OutlookFolderReference contactFolder, DateTime? lastSyncDateTime)
		{
			_importAsContactType = importAsContactType;
			_contactFolder = contactFolder;
			_practiceContactKeys = practiceContactKeys;
			_lastSyncDateTimeUtc = lastSyncDateTime;
			_changes = new List<ContactSynchronizationChange>();
		}

		[CanBeNull]
		public ContactSynchronizationChange CalculateChange([CanBeNull] OutlookContact outlookContact, [CanBeNull] PracticeContact practiceContact)
		{
			try
			{
				// With neither side present there is nothing to change.
				if (practiceContact == null && outlookContact == null)
				{
					return null;
				}

				// An Outlook contact with no Practice match becomes a delete when it carries a
				// UniqueIdentifier. Otherwise it becomes an add to Practice, using
				// _importAsContactType.
				if (practiceContact == null)
				{
					// exported contact was deleted from Outlook, or exported flag was lost
					if (!string.IsNullOrEmpty(outlookContact.UniqueIdentifier))
					{
						return ContactSynchronizationChange.CreateOutlookDeleteChange(outlookContact);
					}
					// exported flag was lost
					return ContactSynchronizationChange.CreatePracticeAddChange(outlookContact, _importAsContactType);
				}

				// A Practice contact with no Outlook match becomes an add to Outlook, with every
				// field for a new contact.
				if (outlookContact == null)
				{
					return new ContactSynchronizationChange(ContactSynchronizationChangeType.AddToOutlook, null,
					                                        practiceContact.ContactRow.contact_KEY, practiceContact.LastModificationTime,
					                                        (ContactType) practiceContact.ContactType, practiceContact.FileAs,
					                                        practiceContact.Company,
					                                        ContactSynchronizationChange.CalculateFieldChangesForNewOutlookContact(practiceContact));
				}

				// When the contacts differ, the side with the later modification time wins. For
				// example, a Practice edit newer than the Outlook edit gives ModifyInOutlook. If
				// Compare shows neither side is later, the method returns null and makes no
				// change.
				if (!ContactUtilities.ContactEquals(outlookContact, practiceContact))
				{
					var practiceLastModification = practiceContact.LastModificationTime;
					var outlookLastModification = outlookContact.LastModificationTime;
					if (ContactUtilities.Compare(practiceLastModification, outlookLastModification) > 0)
					{
						return new ContactSynchronizationChange(ContactSynchronizationChangeType.ModifyInOutlook,
						                                       new OutlookContactReference(outlookContact.Item), practiceContact.ContactRow.contact_KEY,
						                                       practiceLastModification, (ContactType) practiceContact.ContactType, practiceContact.FileAs,
						                                       practiceContact.Company,
						                                       ContactSynchronizationChange.CalculateFieldChanges(practiceContact, outlookContact));
					}
					else if (ContactUtilities.Compare(outlookLastModification, practiceLastModification) > 0)
					{
						// ignore minor differences that aren't exported
						var changes = ContactSynchronizationChange.CalculateFieldChangesForModifyInPractice(practiceContact, outlookContact);
						// Returns a change only when some Practice-applicable field differs;
						// otherwise the method returns null.
						if (changes.Count > 0)
						{
							return new ContactSynchronizationChange(ContactSynchronizationChangeType.ModifyInPractice,
							                                       new OutlookContactReference(outlookContact.Item), practiceContact.ContactRow.contact_KEY,
							                                       practiceLastModification, (ContactType) practiceContact.ContactType, practiceContact.FileAs,
							                                       practiceContact.Company, changes);
						}
					}
				}
				return null;
			}
			catch (OutlookComWrapperException ex)
			{
				Logger.Warning(ex);
				return null;
			}
			catch (TargetInvocationException ex)
			{
				// Swallowed only when an OutlookComWrapperException appears in the inner-exception
				// chain. Every other TargetInvocationException is rethrown.
				if (ContainsOutlookComWrapperException(ex))
				{
					//Item wasn't found.  It's a bit of a challenge to distinguish "type x has no member y"
					// from "item at index z in collection doesn't exist" exceptions properly
					Logger.Warning(ex);
					return null;
				}
				throw;
			}
		}

		/// <summary>
		/// Checks only the inner exceptions, not ex itself. For example, a chain of
		/// TargetInvocationException, then another exception, then OutlookComWrapperException
		/// returns true.
		/// </summary>
		private static bool ContainsOutlookComWrapperException(Exception ex)
		{
			var innerException = ex;
			while (innerException.InnerException != null)
			{
				if (innerException.InnerException is OutlookComWrapperException)
				{
					return true;
				}
				innerException = innerException.InnerException;
			}
			return false;
		}
	}
}
