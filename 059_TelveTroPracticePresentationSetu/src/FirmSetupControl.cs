/*
 * Lays out the fields of a firm setup screen and tears them down when the control is disposed. The
 * screen is a tabbed Windows Forms control with pages for the main firm details, contact info,
 * preferences, billing and receivables, benefits, terms and monitored events. Each page holds
 * editors, check boxes, drop-down lists and grids. Many of these raise ValueChanged or
 * CheckedChanged into one shared Control_ValueChanged handler, and a few carry handlers of their
 * own. Dispose detaches those handlers and releases the error providers and the facade the control
 * owns, then hands off to the base class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinEditors;
using EWSoftware.PDI;
using TelveTro.Common.Schema;
using Ookii.Dialogs.WinForms;
using Infragistics.Win.UltraWinDataSource;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		#region Instance Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private CaptionLabel _currencySymbolCaptionLabel;
		private UltraTextEditor _currencySymbolUltraTextEditor;
		private UltraTextEditor _currencyDecimlDigitsUltraTextEditor;
		private CaptionLabel _currencyDecimalDigitsCaptionLabel;
		private CaptionHeaderLabel _currencyCaptionHeaderLabel;
		private CaptionUltraCheckEditor _separateZeroNumberUltraCheckEditor;
		private CaptionUltraCheckEditor _digitaUsingContinuousSupplyUltraCheckEditor;

		/// <summary>
		/// The firm record is bound through a CurrencyManager, while the office, benefit and term
		/// records are held only as BindingManagerBase.
		/// </summary>
		private CurrencyManager			_firmBindingManager;
		private BindingManagerBase		_officeBindingManager;
		private BindingManagerBase		_benefitBindingManager;
		private BindingManagerBase		_termBindingManager;

		/// <summary>
		/// Explicitly initialised to false, which is also the default for a bool field.
		/// </summary>
		private bool					_inOnUndo = false;

		#endregion
		private Label _headerLabel;
		/// <summary>
		/// Created along with the control and kept for its lifetime. The control owns the facade
		/// and disposes it itself in Dispose.
		/// </summary>
		private readonly FirmSetupFacade _firmSetupFacade = new FirmSetupFacade();
		private UltraTextEditor _name1UltraTextEditor;
		private UltraTextEditor _name2UltraTextEditor;
		private TabControl _firmTabControl;
		private TabPage _mainTabPage;
		private TabPage _termTabPage;
		private PictureBox _firmLogoPictureBox;
		private PracticeErrorProvider _firmErrorProvider;
		private UltraCheckEditor _enableSecurityUltraCheckEditor;
		private UltraCheckEditor _rememberLogonAllowedUltraCheckEditor;
		private CommonAccessGrid _termAccessGrid;
		private PracticeErrorProvider _officeErrorProvider;
		private TabPage _contactInfoTabPage;
		private TabPage _preferencesTabPage;
		private ContactSetupControl _contactSetupControl;
		private HeaderLabel _securityOptionsHeaderLabel;
		private DropDownCalculator _daysUntilInvoiceDueUltraCalculatorDropDown;
		private CommonDropDownList _invoiceFormatDropDownList;
		private CommonDropDownList _statementFormatDropDownList;
		private CommonDropDownList _serviceChargeDropDownList;
		private HeaderLabel _approvalProcessHeaderLabel;
		private UltraCheckEditor _requiredSheetApprovalExpenseUltraCheckEditor;
		private UltraCheckEditor _requiredBillingApprovalUltraCheckEditor;
		private UltraCheckEditor _requiredReceiptApprovalUltraCheckEditor;
		private MaskedIdentificationNumberFormattedTextBox _fedTaxIdFormattedTextBox;
		private TabPage _billingARTabPage;
		private UltraTextEditor _arTermsUltraTextEditor;
		private UltraTextEditor _dunningMessage1UltraTextEditor;
		private UltraTextEditor _dunningMessage2UltraTextEditor;
		private UltraTextEditor _dunningMessage3UltraTextEditor;
		private UltraTextEditor _dunningMessage4UltraTextEditor;
		private UltraTextEditor _dunningMessage5UltraTextEditor;
		private UltraCheckEditor _integrationAllowedUltraCheckEditor;
		private TabPage _eventTab;
		private MonitoredEventSetupControl _monitoredEventSetupControl;
		private HeaderLabel _integrationOptionsHeaderLabel;
		private HeaderLabel _staffSetupOptionsHeaderLabel;
		private CaptionLabel _homeDashboardLabel;
		private CaptionLabel _clientDashboardLabel;
		private CaptionLabel _staffDashboardLabel;
		private CaptionLabel _firmDashboardLabel;
		private CaptionLabel _userPreferenceLabel;
		private Infragistics.Win.Misc.UltraButton _userPreferencesUltraButton;
		private DashboardLayoutSearchTextBox _homeDashboardLayoutSearchTextBox;
		private DashboardLayoutSearchTextBox _clientDashboardLayoutSearchTextBox;
		private DashboardLayoutSearchTextBox _staffDashboardLayoutSearchTextBox;
		private DashboardLayoutSearchTextBox _firmDashboardLayoutSearchTextBox;
		private Infragistics.Win.Misc.UltraButton _statementEmailUltraButton;
		private Infragistics.Win.Misc.UltraButton _invoiceEmailUltraButton;
		private TabPage _benefitsTabPage;
		private System.Windows.Forms.Label _benefitsTrackedFromLabel;
		private HeaderLabel _benefitTableLayoutPanel;
		private CaptionLabel _benefitsTrackedEndLabel;
		private CaptionUltraCheckEditor _currentYearUltraCheckEditor;
		private CaptionLabel _enterHolidaysLabel;
		private HeaderLabel _holidayHeaderLabel;
		private CommonAccessGrid _holidaysGrid;
		private CaptionLabel _allowanceFactorLabel;
		private HeaderLabel _compTimeHeaderLabel;
		private UltraCheckEditor _allowanceFactorSpecifiedRadioButton;
		private UltraCheckEditor _allowanceFactorFixedRadioButton;
		private SmartCalculatorDropDown _allowanceFactorDropDownCalculator;
		private Infragistics.Win.Misc.UltraButton _allowanceFactorSpecifiedUltraButton;
		private CaptionLabel _hoursLabel;
		private DropDownCalendar _benefitYearEndDropDownCalendar;
		private DropDownCalendar _benefitYearBeginDropDownCalendar;
		private System.Windows.Forms.Button _newBenefitYearButton;
		private System.Windows.Forms.ContextMenu _holidaysContextMenu;
		private System.Windows.Forms.MenuItem _deleteMenuItem;
		private System.Windows.Forms.LinkLabel _securePayRequiredLinkLabel;
		private System.Windows.Forms.LinkLabel _setupCSPaymentAccountLinkLabel;
		private CaptionUltraCheckEditor _compTimeActiveCheckEditor;
		private AllowanceCarryoverControl _allowanceControl;
		private Infragistics.Win.Misc.UltraButton _defaultInvoiceReferenceNumberUltraButton;
		private HeaderLabel _clientSetupOptionsHeaderLabel;
		private UltraCheckEditor _createPortalForNewProspectUltraCheckEditor;
		private UltraCheckEditor _createPortalForNewClientUltraCheckEditor;
		private Practice.Controls.FileCabinetDataLocationControl _fileCabinetDrawerControl;
		private System.Windows.Forms.TableLayoutPanel _mainTabTableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel _preferencesTableLayoutPanel;
		private CaptionLabel _selectDefaultLayoutLabel;
		private UltraCheckEditor _createFileCabinetUltraCheckEditor;
		private CaptionLabel _fileCabinetDataLocationLabel;
		private System.Windows.Forms.TableLayoutPanel _billingAndARTableLayoutPanel;
		private UltraCheckEditor _createPortalForNewStaffUltraCheckEditor;
		private System.Windows.Forms.Panel _userPreferencesContainerPanel;
		private System.Windows.Forms.Panel _benefitHolidaysPanel;
		private System.Windows.Forms.Panel _benefitHolidayLabelPanel;
		private System.Windows.Forms.Panel _benefitCompTimePanel;
		private System.Windows.Forms.Panel _benefitYearPanel;
		private System.Windows.Forms.FlowLayoutPanel _benefitYearFlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel _compTimeBasedOnTimeOfYearFlowLayoutPanel;
		private System.Windows.Forms.Label _placeHolderLabel;
		private System.Windows.Forms.FlowLayoutPanel _compTimeAllowanceFactorFlowLayoutPanel;
		private System.Windows.Forms.Panel _compTimeActiveCheckEditorContainerPanel;
		private Panel _benefitGridPanel;
		private CaptionLabel _arTermsLabel;
		private CaptionLabel _dunningMessage5Label;
		private CaptionUltraCheckEditor _creditCardUltraCheckEditor;
		private CaptionLabel _dunningMessage4Label;
		private CaptionUltraCheckEditor _achUltraCheckEditor;
		private CaptionLabel _dunningMessage3Label;
		private CaptionUltraCheckEditor _onlineBillPayEnabledUltraCheckEditor;
		private CaptionLabel _dunningMessage2Label;
		private CaptionUltraCheckEditor _assessServiceChargeUltraCheckEditor;
		private CaptionLabel _dunningMessage1Label;
		private CaptionLabel _statementEmailLabel;
		private CaptionLabel _dunningMessagesLabel;
		private CaptionLabel _daysUntilInvoiceDueUltraLabel;
		private CaptionLabel _invoiceEmailLabel;
		private CaptionLabel _statementFormatLabel;
		private CaptionUltraCheckEditor _enableInvoiceReferenceNumberUltraCheckEditor;
		private CaptionLabel _invoiceFormatLabel;
		private CaptionHeaderLabel _billingOptionsHeaderLabel;
		private CaptionHeaderLabel _arOptionsHeaderLabel;
		private CaptionHeaderLabel _firmInfoHeaderLabel;
		private CaptionLabel _name2Label;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private CaptionLabel _name1Label;
		private CaptionLabel _fedTaxIdLabel;
		/// <summary>
		/// Readonly, so it can be assigned only in a field initializer or a constructor, and the
		/// reference never changes after construction.
		/// </summary>
		private readonly CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMaker;
		private HeaderLabel _requireProjectEntryHeaderLabel;
		private UltraCheckEditor _requireProjectEntryUltraCheckEditor;
		private UltraCheckEditor _relieveNonBillableWipUltraCheckEditor;
		private Binding _fileCabinetDataLocationBinding;
		private bool _phoneNumberFormatChanged;
		/// <summary>
		/// Readonly fixes only the list reference; entries can still be added or removed after
		/// construction.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> _phonenumberFormatList;
		private HeaderLabel _contactSetupOptionsHeaderLabel;
		private CaptionLabel _phonenumberFormatLabel;
		private System.Windows.Forms.TableLayoutPanel _topPreferenceTableLayoutPanel;
		private CommonDropDownList _phonenumberFormatDropDownList;

		/// <summary>
		/// Follows the standard dispose pattern. When disposing is true, it releases managed
		/// resources and unhooks event handlers. When it is false (the finalizer path), other
		/// managed objects may already be finalized, so only the base call runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// All cleanup below touches other managed objects, so it runs only on an explicit
			// Dispose and never from a finalizer.
			if(disposing)
			{
				// Designer-generated containers are created only when a component needs one, so
				// the field can still be null here.
				if (components != null)
				{
					components.Dispose();
				}
				// Each subscription is removed one by one because each editor's event keeps a
				// delegate that points back to this control. Removing them stops a child editor
				// from calling Control_ValueChanged on a control that is being torn down.
				_name2UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_arTermsUltraTextEditor.ValueChanged -= Control_ValueChanged;
				_dunningMessage5UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_dunningMessage4UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_dunningMessage3UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_dunningMessage2UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_dunningMessage1UltraTextEditor.ValueChanged -= Control_ValueChanged;
				_serviceChargeDropDownList.ValueChanged -= Control_ValueChanged;
				// The ACH, credit card and online bill pay editors share one CheckedChanged
				// handler and one BeforeCheckStateChanged handler. Each editor has its own
				// subscriptions, so every pair is removed separately for each of the three
				// editors.
				_achUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
				_achUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
				_creditCardUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
				_creditCardUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
				_onlineBillPayEnabledUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
				_onlineBillPayEnabledUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
				// The service-charge check box has its own CheckedChanged handler rather than the
				// shared one.
				_assessServiceChargeUltraCheckEditor.CheckedChanged -= _assessServiceChargeUltraCheckEditor_CheckedChanged;
				_integrationAllowedUltraCheckEditor.CheckedChanged -= IntegrationAllowedUltraCheckEditor_CheckedChanged;
				_statementFormatDropDownList.ValueChanged -= Control_ValueChanged;
				_daysUntilInvoiceDueUltraCalculatorDropDown.ValueChanged -= Control_ValueChanged;
				// The online bill pay editor's CheckedChanged carries two handlers: the shared
				// secure-pay handler removed above and Control_ValueChanged. Removing one delegate
				// leaves the other attached, so this second removal is needed as well.
				_onlineBillPayEnabledUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				_invoiceFormatDropDownList.ValueChanged -= Control_ValueChanged;
				_rememberLogonAllowedUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				_enableSecurityUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				_requiredReceiptApprovalUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				_requiredBillingApprovalUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				_requiredSheetApprovalExpenseUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				// The monitored event setup child control exposes its own ValueChanged event,
				// which feeds the same shared handler as the plain editors.
				_monitoredEventSetupControl.ValueChanged -= Control_ValueChanged;
				// IsDirtyChanged is this control's own event. The control subscribes to itself,
				// and that handler is removed here so it cannot run while the control is being
				// disposed.
				IsDirtyChanged -= FirmSetupControl_IsDirtyChanged;
				// The term access grid has two handlers: one on cell edits and one that configures
				// its layout. Both are detached before the grid goes away with the rest of the
				// child controls.
				_termAccessGrid.CellChange -= TermAccessGrid_CellChange;
				_termAccessGrid.InitializeLayout -= TermAccessGrid_InitializeLayout;
				// The invoice and statement format drop-downs each have a layout-initialisation
				// handler, in addition to the ValueChanged subscriptions removed above.
				_invoiceFormatDropDownList.InitializeLayout -= InvoiceFormat_InitializeLayout;
				_statementFormatDropDownList.InitializeLayout -= StatementFormat_InitializeLayout;
				// The file cabinet data location control raises ValueChanged like the plain
				// editors, and its create check box feeds the same shared handler.
				_fileCabinetDrawerControl.ValueChanged -= Control_ValueChanged;
				_createFileCabinetUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
				// The phone number format list has a dedicated handler rather than
				// Control_ValueChanged, so that specific subscription is the one removed.
				_phonenumberFormatDropDownList.ValueChanged -= _phonenumberFormatDropDownList_ValueChanged;
				// The currency symbol and decimal digits editors on the preferences page also feed
				// the shared change handler.
				_currencyDecimlDigitsUltraTextEditor.ValueChanged -= Control_ValueChanged;
				_currencySymbolUltraTextEditor.ValueChanged -= Control_ValueChanged;
				// The two error providers and the facade are held in fields and disposed here
				// directly, since nothing else in this method releases them.
				_firmErrorProvider.Dispose();
				_officeErrorProvider.Dispose();
				_firmSetupFacade.Dispose();
			}
			// The base call runs whether disposing is true or false, so the base class always does
			// its own cleanup. In Windows Forms that includes disposing child controls, which here
			// happens only after their handlers have been removed.
			base.Dispose( disposing );
		}
	}
}
