/*
 * Keeps one Outlook contacts folder and the Practice contact data in step while the application
 * runs. StartUp subscribes to SetupFacade.Updated and the setup Saved event, then Update loads the
 * staff member's setup into _data and sets MonitoredFolder, whose setter moves the
 * ItemAdd/ItemChange handlers to the new folder's Items. Changes from either side are marshalled
 * onto the Parent form's thread and reduced to one ContactSynchronizationChange by
 * ChangeCalculatorSlowAsyncOperation.CalculateChange. ApplyChange then either shows that change in
 * a confirmation form or applies it through ApplyChangesAsyncOperation.
 * PerformFullSynchronizationAsync instead hands a comparison of the whole folder to
 * ContactSynchronizationChangesPresenter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	/// <summary>
	/// Single instance reached through Instance; the private constructor only builds the facade
	/// handler, and nothing is subscribed until StartUp runs.
	/// </summary>
	public class ContactSynchronizationMonitor : IDisposable
	{
		/// <summary>
		/// Delegates used with BeginInvoke and Invoke to run the matching handlers on the thread
		/// that owns Parent.
		/// </summary>
		delegate void ProcessItemChangedEventDelegate(ItemsEventArgs e);
		delegate void ProcessSetupFacadeEventDelegate(object sender, UpdatedEventArgs e);
		delegate void DisplayChangeDelegate(ContactSynchronizationChange change);

		/// <summary>
		/// Setup for the current staff member; it stays null until Update first runs, and the
		/// Client Interface members dereference it directly, so they need StartUp (or Update) to
		/// have run first.
		/// </summary>
		private ContactSynchronizationSetupData _data;
		private static readonly ContactSynchronizationMonitor _instance;
		private DateTime? _lastSlowSyncUtc;
		/// <summary>
		/// The monitored folder, its MAPI folder and its Items are held together so
		/// OnMonitoredFolderChanging can detach the item handlers and dispose all of them.
		/// </summary>
		private OutlookFolderReference _monitoredFolder;
		private MAPIFolder _monitoredMapiFolder;
		private Items _monitoredItems;

		/// <summary>
		/// Kept in a field so the same delegate instance is added in StartUp and removed in
		/// Shutdown.
		/// </summary>
		private readonly EventHandler<UpdatedEventArgs> _updatedEventHandler;

		/// <summary>
		/// Last Outlook item handled and when; ProcessItemChangedEvent uses them to drop repeat
		/// events for the same item within one minute.
		/// </summary>
		private DateTime _lastEventTime;
		private OutlookContactReference _lastContact;

		static ContactSynchronizationMonitor()
		{
			_instance = new ContactSynchronizationMonitor();
		}

		private ContactSynchronizationMonitor()
		{
			// Only the handler is created here; subscription waits for StartUp so Shutdown can
			// undo it.
			_updatedEventHandler = SetupFacade_Updated;
		}

		/// <summary>
		/// A saved setup is reloaded at once, which can move monitoring to a newly selected folder.
		/// </summary>
		private void ContactSynchronizationSetupData_Saved(object sender, EventArgs e)
		{
			Update();
		}

		public void StartUp()
		{
			SetupFacade.Updated += _updatedEventHandler;
			ContactSynchronizationSetupData.Saved += ContactSynchronizationSetupData_Saved;

			// Do this after everything else has been set since it "starts" the monitor
			Instance.Update();
		}

		/// <summary>
		///   Gets the singleton instance for a <see cref="ContactSynchronizationMonitor" />.
		/// </summary>
		public static ContactSynchronizationMonitor Instance
		{
			get { return _instance; }
		}

		/// <summary>
		///   Gets or sets the last time the slow synchronization changes were applied to Outlook contacts.
		/// </summary>
		public DateTime? LastSlowSyncUtc
		{
			get { return _lastSlowSyncUtc; }
			set { _lastSlowSyncUtc = value; }
		}

		/// <summary>
		/// Applies the change the user confirmed: it is wrapped in a one-element list and started
		/// on an ApplyChangesAsyncOperation, whose Completed records LastSlowSyncUtc and whose
		/// Failed shows the error dialog; the form is then closed with OK.
		/// </summary>
		void detailsForm_CommitRequested(object sender, EventArgs e)
		{
			var detailsForm = sender as ContactSynchronizationFieldChangesForm;

			// If any dependency is missing the method returns early, leaving the form open and
			// nothing applied.
			if (detailsForm == null ||
			    detailsForm.SynchronizationChange == null ||
			    DataService == null ||
			    OutlookManager == null ||
			    MonitoredFolder == null)
			{
				return;
			}

			// Perform the change synchronously
			IList<ContactSynchronizationChange> list = new List<ContactSynchronizationChange>(1);
			list.Add(detailsForm.SynchronizationChange);

			var applyOperation = new ApplyChangesAsyncOperation(Parent);
			applyOperation.Initialize(Parent, MonitoredFolder, list);
			applyOperation.Failed += applyOperation_Failed;
			applyOperation.Completed += applyOperation_Completed;
			applyOperation.Start();

			// Close the dialog
			detailsForm.Close(DialogResult.OK);
		}

		/// <summary>
		/// Static, so it reaches the monitor through Instance.
		/// </summary>
		static void applyOperation_Completed(object sender, EventArgs e)
		{
			Instance.LastSlowSyncUtc = DateTime.UtcNow;
		}

		/// <summary>
		/// Logs the failure and shows every error the operation collected in a modal form owned by
		/// Parent.
		/// </summary>
		void applyOperation_Failed(object sender, ThreadExceptionEventArgs e)
		{
			var applyOperation = sender as ApplyChangesAsyncOperation;
			if (applyOperation == null)
			{
				return;
			}

			Logger.Warning(e.Exception);
			
			using (var form = new ContactSynchronizationApplyChangesErrorForm())
			{
				if (e.Exception != null)
				{
					// The thrown exception is appended to the operation's own error list so the
					// form shows both together.
					applyOperation.Errors.Add(new ContactSynchronizationApplyChangeError(null, ApplyChangeErrorType.Error, e.Exception));
				}
				form.Errors = applyOperation.Errors;
				form.Owner = Parent;
				form.ShowDialog(Parent);
			}
		}

		/// <summary>
		/// Clears the pending change before closing so nothing is applied, then detaches this
		/// monitor's handlers from the form.
		/// </summary>
		void detailsForm_CancelRequested(object sender, EventArgs e)
		{
			var detailsForm = sender as ContactSynchronizationFieldChangesForm;
			if (detailsForm == null)
			{
				return;
			}

			detailsForm.SynchronizationChange = null;
			detailsForm.Close(DialogResult.Cancel);
			CleanupView(detailsForm);
		}

		/// <summary>
		/// The facade event may arrive on any thread; it is marshalled to Parent's thread, or
		/// handled inline when already there, and dropped entirely while Parent is null.
		/// </summary>
		void SetupFacade_Updated(object sender, UpdatedEventArgs e)
		{
			if (Parent != null)
			{
				if (Parent.InvokeRequired)
				{
					Parent.BeginInvoke(new ProcessSetupFacadeEventDelegate(ProcessSetupFacadeEvent), new[] { sender, e });
				}
				else
				{
					ProcessSetupFacadeEvent(sender, e);
				}
			}
		}

		/// <summary>
		/// The event's sender is expected to be a DataSet holding deleted rows, and e.Changes a
		/// DataSet holding added or modified rows; either missing ends processing, as do the
		/// configuration checks and a freshly reloaded setup with sync or automatic sync off.
		/// </summary>
		void ProcessSetupFacadeEvent(object sender, UpdatedEventArgs e)
		{
			try
			{
				OutlookFolderReference folder = MonitoredFolder;
				
				if (!ContactSynchronizationConfigured.Item1 || !AutomaticSynchronizationEnabled || folder == null)
				{
					return;
				}

				DataSet changes = e.Changes;
				var results = sender as DataSet;
				if (changes == null || results == null)
				{
					return;
				}

				_data.Load(ServiceManager.CurrentAuthorization.StaffKey);
				if (!_data.EnableSync || !_data.EnableAutomaticSync)
				{
					return;
				}

				// Get Contact Key's by Setup Data Filter
				IList<int> contactKeysByFilter = new List<int>();
				ContactSynchronizationSetupData.GetContactKeys(contactKeysByFilter, _data.SelectedFilterKey);

				// Tables scanned for contact keys, Contact first; each must have a contact_KEY
				// column, and only Contact rows also supply contact_guid.
				string[] tableNames = new[] { "Contact", "Contact_Address", "Contact_Email", "Contact_Phone", "Client", "Staff", "Office" };

				// Deleted Contacts
				List<KeyValuePair<int, Guid>> deletedContacts = CalculateDeletedContacts(tableNames, results);

				ContactSynchronizationChange syncChange = null;
				// Only a deleted Contact row carries a non-empty Guid, so only deleting a whole
				// contact takes this branch; the first such contact becomes an Outlook delete, and
				// nothing happens if Outlook has no item with that Guid.
				int contactDeleteIndex = deletedContacts.FindIndex(c => c.Value != Guid.Empty);
				if (contactDeleteIndex >= 0)
				{
					OutlookContact olContact = OutlookContact.CreateFromExistingContact(folder, deletedContacts[contactDeleteIndex].Value);
					if (olContact != null)
					{
						syncChange = ContactSynchronizationChange.CreateOutlookDeleteChange(olContact);
					}
				}
				else
				{
					// Added / Updated Contacts
					List<KeyValuePair<int, Guid>> changedContacts = CalculateChangedContacts(tableNames, changes);
					// Child rows deleted from a contact count as an edit of that contact.
					foreach (KeyValuePair<int, Guid> deletedContact in deletedContacts)
					{
						// Merging through AddIfMissing lets a contact whose child rows were
						// deleted be handled as an edit even when nothing was added or modified.
						AddIfMissing(changedContacts, deletedContact);
					}
					// Only an empty changed list returns here.
					if (deletedContacts.Count == 0 && changedContacts.Count == 0)
					{
						return;
					}

					// Only the first contact in the merged list is calculated. Example: a modified
					// Contact row for key 7 and an added Contact_Phone row for key 5 give [(7,
					// guid), (5, Empty)], so only key 7 is synchronized.
					int changedContactKey = changedContacts[0].Key;
					// Contacts outside the staff member's selected filter are ignored.
					if (!contactKeysByFilter.Contains(changedContactKey))
					{
						return;
					}

					// Get Changed Contact
					PracticeContact practiceContact = PracticeContact.CreateFromContactKey(changedContactKey);

					// Validate Unique Identifier
					OutlookContact olContact = null;
					// The Outlook side is looked up only when the Practice contact already carries
					// a unique identifier; otherwise olContact stays null for the calculation.
					if (practiceContact != null && !string.IsNullOrEmpty(practiceContact.UniqueIdentifier))
					{
						olContact = OutlookContact.CreateFromExistingContact(folder,
						                                                     string.IsNullOrEmpty(practiceContact.UniqueIdentifier)
						                                                     	? Guid.Empty
						                                                     	: new Guid(practiceContact.UniqueIdentifier));
					}

					// The operation is only initialized and used for CalculateChange here; it is
					// never started.
					ChangeCalculatorBaseAsyncOperation operation = new ChangeCalculatorSlowAsyncOperation(Parent);
					operation.Initialize(_data.SelectedImportAsContactType, contactKeysByFilter, folder, null);
					syncChange = operation.CalculateChange(olContact, practiceContact);

					if (olContact != null)
					{
						olContact.Dispose();
					}
					
					if (practiceContact != null)
					{
						practiceContact.Dispose();
					}
				}

				// syncChange may still be null, for example after a delete whose Outlook contact
				// was not found; ApplyChange ignores null.
				ApplyChange(syncChange);
			}
			catch (OutlookComWrapperException ex)
			{
				Logger.Warning(ex);
			}
		}

		/// <summary>
		/// Shows the change for confirmation when the setup asks for it, otherwise starts applying
		/// it at once; this direct path attaches no Failed or Completed handlers, so
		/// LastSlowSyncUtc is not updated here.
		/// </summary>
		private void ApplyChange(ContactSynchronizationChange change)
		{
			if (change == null)
			{
				return;
			}

			// Validate Folder
			if (MonitoredFolder == null)
			{
				return;
			}

			if (_data.ShowConfirmChangesDialog)
			{
				// Display Changes in a single screen
				DisplayChange(change);
			}
			else
			{
				// Perform Sychronization
				IList<ContactSynchronizationChange> syncChangeList = new List<ContactSynchronizationChange>(1);
				syncChangeList.Add(change);

				var applyOperation = new ApplyChangesAsyncOperation(Parent);
				applyOperation.Initialize(Parent, MonitoredFolder, syncChangeList);
				applyOperation.Start();
			}
		}

		/// <summary>
		/// Collects contacts with added or modified rows in any listed table of the changes
		/// DataSet; tables absent from it are skipped.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Manual ignore for build purposes.")]
		private static List<KeyValuePair<int, Guid>> CalculateChangedContacts(IEnumerable<string> tableNames, DataSet changes)
		{
			var changedContacts = new List<KeyValuePair<int, Guid>>();

			foreach (string tableName in tableNames)
			{
				DataTable table = changes.Tables[tableName];
				if (table != null)
				{
					GetAddedOrModifiedContacts(changedContacts, table);
				}
			}

			return changedContacts;
		}

		/// <summary>
		/// Same scan as CalculateChangedContacts, but over the results DataSet and only for rows
		/// marked deleted.
		/// </summary>
		private static List<KeyValuePair<int, Guid>> CalculateDeletedContacts(IEnumerable<string> tableNames, DataSet results)
		{
			var changedContacts = new List<KeyValuePair<int, Guid>>();

			foreach (string tableName in tableNames)
			{
				DataTable table = results.Tables[tableName];
				if (table != null)
				{
					GetDeletedContacts(changedContacts, table);
				}
			}

			return changedContacts;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Manual ignore for build purposes.")]
		private static void GetDeletedContacts(ICollection<KeyValuePair<int, Guid>> changedContacts, DataTable table)
		{
			// A deleted DataRow has no current version, so key and Guid are read from the Original
			// version.
			DataRow[] deletedRows = table.Select("", "", DataViewRowState.Deleted);
			foreach (DataRow deletedRow in deletedRows)
			{
				// Child tables have no contact_guid, so their rows get Guid.Empty as a placeholder
				// that AddIfMissing can later replace.
				if (table.TableName == "Contact")
				{
					AddIfMissing(changedContacts, new KeyValuePair<int, Guid>((int) deletedRow["contact_KEY", DataRowVersion.Original],
					                                                          (Guid) deletedRow["contact_guid", DataRowVersion.Original]));
				}
				else
				{
					AddIfMissing(changedContacts, new KeyValuePair<int, Guid>((int) deletedRow["contact_KEY", DataRowVersion.Original], Guid.Empty));
				}
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Manual ignore for build purposes.")]
		private static void GetAddedOrModifiedContacts(ICollection<KeyValuePair<int, Guid>> changedContacts, DataTable table)
		{
			// DataViewRowState.CurrentRows returns added, modified and unchanged rows, so
			// unchanged rows in the table are counted too.
			DataRow[] addedOrModifiedRows = table.Select("", "", DataViewRowState.CurrentRows);
			foreach (DataRow addedOrModifiedRow in addedOrModifiedRows)
			{
				if (table.TableName == "Contact")
				{
					int contactKey;
					Guid uniqueIdentifier;

					// Added rows have no Original version and must be read from Current; for other
					// rows the Original values are read, so an edited key or Guid reports its
					// value from before the edit.
					if (addedOrModifiedRow.RowState == DataRowState.Added)
					{
						contactKey = (int) addedOrModifiedRow["contact_KEY", DataRowVersion.Current];
						uniqueIdentifier = (Guid) addedOrModifiedRow["contact_guid", DataRowVersion.Current];
					}
					else
					{
						contactKey = (int) addedOrModifiedRow["contact_KEY", DataRowVersion.Original];
						uniqueIdentifier = (Guid) addedOrModifiedRow["contact_guid", DataRowVersion.Original];
					}

					AddIfMissing(changedContacts, new KeyValuePair<int, Guid>(contactKey, uniqueIdentifier));
				}
				else
				{
					int contactKey = (int) addedOrModifiedRow["contact_KEY", addedOrModifiedRow.RowState == DataRowState.Added ? DataRowVersion.Current : DataRowVersion.Original];
					AddIfMissing(changedContacts, new KeyValuePair<int, Guid>(contactKey, Guid.Empty));
				}
			}
		}

		/// <summary>
		/// Keeps the list in order of most recent sighting. An exact repeat is moved to the end,
		/// and an existing (key, Empty) entry is replaced at the end by the pair that has a Guid.
		/// Example: [(5, Empty)] plus (5, g) gives [(5, g)], but [(5, g)] plus (5, Empty) gives
		/// [(5, g), (5, Empty)].
		/// </summary>
		private static void AddIfMissing(ICollection<KeyValuePair<int, Guid>> contacts, KeyValuePair<int, Guid> contact)
		{
			var keyToFind = new KeyValuePair<int, Guid>(contact.Key, Guid.Empty);

			if (contacts.Contains(contact))
			{
				// Make sure we keep the order of the contacts found
				contacts.Remove(contact);
				contacts.Add(contact);
			}
			else if (contacts.Contains(keyToFind))
			{
				contacts.Remove(keyToFind);
				contacts.Add(contact);
			}
			else
			{
				contacts.Add(contact);
			}
		}

		/// <summary>
		///   Gets the reference to the folder that is currently being monitored for changes.
		/// </summary>
		/// <remarks>
		///   May be <c>null</c>
		/// </remarks>
		[CanBeNull]
		private OutlookFolderReference MonitoredFolder
		{
			get { return _monitoredFolder; }
			set
			{
				// Compares references, so assigning an equal but separate reference still tears
				// down and rebuilds the Outlook subscriptions; assigning null only tears down.
				if (!ReferenceEquals(_monitoredFolder, value))
				{
					OnMonitoredFolderChanging();
					_monitoredFolder = value;
					OnMonitoredFolderChanged();
				}
			}
		}

		/// <summary>
		///   Gets or sets the current staff key.
		/// </summary>
		public int CurrentStaffKey { get; set; }

		/// <summary>
		///   Gets or sets the active <see cref="IDataService" /> data service for the application.
		/// </summary>
		public IDataService DataService { get; set; }

		/// <summary>
		///   Gets or sets the active <see cref="IOutlookManager" /> namespace for the application.
		/// </summary>
		public IOutlookManager OutlookManager { get; set; }

		/// <summary>
		///   Gets or sets the parent <see cref="Form" /> for the monitoring operations.
		/// </summary>
		public Form Parent { get; set; }

		/// <summary>
		/// Detaches both item events and disposes the old Items and MAPI folder before the field
		/// changes, so no handler stays attached to a folder no longer monitored.
		/// </summary>
		private void OnMonitoredFolderChanging()
		{
			if (_monitoredItems != null)
			{
				// ItemAdd and ItemChange share one handler, so new and edited Outlook contacts
				// follow the same path.
				_monitoredItems.ItemAdd -= Items_ItemChange;
				_monitoredItems.ItemChange -= Items_ItemChange;
				_monitoredItems.Dispose();
				_monitoredItems = null;
			}

			if (_monitoredMapiFolder != null)
			{
				_monitoredMapiFolder.Dispose();
				_monitoredMapiFolder = null;
			}
		}

		/// <summary>
		/// Attaches to the new folder's Items; if the folder reports no MAPI folder or no Items, no
		/// Outlook events are monitored.
		/// </summary>
		private void OnMonitoredFolderChanged()
		{
			if (MonitoredFolder != null)
			{
				if (_monitoredMapiFolder != null)
				{
					_monitoredMapiFolder.Dispose();
				}

				_monitoredMapiFolder = MonitoredFolder.MapiFolder;

				if (_monitoredMapiFolder != null)
				{
					if (_monitoredItems != null)
					{
						_monitoredItems.Dispose();
					}
					_monitoredItems = _monitoredMapiFolder.Items;
					if (_monitoredItems != null)
					{
						_monitoredItems.ItemAdd += Items_ItemChange;
						_monitoredItems.ItemChange += Items_ItemChange;
					}
				}
			}
		}

		/// <summary>
		/// Reloads setup for CurrentStaffKey. A null SelectedFolder leaves the current folder
		/// monitored, while an OutlookComWrapperException clears monitoring.
		/// </summary>
		private void Update()
		{
			try
			{
				if (_data == null)
				{
					_data = new ContactSynchronizationSetupData();
				}
				_data.Load(CurrentStaffKey);

				if (_data.SelectedFolder != null)
				{
					MonitoredFolder = _data.SelectedFolder;
				}
			}
			catch (OutlookComWrapperException ex)
			{
				Logger.Warning(ex);

				// Probably not found
				MonitoredFolder = null;
			}
		}

		/// <summary>
		/// Starts a whole-folder comparison through the presenter. Missing setup, DataService,
		/// OutlookManager or Parent throws InvalidOperationException to the caller, a missing
		/// selected folder returns quietly, and Outlook COM errors are shown in OutlookErrorForm.
		/// </summary>
		public void PerformFullSynchronizationAsync(bool preferFastSync, bool showProgressDialog, bool showNoChangesMessage)
		{
			try
			{
				// Initialization Logic
				if (_data == null)
				{
					Update();
				}

				// Validation Logic
				if (_data == null)
				{
					throw new InvalidOperationException("ContactSynchronizationData must not be null.");
				}
				if (DataService == null)
				{
					throw new InvalidOperationException("DataService must not be null.");
				}
				if (OutlookManager == null)
				{
					throw new InvalidOperationException("NameSpace must not be null.");
				}
				if (Parent == null)
				{
					throw new InvalidOperationException("Parent must not be null.");
				}

					// Load Data
					_data.Load(CurrentStaffKey);

					// Validate Folder
					if (_data.SelectedFolder == null)
					{
						return;
					}

					// Create Form
					var closeForm = new ContactSynchronizationChangesForm();
					// The changes form is owned by Parent and passed to the presenter, which
					// receives the calculated changes.
					closeForm.Owner = Parent;

					// Assemble Contact Key Filter List
					IList<int> contactKeysByFilter = new List<int>();
					ContactSynchronizationSetupData.GetContactKeys(contactKeysByFilter, _data.SelectedFilterKey);

					// Perform Calculation Operation Asynchronously
					ContactSynchronizationChangesPresenter.Instance.CalculateChangesAsync(closeForm, CurrentStaffKey, _data.SelectedFolder, contactKeysByFilter,
					                                                                      _data.SelectedImportAsContactType, Parent, Parent, preferFastSync, showProgressDialog);
			}
			catch (OutlookComWrapperException ex)
			{
				OutlookErrorForm.Show(Parent, ex);
			}
		}

		/// <summary>
		/// Outlook events are always queued with BeginInvoke, so processing runs on Parent's thread
		/// after this handler returns; events are lost while Parent is null.
		/// </summary>
		private void Items_ItemChange(object sender, ItemsEventArgs e)
		{
			if (Parent != null)
			{
				Parent.BeginInvoke(new ProcessItemChangedEventDelegate(ProcessItemChangedEvent), new[] { e });
			}
		}

		/// <summary>
		/// Ignored while ApplyChangesAsyncOperation.ApplyingChanges is set, when no folder is
		/// monitored, when the reloaded setup has sync or automatic sync off, or for non-contact
		/// items.
		/// </summary>
		private void ProcessItemChangedEvent(ItemsEventArgs e)
		{
			try
			{
				if (ApplyChangesAsyncOperation.ApplyingChanges || MonitoredFolder == null)
				{
					return;
				}

				// Check connection properties
				_data.Load(CurrentStaffKey);
				if (!_data.EnableSync || !_data.EnableAutomaticSync)
				{
					return;
				}

				// Only respond to contact item changes
				var contactItem = e.Item as ContactItem;
				if (contactItem == null)
				{
					return;
				}

				// Repeat events for the same EntryID and StoreID within one minute of the last
				// handled one are dropped. Example: events at 0 s and 35 s drop the second, and
				// one at 65 s is handled, since dropped events do not move _lastEventTime.
				DateTime eventTime = DateTime.Now;
				var newContact = new OutlookContactReference(contactItem);
				if (_lastContact != null &&
				    newContact.EntryID.Equals(_lastContact.EntryID, StringComparison.Ordinal) &&
				    newContact.StoreID.Equals(_lastContact.StoreID, StringComparison.Ordinal) &&
				    eventTime < (_lastEventTime + new TimeSpan(0, 1, 0)))
				{
					return;
				}

				_lastContact = newContact;
				_lastEventTime = eventTime;

				_lastContact = new OutlookContactReference(contactItem);
				_lastEventTime = eventTime;

				var outlookContact = new OutlookContact(contactItem);

				PracticeContact practiceContact = null;
				Guid uniqueIdentifier;
				// A missing or unparsable unique identifier on the Outlook item leaves
				// practiceContact null, so only the Outlook side goes into the calculation.
				if (Guid.TryParse(outlookContact.UniqueIdentifier, out uniqueIdentifier))
				{
					practiceContact = PracticeContact.CreateFromContactGuid(uniqueIdentifier);
				}

				// The filter holds just this contact's key, or is empty when no Practice contact
				// was found.
				var contactKeysByFilter = new List<int>(1);
				if (practiceContact != null)
				{
					contactKeysByFilter.Add(practiceContact.ContactRow.contact_KEY);
				}

				ChangeCalculatorBaseAsyncOperation operation = new ChangeCalculatorSlowAsyncOperation(Parent);
				operation.Initialize(_data.SelectedImportAsContactType, contactKeysByFilter, MonitoredFolder, null);
				ContactSynchronizationChange syncChange = operation.CalculateChange(outlookContact, practiceContact);

				outlookContact.Dispose();
				if (practiceContact != null)
				{
					practiceContact.Dispose();
				}

				if (syncChange != null)
				{
					ApplyChange(syncChange);
				}
			}
			catch (OutlookComWrapperException ex)
			{
				Logger.Warning(ex);
			}
			finally
			{
				// Runs on every path, including the early returns, so the event's Outlook item is
				// always disposed.
				var item = e.Item as IDisposable;
				if (item != null)
				{
					item.Dispose();
				}
			}
		}

		/// <summary>
		/// When called off Parent's thread it re-enters itself through a blocking Invoke; the
		/// change is shown in a modal form that uses ServiceManager's data service and staff key,
		/// and whose Commit and Cancel events come back to this monitor.
		/// </summary>
		private void DisplayChange(ContactSynchronizationChange change)
		{
			if (Parent.InvokeRequired)
			{
				Parent.Invoke(new DisplayChangeDelegate(DisplayChange),
				              new object[] {change});
				return;
			}

			if (change == null)
			{
				return;
			}

			var view = new ContactSynchronizationFieldChangesForm();
			view.DataService = ServiceManager.CurrentDataService;
			view.CurrentStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
			view.OutlookManager = OutlookManager;
			view.SynchronizationChange = change;
			view.CancelRequested += detailsForm_CancelRequested;
			view.CommitRequested += detailsForm_CommitRequested;
			view.ShowDialog(Parent);
		}

		/// <summary>
		/// Removes the handlers DisplayChange attached.
		/// </summary>
		private void CleanupView(ContactSynchronizationFieldChangesForm view)
		{
			if (view != null)
			{
				view.CancelRequested -= detailsForm_CancelRequested;
				view.CommitRequested -= detailsForm_CommitRequested;
			}
		}

		/// <summary>
		/// Undoes StartUp and clears the monitor's state; setting MonitoredFolder to null detaches
		/// the Outlook item events, while OutlookManager and _data are left as they are.
		/// </summary>
		public void Shutdown()
		{
			SetupFacade.Updated -= _updatedEventHandler;
			ContactSynchronizationSetupData.Saved -= ContactSynchronizationSetupData_Saved;
			ContactSynchronizationChangesPresenter.Instance.Shutdown();

			MonitoredFolder = null;
			CurrentStaffKey = -1;
			DataService = null;
			Parent = null;
		}

		/// <summary>
		/// Only the disposing path does anything, disposing the shared presenter.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				ContactSynchronizationChangesPresenter.Instance.Dispose();
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ContactSynchronizationMonitor()
		{
			Dispose(false);
		}

		#endregion

		#region Client Interface

		/// <summary>
		///   Gets a <see cref="Boolean" /> value determines if automatic synchronization is enabled.
		/// </summary>
		public bool AutomaticSynchronizationEnabled
		{
			get { return _data.EnableAutomaticSync; }
		}

		/// <summary>
		///   Gets <see cref="Tuple{T1,T2}" /> indicating status and description for a staff's ability to perform a contact
		///   synchronization operation.
		/// </summary>
		/// <remarks>
		///   <para>
		///     This property returns a <see cref="Tuple{T1,T2}" /> where the <see cref="Tuple{T1,T2}.Item1" /> value is a
		///     <see cref="Boolean" /> indicating whether synchronization is configured and the <see cref="Tuple{T1,T2}.Item2" /> value is a
		///     descriptive <see cref="string" />.
		///   </para>
		///   <para>
		///     If synchronization is configured, the <see cref="Tuple{T1,T2}.Item1" /> value is <c>true</c> and the
		///     <see cref="Tuple{T1,T2}.Item2" /> value is empty.  Otherwise <see cref="Tuple{T1,T2}.Item1" /> is <c>false</c> and
		///     <see cref="Tuple{T1,T2}.Item2" /> is a friendly description of the reason.
		///   </para>
		/// </remarks>
		public Tuple<bool, string> ContactSynchronizationConfigured
		{
			// The folder is checked before the enable flag, so a setup with neither reports the
			// missing folder.
			get
			{
				if (!_data.OutlookFolderSpecified || _data.SelectedFolder == null)
				{
					return Tuple.Create(false, SetupStrings.ContactSynchronizationMonitor_NoOutlookContactSynchronizationFolder);
				}
				if (!_data.EnableSync)
				{
					return Tuple.Create(false, SetupStrings.ContactSynchronizationMonitor_ContactSynchronizationIsNotEnabled);
				}

				return Tuple.Create(true, string.Empty);
			}
		}

		/// <summary>
		///   Gets a <see cref="Boolean" /> value determines if the required license type to perform automatic synchronization is
		///   available.
		/// </summary>
		public static Tuple<bool, string> LicenseRequirementsMet
		{
			get { return ContactSynchronizationSetupData.LicenseRequirementsMet; }
		}

		/// <summary>
		///   Gets a <see cref="Boolean" /> value determines if a valid Outlook folder has been specified for synchronization
		///   operations.
		/// </summary>
		public bool OutlookFolderSpecified
		{
			get { return _data.OutlookFolderSpecified; }
		}

		/// <summary>
		///   Gets a <see cref="Boolean" /> value determines that contact synchronization has been enabled for use.
		/// </summary>
		public bool ContactSyncEnabled
		{
			get { return _data.EnableSync; }
		}

		/// <summary>
		///   Disables contact synchronization for the currently authorized staff member.
		/// </summary>
		public Tuple<bool, string> DisableContactSynchronization()
		{
			// Load the currently authorized staff member's data
			_data.Load(ServiceManager.CurrentAuthorization.StaffKey);

			// Disable contact sync on the current user
			_data.EnableSync = false;

			// Save the changes
			return _data.Save(true);
		}

		#endregion
	}
}
