/*
 * Handles the staff setup screen's benefit activation, rate tables and their billing rates, skill
 * ratings, the security group and benefit context menus, and tab and splitter layout events. Edits
 * go through binding managers over DataTables held by _staffSetupFacade, and handlers commit
 * pending edits with EndCurrentEdit before they read or add rows. Adding a rate table copies the
 * billing rates of the staff's latest rate table onto the new one, and deleting a rate table
 * deletes its billing rate rows first. When a binding manager's current item changes, the grid row
 * with the same key value is activated. Grid layouts apply column configurations through
 * GridEffects and then assign a CommonGridSettings keyed by Parent.Name.
 */
#region Using

using System;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using GlossaryTerms = TelveTro.Common.Glossary.GlossaryTerms;
using Privileges = TelveTro.PracticeSchema.Privileges;
using ServiceManager = TelveTro.PracticeSchema.ServiceManager;
using SetupStrings = TelveTro.Practice.Presentation.Setup.SetupStrings;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		/// <summary>
		/// The Active flag is committed to the row before any eligibility check below. When a check
		/// fails, the flag is set back to inactive and the method returns early, before the
		/// effective date is unlocked or defaulted, so no benefit entries are generated and no
		/// balances are updated.
		/// </summary>
		private void OnActiveCellUpdate(UltraGridCell cell)
		{
			// Only rows bound through a DataRowView are processed; any other list object makes the
			// handler do nothing.
			DataRowView rowView = cell.Row.ListObject as DataRowView;

			if (rowView != null)
			{
				// The cell value is written to the row and committed with EndEdit, so later reads
				// of the row, including the facade calls at the end, see the new Active state.
				rowView[StaffBenefitEntity.Active] = cell.Value;
				rowView.EndEdit();

				// BenefitKey is read as an int and passed to the facade's eligibility checks
				// below.
				var benefitKey = (int) rowView.Row[StaffBenefitEntity.BenefitKey];

				DataRowView staffDataRowView = CurrentStaffDataRowView;

				// The hired date and staff level come from the currently selected staff row and
				// may be null; both are also handed to GenerateStaffBenefitEntries.
				var dateTime = StaffBenefitEntry.GetNullableDateTime(staffDataRowView["date_hired"]);
				var nullableInt = StaffBenefitEntry.GetNullableInt(staffDataRowView["staff_level_KEY"]);
				UltraGridCell effectiveDateCell = cell.Row.Cells[StaffBenefitEntity.EffectiveDate];
				// Captured before any default is written, so it records whether the row held a
				// DateTime effective date when the check box changed; the same flag is later
				// passed to GenerateStaffBenefitEntries.
				var valueHasNotBeenSetYet = !(rowView[StaffBenefitEntity.EffectiveDate] is DateTime);

				if ((bool) cell.Value == true)
				{
					int accrual = 1;
					// A row whose BenefitTypeKey equals the boxed int 1 skips the eligibility
					// switch; a DBNull or any other value goes through it.
					if (accrual.Equals(rowView[BenefitEntity.BenefitTypeKey]) == false)
					{
						// The facade result picks the requirement: 1 needs nothing more, 0 needs a
						// staff level that IsStaffLevelValid accepts for this benefit, and any
						// other value needs a hired date.
						switch (_staffSetupFacade.GetAccruableBenefitByMonthCount(benefitKey))
						{
							case 1:
								break;
							case 0:
								// A null staff level fails this check without calling the facade,
								// so the user sees the allowances prompt.
								if (nullableInt != null && _staffSetupFacade.IsStaffLevelValid(benefitKey, (int) nullableInt))
								{
									break;
								}

								// The prompt text is built from GlossaryTerms, so it uses the
								// configured singular and plural terms rather than fixed words.
								MessageBox.Show(FindForm(),
									StringFormatter.Format(SetupStrings.StaffSetupControl_MustHaveStaffAllowancesErrorPrompt,
										GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Individual).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Multiple_Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit_Allowances).Plural),
									Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

								rowView[StaffBenefitEntity.Active] = false;
								rowView.EndEdit();
								return;
							default: // Need hired date
								if (dateTime != null)
								{
									break;
								}

								MessageBox.Show(FindForm(),
									StringFormatter.Format(SetupStrings.StaffSetupControl_HiredDateNotPopulatedErrorPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Individual).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular),
									Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

								rowView[StaffBenefitEntity.Active] = false;
								rowView.EndEdit();
								return;
						}
					}

					// Reached only when activating and any check has passed; the effective date
					// cell becomes focusable and editable.
					effectiveDateCell.TabStop = DefaultableBoolean.True;
					effectiveDateCell.Activation = Activation.AllowEdit;

					// An existing effective date is kept; only a missing one is defaulted, so
					// activating a row whose effective date is DBNull stores today's date.
					if (valueHasNotBeenSetYet)
					{
						rowView[StaffBenefitEntity.EffectiveDate] = DateTime.Today;
						rowView.EndEdit();
					}
				}
				else
				{
					// Deactivating locks the effective date cell but leaves its value in the row.
					effectiveDateCell.TabStop = DefaultableBoolean.False;
					effectiveDateCell.Activation = Activation.NoEdit;
				}

				// Runs for both activation and deactivation that get this far, after every row
				// edit has been committed; balances are then refreshed for this row's
				// StaffBenefitKey only.
				_staffSetupFacade.GenerateStaffBenefitEntries(valueHasNotBeenSetYet, dateTime, nullableInt, rowView.Row);
				_staffSetupFacade.UpdateBenefitBalances(new int?((int) rowView.Row[StaffBenefitEntity.StaffBenefitKey]));
			}
		}

		#region Staff Rates Info

		/// <summary>
		/// Configures only the effective date column of the rate list: the first delegate sets the
		/// caption and the second centers the text, blocks editing and marks the column sorted
		/// ascending. A new array is built each time the property is read.
		/// </summary>
		private static IEnumerable<ColumnConfiguration> RateListGridColumnConfigurations =>
			 new[]
						{
							new ColumnConfiguration(StaffRateTableEntity.EffectiveDate, column =>
							                                                            {
								                                                            column.Header.Caption = SetupStrings.StaffSetupControl_RateListGrid_EffectiveDateColumnHeaderCaption;
							                                                            }, column =>
								                                                               {
									                                                               column.CellAppearance.TextHAlign = HAlign.Center;
									                                                               column.CellActivation = Activation.NoEdit;
									                                                               column.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Ascending;
								                                                               })
						};

		/// <summary>
		/// Settings are set to null before GridEffects configures band 0, and a new
		/// CommonGridSettings keyed by Parent.Name is assigned afterwards, so Parent must not be
		/// null when the layout is initialized.
		/// </summary>
		private void _rateListUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Clear the old Grid Settings
			_rateListUltraGrid.GridSettings = null;

			// Adjust the width of the columns to fit in empty space if any
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			GridEffects.InitializeLayout(e.Layout.Bands[0], RateListGridColumnConfigurations);

			// Set the Common Grid Settings
			_rateListUltraGrid.GridSettings = new CommonGridSettings(Parent.Name);
		}

		/// <summary>
		/// Keeps the selection in step with the active row, so the activated rate table is also
		/// highlighted.
		/// </summary>
		private void _rateListUltraGrid_AfterRowActivate(object sender, EventArgs e)
		{
			if (_rateListUltraGrid.ActiveRow != null)
			{
				_rateListUltraGrid.ActiveRow.Selected = true;
			}
		}

		// ReSharper disable once UnusedParameter.Local
		private void _effectiveDate_DropDownCalendarOnValidated(object sender, EventArgs eventArgs)
		{
			// Commits the date chosen in the calendar to the current rate table row once the
			// control has validated.
			_staffRateTableBindingManager.EndCurrentEdit();
		}

		/// <summary>
		/// Shows the binding manager's current rate table in the grid by scanning rows for a
		/// matching StaffRateTableKey and activating the first match; a negative position or no
		/// match leaves the grid unchanged.
		/// </summary>
		private void _staffRateTableBindingManager_CurrentChanged(object sender, EventArgs e)
		{
			if (_staffRateTableBindingManager.Position >= 0)
			{
				var currentItemView = _staffRateTableBindingManager.Current as DataRowView;

				if (currentItemView != null)
				{
					object keyValue = currentItemView[StaffRateTableEntity.StaffRateTableKey];

					foreach (UltraGridRow rateRow in _rateListUltraGrid.Rows)
					{
						// Object.Equals on boxed values needs the same type as well as the same
						// value, so a boxed int 5 does not equal a boxed long 5.
						if (!keyValue.Equals(rateRow.Cells[StaffRateTableEntity.StaffRateTableKey].Value))
						{
							continue;
						}

						rateRow.Activate();
						return;
					}
				}
			}
		}

		#endregion Staff Rates Info

		#region Staff Skills Info

		/// <summary>
		/// Same matching for skill ratings, except that a match which is already the active row
		/// ends the loop without calling Activate again.
		/// </summary>
		private void _staffAreaRatingBindingManager_CurrentChanged(object sender, EventArgs e)
		{
			if (_staffAreaRatingBindingManager.Position >= 0)
			{
				var currentItemView = _staffAreaRatingBindingManager.Current as DataRowView;

				if (currentItemView != null)
				{
					object keyValue = currentItemView[StaffAreaRatingEntity.StaffAreaRatingKey];

					foreach (UltraGridRow row in _areaRatingAccessGrid.Rows)
					{
						if (!keyValue.Equals(row.Cells[StaffAreaRatingEntity.StaffAreaRatingKey].Value))
						{
							continue;
						}

						if (row.IsActiveRow)
						{
							break;
						}

						row.Activate();
						return;
					}
				}
			}
		}

		#endregion Staff Skills Info

		#region Staff Rates Bill Info

		/// <summary>
		/// Adds a rate table for the current staff. An empty grid gets a row dated today and
		/// unlocks the editors; otherwise the new row is dated the day after the latest effective
		/// date, never earlier than today, and receives copies of that latest table's billing
		/// rates.
		/// </summary>
		private void _rateAddButton_Click(object sender, EventArgs e)
		{
			// Pending edits are committed first so the DataView below sees current row values.
			_staffRateTableBindingManager.EndCurrentEdit();
			DateTime newDate;
			object effectiveDate;
			object keyValue;
			// Emptiness is judged from the rate grid's rows, while the latest table is read from
			// the facade's table filtered to this staff.
			bool isStaffRatesGridEmpty = _rateListUltraGrid.Rows.Count == 0;

			if (isStaffRatesGridEmpty == false)
			{
				// Rows for the current staff sorted by EffectiveDate descending, so index 0 is the
				// most recent table and its key identifies the billing rates to copy.
				DataView dataView = new DataView(_staffSetupFacade.StaffRateTableTable,
														string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffRateTableEntity.StaffKey,
															CurrentStaffDataRowView["staff_KEY"]),
														StringFormatter.Format("{0} DESC", StaffRateTableEntity.EffectiveDate),
														DataViewRowState.CurrentRows);

				DataRowView row = dataView[0];
				effectiveDate = row[StaffRateTableEntity.EffectiveDate];
				keyValue = row[StaffRateTableEntity.StaffRateTableKey];
			}
			else
			{
				effectiveDate = null;
				// The key 0 set here is never used, because billing rates are copied only in the
				// non-empty branch.
				keyValue = 0;
			}

			// After AddNew the binding manager's current item is the new row, and the defaults
			// below are written through CurrentStaffRateTableDataRowView.
			_staffRateTableBindingManager.AddNew();
			newDate = DateTime.Today;

			if (isStaffRatesGridEmpty)
			{
				// the grid is empty so init the defaults for the top row
				_effectiveDateDropDownCalendar.ReadOnly = false;
				_costRateCurrencyEditor.ReadOnly = false;
				_billingRatesAccessGrid.ReadOnlyTemplateOnBottom = false;
				CurrentStaffRateTableDataRowView[StaffRateTableEntity.EffectiveDate] = newDate;

				if (_effectiveDateDropDownCalendar.CalendarInfo != null)
				{
					_effectiveDateDropDownCalendar.CalendarInfo.MinDate = new DateTime(1980, 1, 1);
				}

				_costRateCurrencyEditor.ReadOnly = false;
				_staffRateTableBindingManager.EndCurrentEdit();
			}
			else
			{
				DateTime newEffectiveDate;

				// Example: if the latest effective date is three days after today, the new row
				// gets four days after today; if it was ten days ago, the day after is still in
				// the past, so today is stored. A non-DateTime value falls back to today.
				if (effectiveDate is DateTime)
				{
					newEffectiveDate = (DateTime) effectiveDate;
					newEffectiveDate = newEffectiveDate.AddDays(1);
				}
				else
				{
					newEffectiveDate = newDate;
				}

				// Current date cannot be in the past or be less than the previous effective date.
				DataRowView newRow = CurrentStaffRateTableDataRowView;

				if (newEffectiveDate < newDate)
				{
					newRow[StaffRateTableEntity.EffectiveDate] = newDate;
				}
				else
				{
					newRow[StaffRateTableEntity.EffectiveDate] = newEffectiveDate;
				}

				object newkeyValue;
				// The new row's key is read before EndCurrentEdit and becomes the
				// StaffRateTableKey of every copied billing rate.
				newkeyValue = newRow[StaffRateTableEntity.StaffRateTableKey];
				_staffRateTableBindingManager.EndCurrentEdit();
				// After the commit, the binding manager is moved to the first item in its list
				// order.
				_staffRateTableBindingManager.Position = 0;

				// new, go get the items from previous effective date
				DataRow[] dataRows = _staffSetupFacade.StaffBillingRateTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffBillingRateEntity.StaffRateTableKey, keyValue));

				// Only the rate table key, billing rate type and billable rate are copied into
				// each new row; any other column keeps the value NewRow gives it.
				foreach (DataRow dataRow in dataRows)
				{
					DataRow newBillRateRow = _staffSetupFacade.StaffBillingRateTable.NewRow();
					newBillRateRow[StaffBillingRateEntity.StaffRateTableKey] = newkeyValue;
					newBillRateRow[StaffBillingRateEntity.BillingRateTypeKey] = dataRow[StaffBillingRateEntity.BillingRateTypeKey];
					newBillRateRow[StaffBillingRateEntity.BillableRate] = dataRow[StaffBillingRateEntity.BillableRate];
					_staffSetupFacade.StaffBillingRateTable.Rows.Add(newBillRateRow);
				}
			}

			// Delete is enabled only when adding is enabled and the search results grid has rows.
			_rateDeleteButton.Enabled = _rateAddButton.Enabled && _searchResultsView.UltraGrid.Rows.Count > 0;
			_effectiveDateDropDownCalendar.Focus();
		}

		/// <summary>
		/// Deletes the current rate table after its billing rates, then activates a neighbouring
		/// grid row: the next one, or the previous one when the active row is last. If no rows
		/// remain, the rate editors become read-only again.
		/// </summary>
		private void _rateDeleteButton_Click(object sender, EventArgs e)
		{
			if (_staffRateTableBindingManager.Current != null)
			{
				// Capture the next row (or in the case of the end of the grid, the previous row) so we can activate it after the delete
				UltraGridRow nextRow = null;
				if (_rateListUltraGrid.ActiveRow != null)
				{
					// Example: with three rows and index 2 active, index 1 is captured; with index
					// 0 active, index 1 is captured; with a single row nothing is captured.
					if (_rateListUltraGrid.ActiveRow.Index >= _rateListUltraGrid.Rows.Count - 1)
					{
						// We're at the end of the grid, capture previous row (if there is one)
						if (_rateListUltraGrid.ActiveRow.Index > 0)
						{
							nextRow = _rateListUltraGrid.Rows[_rateListUltraGrid.ActiveRow.Index - 1];
						}
					}
					else
					{
						// We've got another row after this one, let's capture it
						nextRow = _rateListUltraGrid.Rows[_rateListUltraGrid.ActiveRow.Index + 1];
					}
				}

				DataRowView rowView = (DataRowView) _staffRateTableBindingManager.Current;

				// Billing rates keyed to this rate table are deleted first, then the rate table
				// row itself.
				DataRow[] dataRows = _staffSetupFacade.StaffBillingRateTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffBillingRateEntity.StaffRateTableKey, rowView.Row[StaffRateTableEntity.StaffRateTableKey]));
				foreach (DataRow dataRow in dataRows)
				{
					dataRow.Delete();
				}

				rowView.Row.Delete();
				// Re-evaluated against the rate grid's remaining row count after the delete.
				_rateDeleteButton.Enabled = _rateAddButton.Enabled && _rateListUltraGrid.Rows.Count > 0;

				// Activate the next row we found after the delete
				if (nextRow != null)
				{
					nextRow.Activate();
				}

				if (_rateListUltraGrid.Rows.Count <= 0)
				{
					_effectiveDateDropDownCalendar.ReadOnly = true;
					_costRateCurrencyEditor.ReadOnly = true;
					_billingRatesAccessGrid.ReadOnlyTemplateOnBottom = true;
				}
			}
		}

		/// <summary>
		/// Rebuilds the billing rate grid's context menu each time it opens, based on what is under
		/// the mouse. Nothing is offered while the grid has no data source or
		/// ReadOnlyTemplateOnBottom is set.
		/// </summary>
		private void RateGridContextMenu_Popup(object sender, EventArgs e)
		{
			_rateGridContextMenu.MenuItems.Clear();

			if (_billingRatesAccessGrid.DataSource == null || _billingRatesAccessGrid.ReadOnlyTemplateOnBottom)
			{
				return;
			}

			// Cursor.Position is in screen coordinates, so it is converted to the grid's client
			// coordinates before hit testing.
			UIElement uiElement = _billingRatesAccessGrid.DisplayLayout.UIElement.ElementFromPoint(_billingRatesAccessGrid.PointToClient(Cursor.Position));

			if (uiElement == null)
			{
				return;
			}

			// If a row was right clicked on, see if it is editable
			UltraGridCell cellContext = (UltraGridCell) uiElement.GetContext(typeof (UltraGridCell));

			// A hit on a row but not on a cell activates the row and offers only Delete, and only
			// for enabled rows of the Staff_Billing_Rate band.
			if (cellContext == null)
			{
				// If a row was right clicked on, see if it is editable
				UltraGridRow rowContext = (UltraGridRow) uiElement.GetContext(typeof (UltraGridRow));

				if (rowContext == null)
				{
					return;
				}

				rowContext.Activate();

				if (rowContext.Band.Key != "Staff_Billing_Rate" || rowContext.Activation == Activation.Disabled)
				{
					return;
				}

				_rateGridContextMenu.MenuItems.Add(0, _deleteMenuItem);
				return;
			}

			// A hit on a cell activates it and enters edit mode before the editor is asked for its
			// own menu items.
			cellContext.Activate();
			_billingRatesAccessGrid.PerformAction(UltraGridAction.EnterEditMode);

			if (cellContext.Row.Band.Key != "Staff_Billing_Rate" || cellContext.Row.Activation == Activation.Disabled)
			{
				return;
			}

			_rateGridContextMenu.MenuItems.Add(0, _deleteMenuItem);

			// Items from an editor implementing IContextMenu are cloned and inserted from index 0
			// upward, so the final order is the editor's items, then the separator, then Delete.
			IContextMenu contextMenuInterface = cellContext.EditorComponentResolved as IContextMenu;

			if (contextMenuInterface == null)
			{
				return;
			}

			contextMenuInterface.PrepareContextMenu(cellContext);
			ContextMenu menu = contextMenuInterface.ContextMenu;

			if (menu.MenuItems.Count <= 0)
			{
				return;
			}

			_rateGridContextMenu.MenuItems.Add(0, _separatorMenuItem);

			for (int i = 0; i < menu.MenuItems.Count; i++)
			{
				_rateGridContextMenu.MenuItems.Add(i, menu.MenuItems[i].CloneMenu());
			}
		}

		/// <summary>
		/// Deletes the active billing rate row, or its parent row when it has one; Delete(true)
		/// asks the grid to show its delete confirmation prompt.
		/// </summary>
		private void _deleteMenuItem_Click(object sender, EventArgs e)
		{
			UltraGridRow rowToDelete = _billingRatesAccessGrid.ActiveRow;

			if (rowToDelete != null)
			{
				if (rowToDelete.HasParent())
				{
					rowToDelete.ParentRow.Delete(true);
				}
				else
				{
					rowToDelete.Delete(true);
				}
			}
		}

		#endregion Staff Rates Bill Info

		#region Event Handlers

		/// <summary>
		/// Contact fields are auto-filled only when the contact info tab becomes the selected tab.
		/// </summary>
		private void _staffTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_staffTabControl.SelectedTab != null && _staffTabControl.SelectedTab == _contactInfoTabPage)
			{
				AutoFillContact();
			}
		}

		private void _ratesTabPage_Layout(object sender, LayoutEventArgs e)
		{
			// Runs once, and only outside the designer after the search results grid has a data
			// source; the handler unsubscribes before restoring, so layouts triggered by the
			// restore do not re-enter it.
			if (DesignMode == false && _splitterSettings == null && _searchResultsView.UltraGrid.DataSource != null)
			{
				_ratesTabPage.Layout -= _ratesTabPage_Layout;
				_splitterSettings = new CommonSplitterSettings(Parent.Name + ".Rates");
				_splitterSettings.Restore(_rateListSplitter);
				SetRateListPanelPreferredSize();
				// SplitterMoved is attached only after Restore, so restoring the saved position
				// does not trigger a save.
				_rateListSplitter.SplitterMoved += Splitter_SplitterMoved;
			}
		}

		private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Stores each move under SplitPosition in the settings named from Parent.Name plus
			// ".Rates".
			_splitterSettings.Save("SplitPosition", _rateListSplitter);
		}

		/// <summary>
		/// Security groups are saved and pending edits committed before RefreshData reloads; dirty
		/// tracking is suspended only around the refresh.
		/// </summary>
		private void ContactSetupControl_ReloadData(object sender, EventArgs e)
		{
			SaveStaffSecurityGroups();
			EndCurrentEdit();

			// Since we have detected a change, suspend IsDirty processing
			// when refreshing data.
			_staffSetupFacade.IsDirtySuspended = true;
			RefreshData();
			_staffSetupFacade.IsDirtySuspended = false;
		}

		#endregion Event Handlers

		#region Security Groups

		/// <summary>
		/// Add, edit and delete all follow the single CSP_Setup_Security role, and new entries open
		/// a SecurityGroupSetupScreen.
		/// </summary>
		private static OnTheFlyContextMenuStrip CreateSecurityGroupContextMenuStrip()
		{
			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

			OnTheFlyContextMenuStrip contextMenuStrip =
				new OnTheFlyContextMenuStrip
				{
					CreateEntryScreenDelegate = args => { return new SecurityGroupSetupScreen(); }
				};

			contextMenuStrip.KeyMember = SecurityGroupEntity.SecurityGroupKey;
			contextMenuStrip.OnTheFlyStrings = new SecurityGroupOnTheFlyStrings();
			contextMenuStrip.AllowAdd = privileges.HasRole(Privileges.CSP_Setup_Security);
			contextMenuStrip.AllowEdit = contextMenuStrip.AllowAdd;
			contextMenuStrip.AllowDelete = contextMenuStrip.AllowAdd;

			return contextMenuStrip;
		}

		/// <summary>
		/// Unlike the security group menu, add, edit and delete each follow a separate activity
		/// role, and the entry screen defaults new items to accruable benefits.
		/// </summary>
		private static OnTheFlyContextMenuStrip CreateBenefitContextMenuStrip()
		{
			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

			BenefitContextMenuStrip contextMenuStrip = new BenefitContextMenuStrip
			{
				CreateEntryScreenDelegate = args => new ActivitySetupScreen { DefaultNewItemsAsAccruableBenefits = true }
			};

			contextMenuStrip.KeyMember = StaffBenefitEntity.BenefitKey;
			contextMenuStrip.OnTheFlyStrings = new AccruableBenefitActivityOnTheFlyStrings();
			contextMenuStrip.AllowAdd = privileges.HasRole(Privileges.CSP_Data_Activity_Add);
			contextMenuStrip.AllowEdit = privileges.HasRole(Privileges.CSP_Data_Activity_Edit);
			contextMenuStrip.AllowDelete = privileges.HasRole(Privileges.CSP_Data_Activity_Delete);
			return contextMenuStrip;
		}

		#endregion Security Groups

		#region Staff Licensing

		/// <summary>
		/// Opens user preferences for the selected staff only after a new staff record has been
		/// saved; with no current staff row the click does nothing.
		/// </summary>
		private void _userPreferencesUltraButton_Click(object sender, EventArgs e)
		{
			DataRowView staffDataRowView = CurrentStaffDataRowView;

			if (staffDataRowView == null)
			{
				return;
			}

			if (AddingItem)
			{
				MessageBox.Show(FindForm(),
					StringFormatter.Format(SetupStrings.StaffSetupControl_MustSaveNewStaffFirstErrorPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular),
					Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

				return;
			}

			UserPreferencesSetupForm.ShowUserPreferencesDialog(this, staffDataRowView["staff_KEY"], false, null);
		}

		#endregion Staff Licensing

		#region Staff Skills

		private void _areaRatingAccessGrid_Enter(object sender, EventArgs e)
		{
			MakeFirstCellActive(_areaRatingAccessGrid);
		}

		/// <summary>
		/// An instance property, because its delegates configure the search text box fields as the
		/// area and rating column editors, keyed by the skill area and skill rating keys.
		/// </summary>
		private IEnumerable<ColumnConfiguration> AreaRatingGridColumnConfigurations =>
			new[]
				{
					new ColumnConfiguration(StaffAreaRatingEntity.StaffSkillAreaDescription, column =>
					                                                                         {
						                                                                         column.Header.Caption = SetupStrings.StaffSetupControl_AreaRatingGrid_AreaColumnHeaderCaption;
					                                                                         }, column =>
						                                                                            {
							                                                                            _staffSkillAreaSearchTextBox.KeyMember = StaffAreaRatingEntity.StaffSkillAreaKey;
							                                                                            _staffSkillAreaSearchTextBox.DescriptionMember = column.Key;
							                                                                            column.EditorComponent = _staffSkillAreaSearchTextBox;
						                                                                            }),

					new ColumnConfiguration(StaffAreaRatingEntity.StaffSkillRatingDescription, column =>
					                                                                           {
						                                                                           column.Header.Caption = SetupStrings.StaffSetupControl_AreaRatingGrid_RatingColumnHeaderCaption;
					                                                                           }, column =>
						                                                                              {
							                                                                              _staffSkillRatingSearchTextBox.KeyMember = StaffAreaRatingEntity.StaffSkillRatingKey;
							                                                                              _staffSkillRatingSearchTextBox.DescriptionMember = column.Key;
							                                                                              column.EditorComponent = _staffSkillRatingSearchTextBox;
						                                                                              })
				};

		/// <summary>
		/// The search text boxes are hidden and added to the grid's controls before the column
		/// configurations make them column editors.
		/// </summary>
		private void _areaRatingAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Adjust the width of the columns to fit in empty space if any
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			_staffSkillAreaSearchTextBox.Visible = false;
			_staffSkillRatingSearchTextBox.Visible = false;
			_areaRatingAccessGrid.Controls.Add(_staffSkillAreaSearchTextBox);
			_areaRatingAccessGrid.Controls.Add(_staffSkillRatingSearchTextBox);
			GridEffects.InitializeLayout(e.Layout.Bands[0], AreaRatingGridColumnConfigurations);

			// Set the Common Grid Settings
			_areaRatingAccessGrid.GridSettings = new CommonGridSettings(Parent.Name);
		}

		#endregion Staff Skills
	}
}
