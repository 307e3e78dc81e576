/*
 * Builds the main window's toolbar and menu tools by attaching behavior to tools looked up by
 * string key. The debug toggles copy each state button's Checked value into static flags on
 * TableModuleBase. The language items switch the application culture and then refresh the shared
 * _glossaryTerms object. Most other entries give a tool a caption delegate that pulls a custom
 * singular or plural term (Firm, Client, Staff and so on) from _glossaryTerms. The term is used
 * alone, behind a leading ampersand, or inserted into a localized MainStrings pattern through
 * StringFormatter.Format.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.XPath;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Shell;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataSharing;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Infolets;
using TelveTro.Common.Security;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation.Main.ToolActions;
using TelveTro.Practice.Presentation.View;
using TelveTro.Common.Portlets;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.Common.CSConnectMui;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.DataService;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.File;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Billing;
using System.Xml.Serialization;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Main
{
	public sealed partial class MainApp : MainForm, IToolBarsProvider
	{
		#region Nested type: Tools

		private partial class Tools : ToolBarBuilder<MainApp>
		{
			/// <summary>
			/// Registers per-tool behavior. Captions are passed as delegates rather than fixed
			/// strings, so each glossary lookup happens whenever the builder calls the delegate.
			/// The tools collection passed in is captured by the state-button callbacks, which
			/// index it with the same key the tool was registered under.
			/// </summary>
			protected override void Build(ToolsCollectionBase tools)
			{
				// Runs before the button enters its new state and reads Checked back from the
				// collection by key. The value lands in a static property, so it reaches every
				// user of TableModuleBase, not just the current screen. The callback's argument is
				// not used.
				GetTool("DebugForceColumnErrors")
					.BeforeEnteredState(a => { TableModuleBase.ForceColumnError = ((StateButtonTool)tools["DebugForceColumnErrors"]).Checked; });

				// Row-level counterpart of the column toggle above, with the same static, shared
				// effect through TableModuleBase.ForceRowError.
				GetTool("DebugForceRowErrors")
					.BeforeEnteredState(a => { TableModuleBase.ForceRowError = ((StateButtonTool)tools["DebugForceRowErrors"]).Checked; });

				// Hands the state button itself to SimpleActions.ShowResourceNames, leaving that
				// helper to interpret its state. The mainApp argument is not used here.
				GetTool("DebugShowResourceNames")
					.BeforeEnteredState(mainApp => SimpleActions.ShowResourceNames((StateButtonTool)tools["DebugShowResourceNames"]));

				// Each language entry passes a culture name (en-GB here, then en-US, fr-CA and
				// he-IL below) to ChangeLanguage on the MainApp instance given to the callback,
				// then refreshes the glossary.
				GetTool("FileLanguageEnglishUK")
					.BeforeEnteredState(mainApp =>
					{
						mainApp.ChangeLanguage("en-GB");
						// Comes after ChangeLanguage, so the glossary is reloaded once the new
						// culture is already in place rather than before the switch.
						_glossaryTerms.Refresh();
					});

				GetTool("FileLanguageEnglishUS")
					.BeforeEnteredState(mainApp =>
					{
						mainApp.ChangeLanguage("en-US");
						_glossaryTerms.Refresh();
					});

				GetTool("FileLanguageFrenchCA")
					.BeforeEnteredState(mainApp =>
					{
						mainApp.ChangeLanguage("fr-CA");
						_glossaryTerms.Refresh();
					});

				GetTool("FileLanguageHebrew")
					.BeforeEnteredState(mainApp =>
					{
						mainApp.ChangeLanguage("he-IL");
						_glossaryTerms.Refresh();
					});

				// The Firm singular is inserted into the MainApp_FileCloseFirmMenu pattern. If the
				// glossary renames Firm, the caption follows without a code change; the same holds
				// for the other Firm-based entries below.
				Tool("FileCloseFirm")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileCloseFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				Tool("FileDeleteFirm")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileDeleteFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				// AsMenu receives only the plural Client term, with no format pattern and no added
				// ampersand.
				Tool("FileExportClientsToExcel")
					.AsMenu(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural);

				Tool("FileExportContactsToOutlook")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileExportContactsToOutlookMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural));

				Tool("FileExportStaffToExcel")
					.AsMenu(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);

				Tool("FileNewFirm")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileNewFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				Tool("FileNewRemoteEntryFirm")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileNewRemortEntryFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				Tool("FileOpenFirm")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileOpenFirm, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				Tool("FileRequestFilesFromContact")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileRequestFilesFromContactMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular));

				Tool("FileSendFilesToContact")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_FileSentFilesToContactMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular));

				// Plain term caption: the tool text is exactly the Activity plural from the
				// glossary.
				Tool("SetupActivitiesActivities")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Plural);

				// The leading ampersand is the WinForms access-key marker. With a term such as
				// Activities, the caption shows Activities with the A underlined, and Alt+A opens
				// the menu.
				Tool("SetupActivities")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Plural);

				Tool("SetupActivitiesTypes")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityType).Plural);

				// Caption comes from the ClientRetentionGroup singular, not from the Client or
				// Activity terms the key mentions.
				Tool("SetupClientActivities")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.ClientRetentionGroup).Singular);

				Tool("SetupClientActivitiesGroups")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural);

				Tool("SetupClientActivitiesGroupsDescriptions")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_SetupClientRetentionDescriptionsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular));

				// Client plural is used as-is for this submenu item, while its parent menu above
				// adds the ampersand to the same term.
				Tool("SetupClientActivitiesGroupsClients")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural);

				Tool("SetupClientActivitiesGroupsContacts")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural);

				Tool("SetupClientActivitiesGroupsRetentions")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.ClientRetentionGroup).Plural);

				Tool("SetupClientActivitiesGroupsCategories")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Plural);

				// Caption is the Firm singular, even though the key ends in Billing.
				Tool("SetupClientActivitiesGroupsBilling")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular);

				// Two-term pattern: the Activity singular fills the first argument and the
				// ActivityCategory plural the second, in that order, so the pattern's placeholders
				// must match that order.
				Tool("SetupGroupingsActivities")
					.AsMenu(() => StringFormatter.Format(MainStrings.MainApp_SetupGroupingsActivitiesCategoriesMenu,
						_glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityCategory).Plural));

				Tool("SetupGroupingsClients")
					.AsMenu(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural);

				Tool("SetupGroupingsClientsCategories")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.ClientCategory).Plural);

				Tool("SetupGroupingsContactsContacts")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural);

				// Same two-argument shape as the Activity grouping: the Contact singular comes
				// first, then the ContactCategory plural.
				Tool("SetupGroupingsContacts")
					.AsMenu(() => StringFormatter.Format(MainStrings.MainApp_SetupGroupingsContactsCategoriesMenu,
						_glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.ContactCategory).Plural));

				// Engagement singular first, then EngagementCategory plural.
				Tool("SetupGroupingsEngagements")
					.AsMenu(() => StringFormatter.Format(MainStrings.MainApp_SetupGroupingsEngagementsCategoriesMenu,
						_glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementCategory).Plural));

				Tool("SetupGroupingsStaff")
					.AsMenu(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);

				// Staff singular inside the rate-descriptions pattern. The rates item just below
				// uses the separate StaffRate plural term instead.
				Tool("SetupGroupingsStaffDescriptions")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_SetupStaffRateDescriptionsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				Tool("SetupGroupingsStaffRates")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.StaffRate).Plural);

				Tool("SetupGroupingsStaffDepartments")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Department).Plural);

				Tool("SetupGroupingsStaffSkillAreas")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_SetupGroupingsStaffSkillAreasMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				Tool("SetupGroupingsStaffSkillRatings")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_SetupGroupingsStaffSkillRatingsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				Tool("SetupGroupingsStaffTeams")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Team).Plural);

				Tool("SetupGroupingsProviders")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.DataProvider).Plural);

				Tool("SetupGroupingsDocuments")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Document).Plural);

				Tool("SetupGroupingsDocumentsDocuments")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Document).Plural);

				Tool("SetupGroupingsProvidersClassifications")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Classification).Plural);

				// Caption is the ClosingFolder plural, used without a pattern.
				Tool("SetupGroupingsprovidersClosingFolders")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.ClosingFolder).Plural);

				Tool("SetupSystemConfigurationOutlookContactSynchronization")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_SetupSystemConfigurationOutlookContactSynchronizationMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular));

				Tool("SetupSystemConfigurationCustomFieldOptions")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.CustomField).Plural);

				Tool("SetupSystemConfigurationEngagement")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Plural);

				Tool("SetupSystemConfigurationEngagementEditabilityOfLineItems")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementLineItem).Plural);

				// Menu label is the Staff plural with an access key, although the key names
				// partners; its child item below uses the same plural without the ampersand.
				Tool("SetupSystemConfigurationPartners")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);

				Tool("SetupSystemConfigurationPartnersInitials")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);

				Tool("SetupSystemConfigurationReceipts")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Receipt).Plural);

				Tool("SetupSystemConfigurationInvoices")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Invoice).Plural);

				Tool("SetupSystemConfigurationAccounts")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.Account).Plural);

				// Two singulars feed this pattern: Schedule first, then ScheduleItem.
				Tool("ToolsRebuildScheduleItemAssignmentListCacheTable")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ToolsRebuildScheduleItemAssignmentListCacheTableMenu,
						_glossaryTerms.GetGlossaryTerm(CustomTerm.Schedule).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular));

				// The send and upload menus both get the same ampersand-prefixed Project plural,
				// so they share an access-key letter.
				Tool("ToolsSendTimeAndExpenseFiles")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural);

				Tool("ToolsUploadTimeAndExpenseFiles")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural);

				Tool("ToolsAssessServiceCharges")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ActionsAssessServiceChargesMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Account).Plural));

				Tool("ToolsAddEngagementLineItem")
					.WithText(() => _glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementLineItem).Singular);

				Tool("ToolsRemoteEntryExport")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ToolsRemoteEntryExportMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				Tool("ToolsManageClients")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ActionsManageClientsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural));

				// One tool gets both a menu caption and an item text. The menu label is the
				// ampersand-prefixed Project plural, while WithText formats the same plural into
				// MainApp_ActionsManageProjectsMenu. Which one is shown depends on how the builder
				// applies each.
				Tool("ToolsManageProjects")
					.AsMenu(() => "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural)
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ActionsManageProjectsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural));

				Tool("ToolsManageStaff")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ActionsManageStaffMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural));

				Tool("ViewFirmCalendar")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ViewFirmCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				// Here the ampersand goes in front of the formatted result, so the mnemonic falls
				// on the first character of the pattern's output rather than on the term itself.
				Tool("ViewFirmDashboard")
					.WithText(() => "&" + StringFormatter.Format(MainStrings.MainApp_ViewFirmDashboard, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular));

				// Unlike the entries above, this one uses Tool rather than GetTool to attach a
				// state callback.
				Tool("ViewGoToCurrent")
					.BeforeEnteredState(mainApp =>
						{
							// The current screen is refreshed first, then Checked is forced to
							// true, so the button reads as checked whatever state the click would
							// have left it in.
							mainApp.RefreshCurrentScreen();
							((StateButtonTool)tools["ViewGoToCurrent"]).Checked = true;
						});

				Tool("ViewStaffCalendar")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ViewStaffCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				// Same ampersand-before-format arrangement as the firm dashboard, with the Staff
				// singular.
				Tool("ViewStaffDashboard")
					.WithText(() => "&" + StringFormatter.Format(MainStrings.MainApp_ViewStaffDashboardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				// Staff singular inserted into the in/out board pattern; no access-key marker is
				// added.
				Tool("ViewStaffInOutBoard")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ViewStaffInOutBoardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));

				Tool("ViewClientCalendar")
					.WithText(() => StringFormatter.Format(MainStrings.MainApp_ViewClientCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular));

				// Client version of the dashboard caption, again with the ampersand placed before
				// the formatted text.
				Tool("ViewClientDashboard")
					.WithText(() => "&" + StringFormatter.Format(MainStrings.MainApp_ViewClientDashboardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular));
			}
		}

		#endregion
	}
}
