/*
 * Edits one contact held in the "Contact" table of a DataSet that the host assigns through
 * Datasource. BindControls binds the text editors, language list and linked text boxes to that
 * table, and ties the off-screen _keyComboBox to the same binding manager, so ContactKey both
 * reads and moves the current contact. Setting ContactKey refreshes the category,
 * additional-contact and association lists, the language row, the portal panel, and the Links and
 * Custom Fields tabs, which are fetched lazily once per contact key. The _refreshing flag keeps
 * these programmatic refreshes from counting as user edits or raising ValueChanged. The host calls
 * OnSaving before a save to create, reassign or drop portal users, and FixMappingErrors to settle
 * legacy portal mapping rows. Datasource must be set before ContactKey, AddNewContact or the save
 * hooks are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Digita;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;

using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class ContactSetupControl : UserControl
	{
		/// <summary>
		/// Created in the constructor and holding the single copy-contact item; OnEnabledChanged
		/// assigns it as the control's ContextMenu only while the control is editable.
		/// </summary>
		private readonly ContextMenu _copyContextMenu;

		#region Fields

		private CaptionLabel _languageUltraLabel;
		private CommonDropDownList _languageCommonDropDownList;

		/// <summary>
		/// The bound DataSet; it may be a SetupFacade subclass, which
		/// RefreshLinksAndCustomFieldsBinding and SetupFacade_FacadeUpdated test for by type.
		/// </summary>
		private DataSet _datasource;
		/// <summary>
		/// Contact keys whose custom field values have already been fetched; HashSet.Add returning
		/// false is what skips a repeat fetch. ClearLoadedLinksCustomFields empties it.
		/// </summary>
		private HashSet<int> _loadedCustomFieldContactKeys = new HashSet<int>();
		/// <summary>
		/// Contact keys whose link rows have already been requested, used the same way as the
		/// custom-field set.
		/// </summary>
		private HashSet<int> _loadedLinksContactKeys = new HashSet<int>();
		/// <summary>
		/// Backing value for the hidden Enabled property; it starts false, so the constructor's
		/// OnEnabledChanged call leaves every editor read-only until the host enables the control.
		/// </summary>
		private bool _enabled;

		/// <summary>
		/// Set by OnValueChanged when the company editor changes outside a refresh; cleared
		/// whenever a nonzero ContactKey is set or AddNewContact runs.
		/// </summary>
		private bool _userChangedCompany;

		/// <summary>
		/// Same rule as the company flag, for the file-as editor.
		/// </summary>
		private bool _userChangedFileAs;

		/// <summary>
		/// Same rule as the company flag, for the name editor.
		/// </summary>
		private bool _userChangedName;

		/// <summary>
		/// While true, OnValueChanged neither sets the user-changed flags nor raises ValueChanged,
		/// so bindings pushing data into editors are not taken as edits.
		/// </summary>
		private bool _refreshing;

		/// <summary>
		/// Height of the language row as laid out by InitializeComponent, kept so ContactKey can
		/// restore the row after collapsing it to zero.
		/// </summary>
		private int _originalLanguageDropDownListRowHeight;

		private PracticeErrorProvider _contactErrorProvider;

		/// <summary>
		/// Rows of supported languages: the Value column holds the culture name and is the primary
		/// key, the Display column holds the text shown in the drop-down.
		/// </summary>
		private readonly DataTable _languageDataTable;
		private UltraTextEditor _salutationUltraTextEditor;
		private UltraTextEditor _companyUltraTextEditor;
		private UltraTextEditor _titleUltraTextEditor;
		private UltraTextEditor _nameUltraTextEditor;
		private UltraTextEditor _fileAsUltraTextEditor;
		private ContactAddressControl _contactAddressControl;
		private UltraTextEditor _websiteUltraTextEditor;
		private ComboBox _keyComboBox;
		private ContactEmailControl _contactEmailControl;
		private ContactPhoneNumberControl _contactPhoneNumberControl;
		private PortalSelectionControl _portalSelectionControl;
		private TableLayoutPanel _topTableLayoutPanel;
		private UltraButton _websiteUltraButton;
		private TabControl tabControl1;
		private TabPage _relationshipsTabPage;
		private TableLayoutPanel _bottomTabTableLayoutPanel;
		private ContactLinkedTextBox _associationsLinkedTextBox;
		private UltraButton _additionalContactsUltraButton;
		private ContactLinkedTextBox _additionalContactsLinkedTextBox;
		private UltraButton _associationsUltraButton;
		private UltraButton _categoriesUltraButton;
		private LinkedTextBox _categoriesLinkedTextBox;
		private HeaderLabel _categoriesHeaderLabel;
		private HeaderLabel _additionalContactsHeaderLabel;
		private HeaderLabel _associationsHeaderLabel;
		private CaptionLabel _associationsUltraLabel;
		private TabPage _linksTabPage;
		private LinksControl _linksControl;
		private TabPage _customFieldsTabPage;
		private CustomValueGrid _customValuesGrid;

		private ContextMenuButtonWithTableLayout _emailPicker;
		private ContextMenuButtonWithTableLayout _addressPicker;
		private Panel _tabControlContainerPanel;

		/// <summary>
		/// Name of both the key column of the language table and the drop-down property that
		/// BindControls binds to the contact's preferred locale.
		/// </summary>
		private string _languageTableValueColumnName = "Value";

		private string _languageTableDisplayColumnName = "Display";

		/// <summary>
		/// Culture names mapped to functions rather than strings so each AddOrRefreshLanguages call
		/// reads the resource text in the current UI culture.
		/// </summary>
		private readonly Dictionary<string, Func<string>> _languageToDescriptionMap = new Dictionary<string, Func<string>>();

		#endregion

		/// <summary>
		/// The facade events are static, so without unsubscribing they would keep this control
		/// reachable and keep calling RefreshData after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				FirmSetupFacade.FacadeUpdated -= SetupFacade_FacadeUpdated;
				OfficeSetupFacade.FacadeUpdated -= SetupFacade_FacadeUpdated;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void InitializeComponent()
		{
			this._countyLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._cityUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._portalLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._internetLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._websiteUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._addressesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._fileAsUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._phoneHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._salutationUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._nameUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._titleUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._companyUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._contactHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._displayAsLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._salutationUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._companyUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._titleUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._nameUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._fileAsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._websiteUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._keyComboBox = new System.Windows.Forms.ComboBox();
			this._topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._contactPhoneNumberControl = new TelveTro.Practice.Presentation.Setup.ContactPhoneNumberControl();
			this._contactEmailControl = new TelveTro.Practice.Presentation.Setup.ContactEmailControl();
			this._portalSelectionControl = new TelveTro.Practice.Presentation.Setup.PortalSelectionControl();
			this._websiteUltraButton = new Infragistics.Win.Misc.UltraButton();
			this._emailPicker = new TelveTro.Common.Controls.ContextMenuButtonWithTableLayout();
			this._addressPicker = new TelveTro.Common.Controls.ContextMenuButtonWithTableLayout();
			this._contactAddressControl = new TelveTro.Practice.Presentation.Setup.ContactAddressControl();
			this._languageUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._languageCommonDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this._relationshipsTabPage = new System.Windows.Forms.TabPage();
			this._bottomTabTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._associationsLinkedTextBox = new TelveTro.Practice.Controls.ContactLinkedTextBox();
			this._additionalContactsUltraButton = new Infragistics.Win.Misc.UltraButton();
			this._additionalContactsLinkedTextBox = new TelveTro.Practice.Controls.ContactLinkedTextBox();
			this._associationsUltraButton = new Infragistics.Win.Misc.UltraButton();
			this._categoriesUltraButton = new Infragistics.Win.Misc.UltraButton();
			this._categoriesLinkedTextBox = new TelveTro.Common.Controls.LinkedTextBox();
			this._categoriesHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
			this._additionalContactsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
			this._associationsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
			this._associationsUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._linksTabPage = new System.Windows.Forms.TabPage();
			this._linksControl = new LinksControl();
			this._customFieldsTabPage = new System.Windows.Forms.TabPage();
			this._customValuesGrid = new CustomValueGrid();
			this._contactErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			this._tabControlContainerPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._salutationUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._companyUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._titleUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._nameUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fileAsUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._websiteUltraTextEditor)).BeginInit();
			this._topTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._languageCommonDropDownList)).BeginInit();
			this.tabControl1.SuspendLayout();
			this._relationshipsTabPage.SuspendLayout();
			this._bottomTabTableLayoutPanel.SuspendLayout();
			this._linksTabPage.SuspendLayout();
			this._customFieldsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._contactErrorProvider)).BeginInit();
			this._tabControlContainerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _countyLabel
			// 
			this._countyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._countyLabel.AutoSize = true;
			this._countyLabel.Location = new System.Drawing.Point(11, 238);
			this._countyLabel.Name = "_countyLabel";
			this._countyLabel.Size = new System.Drawing.Size(106, 25);
			this._countyLabel.TabIndex = 17;
			// 
			// _cityUltraLabel
			// 
			this._cityUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._cityUltraLabel.AutoSize = true;
			this._cityUltraLabel.Location = new System.Drawing.Point(11, 213);
			this._cityUltraLabel.Name = "_cityUltraLabel";
			this._cityUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._cityUltraLabel.TabIndex = 16;
			// 
			// _portalLabel
			// 
			this._portalLabel.AutoSize = true;
			this._portalLabel.Location = new System.Drawing.Point(11, 434);
			this._portalLabel.Margin = new System.Windows.Forms.Padding(3, 6, 0, 0);
			this._portalLabel.Name = "_portalLabel";
			this._portalLabel.Size = new System.Drawing.Size(65, 13);
			this._portalLabel.TabIndex = 25;
			// 
			// _internetLabel
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._internetLabel, 10);
			this._internetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._internetLabel.Location = new System.Drawing.Point(3, 304);
			this._internetLabel.Name = "_internetLabel";
			this._internetLabel.Size = new System.Drawing.Size(517, 19);
			this._internetLabel.TabIndex = 18;
			// 
			// _websiteUltraLabel
			// 
			this._websiteUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._websiteUltraLabel.AutoSize = true;
			this._websiteUltraLabel.Location = new System.Drawing.Point(11, 399);
			this._websiteUltraLabel.Name = "_websiteUltraLabel";
			this._websiteUltraLabel.Size = new System.Drawing.Size(106, 29);
			this._websiteUltraLabel.TabIndex = 22;
			// 
			// _addressesHeaderLabel
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._addressesHeaderLabel, 10);
			this._addressesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._addressesHeaderLabel.Location = new System.Drawing.Point(3, 144);
			this._addressesHeaderLabel.Name = "_addressesHeaderLabel";
			this._addressesHeaderLabel.Size = new System.Drawing.Size(517, 19);
			this._addressesHeaderLabel.TabIndex = 13;
			// 
			// _fileAsUltraLabel
			// 
			this._fileAsUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._fileAsUltraLabel.AutoSize = true;
			this._fileAsUltraLabel.Location = new System.Drawing.Point(11, 119);
			this._fileAsUltraLabel.Name = "_fileAsUltraLabel";
			this._fileAsUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._fileAsUltraLabel.TabIndex = 9;
			// 
			// _phoneHeaderLabel
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._phoneHeaderLabel, 5);
			this._phoneHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._phoneHeaderLabel.Location = new System.Drawing.Point(265, 0);
			this._phoneHeaderLabel.Name = "_phoneHeaderLabel";
			this._phoneHeaderLabel.Size = new System.Drawing.Size(255, 19);
			this._phoneHeaderLabel.TabIndex = 11;
			// 
			// _salutationUltraLabel
			// 
			this._salutationUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._salutationUltraLabel.AutoSize = true;
			this._salutationUltraLabel.Location = new System.Drawing.Point(11, 94);
			this._salutationUltraLabel.Name = "_salutationUltraLabel";
			this._salutationUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._salutationUltraLabel.TabIndex = 7;
			// 
			// _nameUltraLabel
			// 
			this._nameUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._nameUltraLabel.AutoSize = true;
			this._nameUltraLabel.Location = new System.Drawing.Point(11, 19);
			this._nameUltraLabel.Name = "_nameUltraLabel";
			this._nameUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._nameUltraLabel.TabIndex = 1;
			// 
			// _titleUltraLabel
			// 
			this._titleUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._titleUltraLabel.AutoSize = true;
			this._titleUltraLabel.Location = new System.Drawing.Point(11, 44);
			this._titleUltraLabel.Name = "_titleUltraLabel";
			this._titleUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._titleUltraLabel.TabIndex = 3;
			// 
			// _companyUltraLabel
			// 
			this._companyUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._companyUltraLabel.AutoSize = true;
			this._companyUltraLabel.Location = new System.Drawing.Point(11, 69);
			this._companyUltraLabel.Name = "_companyUltraLabel";
			this._companyUltraLabel.Size = new System.Drawing.Size(106, 25);
			this._companyUltraLabel.TabIndex = 5;
			// 
			// _contactHeaderLabel
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._contactHeaderLabel, 5);
			this._contactHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._contactHeaderLabel.Location = new System.Drawing.Point(3, 0);
			this._contactHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this._contactHeaderLabel.Name = "_contactHeaderLabel";
			this._contactHeaderLabel.Size = new System.Drawing.Size(259, 19);
			this._contactHeaderLabel.TabIndex = 0;
			// 
			// _displayAsLabel
			// 
			this._displayAsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._displayAsLabel.AutoSize = true;
			this._displayAsLabel.Location = new System.Drawing.Point(11, 351);
			this._displayAsLabel.Margin = new System.Windows.Forms.Padding(3);
			this._displayAsLabel.Name = "_displayAsLabel";
			this._displayAsLabel.Size = new System.Drawing.Size(106, 22);
			this._displayAsLabel.TabIndex = 21;
			// 
			// _salutationUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._salutationUltraTextEditor, 2);
			this._salutationUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._salutationUltraTextEditor.Location = new System.Drawing.Point(123, 97);
			this._salutationUltraTextEditor.Name = "_salutationUltraTextEditor";
			this._salutationUltraTextEditor.Size = new System.Drawing.Size(132, 21);
			this._salutationUltraTextEditor.TabIndex = 8;
			this._salutationUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// _companyUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._companyUltraTextEditor, 2);
			this._companyUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._companyUltraTextEditor.Location = new System.Drawing.Point(123, 72);
			this._companyUltraTextEditor.Name = "_companyUltraTextEditor";
			this._companyUltraTextEditor.Size = new System.Drawing.Size(132, 21);
			this._companyUltraTextEditor.TabIndex = 6;
			this._companyUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// _titleUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._titleUltraTextEditor, 2);
			this._titleUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._titleUltraTextEditor.Location = new System.Drawing.Point(123, 47);
			this._titleUltraTextEditor.Name = "_titleUltraTextEditor";
			this._titleUltraTextEditor.Size = new System.Drawing.Size(132, 21);
			this._titleUltraTextEditor.TabIndex = 4;
			this._titleUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// _nameUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._nameUltraTextEditor, 2);
			this._nameUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._nameUltraTextEditor.Location = new System.Drawing.Point(123, 22);
			this._nameUltraTextEditor.Name = "_nameUltraTextEditor";
			this._nameUltraTextEditor.Size = new System.Drawing.Size(132, 21);
			this._nameUltraTextEditor.TabIndex = 2;
			this._nameUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			this._nameUltraTextEditor.Validated += new System.EventHandler(this._nameUltraTextEditor_Validated);
			// 
			// _fileAsUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._fileAsUltraTextEditor, 2);
			this._fileAsUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fileAsUltraTextEditor.Location = new System.Drawing.Point(123, 122);
			this._fileAsUltraTextEditor.Name = "_fileAsUltraTextEditor";
			this._fileAsUltraTextEditor.Size = new System.Drawing.Size(132, 21);
			this._fileAsUltraTextEditor.TabIndex = 10;
			this._fileAsUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			this._fileAsUltraTextEditor.Validated += new System.EventHandler(this._fileAsUltraTextEditor_Validated);
			// 
			// _websiteUltraTextEditor
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._websiteUltraTextEditor, 6);
			this._websiteUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._websiteUltraTextEditor.Location = new System.Drawing.Point(123, 402);
			this._websiteUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this._websiteUltraTextEditor.Name = "_websiteUltraTextEditor";
			this._websiteUltraTextEditor.Size = new System.Drawing.Size(327, 21);
			this._websiteUltraTextEditor.TabIndex = 23;
			this._websiteUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			this._websiteUltraTextEditor.Validated += new System.EventHandler(this._websiteUltraTextEditor_Validated);
			// 
			// _keyComboBox
			// 
			this._keyComboBox.BackColor = System.Drawing.Color.Red;
			this._keyComboBox.Location = new System.Drawing.Point(60, 619);
			this._keyComboBox.Name = "_keyComboBox";
			this._keyComboBox.Size = new System.Drawing.Size(43, 21);
			this._keyComboBox.TabIndex = 0;
			this._keyComboBox.TabStop = false;
			// 
			// _topTableLayoutPanel
			// 
			this._topTableLayoutPanel.AutoSize = true;
			this._topTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._topTableLayoutPanel.ColumnCount = 10;
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 43F));
			this._topTableLayoutPanel.Controls.Add(this._countyLabel, 1, 10);
			this._topTableLayoutPanel.Controls.Add(this._cityUltraLabel, 1, 9);
			this._topTableLayoutPanel.Controls.Add(this._contactPhoneNumberControl, 6, 1);
			this._topTableLayoutPanel.Controls.Add(this._contactEmailControl, 2, 13);
			this._topTableLayoutPanel.Controls.Add(this._portalLabel, 1, 17);
			this._topTableLayoutPanel.Controls.Add(this._websiteUltraTextEditor, 2, 16);
			this._topTableLayoutPanel.Controls.Add(this._internetLabel, 0, 12);
			this._topTableLayoutPanel.Controls.Add(this._websiteUltraLabel, 1, 16);
			this._topTableLayoutPanel.Controls.Add(this._addressesHeaderLabel, 0, 6);
			this._topTableLayoutPanel.Controls.Add(this._fileAsUltraTextEditor, 2, 5);
			this._topTableLayoutPanel.Controls.Add(this._fileAsUltraLabel, 1, 5);
			this._topTableLayoutPanel.Controls.Add(this._phoneHeaderLabel, 5, 0);
			this._topTableLayoutPanel.Controls.Add(this._salutationUltraLabel, 1, 4);
			this._topTableLayoutPanel.Controls.Add(this._nameUltraLabel, 1, 1);
			this._topTableLayoutPanel.Controls.Add(this._nameUltraTextEditor, 2, 1);
			this._topTableLayoutPanel.Controls.Add(this._titleUltraLabel, 1, 2);
			this._topTableLayoutPanel.Controls.Add(this._companyUltraTextEditor, 2, 3);
			this._topTableLayoutPanel.Controls.Add(this._companyUltraLabel, 1, 3);
			this._topTableLayoutPanel.Controls.Add(this._titleUltraTextEditor, 2, 2);
			this._topTableLayoutPanel.Controls.Add(this._salutationUltraTextEditor, 2, 4);
			this._topTableLayoutPanel.Controls.Add(this._portalSelectionControl, 2, 17);
			this._topTableLayoutPanel.Controls.Add(this._contactHeaderLabel, 0, 0);
			this._topTableLayoutPanel.Controls.Add(this._websiteUltraButton, 8, 16);
			this._topTableLayoutPanel.Controls.Add(this._emailPicker, 1, 13);
			this._topTableLayoutPanel.Controls.Add(this._displayAsLabel, 1, 14);
			this._topTableLayoutPanel.Controls.Add(this._addressPicker, 1, 7);
			this._topTableLayoutPanel.Controls.Add(this._contactAddressControl, 2, 7);
			this._topTableLayoutPanel.Controls.Add(this._languageUltraLabel, 1, 18);
			this._topTableLayoutPanel.Controls.Add(this._languageCommonDropDownList, 2, 18);
			this._topTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._topTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._topTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._topTableLayoutPanel.Name = "_topTableLayoutPanel";
			this._topTableLayoutPanel.RowCount = 19;
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 57F));
			this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._topTableLayoutPanel.Size = new System.Drawing.Size(523, 514);
			this._topTableLayoutPanel.TabIndex = 0;
			// 
			// _contactPhoneNumberControl
			// 
			this._contactPhoneNumberControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._contactPhoneNumberControl.AutoScroll = true;
			this._contactPhoneNumberControl.AutoSize = true;
			this._contactPhoneNumberControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._topTableLayoutPanel.SetColumnSpan(this._contactPhoneNumberControl, 4);
			this._contactPhoneNumberControl.Contact = null;
			this._contactPhoneNumberControl.Datasource = null;
			this._contactPhoneNumberControl.Location = new System.Drawing.Point(266, 19);
			this._contactPhoneNumberControl.Margin = new System.Windows.Forms.Padding(0);
			this._contactPhoneNumberControl.Name = "_contactPhoneNumberControl";
			this._topTableLayoutPanel.SetRowSpan(this._contactPhoneNumberControl, 5);
			this._contactPhoneNumberControl.Size = new System.Drawing.Size(257, 125);
			this._contactPhoneNumberControl.TabIndex = 12;
			this._contactPhoneNumberControl.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// _contactEmailControl
			// 
			this._contactEmailControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._topTableLayoutPanel.SetColumnSpan(this._contactEmailControl, 8);
			this._contactEmailControl.ContactKey = 0;
			this._contactEmailControl.Datasource = null;
			this._contactEmailControl.Enabled = false;
			this._contactEmailControl.Location = new System.Drawing.Point(120, 323);
			this._contactEmailControl.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this._contactEmailControl.Name = "_contactEmailControl";
			this._topTableLayoutPanel.SetRowSpan(this._contactEmailControl, 3);
			this._contactEmailControl.Size = new System.Drawing.Size(400, 76);
			this._contactEmailControl.TabIndex = 20;
			this._contactEmailControl.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			this._contactEmailControl.Validated += new System.EventHandler(this._contactEmailControl_Validated);
			// 
			// _portalSelectionControl
			// 
			this._topTableLayoutPanel.SetColumnSpan(this._portalSelectionControl, 8);
			this._portalSelectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._portalSelectionControl.Location = new System.Drawing.Point(120, 428);
			this._portalSelectionControl.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this._portalSelectionControl.Name = "_portalSelectionControl";
			this._portalSelectionControl.Size = new System.Drawing.Size(401, 57);
			this._portalSelectionControl.TabIndex = 26;
			// 
			// _websiteUltraButton
			// 
			this._contactErrorProvider.SetIconAlignment(this._websiteUltraButton, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this._websiteUltraButton.Location = new System.Drawing.Point(451, 401);
			this._websiteUltraButton.Margin = new System.Windows.Forms.Padding(1, 2, 0, 3);
			this._websiteUltraButton.Name = "_websiteUltraButton";
			this._websiteUltraButton.Size = new System.Drawing.Size(24, 24);
			this._websiteUltraButton.TabIndex = 24;
			this._websiteUltraButton.Click += new System.EventHandler(this._websiteUltraButton_Click);
			// 
			// _emailPicker
			// 
			this._emailPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._emailPicker.AutoSize = true;
			this._emailPicker.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._emailPicker.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
			this._emailPicker.Location = new System.Drawing.Point(8, 323);
			this._emailPicker.Margin = new System.Windows.Forms.Padding(0);
			this._emailPicker.Name = "_emailPicker";
			this._emailPicker.Size = new System.Drawing.Size(112, 25);
			this._emailPicker.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.Description;
			this._emailPicker.TabIndex = 19;
			this._emailPicker.TextLabelPadding = new System.Windows.Forms.Padding(0);
			// 
			// _addressPicker
			// 
			this._addressPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._addressPicker.AutoSize = true;
			this._addressPicker.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._addressPicker.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
			this._addressPicker.Location = new System.Drawing.Point(8, 163);
			this._addressPicker.Margin = new System.Windows.Forms.Padding(0);
			this._addressPicker.Name = "_addressPicker";
			this._addressPicker.Size = new System.Drawing.Size(112, 25);
			this._addressPicker.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.Description;
			this._addressPicker.TabIndex = 14;
			this._addressPicker.TextLabelPadding = new System.Windows.Forms.Padding(0);
			// 
			// _contactAddressControl
			// 
			this._contactAddressControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._topTableLayoutPanel.SetColumnSpan(this._contactAddressControl, 8);
			this._contactAddressControl.ContactKey = 0;
			this._contactAddressControl.Datasource = null;
			this._contactAddressControl.Enabled = false;
			this._contactAddressControl.Location = new System.Drawing.Point(120, 163);
			this._contactAddressControl.Margin = new System.Windows.Forms.Padding(0);
			this._contactAddressControl.Name = "_contactAddressControl";
			this._topTableLayoutPanel.SetRowSpan(this._contactAddressControl, 5);
			this._contactAddressControl.Size = new System.Drawing.Size(403, 141);
			this._contactAddressControl.TabIndex = 15;
			this._contactAddressControl.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// _languageUltraLabel
			// 
			this._languageUltraLabel.AutoSize = true;
			this._languageUltraLabel.Location = new System.Drawing.Point(11, 491);
			this._languageUltraLabel.Margin = new System.Windows.Forms.Padding(3, 6, 0, 0);
			this._languageUltraLabel.Name = "_languageUltraLabel";
			this._languageUltraLabel.Size = new System.Drawing.Size(105, 13);
			this._languageUltraLabel.TabIndex = 27;
			// 
			// _languageCommonDropDownList
			// 
			this._languageCommonDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			this._topTableLayoutPanel.SetColumnSpan(this._languageCommonDropDownList, 2);
			this._languageCommonDropDownList.Location = new System.Drawing.Point(123, 488);
			this._languageCommonDropDownList.Name = "_languageCommonDropDownList";
			this._languageCommonDropDownList.Size = new System.Drawing.Size(132, 22);
			this._languageCommonDropDownList.TabIndex = 28;
			this._languageCommonDropDownList.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this._relationshipsTabPage);
			this.tabControl1.Controls.Add(this._linksTabPage);
			this.tabControl1.Controls.Add(this._customFieldsTabPage);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(5, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(513, 173);
			this.tabControl1.TabIndex = 27;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// _relationshipsTabPage
			// 
			this._relationshipsTabPage.Controls.Add(this._bottomTabTableLayoutPanel);
			this._relationshipsTabPage.Location = new System.Drawing.Point(4, 22);
			this._relationshipsTabPage.Margin = new System.Windows.Forms.Padding(0);
			this._relationshipsTabPage.Name = "_relationshipsTabPage";
			this._relationshipsTabPage.Size = new System.Drawing.Size(505, 147);
			this._relationshipsTabPage.TabIndex = 0;
			this._relationshipsTabPage.UseVisualStyleBackColor = true;
			// 
			// _bottomTabTableLayoutPanel
			// 
			this._bottomTabTableLayoutPanel.ColumnCount = 4;
			this._bottomTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._bottomTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._bottomTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._bottomTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._bottomTabTableLayoutPanel.Controls.Add(this._associationsLinkedTextBox, 1, 6);
			this._bottomTabTableLayoutPanel.Controls.Add(this._additionalContactsUltraButton, 2, 3);
			this._bottomTabTableLayoutPanel.Controls.Add(this._additionalContactsLinkedTextBox, 1, 3);
			this._bottomTabTableLayoutPanel.Controls.Add(this._associationsUltraButton, 2, 6);
			this._bottomTabTableLayoutPanel.Controls.Add(this._categoriesUltraButton, 2, 1);
			this._bottomTabTableLayoutPanel.Controls.Add(this._categoriesLinkedTextBox, 1, 1);
			this._bottomTabTableLayoutPanel.Controls.Add(this._categoriesHeaderLabel, 0, 0);
			this._bottomTabTableLayoutPanel.Controls.Add(this._additionalContactsHeaderLabel, 0, 2);
			this._bottomTabTableLayoutPanel.Controls.Add(this._associationsHeaderLabel, 0, 4);
			this._bottomTabTableLayoutPanel.Controls.Add(this._associationsUltraLabel, 1, 5);
			this._bottomTabTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._bottomTabTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._bottomTabTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._bottomTabTableLayoutPanel.Name = "_bottomTabTableLayoutPanel";
			this._bottomTabTableLayoutPanel.RowCount = 8;
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._bottomTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._bottomTabTableLayoutPanel.Size = new System.Drawing.Size(505, 147);
			this._bottomTabTableLayoutPanel.TabIndex = 19;
			// 
			// _associationsLinkedTextBox
			// 
			this._associationsLinkedTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._associationsLinkedTextBox.Location = new System.Drawing.Point(16, 123);
			this._associationsLinkedTextBox.Margin = new System.Windows.Forms.Padding(8, 3, 0, 3);
			this._associationsLinkedTextBox.Name = "_associationsLinkedTextBox";
			this._associationsLinkedTextBox.Size = new System.Drawing.Size(453, 22);
			this._associationsLinkedTextBox.TabIndex = 8;
			this._associationsLinkedTextBox.LinkDoubleClicked += new TelveTro.Common.Controls.LinkedTextBox.LinkDoubleClickedEventHandler(this.AssociationsLinkedTextBox_LinkDoubleClicked);
			this._associationsLinkedTextBox.SelectionChanged += new System.EventHandler(this.AssociationsLinkedTextBox_SelectionChanged);
			this._associationsLinkedTextBox.ItemContextMenuPopup += new TelveTro.Common.Controls.Grid.ItemContextMenuPopupHandler(this.AssociationsLinkedTextBox_ItemContextMenuPopup);
			this._associationsLinkedTextBox.ItemLoad += new TelveTro.Common.Controls.Grid.EditItemEventHandler(this.AssociationsLinkedTextBox_ItemLoad);
			this._associationsLinkedTextBox.Validated += new System.EventHandler(this.AssociationsLinkedTextBox_Validated);
			// 
			// _additionalContactsUltraButton
			// 
			this._additionalContactsUltraButton.Location = new System.Drawing.Point(469, 58);
			this._additionalContactsUltraButton.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this._additionalContactsUltraButton.Name = "_additionalContactsUltraButton";
			this._additionalContactsUltraButton.Size = new System.Drawing.Size(24, 24);
			this._additionalContactsUltraButton.TabIndex = 5;
			this._additionalContactsUltraButton.Click += new System.EventHandler(this._additionalContactsUltraButton_Click);
			// 
			// _additionalContactsLinkedTextBox
			// 
			this._additionalContactsLinkedTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._additionalContactsLinkedTextBox.Location = new System.Drawing.Point(16, 59);
			this._additionalContactsLinkedTextBox.Margin = new System.Windows.Forms.Padding(8, 3, 0, 3);
			this._additionalContactsLinkedTextBox.Name = "_additionalContactsLinkedTextBox";
			this._additionalContactsLinkedTextBox.Size = new System.Drawing.Size(453, 22);
			this._additionalContactsLinkedTextBox.TabIndex = 4;
			this._additionalContactsLinkedTextBox.LinkDoubleClicked += new TelveTro.Common.Controls.LinkedTextBox.LinkDoubleClickedEventHandler(this.AdditionalContactsLinkedTextBox_LinkDoubleClicked);
			this._additionalContactsLinkedTextBox.SelectionChanged += new System.EventHandler(this.AdditionalContactsLinkedTextBox_SelectionChanged);
			this._additionalContactsLinkedTextBox.ItemLoad += new TelveTro.Common.Controls.Grid.EditItemEventHandler(this.AdditionalContactsLinkedTextBox_ItemLoad);
			this._additionalContactsLinkedTextBox.Validated += new System.EventHandler(this.AdditionalContactsLinkedTextBox_Validated);
			// 
			// _associationsUltraButton
			// 
			this._associationsUltraButton.Location = new System.Drawing.Point(469, 122);
			this._associationsUltraButton.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this._associationsUltraButton.Name = "_associationsUltraButton";
			this._associationsUltraButton.Size = new System.Drawing.Size(24, 24);
			this._associationsUltraButton.TabIndex = 9;
			this._associationsUltraButton.Click += new System.EventHandler(this._associationsUltraButton_Click);
			// 
			// _categoriesUltraButton
			// 
			this._categoriesUltraButton.Location = new System.Drawing.Point(469, 16);
			this._categoriesUltraButton.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this._categoriesUltraButton.Name = "_categoriesUltraButton";
			this._categoriesUltraButton.Size = new System.Drawing.Size(24, 24);
			this._categoriesUltraButton.TabIndex = 2;
			this._categoriesUltraButton.Click += new System.EventHandler(this._categoriesUltraButton_Click);
			// 
			// _categoriesLinkedTextBox
			// 
			this._categoriesLinkedTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._categoriesLinkedTextBox.Location = new System.Drawing.Point(16, 17);
			this._categoriesLinkedTextBox.Margin = new System.Windows.Forms.Padding(8, 3, 0, 3);
			this._categoriesLinkedTextBox.Name = "_categoriesLinkedTextBox";
			this._categoriesLinkedTextBox.Size = new System.Drawing.Size(453, 22);
			this._categoriesLinkedTextBox.TabIndex = 1;
			this._categoriesLinkedTextBox.LinkDoubleClicked += new TelveTro.Common.Controls.LinkedTextBox.LinkDoubleClickedEventHandler(this.CategoriesLinkedTextBox_LinkDoubleClicked);
			this._categoriesLinkedTextBox.SelectionChanged += new System.EventHandler(this.CategoriesLinkedTextBox_SelectionChanged);
			this._categoriesLinkedTextBox.Validated += new System.EventHandler(this.CategoriesLinkedTextBox_Validated);
			// 
			// _categoriesHeaderLabel
			// 
			this._bottomTabTableLayoutPanel.SetColumnSpan(this._categoriesHeaderLabel, 8);
			this._categoriesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._categoriesHeaderLabel.Location = new System.Drawing.Point(8, 0);
			this._categoriesHeaderLabel.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this._categoriesHeaderLabel.Name = "_categoriesHeaderLabel";
			this._categoriesHeaderLabel.Size = new System.Drawing.Size(497, 14);
			this._categoriesHeaderLabel.TabIndex = 0;
			// 
			// _additionalContactsHeaderLabel
			// 
			this._bottomTabTableLayoutPanel.SetColumnSpan(this._additionalContactsHeaderLabel, 8);
			this._additionalContactsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._additionalContactsHeaderLabel.Location = new System.Drawing.Point(8, 42);
			this._additionalContactsHeaderLabel.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this._additionalContactsHeaderLabel.Name = "_additionalContactsHeaderLabel";
			this._additionalContactsHeaderLabel.Size = new System.Drawing.Size(497, 14);
			this._additionalContactsHeaderLabel.TabIndex = 3;
			// 
			// _associationsHeaderLabel
			// 
			this._bottomTabTableLayoutPanel.SetColumnSpan(this._associationsHeaderLabel, 8);
			this._associationsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._associationsHeaderLabel.Location = new System.Drawing.Point(8, 84);
			this._associationsHeaderLabel.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this._associationsHeaderLabel.Name = "_associationsHeaderLabel";
			this._associationsHeaderLabel.Size = new System.Drawing.Size(497, 14);
			this._associationsHeaderLabel.TabIndex = 6;
			// 
			// _associationsUltraLabel
			// 
			this._bottomTabTableLayoutPanel.SetColumnSpan(this._associationsUltraLabel, 2);
			this._associationsUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._associationsUltraLabel.Location = new System.Drawing.Point(13, 101);
			this._associationsUltraLabel.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
			this._associationsUltraLabel.Name = "_associationsUltraLabel";
			this._associationsUltraLabel.Size = new System.Drawing.Size(477, 16);
			this._associationsUltraLabel.TabIndex = 7;
			// 
			// _linksTabPage
			// 
			this._linksTabPage.Controls.Add(this._linksControl);
			this._linksTabPage.Location = new System.Drawing.Point(4, 22);
			this._linksTabPage.Name = "_linksTabPage";
			this._linksTabPage.Padding = new System.Windows.Forms.Padding(3);
			this._linksTabPage.Size = new System.Drawing.Size(505, 142);
			this._linksTabPage.TabIndex = 1;
			this._linksTabPage.UseVisualStyleBackColor = true;
			// 
			// _linksControl
			// 
			this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._linksControl.Location = new System.Drawing.Point(3, 3);
			this._linksControl.Name = "_linksControl";
			this._linksControl.Size = new System.Drawing.Size(499, 136);
			this._linksControl.TabIndex = 0;
			// 
			// _customFieldsTabPage
			// 
			this._customFieldsTabPage.Controls.Add(this._customValuesGrid);
			this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
			this._customFieldsTabPage.Name = "_customFieldsTabPage";
			this._customFieldsTabPage.Size = new System.Drawing.Size(505, 142);
			this._customFieldsTabPage.TabIndex = 2;
			this._customFieldsTabPage.UseVisualStyleBackColor = true;
			// 
			// _customValuesGrid
			// 
			this._customValuesGrid.AutoScroll = true;
			this._customValuesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._customValuesGrid.Location = new System.Drawing.Point(0, 0);
			this._customValuesGrid.Name = "_customValuesGrid";
			this._customValuesGrid.Padding = new System.Windows.Forms.Padding(4);
			this._customValuesGrid.Size = new System.Drawing.Size(505, 142);
			this._customValuesGrid.TabIndex = 0;
			// 
			// _contactErrorProvider
			// 
			this._contactErrorProvider.ContainerControl = this;
			// 
			// _tabControlContainerPanel
			// 
			this._tabControlContainerPanel.Controls.Add(this.tabControl1);
			this._tabControlContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControlContainerPanel.Location = new System.Drawing.Point(0, 514);
			this._tabControlContainerPanel.Name = "_tabControlContainerPanel";
			this._tabControlContainerPanel.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this._tabControlContainerPanel.Size = new System.Drawing.Size(523, 173);
			this._tabControlContainerPanel.TabIndex = 28;
			// 
			// ContactSetupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScrollMargin = new System.Drawing.Size(20, 20);
			this.Controls.Add(this._tabControlContainerPanel);
			this.Controls.Add(this._topTableLayoutPanel);
			this.Controls.Add(this._keyComboBox);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ContactSetupControl";
			this.Size = new System.Drawing.Size(523, 687);
			((System.ComponentModel.ISupportInitialize)(this._salutationUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._companyUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._titleUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._nameUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fileAsUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._websiteUltraTextEditor)).EndInit();
			this._topTableLayoutPanel.ResumeLayout(false);
			this._topTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._languageCommonDropDownList)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this._relationshipsTabPage.ResumeLayout(false);
			this._bottomTabTableLayoutPanel.ResumeLayout(false);
			this._linksTabPage.ResumeLayout(false);
			this._customFieldsTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._contactErrorProvider)).EndInit();
			this._tabControlContainerPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion

		/// <summary>
		/// Builds the layout, prepares the language table, pickers, copy menu and custom-field
		/// grid, then applies the initial read-only state.
		/// </summary>
		public ContactSetupControl()
		{
			InitializeComponent();
			// For this brand the county and city labels move down one row, row 11 grows to 66 and
			// the county label gets a 41-pixel bottom margin to fill the taller row.
			if (BrandManager.BrandId == "DPM")
			{
				_topTableLayoutPanel.Controls.Remove(_countyLabel);
				_topTableLayoutPanel.Controls.Remove(_cityUltraLabel);
				_topTableLayoutPanel.Controls.Add(_countyLabel, 1, 11);
				_topTableLayoutPanel.Controls.Add(_cityUltraLabel, 1, 10);
				_countyLabel.Margin = new Padding(3, 0, 0, 41);
				_topTableLayoutPanel.RowStyles[11].Height = 66;
			}
			// Read before any ContactKey call can collapse the row; with the designer layout this
			// is row 18 at 29 pixels.
			int languageDropDownListRow = _topTableLayoutPanel.GetRow(_languageCommonDropDownList);
			_originalLanguageDropDownListRowHeight = (int)_topTableLayoutPanel.RowStyles[languageDropDownListRow].Height;
			_languageDataTable = new DataTable
			{
				Locale = System.Globalization.CultureInfo.InvariantCulture
			};
			// Columns.Add returns the new column, which is made the primary key so
			// AddOrRefreshLanguages can use Rows.Find by culture name.
			_languageDataTable.PrimaryKey = new[] { _languageDataTable.Columns.Add(_languageTableValueColumnName, typeof(string)) };
			_languageDataTable.Columns.Add(_languageTableDisplayColumnName, typeof(string));
			_languageToDescriptionMap.Add("en-US", () => { return TelveTro.Practice.Controls.ControlStrings.ContactSetupControl_PerformTranslation_English; });
			_languageToDescriptionMap.Add("en-GB", () => { return TelveTro.Practice.Controls.ControlStrings.ContactSetupControl_PerformTranslation_EnglishUnitedKingdom; });
			_languageToDescriptionMap.Add("fr-CA", () => { return TelveTro.Practice.Controls.ControlStrings.ContactSetupControl_PerformTranslation_French; });
			_languageToDescriptionMap.Add("he-IL", () => { return TelveTro.Practice.Controls.ControlStrings.ContactSetupControl_PerformTranslation_TestLanguage; });
			// Fills the language table once here; PerformTranslation calls it again to refresh the
			// display texts.
			AddOrRefreshLanguages();
			_addressPicker.Items = AddressPickerItems;
			_emailPicker.Items = EmailPickerItems;
			// Each sub-control is handed its picker button so the picker chooses which address or
			// email entry the sub-control shows.
			_contactEmailControl.SetPicker(_emailPicker);
			_contactAddressControl.SetPicker(_addressPicker);
			SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
			// The key combo stays in the control tree so its binding works, but sits outside the
			// visible area and has TabStop off, so users never reach it.
			_keyComboBox.Left = -100;
			_websiteUltraButton.Appearance.Image = Loader.LoadImage("WebSite", ResourceLoader.ImageTypes.Glyph16);
			// Editor lengths come from the schema's column descriptors so typed text cannot exceed
			// what the Contact columns hold.
			_nameUltraTextEditor.MaxLength = TableModules.Contact.NameColumnDescriptor.MaxLength;
			_companyUltraTextEditor.MaxLength = TableModules.Contact.CompanyColumnDescriptor.MaxLength;
			_titleUltraTextEditor.MaxLength = TableModules.Contact.TitleColumnDescriptor.MaxLength;
			_salutationUltraTextEditor.MaxLength = TableModules.Contact.SalutationColumnDescriptor.MaxLength;
			_websiteUltraTextEditor.MaxLength = TableModules.Contact.UrlColumnDescriptor.MaxLength;
			_fileAsUltraTextEditor.MaxLength = TableModules.Contact.FileAsColumnDescriptor.MaxLength;
			// Either facade raising FacadeUpdated can trigger a deferred RefreshData; Dispose
			// removes both handlers.
			FirmSetupFacade.FacadeUpdated += SetupFacade_FacadeUpdated;
			OfficeSetupFacade.FacadeUpdated += SetupFacade_FacadeUpdated;
			_copyContextMenu = new System.Windows.Forms.ContextMenu();
			var copyMenuItem = new CopyValueMenuItem
			{
				GetFormText = () =>
				{
					var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
					return StringFormatter.Format(Resources.Strings.ContactSetup_CopyContactMenuItemText, term.Singular);
				},
				GetMenuItemText = () =>
				{
					var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
					return StringFormatter.Format(Resources.Strings.ContactSetup_CopyContactMenuItemText, term.Singular);
				}
			};
			_copyContextMenu.MenuItems.Add(copyMenuItem);
			// The item is passed to CopyContact so the dialog caption uses the same glossary-based
			// text as the menu item.
			copyMenuItem.Click += (sender, e) => { CopyContact(copyMenuItem); };
			_linksControl.LinkedTableName = "Contact";
			_customValuesGrid.AddMenuItemText = () =>
			{
				var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
				return StringFormatter.Format(SetupStrings.ContactSetupControl_AddContactCustomFieldMenuItemText, term.Singular);
			};
			_customValuesGrid.EditMenuItemText = () =>
			{
				var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
				return StringFormatter.Format(SetupStrings.ContactSetupControl_EditContactCustomFieldMenuItemText, term.Singular);
			};
			_customValuesGrid.DeleteMenuItemText = () =>
			{
				var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
				return StringFormatter.Format(SetupStrings.ContactSetupControl_DeleteContactCustomFieldMenuItemText, term.Singular);
			};
			_customValuesGrid.OwnerTableName = "Contact";
			_customValuesGrid.EnableOnTheFlyEditing = true;
			_categoriesLinkedTextBox.OnTheFlyStrings = new ContactCategoryOnTheFlyStrings();
			// Runs with _enabled still false, so every editor starts read-only and no context menu
			// is attached.
			OnEnabledChanged();
		}

		/// <summary>
		/// For each brand-supported culture, finds or adds its row, then sets the display text from
		/// _languageToDescriptionMap when the culture is mapped, else from the culture's
		/// DisplayName. Existing rows are updated in place, so repeated calls never duplicate a
		/// language.
		/// </summary>
		private void AddOrRefreshLanguages()
		{
			foreach (var x in BrandManager.SupportedLanguages)
			{
				var row = _languageDataTable.Rows.Find(x.Name);
				if (row == null)
				{
					row = _languageDataTable.NewRow();
					row[_languageTableValueColumnName] = x.Name;
					_languageDataTable.Rows.Add(row);
				}
				if (_languageToDescriptionMap.ContainsKey(x.Name))
				{
					row[_languageTableDisplayColumnName] = _languageToDescriptionMap[x.Name].Invoke();
				}
				else
				{
					row[_languageTableDisplayColumnName] = x.DisplayName;
				}
				// Accepting changes leaves the table with no pending row edits after each language
				// is written.
				_languageDataTable.AcceptChanges();
			}
		}

		/// <summary>
		/// Lets the user pick a source contact and copies its related data onto the current
		/// contact. The source is loaded into a clone of the datasource by a new
		/// ContactSetupFacade, then CopyContacts moves the data into _datasource and RefreshData
		/// redraws everything. Nothing happens if the dialog is cancelled or no key is chosen.
		/// </summary>
		private void CopyContact(CopyValueMenuItem copyValueMenuItem)
		{
			using (var copyDataForm = new CopyDataForm
			{
				FormCaption = copyValueMenuItem.GetFormText(),
				GetToLabelText = () => { return Resources.Strings.ContactSetup_CopyContactCopyDataFormCopyFromLabel; }
			})
			{
				copyDataForm.DisplayListControl(new ContactSearchTextBox {FilterByContactViewMultipleOfficeSecurity = true});

				if (copyDataForm.ShowDialog(this) == DialogResult.OK)
				{
					if (copyDataForm.SelectedKey != null)
					{
						// Captured before the refresh so the same destination key is used for the
						// Additional_Contact check and the copy.
						var contactKey = ContactKey;
						// Forces links and custom fields of the destination to be loaded even when
						// their tabs are not showing, so the copy works against loaded rows.
						RefreshLinksAndCustomFieldsBinding(true);

						// True when no live Additional_Contact row names the destination as child
						// or parent; deleted rows are skipped because their current values cannot
						// be read. The flag is passed to both the facade load and CopyContacts.
						var hasNoChildJobContactsOnDestinationContact = !_datasource.Tables["Additional_Contact"].Rows.Cast<DataRow>()
							.Any(r => (r.RowState != DataRowState.Deleted) && (r.Field<int>((string)AdditionalContactEntity.ChildContactKey) == contactKey || r.Field<int>((string)AdditionalContactEntity.ParentContactKey) == contactKey));

						// The source contact goes into a separate DataSet so the destination data
						// is not touched until CopyContacts runs.
						var clonedDataSet = Datasource.Clone();
						var newFacade = new ContactSetupFacade(clonedDataSet, null, null);
						newFacade.Initialize();
						newFacade.Load(copyDataForm.SelectedKey.Value, false, hasNoChildJobContactsOnDestinationContact, true);
						_datasource.EnforceConstraints = false; //Ignore FKs when disassociating contacts
						TelveTro.Practice.Controls.Extensions.ExtensionMethods.CopyContacts(ServiceManager.CurrentDataService, clonedDataSet, _datasource, copyDataForm.SelectedKey.Value, contactKey, true, hasNoChildJobContactsOnDestinationContact);
						_datasource.EnforceConstraints = true; //Turn the FKs back on after completing.
						// Rebinds every list and sub-control to show the copied data.
						RefreshData();
					}
				}
			}
		}

		/// <summary>
		/// Raised by OnReloadData after the additional-contact, association or on-the-fly editors
		/// close, so the host can reload data they may have saved.
		/// </summary>
		[Category("Data Changed")]
		public event EventHandler ReloadData;

		/// <summary>
		/// Raised from OnValueChanged for user edits only, never while _refreshing is set.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Sets the on-the-fly screen types for the linked boxes and, outside the designer, hides
		/// the portal row and the Links or Custom Fields tabs the user may not use.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//Set Contact OnTheFly Control types
			_categoriesLinkedTextBox.OnTheFlyControlType = typeof(ContactCategorySetupScreen);
			_additionalContactsLinkedTextBox.OnTheFlyControlType = typeof(ContactOnTheFlyScreen);
			_associationsLinkedTextBox.OnTheFlyControlType = typeof(ClientSetupScreen);

			if (!ZenlelixEnvironment.InVisualStudio)
			{
				var service = ServiceManager.CurrentDataService;
				var privileges = service.Authorization.Privileges;

				// Hide the portal row when the portal is not licensed
				if (!service.License.IsPracticePortal || BrandManager.BrandId == "DPM")
				{
					// The row is collapsed by giving it zero height as well as hiding its two
					// controls, so no blank gap is left.
					var row = _topTableLayoutPanel.GetRow(_portalSelectionControl);
					_portalLabel.Visible = false;
					_portalSelectionControl.Visible = false;
					_topTableLayoutPanel.RowStyles[row].Height = 0;
				}

				// Once removed, a tab can never be the selected tab, so
				// RefreshLinksAndCustomFieldsBinding only loads its data when forced by a copy.
				if (privileges.HasRole(Privileges.CSP_Data_Contact_Links_View) == false)
				{
					tabControl1.TabPages.Remove(this._linksTabPage);
				}
				if (privileges.HasRole(Privileges.CSP_Data_Contact_CustFields_View) == false)
				{
					tabControl1.TabPages.Remove(this._customFieldsTabPage);
				}
			}
			// Sets the website button state from whatever URL is bound at load time.
			RefreshWebSiteButton();
		}
		/// <summary>
		/// Marks the control as refreshing while the base class creates child controls, so bindings
		/// that push initial values do not set the user-changed flags or raise ValueChanged; the
		/// finally block clears the flag even if creation throws.
		/// </summary>
		protected override void OnCreateControl()
		{
			try
			{
				_refreshing = true;
				base.OnCreateControl();
			}
			finally
			{
				_refreshing = false;
			}
		}

		/// <summary>
		/// Switching tabs is what triggers the lazy load of the Links or Custom Fields data for the
		/// current contact.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshLinksAndCustomFieldsBinding();
		}

		#region Datasource and Data Binding
		/// <summary>
		/// Assigning a non-null DataSet first checks the required tables, throwing if any are
		/// missing, then binds every control. The phone, address and email sub-controls get the
		/// value in both cases, including null.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataSet Datasource
		{
			get
			{
				return _datasource;
			}
			set
			{
				_datasource = value;
				if (_datasource != null)
				{
					ValidateDatasource();
					BindControls();
				}
				_contactPhoneNumberControl.Datasource = value;
				_contactAddressControl.Datasource = value;
				_contactEmailControl.Datasource = value;
			}
		}


		/// <summary>
		/// The current contact key, read from the hidden combo bound to the contact binding
		/// manager.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ContactKey
		{
			get
			{
				// SelectedValue is null before binding and DBNull after a zero key is set; both
				// are not int and give 0.
				var keyVal = _keyComboBox.SelectedValue;
				if (keyVal is int)
				{
					return (int)_keyComboBox.SelectedValue;
				}
				return 0;
			}
			// A nonzero key selects that contact in the hidden combo; the reads of
			// ItemBindingManager.Current that follow depend on that selection having moved the
			// contact binding to the key. Zero clears the selection and detaches the sub-controls.
			// Both cases end by refreshing the website button, portal panel and lazily loaded
			// tabs.
			set
			{
				if (value != 0)
				{
					// A newly shown contact starts with no user edits recorded.
					_userChangedCompany = false;
					_userChangedFileAs = false;
					_userChangedName = false;

					_keyComboBox.SelectedValue = value;
					// Set only after the selection moves, so the repopulation below is not
					// reported as user edits; cleared again before the final refreshes.
					_refreshing = true;
					// Keeps the contact itself out of the lists of contacts it can be linked to.
					_additionalContactsLinkedTextBox.FilterByNotContactKey = ContactKey;
					_associationsLinkedTextBox.FilterByNotContactKey = ContactKey;
					RefreshCategoryValues();
					RefreshAdditionalContactValues();
					RefreshAssociationsValues();

					var itemBindingManager = ItemBindingManager;

					if (itemBindingManager != null && itemBindingManager.Position >= 0)
					{
						_contactPhoneNumberControl.Contact = (DataRowView)itemBindingManager.Current;

						var contactType = ((DataRowView)itemBindingManager.Current).Row.Field<ContactType>("contact_type_KEY");

						var row = _topTableLayoutPanel.GetRow(_languageCommonDropDownList);
						// The language row shows only for staff contacts, and only in debug mode
						// or for the "DT" brand. For example, a Client contact in a release build
						// always gets the row collapsed, while a Staff contact under "DT" gets it
						// back at its original height.
						var showLanguageDropDown =
							contactType == ContactType.Staff &&
							(ProgramInitializationHelpers.InDebugMode() ||
							BrandManager.BrandId == "DT");
						if (!showLanguageDropDown)
						{
							_languageCommonDropDownList.Visible = false;
							_languageUltraLabel.Visible = false;
							// A fresh absolute style of height 0 replaces the row's style,
							// removing it from the layout.
							_topTableLayoutPanel.RowStyles[row] = new RowStyle(SizeType.Absolute, 0);
						}
						else
						{
							_languageCommonDropDownList.Visible = true;
							_languageUltraLabel.Visible = true;
							_topTableLayoutPanel.RowStyles[row] = new RowStyle(SizeType.Absolute, _originalLanguageDropDownListRowHeight);
						}
					}
					else
					{
						_contactPhoneNumberControl.Contact = null;
					}

					// Address and email sub-controls filter their rows by key, so they are given
					// the raw key rather than the row view.
					_contactAddressControl.ContactKey = value;
					_contactEmailControl.ContactKey = value;
					_refreshing = false;
				}
				else
				{
					// DBNull clears the combo selection, after which ContactKey reads 0 and
					// RefreshLinksAndCustomFieldsBinding returns at once.
					_keyComboBox.SelectedValue = DBNull.Value;
					_contactPhoneNumberControl.Contact = null;
					_contactAddressControl.ContactKey = 0;
					_contactEmailControl.ContactKey = 0;
				}

				RefreshWebSiteButton();
				RefreshPortalUserData();
				RefreshLinksAndCustomFieldsBinding();
			}
		}

		/// <summary>
		/// Loads and binds Links and Custom Fields data for the current contact, each only when its
		/// tab is selected or forceUpdate is true. Data is fetched at most once per contact key
		/// until ClearLoadedLinksCustomFields runs, and controls are bound only when their tab is
		/// showing. A zero key does nothing.
		/// </summary>
		private void RefreshLinksAndCustomFieldsBinding(bool forceUpdate = false)
		{
			var contactKey = ContactKey;
			if (contactKey == 0)
				return;

			// Null when the datasource is a plain DataSet; in that case the loads run directly.
			var setupFacade = _datasource as SetupFacade;

			if (forceUpdate || (tabControl1.SelectedTab == _linksTabPage)) // We are loading links
			{
				// Add returns false for a key seen before, which short-circuits the check; the
				// fetch also runs only when the datasource has no link group rows for this contact
				// yet.
				if (_loadedLinksContactKeys.Add(contactKey) && LinksControlData.GetExistingLinkGroupRows(_datasource, "Contact", contactKey).Length == 0)
				{
					var action = (Action)(() =>
					{
						LinksControlData.Get(ServiceManager.CurrentDataService, _datasource, "Contact", contactKey);
					});

					if (setupFacade == null)
					{
						action();
					}
					else
					{
						// Loads into a SetupFacade go through its RunWithDirtySuspended wrapper.
						setupFacade.RunWithDirtySuspended(action);
					}
				}

				if (tabControl1.SelectedTab == _linksTabPage)
				{
					// The key is re-read from the combo as int? so the links control gets null
					// when no contact is selected.
					_linksControl.SetDataSource(_datasource, _keyComboBox.SelectedValue as int?);
				}
			}

			if (forceUpdate || (tabControl1.SelectedTab == _customFieldsTabPage)) // We are loading custom field values
			{
				// Unlike links, custom field values are fetched the first time a key is seen,
				// without checking for rows already present.
				if (_loadedCustomFieldContactKeys.Add(contactKey))
				{
					var action = (Action)(() =>
					{
						CustomFieldSetupFacade.PopulateCustomFieldData(ServiceManager.CurrentDataService,
							_datasource, "Contact", string.Empty, contactKey, true);
					});

					if (setupFacade == null)
					{
						action();
					}
					else
					{
						setupFacade.RunWithDirtySuspended(action);
					}
				}

				if (tabControl1.SelectedTab == _customFieldsTabPage)
				{
					// Binding happens on every call while the tab is selected, even when no fetch
					// was needed, so switching contacts rebinds the grid.
					_customValuesGrid.SetDataBinding(_datasource, "Contact", contactKey);
				}
			}
		}

		/// <summary>
		/// Refreshes the portal sub-panel. Call this when the binding manager's current item
		/// has changed, or when the user enters/changes values in fields that affect the portal data.
		/// </summary>
		private void RefreshPortalUserData()
		{
			// Stays null when no contact row is current; the portal control is rebound with that
			// null card.
			ContactCardViewModel card = null;
			var itemBindingManager = ItemBindingManager;

			if (itemBindingManager != null && itemBindingManager.Position >= 0)
			{
				card = new ContactCardViewModel(((DataRowView)itemBindingManager.Current).Row);
			}
			_portalSelectionControl.SetDataBinding(ServiceManager.CurrentDataService, _datasource, card);

			// Digita-linked contacts need their locked fields re-applied whenever the current
			// contact changes, and this refresh runs on each change.
			if (ServiceManager.IsDigita)
			{
				//This code is the only way we can force refresh this screen if the type of the contact is changed/refreshed
				DisableDigitaIntegrationFields();
			}
		}

		#endregion

		#region Behavior/Overridden Methods
		/// <summary>
		/// Hides Control.Enabled: it does not disable the control but stores the flag and toggles
		/// read-only state through OnEnabledChanged. Code inside this class that reads this.Enabled
		/// gets this property.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public new bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
				OnEnabledChanged();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasErrors
		{
			get
			{
				// Adds custom field and link errors to the save-blocking ones;
				// SetTabPageToTabWithErrors uses the same sources per tab.
				return HasErrorsPreventingSave || _customValuesGrid.HasErrors || _linksControl.HasErrors;
			}
		}

		public bool HasErrorsPreventingSave
		{
			get
			{
				// Combines error-provider icons, the phone, address and email sub-controls, error
				// text of the three linked boxes, and row errors in Contact_Contact_Category and
				// Additional_Contact for the current contact.
				return (_contactErrorProvider.HasErrors || _contactPhoneNumberControl.HasErrors || _contactAddressControl.HasErrors || _contactEmailControl.HasErrors || _categoriesLinkedTextBox.GetError().Length > 0 || CheckForContactCategoryErrors(ContactKey) || _additionalContactsLinkedTextBox.GetError().Length > 0 || CheckForAdditionalContactErrors(ContactKey, true, true) || _associationsLinkedTextBox.GetError().Length > 0);
			}
		}

		public bool UserChangedCompany
		{
			get { return _userChangedCompany; }
		}

		public bool UserChangedFileAs
		{
			get { return _userChangedFileAs; }
		}

		public bool UserChangedName
		{
			get { return _userChangedName; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedPhoneNumberFormat
		{
			get
			{
				return _contactPhoneNumberControl.SelectedPhoneNumberFormat;
			}
			set
			{
				_contactPhoneNumberControl.SelectedPhoneNumberFormat = value;
			}
		}

		/// <summary>
		/// Re-runs the three list refreshes, which set or clear error icons on the linked boxes,
		/// and asks each sub-control to redraw its own errors.
		/// </summary>
		public void SetErrors()
		{
			RefreshCategoryValues();
			RefreshAdditionalContactValues();
			RefreshAssociationsValues();
			_contactPhoneNumberControl.RefreshData();
			_contactAddressControl.RefreshData();
			_contactEmailControl.RefreshData();
			_customValuesGrid.RefreshData();
		}

		/// <summary>
		/// Reloads everything for the current contact under _refreshing. The Contact_Category list
		/// is reloaded first so the category box can resolve categories added elsewhere.
		/// </summary>
		public void RefreshData()
		{
			// A null SelectedValue means the combo was never bound; after a zero key it holds
			// DBNull, so the refresh still runs.
			if (_keyComboBox.SelectedValue == null)
				return; // no data for a panel that has not been bound

			_refreshing = true;

			ListFacade.Instance.LoadList("Contact_Category", true);

			_contactPhoneNumberControl.RefreshData();
			_contactAddressControl.RefreshData();
			_contactEmailControl.RefreshData();
			RefreshCategoryValues();
			RefreshAdditionalContactValues();
			RefreshAssociationsValues();
			RefreshPortalUserData();
			RefreshWebSiteButton();
			_customValuesGrid.RefreshData();
			_linksControl.RefreshData();

			_refreshing = false;
		}

		/// <summary>
		/// Re-translates the control into the current CurrentUICulture and sets the captions
		/// of the contact table in the given data set.
		/// </summary>
		/// <param name="dataSet"></param>
		public void PerformTranslation(DataSet dataSet)
		{
			// Sets every caption from the current UI culture and the glossary, translates the
			// sub-controls and the Contact table captions, and resizes the scroll area. Layout is
			// suspended for the whole update and resumed at the end.
			var locale = Formatter.CurrentUICulture;

			_topTableLayoutPanel.SuspendLayout();

			_companyUltraLabel.Text = locale.GetCaption("Contact", "company");
			_nameUltraLabel.Text = locale.GetCaption("Contact", "name");
			_fileAsUltraLabel.Text = locale.GetCaption("Contact", "file_as");
			_websiteUltraLabel.Text = locale.GetCaption("Contact", "url");
			_phoneHeaderLabel.Text = SetupStrings.ContactSetup_PhoneHeaderLabelText;
			_contactHeaderLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
			_internetLabel.Text = SetupStrings.ContactSetup_InternetLabelText;
			_portalLabel.Text = SetupStrings.ContactSetup_PortalLabelText;
			_addressesHeaderLabel.Text = SetupStrings.ContactSetup_AddressesHeaderLabelText;
			_countyLabel.Text = locale.GetCaption("Contact_Address", (string)ContactAddressEntity.County);
			_cityUltraLabel.Text = locale.GetCaption("Contact_Address", (string)ContactAddressEntity.City);
			_relationshipsTabPage.Text = SetupStrings.ContactSetup_RelationshipsTabPageText;
			_additionalContactsUltraButton.Text = Resources.Strings.Ellipsis;
			_associationsUltraButton.Text = Resources.Strings.Ellipsis;
			_categoriesUltraButton.Text = Resources.Strings.Ellipsis;
			_associationsHeaderLabel.Text = SetupStrings.ContactSetup_AssociationsTabPageText;
			_linksTabPage.Text = SetupStrings.ContactSetup_LinksTabPageText;
			_customFieldsTabPage.Text = SetupStrings.ContactSetup_CustomFieldsTabPageText;
			_displayAsLabel.Text = locale.GetCaption("Contact_Email", (string)ContactEmailEntity.DisplayAs);

			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			//Some values are not saved in the enumerations
			//For contactHeaderLabel we use the value from the glossary
			var contactTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular;
			_contactHeaderLabel.Text = contactTerm;
			_categoriesHeaderLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.ContactCategory).Plural; //Since this is never shown as singular
			_additionalContactsHeaderLabel.Text = StringFormatter.Format(SetupStrings.ContactSetup_AdditionalContactsHeaderLabelText, glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural); //Since this is never shown as singular
			var clientPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural;
			var staffPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural;
			var officePlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Plural;
			_associationsUltraLabel.Text = StringFormatter.Format(SetupStrings.ContactSetup_AssociationsUltraLabelText, contactTerm, clientPlural, staffPlural, officePlural);

			_salutationUltraLabel.Text = locale.GetCaption("Contact", "salutation");
			_titleUltraLabel.Text = locale.GetCaption("Contact", "title");
			// Also rewrites the column captions of the Contact table in the given data set, not
			// just this control's labels.
			locale.SetCaptions(dataSet.Tables["Contact"], ContactEntity.Instance);
			_contactAddressControl.PerformTranslation(dataSet);
			_contactEmailControl.PerformTranslation(dataSet);
			_contactPhoneNumberControl.PerformTranslation(dataSet);
			_addressPicker.Items = AddressPickerItems;
			_emailPicker.Items = EmailPickerItems;
			_languageUltraLabel.Text = Formatter.CurrentUICulture.GetCaption(ContactEntity.Instance.TableName, (string)ContactEntity.PreferredLocale);
			// Refreshes the language display texts in the new culture, then lets the drop-down
			// recompute its minimum width from them.
			AddOrRefreshLanguages();
			_languageCommonDropDownList.UpdateMinWidthFromListText();

			// get the widest text of the address picker, email picker and return new minimum size
			_addressPicker.SetMinimumSize(AddressPickerItems.Concat(EmailPickerItems));

			// get dpi
			double dpi;
			using (var graphics = this.CreateGraphics())
			{
				// Scale factor against the 96 DPI baseline: at 144 DPI it is 1.5.
				dpi = (double)graphics.DpiX / 96d;
			}

			// Base scroll size at 96 DPI; Hebrew widens it to 900 and French to 625.
			int width = 520;
			int height = 655;

			// he
			if (Formatter.CurrentUICulture.TwoLetterISOLanguageName == "he")
			{
				width = 900;
			}
			// fr
			else if (Formatter.CurrentUICulture.TwoLetterISOLanguageName == "fr")
			{
				width = 625;
			}

			// scale to the current dpi
			width = (int)Math.Ceiling(width * dpi);
			height = (int)Math.Ceiling(height * dpi);
			AutoScrollMinSize = new Size(width, height);
			// The copy menu item texts come from functions, so Translate re-reads them in the new
			// culture.
			_copyContextMenu.Translate();
			_topTableLayoutPanel.ResumeLayout();
		}

		/// <summary>
		/// This method is supposed to be called after setting a Datasource object for this control.
		/// It adds a new item to the Contact table in the datasource (synchronized to the current
		/// selection) and returns the CONTACT_KEY of the new item so that it can be used to set up
		/// related data.
		/// </summary>
		/// <param name="contactType"></param>
		/// <param name="fileAs"></param>
		/// <returns></returns>
		public int AddNewContact(ContactType contactType, string fileAs)
		{
			// Requires Datasource to be set; with no datasource the manager is null and AddNew
			// throws.
			var bindingManager = ItemBindingManager;
			bindingManager.AddNew();
			DataRowView drv = (DataRowView)bindingManager.Current;
			// The type is stored as its integer value and the key comes from the data service
			// before the row is committed.
			drv["contact_type_KEY"] = (int)contactType;
			drv["contact_KEY"] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(ContactEntity.Instance);
			if (!string.IsNullOrEmpty(fileAs))
			{
				var fileAsColumn = drv.Row.Table.Columns["file_as"];
				// Longer names are cut to the column limit: with MaxLength 10, "Smith & Sons Ltd"
				// is stored as "Smith & So".
				if (fileAs.Length > fileAsColumn.MaxLength)
				{
					drv.Row[fileAsColumn] = fileAs.Substring(0, fileAsColumn.MaxLength);
				}
				else
				{
					drv.Row[fileAsColumn] = fileAs;
				}
			}
			// Commits the new row, then builds the portal card from it, and clears the
			// user-changed flags so a prefilled file-as is not taken as a user edit.
			bindingManager.EndCurrentEdit();
			RefreshPortalUserData();
			_userChangedCompany = false;
			_userChangedFileAs = false;
			_userChangedName = false;
			return (int)drv["contact_KEY"];
		}
		/// <summary>
		/// This and the next three wrappers act on the contact binding manager and do nothing while
		/// no datasource is set.
		/// </summary>
		public void SuspendBinding()
		{
			var bm = ItemBindingManager;
			if (bm != null)
			{
				bm.SuspendBinding();
			}
		}
		public void ResumeBinding()
		{
			var bm = ItemBindingManager;
			if (bm != null)
			{
				bm.ResumeBinding();
			}
		}
		public void EndCurrentEdit()
		{
			var bm = ItemBindingManager;
			if (bm != null)
			{
				bm.EndCurrentEdit();
			}
		}
		public void CancelCurrentEdit()
		{
			var bm = ItemBindingManager;
			if (bm != null)
			{
				bm.CancelCurrentEdit();
			}
		}

		/// <summary>
		/// The portal card is built from the name, file-as and email, so the panel is rebuilt after
		/// each of them validates; while the control is read-only nothing is refreshed.
		/// </summary>
		private void _nameUltraTextEditor_Validated(object sender, EventArgs e)
		{
			if (this.Enabled)
			{
				RefreshPortalUserData();
			}
		}

		private void _fileAsUltraTextEditor_Validated(object sender, EventArgs e)
		{
			if (this.Enabled)
			{
				RefreshPortalUserData();
			}
		}

		private void _contactEmailControl_Validated(object sender, EventArgs e)
		{
			if (this.Enabled)
			{
				RefreshPortalUserData();
			}
		}

		#endregion

		#region Utilitarian Methods
		/// <summary>
		/// Builds a row filter that excludes each contact type from Client through Office, in enum
		/// order, for which the user lacks the basic view role. If Staff and Office are denied, it
		/// yields "contact_type_KEY &lt;&gt; s AND contact_type_KEY &lt;&gt; o" with their
		/// formatted values; with every role granted it returns an empty string.
		/// </summary>
		public static string BuildContactViewSecurityFilter()
		{
			var filterString = new StringBuilder();
			foreach (ContactType contactType in Enum.GetValues(typeof(ContactType)))
			{
				if (contactType < ContactType.Client || contactType > ContactType.Office)
				{
					continue;
				}
				if (!ContactMultipleSelectionScreen.HasBasicViewRole(contactType))
				{
					AddContactTypeConstraint(filterString, contactType);
				}
			}
			return filterString.ToString();
		}

		/// <summary>
		/// Returns the given types the user may view, in their original order; an empty input gives
		/// an empty array.
		/// </summary>
		public static ContactType[] AllowedContactTypes(ContactType[] contactTypes)
		{
			var foundContactTypes = new ArrayList(contactTypes.Length);
			foreach (ContactType contactType in contactTypes)
			{
				if (ContactMultipleSelectionScreen.HasBasicViewRole(contactType))
				{
					foundContactTypes.Add(contactType);
				}
			}
			var out_contactTypes = new ContactType[foundContactTypes.Count];
			foundContactTypes.CopyTo(out_contactTypes);
			return out_contactTypes;
		}
		/// <summary>
		/// Runs the portal checks on the current contact row; with no datasource or no current row
		/// it reports success.
		/// </summary>
		public bool OnSaving(ClientClass? clientClass)
		{
			var itemBindingManager = ItemBindingManager;
			if (itemBindingManager != null && itemBindingManager.Position >= 0 && itemBindingManager.Current != null && !OnSaving(clientClass, ((DataRowView)itemBindingManager.Current).Row))
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns false to stop the save. Display-as values are filled first; then a contact with
		/// no portal user may get one created, while one that has a portal user is checked for
		/// sharing it with another staff or office contact.
		/// </summary>
		public bool OnSaving(ClientClass? clientClass, DataRow contactRow)
		{
			var contactModel = new ContactCardViewModel(contactRow);
			var contactPortalUserKey = contactModel.ContactRow.Field<int?>("portal_user_KEY");
			_contactEmailControl.AutoFillAllDisplayAs(contactModel.ContactKey);
			if (!contactPortalUserKey.HasValue) // No portal yet
			{
				bool createPortalIfNeeded;
				if (clientClass != null)
				{
					// Only Client and Referral contacts may carry this portal; when the settings
					// ask for a portal on another type, the user is asked whether to keep this
					// contact without one ("yes", save continues) or change it ("no", save stops).
					var contactTypeRequiresNavigator = (contactModel.ContactType == ContactType.Client || contactModel.ContactType == ContactType.Referral);
					createPortalIfNeeded = (clientClass == ClientClass.Client && FirmSettings.Instance.CreatePortalsForNewClients) || (clientClass == ClientClass.Prospect && FirmSettings.Instance.CreatePortalsForNewProspects);
					if (createPortalIfNeeded && !contactTypeRequiresNavigator)
					{
						createPortalIfNeeded = false;
						if (!WrongContactTypePrompt(FindForm(), clientClass.Value, contactModel.Name1))
						{
							return false;
						}
					}
				}
				else // Client Class is null
				{
					// With no client class, only new staff rows get a portal, and only when the
					// firm setting asks for it; edited or other contacts are left alone.
					createPortalIfNeeded = (contactModel.ContactRow.RowState == DataRowState.Added) && contactModel.ContactType == ContactType.Staff && FirmSettings.Instance.CreatePortalsForNewStaff;
				}

				if (createPortalIfNeeded)
				{
					var dataService = ServiceManager.CurrentDataService;
					var result = PortalMenuPresenter.PromptForCreate(FindForm(), dataService, CreatePortalSource.AutoSaveContact, contactModel);
					if (result.PortalUserKey.HasValue)
					{
						// The new portal user key is written straight into the contact row, then a
						// background update of portal users is started.
						contactModel.ContactRow.SetField<int>("portal_user_KEY", result.PortalUserKey.Value);
						PortalUserPortalOperation.BackgroundUpdatePortalUser(dataService);
					}
					else
					{
						// When no portal was created, the prompt's result decides whether the save
						// goes on anyway.
						return result.IgnoreFailure;
					}
				}
			}
			else
			{
				if (!CheckPortalIsAssignedToMoreThanOneStaff(FindForm(), contactModel, contactPortalUserKey))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Shows a task dialog about the contact type and returns true only when the "yes" button
		/// was chosen; any other way of closing it returns false.
		/// </summary>
		private static bool WrongContactTypePrompt(Form parentForm, ClientClass clientClass, string fileAs)
		{
			var glossaryTerms = GlossaryTerms.Instance;
			var firmTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Firm);
			var contactTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact);
			var clientTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);
			var staffTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff);
			var officeTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Office);
			using (var dialog = new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog())
			{
				dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
				dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Icon32);
				var clientTerminology = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
				var netStaffTerminology = BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture);
				dialog.InstructionText = StringFormatter.Format(SetupStrings.ContactSetupControl_BillingContactCannotHavePortal, contactTerm.Singular, clientTerminology);

				if (clientClass == ClientClass.Client)
				{
					dialog.DetailText = StringFormatter.Format(SetupStrings.ContactSetupControl_WrongContactType_Detail_Client, firmTerm.Singular, clientTerminology, contactTerm.Singular, fileAs, staffTerm.Singular, officeTerm.Singular, netStaffTerminology, Environment.NewLine, clientTerm.Singular, clientTerm.Plural);
				}
				else
				{
					dialog.DetailText = StringFormatter.Format(SetupStrings.ContactSetupControl_WrongContactType_Detail_Prospect, firmTerm.Singular, clientTerminology, contactTerm.Singular, fileAs, staffTerm.Singular, officeTerm.Singular, netStaffTerminology, Environment.NewLine);
				}
				dialog.PromptText = StringFormatter.Format(SetupStrings.ContactSetupControl_KeepBillingContactPrompt, fileAs, contactTerm.Singular);
				dialog.TaskButtons = new[]
				{
					new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("yes") {Text = StringFormatter.Format(SetupStrings.ContactSetupControl_BillingClientDoesNotNeedPortal, contactTerm.Singular, clientTerminology)},
					new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("no") {Text = StringFormatter.Format(SetupStrings.ContactSetupControl_ChangeBillingContact, contactTerm.Singular)}
				};
				dialog.ShowDialog(parentForm);
				return dialog.TaskButtonResultKey == "yes";
			}
		}
        /// <summary>
        /// For staff and office contacts that have a portal user, checks whether another contact
        /// already uses the same portal user. Choosing reassign clears the other contact's key in
        /// the database, remove clears this contact's key, and cancel stops the save. Returns true
        /// when there is no conflict or it was resolved.
        /// </summary>
        private static bool CheckPortalIsAssignedToMoreThanOneStaff(Form parentForm, ContactCardViewModel contactModel, int? contactPortalUserKey)
		{
			if (contactPortalUserKey != null && (contactModel.ContactType == ContactType.Staff || contactModel.ContactType == ContactType.Office))
			{
				// Query for any other contact that has this portal user key.
				var expression =
					Entities.Contact.Restrict(Fields.PortalUserKey == contactPortalUserKey.Value & Fields.ContactKey != contactModel.ContactKey)
					.DropAllBut(Fields.ContactKey, Fields.ContactId, Fields.Description, Fields.StaffKey, Fields.OfficeKey);
				var table = ServiceManager.CurrentDataService.QueryTable(expression);

				// Only the first matching contact is named in the dialog and reassigned.
				if (table.Rows.Count > 0)
				{
					var row = table.Rows[0];
					var term = GlossaryTerms.Instance;
					var staffSingular = term.GetGlossaryTerm(CustomTerm.Staff).Singular;
					var officeSingular = term.GetGlossaryTerm(CustomTerm.Office).Singular;
					var contactTypeDescription = EnumCache.GetTranslatedEnumDescription(contactModel.ContactType);
					// A null staff key is taken to mean the other contact is an office.
					string itemType = row.IsNull("staff_KEY") ? officeSingular : staffSingular;
					string contactId = row.Field<string>("contact_id");
					string description = row.Field<string>("description");

					using (var dialog = new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog())
					{
						var productNameNetStaff = BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture);
						dialog.Text = StringFormatter.Format(SetupStrings.ContactSetupControl_PortalAlreadyAssigned, productNameNetStaff);
						dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Icon32);
						dialog.InstructionText = StringFormatter.Format(SetupStrings.ContactSetupControl_PortalAssignedToAnotherOfficeOrStaff, productNameNetStaff, itemType);
						dialog.DetailText = StringFormatter.Format(SetupStrings.ContactSetupControl_PortalAssociatedWithSingleStaffOrOffice, staffSingular, officeSingular, itemType, contactId, description, productNameNetStaff);
						dialog.PromptText = SetupStrings.ContactSetupControl_AssignedToMultipleStaff_PromptText;
						dialog.TaskButtons = new[]
						{
							new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("reassign") {Text = StringFormatter.Format(SetupStrings.ContactSetupControl_AssignedToMultipleStaff_Reassign, contactTypeDescription)}, 
							new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("remove") {Text = StringFormatter.Format(SetupStrings.ContactSetupControl_AssignedToMultipleStaff_Remove, contactTypeDescription)}
						};
						dialog.CommonButtons = Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.Cancel;
						dialog.ShowDialog(parentForm);

						if (dialog.TaskButtonResultKey == "reassign")
						{
							// Failure shows the error and stops the save; on success this contact
							// keeps its portal user key.
							var errorMessage = ReassignPortalFrom(row.Field<int>("contact_KEY"));
							if (!string.IsNullOrEmpty(errorMessage))
							{
								MessageBox.Show(parentForm, term.Translate(errorMessage), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return false;
							}
						}
						else
						{
							if (dialog.TaskButtonResultKey == "remove")
							{
								// Only this row in memory is changed; it reaches the database with
								// the normal save.
								contactModel.ContactRow["portal_user_KEY"] = DBNull.Value;
							}
							else
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Loads the other contact by key, clears its portal user key and saves it at once. Returns
		/// the formatted first error, or null on success; null is also returned when the row is not
		/// found, so that case counts as success.
		/// </summary>
		private static string ReassignPortalFrom(int contactKey)
		{
			var dataService = ServiceManager.CurrentDataService;
			var dataSet = dataService.GetByKey("Contact", "contact_KEY", contactKey);
			// The loaded data set gets the full Contact schema so Rows.Find by primary key works.
			ContactEntity.Instance.FillSchema(dataSet, false); //ensure we have everything...
			var row = dataSet.Tables["Contact"].Rows.Find(contactKey);
			if (row != null)
			{
				row["portal_user_KEY"] = DBNull.Value;
				if (dataService.Update(dataSet).HasErrors)
				{
					return StringFormatter.Format(SetupStrings.ContactSetupControl_ReassignPortalError, dataSet.GetFirstError());
				}
			}
			return null;
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Applies _enabled to every editor, linked box and sub-control, attaching the copy menu
		/// only while editable. Custom fields and links are also read-only without their edit
		/// roles. The Digita step runs last so its locks override the generic state set above.
		/// </summary>
		private void OnEnabledChanged()
		{
			var readOnly = !_enabled;
			_salutationUltraTextEditor.ReadOnly = readOnly;
			_companyUltraTextEditor.ReadOnly = readOnly;
			_titleUltraTextEditor.ReadOnly = readOnly;
			_nameUltraTextEditor.ReadOnly = readOnly;
			_fileAsUltraTextEditor.ReadOnly = readOnly;
			_contactPhoneNumberControl.ReadOnly = readOnly;
			_contactAddressControl.Enabled = _enabled;
			_contactEmailControl.Enabled = _enabled;
			_languageCommonDropDownList.ReadOnly = readOnly;
			_websiteUltraTextEditor.ReadOnly = readOnly;
			_categoriesLinkedTextBox.ReadOnly = readOnly;
			_additionalContactsLinkedTextBox.ReadOnly = readOnly;
			_associationsLinkedTextBox.ReadOnly = readOnly;

			_portalSelectionControl.ReadOnly = readOnly;
			if (_enabled)
			{
				ContextMenu = _copyContextMenu;
			}
			else
			{
				ContextMenu = null;
			}

			if (!ZenlelixEnvironment.InVisualStudio)
			{
				var privileges = ServiceManager.CurrentDataService.Authorization.Privileges;

				_customValuesGrid.ReadOnly = readOnly
				                             || (privileges.HasRole(Privileges.CSP_Data_Contact_CustFields_Edit) == false);

				_linksControl.ReadOnly = readOnly
				                         || (privileges.HasRole(Privileges.CSP_Data_Contact_Links_Edit) == false);
			}
			if (ServiceManager.IsDigita)
			{
				DisableDigitaIntegrationFields();
			}
		}

		/// <summary>
		/// Locks fields for a current contact carrying a non-blank Digita entity id while Digita
		/// integration is enabled; any failed guard returns without touching state.
		/// </summary>
		private void DisableDigitaIntegrationFields()
		{
			if (!ServiceManager.IsDigita)
			{
				return;
			}

			var digitaClient = ServiceManager.DigitaServices.GetInstance<IDigitaClient>();
			if (!digitaClient.IntegrationEnabled)
			{
				return;
			}

			var bm = ItemBindingManager;

			if (bm == null || bm.Position < 0)
			{
				return;
			}

			var row = (DataRowView)bm.Current;
			// A null column value reads as DBNull, whose text is empty, so such contacts count as
			// not linked.
			if (string.IsNullOrWhiteSpace((row[(string)ContactEntity.DigitaEntityId] ?? "").ToString()))
			{
				return;
			}

			_nameUltraTextEditor.ReadOnly = true; // Disabled with Digita Client Integration
			_titleUltraTextEditor.ReadOnly = true; // Disabled with Digita Client Integration
			_fileAsUltraTextEditor.ReadOnly = true; // Disabled with Digita Client Integration
			_companyUltraTextEditor.ReadOnly = true; // Disabled with Digita Client Integration
			_websiteUltraTextEditor.ReadOnly = true; // Disabled with Digita Client Integration
			_contactPhoneNumberControl.ReadOnly = true; // Disabled with Digita Client Integration
			_contactEmailControl.Enabled = false; // Disabled with Digita Client Integration
			_contactAddressControl.Enabled = false; // Disabled with Digita Client Integration

			var contactCompany = row["company"].ToString();
			//The read only property of salutation is handled in this case due to the fact that it should not be readonly in Digita for the Ind contact type
			_salutationUltraTextEditor.ReadOnly = !_enabled || string.IsNullOrEmpty(contactCompany);
		}

		/// <summary>
		/// Raises ReloadData when anyone is subscribed.
		/// </summary>
		internal void OnReloadData()
		{
			if (ReloadData != null)
			{
				ReloadData(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Settles legacy portal mappings for a primary contact when the portal feature is
		/// licensed. The query returns every mapping row for any contact that the primary contact's
		/// mapping points to. If the billing contact is not loaded or is not the mapped contact,
		/// the primary's mapping is deleted and saved straight away. Otherwise the user picks
		/// Search, Create, Ignore or Cancel, and a new portal user leads to optional feature
		/// enabling and deletion of the mapping rows.
		/// </summary>
		public void FixMappingErrors(int primaryContactKey, int billingContactKey, Action beforeFixAction)
		{
			var dataService = ServiceManager.CurrentDataService;
			if (!dataService.License.IsPracticePortal)
			{
				return;
			}

			var contacts = _datasource.Tables["Contact"];
			var legacyContactPortalMappingTable = dataService.QueryTable("Legacy_Contact_Portal_Mapping",
				Entities.LegacyContactPortalMapping.Restrict(Fields.ContactKey.In(
					Entities.LegacyContactPortalMapping.Restrict(Fields.PrimaryContactKey == primaryContactKey).DropAllBut(Fields.ContactKey)
				)), null);

			if (legacyContactPortalMappingTable.Rows.Count > 0)
			{
				var parentForm = FindForm();
				var hostMappingRows = legacyContactPortalMappingTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LegacyContactPortalMappingEntity.PrimaryContactKey, primaryContactKey));
				// The filter matches the primary contact key, which the query's subquery required,
				// so at least one row is present here.
				var hostMapping = hostMappingRows[0];
				var billingContactRow = contacts.Rows.Find(billingContactKey);
				var mappingContactKey = hostMapping.Field<int>(LegacyContactPortalMappingEntity.ContactKey);
				if (billingContactRow == null || mappingContactKey != billingContactKey) //either not in this file or is not being used as the billing contact - just delete
				{
					hostMapping.Delete();
					CommitMappingErrors(parentForm, dataService, legacyContactPortalMappingTable);
				}
				else
				{
					// Lets the caller act before any dialog is shown.
					if (beforeFixAction != null)
					{
						beforeFixAction.Invoke();
					}
					var billingContactModel = new ContactCardViewModel(billingContactRow);
					var oldPortalUserKey = billingContactModel.PortalUserKey;
					string login = hostMapping.Field<string>(LegacyContactPortalMappingEntity.Login);
					// Rows without a staff id are treated as client mappings.
					bool isClientRow = hostMapping.IsNull(LegacyContactPortalMappingEntity.NetstaffId);
					var contactType = billingContactModel.ContactType;
					// A client mapping on an Office or Staff billing contact counts as
					// cross-mapped.
					var isCrossMapped = isClientRow && (contactType == ContactType.Office || contactType == ContactType.Staff);
					// True when any mapping row uses a login other than the primary's, so one
					// login counted once gives false.
					var hasMultipleMapping = legacyContactPortalMappingTable.AsEnumerable().Any(row => row.Field<string>(LegacyContactPortalMappingEntity.Login) != login);

					var result = PromptMappingError(parentForm, isClientRow, isCrossMapped, hasMultipleMapping, oldPortalUserKey.HasValue, login, billingContactModel.Name1);

					bool doRefresh = false;
					switch (result)
					{
						case "Search":
							// Search and Create only mark a refresh; whether it happens depends on
							// the portal key check below.
							_portalSelectionControl.PromptForPortal();
							doRefresh = true;
							break;
						case "Create":
							{
								var createPortalResult = PortalMenuPresenter.PromptForCreate(FindForm(), ServiceManager.CurrentDataService, CreatePortalSource.UserInitiated, billingContactModel);
								if (createPortalResult.PortalUserKey.HasValue)
								{
									billingContactModel.ContactRow.SetField<int>("portal_user_KEY", createPortalResult.PortalUserKey.Value);
									RefreshPortalUserData();
									PortalUserPortalOperation.BackgroundUpdatePortalUser(dataService);
									doRefresh = true;
								}
								break;
							}
						case "Ignore":
							hostMapping.Delete();
							CommitMappingErrors(parentForm, dataService, legacyContactPortalMappingTable);
							break;
						default:
							break;
					}

					// Follow-up runs only if a portal user key now exists and differs from the one
					// before the prompt, so a search that changed nothing leaves the mappings in
					// place.
					if (doRefresh && billingContactModel.PortalUserKey.HasValue && (!oldPortalUserKey.HasValue || oldPortalUserKey.Value != billingContactModel.PortalUserKey.Value))
					{
						var isOnlineBillPay = isClientRow;
						if (isOnlineBillPay)
						{
							if (FirmSettings.Instance.OnlineBillPayEnabled)
							{
								PortalMenuPresenter.EnableOnlineBillPay(FindForm(), dataService, billingContactModel, billingContactModel.PortalUserKey.Value, true);
							}
						}
						else
						{
							var mobilecsEnabled = hostMapping.Field<bool>(LegacyContactPortalMappingEntity.MobilecsEnabled);
							if (mobilecsEnabled)
							{
								PortalMenuPresenter.EnableMobileCS(FindForm(), dataService, billingContactModel, billingContactModel.PortalUserKey.Value, true);
							}
						}

						// The mapping has been resolved, so remove its rows from the data source.
						LegacyContactPortalMappingEntity.Instance.FillSchema(_datasource, false);
						_datasource.Merge(legacyContactPortalMappingTable);
						legacyContactPortalMappingTable = _datasource.Tables["Legacy_Contact_Portal_Mapping"];
						// Select with no filter returns every current mapping row in the
						// datasource, so all of them are marked deleted and are removed when the
						// datasource is saved.
						foreach (var mappingRow in legacyContactPortalMappingTable.Select())
						{
							mappingRow.Delete();
						}

						RefreshPortalUserData();
					}
				}
			}
		}

		/// <summary>
		/// Builds the mapping dialog from four flags, choosing detail, instruction and ignore texts
		/// for each of the 16 combinations, and returns the chosen button key. Search and Create
		/// are offered only when the contact has no portal user; Ignore is offered always. Cancel,
		/// or closing without a task button, returns "Cancel".
		/// </summary>
		private static string PromptMappingError(Form parentForm, bool isClientRow, bool isCrossMapped, bool hasMultipleMapping, bool hasPortalUserKey, string login, string fileAs)
		{
			using (var dialog = new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog())
			{
				var glossaryTerms = GlossaryTerms.Instance;
				dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
				dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Icon32);
				string key = string.Empty;
				var clientSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular;
				var contactSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular;
				var staffSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
				var officeSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular;
				var contactPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural;
				var clientPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural;
				var netClientProductName = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
				var netStaffTerminology = BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture);
				string instructionKey = string.Empty;
				string ignoreKey = string.Empty;

				// the following logic looks redundant, but splits out into all possible permutations of all four parameters.

				if (isClientRow && isCrossMapped && hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyTrue;
				}
				else if (isClientRow && isCrossMapped && hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyTrue;
				}
				else if (isClientRow && isCrossMapped && !hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyFalse;
				}
				else if (isClientRow && isCrossMapped && !hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyFalse;
				}
				else if (isClientRow && !isCrossMapped && hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyTrue;
				}
				else if (isClientRow && !isCrossMapped && hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyTrue;
				}
				else if (isClientRow && !isCrossMapped && !hasPortalUserKey && hasMultipleMapping)
				{

					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyFalse;
				}
				else if (isClientRow && !isCrossMapped && !hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyFalse;
				}
				else if (!isClientRow && isCrossMapped && hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyTrue;
				}
				else if (!isClientRow && isCrossMapped && hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyTrue;
				}
				else if (!isClientRow && isCrossMapped && !hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyFalse;
				}
				else if (!isClientRow && isCrossMapped && !hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyFalse;
				}
				else if (!isClientRow && !isCrossMapped && hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyTrue;
				}
				else if (!isClientRow && !isCrossMapped && hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyTrue;
				}
				else if (!isClientRow && !isCrossMapped && !hasPortalUserKey && hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyFalse;
				}
				else if (!isClientRow && !isCrossMapped && !hasPortalUserKey && !hasMultipleMapping)
				{
					key = SetupStrings.ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse;
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
					ignoreKey = SetupStrings.ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyFalse;
				}

				// Whatever the branch chose, every non-client row ends up with the staff
				// instruction text.
				if (!isClientRow)
				{
					instructionKey = SetupStrings.ContactSetupControl_Mapping_Instruction_Staff;
				}

				// The same positional argument list is passed to each detail text, so each
				// resource text picks the placeholders it needs.
				dialog.DetailText = StringFormatter.Format(key, Environment.NewLine, login, clientSingular, netClientProductName, contactSingular, fileAs, staffSingular, officeSingular, contactPlural, clientPlural, netStaffTerminology);
				dialog.InstructionText = StringFormatter.Format(instructionKey, login, staffSingular, netStaffTerminology, clientSingular, contactSingular, netClientProductName, netStaffTerminology);
				dialog.PromptText = isClientRow ? StringFormatter.Format(SetupStrings.ContactSetupControl_Mapping_Prompt_BillingContact, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular) : StringFormatter.Format(SetupStrings.ContactSetupControl_Mapping_Prompt_Staff, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
				var menuItems = new List<Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton>();
				if (!hasPortalUserKey)
				{
					menuItems.Add(new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("Search")
					{
						Image = Loader.LoadImage("Search", ResourceLoader.ImageTypes.Glyph24),
						Text = SetupStrings.ContactSetupControl_Mapping_HelpFindPortal
					});
					menuItems.Add(new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("Create")
					{
						Image = Loader.LoadImage("Add", ResourceLoader.ImageTypes.Glyph24),
						Text = SetupStrings.ContactSetupControl_Mapping_AddNewPortal
					});
				}

				menuItems.Add(new Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("Ignore")
				{
					Text = StringFormatter.Format(ignoreKey, clientSingular, contactSingular, staffSingular)
				});
				dialog.TaskButtons = menuItems.ToArray();
				dialog.CommonButtons = Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.Cancel;
				dialog.ShowDialog(parentForm);

				// A common button result or an empty task key both mean the user backed out.
				if (dialog.DialogResult.CommonButtonResult != null || String.IsNullOrEmpty(dialog.DialogResult.TaskButtonResultKey))
				{
					return "Cancel";
				}

				return dialog.DialogResult.TaskButtonResultKey;
			}
		}

		/// <summary>
		/// Saves the mapping table on its own through a fresh data set and reports the first error
		/// in a message box; the caller is not told whether the save failed.
		/// </summary>
		private static void CommitMappingErrors(Form parentForm, IDataService dataService, DataTable legacyContactPortalMappingTable)
		{
			var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
			dataSet.Tables.Add(legacyContactPortalMappingTable);
			LegacyContactPortalMappingEntity.Instance.FillSchema(dataSet, false);
			var updatedSet = dataService.Update(dataSet);
			if (updatedSet.HasErrors)
			{
				var errorMessage = StringFormatter.Format(SetupStrings.ContactSetupControl_CommitMappingError, updatedSet.GetFirstError());
				MessageBox.Show(parentForm, errorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// This method is called to make sure the major data pieces are available in the
		/// datasource so that trying to bind them doesn't blow up later on.
		/// </summary>
		private void ValidateDatasource()
		{
			// All seven tables are needed because the editors and the phone, address and email
			// sub-controls bind to them.
			if (_datasource != null)
			{
				if (!(_datasource.Tables.Contains("Contact") &&
					_datasource.Tables.Contains("Contact_Address") &&
					_datasource.Tables.Contains("Contact_Address_Type") &&
					_datasource.Tables.Contains("Contact_Phone") &&
					_datasource.Tables.Contains("Contact_Phone_Type") &&
					_datasource.Tables.Contains("Contact_Email") &&
					_datasource.Tables.Contains("Contact_Email_Type")))
				{
					throw new Exception("The datasource does not contain one of the required table for the display.");
				}
			}
		}
		#region Linked Text Box Population/Binding
		/// <summary>
		/// Binds every data-driven control to the datasource once it is set. Additional contacts
		/// list active contacts the user may view, associations list viewable non-referral
		/// contacts, and the hidden key combo follows the same contact binding manager as the
		/// editors.
		/// </summary>
		private void BindControls()
		{
			if (_datasource != null)
			{
				ListFacade facade = ListFacade.Instance;
				facade.LoadList("Contact_Category", true);
				_categoriesLinkedTextBox.BindData(ListFacade.Instance, "Contact_Category");
				_categoriesLinkedTextBox.DisplayMember = (string)ContactCategoryEntity.Description;
				_categoriesLinkedTextBox.ValueMember = (string)ContactCategoryEntity.ContactCategoryKey;

				// The additional-contacts view drops inactive contacts, plus any types the
				// security filter excludes.
				var filter = new StringBuilder();
				filter.Append("contact_status_KEY");
				filter.Append(" <> ");
				filter.Append(DataSetExpressionFormatter.FormatItem((int)ContactStatus.Inactive));

				var securityFilter = BuildContactViewSecurityFilter();
				if (securityFilter.Length > 0)
				{
					filter.Append(" AND ");
					filter.Append(securityFilter);
				}

				var contacts = new DataView(_datasource.Tables["Contact"], filter.ToString(), string.Empty, DataViewRowState.CurrentRows);

				_additionalContactsLinkedTextBox.BindData(contacts, string.Empty);
				_additionalContactsLinkedTextBox.DisplayMember = "file_as";
				_additionalContactsLinkedTextBox.ValueMember = "contact_KEY";
				_additionalContactsLinkedTextBox.FilterActiveOnly = true;
				_additionalContactsLinkedTextBox.FilterIncludeContactTypes = AllowedContactTypes(new[] { ContactType.Client, ContactType.Office, ContactType.Staff, ContactType.Referral });

				// The associations view drops referral contacts instead of inactive ones, plus the
				// same security exclusions.
				filter = new StringBuilder();
				filter.Append("contact_type_KEY");
				filter.Append(" <> ");
				filter.Append(DataSetExpressionFormatter.FormatItem((int)ContactType.Referral));

				if (securityFilter.Length > 0)
				{
					filter.Append(" AND ");
					filter.Append(securityFilter);
				}

				contacts = new DataView(_datasource.Tables["Contact"], filter.ToString(), string.Empty, DataViewRowState.CurrentRows);
				_associationsLinkedTextBox.BindData(contacts, string.Empty);
				_associationsLinkedTextBox.DisplayMember = "description";
				_associationsLinkedTextBox.ValueMember = "contact_KEY";
				_associationsLinkedTextBox.FilterActiveOnly = true;
				_associationsLinkedTextBox.FilterIncludeContactTypes = AllowedContactTypes(new[] { ContactType.Client, ContactType.Office, ContactType.Staff });

				// don't change order
				_contactErrorProvider.BindToDataAndErrors(_datasource, "Contact");
				_nameUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.name");
				_titleUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.title");
				_companyUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.company");
				_salutationUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.salutation");
				_fileAsUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.file_as");
				_websiteUltraTextEditor.DataBindings.Add("Text", _datasource, "Contact.url");

				_languageCommonDropDownList.InitializeLayout += _languageCommonDropDownList_InitializeLayout;
				_languageCommonDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
				//Prevents the usability defect in which the header row is not displayed, but the menu option to bring it back is.
				_languageCommonDropDownList.AllowPopupMenu = false;
				// The drop-down shows the Display column, and its Value property is bound to the
				// contact's preferred locale so the stored value is the culture name.
				_languageCommonDropDownList.DataSource = _languageDataTable;
				_languageCommonDropDownList.DisplayMember = _languageTableDisplayColumnName;
				_languageCommonDropDownList.ValueMember = _languageTableValueColumnName;
				_languageCommonDropDownList.DataBindings.Add(_languageTableValueColumnName, _datasource, StringFormatter.Format("{0}.{1}", "Contact", (string)ContactEntity.PreferredLocale));

				// Wrapping the contact binding manager makes the combo's selection and the
				// editors' current row the same, which lets ContactKey read and move the current
				// contact.
				_keyComboBox.DataSource = new CurrencyManagerListSource(ItemBindingManager);
				_keyComboBox.DisplayMember = "contact_KEY";
				_keyComboBox.ValueMember = "contact_KEY";

				// Loads the selected tab's data for whatever contact is current after binding.
				RefreshLinksAndCustomFieldsBinding();
			}
		}

		/// <summary>
		/// Hides the header row and the culture-name column so only the display text shows in the
		/// list.
		/// </summary>
		private void _languageCommonDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.Bands[0].ColHeadersVisible = false;
			e.Layout.Bands[0].Columns[_languageTableValueColumnName].Hidden = true;
		}

		/// <summary>
		/// Reselects the current contact's categories and sets or clears the error icon from their
		/// row errors. SelectionChanged is disabled during the rebuild so it neither clears errors
		/// nor raises ValueChanged; the finally block re-enables it.
		/// </summary>
		private void RefreshCategoryValues()
		{
			var current = ItemBindingManager;
			if (current != null && current.Position >= 0)
			{
				var contactRow = ((DataRowView)current.Current).Row;
				_categoriesLinkedTextBox.DisableSelectionChanged = true;
				try
				{
					if (contactRow.Table.DataSet.Tables.Contains("Contact_Contact_Category"))
					{
						var selectedContactCategories = new DataView(_datasource.Tables["Contact_Contact_Category"], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ContactContactCategoryEntity.ContactKey, contactRow["contact_KEY"]), string.Empty, DataViewRowState.CurrentRows);
						_categoriesLinkedTextBox.Clear();
						_categoriesLinkedTextBox.SelectItemsFromList(selectedContactCategories, (string)ContactContactCategoryEntity.ContactCategoryKey, (string)ContactCategoryEntity.ContactCategoryKey);
					}

					if (CheckForContactCategoryErrors(ContactKey))
					{
						_contactErrorProvider.SetError(_categoriesLinkedTextBox, StringFormatter.Format(SetupStrings.ContactSetupControl_RefreshCategoryValuesError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactCategory).Plural));
					}
					else
					{
						_contactErrorProvider.SetError(_categoriesLinkedTextBox, string.Empty);
					}
				}
				finally
				{
					_categoriesLinkedTextBox.DisableSelectionChanged = false;
				}
			}
		}

		private void RefreshWebSiteButton()
		{
			// Value is not a string when the URL is null or DBNull, which disables the button; an
			// empty string still enables it.
			var webUrl = _websiteUltraTextEditor.Value as string;
			_websiteUltraButton.Enabled = webUrl != null;
		}

		/// <summary>
		/// Shows the contacts whose parent in Additional_Contact is the current contact, and sets
		/// the error icon from rows where it is the parent.
		/// </summary>
		private void RefreshAdditionalContactValues()
		{
			var current = ItemBindingManager;
			if (current != null && current.Position >= 0)
			{
				var contactRow = ((DataRowView)current.Current).Row;
				_additionalContactsLinkedTextBox.DisableSelectionChanged = true;
				try
				{
					if (contactRow.Table.DataSet.Tables.Contains("Additional_Contact"))
					{
						var children = new DataView(_datasource.Tables["Additional_Contact"], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ParentContactKey, contactRow["contact_KEY"]), string.Empty, DataViewRowState.CurrentRows);
						_additionalContactsLinkedTextBox.Clear();
						_additionalContactsLinkedTextBox.SelectItemsFromList(children, (string)AdditionalContactEntity.ChildContactKey, "contact_KEY");
					}

					if (CheckForAdditionalContactErrors(ContactKey, true, false))
					{
						_contactErrorProvider.SetError(_additionalContactsLinkedTextBox, StringFormatter.Format(SetupStrings.ContactSetupControl_RefreshAdditionalContactValues_Error, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural));
					}
					else
					{
						_contactErrorProvider.SetError(_additionalContactsLinkedTextBox, string.Empty);
					}
				}
				finally
				{
					_additionalContactsLinkedTextBox.DisableSelectionChanged = false;
				}
			}
		}

		/// <summary>
		/// Shows the current contact, unless it is a referral, as locked first text, followed by
		/// the contacts that list it as a child in Additional_Contact. Error icons come from rows
		/// where it is the child.
		/// </summary>
		private void RefreshAssociationsValues()
		{
			var current = ItemBindingManager;
			if (current != null && current.Position >= 0)
			{
				var contactRow = ((DataRowView)current.Current).Row;
				_associationsLinkedTextBox.DisableSelectionChanged = true;
				try
				{
					_associationsLinkedTextBox.Clear();
					var contactViewDataView = new DataView(_datasource.Tables["Contact"], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} <> {3}", "contact_KEY", ContactKey, "contact_type_KEY", ((int)ContactType.Referral)), string.Empty, DataViewRowState.CurrentRows);
					if (contactViewDataView.Count > 0)
					{
						_associationsLinkedTextBox.SelectItem(contactViewDataView[0]);
						_associationsLinkedTextBox.LockBeginningText();
					}

					if (contactRow.Table.DataSet.Tables.Contains("Additional_Contact"))
					{
						var children = new DataView(_datasource.Tables["Additional_Contact"], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ChildContactKey, contactRow["contact_KEY"]), string.Empty, DataViewRowState.CurrentRows);
						_associationsLinkedTextBox.SelectItemsFromList(children, (string)AdditionalContactEntity.ParentContactKey, "contact_KEY");
					}

					if (CheckForAdditionalContactErrors(ContactKey, false, true))
					{
						_contactErrorProvider.SetError(_associationsLinkedTextBox, StringFormatter.Format(SetupStrings.ContactSetupControl_AdditionalContactErrors, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular));
					}
					else
					{
						_contactErrorProvider.SetError(_associationsLinkedTextBox, string.Empty);
					}
				}
				finally
				{
					_associationsLinkedTextBox.DisableSelectionChanged = false;
				}
			}
		}

		/// <summary>
		/// Reports row errors in Additional_Contact for a positive key, and only when the table has
		/// errors. With only checkAdditionals set it looks at rows whose parent is the contact;
		/// with only checkAssociations, rows whose child is the contact.
		/// </summary>
		private bool CheckForAdditionalContactErrors(int contactKey, bool checkAdditionals, bool checkAssociations)
		{
			if (contactKey > 0 && _datasource.Tables["Additional_Contact"].HasErrors)
			{
				return _datasource.Tables["Additional_Contact"].Rows.Cast<DataRow>().Any(row =>
					(!checkAdditionals || row.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey) == contactKey)
					&& (!checkAssociations || row.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey) == contactKey)
					&& row.HasErrors);
			}
			return false;
		}

		/// <summary>
		/// True when any Contact_Contact_Category row for the key has row errors; the table-level
		/// HasErrors check skips the scan when nothing has errors.
		/// </summary>
		private bool CheckForContactCategoryErrors(int contactKey)
		{
			var hasErrors = false;
			if (_datasource.Tables["Contact_Contact_Category"].HasErrors)
			{
				var filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ContactContactCategoryEntity.ContactKey, contactKey);
				var contactCategoryRows = _datasource.Tables["Contact_Contact_Category"].Select(filterString);
				foreach (var row in contactCategoryRows)
				{
					if (row.HasErrors)
					{
						hasErrors = true;
						break;
					}
				}
			}
			return hasErrors;
		}
		#endregion
		/// <summary>
		/// Appends "contact_type_KEY &lt;&gt; value" to the filter, putting " AND " before it only
		/// when the filter already has text.
		/// </summary>
		private static void AddContactTypeConstraint(StringBuilder filter, ContactType contactType)
		{
			if (filter.Length > 0)
			{
				filter.Append(" AND ");
			}

			filter.Append("contact_type_KEY");
			filter.Append(" <> ");
			filter.Append(DataSetExpressionFormatter.FormatItem((int)contactType));
		}

		/// <summary>
		/// Marks the current contact row as changed by re-assigning its file-as value.
		/// </summary>
		private void SetDirty()
		{
			// Used by the linked-box Validated handlers only when the contact row is unchanged and
			// the box reports an error, so the contact shows as having pending changes.
			BindingManagerBase current = ItemBindingManager;
			if (current != null && current.Position >= 0)
			{
				DataRow contactRow = ((DataRowView)current.Current).Row;
				contactRow["file_as"] = contactRow["file_as"];
			}
		}

		/// <summary>
		/// Replaces the generic add item with add-client, add-office and add-staff items, each
		/// visible only with its add role. Inserting staff, then office, then client at index 0
		/// leaves them in the order client, office, staff at the top.
		/// </summary>
		private void InitializeContextMenu(Menu.MenuItemCollection menuItems, MenuItem addMenuItem)
		{
			var addClientMenuItem = new System.Windows.Forms.MenuItem();
			var addOfficeMenuItem = new System.Windows.Forms.MenuItem();
			var addStaffMenuItem = new System.Windows.Forms.MenuItem();

			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			addClientMenuItem.Text = StringFormatter.Format(SetupStrings.ContactSetupControl_AddClientMenuItem, glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular);
			addOfficeMenuItem.Text = StringFormatter.Format(SetupStrings.ContactSetupControl_AddOfficeMenuItem, glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular);
			addStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ContactSetupControl_AddStaffMenuItem, glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular);

			addClientMenuItem.Click += new EventHandler(MenuItemAddClient_Click);
			addOfficeMenuItem.Click += new EventHandler(MenuItemAddOffice_Click);
			addStaffMenuItem.Click += new EventHandler(MenuItemAddStaff_Click);

			var privileges = ServiceManager.CurrentAuthorization.Privileges;
			addClientMenuItem.Visible = privileges.HasRole(Privileges.CSP_Data_Client_Add);
			addOfficeMenuItem.Visible = privileges.HasRole(Privileges.CSP_Data_Office_Add);
			addStaffMenuItem.Visible = privileges.HasRole(Privileges.CSP_Data_Staff_Add);

			menuItems.Remove(addMenuItem);
			menuItems.Add(0, addStaffMenuItem);
			menuItems.Add(0, addOfficeMenuItem);
			menuItems.Add(0, addClientMenuItem);
		}

		/// <summary>
		/// Returns the association box's add item only if this popup menu holds it, so the menu is
		/// rewritten just once per menu.
		/// </summary>
		private MenuItem FindAddMenu(Menu.MenuItemCollection menuItems)
		{
			MenuItem addMenuItem = _associationsLinkedTextBox.AddMenuItem;
			if (menuItems.Contains(addMenuItem))
			{
				return addMenuItem;
			}
			return null;
		}

		/// <summary>
		/// Points the association box at the right setup screen before clicking its add item, which
		/// opens that screen.
		/// </summary>
		private void AddOnTheFly(ContactType contactType)
		{
			_associationsLinkedTextBox.OnTheFlyControlType = GetOnTheFlyControlType(contactType);
			_associationsLinkedTextBox.AddMenuItem.PerformClick();
		}

		/// <summary>
		/// Records which of company, file-as or name the user changed and forwards the event to
		/// ValueChanged subscribers, skipping both while _refreshing.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
			if (!_refreshing)
			{
				if (sender == _companyUltraTextEditor)
				{
					_userChangedCompany = true;
				}
				if (sender == _fileAsUltraTextEditor)
				{
					_userChangedFileAs = true;
				}
				if (sender == _nameUltraTextEditor)
				{
					_userChangedName = true;
				}
				if (ValueChanged != null)
				{
					ValueChanged(sender, e);
				}
			}
		}

		/// <summary>
		/// Load the contacts from the database that do not exist in the data set given the keys of those contacts.
		/// </summary>
		/// <param name="contactKeys">Keys of the contacts whose existence should be ensured</param>
		private void LoadContacts(IEnumerable<int> contactKeys)
		{
			// Fetches only contacts missing from the local Contact table, using the table's
			// primary key. For keys {5, 7} with 5 already loaded, only contact 7 is queried,
			// trimmed to the local table's columns, and merged in.
			var contactTable = _datasource.Tables["Contact"];

			var contactRows = contactTable.Rows;
			var keysTable = DataSetToolsInPractice.ToDataTable(contactKeys
				.Where(key => !contactRows.Contains(key))
				);

			if (keysTable.Rows.Count > 0)
			{
				var contactsTable = ServiceManager.CurrentDataService.QueryTable("Contact", Entities.Contact
					.Restrict(Fields.ContactKey.In(new Expression(keysTable)))
					.DropAllBut(FieldReference.FromDataTable(contactTable)), null);
				_datasource.Merge(contactsTable);
			}
		}

		/// <summary>
		/// Client, Staff and Office have their own setup screens; Referral and any other type use
		/// the generic contact screen.
		/// </summary>
		public static Type GetOnTheFlyControlType(ContactType contactType)
		{
			var onTheFlyControlType = typeof(ContactOnTheFlyScreen);
			switch (contactType)
			{
				case ContactType.Client:
					onTheFlyControlType = typeof(ClientSetupScreen);
					break;
				case ContactType.Staff:
					onTheFlyControlType = typeof(StaffSetupScreen);
					break;
				case ContactType.Office:
					onTheFlyControlType = typeof(OfficeSetupScreen);
					break;
			}
			return onTheFlyControlType;
		}

		private void _websiteUltraButton_Click(object sender, EventArgs e)
		{
			var url = _websiteUltraTextEditor.Value as string;
			if (url != null)
			{
				// Launches only for a string URL, the same rule as RefreshWebSiteButton.
				ContactSetupFacade.LaunchBrowser(url);
			}
		}

		private void _categoriesUltraButton_Click(object sender, System.EventArgs e)
		{
			// The dialog edits Contact_Contact_Category rows for this contact in the datasource
			// and is read-only when the control is not enabled; the box is refreshed after it
			// closes whatever the result.
			using (var frm = new DoubleSelectionSetupForm(_datasource, "Contact_Contact_Category", ContactKey, ContactCategoryEntity.Instance, null, ContactCategoryEntity.ContactCategoryKey, ContactCategoryEntity.ContactCategoryId, ContactCategoryEntity.Description, (string)ContactContactCategoryEntity.ContactKey, (string)ContactContactCategoryEntity.ContactCategoryKey, CreateContactCategoryContextMenuStrip(), !this.Enabled))
			{
				frm.Text = GlossaryTerms.Instance.GetGlossaryTerm(Common.Glossary.CustomTerm.ContactCategory).Plural;
				frm.ShowDialog(this);
			}
			RefreshCategoryValues();
		}

		/// <summary>
		/// Creates a context menu strip for adding, editing and deleting contact category values
		/// </summary>
		/// <returns></returns>
		private static OnTheFlyContextMenuStrip CreateContactCategoryContextMenuStrip()
		{
			// Add, edit and delete of categories all depend on the groupings setup role.
			var onTheFlyContextMenuStrip = new OnTheFlyContextMenuStrip();
			onTheFlyContextMenuStrip.CreateEntryScreenDelegate = (keyValue) => new ContactCategorySetupScreen();
			onTheFlyContextMenuStrip.KeyMember = (string)ContactCategoryEntity.ContactCategoryKey;
			onTheFlyContextMenuStrip.OnTheFlyStrings = new ContactCategoryOnTheFlyStrings();
			onTheFlyContextMenuStrip.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
			onTheFlyContextMenuStrip.AllowEdit = onTheFlyContextMenuStrip.AllowAdd;
			onTheFlyContextMenuStrip.AllowDelete = onTheFlyContextMenuStrip.AllowAdd;
			return onTheFlyContextMenuStrip;
		}

		/// <summary>
		/// Shows the additional-contact editor over the datasource, disposes it, then raises
		/// ReloadData so the host can reload.
		/// </summary>
		private void _additionalContactsUltraButton_Click(object sender, EventArgs e)
		{
			// Create the form and set it's parameters.
			var contactsSetupForm = new AdditionalContactSetupForm(_datasource, ContactKey, !this.Enabled);

			// Show the form and perform the setup.
			contactsSetupForm.ShowDialog(this);
			contactsSetupForm.Dispose();
			OnReloadData();
		}

		/// <summary>
		/// Same pattern as the additional-contacts button, for associations.
		/// </summary>
		private void _associationsUltraButton_Click(object sender, EventArgs e)
		{
			// Create the form and set it's parameters.
			var associationsSetupForm = new AssociationSetupForm(_datasource, ContactKey, !this.Enabled);

			// Show the form and perform the setup.
			associationsSetupForm.ShowDialog(this);
			associationsSetupForm.Dispose();
			OnReloadData();
		}

		private void _websiteUltraTextEditor_Validated(object sender, EventArgs e)
		{
			RefreshWebSiteButton();
		}
		#endregion
		#region Event Handlers
		private void Control_ValueChanged(object sender, EventArgs e)
		{
			OnValueChanged(sender, e);
		}
		#endregion
		#region Facade Stuff
		/// <summary>
		/// Lets RefreshData be queued through BeginInvoke.
		/// </summary>
		private delegate void RefreshDataDelegate();

		/// <summary>
		/// Queues a RefreshData when a facade of a different type from the bound one reports an
		/// update, but only while the bound datasource is an office or firm facade. For example, a
		/// bound OfficeSetupFacade refreshes when the firm facade fires, but not when an office
		/// facade does. BeginInvoke runs the refresh later on the UI thread and needs the control's
		/// handle to exist.
		/// </summary>
		private void SetupFacade_FacadeUpdated(object sender, EventArgs args)
		{
			if (_datasource != null)
			{
				Type datasourceType = _datasource.GetType();
				if (datasourceType != sender.GetType())
				{
					if (datasourceType == typeof(OfficeSetupFacade) || datasourceType == typeof(FirmSetupFacade)) // Only refresh when bound to an office or firm facade
					{
						BeginInvoke(new RefreshDataDelegate(RefreshData));
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// While editable, shows the box's error text and writes its selection into
		/// Contact_Contact_Category for the current contact.
		/// </summary>
		private void CategoriesLinkedTextBox_Validated(object sender, EventArgs e)
		{
			if (_enabled)
			{
				var error = _categoriesLinkedTextBox.GetError();
				_contactErrorProvider.SetError(_categoriesLinkedTextBox, error);

				var current = ItemBindingManager;
				if (current != null && current.Position >= 0)
				{
					var row = ((DataRowView)current.Current);

					if (row != null)
					{
						var key = row["contact_KEY"];
						DoubleSelectionSetupForm.UpdateSelected(ContactContactCategoryEntity.ContactKey, key, ContactCategoryEntity.ContactCategoryKey, ContactContactCategoryEntity.ContactCategoryKey, _categoriesLinkedTextBox.GetSelected(), _datasource.Tables["Contact_Contact_Category"]);
						if ((row.Row.RowState == DataRowState.Unchanged) && (error.Length > 0))
						{
							SetDirty();
						}
					}
				}
			}
		}

		/// <summary>
		/// A new selection clears the old error icon and counts as a value change, unless a refresh
		/// has disabled the event.
		/// </summary>
		private void CategoriesLinkedTextBox_SelectionChanged(object sender, EventArgs e)
		{
			_contactErrorProvider.SetError(_categoriesLinkedTextBox, string.Empty);
			OnValueChanged(sender, e);
		}

		/// <summary>
		/// Opens the double-clicked category in its setup screen, for editing when enabled and for
		/// viewing otherwise.
		/// </summary>
		private void CategoriesLinkedTextBox_LinkDoubleClicked(object sender, LinkedTextBox.LinkDoubleClickedEventArgs args)
		{
			var contactCategoryRowView = args.Item as DataRowView;
			if (contactCategoryRowView != null)
			{
				var keyValue = contactCategoryRowView[(string)ContactCategoryEntity.ContactCategoryKey];
				var starter = new OnTheFlyStarter(typeof(ContactCategorySetupScreen));
				starter.OnTheFlyControlCreated += OnTheFlyStarter_OnTheFlyControlCreated;
				if (_enabled)
				{
					starter.EditOnTheFly(this, (string)ContactCategoryEntity.ContactCategoryKey, keyValue);
				}
				else
				{
					starter.ViewOnTheFly(this, (string)ContactCategoryEntity.ContactCategoryKey, keyValue);
				}
			}
		}

		/// <summary>
		/// The grouping setup screen needs to know it is editing contact categories.
		/// </summary>
		private static void OnTheFlyStarter_OnTheFlyControlCreated(object sender, OnTheFlyControlCreatedEventArgs args)
		{
			var category = args.OnTheFlyControl as GroupingSetupControl;
			if (category != null) category.BusinessEntity = ContactCategoryEntity.Instance;
		}

		/// <summary>
		/// Loads the selected contacts first so the Contact table holds them before
		/// Additional_Contact rows naming them are written; then the box is refreshed from the
		/// table.
		/// </summary>
		private void AdditionalContactsLinkedTextBox_Validated(object sender, EventArgs e)
		{
			if (_enabled)
			{
				var error = _additionalContactsLinkedTextBox.GetError();
				_contactErrorProvider.SetError(_additionalContactsLinkedTextBox, error);

				var current = ItemBindingManager;
				if (current != null && current.Position >= 0)
				{
					var row = ((DataRowView)current.Current);

					if (row != null)
					{
						LoadContacts(_additionalContactsLinkedTextBox.GetSelectedValues());
						var key = row["contact_KEY"];
						AdditionalContactSetupScreen.UpdateSelected(key, _additionalContactsLinkedTextBox.GetSelected(), _datasource.Tables["Additional_Contact"]);
						if ((row.Row.RowState == DataRowState.Unchanged) && (error.Length > 0))
						{
							SetDirty();
						}
						RefreshAdditionalContactValues();
					}
				}
			}
		}
		private void AdditionalContactsLinkedTextBox_SelectionChanged(object sender, EventArgs e)
		{
			_contactErrorProvider.SetError(_additionalContactsLinkedTextBox, string.Empty);
			OnValueChanged(sender, e);
		}
		/// <summary>
		/// Makes sure the contact about to be shown is loaded into the Contact table.
		/// </summary>
		private void AdditionalContactsLinkedTextBox_ItemLoad(object sender, Common.Controls.Grid.EditExistingItemEventArgs e)
		{
			if (e.ItemValue is int)
			{
				LoadContacts(new[] { (int)e.ItemValue });
			}
		}

		/// <summary>
		/// Opens the contact over the parent form; ReloadData is raised only after editing, not
		/// after viewing.
		/// </summary>
		private void AdditionalContactsLinkedTextBox_LinkDoubleClicked(object sender, LinkedTextBox.LinkDoubleClickedEventArgs args)
		{
			var contactsTableRow = args.Item as DataRowView;
			if (contactsTableRow != null)
			{
				var keyValue = contactsTableRow["contact_KEY"];
				var starter = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen));
				if (_enabled)
				{
					starter.EditOnTheFly(this.FindForm(), "contact_KEY", keyValue);
					OnReloadData();
				}
				else
				{
					starter.ViewOnTheFly(this.FindForm(), "contact_KEY", keyValue);
				}
			}
		}
		private void AssociationsLinkedTextBox_Validated(object sender, EventArgs e)
		{
			if (_enabled)
			{
				var error = _associationsLinkedTextBox.GetError();
				_contactErrorProvider.SetError(_associationsLinkedTextBox, error);

				var current = ItemBindingManager;
				if (current != null && current.Position >= 0)
				{
					var row = ((DataRowView)current.Current);

					if (row != null)
					{
						LoadContacts(_associationsLinkedTextBox.GetSelectedValues());
						var key = row["contact_KEY"];
						AssociationSetupScreen.UpdateSelected(key, _associationsLinkedTextBox.GetSelected(), _datasource.Tables["Additional_Contact"]);
						if ((row.Row.RowState == DataRowState.Unchanged) && (error.Length > 0))
						{
							SetDirty();
						}

						RefreshAssociationsValues();
					}
				}
			}
		}

		private void AssociationsLinkedTextBox_SelectionChanged(object sender, EventArgs e)
		{
			_contactErrorProvider.SetError(_associationsLinkedTextBox, string.Empty);
			OnValueChanged(sender, e);
		}

		private void AssociationsLinkedTextBox_ItemLoad(object sender, Common.Controls.Grid.EditExistingItemEventArgs e)
		{
			if (e.ItemValue is int)
			{
				LoadContacts(new[] { (int)e.ItemValue });
			}
		}

		/// <summary>
		/// Opens the setup screen matching the contact's type and raises ReloadData after either
		/// edit or view.
		/// </summary>
		private void AssociationsLinkedTextBox_LinkDoubleClicked(object sender, LinkedTextBox.LinkDoubleClickedEventArgs args)
		{
			var contactsTableRow = args.Item as DataRowView;
			if (contactsTableRow != null)
			{
				var contactType = (ContactType)(int)contactsTableRow["contact_type_KEY"];
				var keyValue = contactsTableRow["contact_KEY"];
				var controlType = GetOnTheFlyControlType(contactType);
				var starter = new OnTheFlyStarter(controlType);
				if (_enabled)
				{
					starter.EditOnTheFly(this, "contact_KEY", keyValue);
				}
				else
				{
					starter.ViewOnTheFly(this, "contact_KEY", keyValue);
				}
				OnReloadData();
			}
		}

		/// <summary>
		/// Before the item menu opens, sets the on-the-fly screen and texts to match the clicked
		/// contact's type; referrals keep the previous texts. The generic add item is then swapped
		/// for typed ones.
		/// </summary>
		private void AssociationsLinkedTextBox_ItemContextMenuPopup(object sender, ItemContextMenuPopupEventArgs e)
		{
			var contactsTableRow = e.ItemValue as DataRowView;
			if (contactsTableRow != null)
			{
				var contactType = (ContactType)(int)contactsTableRow["contact_type_KEY"];
				_associationsLinkedTextBox.OnTheFlyControlType = GetOnTheFlyControlType(contactType);
				switch (contactType)
				{
					case ContactType.Client:
						_associationsLinkedTextBox.OnTheFlyStrings = new ClientOnTheFlyStrings();
						break;
					case ContactType.Staff:
						_associationsLinkedTextBox.OnTheFlyStrings = new StaffOnTheFlyStrings();
						break;
					case ContactType.Office:
						_associationsLinkedTextBox.OnTheFlyStrings = new OfficeOnTheFlyStrings();
						break;
				}
			}
			if (e.ContextMenu != null)
			{
				MenuItem addMenuItem = FindAddMenu(e.ContextMenu.MenuItems);
				if (addMenuItem != null)
				{
					InitializeContextMenu(e.ContextMenu.MenuItems, addMenuItem);
				}
			}
		}

		private void MenuItemAddClient_Click(object sender, EventArgs e)
		{
			AddOnTheFly(ContactType.Client);
		}

		private void MenuItemAddOffice_Click(object sender, EventArgs e)
		{
			AddOnTheFly(ContactType.Office);
		}

		private void MenuItemAddStaff_Click(object sender, EventArgs e)
		{
			AddOnTheFly(ContactType.Staff);
		}

		/// <summary>
		/// The next refresh will fetch links and custom fields again for any contact.
		/// </summary>
		public void ClearLoadedLinksCustomFields()
		{
			_loadedCustomFieldContactKeys.Clear();
			_loadedLinksContactKeys.Clear();
		}

		/// <summary>
		/// Leaves the selection alone when the current tab has errors; otherwise selects the first
		/// other tab with errors, and changes nothing if none do.
		/// </summary>
		public void SetTabPageToTabWithErrors()
		{
			if (!CheckTabPageForErrors(tabControl1.SelectedTab))
			{
				foreach (TabPage tabPage in tabControl1.TabPages)
				{
					if (tabPage != tabControl1.SelectedTab && CheckTabPageForErrors(tabPage))
					{
						tabControl1.SelectedTab = tabPage;
						tabPage.Focus();
						return;
					}
				}
			}
		}

		/// <summary>
		/// Custom field and link tabs report their own controls' errors; any other tab asks the
		/// error provider about controls on it.
		/// </summary>
		private bool CheckTabPageForErrors(TabPage tabPage)
		{
			if (tabPage == _customFieldsTabPage)
			{
				return _customValuesGrid.HasErrors;
			}
			if (tabPage == _linksTabPage)
			{
				return _linksControl.HasErrors;
			}
			return _contactErrorProvider.CheckForErrors(tabPage);
		}

		/// <summary>
		/// A new array is built on each read so the items follow the current UI culture.
		/// </summary>
		private static string[] AddressPickerItems
		{
			get
			{
				return new string[] { Strings.ContactSetup_PickerItemBusiness, Strings.ContactSetup_PickerItemHome, Strings.ContactSetup_PickerItemOther };
			}
		}

		private static string[] EmailPickerItems
		{
			get
			{
				return new string[] { Strings.ContactSetup_PickerItemEmail, Strings.ContactSetup_PickerItemEmail2, Strings.ContactSetup_PickerItemEmail3 };
			}
		}

		/// <summary>
		/// The manager for the Contact table; bindings made with "Contact.column" members on the
		/// same datasource share it, so its current row is the contact every editor shows.
		/// </summary>
		private BindingManagerBase ItemBindingManager
		{
			get
			{
				if (_datasource != null)
				{
					return BindingContext[_datasource, "Contact"];
				}
				return null;
			}
		}
	}
}
