/*
 * Applies a list of already computed contact synchronization changes on a background operation: it
 * copies Practice values into Outlook contacts, copies Outlook values into Practice contacts, or
 * deletes Outlook contacts. Initialize must run first, because DoWork reads the folder, change
 * list and error list that it sets. DoWork walks the changes in order, checks the user's Practice
 * permission for each change type, and passes permitted changes to ApplyChange or
 * DeleteOutlookContact. A failed change is recorded in Errors and the run moves on to the next
 * one. ApplyChange sets each selected field by reflection, then commits the Practice side before
 * the Outlook side. Progress is reported after each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.Presentation.Setup;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	internal class ApplyChangesAsyncOperation : AsyncOperation
	{
		public delegate void HandleApplyChangesCompletedDelegate(object sender);

		public delegate void HandleApplyChangesFailedDelegate(object sender, ThreadExceptionEventArgs e);

		private ISynchronizeInvoke _mainThreadInvoker;
		private OutlookFolderReference _contactFolder;
		private IList<ContactSynchronizationChange> _changes;
		private IList<ContactSynchronizationApplyChangeError> _errors;
		/// <summary>
		/// Static, so it is shared by every instance. DoWork sets it before its try block and
		/// clears it in the finally, so it reads false again even when an exception escapes the
		/// loop.
		/// </summary>
		public static bool ApplyingChanges;

		public ApplyChangesAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		/// <summary>
		/// Holds the errors that ApplyChange and DeleteOutlookContact return, plus the commit
		/// errors that ApplyChange adds to _errors itself. It is null until Initialize runs.
		/// </summary>
		public IList<ContactSynchronizationApplyChangeError> Errors
		{
			get
			{
				return _errors;
			}
		}

		public void Initialize([NotNull] ISynchronizeInvoke mainThreadInvoker, [NotNull] OutlookFolderReference contactFolder, [NotNull] IList<ContactSynchronizationChange> changes)
		{
			_mainThreadInvoker = mainThreadInvoker;
			_contactFolder = contactFolder;
			_changes = changes;
			// Each Initialize call starts a new empty error list, so a reused instance does not
			// carry errors over from an earlier run.
			_errors = new List<ContactSynchronizationApplyChangeError>();
		}

		protected override void DoWork()
		{
			ApplyingChanges = true;
			try
			{
				var count = 0;
				var total = _changes.Count;

				foreach (var change in _changes)
				{
					// Checked before each change. Changes already applied stay applied. Returning
					// here also skips the LastSlowSyncUtc update, so a cancelled run does not
					// count as a completed sync.
					if (CancelRequested)
					{
						AcknowledgeCancel();
						return;
					}
					try
					{
						switch (change.ChangeType)
						{
							case ContactSynchronizationChangeType.AddToOutlook:
							case ContactSynchronizationChangeType.ModifyInOutlook:
								// Both Outlook-target cases pass overwriteOutlook = true, so
								// ApplyChange writes each PracticeValue into the Outlook contact.
								if (ContactSynchronizationSecurityManager.CanExport(change.PracticeContactKey, change.PracticeContactType))
								{
									var error = ApplyChange(change, true);
									if (error != null)
									{
										Errors.Add(error);
									}
								}
								else
								{
									Errors.Add(new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.UserLacksPracticeSecurityPermissionExport));
								}
								break;
							case ContactSynchronizationChangeType.AddToPractice:
								// The add permission depends only on the contact type, because no
								// Practice contact exists yet. The edit case below also checks the
								// specific contact key. Both cases pass false, so OutlookValue is
								// written into Practice.
								if (ContactSynchronizationSecurityManager.CanImportAdd(change.PracticeContactType))
								{
									var error = ApplyChange(change, false);
									if (error != null)
									{
										Errors.Add(error);
									}
								}
								else
								{
									Errors.Add(new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.UserLacksPracticeSecurityPermissionImportAdd));
								}
								break;
							case ContactSynchronizationChangeType.ModifyInPractice:
								if (ContactSynchronizationSecurityManager.CanImportEdit(change.PracticeContactKey, change.PracticeContactType))
								{
									var error = ApplyChange(change, false);
									if (error != null)
									{
										Errors.Add(error);
									}
								}
								else
								{
									Errors.Add(new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.UserLacksPracticeSecurityPermissionImportEdit));
								}
								break;
							case ContactSynchronizationChangeType.DeleteFromOutlook:
								// No permission check is made for deletions.
								var errorForDelete = DeleteOutlookContact(change);
								if (errorForDelete != null)
								{
									Errors.Add(errorForDelete);
								}
								break;
							case ContactSynchronizationChangeType.None:
								// Does nothing, but still counts toward progress.
								break;
							default:
								// This is not a TargetInvocationException, so it escapes the
								// per-change catch and ends DoWork. The finally still clears
								// ApplyingChanges.
								throw new ArgumentOutOfRangeException();
						}
					}
					catch (TargetInvocationException ex)
					{
						// Logged and recorded as a generic Error so that the loop continues with
						// the next change.
						Logger.Warning(ex);
						Errors.Add(new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.Error, ex));
					}

					count++;

					// The decimal cast keeps the fraction from truncating to zero under integer
					// division. For example, 3 of 8 changes gives 37.5, which casts to 37. The
					// loop body only runs when there is at least one change, so total is never
					// zero here.
					OnProgressChanged(new ProgressIndicatorChangedEventArgs(
						             (int)((decimal)count / total * 100),
						             SetupStrings.ContactSync_ApplyChangesAsyncOperation_ApplyingChanges));
				}

				// Reached only when the loop finishes without cancellation.
				ContactSynchronizationMonitor.Instance.LastSlowSyncUtc = DateTime.UtcNow;
			}
			finally
			{
				ApplyingChanges = false;
			}
		}

		/// <summary>
		/// Returns null when the folder reference yields no MAPI folder, or when the new item is
		/// not a ContactItem. The folder and Items wrappers are disposed here. The new item is
		/// handed to the caller, which disposes it.
		/// </summary>
		[CanBeNull]
		private static ContactItem AddContact([NotNull] OutlookFolderReference folderReference)
		{
			using (var mapiFolder = folderReference.MapiFolder)
			{
				if (mapiFolder == null)
				{
					return null;
				}

				using (var folderItems = mapiFolder.Items)
				{
					return folderItems.Add(OlItemType.olContactItem) as ContactItem;
				}
			}
		}

		/// <returns><c>null</c> if no error.</returns>
		private ContactSynchronizationApplyChangeError ApplyChange([NotNull] ContactSynchronizationChange change, bool overwriteOutlook)
		{
			// Starts as default so that the finally block disposes only an item that was actually
			// obtained.
			var outlookContactItem = default(ContactItem);
			try
			{
				if (change.ChangeType == ContactSynchronizationChangeType.AddToOutlook)
				{
					outlookContactItem = AddContact(_contactFolder);
					if (outlookContactItem == null)
					{
						// user's not logged on or outlook isn't installed
						return new ContactSynchronizationApplyChangeError(change,
						                                                 ApplyChangeErrorType.CouldNotCreateNewContactItem);
					}
				}
				else if (change.ChangeType == ContactSynchronizationChangeType.ModifyInOutlook
				         || change.ChangeType == ContactSynchronizationChangeType.ModifyInPractice
				         || change.ChangeType == ContactSynchronizationChangeType.AddToPractice
				         )
				{
					// Modify and AddToPractice changes open the existing Outlook item by its
					// EntryID and StoreID. For AddToPractice, that item is the data source.
					outlookContactItem = OutlookManager.Instance.MapiNamespace.GetItemFromID(change.OutlookContact.EntryID, change.OutlookContact.StoreID) as ContactItem;
					if (outlookContactItem == null)
					{
						return new ContactSynchronizationApplyChangeError(change,
						                                                 ApplyChangeErrorType.CouldNotFindOutlookContactToUpdate);
					}
				}
				else
				{
					// DeleteFromOutlook and None end up here, but DoWork never sends those types
					// to this method.
					return new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.Error);
				}
				// Stays null for Outlook-target changes, so every Practice-side write and the
				// Practice commit are skipped for them.
				var practiceContact = default(PracticeContact);

				if (change.ChangeType == ContactSynchronizationChangeType.ModifyInPractice)
				{
					practiceContact = PracticeContact.CreateFromContactKey(change.PracticeContactKey);
				}
				else if (change.ChangeType == ContactSynchronizationChangeType.AddToPractice)
				{
					practiceContact = new PracticeContact(TelveTro.PracticeSchema.ServiceManager.CurrentDataService, OutlookManager.Instance, change.PracticeContactType);
				}

				// Field names are resolved once against the IContact interface, and the same
				// PropertyInfo is invoked on whichever contact is the target.
				var type = typeof (IContact);

				using (var outlookContact = new OutlookContact(outlookContactItem))
				{
					foreach (var fieldChange in change.FieldChanges)
					{
						// A cancel in the middle of a contact returns before either commit, so
						// neither side saves partial field edits. The finally still disposes the
						// item.
						if (CancelRequested)
						{
							AcknowledgeCancel();
							return null;
						}
						if (fieldChange.ApplyChange)
						{
							var pi = type.GetProperty(fieldChange.PropertyName);
							// Modification time is never copied; each side keeps its own
							// timestamp.
							if (pi.Name == "LastModificationTime")
							{
								//Skip!
							}
							else if (pi.Name == "UniqueIdentifier")
							{
								// Always takes the Practice value and writes it to both sides,
								// whatever the direction, so the pair shares one identifier.
								outlookContact.UniqueIdentifier = fieldChange.PracticeValue;
								if (practiceContact != null)
								{
									practiceContact.UniqueIdentifier = fieldChange.PracticeValue;
								}
							}
							else if (pi.Name == "ClientID")
							{
								// synchronizing ClientIDs will delete contact on each side with the other ID 
								if (change.ChangeType == ContactSynchronizationChangeType.AddToOutlook
								    || change.ChangeType == ContactSynchronizationChangeType.ModifyInOutlook)
								{
									// ClientID is written only to Outlook, and only when Outlook
									// is the target. For import changes it is left unchanged on
									// both sides.
									outlookContact.ClientID = fieldChange.PracticeValue;
								}
							}
							else
							{
								// Every other field follows the direction: Practice to Outlook
								// when overwriteOutlook is true, otherwise Outlook to Practice.
								if (overwriteOutlook)
								{
									pi.SetValue(outlookContact, fieldChange.PracticeValue, null);
								}
								else
								{
									if (practiceContact != null)
									{
										pi.SetValue(practiceContact, fieldChange.OutlookValue, null);
									}
								}
							}
						}
					}
					// Practice commits first. If it reports an error, the Outlook commit is
					// skipped, so the Outlook edits made above, including the identifier, are not
					// saved.
					bool commitOutlookChanges = true;
					if (practiceContact != null)
					{
						var practiceCommitError = practiceContact.Commit(_mainThreadInvoker);
						if (practiceCommitError != null)
						{
							commitOutlookChanges = false;
							// Commit errors get their change attached and go straight into
							// _errors. The method still returns null afterwards, so DoWork does
							// not add them a second time.
							practiceCommitError.Change = change;
							_errors.Add(practiceCommitError);
						}
					}
					if (commitOutlookChanges)
					{
						var commitError = outlookContact.Commit();
						if (commitError != null)
						{
							commitError.Change = change;
							_errors.Add(commitError);
						}
					}
				}
			}
			catch (TargetInvocationException ex)
			{
				// A reflected setter or a commit that throws is reported with an error type chosen
				// by direction: an Outlook commit error when writing Outlook, otherwise a Practice
				// commit error.
				return new ContactSynchronizationApplyChangeError(change,
				                                                 overwriteOutlook 
																 ? ApplyChangeErrorType.CouldNotCommitChangeToOutlookContact 
				                                                 : ApplyChangeErrorType.CouldNotCommitChangeToPracticeContact,
				                                                                                  ex);
			}
			finally
			{
				((IDisposable)outlookContactItem)?.Dispose();
			}
			// Null means nothing more to report. Commit errors, if there were any, are already in
			// _errors.
			return null;
		}

		/// <summary>
		/// Looks up the item by EntryID and StoreID. A missing item becomes a not-found error. Only
		/// an OutlookComWrapperException thrown by Delete is turned into an error; any other
		/// exception propagates to DoWork.
		/// </summary>
		private static ContactSynchronizationApplyChangeError DeleteOutlookContact(ContactSynchronizationChange change)
		{
			using (var contactItem = OutlookManager.Instance.MapiNamespace.GetItemFromID(change.OutlookContact.EntryID, change.OutlookContact.StoreID) as ContactItem)
			{
				if (contactItem == null)
				{
					return new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.CouldNotFindOutlookContactToDelete);
				}
				try
				{
					contactItem.Delete();
				}
				catch (OutlookComWrapperException ex)
				{
					//contactItem may not be available, so we probably won't see its new name in the error message
					return new ContactSynchronizationApplyChangeError(change, ApplyChangeErrorType.CouldNotDeleteOutlookContact, ex);
				}
				return null;
			}
		}
	}
}
