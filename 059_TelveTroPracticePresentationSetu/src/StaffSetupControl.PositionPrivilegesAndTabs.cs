/*
 * Part of a staff setup screen. It keeps the screen in step with the staff row selected through
 * _staffBindingManager, which most methods read through CurrentStaffDataRowView. A change of
 * selection ends in StaffPositionChanged, which updates the related contact, targets, custom
 * fields, office filter and contact-info tab. That call runs at once while adding a record and is
 * otherwise deferred with BeginInvoke, using _staffPositionChanging to merge repeated changes into
 * one call. The security group checks are loaded from and saved back to the staff-group link
 * table, and the combined privileges of the checked groups are drawn as a tree. Other helpers make
 * the rate, benefit and status editors editable or read-only by privilege and edit mode, pick a
 * tab that has errors, and fill contact fields for a new staff member.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		#region Event Handlers

		#region List Grid

		/// <summary>
		/// Without the view-others privilege, every list row except the user's own is disabled. For
		/// example, a user with staff key 7 sees the row with staff_KEY 12 disabled. The cast
		/// assumes staff_KEY holds an int.
		/// </summary>
		private static void ListUltraGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			TelveTro.Common.Security.AuthorizationToken authorization = ServiceManager.CurrentAuthorization;
			if (!authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View_Others) && ((int)e.Row.Cells["staff_KEY"].Value) != authorization.StaffKey)
			{
				e.Row.Activation = Activation.Disabled;
			}
		}

		#endregion

		#region DataSet

		private void _staffBindingManager_PositionChanged(object sender, EventArgs e)
		{
			System.Data.DataRowView currentDataRowView = CurrentStaffDataRowView;
			// In add mode, a new row without an int key gets one from the facade here, before
			// anything reads staff_KEY. This means later filters and StaffPositionChanged work
			// with a real key.
			if (InAdd && currentDataRowView != null && !(currentDataRowView["staff_KEY"] is int))
			{
				currentDataRowView["staff_KEY"] = _staffSetupFacade.GetStaffUniqueKey();
			}

			// While adding, the refresh runs at once. Otherwise it is posted to run later, and the
			// flag stops further changes from posting more calls until StaffPositionChanged clears
			// it, so a burst of position changes causes one refresh.
			if (AddingItem)
			{
				StaffPositionChanged();
			}
			else if (!_staffPositionChanging)
			{
				_staffPositionChanging = true;

				this.BeginInvoke(
					new MethodInvoker(
						() => {
							StaffPositionChanged();
						}
					)
				);
			}
		}

		#endregion

		#region Details Grid

		private void _personalImagePictureBox_Click(object sender, EventArgs e)
		{
			ImageSetupForm imageSetupForm = new ImageSetupForm();
			// The dialog is read-only when the enter button is disabled, which is how this control
			// signals that it is not in edit mode.
			imageSetupForm.ReadOnly = !_enterButton.Enabled;
			imageSetupForm.DefaultImage = _defaultPersonalImage;
			imageSetupForm.ImageData = CurrentStaffDataRowView["photograph"];
			imageSetupForm.ShowDialog(this);

			// If in ReadOnly mode, no changes possible - ignore
			// (Bug 5279)
			if (!imageSetupForm.ReadOnly && _personalImagePictureBox.Image != imageSetupForm.PictureBoxImage)
			{
				// The row's photograph changes only when the dialog returned a different image
				// object from the one already shown.
				_personalImagePictureBox.Image = imageSetupForm.PictureBoxImage;
				CurrentStaffDataRowView["photograph"] = imageSetupForm.ImageData;
			}
		}

		/// <summary>
		/// Works out again whether the status and membership editors can be changed once the leave
		/// date is validated. Any DateTime value there means the staff member has left, which locks
		/// the status list and disables the group membership grid.
		/// </summary>
		private void _leftDropDownCalendar_Validated(object sender, EventArgs e)
		{
			TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

			bool hasEditRole = GetHasEditRole(privileges, CurrentStaffDataRowView);

			bool isMainEditable = privileges.HasRole(Privileges.CSP_Data_Staff_Main_Edit) && hasEditRole;

			bool isSecurityEditable = privileges.HasRole(Privileges.CSP_Data_Staff_Security_Edit) && hasEditRole;

			bool inEditMode = _enterButton.Enabled;

			_statusDropDownList.ReadOnly = !inEditMode || !isMainEditable || _leftDropDownCalendar.Value is DateTime;
			_memberOfCheckedListGrid.Enabled = inEditMode && isSecurityEditable && !(_leftDropDownCalendar.Value is DateTime);

			// In edit mode with a leave date, the row is forced to Inactive, every group is
			// unchecked, and the privilege tree is redrawn, which leaves it empty because no
			// groups remain checked.
			if (inEditMode && _leftDropDownCalendar.Value is DateTime)
			{
				DataRowView rowView = (DataRowView)_staffBindingManager.Current;
				rowView["staff_status_KEY"] = StaffStatus.Inactive;

				// This will set the combo to Not Employed status.
				// Setting the grid to readonly globally will inherit properly but 
				// set the combo readonly instead, as is required 
				// to keep it at not employed.
				_statusDropDownList.Value = StaffStatus.Inactive;

				RemoveAllStaffSecurityGroups();
				ShowPrivileges();
			}
		}

		#endregion

		#endregion

		#region Methods

		#region Init

		/// <summary>
		/// Keeps the splitter from squeezing the bottom panel. The split position is raised to the
		/// panel's preferred width, which then becomes the minimum. For example, a preferred width
		/// of 220 with SplitPosition 180 gives 220.
		/// </summary>
		private void SetRateListPanelPreferredSize()
		{
			Size preferredSize = _rateListBottomPanel.GetPreferredSize(new Size(0, 0));

			if (_rateListSplitter.SplitPosition < preferredSize.Width)
			{
				_rateListSplitter.SplitPosition = preferredSize.Width;
			}

			_rateListSplitter.MinSize = preferredSize.Width;
		}

		#endregion

		#region Access

		private DataRowView CurrentStaffDataRowView
		{
			get
			{
				// Returns null when there is no binding manager or the list has no current row
				// (position -1). Callers that index the result without checking assume a row
				// exists.
				if (_staffBindingManager == null || (_staffBindingManager.Position == -1))
				{
					return null;
				}

				return (DataRowView)_staffBindingManager.Current;
			}
		}

		private DataRowView CurrentStaffRateTableDataRowView
		{
			get
			{
				// Has no null or position check, so it needs a bound rate-table manager with a
				// current row.
				return (DataRowView)_staffRateTableBindingManager.Current;
			}
		}

		#endregion

		#region Manipulation

		private void LoadStaffSecurityGroups()
		{
			// Does nothing unless the security tab is shown. For each group, the check reflects
			// whether a link row exists for the current staff key and that group. With no current
			// staff row, every group is unchecked.
			if (_staffTabControl.TabPages.Contains(_securityTabPage))
			{
				foreach (DataRow dataRow in _securityGroupSetupFacade.Tables["Security_Group"].Rows)
				{
					DataRow[] dataRows = null;
					if (CurrentStaffDataRowView != null)
					{
						dataRows = _staffSetupFacade.StaffSecurityGroupTable.Select(
							String.Format(
								new DataSetExpressionFormatter(),
								"{0:@} = {1} AND {2:@} = {3}",
								"staff_KEY", CurrentStaffDataRowView["staff_KEY"],
								StaffSecurityGroupEntity.SecurityGroupKey, dataRow[SecurityGroupEntity.SecurityGroupKey]
							)
						);
					}

					if (dataRows == null || dataRows.Length == 0)
					{
						_memberOfCheckedListGrid.SetCheckedValue(dataRow[SecurityGroupEntity.SecurityGroupKey], false);
					}
					else
					{
						_memberOfCheckedListGrid.SetCheckedValue(dataRow[SecurityGroupEntity.SecurityGroupKey], true);
					}
				}

				// Redraws the tree so it matches the checks that were just loaded.
				ShowPrivileges();
			}
		}

		/// <summary>
		/// Only clears the grid's checks. The link table is changed later, by
		/// SaveStaffSecurityGroups.
		/// </summary>
		private void RemoveAllStaffSecurityGroups()
		{
			foreach (UltraGridRow gridRow in _memberOfCheckedListGrid.Rows)
			{
				object securityGroupKey = gridRow.Cells[_memberOfCheckedListGrid.ValueColumnKey].Value;
				if (_memberOfCheckedListGrid.GetCheckedValue(securityGroupKey))
				{
					_memberOfCheckedListGrid.SetCheckedValue(securityGroupKey, false);
				}
			}
		}

		/// <summary>
		/// Reconciles the checked groups with StaffSecurityGroupTable for the current staff row,
		/// one group at a time, and only when the security tab is shown. The DataView sees only
		/// current rows, so rows that were deleted are checked separately below.
		/// </summary>
		private void SaveStaffSecurityGroups()
		{
			if (_staffTabControl.TabPages.Contains(_securityTabPage))
			{
				DataView securityGroupView = new DataView(_staffSetupFacade.StaffSecurityGroupTable);

				foreach (DataRow dataRow in _securityGroupSetupFacade.Tables["Security_Group"].Rows)
				{
					securityGroupView.RowFilter = String.Format(
						new DataSetExpressionFormatter(),
						"{0:@} = {1} AND {2:@} = {3}",
						"staff_KEY", CurrentStaffDataRowView["staff_KEY"],
						StaffSecurityGroupEntity.SecurityGroupKey, dataRow[SecurityGroupEntity.SecurityGroupKey]
					);

					// Add/remove data rows according to whether they are checked or not
					if (securityGroupView.Count == 0 && _memberOfCheckedListGrid.GetCheckedValue(dataRow[SecurityGroupEntity.SecurityGroupKey]))
					{
						// If the group is checked but has no live link row, the code looks for a
						// deleted link row for the same staff and group. Restoring that row with
						// RejectChanges avoids adding a second row with the same keys. Otherwise a
						// new link row is added and committed.
						DataRow[] deletedRows = securityGroupView.Table.Select(securityGroupView.RowFilter, String.Empty, DataViewRowState.Deleted);
						if (deletedRows.Length == 0)
						{
							DataRowView newDataRowView = securityGroupView.AddNew();
							newDataRowView[StaffSecurityGroupEntity.StaffKey] = CurrentStaffDataRowView["staff_KEY"];
							newDataRowView[StaffSecurityGroupEntity.SecurityGroupKey] = dataRow[SecurityGroupEntity.SecurityGroupKey];
							newDataRowView.EndEdit();
						}
						else
						{
							foreach (DataRow deletedRow in deletedRows)
							{
								deletedRow.RejectChanges();
							}
						}
					}
					else if (securityGroupView.Count > 0 && !_memberOfCheckedListGrid.GetCheckedValue(dataRow[SecurityGroupEntity.SecurityGroupKey]))
					{
						// If the group is unchecked but still has a live link row, the first
						// matching row is deleted.
						securityGroupView[0].Delete();
					}
				}
			}
		}

		private void LoadPhotograph()
		{
			DataRowView staffDataRowView = CurrentStaffDataRowView;
			if (staffDataRowView != null)
			{
				// Missing, empty or unreadable photograph bytes fall back to the default image. An
				// exception from FromStream is swallowed for this reason. With no current row, the
				// picture box is left as it is.
				byte[] image = staffDataRowView["photograph"] as byte[];
				if (image != null && image.Length > 0)
				{
					using (System.IO.MemoryStream imageStream = new System.IO.MemoryStream(image))
					{
						try
						{
							_personalImagePictureBox.Image = Image.FromStream(imageStream);
							return;
						}
						catch
						{
						}
					}
				}
				_personalImagePictureBox.Image = _defaultPersonalImage;
			}
		}

		private void PositionRelatedData()
		{
			DataRowView staffDataRowView = CurrentStaffDataRowView;
			// A missing row or a null contact_KEY sets both the contact key and the target staff
			// key to 0.
			if (staffDataRowView != null && !staffDataRowView.Row.IsNull("contact_KEY"))
			{
				_contactSetupControl.ContactKey = (int)staffDataRowView["contact_KEY"];
				_staffTargetPresenter.StaffKey = (int)staffDataRowView["staff_KEY"];
			}
			else
			{
				_contactSetupControl.ContactKey = 0;
				_staffTargetPresenter.StaffKey = 0;
			}
		}

		private void StaffPositionChanged()
		{
			// The flag is cleared first, so position changes made during this refresh can post
			// another call.
			_staffPositionChanging = false;
			PositionRelatedData();
			_customValueGrid.SetDataBinding(this._staffSetupFacade, "Custom_Field");

			if (_staffBindingManager.Position >= 0)
			{
				// Staff
				DataRowView staffDataRowView = CurrentStaffDataRowView;
				// A staff_KEY that is not an int, such as DBNull before a key is assigned, skips
				// the tab visibility update and the custom field row key.
				int? staffKey = staffDataRowView["staff_KEY"] as int?;
				if (staffKey != null)
				{
					UpdateTabVisibility(staffDataRowView);
					_customValueGrid.RowKey = (int)staffKey;
				}

				// New rows filter the office search by the privilege to add staff for other
				// offices. Existing rows use the privilege to edit staff of other offices.
				if (staffDataRowView.Row.RowState == DataRowState.Added)
				{
					_officeSearchTextBox.FilterByOtherOfficeSecurityPrivilege =
						Privileges.CSP_Data_Staff_Add_MOSO;
				}
				else
				{
					_officeSearchTextBox.FilterByOtherOfficeSecurityPrivilege =
						Privileges.CSP_Data_Staff_Edit_Others_MOSO;
				}
			}
		}

		private void UpdateTabVisibility(DataRowView currentStaffDataRowView)
		{
			TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

			int currentStaffKey = currentStaffDataRowView.Row.Field<int>("staff_KEY");

			bool showContactInfoTab;

			// A user who can see contact info only for themself sees the tab only on their own
			// row. Otherwise, office rights decide, and the row's office_KEY is passed in as a
			// callback.
			if (privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View_ForSelf) &&
				!privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View_ForOthers))
			{
				showContactInfoTab = currentStaffKey == ServiceManager.CurrentAuthorization.StaffKey;
			}
			else
			{
				showContactInfoTab = TableModules.Staff.HasOfficeRights(
						ServiceManager.CurrentAuthorization,
						Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSS,
						Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSO,
						() => currentStaffDataRowView.Row.Field<int?>("office_KEY"));
			}

			bool tabOnScreen = _staffTabControl.Contains(_contactInfoTabPage);

			// The tab is inserted right after the main tab, using its TabIndex plus one, or at
			// position 0 when the main tab is absent. It is removed when it is no longer allowed.
			// Neither happens when the tab is already in the right state.
			if (showContactInfoTab && !tabOnScreen)
			{
				_staffTabControl.TabPages.Insert(
					_staffTabControl.Contains(_mainTabPage) ? _mainTabPage.TabIndex + 1 : 0,
					_contactInfoTabPage);
			}
			else if (!showContactInfoTab && tabOnScreen)
			{
				_staffTabControl.TabPages.Remove(_contactInfoTabPage);
			}
		}

		/// <summary>
		/// Each character of the string belongs to the privilege key that matches its index, and
		/// "1" means granted. For example, with "0110", keys 1 and 2 are shown.
		/// </summary>
		private void ShowPrivileges(string privileges)
		{
			_groupPrivilegesUltraTree.Nodes.Clear();

			DataView privilegeView = new DataView(_securityGroupSetupFacade.Tables["Privilege"]);
			// Sorting by hierarchy adds parents before their children. A child whose parent node
			// is not in the tree, for example because the parent is not granted, is not added.
			privilegeView.Sort = PrivilegeEntity.SortHierarchy;
			foreach (DataRowView privilegeRowView in privilegeView)
			{
				// Privilege keys beyond the end of the string are skipped, and descriptions
				// beginning with "--" are never shown.
				if ((int)privilegeRowView[PrivilegeEntity.PrivilegeKey] < privileges.Length)
				{
					string privilegeDescription = SecurityTreeView.GetTranslatedValue(privilegeRowView, "DescriptionGetter");
					int privilegeKey = privilegeRowView.Row.Field<int>(PrivilegeEntity.PrivilegeKey);

					if (privileges.Substring(privilegeKey, 1).Equals("1", StringComparison.Ordinal) && !privilegeDescription.StartsWith("--", StringComparison.Ordinal))
					{
						string privilegeKeyString = privilegeKey.ToString(CultureInfo.InvariantCulture);

						UltraTreeNode privilegeNode =
							new UltraTreeNode(privilegeKeyString, privilegeDescription) { Tag = privilegeRowView };

						string parentKeyString = Convert.ToString(
							privilegeRowView[PrivilegeEntity.ParentPrivilegeKey],
							CultureInfo.InvariantCulture);

						// A privilege whose parent key equals its own key is a root node.
						if (!privilegeKeyString.Equals(parentKeyString, StringComparison.Ordinal))
						{
							UltraTreeNode parentNode = _groupPrivilegesUltraTree.GetNodeByKey(parentKeyString);
							if (parentNode != null)
							{
								parentNode.Nodes.Add(privilegeNode);
							}
						}
						else
						{
							_groupPrivilegesUltraTree.Nodes.Add(privilegeNode);
						}

						// Nodes stay in the tree but are hidden when licensing disables that
						// privilege.
						privilegeNode.Visible =
							SecurityTreeView.IsLicensingEnabled(
								privilegeRowView,
								PrivilegeEntity.PrivilegeKey,
								PrivilegeEntity.Description);
					}
				}
			}
			_groupPrivilegesUltraTree.ExpandAll();
		}

		private void ShowPrivileges()
		{
			// Starts with no privileges and ORs in the privileges of each checked group, so a
			// privilege granted by any checked group shows.
			Privileges privileges = new Privileges(false);

			foreach (UltraGridRow gridRow in _memberOfCheckedListGrid.Rows)
			{
				if (_memberOfCheckedListGrid.GetCheckedValue(
					gridRow.Cells[SecurityGroupEntity.SecurityGroupKey].Value))
				{
					privileges.OrInPrivileges(
						_securityGroupSetupFacade.GetPrivilegeData(((DataRowView)gridRow.ListObject).Row));
				}
			}

			ShowPrivileges(privileges.ToString());
		}

		private bool CheckTabPageForErrors(Control tabPage)
		{
			// Tabs backed by separate controls or tables report their own errors. Every other tab
			// is checked through the staff error provider.
			if (tabPage == _contactInfoTabPage)
			{
				return _contactSetupControl.HasErrors;
			}

			if (tabPage == _skillsTabPage)
			{
				if (_staffSetupFacade.StaffAreaRatingTable.HasErrors)
				{
					// Bug 5278 - Area & Rating Grid - Infragistics & CustomErrorProvider Error Coexist
					foreach (DataRow errorRow in _staffSetupFacade.StaffAreaRatingTable.GetErrors())
					{
						// The key-column errors are copied onto the description columns so they
						// appear on the columns the grid shows. The band is then reloaded so the
						// grid displays them.
						errorRow.SetColumnError(StaffAreaRatingEntity.StaffSkillAreaDescription, errorRow.GetColumnError(StaffAreaRatingEntity.StaffSkillAreaKey));
						errorRow.SetColumnError(StaffAreaRatingEntity.StaffSkillRatingDescription, errorRow.GetColumnError(StaffAreaRatingEntity.StaffSkillRatingKey));
					}
					_areaRatingAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.ReloadData);
				}
				return (_staffSetupFacade.StaffAreaRatingTable.HasErrors);
			}

			if (tabPage == _ratesTabPage)
			{
				bool billingRatesHasError = _staffSetupFacade.StaffBillingRateTable.HasErrors;
				if (billingRatesHasError)
				{
					_billingRatesAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.ReloadData);
				}
				// The rates tab has errors if any of three sources reports one: the rate table
				// error provider, the rate table, or the billing rate table.
				return ((_staffRateTableErrorProvider.HasErrors || _staffSetupFacade.StaffRateTableTable.HasErrors)
					|| billingRatesHasError);
			}

			if (tabPage == _customFieldsTabPage)
			{
				return _customValueGrid.HasErrors;
			}

			if (tabPage == _staffTargetsTabPage)
			{
				return _staffTargetView.HasErrors;
			}

			return _staffErrorProvider.CheckForErrors(tabPage);
		}

		private void SetTabPageToTabWithErrors()
		{
			// The selected tab stays selected when it has errors. Otherwise the first other tab
			// with errors is selected and focused.
			if (!CheckTabPageForErrors(_staffTabControl.SelectedTab))
			{
				foreach (TabPage tabPage in _staffTabControl.TabPages)
				{
					if (tabPage != _staffTabControl.SelectedTab && CheckTabPageForErrors(tabPage))
					{
						_staffTabControl.SelectedTab = tabPage;
						tabPage.Focus();
						break;
					}
				}
			}

			// When the contact info tab ends up selected, the nested contact control moves to its
			// own tab that has errors.
			if (_staffTabControl.SelectedTab == _contactInfoTabPage)
			{
				_contactSetupControl.SetTabPageToTabWithErrors();
			}
		}

		private void AutoFillContact()
		{
			// Runs only while adding. The name is the first and last names joined by a space, or
			// whichever one is not empty. For example, "Ann" and "" give "Ann".
			if (AddingItem)
			{
				StringBuilder name = new StringBuilder();
				if (_firstUltraTextEditor.Text.Length > 0)
				{
					name.Append(_firstUltraTextEditor.Text);
				}
				if (_lastUltraTextEditor.Text.Length > 0)
				{
					if (name.Length > 0)
					{
						name.Append(" ");
					}
					name.Append(_lastUltraTextEditor.Text);
				}

				string query = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
					"contact_KEY", _contactSetupControl.ContactKey);

				DataRow[] rows = _staffSetupFacade.Tables["Contact"].Select(query);
				if (rows.Length != 0)
				{
					DataRow dataRow = rows[0];
					// The name is cut to the column's precision. Name, file-as and company are
					// each left alone when the user already changed that field in the contact
					// control.
					if (name.Length > 0 && !_contactSetupControl.UserChangedName)
					{
						dataRow["name"] = name.ToString(0, Math.Min(name.Length, ContactEntity.NameColumnDescriptor.Precision));
					}
					if (_sortUltraTextEditor.Text.Length > 0 && !_contactSetupControl.UserChangedFileAs)
					{
						dataRow["file_as"] = StringTools.Truncate(_sortUltraTextEditor.Text, ContactEntity.FileAsColumnDescriptor.Precision);
					}
					string companyName = FirmSettings.Instance.Name1;
					if (companyName.Length > 0 && !_contactSetupControl.UserChangedCompany)
					{
						// The company is written with dirty tracking suspended, and the finally
						// block resumes tracking even if the write throws.
						_staffSetupFacade.IsDirtySuspended = true;
						try
						{
							dataRow["company"] = companyName;
						}
						finally
						{
							_staffSetupFacade.IsDirtySuspended = false;
						}
					}
				}
			}
		}

		private void RefreshRateState(bool enabled)
		{
			bool readOnly = !enabled;

			// Check whether the current staff record grants us privileges
			bool canEdit = DesignMode;
			if (!DesignMode && enabled)
			{
				var currentPrivileges = ServiceManager.CurrentAuthorization.Privileges;
				canEdit = currentPrivileges.HasRole(Privileges.CSP_Data_Staff_Rates_Edit) && GetHasEditRole(currentPrivileges, CurrentStaffDataRowView);
			}

			// Without any rate rows, the effective date, cost rate and billing template stay
			// read-only whatever the privileges.
			if (this._rateListUltraGrid.Rows.Count <= 0)
			{
				_effectiveDateDropDownCalendar.ReadOnly = true;
				_costRateCurrencyEditor.ReadOnly = true;
				_billingRatesAccessGrid.ReadOnlyTemplateOnBottom = true;
			}
			else
			{
				_effectiveDateDropDownCalendar.ReadOnly = readOnly || !canEdit;
				_costRateCurrencyEditor.ReadOnly = readOnly || !canEdit;
				_billingRatesAccessGrid.ReadOnlyTemplateOnBottom = !(enabled && canEdit);
			}
			_rateAddButton.Enabled = enabled && canEdit;
			// Delete requires that add is allowed and that at least one rate row exists.
			_rateDeleteButton.Enabled = _rateAddButton.Enabled && this._rateListUltraGrid.Rows.Count > 0;
		}

		/// <summary>
		/// Returns the first search result row that is neither hidden nor disabled, or null when
		/// there is none.
		/// </summary>
		private UltraGridRow GetFirstVisibleActiveRow()
		{
			UltraGridRow firstRow = null;
			foreach (UltraGridRow gridRow in this._searchResultsView.UltraGrid.Rows)
			{
				if (!gridRow.Hidden && gridRow.Activation != Activation.Disabled)
				{
					firstRow = gridRow;
					break;
				}
			}
			return firstRow;
		}

		private bool SecurityGroupActivateRow(int resultValue)
		{

			foreach (UltraGridRow row in _securityGroupContextMenuStrip.UltraGrid.Rows)
			{
				// int.Equals(object) matches only a boxed int with the same value, so a cell
				// holding another numeric type never matches. The selection is cleared and the row
				// activated only if it is not already active. The method returns true when a row
				// is found.
				if (resultValue.Equals(row.Cells[SecurityGroupEntity.SecurityGroupKey].Value))
				{
					if (!row.IsActiveRow)
					{
						_securityGroupContextMenuStrip.UltraGrid.Selected.Rows.Clear();
						row.Activate();
					}
					return true;
				}
			}
			return false;
		}

		private void SetBenefitGridActivation(bool enabled)
		{
			// Also sets the grid's AllowUpdate by the same flag.
			_benefitContextMenuStrip.ReadOnly = !enabled;
			if (this._benefitsGrid.DataSource != null)
			{
				if (enabled)
				{
					_benefitsGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
				}
				else
				{
					_benefitsGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
				}
				UltraGridBand band = _benefitsGrid.DisplayLayout.Bands[0];
				foreach (UltraGridColumn column in band.Columns)
				{
					// Hidden and NoEdit columns are never touched. Disabling sets the other
					// columns to Disabled. Enabling makes tab-stop columns editable and the rest
					// activate-only, which also undoes an earlier disable.
					if (!column.Hidden && column.CellActivation != Activation.NoEdit)
					{
						if (!enabled)
						{
							column.CellActivation = Activation.Disabled;
						}
						else if (column.TabStop)
						{
							column.CellActivation = Activation.AllowEdit;
						}
						else
						{
							column.CellActivation = Activation.ActivateOnly;
						}
					}
				}
			}
		}

		private static void MakeFirstCellActive(UltraGrid grid)
		{
			// Does nothing if a cell is already active. Otherwise it activates the first row, or
			// with no rows the template add row when AllowAddNew is not Yes, and then leaves edit
			// mode and moves to that row's first cell.
			if (grid.ActiveCell == null)
			{
				if (grid.ActiveRow == null)
				{
					if (grid.Rows.Count > 0)
					{
						grid.Rows[0].Activate();
					}
					else
					{
						if (grid.DisplayLayout.Override.AllowAddNew != AllowAddNew.Yes)
						{
							grid.Rows.TemplateAddRow.Activate();
						}
					}
				}
				if (grid.ActiveRow != null)
				{
					grid.PerformAction(UltraGridAction.ExitEditMode);
					grid.PerformAction(UltraGridAction.FirstCellInRow);
				}
			}
		}

		/// <summary>
		/// Don't do anything with the lookup value here, that will occur in the
		/// cell validated method.
		/// </summary>
		private void OnEffectiveDateCellUpdated(UltraGridCell cell)
		{
			DataRowView benefit = cell.Row.ListObject as DataRowView;
			if (benefit != null)
			{
				// The date is committed with EndEdit before the benefit entries are generated
				// again from the staff member's hire date and level. Balances are then updated for
				// that benefit's key.
				benefit[StaffBenefitEntity.EffectiveDate] = cell.Value;
				benefit.EndEdit();
				DataRowView staff = this.CurrentStaffDataRowView;
				DateTime? hiredDate = TableModules.StaffBenefitEntry.GetNullableDateTime(staff["date_hired"]);
				int? levelKey = TableModules.StaffBenefitEntry.GetNullableInt(staff["staff_level_KEY"]);
				_staffSetupFacade.GenerateStaffBenefitEntries(true, hiredDate, levelKey, benefit.Row);
				_staffSetupFacade.UpdateBenefitBalances((int)benefit.Row[StaffBenefitEntity.StaffBenefitKey]);
			}
		}

		#endregion

		#endregion
	}
}
