/*
 * Deletes email interaction records in batches as a background operation, optionally keeping those
 * whose Outlook message still lies in the firm's shared folder tree. The DataService, NameSpace
 * and DeleteMissingEmailsOnly setters must be called before DoWork runs, because DoWork reads
 * their fields; NameSpace is reached only in missing-only mode. DoWork loads the shared folder
 * entry ID that the folder walk compares against, gathers candidate keys, deletes them ten at a
 * time and reports progress after each batch. Row errors from the data service are collected in
 * Errors, and the run continues with the remaining rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using TelveTro.Common.DataService;
using System.Globalization;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
	internal class DeleteInteractionsAsyncOperation : AsyncOperation
	{
		/// <summary>
		/// Holds each distinct non-empty row error message that Delete meets, across all batches.
		/// </summary>
		public readonly HashSet<string> Errors = new HashSet<string>();

		private IDataService _dataService;
		private NameSpace _nameSpace;
		private bool _deleteMissingEmailsOnly;
		private string _currentSharedFolderEntryID;
        private string _currentSharedFolderStoreID;

		public DeleteInteractionsAsyncOperation()
		{}

		public DeleteInteractionsAsyncOperation(ISynchronizeInvoke target)
			: base(target)
		{}
		
		public IDataService DataService
		{
			set {
				_dataService = value;
			}
		}

		public NameSpace NameSpace
		{
			set {
				_nameSpace = value;
			}
		}

		public bool DeleteMissingEmailsOnly
		{
			set {
				_deleteMissingEmailsOnly = value;
			}
		}

		private bool IsFolderSharedFolder(MAPIFolder folder)
		{	
			// Plain string equality is tried first; OutlookManager.CompareEntryIDs is called only
			// when the strings differ.
			return _currentSharedFolderEntryID == folder.EntryID
			    || OutlookManager.Instance.CompareEntryIDs(_currentSharedFolderEntryID, folder.EntryID);
		}

		private bool EmailExistsInSharedFolderRecursive(MailItem email, MAPIFolder parentFolder)
		{
			if (String.IsNullOrEmpty(_currentSharedFolderEntryID) || email == null) {
				return false;
			}

			if (parentFolder == null) {
				return false;
			}

			// If the parent folder isn't the current shared folder or a sub folder of it, recursively retry at next level.
			if (!IsFolderSharedFolder(parentFolder)) {
				// Climbs one level per call through Parent. When Parent is not a MAPIFolder, the
				// cast yields null and the next call returns false, so a mail outside the shared
				// folder's subtree counts as missing.
				using (MAPIFolder grandParentFolder = parentFolder.Parent as MAPIFolder) {
					return EmailExistsInSharedFolderRecursive(email, grandParentFolder);
				}
			}

			// The parent folder is the current shared folder or a subfolder of it.  Return true.
			return true;
		}


		private bool EmailExistsInOutlook(int interactionKey)
		{
			// Joins the interaction's OutlookItem row to its OutlookStore row to get both IDs; no
			// row means the interaction has no Outlook link and counts as missing.
			DataRow outlookItemRow = _dataService.QueryRow(
				Entities.OutlookItem
					.Restrict(Fields.InteractionKey == interactionKey)
					.DropAllBut(Fields.EntryId, Fields.OutlookStoreKey)
					.Join(
						Entities.OutlookStore.DropAllBut(Fields.StoreId, Fields.OutlookStoreKey),
						new[] { Fields.OutlookStoreKey })
			);

			if (outlookItemRow == null) {
				return false;
			}

			// Both IDs are stored as bytes and converted back to the string form that
			// GetItemFromID takes.
			string outlookEntryID = OutlookUtilities.ToString((byte[])outlookItemRow[OutlookItemEntity.EntryId]);
			string outlookStoreId = OutlookUtilities.ToString((byte[])outlookItemRow[OutlookStoreEntity.StoreId]);

			if (string.IsNullOrEmpty(outlookEntryID) || string.IsNullOrEmpty(outlookStoreId)) {
				return false;
			}

            object item = null;
            try
            {
                // An OutlookComWrapperException from the lookup counts as missing instead of
                // ending the operation.
                item = _nameSpace.GetItemFromID(outlookEntryID, outlookStoreId);
            }
            catch(OutlookComWrapperException) 
            {
                return false;
            }

			using (MailItem mailItem = item as MailItem) {
				if (mailItem == null) {
					return false;
				}

				using (MAPIFolder parentFolder = mailItem.Parent as MAPIFolder) {
					if (parentFolder == null) {
						return false;
					}

					return EmailExistsInSharedFolderRecursive(mailItem, parentFolder);
				}
			}
		}

		protected override void DoWork()
		{
			int outlookStoreKey;
            // Fills the shared folder entry ID used by the folder walk; if no shared folder is
            // configured, nothing is deleted.
            if (!Utilities.GetCurrentSharedFolder(out _currentSharedFolderEntryID, out _currentSharedFolderStoreID, out outlookStoreKey)) {
				return;
			}

			DataTable interactionKeys = GetInteractionKeys(
				Fields.InteractionSubtypeKey == Enumerations.InteractionSubtype.Email);

			if (interactionKeys.Rows.Count < 1) {
				return; // mass deletion would break reporting, abort
			}

			var keysToDelete = new List<int>(interactionKeys.Rows.Count);

			foreach (DataRow interactionRow in interactionKeys.Rows)
			{
				// With missing-only mode off, every email interaction is queued; with it on, only
				// those whose mail is not found under the shared folder are queued, at one query
				// and one Outlook lookup per key.
				if (!_deleteMissingEmailsOnly ||
					(_deleteMissingEmailsOnly && !EmailExistsInOutlook((int)interactionRow["interaction_KEY"]))) {

					keysToDelete.Add((int)interactionRow["interaction_KEY"]);
				}
			}

 			bool bSuccess = true;
			int lastmax, inclmin, inclmax;
			int thisdelta = 10; // we prefer to split the entire block into 10 equal chunks
			int thisdeltamax = 0;
			int numdone = 0;

			lastmax = -1;

			// An empty keysToDelete makes the test -1 < -1, so no batch runs and
			// BuildInteractionKeyExpression never receives an empty list.
			while (lastmax < (keysToDelete.Count - 1) & bSuccess) {

				// find the range we're dealing with this time
				inclmin = (lastmax + 1 > keysToDelete.Count - 1) ? keysToDelete.Count - 1 : lastmax + 1;
				// Each batch holds at most thisdelta keys. With 25 keys, the batches cover indexes
				// 0-9, 10-19 and 20-24, and the last one is sized Count - 1 - lastmax = 5.
				thisdeltamax = (lastmax + thisdelta > keysToDelete.Count - 1) ?
					keysToDelete.Count - 1 - lastmax : thisdelta;
				inclmax = lastmax + thisdeltamax;

				// prepare for next iteration
				lastmax = inclmax;

				// extract keys
				List<int> thesekeys;
				GetKeysToDelete(keysToDelete, inclmin, inclmax, out thesekeys);

				// For removing all, build an expression that looks like
				//  WHERE (interaction_KEY = x) OR (interaction_KEY = x) OR ...
				Expression restriction = BuildInteractionKeyExpression(thesekeys);
				DeleteEmailInteractions(restriction);
				// The decimal cast below keeps 10 / 25 from truncating to 0, so the first of three
				// batches over 25 keys reports 40.
				numdone = numdone + thisdeltamax;

				// Indicate work progress.
				OnProgressChanged(
					new TelveTro.Common.ProgressIndicator.ProgressIndicatorChangedEventArgs(
						(int)(numdone / (decimal)keysToDelete.Count * 100),
						StringFormatter.Format(SetupStrings.EmailSharing_DeleteEmail,
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Emails).Plural)
					)
				);
			}
		}

        /// <summary>
        /// Copies the inclusive index range, so 20..24 becomes GetRange(20, 5); equal bounds give
        /// one key.
        /// </summary>
        private static void GetKeysToDelete(List<int> interactionKeys, int inclusiveMin, int inclusiveMax, out List<int> keysToDelete)
		{
			if (inclusiveMin == inclusiveMax)
			{
				keysToDelete = interactionKeys.GetRange(inclusiveMin, 1); // 1 to find
			}
			else
			{
				keysToDelete = interactionKeys.GetRange(inclusiveMin, inclusiveMax - inclusiveMin + 1);
			}
		}

		/// <summary>
		/// ORs together one InteractionKey equality per key; an empty list throws.
		/// </summary>
		private static Expression BuildInteractionKeyExpression(List<int> keysToDelete)
		{
			if (keysToDelete.Count == 0) {
				throw new ArgumentOutOfRangeException("keysToDelete");
			}

			List<Expression> expressions =
				keysToDelete.ConvertAll(
					delegate(int key) { return Fields.InteractionKey == new Expression(key); }
				);

			return Expression.Or(expressions.ToArray());
		}

		private void DeleteEmailInteractions(Expression restriction)
		{
			// Re-queries the batch with the email subtype filter, so only email interactions that
			// still exist are marked.
			Expression filter = restriction & Fields.InteractionSubtypeKey == Enumerations.InteractionSubtype.Email;

			DataTable interactionKeys = GetInteractionKeys(filter);

			if (interactionKeys.Rows.Count <= 0) {
				return; // nothing to do
			}

			// Set all dataRows to Deleted
			foreach (DataRow interactionRow in interactionKeys.Rows) {
				// Delete only marks each row; the removal is sent when Delete passes the DataSet
				// to the data service.
				interactionRow.Delete();
			}

			var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
			ds.Tables.Add(interactionKeys);

			Delete(ds, InteractionEntity.Instance);
		}

		private DataTable GetInteractionKeys(Expression restriction)
		{
			var interactionSelector = Entities.Interaction
				.Restrict(restriction)
				.DropAllBut(Fields.InteractionKey);
            IDataService dataService = _dataService;
            DataTable interactionKeys = dataService.QueryTable("Interaction", interactionSelector);
			// The table is named Interaction and keyed on interaction_KEY before it reaches
			// Delete, which finds it by entity.TableName.
			interactionKeys.PrimaryKey = new[] { interactionKeys.Columns[(string)InteractionEntity.InteractionKey] };
			return interactionKeys;
		}
		
		private void Delete(DataSet dataSet, IEntity entity)
		{
			DataTable interactionTable = dataSet.Tables[entity.TableName];

		    // Runs until an update succeeds or no rows remain. Each failed row's message is
		    // recorded and the row is removed, so the next Update resends only the rest, using the
		    // DataSet that Update returned.
		    while (interactionTable.Rows.Count > 0)
			{
				dataSet = _dataService.Update(dataSet);
				interactionTable = dataSet.Tables[entity.TableName];

				if (!dataSet.HasErrors) {
					break;
				}

				DataRow[] errorRows = interactionTable.GetErrors();

				foreach (DataRow errorRow in errorRows.AsEnumerable()) {
				    if (errorRow.RowError.Length > 0 && !Errors.Contains(errorRow.RowError)) {
				        Errors.Add(errorRow.RowError);
				    }

				    interactionTable.Rows.Remove(errorRow);
				}
			}
		}
    }
}
