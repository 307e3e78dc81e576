using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SelectIndustryCode;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.Misc.Command;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.DisplayUserSettings;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;
using ClientNoteManagement.Forms;
using TextAlign = System.Windows.Forms.HorizontalAlignment;
using String = System.String;
using System.Xml.XPath;
using System.IO;
using Microsoft.Web.WebView2.WinForms;
using TelveTro.Common.DataService;
using System.Threading.Tasks;
using System.Windows.Forms.Integration;
using TelveTro.Common.DataSharing;
using Microsoft.Web.WebView2.Core;
using TelveTro.Common.CustomFieldview;
using System.Dynamic;
using Ookii.Dialogs.WinForms;
using DataColumn = System.Data.DataColumn;
using TelveTro.Common.License;

namespace TelveTro.Practice.Presentation.Setup {
	public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl {
		#region Constants

		/// <summary>
		/// The name of Client Note Path Group setting.
		/// </summary>
		private const string ClientNotePathGroupKeySettingName = "ClientNotePathGroupKey";

		/// <summary>
		/// The name of Client Open Project Only setting.
		/// </summary>
		private const string ClientOpenProjectOnlySettingName = "ClientOpenProjectOnly";

		#endregion

		#region Fields

		/// <summary>
		/// Manages binding of client list to UI
		/// </summary>
		private BindingManagerBase _clientListBindingManager;

		/// <summary>
		/// Manages binding of client to UI
		/// </summary>
		private BindingManagerBase _clientBindingManager;

		/// <summary>
		/// Is a new cient being added to the list?
		/// </summary>
		private bool _clientPositionChanging;

		/// <summary>
		/// Contains entity that was selected before postion was changed
		/// </summary>
		private object _lastEntity;

		/// <summary>
		/// Contains status that was selected before postion was changed
		/// </summary>
		private object _lastStatus;

		/// <summary>
		/// Contains office that was selected before postion was changed
		/// </summary>
		private object _lastOffice;

		/// <summary>
		/// Contains partner that was selected before postion was changed
		/// </summary>
		private object _lastPartnerStaff;

		/// <summary>
		/// Contains manager that was selected before postion was changed
		/// </summary>
		private object _lastManagerStaff;

		/// <summary>
		/// Contains associate that was selected before postion was changed
		/// </summary>
		private object _lastAssociateStaff;

		/// <summary>
		/// Dictates whether the Bill to Principal Client checkbox has been initialized
		/// </summary>
		private bool _initializingBillToClientCheckEditor;

		/// <summary>
		/// Contains if the client note is read only
		/// </summary>
		private bool _clientNotesReadOnly;

		/// <summary>
		/// Contains the details of client note path group key.
		/// </summary>
		private int? _clientNotePathGroupKey;

		/// <summary>
		/// Tab control for client tabs.
		/// </summary>
		private TabControl _clientTabControl;

		/// <summary>
		/// Contains the details of main tab page.
		/// </summary>
		private TabPage _mainTabPage;

		/// <summary>
		/// Contains the details of custom tab page.
		/// </summary>
		private TabPage _customFieldsTabPage;

		/// <summary>
		/// Contains the details of individual last ultra text editor.
		/// </summary>
		private UltraTextEditor _individualLastUltraTextEditor;

		/// <summary>
		/// Contains the details of individual first ultra text editor.
		/// </summary>
		private UltraTextEditor _individualFirstUltraTextEditor;

		/// <summary>
		/// Contains the details of sort ultra text editor.
		/// </summary>
		private UltraTextEditor _sortUltraTextEditor;

		/// <summary>
		/// Contains the details of id enhanced ultra text editor.
		/// </summary>
		private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;

		/// <summary>
		/// Contains the details of last label.
		/// </summary>
		private CaptionLabel _lastLabel;

		/// <summary>
		/// Contains the details of first label.
		/// </summary>
		private CaptionLabel _firstLabel;

		/// <summary>
		/// Contains the details of sort label.
		/// </summary>
		private CaptionLabel _sortLabel;

		/// <summary>
		/// Contains the details of ID label.
		/// </summary>
		private CaptionLabel _idLabel;

		/// <summary>
		/// Client Setup Facade
		/// </summary>
		private ClientSetupFacade _clientSetupFacade;

		/// <summary>
		/// Contains the details of memo ultra text editor.
		/// </summary>
		private UltraTextEditor _memoUltraTextEditor;

		/// <summary>
		/// Contains the details of client error provider.
		/// </summary>
		private PracticeErrorProvider _clientErrorProvider;

		/// <summary>
		/// Contains the details of individual label.
		/// </summary>
		private CaptionLabel _individualLabel;

		/// <summary>
		/// Contains the details of engagements tab page.
		/// </summary>
		private TabPage _engagementsTabPage;

		/// <summary>
		/// Contains the details of principal client search text box.
		/// </summary>
		private ClientSearchTextBox _principalClientSearchTextBox;

		/// <summary>
		/// Contains the details of name 1 ultra text editor.
		/// </summary>
		private UltraTextEditor _name1UltraTextEditor;

		/// <summary>
		/// Contains the details of name 1 label.
		/// </summary>
		private CaptionLabel _name1Label;

		/// <summary>
		/// Contains the details of name 2 ultra text editor.
		/// </summary>
		private UltraTextEditor _name2UltraTextEditor;

		/// <summary>
		/// Contains the details of name 2 label.
		/// </summary>
		private CaptionLabel _name2Label;

		/// <summary>
		/// Contains the details of spouse label.
		/// </summary>
		private CaptionLabel _spouseLabel;

		/// <summary>
		/// Contains the details of spouse last ultra text editor.
		/// </summary>
		private UltraTextEditor _spouseLastUltraTextEditor;

		/// <summary>
		/// Contains the details of spouse first ultra text editor.
		/// </summary>
		private UltraTextEditor _spouseFirstUltraTextEditor;

		/// <summary>
		/// Contains the details of invoice format drop down list.
		/// </summary>
		private CommonDropDownList _invoiceFormatDropDownList;

		/// <summary>
		/// Contains the details of invoice format label.
		/// </summary>
		private Label _invoiceFormatLabel;

		/// <summary>
		/// Contains the details of bill to principal ultra check editor.
		/// </summary>
		private UltraCheckEditor _billToPrincipalUltraCheckEditor;

		/// <summary>
		/// Contains the details of assess service charge ultra check editor.
		/// </summary>
		private CaptionUltraCheckEditor _assessServiceChargeUltraCheckEditor;

		/// <summary>
		/// Contains the details of statement format label.
		/// </summary>
		private CaptionLabel _statementFormatLabel;

		/// <summary>
		/// Contains the details of statement format drop down list.
		/// </summary>
		private CommonDropDownList _statementFormatDropDownList;

		/// <summary>
		/// Contains the details of service charge drop down list.
		/// </summary>
		private CommonDropDownList _serviceChargeDropDownList;

		/// <summary>
		/// Contains the details of engagement setup control.
		/// </summary>
		private EngagementSetupControl _engagementSetupControl;

		/// <summary>
		/// Contains the details of contact info tab page.
		/// </summary>
		private TabPage _contactInfoTabPage;

		/// <summary>
		/// Contains the details of client setup contact setup control.
		/// </summary>
		private ClientSetupContactSelectionControl _clientSetupContactSetupControl;

		/// <summary>
		/// Contains the details of memo tab page.
		/// </summary>
		private TabPage _memoTabPage;

		/// <summary>
		/// Contains the details of history tab page.
		/// </summary>
		private TabPage _historyTabPage;

		/// <summary>
		/// Contains the details of associate search text box.
		/// </summary>
		private StaffSearchTextBox _associateSearchTextBox;

		/// <summary>
		/// Contains the details of manager search text box.
		/// </summary>
		private StaffSearchTextBox _managerSearchTextBox;

		/// <summary>
		/// Contains the details of manager label.
		/// </summary>
		private CaptionLabel _managerLabel;

		/// <summary>
		/// Contains the details of partner search text box.
		/// </summary>
		private StaffSearchTextBox _partnerSearchTextBox;

		/// <summary>
		/// Contains the details of partner label.
		/// </summary>
		private CaptionLabel _partnerLabel;

		/// <summary>
		/// Contains the details of industry code label.
		/// </summary>
		private CaptionLabel _industryCodeLabel;

		/// <summary>
		/// Contains the details of entity drop down list.
		/// </summary>
		private CommonDropDownList _entityDropDownList;

		/// <summary>
		/// Contains the details of entity label.
		/// </summary>
		private CaptionLabel _entityLabel;

		/// <summary>
		/// Contains the details of office search text box.
		/// </summary>
		private OfficeSearchTextBox _officeSearchTextBox;

		/// <summary>
		/// Contains the details of office label.
		/// </summary>
		private CaptionLabel _officeLabel;

		/// <summary>
		/// Contains the details of associate label.
		/// </summary>
		private CaptionLabel _associateLabel;

		/// <summary>
		/// Contains the details of status drop down list.
		/// </summary>
		private CommonDropDownList _statusDropDownList;

		/// <summary>
		/// Contains the details of fye label.
		/// </summary>
		private CaptionLabel _fyeLabel;

		/// <summary>
		/// Contains the details of class label.
		/// </summary>
		private CaptionLabel _classLabel;

		/// <summary>
		/// Contains the details of left drop down calendar.
		/// </summary>
		private DropDownCalendar _leftDropDownCalendar;

		/// <summary>
		/// Contains the details of start drop down calendar.
		/// </summary>
		private DropDownCalendar _startDropDownCalendar;

		/// <summary>
		/// Contains the details of status label.
		/// </summary>
		private CaptionLabel _statusLabel;

		/// <summary>
		/// Contains the details of left label.
		/// </summary>
		private CaptionLabel _leftLabel;

		/// <summary>
		/// Contains the details of start label.
		/// </summary>
		private CaptionLabel _startLabel;

		/// <summary>
		/// Contains the details of class drop down list.
		/// </summary>
		private CommonDropDownList _classDropDownList;

		/// <summary>
		/// Contains the details of fye ultra combo editor.
		/// </summary>
		private UltraComboEditor _fyeUltraComboEditor;

		/// <summary>
		/// Contains the details of billing tab page.
		/// </summary>
		private TabPage _billingTabPage;

		/// <summary>
		/// Contains the details of billing instructions ultra text editor.
		/// </summary>
		private UltraTextEditor _billingInstructionsUltraTextEditor;

		/// <summary>
		/// Contains the details of days until invoice due label.
		/// </summary>
		private CaptionLabel _daysUntilInvoiceDueLabel;

		/// <summary>
		/// Contains the details of days until invoice due ultra calculator drop down.
		/// </summary>
		private DropDownCalculator _daysUntilInvoiceDueUltraCalculatorDropDown;

		/// <summary>
		/// Contains the details of identification header label.
		/// </summary>
		private CaptionHeaderLabel _identificationHeaderLabel;

		/// <summary>
		/// Contains the details of groupings header label.
		/// </summary>
		private CaptionHeaderLabel _groupingsHeaderLabel;

		/// <summary>
		/// Contains the details of client info header label.
		/// </summary>
		private CaptionHeaderLabel _clientInfoHeaderLabel;

		/// <summary>
		/// Contains the details of custom value grid.
		/// </summary>
		private CustomValueGrid _customValueGrid;

		/// <summary>
		/// Contains the details of industry code entry.
		/// </summary>
		private IndustryCodeEntry _industryCodeEntry;

		/// <summary>
		/// Contains the details of ein ssn formatted text box.
		/// </summary>
		private MaskedIdentificationNumberFormattedTextBox _einSsnFormattedTextBox;

		/// <summary>
		/// Contains the details of ein ssn label.
		/// </summary>
		private CaptionLabel _einSsnLabel;

		/// <summary>
		/// Contains the details of spouse ssn formatted text box.
		/// </summary>
		private MaskedIdentificationNumberFormattedTextBox _spouseSsnFormattedTextBox;

		/// <summary>
		/// Contains the details of spouse ssn label.
		/// </summary>
		private CaptionLabel _spouseSsnLabel;

		/// <summary>
		/// Contains the details of project tab page.
		/// </summary>
		private TabPage _projectTabPage;

		/// <summary>
		/// Contains the details of edit project button.
		/// </summary>
		private Button _editProjectButton;

		/// <summary>
		/// Contains the details of delete project button.
		/// </summary>
		private Button _deleteProjectButton;

		/// <summary>
		/// Contains the details of add project button.
		/// </summary>
		private Button _addProjectButton;

		/// <summary>
		/// Contains the details of project grid.
		/// </summary>
		private ManageProjectsGrid _projectGrid;

		/// <summary>
		/// Contains the details of edit multiple clients link label.
		/// </summary>
		private LinkLabel _editMultipleClientsLinkLabel;

		/// <summary>
		/// Contains the details of principal client unbound search text box.
		/// </summary>
		private ClientSearchTextBox _principalClientUnboundSearchTextBox;

		/// <summary>
		/// Contains the details of bill to label.
		/// </summary>
		private CaptionLabel _billToLabel;

		/// <summary>
		/// Contains the details of client management header label.
		/// </summary>
		private CaptionHeaderLabel _clientManagementHeaderLabel;

		/// <summary>
		/// Contains the details of reffered by panel.
		/// </summary>
		private Panel _refferedByPanel;

		/// <summary>
		/// Contains the details of referred by label.
		/// </summary>
		private CaptionLabel _referredByLabel;

		/// <summary>
		/// Contains the details of won date drop down calendar.
		/// </summary>
		private DropDownCalendar _wonDateDropDownCalendar;

		/// <summary>
		/// Contains the details of won date label.
		/// </summary>
		private CaptionLabel _wonDateLabel;

		/// <summary>
		/// Contains the details of won reason drop down list.
		/// </summary>
		private CommonDropDownList _wonReasonDropDownList;

		/// <summary>
		/// Contains the details of won reason label.
		/// </summary>
		private CaptionLabel _wonReasonLabel;

		/// <summary>
		/// Contains the details of lost reason drop down list.
		/// </summary>
		private CommonDropDownList _lostReasonDropDownList;

		/// <summary>
		/// Contains the details of lost reason label.
		/// </summary>
		private CaptionLabel _lostReasonLabel;

		/// <summary>
		/// Contains the details of lost to drop down list.
		/// </summary>
		private CommonDropDownList _lostToDropDownList;

		/// <summary>
		/// Contains the details of lost to label.
		/// </summary>
		private CaptionLabel _lostToLabel;

		/// <summary>
		/// Contains the details of referred by client search text box.
		/// </summary>
		private ClientSearchTextBox _referredByClientSearchTextBox;

		/// <summary>
		/// Contains the details of referral type label.
		/// </summary>
		private CaptionLabel _referralTypeLabel;

		/// <summary>
		/// Contains the details of referral type drop down list.
		/// </summary>
		private CommonDropDownList _referralTypeDropDownList;

		/// <summary>
		/// Contains the details of referred by contact search text box.
		/// </summary>
		private ContactSearchTextBox _referredByContactSearchTextBox;

		/// <summary>
		/// Contains the details of referred by staff search text box.
		/// </summary>
		private StaffSearchTextBox _referredByStaffSearchTextBox;

		/// <summary>
		/// Contains the details of referred by referral source drop down list.
		/// </summary>
		private CommonDropDownList _referredByReferralSourceDropDownList;

		/// <summary>
		/// Contains the details of project panel.
		/// </summary>
		private Panel _projectPanel;

		/// <summary>
		/// Contains the details of project button panel.
		/// </summary>
		private FlowLayoutPanel _projectButtonPanel;

		/// <summary>
		/// Contains the details of memo panel.
		/// </summary>
		private Panel _memoPanel;

		/// <summary>
		/// Contains the details of history grid control.
		/// </summary>
		private HistoryGridControl _historyGridControl;

		/// <summary>
		/// Contains the details of secure pay link label.
		/// </summary>
		private LinkLabel _securePayLinkLabel;

		/// <summary>
		/// Contains the details of secure pay label.
		/// </summary>
		private CaptionLabel _securePayLabel;

		/// <summary>
		/// Contains the details of datasharing path panel.
		/// </summary>
		private Panel _datasharingPathPanel;

		/// <summary>
		/// Contains the details of datasharing path group control.
		/// </summary>
		private DatasharingPathGroupControl _datasharingPathGroupControl;

		/// <summary>
		/// Contains the details of links tab page.
		/// </summary>
		private TabPage _linksTabPage;

		/// <summary>
		/// Contains the details of links control.
		/// </summary>
		private LinksControl _linksControl;

		/// <summary>
		/// Contains the details of partner history button.
		/// </summary>
		private UltraButton _partnerHistoryButton;

		/// <summary>
		/// Contains the details of billing email receipent label.
		/// </summary>
		private CaptionLabel _billingEmailReceipentLabel;

		/// <summary>
		/// Contains the details of billing email recipients ultra text editor.
		/// </summary>
		private UltraTextEditor _billingEmailRecipientsUltraTextEditor;

		/// <summary>
		/// Contains the details of billing email recipients ultra button.
		/// </summary>
		private UltraButton _billingEmailRecipientsUltraButton;

		/// <summary>
		/// Contains the details of wip limit on client information label.
		/// </summary>
		private CaptionLabel _wipLimitOnClientInformationLabel;

		/// <summary>
		/// Contains the details of wip limit drop down calculator.
		/// </summary>
		private DropDownCalculator _wipLimitDropDownCalculator;

		/// <summary>
		/// Contains the details of ar limit on client information label.
		/// </summary>
		private CaptionLabel _arLimitOnClientInformationLabel;

		/// <summary>
		/// Contains the details of ar limit drop down calculator.
		/// </summary>
		private DropDownCalculator _arLimitDropDownCalculator;

		/// <summary>
		/// Contains the details of table layout panel maintab.
		/// </summary>
		private TableLayoutPanel _tableLayoutPanelMaintab;

		/// <summary>
		/// Contains the details of table layout panel billingand ar.
		/// </summary>
		private TableLayoutPanel _tableLayoutPanelBillingandAR;

		/// <summary>
		/// Contains the details of panel principal client.
		/// </summary>
		private Panel _panelPrincipalClient;

		/// <summary>
		/// Contains the details of main tab scrollbar panel.
		/// </summary>
		private Panel _mainTabScrollbarPanel;

		/// <summary>
		/// Contains the details of components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Contains the details of billing delivery's header label.
		/// </summary>
		private CaptionHeaderLabel _billingDeliverysHeaderLabel;

		/// <summary>
		/// Contains the details of billing options header label.
		/// </summary>
		private CaptionHeaderLabel _billingOptionsHeaderLabel;

		/// <summary>
		/// Contains the details of ar options header label.
		/// </summary>
		private CaptionHeaderLabel _arOptionsHeaderLabel;

		/// <summary>
		/// Contains the details of billing instructions header label.
		/// </summary>
		private CaptionHeaderLabel _billingInstructionsHeaderLabel;

		/// <summary>
		/// Contains the details of principal client unbound panel.
		/// </summary>
		private Panel _principalClientUnboundPanel;

		/// <summary>
		/// Contains the details of invoice format panel.
		/// </summary>
		private Panel _invoiceFormatPanel;

		/// <summary>
		/// Contains the details of days until invoice due panel.
		/// </summary>
		private Panel _daysUntilInvoiceDuePanel;

		/// <summary>
		/// Contains the details of statement format panel.
		/// </summary>
		private Panel _statementFormatPanel;

		/// <summary>
		/// Contains the details of service charge panel.
		/// </summary>
		private Panel _serviceChargePanel;

		/// <summary>
		/// Contains the details of billing email recipients panel.
		/// </summary>
		private Panel _billingEmailRecipientsPanel;

		/// <summary>
		/// Contains the details of bill to principal panel.
		/// </summary>
		private Panel _billToPrincipalPanel;

		/// <summary>
		/// Contains the details of open project only check box.
		/// </summary>
		private UltraCheckEditor _openProjectOnlyCheckBox;

		/// <summary>
		/// Context menu that holds the copy and merge menu items. It is readonly, so it is created
		/// once with this control and never replaced.
		/// </summary>
		private readonly ContextMenu _copyContextMenu;
		/// <summary>
		/// Copy entries shown in the copy context menu. The list reference is readonly; entries may
		/// still be added or removed.
		/// </summary>
		private readonly List<MenuItem> _copyMenuItems;
		/// <summary>
		/// Merge entries kept apart from the copy entries, so the two groups can be handled
		/// separately.
		/// </summary>
		private readonly List<MenuItem> _mergeMenuItems;

		/// <summary>
		/// Contains the details of open projects only flow layout panel.
		/// </summary>
		private FlowLayoutPanel _openProjectsOnlyFlowLayoutPanel;
		/// <summary>
		/// Contains the details of date of birth label.
		/// </summary>
		private CaptionLabel _dateOfBirthLabel;

		/// <summary>
		/// Contains the details of individual date of birth calendar.
		/// </summary>
		private DropDownCalendar _individualDateOfBirthCalendar;

		/// <summary>
		/// Contains the details of spouse date of birth calendar.
		/// </summary>
		private DropDownCalendar _spouseDateOfBirthCalendar;

		/// <summary>
		/// Contains the details of settings.
		/// </summary>
		private readonly CommonStringKeyValueSettings _settings;

		/// <summary>
		/// Contains the details of project settings.
		/// </summary>
		private readonly CommonStringKeyValueSettings _projectSettings;
		/// <summary>
		/// Contains the details of client note control.
		/// </summary>
		private ClientNoteControl _clientNoteControl;
		/// <summary>
		/// Contains the details of search filter presenter.
		/// </summary>
		private SearchFilterPresenter _searchFilterPresenter;

		#endregion

		#region Copy/Merge Menu Item Classes

		/// <summary>
		/// Menu item for the client merge action, built on the same CopyValueMenuItem type as the
		/// copy actions.
		/// </summary>
		private CopyValueMenuItem _mergeClientMenuItem;

		/// <summary>
		/// Copy action for the values on the main tab.
		/// </summary>
		private CopyValueMenuItem _copyMainMenuItem;
		/// <summary>
		/// Copy action for the billing and receivables values.
		/// </summary>
		private CopyValueMenuItem _copyBillingARMenuItem;
		/// <summary>
		/// Copy action for the links.
		/// </summary>
		private CopyValueMenuItem _copyLinksMenuItem;
		/// <summary>
		/// Copy action for the custom field values.
		/// </summary>
		private CopyValueMenuItem _copyCustomFieldMenuItem;
		/// <summary>
		/// Copy action for the client as a whole, alongside the per-section copy actions above.
		/// </summary>
		private CopyValueMenuItem _copyClientMenuItem;

		#endregion

		/// <summary>
		/// Controller for contact setup. It can be null, as the check in Dispose allows, and it is
		/// disposed together with this screen.
		/// </summary>
		private DigitaContactSetupController DigitaController { get; set; }

		#region Dispose

		/// <summary>
		/// Releases what this screen holds when it closes. Managed members are released only when
		/// disposing is true; on a finalizer call (disposing false) only the base class gets to run
		/// its cleanup. The base Dispose call stays last so this screen's members are torn down
		/// before the base control releases its own.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Managed objects may be touched only on an explicit Dispose, never from the finalizer
			// path, where they may already have been finalized.
			if (disposing) {
				// The designer container owns the components created for this screen, and
				// disposing it disposes each of them. It can be null when no such components were
				// created.
				if (components != null) {
					components.Dispose();
				}
				// Only _clientSetupFacade is disposed without a null check, so by the time
				// Dispose(true) runs it must already have been assigned; if Dispose runs on a
				// control whose facade was never set, this line throws and nothing after it is
				// released.
				_clientSetupFacade.Dispose();
				// The search filter presenter is cleared after disposal, so a second Dispose call
				// skips it instead of disposing it twice.
				if (_searchFilterPresenter != null) {
					_searchFilterPresenter.Dispose();
					_searchFilterPresenter = null;
				}

                // The search results model follows the same rule: it may be unset, and clearing
                // the field afterwards makes repeated Dispose calls harmless.
                if (_searchResultsModel != null) {
					_searchResultsModel.Dispose();
					_searchResultsModel = null;
				}

				// The controller is disposed and the property set back to null, so any later
				// Dispose call on this screen skips it.
				if (DigitaController != null) {
					DigitaController.Dispose();
					DigitaController = null;
				}
			}
			// Always reached, whether disposing is true or false, so the base class can release
			// its own resources in both cases.
			base.Dispose(disposing);
		}

		#endregion
	}
}
