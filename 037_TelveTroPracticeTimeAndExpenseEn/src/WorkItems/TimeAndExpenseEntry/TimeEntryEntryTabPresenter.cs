/*
 * Coordinates one tab that holds a time-entry presenter and an expense-entry presenter for a
 * single staff member and sheet date. Staff and date changes from the view go through the
 * properties here. These ask both presenters whether the user may leave their data, then push the
 * new value to both and refresh the buttons and the calendar of sheets. SetupDefaults runs when
 * the tab opens: it picks the tab, staff and date from saved link info, user preferences or the
 * signed-in staff, with loading switched off until it finishes. Each presenter's DataUpdated event
 * reaches one shared handler, which refreshes the tab and sets focus, using the saved link info
 * once per presenter.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Microsoft.Practices.CompositeUI.WinForms;
using Entities = TelveTro.PracticeSchema.Entities;
using Fields = TelveTro.PracticeSchema.Fields;
using Privileges = TelveTro.PracticeSchema.Privileges;
using Tables = TelveTro.PracticeSchema.TableModules;
using Variables = TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public class TimeEntryEntryTabPresenter : PresenterBase
	{
		#region Private Properties

		/// <summary>
		/// Earliest date a SQL Server datetime column accepts; the sheet date setter refuses any
		/// date before it.
		/// </summary>
		private static readonly DateTime MinimumSQLDate = new DateTime(1753, 1, 1);

		private TimeEntryPresenter _timeEntryPresenter;
		private ExpenseEntryPresenter _expenseEntryPresenter;
		private TimeEntryEntryTabView _timeEntryEntryTabView;

		/// <summary>
		/// Link info from SetupDefaults. It is kept until each presenter has raised a DataUpdated
		/// that is not refresh-only, so each can apply the saved focus once, and is then cleared.
		/// </summary>
		private TimeExpenseEntryLinkInfo _linkInfo;
		/// <summary>
		/// Month last drawn in the sheet calendar, so RefreshStaffSheets can skip redrawing when
		/// not forced and the month is unchanged; it starts at 0, which matches no month.
		/// </summary>
		private int _currentMonth;
		/// <summary>
		/// These two flags record that the expense or time presenter has already used _linkInfo for
		/// focus; SetupDefaults resets both.
		/// </summary>
		private bool _linkInfoForExpense;
		private bool _linkInfoForEntry;

		#endregion

		#region Public Properties

		/// <summary>
		/// Swapping the presenter moves the DataUpdated subscription from the old instance to the
		/// new one, so only the current presenter drives this tab's refreshes; assigning null just
		/// unsubscribes.
		/// </summary>
		public TimeEntryPresenter TimeEntryPresenter
		{
			get => _timeEntryPresenter;
			set
			{
				if (_timeEntryPresenter != null)
				{
					_timeEntryPresenter.DataUpdated -= Presenter_DataUpdated;
				}

				_timeEntryPresenter = value;

				if (_timeEntryPresenter != null)
				{
					_timeEntryPresenter.DataUpdated += Presenter_DataUpdated;
				}
			}
		}

		public ExpenseEntryPresenter ExpenseEntryPresenter
		{
			get => _expenseEntryPresenter;
			set
			{
				if (_expenseEntryPresenter != null)
				{
					_expenseEntryPresenter.DataUpdated -= Presenter_DataUpdated;
				}

				_expenseEntryPresenter = value;

				if (value != null)
				{
					_expenseEntryPresenter.DataUpdated += Presenter_DataUpdated;
				}
			}
		}

		/// <summary>
		/// Same swap pattern as the presenters, applied to the view's comp time click event.
		/// </summary>
		public TimeEntryEntryTabView TimeEntryEntryTabView
		{
			get => _timeEntryEntryTabView;
			set
			{
				if (_timeEntryEntryTabView != null)
				{
					_timeEntryEntryTabView.CompTimeButtonClick -= _timeEntryEntryTabView_CompTimeButtonClick;
				}

				_timeEntryEntryTabView = value;

				_timeEntryEntryTabView.CompTimeButtonClick += _timeEntryEntryTabView_CompTimeButtonClick;
			}
		}

		/// <summary>
		/// Opens the comp time benefit entry for the selected staff and sheet date. It then
		/// refreshes the recap grid if the active smart part is a time and expense entry view;
		/// without a selected staff nothing happens.
		/// </summary>
		private void _timeEntryEntryTabView_CompTimeButtonClick(object sender, EventArgs e)
		{
			int? staffKey = _timeEntryEntryTabView.SelectedStaffKey;

			if (staffKey.HasValue)
			{
				StaffBenefitEntryPresenter.CreateOnTheFlyForCompTime(_timeEntryEntryTabView.FindForm(), staffKey.Value, _timeEntryEntryTabView.SelectedSheetDate);

				ITimeAndExpenseEntryView timeAndExpenseEntryView = TimeEntryEntryTabView.Workspace.ActiveSmartPart as ITimeAndExpenseEntryView;

				if (timeAndExpenseEntryView != null)
				{
					timeAndExpenseEntryView.RefreshTimeRecapGrid();
				}
			}
		}

		/// <summary>
		/// Read from the time presenter only; the setter keeps both presenters on the same staff.
		/// </summary>
		public int? SelectedStaffKey
		{
			get
			{
				return TimeEntryPresenter.SelectedStaffKey;
			}
			set
			{
				// Acts when either presenter holds a different key, so a presenter that has
				// drifted is brought back in line as well.
				if (value != TimeEntryPresenter.SelectedStaffKey || value != ExpenseEntryPresenter.SelectedStaffKey)
				{
					// If either presenter refuses to let the user leave its data, the view's
					// picker is reset to the time presenter's staff and focus returns to the grid,
					// so the view and the presenters keep agreeing.
					if (TimeAndExpenseBasePresenter.AllowRefresh(new TimeAndExpenseBasePresenter[] { TimeEntryPresenter, ExpenseEntryPresenter }, RefreshReason.UserIsLeavingScreen))
					{
						TimeEntryPresenter.SelectedStaffKey = value;
						ExpenseEntryPresenter.SelectedStaffKey = value;

						RefreshButtons();
						RefreshStaffSheets();
					}
					else
					{
						_timeEntryEntryTabView.SelectedStaffKey = TimeEntryPresenter.SelectedStaffKey;
						TimeEntryEntryTabView.FocusEntryGrid();
					}
				}
			}
		}

		public DateTime? SelectedSheetDate
		{
			get
			{
				return TimeEntryPresenter.SelectedSheetDate;
			}
			set
			{
				// A lifted comparison with null is false, so a cleared date goes to the else
				// branch. Only a real date before 1753-01-01 shows the warning, and in that case
				// neither presenter changes.
				if (value < MinimumSQLDate)
				{
					var ofm = _timeEntryEntryTabView.FindForm();
					string mess = TimeAndExpenseEntryStrings.TimeEntryEntryTabPresenter_InvalidSheetDateSelectedErrorPrompt;
					// Message arguments are the lowest and highest accepted dates, in the current
					// culture's short date pattern.
					string[] args = new string[] { MinimumSQLDate.ToString("d", Common.Formatter.CurrentCulture), DateTime.MaxValue.ToString("d", Common.Formatter.CurrentCulture) };
					string appTitle = Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture);
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					MessageBoxIcon icon = MessageBoxIcon.Warning;

					MessageBox.Show(ofm, Common.StringFormatter.Format(mess, args), appTitle, buttons, icon);

				}
				else
				{
					// Same leave check as for staff; unlike the staff setter, this refreshes only
					// the buttons and not the calendar.
					if (TimeAndExpenseBasePresenter.AllowRefresh(new TimeAndExpenseBasePresenter[] { TimeEntryPresenter, ExpenseEntryPresenter }, RefreshReason.UserIsLeavingScreen))
					{
						TimeEntryPresenter.SelectedSheetDate = value;
						ExpenseEntryPresenter.SelectedSheetDate = value;

						RefreshButtons();
					}
					else
					{
						_timeEntryEntryTabView.SelectedSheetDate = TimeEntryPresenter.SelectedSheetDate;
						TimeEntryEntryTabView.FocusEntryGrid();
					}
				}
			}
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Loading in both presenters is off while staff and date are set, so each assignment does
		/// not start its own load; it is turned back on at the end. A saved tab index of 0 or more
		/// is restored, otherwise tab 0 is shown.
		/// </summary>
		public void SetupDefaults(TimeExpenseEntryLinkInfo linkInfo)
		{
			TimeEntryPresenter.LoadEnabled = false;
			ExpenseEntryPresenter.LoadEnabled = false;

			//Default to the saved tab if is bigger then zero
			if (linkInfo != null && linkInfo.TimeExpenseControlLinkInfo.TabSelectedIndex >= 0)
			{
				TimeEntryEntryTabView.CurrentTabIndex = linkInfo.TimeExpenseControlLinkInfo.TabSelectedIndex;
			}
			else
			{
				TimeEntryEntryTabView.CurrentTabIndex = 0;
			}

			IDataService dataService = ServiceManager.CurrentDataService;
			PrivilegesBase currentUserPriv = dataService.Authorization.Privileges;
			TimeEntryEntryTabView.AllowEntryForSelf = currentUserPriv.HasRole(Privileges.CSP_Data_TEEntry_View_ForSelf);
			TimeEntryEntryTabView.AllowEntryForOthers = currentUserPriv.HasRole(Privileges.CSP_Data_TEEntry_View_ForOthers);

			// The saved staff key is used only when above 0. GetLinkInfo stores -1 for no staff,
			// so that case falls back to the signed-in staff's key.
			int staffKey = (linkInfo != null && linkInfo.TimeExpenseControlLinkInfo.StaffKey > 0)
				? linkInfo.TimeExpenseControlLinkInfo.StaffKey
				: dataService.Authorization.StaffKey;


			DateTime todaysDate = DateTime.Today;

			// When validation fails, the view's picker keeps whatever it holds, that value is
			// pushed to the presenters, and the date is cleared.
			if (ValidateDefaultStaff(dataService, staffKey))
			{
				// The view is set first and then the property, which pushes the key to both
				// presenters and refreshes the buttons and the calendar.
				TimeEntryEntryTabView.SelectedStaffKey = staffKey;
				SelectedStaffKey = staffKey;

				if (linkInfo == null || linkInfo.TimeExpenseControlLinkInfo.SheetDate == null)
				{
					// With no saved date, the preference chooses the staff's latest standard sheet
					// date, today, or no date.
					UserPreferenceDefaultSheetDate? preferenceDefaultSheetDateType = UserPreferences.Instance.EntrySheetDate;

					if (preferenceDefaultSheetDateType != null)
					{
						switch (preferenceDefaultSheetDateType)
						{
							case UserPreferenceDefaultSheetDate.MostRecent:
								TimeEntryEntryTabView.SelectedSheetDate = SheetEntry.GetLatestStandardSheetDate(dataService, staffKey);
								break;
							case UserPreferenceDefaultSheetDate.Today:
								TimeEntryEntryTabView.SelectedSheetDate = todaysDate;
								break;
							default:
								TimeEntryEntryTabView.SelectedSheetDate = null;
								break;
						}
					}
					else
					{
						TimeEntryEntryTabView.SelectedSheetDate = null;
					}
				}
				else
				{
					TimeEntryEntryTabView.SelectedSheetDate = ((DateTime)linkInfo.TimeExpenseControlLinkInfo.SheetDate);
				}
			}
			else
			{
				SelectedStaffKey = TimeEntryEntryTabView.SelectedStaffKey;
				TimeEntryEntryTabView.SelectedSheetDate = null;
			}

			// Make sure the sheet picker highlights the workday characteristic the first time it comes up
			if (TimeEntryEntryTabView.SelectedSheetDate == null)
			{
				// With no date, the calendar shows today's month; forcing the refresh draws it
				// even if _currentMonth already matches.
				RefreshStaffSheets(todaysDate, true);
			}
			else
			{
				RefreshStaffSheets(TimeEntryEntryTabView.SelectedSheetDate, true);
			}

			_linkInfo = linkInfo;

			// Clearing both flags lets the next DataUpdated from each presenter apply the saved
			// focus.
			_linkInfoForEntry = false;
			_linkInfoForExpense = false;

			TimeEntryPresenter.LoadEnabled = true;
			ExpenseEntryPresenter.LoadEnabled = true;

		}

		/// <summary>
		/// Sets the default focus.
		/// </summary>
		/// <param name="timeExpenseEntryLinkInfo">The time expense entry link information.</param>
		protected virtual void SetDefaultFocus(TimeExpenseEntryLinkInfo timeExpenseEntryLinkInfo)
		{
			// Saved focus applies only when there is a sheet entry key above 0; the grid then
			// focuses that entry. Otherwise focus goes to the first missing input, staff then
			// date, and with both present it goes to the grid or the date depending on the skip
			// preference.
			if (timeExpenseEntryLinkInfo == null || timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.SheetEntryKey <= 0)
			{
				if (SelectedStaffKey == null)
				{
					TimeEntryEntryTabView.FocusStaffKey();
				}
				else if (SelectedSheetDate == null)
				{
					TimeEntryEntryTabView.FocusSheetDate();
				}
				else
				{
					//Skip setting the focus if suppose to skip on open date
					if (UserPreferences.Instance.EntrySheetDateSkip)
					{
						TimeEntryEntryTabView.FocusEntryGrid();
					}
					else
					{
						TimeEntryEntryTabView.FocusSheetDate();
					}
				}
			}
			else
			{
				TimeEntryEntryTabView.FocusEntryGrid(timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.SheetEntryKey);
			}
		}

		/// <summary>
		/// Writes the current staff and date into linkInfo, for SetupDefaults to read back later.
		/// </summary>
		public void GetLinkInfo(TimeExpenseEntryLinkInfo linkInfo)
		{
			linkInfo.TimeExpenseControlLinkInfo.SheetDate = SelectedSheetDate;
			if (SelectedStaffKey == null)
			{
				linkInfo.TimeExpenseControlLinkInfo.StaffKey = -1;
			}
			else
			{
				linkInfo.TimeExpenseControlLinkInfo.StaffKey = (int)SelectedStaffKey;
			}
		}

		public void RefreshButtons()
		{
			IDataService dataService = ServiceManager.CurrentDataService;

			// Print journal requires entry to be allowed in the time view and data in either the
			// time view or the expense view.
			TimeEntryEntryTabView.EnablePrintJournalButton(
				TimeEntryPresenter.TimeAndExpenseEntryView.AllowEntry &&
				(TimeEntryPresenter.TimeAndExpenseEntryView.HasData || ExpenseEntryPresenter.TimeAndExpenseEntryView.HasData));

			// The WIP transfer button is shown only to users with the WIP transfer privilege.
			TimeEntryEntryTabView.WipTransferButtonVisible = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPTrans);

			RefreshCompTimeButton(dataService);
		}

		private void RefreshCompTimeButton(IDataService dataService)
		{
			// Visible only when staff management is licensed and the scalar Active of the benefit
			// with type key 1 is true; a null result counts as false.
			if (dataService.License.IsStaffManagementEnabled)
			{
				bool? hasComptime = (bool?)dataService.QueryScalar(
					Entities.Benefit.Restrict(Fields.BenefitTypeKey == 1).DropAllBut(Fields.Active));

				TimeEntryEntryTabView.CompTimeVisible = hasComptime != null && (bool)hasComptime;
			}
			else
			{
				TimeEntryEntryTabView.CompTimeVisible = false;
			}

			// This security check is because the comp time button launches the benefit screen
			// If we show benefits in the time sheet we should add a privilege to control the visibility of the comp time button
			if (TimeEntryEntryTabView.CompTimeVisible)
			{
				if (SelectedStaffKey != null)
				{
					// Limits staff benefit rows to what the user may view: the self privilege for
					// their own staff, or the office-scoped privileges for others, with the office
					// rule turned into a staff key subquery.
					Expression benefitSecurityRestriction = Tables.Staff.OfficeSecurityForSelfAndOthersRestriction(
						dataService,
						Privileges.CSP_Data_Staff_Benefits_View_Self,
						Fields.StaffKey,
						Privileges.CSP_Data_Staff_Benefits_View_Others_MOSS,
						Privileges.CSP_Data_Staff_Benefits_View_Others_MOSO,
						Fields.OfficeKey,
						officeRestriction => Fields.StaffKey.In(Entities.Staff.Restrict(officeRestriction).DropAllBut(Fields.StaffKey)));

					bool? staff_active = (bool?)dataService.QueryScalar(
						Entities.StaffBenefit
							.Join(Entities.Benefit.Restrict(Fields.BenefitTypeKey == 1).DropAllBut(Fields.BenefitKey), Fields.BenefitKey)
							.Restrict(Fields.StaffKey == SelectedStaffKey.Value)
							.Restrict(benefitSecurityRestriction)
							.DropAllBut(Fields.Active));

					// Enabled also needs the comp time privilege and an active staff benefit of
					// that type for the selected staff; a null scalar counts as inactive.
					TimeEntryEntryTabView.CompTimeEnabled = 
						ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_CompTime) &&
						dataService.License.IsStaffManagementEnabled && staff_active != null && (bool)staff_active;
				}
				else
				{
					TimeEntryEntryTabView.CompTimeEnabled = false;
				}
			}
			else
			{
				TimeEntryEntryTabView.CompTimeEnabled = false;
			}
		}

		public void RefreshStaffSheets()
		{
			RefreshStaffSheets(SelectedSheetDate, true);
		}

		public void RefreshStaffSheets(DateTime? selectedDate, bool forceRefresh)
		{
			// There is nothing to draw without authorization or a selected staff.
			if ((ServiceManager.TryGetCurrentAuthorization == null) || (SelectedStaffKey == null))
			{
				return;
			}

			int month;
			int year;
			if (selectedDate != null)
			{
				month = selectedDate.Value.Month;
				year = selectedDate.Value.Year;
			}
			else
			{
				DateTime now = DateTime.Today;
				month = now.Month;
				year = now.Year;
			}

			// Example: if the user moves from 5 March to 20 March without forcing, the month is
			// still 3 and nothing is redrawn.
			if (forceRefresh || month != _currentMonth)
			{
				_currentMonth = month;

				DateTime currentMonthDate = new DateTime(year, month, 1);
				// Example: March 2024 starts on a Friday (DayOfWeek 5), so startDate is Sunday 25
				// February. endDate is 31 March plus 7 minus 1 for Monday 1 April, which gives
				// Saturday 6 April. The grid thus spans whole Sunday-to-Saturday weeks; if the
				// next month starts on a Sunday, the grid gets a full extra week.
				DateTime startDate = currentMonthDate.AddDays(-((int)currentMonthDate.DayOfWeek));
				DateTime endDate = new DateTime(year, month, 1).AddMonths(1).AddDays(-1);
				endDate = endDate.AddDays(7 - (int)(new DateTime(year, month, 1).AddMonths(1).DayOfWeek));

				int sheetIndex = 0;

				FieldReference totalHoursFr = new FieldReference("hours");
				FieldReference totalUnitsFr = new FieldReference("quantity");

				// Totals are sorted ascending by sheet_date, so the day loop can walk them with a
				// single cursor.
				var totals = new DataView(
					LoadSheetSummary((int)SelectedStaffKey, startDate, endDate, totalHoursFr, totalUnitsFr),
					string.Empty,
					Common.StringFormatter.Format("{0} ASC", new String[] { "sheet_date" }),
					DataViewRowState.CurrentRows);

				// Advance to the first row, if present
				var row = default(DataRowView);

				if (totals.Count > 0)
				{
					row = totals[sheetIndex++];
				}

				// Merge walk: each day is compared with the current row. On a match the day is
				// highlighted with its hours and units and the cursor moves on; otherwise the day
				// is cleared. Rows are one per date inside the range, so each row matches exactly
				// one day.
				for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
				{
					if (row != null && date == (DateTime)row["sheet_date"])
					{
						var totalHours = row[totalHoursFr.Name] as decimal?;
						var totalUnits = row[totalUnitsFr.Name] as decimal?;

						_timeEntryEntryTabView.HighlightDate(date, true, totalHours, totalUnits);

						if (sheetIndex < totals.Count)
						{
							row = totals[sheetIndex++];
						}
					}
					else
					{
						_timeEntryEntryTabView.HighlightDate(date, false, null, null);
					}
				}
			}
		}

		/// <summary>
		/// Returns one row per sheet date in the range for one staff member, with two sums of
		/// Units: hours from time-method activities and units from expense-method activities. The
		/// staff key and date range are passed as varying values.
		/// </summary>
		private static DataTable LoadSheetSummary(int staffKey, DateTime lowerSheetDate, DateTime upperSheetDate, FieldReference totalHours, FieldReference totalUnits)
		{
			IDataService dataService = ServiceManager.CurrentDataService;
			// A disconnected database types its entries RemoteStandard or ExportedRemoteStandard,
			// the values Expense and ReimbursableExpense share; otherwise entries are Standard
			// (TimeEntry). Hours and units are split by the activity method, and rows of the other
			// method add zero.
			Expression sheetEntryTypeRestriction =
				dataService.Authorization.IsDisconnectedDatabase()
					? Fields.SheetEntryTypeKey.In(SheetEntryType.Expense, SheetEntryType.ReimbursableExpense)
					: Fields.SheetEntryTypeKey == SheetEntryType.TimeEntry;

			// Query the summary information

			return
				dataService.QueryTable(
					Expression.Constant(
						new PhysicalTableReference(Entities.SheetEntry.Name)
							.Restrict(Fields.StaffKey == Expression.Varying(staffKey) &
											  sheetEntryTypeRestriction &
											  Expression.Varying(Fields.SheetDate >= lowerSheetDate & Fields.SheetDate <= upperSheetDate))
							.DropAllBut(Fields.SheetDate, Fields.Units, Fields.ActivityActivityMethodKey)
							.SummarizeBy(
								new[] { Fields.SheetDate },
								totalHours.DefinedAs(
									Expression.Sum(
										Expression.Case(Fields.ActivityActivityMethodKey == ActivityMethod.Time, Fields.Units, new Expression[] { true, 0 }))),
								totalUnits.DefinedAs(
									Expression.Sum(
										Expression.Case(Fields.ActivityActivityMethodKey == ActivityMethod.Expense, Fields.Units, new Expression[] { true, 0 }))))));
		}

		/// <summary>
		/// True only for a non-negative key of an active staff member the user may see. For their
		/// own staff the user needs the view-for-self role. For others they need the MOSS role and,
		/// when the MOSO role yields an office restriction, the staff must be in an allowed office.
		/// </summary>
		private static bool ValidateDefaultStaff(IDataService dataService, int staffKey)
		{
			if (staffKey >= 0)
			{
				PrivilegesBase currentUserPriv = dataService.Authorization.Privileges;

				// Establish the core query expression, we will check access under the restrictions...
				Expression rowMustExist = Entities.Staff.Restrict(Fields.StaffKey == staffKey & Fields.StaffStatusKey == StaffStatus.Active);

				// Gain access depending on who it is for!
				if (staffKey == dataService.Authorization.StaffKey)
				{
					if (!currentUserPriv.HasRole(Privileges.CSP_Data_TEEntry_View_ForSelf)) return false;
				}
				else if (!currentUserPriv.HasRole(Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS))
				{
					return false;
				}
				else
				{
					Expression officeSecurityRestriction = Tables.Staff.OfficeSecurityRestriction(dataService, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO, Fields.OfficeKey, null);

					// The object cast compares the reference with null without calling any ==
					// operator on Expression; null means no office limit is added.
					if ((object)officeSecurityRestriction != null)
					{
						rowMustExist = rowMustExist.Restrict(officeSecurityRestriction);
					}
				}

				// The staff row must exist under every restriction built above, so an inactive or
				// out-of-office staff member fails here.
				if (!dataService.Exists(rowMustExist))
				{
					return false;
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Launches the journal.
		/// </summary>
		/// <param name="sheetDate">The sheet date.</param>
		/// <param name="staffKey">The staff key.</param>
		public void LaunchJournal(DateTime? sheetDate, int? staffKey)
		{
			// The parameters only gate the call; AddReportRequest builds the request from the
			// current properties.
			if (sheetDate != null && staffKey != null)
			{
				ReportRequestBuilder.DisplayReportPreviewerForScreen(
					TimeEntryEntryTabView, 
					Tables.ReportDefinition.TimeExpenseJournalGuid, 
					TimeEntryEntryTabView.PrintJournalManager.SelectedReportKey, 
					AddReportRequest);
			}
		}

		/// <summary>
		/// Callback passed to the report previewer; it fills the journal request for the current
		/// staff and sheet date.
		/// </summary>
		private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
		{
			ICommonDataService dataService = DataService;

			//Use current date by default if the control is not displaying a date.
			DateTime selectedSheetDate = SelectedSheetDate ?? DateTime.Today;

			//Use authorization staff key by default if the control is not displaying a staff.
			int sheetEntryStaffKey = SelectedStaffKey ?? dataService.Authorization.StaffKey;

			DateTime minimumSheetDate = selectedSheetDate;
			DateTime maximumSheetDate = selectedSheetDate;
			FieldReference sheetMinDateFr = new FieldReference("minimum");
			FieldReference sheetMaxDateFr = new FieldReference("maximum");

			// Earliest and latest entry dates among time and expense entries on this sheet form
			// the report's date range; with no entries, the range is the sheet date alone.
			Expression minMaxCommand =
				Entities.SheetEntry
					.Restrict(
						Fields.StaffKey == sheetEntryStaffKey &
						Fields.SheetDate == selectedSheetDate &
						Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry, SheetEntryType.Expense) &
						Fields.EntryDate.IsNotNull())
					.SummarizeBy(
						sheetMaxDateFr.DefinedAs(Expression.Max(Fields.EntryDate)),
						sheetMinDateFr.DefinedAs(Expression.Min(Fields.EntryDate)));

			DataRow r = dataService.QueryRow(minMaxCommand);


			if (r != null && !r.IsNull(sheetMinDateFr.Name))
			{
				// Min and Max come from one summarized row. The query returns that row even when
				// no entry matches, with both null, so they are read only when Min holds a date.
				minimumSheetDate = (DateTime)r[sheetMinDateFr.Name];
				maximumSheetDate = (DateTime)r[sheetMaxDateFr.Name];
			}

			Variables.Data.UserReportOptions dateOption = TimeEntryEntryTabView.PrintJournalManager.GetReportOptions(minimumSheetDate, maximumSheetDate);

			//Overwrite Actual Report Date to current selected Sheet Date
			dateOption.ReportDate = selectedSheetDate;

			var sourceData = new ReportSourceData();

			// Unless the preference shows billed entries, the billed key is filtered to 0.
			if (!UserPreferences.Instance.DisplayBilledEntries)
			{
				sourceData.AddFilterForKey("Sheet Entry billed(Sheet Entry)", 0);
			}

			// Staff and sheet date filters use the same defaults as the range query, so the report
			// matches the range it was given.
			sourceData.AddFilterForKey("Key(Sheet Entry staff(Sheet Entry))", sheetEntryStaffKey);
			sourceData.AddFilterForDate("Sheet Entry sheet date(Sheet Entry)", selectedSheetDate);

			TimeEntryEntryTabView.PrintJournalManager.AddReportRequest(reportFormat, reportRequests, sourceData, dateOption);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Shared by both presenters. Each update refreshes the print button, the other buttons and
		/// the calendar before any focus handling.
		/// </summary>
		private void Presenter_DataUpdated(object sender, DataUpdatedEventArgs e)
		{
			TimeEntryEntryTabView.UpdatePrintJournalButton();
			RefreshButtons();
			RefreshStaffSheets();

			// Ignoring the refreshdata only, to allow setting all sheet entry grid to readonly
			// appropiately when switching between view all to detail on staff picker
			if (e.RefreshDataOnly) return;

			// Set the default focus for when view loads
			if (_linkInfo != null)
			{
				// Example: the first full update from the time presenter uses the saved link and
				// sets its flag, and a second update from it uses default focus. When the expense
				// presenter has also used the link, _linkInfo is cleared and every later update
				// uses default focus.
				if (sender is TimeEntryPresenter && !_linkInfoForEntry)
				{
					SetDefaultFocus(_linkInfo);
					_linkInfoForEntry = true;
				}
				else if (sender is ExpenseEntryPresenter && !_linkInfoForExpense)
				{
					SetDefaultFocus(_linkInfo);
					_linkInfoForExpense = true;
				}
				else
				{
					SetDefaultFocus(null);
				}

				if (_linkInfoForExpense && _linkInfoForEntry)
				{
					_linkInfo = null;
				}
			}
			else
			{
				SetDefaultFocus(null);
			}
		}

		#endregion
	}
}
