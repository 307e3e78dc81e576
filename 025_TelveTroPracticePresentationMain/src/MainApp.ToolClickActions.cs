/*
 * Turns a toolbar or menu tool key into the matching action of the main window. PerformClick first
 * offers the key to _menuTools, then to ScreenContainerPanelNavigationHistoryUpdater, and only
 * then to its own switch. Most cases hand a screen type and a link-info object to
 * _screenContainerPanel.DoLink, while others open modal dialogs, call server operations or forward
 * to helper methods of this class. A key that no case matches falls to the default branch, which
 * shows a feature-not-available prompt. Some cases call PerformClick again with another key, so
 * that key goes back through the same chain.
 */
#region Using Directives

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Office;
using TelveTro.Common.Office.Excel;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Shell;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.CSConnectMui;
using TelveTro.Common.Settings;

using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.ChangePeriod;
using TelveTro.Practice;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.File;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Settings;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using Microsoft.Win32;

using CyvaVio.Authenticator.Desktop;


#endregion

namespace TelveTro.Practice.Presentation.Main
{
	#region Documentation

	/// ***************************************************************************
	/// 
	///		Main entrypoint for the application.
	/// 
	/// ***************************************************************************

	#endregion

	#region Class Definition

	public sealed partial class MainApp : MainForm, IToolBarsProvider
	{
		#region Methods

		#region Action Methods

		/// <summary>
		/// Performs a ToolClick on a specified toolbar key
		/// </summary>
		/// <param name="toolKey">The key of the tool</param>
		private void PerformClick(string toolKey)
		{
			// _menuTools gets the first chance at every key. When it reports the click as handled
			// by returning true, nothing below runs, so a key it claims never reaches the switch.
			if (_menuTools.PerformClick(toolKey, this))
			{
				return;
			}

			// Keys for which the navigation history updater reports an action end here, and this
			// method does nothing more for them. Such keys must not also be given a case below,
			// because that case would never be reached.
			if (ScreenContainerPanelNavigationHistoryUpdater.HasToolKeyAction(toolKey))
			{
				return;
			}

			// Keys are matched exactly and are case-sensitive. A key with no case falls through to
			// default, so a new tool needs a case here, or it must be claimed by one of the two
			// checks above.
			switch (toolKey)
			{
			#region GC
				// Forces a full collection and then waits for pending finalizers to finish before
				// writing the log entry. Objects released only by those finalizers stay in memory
				// until a later collection runs.
				case "GC":
					GC.Collect();
					GC.WaitForPendingFinalizers();
					Logger.Info("GC.Collect Invoked from Main App ToolBar");
					break;
			#endregion

			#region File
				case "FileConnect":
					LaunchCSConnect();
					break;

				case "FileRestore":
					LaunchRestoreFirm();
					break;

				case "FileBackup":
					LaunchBackupFirm();
					break;

				case "FileDelete":
					LaunchDeleteFirm();
					break;

				case "FileNewFirm":
					LaunchNewFirm();
					break;

				case "FileOpen":
					LaunchOpenFirm();
					break;

				case "FileClose":
					// Closes the firm that is currently open. FileImportTimeEntryData further down
					// makes the same call before it runs its import.
					CloseOpenFirm(true);
					break;

				case "FileExportClients":
					// A null link info passes no extra data to the export screen. Only the screen
					// type picks what is shown.
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.File.Export.Client.ExportClientScreen), null);
					break;
				// This export runs as a static call with the main form as owner. It does not go
				// through the screen container.
				case "ToolsRemoteEntryExport":
					RemoteEntrySetupPresenter.ExportRemoteEntryTime(this);
					break;

				case "FileExportCustomFormats":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.File.Export.Report.ExportReportScreen), null);
					break;

				case "FileExportStaff":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.File.Export.Staff.ExportStaffScreen), null);
					break;

				case "FileExportContacts":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport.ContactExportScreen), null);
					break;

				case "FileExportGLtoCSA":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.File.Export.GL.ExportGLEntryScreen), null);
					break;
	
				case "FileExportToSolbenor":
					ExportToSolbenorManager.Start();
					break;
				
				case "FileImportCustomFormats":
					{
						// The using block disposes the modal form once ShowDialog returns.
						// WinForms hides a form shown with ShowDialog when it closes but does not
						// dispose it.
						using (TelveTro.Practice.Presentation.File.Import.Report.ImportReportForm irf = new TelveTro.Practice.Presentation.File.Import.Report.ImportReportForm())
						{
							irf.ShowDialog(this);
						}
						break;
					}

				case "FilePrint":
					HandleFilePrint();
					break;

				case "FilePrintReports":
					HandleFilePrintReports();
					break;

				case "FilePrintLabelsLetters":
					HandleFilePrintLabelsLetters();
					break;

				case "FilePrintInvoicesStatements":
					// Unlike the other export links, this screen gets a fresh
					// PrintInvoiceStatementLinkInfo on each click rather than null.
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.File.PrintInvoiceStatementScreen), new TelveTro.Practice.Presentation.File.PrintInvoiceStatementLinkInfo());
					break;

				case "FileExit":
					// Closes the main form. Any FormClosing handler on the form can still cancel
					// the close.
					Close();
					break;
			#endregion

			#region Edit
				case "EditCopy":
					// The edit cases differ only in the verb string passed on.
					// ManageEditMenuFunctions decides what that verb does for the active control.
					ManageEditMenuFunctions("Copy");
					break;

				case "EditCut":
					ManageEditMenuFunctions("Cut");
					break;

				case "EditPaste":
					ManageEditMenuFunctions("Paste");
					break;
				
				case "EditUndo":
					ManageEditMenuFunctions("Undo");
					break;

				case "EditSpelling":
					{
						// The as-cast yields null when the current screen does not derive from
						// ApplicationScreenBase. Spell check is then silently skipped.
						ApplicationScreenBase screen = _screenContainerPanel.CurrentScreen as ApplicationScreenBase;
						if (screen != null)
						{
							screen.SpellCheck();
						}
					}
					break;

				case "EditCustomFieldview":
					// The manager holds at most one active custom field view. When none is active,
					// this case does nothing.
					TelveTro.Common.CustomFieldview.CustomFieldview cfv = TelveTro.Common.CustomFieldview.CustomFieldviewManager.Instance.ActiveControl;
					if (cfv != null)
					{
						cfv.ShowEdit();
					}
					break;
			#endregion

			#region Actions
				case "ActionsSyncDatasharing":
					PerformDatasharing();
					break;

				case "ActionsSyncOutlookContacts":
					// Both sync cases pass true to PerformContactSync.
					PerformContactSync(true);
					break;

				case "ActionsSyncDatasharingAndContacts":
					// In the combined case, contact sync runs to completion before data sharing
					// starts.
					PerformContactSync(true);
					PerformDatasharing();
					break;

				case "ViewGoToFavoriteScreen":
					LoadStartupWindow(true);
					break;
				case "ViewOutlookMail":
					// Each view case catches only OutlookComWrapperException and shows it in
					// OutlookErrorForm owned by the main window. Any other exception propagates
					// out of PerformClick.
					try
					{
						OutlookManager.Instance.ShowOutlookInbox();
					}
					catch (OutlookComWrapperException exception)
					{
						OutlookErrorForm.Show(this, exception);
					}
					break;
				case "ViewOutlookCalendar":
					try
					{
						OutlookManager.Instance.ShowOutlookCalendar();
					}
					catch (OutlookComWrapperException exception)
					{
						OutlookErrorForm.Show(this, exception);
					}
					break;
				case "ViewOutlookTasks":
					try
					{
						OutlookManager.Instance.ShowOutlookTasks();
					}
					catch (OutlookComWrapperException exception)
					{
						OutlookErrorForm.Show(this, exception);
					}
					break;
				case "ViewOutlookContacts":
					try
					{
						OutlookManager.Instance.ShowOutlookContacts();
					}
					catch (OutlookComWrapperException exception)
					{
						OutlookErrorForm.Show(this, exception);
					}
					break;

				case "ViewListPane_Left":
					// Each of the four list pane keys maps to one DockStyle edge. For example,
					// ViewListPane_Right passes DockStyle.Right.
					DockListPaneAtNewPosition(DockStyle.Left);
					break;
				
				case "ViewListPane_Right":
					DockListPaneAtNewPosition(DockStyle.Right);
					break;
				
				case "ViewListPane_Top":
					DockListPaneAtNewPosition(DockStyle.Top);
					break;
				
				case "ViewListPane_Bottom":
					DockListPaneAtNewPosition(DockStyle.Bottom);
					break;

				case "ViewNavigator":
				{
					// The cast throws InvalidCastException if the tool registered under this key
					// is not a StateButtonTool.
					var ultraTool = (StateButtonTool)_menuUltraToolbarsManager.Tools[toolKey];
					// Visibility is the inverse of the tool's Checked value. For example, Checked
					// true gives navigatorVisible false, so the navigator is hidden.
					bool navigatorVisible = !ultraTool.Checked;
					ToggleNavigatorVisibility(navigatorVisible);
				}
					break;

				case "ActionsTimeExpenseEntry":
					// Both conditions must hold. The && short-circuits, so
					// ValidateActiveStaffLimit is not called for a user without the time and
					// expense entry role.
					if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_TEEntry) &&
						TimeExpenseEntryLinkInfo.ValidateActiveStaffLimit())
					{
						_screenContainerPanel.DoLink(typeof(TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeAndExpenseEntryScreen), new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeExpenseEntryLinkInfo());
					}
					break;

				case "ActionsChangePeriods":
					// The using block disposes the dialog after the explicit Close.
					using (ChangePeriodForm cpf = new ChangePeriodForm())
					{
						//refresh the firm period settings if the ActiveAccPeriod changed
						if (cpf.ShowDialog(this) == DialogResult.OK)
							FirmSettings.Refresh(ServiceManager.CurrentDataService);

						cpf.Close();
					}
					break;

				case "ActionsAdd":
				{
					// The drop-down button's Tag is read as a tool key. A null Tag, or a Tag that
					// is not a string, becomes null through the as-cast and triggers the fallback
					// below.
					string toolToClick = _addInteractionsUltraDropDownButton.Tag as string;
					if(toolToClick == null)
					{
						// Falls back to the first enabled add tool that FindFirstEnabledAddButton
						// returns.
						toolToClick = FindFirstEnabledAddButton();
					}
					// If neither source yields a key, the click does nothing.
					if(string.IsNullOrEmpty(toolToClick) == false)
					{
						// Re-enters PerformClick with the chosen key. For example, a Tag of
						// ActionsAddNote reaches the ActionsAddNote case below, after _menuTools
						// and the history updater have had their chance at that key.
						PerformClick(toolToClick);
					}				
				}
				break;
				
				case "ActionsAddNote":
					// Every ActionsAdd* case calls UpdateInteractionAddButton with its own key
					// before opening its editor.
					UpdateInteractionAddButton(toolKey);
					// The current screen is passed as IAddOnTheFlyData, which is null when the
					// screen does not implement that interface. The empty string is passed as the
					// third argument.
					InteractionSetupScreen.AddOnTheFly(this, InteractionType.Note, string.Empty, _screenContainerPanel.CurrentScreen as IAddOnTheFlyData);
					break;
				
				case "ActionsAddPhoneCall":
					UpdateInteractionAddButton(toolKey);
					InteractionSetupScreen.AddOnTheFly(this, InteractionType.PhoneCall, string.Empty, _screenContainerPanel.CurrentScreen as IAddOnTheFlyData);
					break;
				
				case "ActionsAddPhoneMessage":
					UpdateInteractionAddButton(toolKey);
					InteractionSetupScreen.AddOnTheFly(this, InteractionType.PhoneMessage, string.Empty, _screenContainerPanel.CurrentScreen as IAddOnTheFlyData);
					break;
				
				case "ActionsAddScheduledPhoneCall":
					UpdateInteractionAddButton(toolKey);
					// Scheduled item cases share one pattern. The presenter opens the item with
					// the current screen as add-on-the-fly data. Its return value, the item type
					// and the current screen then go to NotifyIToolBarActionScreens.
					NotifyIToolBarActionScreens(ScheduledPhoneCallPresenter.OpenScheduledPhoneCall(this, 
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.ScheduledPhoneCall, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddScheduledBenefit":
					UpdateInteractionAddButton(toolKey);
					NotifyIToolBarActionScreens(ScheduledBenefitPresenter.OpenScheduledBenefit(this, 
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.ScheduledBenefit, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddMeeting":
					UpdateInteractionAddButton(toolKey);
					NotifyIToolBarActionScreens(MeetingPresenter.OpenMeeting(this, 
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.Meeting, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddToDo":
					UpdateInteractionAddButton(toolKey);
					NotifyIToolBarActionScreens(ToDoPresenter.OpenToDo(this,
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.ToDo, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddProject":
					UpdateInteractionAddButton(toolKey);
					// Projects follow the same pattern as the scheduled items, but the opener is
					// ProjectSetupForm rather than a presenter.
					NotifyIToolBarActionScreens(ProjectSetupForm.OpenProject(this,
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.Project, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddEducationCourse":
					UpdateInteractionAddButton(toolKey);
					NotifyIToolBarActionScreens(EducationCoursePresenter.OpenEducationCourse(this,
						new OpenScheduleItemArgs()
						{
							AddOnTheFlyData = _screenContainerPanel.CurrentScreen as IAddOnTheFlyData
						}), ScheduleItemType.EducationCourse, _screenContainerPanel.CurrentScreen);
					break;
				
				case "ActionsAddEmail":
					UpdateInteractionAddButton(toolKey);
					// Email uses the same InteractionSetupScreen.AddOnTheFly path as notes and
					// phone entries, with InteractionType.Email.
					InteractionSetupScreen.AddOnTheFly(this, InteractionType.Email, string.Empty, _screenContainerPanel.CurrentScreen as IAddOnTheFlyData);
					break;
				
				case "ActionsAddOutlookAppointment":
					UpdateInteractionAddButton(toolKey);
					// Appointment and task creation go through dialog helpers of this class. No
					// add-on-the-fly data is passed to them.
					CreateNewOutlookAppointmentDialog();
					break;

				case "ActionsAddOutlookTask":
					UpdateInteractionAddButton(toolKey);
					CreateNewOutlookTasksDialog();
					break;

			#endregion			

			#region Setup

				#region Firm
				case "ActionsVatPeriods":
					// Every setup case creates a new SetupLinkInfo per click, so no link state is
					// shared between navigations.
					_screenContainerPanel.DoLink(typeof(GarrirelVatPeriodsSetupScreen), new SetupLinkInfo());
					break;
				case "SetupFirm":
					_screenContainerPanel.DoLink(typeof(FirmSetupScreen), new SetupLinkInfo());
					break;
				case "SetupActivities":
					_screenContainerPanel.DoLink(typeof(ActivitySetupScreen), new SetupLinkInfo());
					break;
				case "SetupClients":
					_screenContainerPanel.DoLink(typeof(ClientSetupScreen), new SetupLinkInfo());
					break;
				case "SetupOffices":
					_screenContainerPanel.DoLink(typeof(OfficeSetupScreen), new SetupLinkInfo());
					break;
				case "SetupSecurityGroups":
					_screenContainerPanel.DoLink(typeof(SecurityGroupSetupScreen), new SetupLinkInfo());
					break;

					#region Firm Groupings
				case "SetupGroupingsStaffDepartments":
					_screenContainerPanel.DoLink(typeof(StaffDepartmentSetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsStaffLevels":
					_screenContainerPanel.DoLink(typeof(StaffLevelSetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsStaffSkillAreas":
					_screenContainerPanel.DoLink(typeof(StaffSkillAreaSetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsStaffSkillRatings":
					_screenContainerPanel.DoLink(typeof(StaffSkillRatingSetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsActivitiesCategories":
					_screenContainerPanel.DoLink(typeof(ActivityCategorySetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsClientsEntities":
					_screenContainerPanel.DoLink(typeof(ClientEntitySetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsCalendarCategories":
					_screenContainerPanel.DoLink(typeof(CalendarCategorySetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsContactsCategories":
					_screenContainerPanel.DoLink(typeof(ContactCategorySetupScreen), new SetupLinkInfo());
					break;
				case "SetupGroupingsEngagementsCategories":
					_screenContainerPanel.DoLink(typeof(EngagementCategorySetupScreen), new SetupLinkInfo());
					break;
				case "SetupStaffRateDescriptions":
					_screenContainerPanel.DoLink(typeof(StaffRateDescriptionSetupScreen), new SetupLinkInfo());
					break;
				case "SetupRecurringBillDescriptions":
					_screenContainerPanel.DoLink(typeof(RecurringBillDescriptionSetupScreen), new SetupLinkInfo());
					break;
				case "SetupTrackingDescriptions":
					_screenContainerPanel.DoLink(typeof(TrackingDescriptionSetupScreen), new SetupLinkInfo());
					break;
				case "SetupClientRetentionReferralSources":
					_screenContainerPanel.DoLink(typeof(ReferralSourceSetupScreen), new SetupLinkInfo());
					break;
				case "SetupClientRetentionWonReasons":
					_screenContainerPanel.DoLink(typeof(WonReasonSetupScreen), new SetupLinkInfo());
					break;
				case "SetupClientRetentionLostReasons":
					_screenContainerPanel.DoLink(typeof(LostReasonSetupScreen), new SetupLinkInfo());
					break;
				case "SetupClientRetentionLostTo":
					_screenContainerPanel.DoLink(typeof(LostToSetupScreen), new SetupLinkInfo());
					break;
				case "SetupServiceCharges":
					_screenContainerPanel.DoLink(typeof(ServiceChargesSetupScreen), new SetupLinkInfo());
					break;
				case "SetupStaff":
					_screenContainerPanel.DoLink(typeof(StaffSetupScreen), new SetupLinkInfo());
					break;
				#endregion Firm Groupings

				case "SetupNoteCustomFields":
					_screenContainerPanel.DoLink(typeof(NoteCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupPhoneCallCustomFields":
					_screenContainerPanel.DoLink(typeof(PhoneCallCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupPhoneMessageCustomFields":
					_screenContainerPanel.DoLink(typeof(PhoneMessageCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupScheduleBenefitCustomFields":
					_screenContainerPanel.DoLink(typeof(ScheduleBenefitCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupEducationCourseCustomFields":
					_screenContainerPanel.DoLink(typeof(EducationCourseCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupScheduledPhoneCallCustomFields":
					_screenContainerPanel.DoLink(typeof(ScheduledPhoneCallCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupMeetingCustomFields":
					_screenContainerPanel.DoLink(typeof(MeetingCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupToDoCustomFields":
					_screenContainerPanel.DoLink(typeof(ToDoCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupOfficeCustomFields":
					_screenContainerPanel.DoLink(typeof(OfficeCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupClientCustomFields":
					_screenContainerPanel.DoLink(typeof(ClientCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupContactCustomFields":
					_screenContainerPanel.DoLink(typeof(ContactCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupStaffCustomFields":
					_screenContainerPanel.DoLink(typeof(StaffCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupActivityCustomFields":
					_screenContainerPanel.DoLink(typeof(ActivityCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupEngagementCustomFields":
					_screenContainerPanel.DoLink(typeof(EngagementCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupProjectCustomFields":
					_screenContainerPanel.DoLink(typeof(ProjectCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupTaskCustomFields":
					_screenContainerPanel.DoLink(typeof(TaskCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupTimeExpenseCustomFields":
					_screenContainerPanel.DoLink(typeof(TimeExpenseCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupInvoiceCustomFields":
					_screenContainerPanel.DoLink(typeof(InvoiceCustomFieldSetupScreen), new SetupLinkInfo());
					break;
				case "SetupReceiptAdjustmentCustomFields":
					_screenContainerPanel.DoLink(typeof(ReceiptAdjustmentCustomFieldSetupScreen), new SetupLinkInfo());
					break;
					#endregion Firm

					#region Firm Sales Tax
				case "SetupTaxesTaxAuthorities":
					_screenContainerPanel.DoLink(typeof(TaxAuthoritySetupScreen), new SetupLinkInfo());
					break;
				case "SetupTaxesTaxAreas":
					_screenContainerPanel.DoLink(typeof(TaxAreaSetupScreen), new SetupLinkInfo());
					break;
				#endregion Firm Sales Tax

					#region Templates
				case "SetupStandardText":
					_screenContainerPanel.DoLink(typeof(StandardTextSetupScreen), new SetupLinkInfo());
					break;
					#endregion Templates

					#region System Configuration
				case "SetupSystemConfigurationFileLocations":
					// These configuration forms are created inline and shown modally, owned by the
					// main form.
					new FileLocationsSetupForm().ShowDialog(this);
					break;
				case "SetupSystemConfigurationGoFileRoomIndexMapping":
					new GoFileRoomSetupForm().ShowDialog(this);
					break;
				case "SetupSystemConfigurationOutlookPublicFolder":
					new EmailPathSetupForm().ShowDialog(this);
					break;
				case "SetupSystemConfigurationOutlookContactSynchronization":
					// Item1 tells whether the license requirements for contact synchronization are
					// met. Item2 carries the message shown when they are not.
					Tuple<bool, string> licenseRequirementMet = ContactSynchronizationSetupData.LicenseRequirementsMet;
					if (licenseRequirementMet.Item1)
					{
						new ContactSynchronizationSetupForm().ShowDialog(this);
					}
					else
					{
						// The result of this message box is not read, so OK and Cancel lead to the
						// same outcome.
						MessageBox.Show(this, licenseRequirementMet.Item2, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					}
					break;
				case "SetupSystemConfigurationRemoteTimeEntry":
					IRemoteEntrySetupView remoteSetupForm = new RemoteEntrySetupForm();
					// The presenter is constructed around the view before the view is shown
					// modally.
					RemoteEntrySetupPresenter remoteEntryPresenter = new RemoteEntrySetupPresenter(remoteSetupForm);
					remoteSetupForm.ShowDialog(this);
					break;
				case "SetupSystemConfigurationScheduledBackup":
					// Passes false to LaunchScheduledBackupFirmForm.
					LaunchScheduledBackupFirmForm(false);
					break;
					#endregion System Configuration

					#region Miscellaneous
				case "SetupTemplatesEngagements":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.EngagementTemplateScreen), new SetupLinkInfo());
					break;
				case "SetupTemplatesProjects":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.ProjectTemplateSetupScreen), new SetupLinkInfo());
					break;
				case "SetupBankAccounts":
					_screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.BankAccountSetupScreen), new SetupLinkInfo());
					break;
				case "SetupCustomFormats":
					HandleSetupCustomFormats();
					break;
				case "SetupCustomPortlets":
					// Custom portlet setup receives null link info, like the export screens.
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Portlets.Configuration.CustomPortletSetupScreen), null);
					break;
				#endregion Miscellaneous
				#endregion Setup
			#region Utilities

				case "ToolsUpdateStatistics":
					// The product name is formatted into the prompt and also used as the caption.
					// Only an OK answer starts the operation.
					DialogResult response = MessageBox.Show(this, StringFormatter.Format(MainStrings.MainApp_ToolsUpdateStatisticsPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture)), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					if (response.Equals(DialogResult.OK))
					{
						// We should display update (or similar) on a modal screen that 
						// covers the entire Practice instance and blocks user interaction
						// while the operation runs.
						ThreadTools.CallWithModalBusyIndicator((_) =>
						{
							ServiceManager.CurrentDataService.PerformServerOperation(ServerOperation.UpdateStatistics);
						}, null, FindForm(), "Updating statistics...");
					}
					break;

				case "ToolsRecalculateDashboardAmounts":
					// response is the variable declared in the ToolsUpdateStatistics case. All
					// switch sections share one declaration space, so this case only assigns it,
					// and renaming or moving that declaration affects both cases.
					response = MessageBox.Show(this, StringFormatter.Format(MainStrings.MainApp_ToolsRecalculateDashboardAmountsPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture)), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					if (response.Equals(DialogResult.OK))
					{
						// We should display update (or similar) on a modal screen that 
						// covers the entire Practice instance and blocks user interaction
						// while the operation runs.
						ThreadTools.CallWithModalBusyIndicator(delegate()
						{
							ServiceManager.CurrentDataService.PerformServerOperation(ServerOperation.RebuildClientDateCacheTable);
						});
						// The completion message is shown only after the busy-indicator call
						// returns.
						MessageBox.Show(this, MainStrings.MainApp_ToolsRecalculateDashboardAmountsComplete, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					break;

				case "ToolsSync":
					// Sync is available only when DataSharingSyncButtonVisible returns true.
					// Otherwise the key is consumed silently.
					if (DataSharingSyncButtonVisible())
					{
						// Holding Shift while clicking opens the debug dialog instead of running a
						// sync.
						if (Control.ModifierKeys.HasFlag(Keys.Shift))
						{
							DatasharingSync.ShowDebugDialog(this);
						}
						else
						{
							// The wait cursor covers both the sync and the screen refresh. The
							// default cursor is restored only after both have completed.
							Cursor = Cursors.WaitCursor;
							new DatasharingSync(false).Sync(this);
							// Reloads the current screen so that it shows data changed by the
							// sync.
							RefreshCurrentScreen();
							Cursor = Cursors.Default;
						}
					}
					break;
			#endregion

			#region Help

				case "HelpTopics":
					ZenlelixHelp.Default.RequestHelp();
					break;

				case "HelpHomePage":
					// Help pages open in the embedded WebBrowserScreen. The tool's own caption,
					// with accelerators removed by AvailableStartupWindow.RemoveAccelerators, is
					// passed as the page's title.
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						TelveTro.Common.Controls.Web.WebBrowserPageAddresses.Instance.TelveTroHomePage,
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpSupport":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						TelveTro.Common.Controls.Web.WebBrowserPageAddresses.Instance.ProductSupportAndServices,
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;
				case "HelpAskSupportViaEmail":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						TelveTro.Common.Controls.Web.WebBrowserPageAddresses.Instance.ContactSupportViaWeb,
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;
				case "HelpKB":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						new TelveTro.Common.Controls.Web.WebBrowserPage("Knowledgebase", "http://www.vendor.example/redir.asp?page=supportportalPracManknowledgebase", TelveTro.Common.Controls.Web.WebBrowserPageType.ExternalPage),
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;
				case "HelpProductNews":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						new TelveTro.Common.Controls.Web.WebBrowserPage("Product News","http://www.vendor.example/redir.asp?page=dpanews", TelveTro.Common.Controls.Web.WebBrowserPageType.ExternalPage),
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpSendFeedback":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						new TelveTro.Common.Controls.Web.WebBrowserPage("Product News", "http://www.vendor.example/pro/redir.asp?page=contact", TelveTro.Common.Controls.Web.WebBrowserPageType.ExternalPage),
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpSoftwareUpdates":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						new TelveTro.Common.Controls.Web.WebBrowserPage("Software Updates","http://www.vendor.example/redir.asp?page=dpadvanced", TelveTro.Common.Controls.Web.WebBrowserPageType.ExternalPage),
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpSubmitTicket":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(
						new TelveTro.Common.Controls.Web.WebBrowserPage("Submit a Ticket","http://www.vendor.example/redir.asp?page=supportportal-submitaticket", TelveTro.Common.Controls.Web.WebBrowserPageType.ExternalPage),
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpAdobeReader":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(TelveTro.Common.Controls.Web.WebBrowserPageAddresses.Instance.AdobeReader,
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpFormsCS":
					_screenContainerPanel.DoLink(typeof(TelveTro.Common.Controls.Web.WebBrowserScreen),
						new TelveTro.Common.Controls.Web.WebBrowserLinkInfo(TelveTro.Common.Controls.Web.WebBrowserPageAddresses.Instance.FormsCS,
						AvailableStartupWindow.RemoveAccelerators(_menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption)));
					break;

				case "HelpBulletins":
					LaunchBulletins();
					break;
				case "HelpEmailLogFiles":
					EmailLogFiles();
					break;
				case "HelpEnableDefaultTerms":
					{
						// Reads the toggle's Checked value as it stands when the click is handled.
						// It is stored on the shared GlossaryTerms instance, so it applies
						// wherever that instance is read.
						bool enableDefaults = ((StateButtonTool)_menuUltraToolbarsManager.Tools[toolKey]).Checked;
						GlossaryTerms.Instance.UseDefaultTerms = enableDefaults;
					}
					break;
				case "GenerateOfflineTemporaryPassword":
					// The cast throws InvalidCastException if the license service returns a
					// license that is not PracticeLicenseData.
					var license = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();
					// The invariant culture keeps the firm id text the same whatever the user's
					// locale settings are.
					string firmId = license.FirmId.ToString(System.Globalization.CultureInfo.InvariantCulture);
					// The static Configure.firmId is assigned before RunPasswordGenerator is
					// called. The call itself passes no firm id.
					Configure.firmId = firmId;
					Configure.RunPasswordGenerator();
					break;

				case "HelpAbout":
					using (HelpAboutForm haf = new HelpAboutForm())
					{
						haf.ShowDialog(this);
					}
					break;
			#endregion

			#region Facile

				case "HelpSearch":
				{
					// The search text comes from the TextEntryTool registered under HelpSearch.
					var searchText = (TextEntryTool)_menuUltraToolbarsManager.Tools["HelpSearch"];
					Uri uri = GenerateUrl(searchText.Text);
					ZenlelixHelp.LaunchBrowser(uri);
					// The box is cleared after the browser is launched, so the next search starts
					// from empty text.
					searchText.Text = string.Empty;
					break;
				}

				case "HelpSearchButton":
					// The search button re-enters PerformClick with HelpSearch, so both the text
					// box and the button run the same search code.
					PerformClick("HelpSearch");
					break;
			#endregion
			
				case "FileImportData":
				{
					// The import form is not wrapped in a using block, unlike HelpAboutForm and
					// ImportReportForm.
					new Import.ImportConversionDataForm().ShowDialog(this);
				}
				break;

				case "FileImportTimeEntryData":
				{
					// The open firm is closed before the import dialog is shown. LaunchOpenFirm
					// runs after the dialog closes, whatever its result.
					CloseOpenFirm(true);
					TelveTro.Practice.Presentation.File.Import.TimeEntryData.ImportTimeEntryDataPresenter aPresenter = new TelveTro.Practice.Presentation.File.Import.TimeEntryData.ImportTimeEntryDataPresenter();
					TelveTro.Practice.Presentation.File.Import.TimeEntryData.ImportTimeEntryDataView view = new TelveTro.Practice.Presentation.File.Import.TimeEntryData.ImportTimeEntryDataView();
					// The view is assigned to the presenter before ShowDialog.
					aPresenter.ImportTimeEntryDataView = view;
					view.ShowDialog(this);
					LaunchOpenFirm();
				}
				break;				
				
				case "Timers":
					// Only one timer popup is kept, in _timersForm. It is created again once the
					// previous one has been disposed, and the new one gets the screen container
					// panel before its first ShowMiniView.
					if(_timersForm == null || _timersForm.IsDisposed)
					{
						_timersForm = new TimerPopupForm();
						_timersForm.ScreenContainerPanel = _screenContainerPanel;
						_timersForm.ShowMiniView();
					}
					// A popup that still exists but is hidden is shown again. A freshly created
					// one is already visible, so this branch is skipped for it.
					if(_timersForm.Visible == false)
					{
						_timersForm.ShowMiniView();
					}
					// In every path the popup ends up in front of other windows.
					_timersForm.BringToFront();
					break;
				
				/*Don't remove*/
				case "Spacer":
				// These group keys and the empty key are matched on purpose so that they do
				// nothing. Without these cases they would reach default and show the
				// feature-not-available prompt.
				case "Actions":
				case "Setup":
				case "":
					break;

				default:
					// A key that is a well-formed absolute URI triggers a general help request.
					// The URI itself is not passed on.
					if((string.IsNullOrEmpty(toolKey) == false) && Uri.IsWellFormedUriString(toolKey, UriKind.Absolute))
					{
						ZenlelixHelp.Default.RequestHelp();
						break;
					}
					string toolCaption = null;
					if (_menuUltraToolbarsManager.Tools.Exists(toolKey))
					{
						// The caption loses every ampersand. For example, "&Reports" becomes
						// "Reports". When no tool exists under the key, toolCaption stays null.
						toolCaption = _menuUltraToolbarsManager.Tools[toolKey].SharedProps.Caption.Replace("&", "");
					}
					// A non-empty caption gives the specific prompt naming the feature. A null or
					// empty one falls back to the generic prompt. The message box is owned by
					// FindForm().
					MessageBox.Show(FindForm(), string.IsNullOrEmpty(toolCaption) ? MainStrings.MainApp_FeatureNotAvailablePrompt : StringFormatter.Format(MainStrings.MainApp_SpecificFeatureNotAvailablePrompt, toolCaption), BrandManager.GetProductName(Formatter.CurrentUICulture));
					break;
			}
		}
		#endregion

		#endregion
	}

	#endregion
}
