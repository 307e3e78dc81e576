/*
 * Builds the client setup screen's copy context menu from the user's privileges and handles its
 * three kinds of action: duplicating the current client as a new record, copying one group of
 * values between the current client and a client picked in a dialog, and merging the current
 * client with another. Each action is a CopyValueMenuItem whose captions come from delegates. An
 * adder method puts the item in _copyContextMenu, wires its click handler, and records it in
 * _copyMenuItems or _mergeMenuItems. Copy-client builds a separate DataSet with
 * ExtensionMethods.CopyRow, fixes keys and engagements, and merges it into _clientSetupFacade.
 * Copy-to loads the picked client into a fresh ClientSetupFacade and swaps that data into the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        /// <summary>
        /// Reads every privilege once, then adds only the items whose privilege combination holds.
        /// The order of the blocks sets the menu order: copy client, separator, copy main, billing,
        /// links, custom fields, then an optional separator and merge.
        /// </summary>
        private void InitializeCopyMenu()
        {
            var privileges = ServiceManager.CurrentAuthorization.Privileges;
            bool add = privileges.HasRole(Privileges.CSP_Data_Client_Add);
            bool edit = privileges.HasRole(Privileges.CSP_Data_Client_Edit);
            bool merge = privileges.HasRole(Privileges.CSP_Data_Client_Merge);
            bool mainEdit = privileges.HasRole(Privileges.CSP_Data_Client_Main_Edit);
            bool contactEdit = privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit);
            bool engagementEdit = privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
            bool billingEdit = privileges.HasRole(Privileges.CSP_Data_Client_Billing_Edit);
            bool linkEdit = privileges.HasRole(Privileges.CSP_Data_Client_Links_Edit);
            bool customFieldEdit = privileges.HasRole(Privileges.CSP_Data_Client_CustFields_Edit);
            bool clientMemoEdit = privileges.HasRole(Privileges.CSP_Data_Client_Memo_Edit);

            // Copying a whole client needs edit rights on all six of these sections. linkEdit is
            // not among them.
            bool canCopyClient = (
                mainEdit
                && contactEdit
                && engagementEdit
                && billingEdit
                && customFieldEdit
                && clientMemoEdit);

			// The copy-client item is left out entirely when the brand id is "DPM", whatever the
			// privileges.
			if (add && canCopyClient && BrandManager.BrandId != "DPM")
			{
                // Both delegates format the same resource string with the singular glossary term
                // for a client. They run each time a caption is needed rather than once here.
                _copyClientMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText = () => StringFormatter.Format(Strings.ClientSetupScreen_CopyClientCopyDataFormText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular),
                        GetMenuItemText = () => StringFormatter.Format(Strings.ClientSetupScreen_CopyClientCopyDataFormText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular)
                    };

                AddCopyClientMenuItem(_copyClientMenuItem);

                // A separator follows copy-client only when edit is held. canCopyClient already
                // implies mainEdit, billingEdit and customFieldEdit, so at least the copy-main
                // item always follows it. The separator is kept in _copyMenuItems with the copy
                // items.
                if (edit)
				{
					_copyMenuItems.Add(_copyContextMenu.MenuItems.Add("-"));
				}
			}

			// Copy-main has the same "DPM" brand exclusion as copy-client.
			if (edit && mainEdit && BrandManager.BrandId != "DPM")
			{
                _copyMainMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText = () => Strings.ClientSetupScreen_CopyMainValuesCopyDataFormText,
                        GetMenuItemText = () => Strings.ClientSetupScreen_CopyMainValuesMenuItem
                    };

                AddCopyToMenuItem(_copyMainMenuItem);
            }

			if (edit && billingEdit)
			{
                _copyBillingARMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText = () => Strings.ClientSetupScreen_CopyBillingAndAccountsReceivableValuesCopyDataFormText,
                        GetMenuItemText = () => Strings.ClientSetupScreen_CopyBillingandAccountsReceivableMenuItem
                    };

                AddCopyToMenuItem(_copyBillingARMenuItem);
            }

			if (edit && linkEdit)
			{
                _copyLinksMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText = () => Strings.ClientSetupScreen_CopyLinksCopyDataFormText,
                        GetMenuItemText = () => Strings.ClientSetupScreen_CopyLinksMenuItem
                    };

                AddCopyToMenuItem(_copyLinksMenuItem);
            }

            if (edit && customFieldEdit)
			{
                _copyCustomFieldMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText = () => Strings.ClientSetupScreen_CopyCustomValueCopyDataFormText,
                        GetMenuItemText = () => Strings.ClientSetupScreen_CopyCustomValueMenuItem
                    };

                AddCopyToMenuItem(_copyCustomFieldMenuItem);
            }

            // Merge depends only on the merge privilege, not on add or edit.
            if (merge)
            {
                _mergeClientMenuItem =
                    new CopyValueMenuItem
                    {
                        GetFormText =
                            () =>
                                StringFormatter.Format(Strings.ClientSetupScreen_MergeClientCopyDataFormText,
                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular),
                        GetMenuItemText =
                            () =>
                                StringFormatter.Format(Strings.ClientSetupScreen_MergeClientMenuItemText,
                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular)
                    };

                AddMergeClientMenuItem(_mergeClientMenuItem);
            }
			// Removing the handler before adding it keeps a single subscription if this method
			// runs more than once.
			_copyContextMenu.Popup -= _copyContextMenu_Popup;
			_copyContextMenu.Popup += _copyContextMenu_Popup;
        }

		/// <summary>
		/// When the menu opens over a row, a list position change is forced before any item is
		/// clicked. A popup away from any row leaves the position untouched.
		/// </summary>
		private void _copyContextMenu_Popup(object sender, EventArgs e)
		{
			if (FindClickedRow() != null)
			{
				ForceListPositionChanged();
			}
		}

        private void AddCopyClientMenuItem(CopyValueMenuItem copyValueMenuItem)
        {
            _copyContextMenu.MenuItems.Add(copyValueMenuItem);
            copyValueMenuItem.Click += (sender, e) => CopyClient();
            _copyMenuItems.Add(copyValueMenuItem);
        }

        private void AddCopyToMenuItem(CopyValueMenuItem copyValueMenuItem)
        {
            _copyContextMenu.MenuItems.Add(copyValueMenuItem);
            copyValueMenuItem.Click += (sender, e) => CopyDataTo(copyValueMenuItem);
            _copyMenuItems.Add(copyValueMenuItem);
        }

        /// <summary>
        /// A separator goes before merge only when the menu already has items, so a merge-only menu
        /// starts without one. The separator is tracked in _mergeMenuItems with the merge item.
        /// </summary>
        private void AddMergeClientMenuItem(CopyValueMenuItem copyValueMenuItem)
        {
            if (_copyContextMenu.MenuItems.Count > 0)
            {
                _mergeMenuItems.Add(_copyContextMenu.MenuItems.Add("-"));
            }
            _copyContextMenu.MenuItems.Add(copyValueMenuItem);
            copyValueMenuItem.Click += (sender, e) => MergeClient(copyValueMenuItem);
            _mergeMenuItems.Add(copyValueMenuItem);
        }

        /// <summary>
        /// Runs only when there is a current row and key and CopyItem() returns true. The copy is
        /// assembled in a separate DataSet and merged into _clientSetupFacade while constraints are
        /// off. Constraints are switched back on as the last step.
        /// </summary>
        private void CopyClient()
        {
            DataRowView row = CurrentClientDataRowView;
            int? currentKey = CurrentClientKey;

            if (row != null && currentKey != null && CopyItem())
            {
                _clientSetupFacade.EnforceConstraints = false;
                _clientSetupFacade.Tables["Project_Extension"].Clear();
                _clientSetupFacade.Tables["Project"].Clear();

                // AddNew puts the list into add mode before the copied data arrives. Its new entry
                // is the one selected later, once the merge is done.
                _clientListBindingManager.AddNew();
                FinishGoingIntoAddModeForSearchResults();

                DataSet facade = ExtensionMethods.CopyRow(ServiceManager.CurrentDataService, row.Row, true, true, true, new[] { "Engagement", "Schedule_Item", "Project" });

				// The copied client is taken as the first row of the copy's Client table, and its
				// key becomes the new client key.
				DataRow newClientRow = facade.Tables["Client"].Rows[0];
				int newClientKey = (int)newClientRow["client_KEY"];

				// The original client's engagements are copied into the new DataSet under
				// newClientKey, together with their links and custom values.
				CopyEngagements((int)row.Row["client_KEY"], facade, row.Row, newClientKey);

				// The copy gets its own guid, an empty client id and today's open date instead of
				// the source's values.
				newClientRow["client_guid"] = Guid.NewGuid();
				newClientRow["client_id"] = string.Empty;
				newClientRow["date_opened"] = DateTime.Today;

				// References to the original's own contact are repointed to the copy's contact.
				// For example, if contact_KEY was 10 and preferred was 10, preferred becomes the
				// copy's contact key. A preferred contact other than 10 is kept as is.
				if ((int)newClientRow["preferred__contact_KEY"] == (int)row.Row["contact_KEY"])
				{
					newClientRow["preferred__contact_KEY"] = newClientRow["contact_KEY"];
				}

				if ((int)newClientRow["billing__contact_KEY"] == (int)row.Row["contact_KEY"])
				{
					newClientRow["billing__contact_KEY"] = newClientRow["contact_KEY"];
				}
				facade.Tables["Contact"].Rows[0]["contact_guid"] = DBNull.Value;

				_clientSetupFacade.ClearProjectTables();

				// If the original billed to itself, the copy is made to bill to itself. Otherwise
				// the bill-to editor is set up later through BeginInvoke, after the current
				// message has been handled.
				if (newClientRow["principal__client_KEY"].Equals(currentKey))
				{
					newClientRow["principal__client_KEY"] = newClientKey;
				}
				else
				{
                    BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));
				}

				_clientSetupFacade.Merge(facade);

				// Selects index 1 in the client binding and the last list entry, which is the one
				// AddNew created.
				_clientBindingManager.Position = 1;
				_clientListBindingManager.Position = _clientListBindingManager.Count - 1;

				_clientSetupContactSetupControl.RefreshData();

				// The partner grouping is recorded as effective today, using the original client's
				// partner and the partner box's description.
				object partnerKey = row.Row["partner__staff_KEY"];
				DateTime effectiveDate = DateTime.Today;
				SetCurrentlyEffectiveClientStaffGrouping(
					row.Row,
					effectiveDate,
					partnerKey,
					_partnerSearchTextBox.Description,
					ClientStaffGroupingType.Partner);

				OnEditStateChanged(true);

				_clientSetupFacade.EnforceConstraints = true;
            }
        }

        /// <summary>
        /// Builds a search box that excludes the current client and sets its administrative filter
        /// from the current client's class. Merging needs the chosen key and a non-Cancel answer
        /// from CheckForScheduleItemsClosing. A Yes answer is passed to MergeClients.Merge as true.
        /// </summary>
        private void MergeClient(CopyValueMenuItem copyValueMenuItem)
        {
            DataRowView row = CurrentClientDataRowView;
            int? currentKey = CurrentClientKey;

            if (row != null && currentKey != null)
            {
                string clientBeingMerged = StringFormatter.Format("{0} - {1}", 
                    row.Row.Field<string>("client_id"), 
                    row.Row.Field<string>("description"));

                ClientClass clientClass = row.Row.Field<ClientClass>("client_class_KEY");

	            using (
		            CopyDataForm copyDataForm = new CopyDataForm
		            {
			            FormCaption = copyValueMenuItem.GetFormText(),
			            IsMerge = true,
			            CopyFromDescription = clientBeingMerged
		            }
	            )
	            {
		            int[] excludedClientKeys = { currentKey.Value };
					ClientSearchTextBox clientSearchTextBox = new ClientSearchTextBox();
					clientSearchTextBox.FilterAdministrative = (clientClass == ClientClass.Administrative);
					clientSearchTextBox.FilterByExcludeClientKeys = excludedClientKeys;
					clientSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_Client_Merge_MOSO;
		            copyDataForm.DisplayListControl(clientSearchTextBox);
                    if (copyDataForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        if (copyDataForm.SelectedKey.HasValue)
                        {
                            IDataService ds = ServiceManager.CurrentDataService;
                            DialogResult keepDataPointersDialogResult = EditMultipleClientsScreen.CheckForScheduleItemsClosing(FindForm(), ds, excludedClientKeys, copyDataForm.SelectedKey.Value);
                            if (keepDataPointersDialogResult != DialogResult.Cancel)
                            {
                                string message = MergeClients.Merge(ds, currentKey.Value, copyDataForm.SelectedKey.Value, keepDataPointersDialogResult == DialogResult.Yes);
                                // An empty or null message means the merge succeeded, so the
                                // screen reloads and returns. Any other message is shown
                                // translated through the glossary.
                                if (string.IsNullOrEmpty(message))
                                {
                                    RefreshData();
                                    return;
                                }

                                MessageBox.Show(FindForm(), GlossaryTerms.Instance.Translate(message), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a current client. Unlike merge, the search box here has no
        /// exclusion or administrative filter.
        /// </summary>
        private void CopyDataTo(CopyValueMenuItem sender)
        {
            if (CurrentClientDataRowView == null)
            {
                return;
            }

            DataRow clientToCopy = CurrentClientDataRowView.Row;

            var filterControl = new ClientSearchTextBox() as Control;

            string clientBeingCopied = StringFormatter.Format(
                "{0} - {1}",
                clientToCopy.Field<string>("client_id"),
                clientToCopy.Field<string>("description"));

            using (CopyDataForm copyDataForm = new CopyDataForm { FormCaption = sender.GetFormText(), CopyFromDescription = clientBeingCopied })
            {
                copyDataForm.DisplayListControl(filterControl);

                if (copyDataForm.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    if (copyDataForm.SelectedKey.HasValue)
                    {
                        TabPage changedTabPage = null;
                        int currentKey = (int)clientToCopy["client_KEY"];
                        int selectedKey = copyDataForm.SelectedKey.Value;

                        // The picked client is loaded into its own facade, so the chosen values
                        // are applied there and not to the screen's data.
                        ClientSetupFacade clientSetupFacadeCopySource = new ClientSetupFacade();
                        clientSetupFacadeCopySource.Initialize();
						clientSetupFacadeCopySource.Load(copyDataForm.SelectedKey.Value, false);

                        // Only one of these four branches matches, because sender is one specific
                        // menu item. That branch also decides which tab is shown at the end.
                        if (sender == _copyLinksMenuItem)
                        {
                            ExtensionMethods.CopyLinks(ServiceManager.CurrentDataService, clientToCopy.Table.DataSet, clientSetupFacadeCopySource, "Client", currentKey, selectedKey);
                            changedTabPage = _linksTabPage;
                        }

                        if (sender == _copyCustomFieldMenuItem)
                        {
                            ExtensionMethods.CopySourceCustomValues(ServiceManager.CurrentDataService, clientToCopy.Table.DataSet, clientSetupFacadeCopySource, "Client", currentKey, selectedKey);
                            changedTabPage = _customFieldsTabPage;
                        }

						if (sender == _copyMainMenuItem)
						{
							// Every main-tab field is copied except the client id, which is listed
							// under both names.
							ExtensionMethods.CopyFields(ServiceManager.CurrentDataService, _mainTabPage, clientToCopy, clientSetupFacadeCopySource.Tables["Client"].Rows[0], new[] { "client_id", "ClientId" });
							changedTabPage = _mainTabPage;
						}

                        if (sender == _copyBillingARMenuItem)
						{ 
							ExtensionMethods.CopyFields(ServiceManager.CurrentDataService, _billingTabPage, clientToCopy, clientSetupFacadeCopySource.Tables["Client"].Rows[0], new[] { string.Empty });
                            DataRow setupClientRow = clientSetupFacadeCopySource.Tables["Client"].Rows.Find(selectedKey);

                            // If the current client bills to itself, the picked client is set to
                            // bill to itself. Otherwise the bill-to editor is reinitialized later.
                            if (!clientToCopy["principal__client_KEY"].Equals(currentKey))
                            {
                                BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));
                            }
                            else
                            {
                                setupClientRow["principal__client_KEY"] = selectedKey;
                            }

                            changedTabPage = _billingTabPage;
                        }

	                    // The list moves to the picked client before the screen's facade data is
	                    // replaced by the loaded facade.
	                    ActivateRow("client_KEY", selectedKey);

                        // Dirty tracking is suspended while the data is cleared and merged. Its
                        // earlier setting is restored even if the merge throws, and the dirty flag
                        // is then set from HasChanges, so the copied values show as pending edits.
                        bool isDirtySuspended = _clientSetupFacade.IsDirtySuspended;
                        _clientSetupFacade.IsDirtySuspended = true;
                        try
                        {
                            _clientSetupFacade.ClearData();
                            _clientSetupFacade.Merge(clientSetupFacadeCopySource);
                        }
                        finally
                        {
                            _clientSetupFacade.IsDirtySuspended = isDirtySuspended;
                        }

                        SetDirty(_clientSetupFacade.HasChanges());

                        OnPositionChanged(EventArgs.Empty);

						// After a main-tab copy, CurrentClientDataRowView is the picked client.
						// Its partner grouping is reset to be effective today.
						if (sender == _copyMainMenuItem && CurrentClientDataRowView != null)
						{
							object partnerKey = CurrentClientDataRowView.Row["partner__staff_KEY"];
							DateTime effectiveDate = DateTime.Today;
							SetCurrentlyEffectiveClientStaffGrouping(
								CurrentClientDataRowView.Row,
								effectiveDate,
								partnerKey,
								_partnerSearchTextBox.Description,
								ClientStaffGroupingType.Partner);
						}

                        _clientTabControl.SelectedTab = changedTabPage;

                        OnEditStateChanged(true);
                    }
                }
            }
        }

		/// <summary>
		/// Returns at once when currentKey is null. DeleteExistingAndCopyFromSource returns, for
		/// each table name, a map from the original's keys to the copy's keys. If it returns null
		/// or has no "Engagement" entry, links and custom values are not copied.
		/// </summary>
		private static void CopyEngagements(int? currentKey, DataSet facade, DataRow row, int destinationKey)
		{
			if (currentKey == null)
			{
				return;
			}

			Dictionary<string, Dictionary<int, int>> dictionary = ExtensionMethods.DeleteExistingAndCopyFromSource(ServiceManager.CurrentDataService, 
				"Engagement",
				row,
				"client_KEY",
				currentKey.Value,
				facade,
				destinationKey,
				new[] { "Schedule_Item", "Project" });

			var engagements =
				from r in row.Table.DataSet.Tables["Engagement"].Rows.Cast<DataRow>()
				where r["client_KEY"].Equals(currentKey.Value)
				select r;

			Dictionary<int, int> clientDictionary;
			if (dictionary != null && dictionary.TryGetValue("Engagement", out clientDictionary))
			{
				// The variable named destinationEngagementKey holds the original engagement's key,
				// and engagementKey holds the mapped key. For example, if 40 maps to 77, links and
				// custom values of engagement 40 are copied to 77. Every engagement found must
				// have an entry in the map.
				foreach (DataRow dataRow in engagements)
				{
					int destinationEngagementKey = (int)dataRow[(string)EngagementEntity.EngagementKey];
					int engagementKey = clientDictionary[destinationEngagementKey];
					IDataService dataService = ServiceManager.CurrentDataService;
					ExtensionMethods.CopyLinks(dataService, row.Table.DataSet, facade, "Engagement", destinationEngagementKey, engagementKey);
					ExtensionMethods.CopySourceCustomValues(dataService, row.Table.DataSet, facade, "Engagement", destinationEngagementKey, engagementKey);
				}
			}
		}

        /// <summary>
        /// Used with BeginInvoke to defer InitializeBillToClientCheckEditor until the current event
        /// has finished.
        /// </summary>
        private delegate void InitializeBillToClientCheckEditorDelegate();
    }
}
