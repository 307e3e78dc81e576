/*
 * Holds the private state and child controls of a staff setup screen. The controls are organised
 * as tab pages for main details, contact info, rates, skills, memo, security, custom fields,
 * benefits and targets. Four binding managers follow the staff list, the selected staff record,
 * its rate table and its skill area ratings. Two facades and a search filter presenter sit
 * alongside them. Dispose releases the component container, both facades, the search filter
 * presenter and the search results model, then hands off to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// this class represent the Staff setup control
	/// </summary>
	public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
        //This is a *.ico image that is in a *.bmp wrapper. It has
        //a name of $154 because if it was called ID_ICON_PERSON it would
        //conflict with other images in *.dlls that have the same hex id. Namely,
        //ID_ICON_PERSON is hex number 154. So if this was named $154 it
        //would conflict with PracticeIcon_Client if that was loadeded first since it uses the
        //154 hex number as well. When named $154 it is loaded by name, which is safer.
        //See TRAC 67429 for info on this hack.
        private readonly Image _defaultPersonalImage = TelveTro.Common.Win32.ResourceHelper.LoadBitmapFromFileAsImage(
            TelveTro.Common.Win32.ResourceUtility.GetModuleNameFromAssemblyChecked(
            typeof(TelveTro.Practice.Images.Loader).Assembly), "$154");

		#region Private fields

        private StaffTargetPresenter _staffTargetPresenter;

        /// <summary>
        /// Each currency manager follows the current row of one bound source: the staff list, the
        /// chosen staff record, that record's rate table and its skill area ratings; moving a
        /// manager's position changes what its bound editors display.
        /// </summary>
        private BindingManagerBase _staffListBindingManager;
        private BindingManagerBase _staffBindingManager;
        private BindingManagerBase _staffRateTableBindingManager;
        private BindingManagerBase _staffAreaRatingBindingManager;

        /// <summary>
        /// Typed as object, so each of these can hold any value a bound editor reports, null
        /// included, without a conversion.
        /// </summary>
        private object _lastStatus;
        private object _lastHired;
        private object _lastType;

        private bool _staffPositionChanging;

		/// <summary>
		/// Both facades are disposed in Dispose with no null check, so they must be assigned before
		/// Dispose runs with disposing set to true.
		/// </summary>
		private readonly StaffSetupFacade _staffSetupFacade;
		private readonly SecurityGroupSetupFacade _securityGroupSetupFacade;

		private TelveTro.Common.Settings.Client.CommonSplitterSettings _splitterSettings;

		/// <summary>
		/// Context menus of the on-the-fly kind, one for the security group list and one for the
		/// benefits grid.
		/// </summary>
		private readonly TelveTro.Common.Controls.Grid.OnTheFlyContextMenuStrip _securityGroupContextMenuStrip;

		private readonly OnTheFlyContextMenuStrip _benefitContextMenuStrip;

		/// <summary>
		/// Search boxes used to pick a skill area and a skill rating for the staff member's area
		/// rating rows.
		/// </summary>
		private readonly StaffSkillAreaSearchTextBox _staffSkillAreaSearchTextBox;
		private readonly StaffSkillRatingSearchTextBox _staffSkillRatingSearchTextBox;

		
		#endregion

		#region Private controls

		private TabControl _staffTabControl;
		private TabPage _mainTabPage;
		private TabPage _contactInfoTabPage;
		private TabPage _ratesTabPage;
		private TabPage _skillsTabPage;
		private TabPage _memoTabPage;
		private TabPage _securityTabPage;
		private TabPage _customFieldsTabPage;

		private Infragistics.Win.UltraWinEditors.UltraTextEditor _lastUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _middleUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _firstUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _sortUltraTextEditor;

        private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        
		private CaptionLabel _lastLabel;
		private CaptionLabel _middleLabel;
		private CaptionLabel _firstLabel;
		private CaptionLabel _sortLabel;
		private CaptionLabel _idLabel;

		private DropDownCalendar _leftDropDownCalendar;
		private DropDownCalendar _hiredDropDownCalendar;

		private CaptionLabel _statusLabel;
		private CaptionLabel _leftLabel;
		private CaptionLabel _hiredLabel;
		private CaptionLabel _ssnLabel;
		private CommonDropDownList _typeDropDownList;
		private StaffSearchTextBox _supervisorSearchTextBox;
		private CommonDropDownList _departmentDropDownList;
		private OfficeSearchTextBox _officeSearchTextBox;
		private CaptionLabel _typeLabel;
		private CaptionLabel _supervisorLabel;
		private CaptionLabel _departmentLabel;
		private CaptionLabel _officeLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _certificationNumberUltraTextEditor;
		private DropDownCalendar _dateCertifiedDropDownCalendar;
		private DropDownCalendar _examPassedDropDownCalendar;
		private DropDownCalendar _experienceMetDropDownCalendar;
		private DropDownCalendar _educationMetDropDownCalendar;
		private CaptionLabel _certificationNumberLabel;
		private CaptionLabel _dateCertifiedLabel;
		private CaptionLabel _examPassedLabel;
		private CaptionLabel _experienceMetLabel;
		private CaptionLabel _educationMetLabel;
		private ImageBox _personalImagePictureBox;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _memoUltraTextEditor;
		/// <summary>
		/// Separate error providers for the staff record, its rate table, its billing rates and its
		/// security settings, so errors in one area are kept apart from the others.
		/// </summary>
		private TelveTro.Practice.Controls.PracticeErrorProvider _staffErrorProvider;
		private CaptionLabel _effectiveDateLabel;
		private CaptionLabel _costRateLabel;
		private DropDownCalendar _effectiveDateDropDownCalendar;
		private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _costRateCurrencyEditor;
		private CommonAccessGrid _billingRatesAccessGrid;
		private CaptionLabel _billingRatesLabel;
		private CommonDropDownList _billingRateTypeDropDownList;
		private CommonDropDownList _statusDropDownList;
		private TelveTro.Practice.Controls.PracticeErrorProvider _staffRateTableErrorProvider;
		private TelveTro.Practice.Controls.PracticeErrorProvider _staffBillingRateErrorProvider;
		private TelveTro.Practice.Controls.PracticeErrorProvider _staffSecurityErrorProvider;

		private CustomValueGrid _customValueGrid;

        private ContactSetupControl _contactSetupControl;


		#region Pseudo header labels

		private CaptionHeaderLabel _identificationHeaderLabel;
		private CaptionHeaderLabel _staffInfoHeaderLabel;
		private CaptionHeaderLabel _groupingsHeaderLabel;
		private CaptionHeaderLabel _cpaInfoHeaderLabel;
		#endregion

		private Panel _securityGroupsPanel;

		private NaturalOrderGrid _rateListUltraGrid;

		private FlowLayoutPanel _rateListBottomPanel;
		private Button _rateDeleteButton;
		private Button _rateAddButton;
		private Splitter _rateListSplitter;

		private CaptionHeaderLabel _ratesIdentificationHeaderLabel;

		private ContextMenu _rateGridContextMenu;
		private MenuItem _separatorMenuItem;
		private MenuItem _deleteMenuItem;

		private MaskedIdentificationNumberFormattedTextBox _ssnFormattedTextBox;
		private CaptionHeaderLabel _staffSetupOptionsHeaderLabel;
		private Infragistics.Win.Misc.UltraButton _userPreferencesUltraButton;
		private CaptionLabel _userPreferenceLabel;
		private CaptionHeaderLabel _skillsHeaderLabel;
		private CommonAccessGrid _areaRatingAccessGrid;

		private ContextMenu _skillSetContextMenu;
        private MenuItem _skillSetMenuItemSeperator;
        private MenuItem _deleteSkillSetMenuItem;
        private TabPage _benefitsTabPage;
        private CommonAccessGrid _benefitsGrid;
		private LinkLabel _editMultipleLabel;
		private Button _resetPasswordButton;
		private CaptionHeaderLabel _securityGroupsHeaderLabel;
		private CaptionLabel _groupPrivilegesLabel;
		private CaptionLabel _memberOfLabel;
		private Infragistics.Win.UltraWinTree.UltraTree _groupPrivilegesUltraTree;
		private CheckedListGrid _memberOfCheckedListGrid;
		private TabPage _staffTargetsTabPage;
		private StaffTargetView _staffTargetView;
		/// <summary>
		/// Column key shared by every reference to the edit button column, so the name is written
		/// only once.
		/// </summary>
		private const string EditButtonColumnName = "EditButton";
		private TableLayoutPanel _tableLayoutPanelMainTab;
		private FlowLayoutPanel _flowLayoutPanel1;
		private TableLayoutPanel _tableLayoutPanelSkillset;
		private Panel _rateListPanel;
		private Panel _rateListBorderPanel;
        private TableLayoutPanel _tableLayoutPanelRates;
        private TableLayoutPanel _tableLayoutPanelSecurity;

		#endregion

        /// <summary>
        /// Starts as null, and Dispose releases it only if it has been created by then.
        /// </summary>
        private SearchFilterPresenter _searchFilterPresenter = null;
                
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose; when the finalizer calls
            // with disposing false, only the base class runs.
            if (disposing)
            {
                // The container is created at its declaration, so this guard matters only if the
                // field is later set to null.
                if (components != null)
                {
                    components.Dispose();
                }

                // Both facades are released before the presenter and the model, and before the
                // base class tears down the controls.
                _staffSetupFacade.Dispose();
                _securityGroupSetupFacade.Dispose();

                if (_searchFilterPresenter != null)
                {
                    _searchFilterPresenter.Dispose();
                    // Clearing the field makes a second Dispose call skip this block instead of
                    // disposing the presenter again.
                    _searchFilterPresenter = null;
                }

                if (_searchResultsModel != null)
                {
                    _searchResultsModel.Dispose();
                    // Cleared for the same reason as the presenter, so a repeated Dispose leaves
                    // the model alone.
                    _searchResultsModel = null;
                }

            }
            // Runs on both paths, so the base class always gets to release its own resources
            // whatever the value of disposing.
            base.Dispose(disposing);
        }

		/// <summary>
		/// A container that's needed to get the IContainer interface that's required by our custom
		/// FormContextComponent. Implementing IContainer ourselves proved difficult because IContainer
		/// depends on IComponent, which has required public EventHandler events.
		/// </summary>
		private System.ComponentModel.IContainer components = new System.ComponentModel.Container();
	}
}
