/*
 * Declares the state behind a user-preferences setup control that derives from SetupControl and
 * implements ITranslator. String constants name preference tables, grid columns and billing
 * values. Other fields hold a facade reference, a binding manager, flags and a staff key. The rest
 * are WinForms and Infragistics editors, labels and layout panels spread over system, time and
 * expense entry, billing, receipt entry and scheduling tab pages. The declarations hold only
 * private fields and constants, and the facade is readonly, so it can be set only in a constructor
 * or field initializer.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.CLDR;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class UserPreferencesSetupControl : SetupControl, ITranslator
	{
		/// <summary>
		/// Each area gets its own spell-check editor, so each area's setting is held in its own
		/// control instance and the three can differ.
		/// </summary>
		private CaptionUltraCheckEditor _autoCheckSpellingTEUltraCheckEditor;
		private CaptionUltraCheckEditor _autoCheckSpellingBillingUltraCheckEditor;
		private CaptionUltraCheckEditor _autoCheckSpellingRAEUltraCheckEditor;
		/// <summary>
		/// These are const strings, fixed at compile time, so any DataTable looked up by them must
		/// carry names matching these strings.
		/// </summary>
		private const string TIME_ENTRY_PREFERENCE_TABLE = "Time_Entry_Preferences";
		private const string RECEIPT_ENTRY_PREFERENCE_TABLE = "Receipt_Entry_Preferences";
		/// <summary>
		/// These are grid column names, compared as strings, so a column renamed in the source data
		/// would no longer match them.
		/// </summary>
		private const string GRID_PREFERENCE_ENTRY_FIELD = "Entry_Field";
		private const string GRID_PREFERENCE_DESCRIPTION = "Description";
		private const string GRID_PREFERENCE_DEFAULT = "Default";
		private const string GRID_PREFERENCE_SKIP = "Skip";
		private const string GRID_PREFERENCE_HIDE = "Hide";
		private const string GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION = "Field_Description";
		/// <summary>
		/// Two more name constants; being private, only this class can refer to them.
		/// </summary>
		private const string BILLING_DEFAULT_INVOICE_DATE = "User_Preference_Default_Invoice_Date";
		private const string BILLING_METHOD = "Billing_Method";
		/// <summary>
		/// BindingManagerBase tracks the current position in a bound data source and keeps every
		/// control bound to that source on the same item. It is typed abstractly, so it can hold
		/// either a CurrencyManager for a list or a PropertyManager for a single object.
		/// </summary>
		private System.Windows.Forms.BindingManagerBase _userPreferencesBindingManager;
		/// <summary>
		/// Defaults to false until assigned. No locking or volatile guards it, which fits WinForms,
		/// where controls and their state are used from the thread that created them.
		/// </summary>
		private bool _loadingPreferences;
		/// <summary>
		/// Typed as object, so it can hold null or any boxed value. Equality tests against it
		/// follow Equals or reference semantics rather than a numeric compare.
		/// </summary>
		private object _staffKey;
		private bool _readOnly;
		/// <summary>
		/// These are plain UltraCheckEditor fields, unlike most check boxes here, which use the
		/// CaptionUltraCheckEditor type.
		/// </summary>
		private UltraCheckEditor _alwaysEnabledCheckEditor;
		private UltraCheckEditor _alwaysDisabledCheckEditor;
		/// <summary>
		/// Five TabPage fields are declared, four here and the scheduling page further down.
		/// </summary>
		private TabControl _userPreferencesTabControl;
		private TabPage _systemTabPage;
		private TabPage _timeExpenseEntryTabPage;
		private TabPage _billingTabPage;
		private TabPage _receiptEntryTabPage;
		private CheckedListGrid _systemPreferencesCheckedListGrid;
		private CaptionLabel _startupWindowLabel;
		private System.Windows.Forms.Button _btnClearOptionalPromptHistory;
		private CaptionLabel _lblClearOptPromptHistory;
		private UltraComboEditor _startupWindowUltraComboEditor;
		/// <summary>
		/// The readonly modifier fixes the reference for the control's lifetime once construction
		/// ends, though the facade object itself can still change state.
		/// </summary>
		private readonly UserPreferencesSetupFacade _userPreferencesSetupFacade;
		private CommonAccessGrid _fieldDefaultAccessGrid;
		private CaptionHeaderLabel _timerRoundingHeaderLabel;
		private CaptionHeaderLabel _displaySettingsHeaderLabel;
		private CaptionHeaderLabel _timeEntryHeaderLabel;
		private CaptionHeaderLabel _fieldDefaultsHeaderLabel;
		private UltraTextEditor _incrementUltraTextEditor;
		private CaptionUltraCheckEditor _impliedDecimalUltraCheckEditor;
		private CaptionUltraCheckEditor _displayBilledUltraCheckEditor;
		private CaptionUltraCheckEditor _displayHashUltraCheckEditor;
		private CaptionLabel _incrementLabel;
		private CaptionLabel _hourMinuteLabel;
		private ClientSearchTextBox _clientSearchTextBox;
		private CommonDropDownList _engagementDropDownList;
		private CommonDropDownList _sheetDateDefaultDropDownList;
		private CommonDropDownList _dateDefaultDropDownList;
		private ActivitySearchTextBox _activitySearchTextBox;
		private CaptionHeaderLabel _settingsHeaderLabel;
		private CaptionUltraCheckEditor _showWipUltraCheckEditor;
		private CaptionUltraCheckEditor _impliedDecimalOnAmountsUltraCheckEditor;
		private CaptionLabel _billByLabel;
		private CaptionHeaderLabel _detailBillingHeaderLabel;
		private UltraComboEditor _billingStartupTabUltraComboEditor;
		private CaptionLabel _billingStartUpTabLabel;
		private CaptionLabel _defaultInvoiceDateLabel;
		private CaptionHeaderLabel _billAtStandardHeaderLabel;
		private CaptionLabel _billingDollarsLabel;
		private CaptionLabel _billingRoundingLabel;
		private UltraTextEditor _billingRoundingUltraTextEditor;
		private CommonDropDownList _billingDefaultInvoiceDateDropDownList;
		private CommonDropDownList _billByDropDownList;
		private CommonDropDownList _receiptEntryTypeDropDownList;
		private CommonDropDownList _receiptEntryBankDropDownList;
		private CaptionUltraCheckEditor _receiptEntryDisplayHashTotalsUltraCheckEditor;
		private CaptionUltraCheckEditor _receiptEntryAutoApplyToOldestUltraCheckEditor;
		private CaptionHeaderLabel _receiptEntryDisplayHeaderLabel;
		private CaptionHeaderLabel _receiptEntryEntryHeaderLabel;
		private CaptionHeaderLabel _receiptEntrySettingHeaderLabel;
		private CommonAccessGrid _receiptEntryPracticeAccessGrid;
		private CaptionUltraCheckEditor _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor;
		private CaptionUltraCheckEditor _receiptEntryImpliedDecimalUltraCheckEditor;
		private UltraComboEditor _receiptEntryStartupTabUltraComboEditor;
		private CaptionLabel _receiptEntryStartupTabLabel;
		private UltraComboEditor _timeEntryStartupTabUltraComboEditor;
		private CaptionLabel _timeEntryStartupTabLabel;
		private CaptionUltraCheckEditor _allowSimultaneousTimersUltraCheckEditor;
		private CaptionUltraCheckEditor _autoApplyOpenCredits;
		private CaptionUltraCheckEditor _promptToApplyCreditsInDetailBilling;
		private CaptionUltraCheckEditor _displayTaskSelectionUltraCheckEditor;
		private CaptionUltraCheckEditor _startProjectTimerUltraCheckEditor;
		private CaptionUltraCheckEditor _startPhoneTimerUltraCheckEditor;
		private CheckListExplanationControl _userPrefCommonControl;
		private CaptionUltraCheckEditor _markZeroInvoiceAsPrintedUltraCheckEditor;
		private CaptionUltraCheckEditor _billingAutoSelectChildClientsUltraCheckEditor;
		private CommonDropDownList _receiptDateDropDownList;
		/// <summary>
		/// These are check editors rather than RadioButton controls, so nothing in their type makes
		/// one choice clear another.
		/// </summary>
		private CaptionUltraCheckEditor _roundUpRadioButton;
		private CaptionUltraCheckEditor _standardRoundingRadioButton;
		private CaptionUltraCheckEditor _noRoundingRadioButton;
		private CaptionUltraCheckEditor _billingRoundUpRadioButton;
		private CaptionUltraCheckEditor _billingStandardRoundingRadioButton;
		private CaptionUltraCheckEditor _billingNoRoundingRadioButton;
		private CaptionUltraCheckEditor _minutesRadioButton;
		private CaptionUltraCheckEditor _hoursRadioButton;
		private CaptionHeaderLabel _selectionHeaderLabel;
		private CaptionHeaderLabel _timerBehaviorHeaderLabel;
		private CaptionUltraCheckEditor _roundAccumulatedTimerRadioButton;
		private CaptionUltraCheckEditor _roundEachTimerRadioButton;
		private CaptionUltraCheckEditor _displayCustomFieldsUltraCheckEditor;
		private CaptionUltraCheckEditor _autoFillUltraCheckEditor;
		private CaptionUltraCheckEditor _showClientUltraCheckEditor;
		private CaptionHeaderLabel _descriptionsHeaderLabel;
		private CaptionUltraCheckEditor _showBillerNoteUltraCheckEditor;
		private CaptionUltraCheckEditor _showCommentUltraCheckEditor;
		private CaptionUltraCheckEditor _showActivityUltraCheckEditor;
		private CaptionUltraCheckEditor _showProjectUltraCheckEditor;
		private CaptionUltraCheckEditor _showEngagementUltraCheckEditor;
		private CaptionUltraCheckEditor _displayEducationSelectionCheckEditor;
		private CommonDropDownList _billingDefaultWipDateDropDownList;
		private CaptionLabel _defaultWipThroughLabel;
		private DropDownCalendar _billingCustomWipDropDownCalendar;
		private TabPage _schedulingTabPage;
		private CaptionLabel _bottomLabel;
		private CaptionLabel _topSchedulingLabel;
		private CaptionUltraCheckEditor _enableUrgentTabCheckBox;
		/// <summary>
		/// ErrorProvider draws an error icon with a tooltip beside any control given a message
		/// through SetError.
		/// </summary>
		private ErrorProvider errorProvider1;
		/// <summary>
		/// Components added to an IContainer are disposed along with it, so non-visual components
		/// created with this container, such as an ErrorProvider, are released when it is disposed.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private SubFilterControl _subFilterControl;
		private CaptionLabel label2;
		private CaptionLabel label1;
		/// <summary>
		/// NumericUpDown holds a decimal Value limited to Minimum and Maximum, 0 to 100 unless
		/// changed. Setting Value out of range in code throws ArgumentOutOfRangeException, and an
		/// integer day count read from it needs a conversion.
		/// </summary>
		private System.Windows.Forms.NumericUpDown _dueWithinNotScheduledDaysNumericUpDown;
		private System.Windows.Forms.NumericUpDown _dueWithinNotAssignedDaysNumericUpDown;
		/// <summary>
		/// Nine check editors for the scheduling page follow, then four header labels.
		/// </summary>
		private CaptionUltraCheckEditor _matchFilter1CheckBox;
		private CaptionUltraCheckEditor _overscheduledCheckBox;
		private CaptionUltraCheckEditor _dueWithinNotScheduledCheckBox;
		private CaptionUltraCheckEditor _dueWithInNotAssignedCheckBox;
		private CaptionUltraCheckEditor _pastDueCheckBox;
		private CaptionUltraCheckEditor _targetPastNotScheduled;
		private CaptionUltraCheckEditor _targetPastNotAssigned;
		private CaptionUltraCheckEditor _highPriorityNotScheduled;
		private CaptionUltraCheckEditor _highPriorityNotAssigned;
		private CaptionHeaderLabel _otherLabel;
		private CaptionHeaderLabel _dueDateLabel;
		private CaptionHeaderLabel _targetDateLabel;
		private CaptionHeaderLabel _priorityLabel;
		private CaptionUltraCheckEditor _showStaffUltraCheckEditor;
		private CaptionUltraCheckEditor _receiptEntryDisplayCustomFieldsUltraCheckEditor;
		private CaptionUltraCheckEditor _receiptEntryDisplayLinksUltraCheckEditor;
		/// <summary>
		/// Five TableLayoutPanel fields are declared, one named for each tab. They arrange children
		/// by row and column cells, while the FlowLayoutPanel fields place children in sequence and
		/// wrap them.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelTimeandExpense;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		/// <summary>
		/// Four group-maker fields exist: these three and a fourth for bill rounding declared
		/// further down.
		/// </summary>
		private CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMakerTimerRounding;
		private CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMakerRoundElapsedTime;
		private CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMakerEntry;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelSystem;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelBilling;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelReceiptandAdjustment;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelScheduling;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelDaysnotScheduled;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelDaysnotAssigned;
		private CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMakerBillRounding;
		/// <summary>
		/// CLDR is the Unicode Common Locale Data Repository, and the parser type comes from the
		/// TelveTro.Common.CLDR namespace imported above.
		/// </summary>
		private CLDRUnitParser _cldrUnitParser;
		/// <summary>
		/// A DataSet holds DataTables reached by name strings, the kind of lookup the table and
		/// column constants above can supply.
		/// </summary>
		private DataSet _billingData;
	}
}
