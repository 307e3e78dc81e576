using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport {
  [Screen("Contacts to Outlook", null, "tbd", true, true, true)]
  public sealed class ContactExportScreen : ApplicationScreenBase {
    #region Constructors

    public ContactExportScreen() {
      ExportedContactsCount = 0;
      SelectedContactsErrorMessage = string.Empty;
      ExportFolderPathErrorMessage = string.Empty;
      Presenter = null;

      InitializeComponent();
      Contacts = new BindingList<PracticeContact>();
      _practiceContactBindingSource.DataSource = Contacts;

      try {
        Presenter = new ContactExportPresenter();
        Presenter.View = this;
      }
      catch (OutlookComWrapperException ex) {
        OutlookErrorForm.Show(this, ex);
        ClearGrid();
      }
      finally {
        Cursor = Cursors.Default;
      }
    }

    private void ClearGrid() {
      Contacts.Clear();
    }
    #endregion

    #region Private Methods
    private void UpdateExportContactsButtion(bool aContactIsSelected) {
      _exportContactsButton.Enabled = aContactIsSelected && _outlookFolderTextBox.Text.Length > 0;
    }
    #endregion

    #region Public Properties

    public ContactExportPresenter Presenter {
      get; set;
    }

    public BindingList<PracticeContact> Contacts {
      get;
      set;
    }

    public string ExportFolderPath {
      get { return _outlookFolderTextBox.Text; }
      set { _outlookFolderTextBox.Text = value; }
    }

    public OutlookFolderReference ExportFolder {
      get; set;
    }

    public string ExportFolderPathErrorMessage {
      get; set;
    }

    public string SelectedContactsErrorMessage {
      get; set;
    }

    public int ExportedContactsCount {
      get; set;
    }

    public void DisplayExportResults() {
      string message = StringFormatter.Format(SetupStrings.ContactExportScreen_ContactsExported, Formatter.FormatInteger(ExportedContactsCount, Formatter.CurrentCulture, true),GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural);

      if (ExportedContactsCount == 0) {
        message = ExportFolderPathErrorMessage;
      }
      MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    #endregion

    #region Protected Methods
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      LoadFilterArgs filterInfo = new LoadFilterArgs { FilterListName = "Contact", ApplyFilterEventHandler = FilterSingleLine_ApplyFilter, FilterSettings = new CommonFilterSettings(practiceContactCommonAccessGrid.GridSettings.Key) };
      _filterControl.LoadFilter(filterInfo);
      UpdateCurrentFilterExpression();

      RefreshData();
    }

    protected override void OnScreenVisible() {
      base.OnScreenVisible();
      RefreshData();
    }
    #endregion

    #region Public Methods

    public override void RefreshData() {
      Cursor = Cursors.WaitCursor;

      try {
        base.RefreshData();

        Presenter.Refresh(ContactFilter);

        if (practiceContactCommonAccessGrid.Rows.Count > 0) {
          practiceContactCommonAccessGrid.ActiveRow = practiceContactCommonAccessGrid.Rows[0];
        }
        practiceContactCommonAccessGrid.ActiveRow = null;
      }
      catch (OutlookComWrapperException ex) {
        OutlookErrorForm.Show(this, ex);
        ClearGrid();
      }
      finally {
        Cursor = Cursors.Default;
      }
    }

    public override void PerformTranslation() {
      base.PerformTranslation();

      GlossaryTerm customTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);

      _screenTitleLabel.Text = StringFormatter.Format(SetupStrings.ContactExportScreen_ExportContactsToOutlookTitle, customTerm.Plural);
      _outlookFolderLabel.Text = StringFormatter.Format(SetupStrings.ContactExportScreen_ExportContactsToOutlookFolderLabelText, customTerm.Plural);
      _selectOutlookFolderButton.Text = Resources.Strings.Ellipsis;
      _selectAllToolStripMenuItem.Text = Resources.Strings.SelectAll;
      _deselectAllToolStripMenuItem.Text = Resources.Strings.DeselectAll;
      _editContactToolStripMenuItem.Text = StringFormatter.Format(SetupStrings.ContactExportScreen_EditContactMenuText, customTerm.Singular);
      _printGridStripMenuItem.Text = SetupStrings.ContactExportScreen_PrintGridMenuText;
      _exportContactsButton.Text = SetupStrings.ContactExportScreen_ExportSelectedButtonText;
      _filterControl.PerformTranslation();

      if (practiceContactCommonAccessGrid.DisplayLayout.Bands.Count > 0) {
        UltraGridBand parentBand = practiceContactCommonAccessGrid.DisplayLayout.Bands[0];
        UltraGridColumn column = parentBand.Columns["FileAs"];
        column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
      }

      Text = _screenTitleLabel.Text;

      UltraGridBand primaryContactBand = practiceContactCommonAccessGrid.DisplayLayout.Bands.FirstOrDefault();
      if (primaryContactBand != null) {
        foreach (UltraGridColumn column in primaryContactBand.Columns) {
          column.Header.Caption = PracticeContact.PropertyNameToDisplayName(column.Key);
        }
      }

      primaryContactBand.Columns["Selected"].Header.Caption = SetupStrings.ContactExportScreen_Selected;
      primaryContactBand.Columns[TypeIconColumnName].Header.Caption = SetupStrings.ContactExportScreen_Type;

      practiceContactCommonAccessGrid.Rows.Refresh(RefreshRow.FireInitializeRow, true, true);
    }
    #endregion

    #region Private Event Handlers

    private void _selectOutlookFolderButton_Click(object sender, EventArgs e) {
      Cursor = Cursors.WaitCursor;
      try {
        using (MAPIFolder folder = OutlookManager.Instance.MapiNamespace.PickFolder()) {
          if (folder == null || folder.DefaultItemType != OlItemType.olContactItem) {
            MessageBox.Show(this, StringFormatter.Format(SetupStrings.ContactExportScreen_ExportFolderError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            ExportFolderPath = string.Empty;
            ExportFolder = null;
          }
          else {
            ExportFolder = new OutlookFolderReference(folder);
            ExportFolderPath = folder.FullFolderPath;
          }
        }
      }
      catch (OutlookComWrapperException ex) {
        OutlookErrorForm.Show(this, ex);
        ClearGrid();
      }
      finally {
        Cursor = Cursors.Default;
      }

    }

    private void _exportContactsButton_Click(object sender, EventArgs e) {
      Cursor = Cursors.WaitCursor;
      _practiceContactBindingSource.RaiseListChangedEvents = false;
      try {
        Presenter.ExportContactsAsync();
      }
      catch (OutlookComWrapperException ex) {
        OutlookErrorForm.Show(this, ex);
        ClearGrid();
      }
      finally {
        Cursor = Cursors.Default;
        _practiceContactBindingSource.RaiseListChangedEvents = true;
      }
    }

    private void SelectAllPracticeContacts(bool select) {
      foreach (PracticeContact contact in Contacts) {
        contact.Selected = select;
      }
      practiceContactCommonAccessGrid.Refresh();
      UpdateExportContactsButtion(select);
    }

    private void _selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
      SelectAllPracticeContacts(true);
    }

    private void _deselectAllToolStripMenuItem_Click(object sender, EventArgs e) {
      SelectAllPracticeContacts(false);
    }

    private void _printGridStripMenuItem_Click(object sender, EventArgs e) {
      practiceContactCommonAccessGrid.PrintPreviewSafely();
    }

    /// <summary>
    /// This method can be used to select or highlight one or more rows in the grid
    /// that is mapped to the practice contact.
    /// </summary>
    /// <param name="selectedPracticeContacts">An array of contact row keys to select.</param>
    /// <param name="selectedRowKey">A contact row key that should be activated.</param>
    private void SelectPracticeContacts(int[] selectedPracticeContacts, int selectedRowKey) {

      // Note: array must be sorted before search can be performed.
      //
      if (selectedPracticeContacts.Length > 0) {
        Array.Sort(selectedPracticeContacts);

        UltraGridBand practiceContactsBand = practiceContactCommonAccessGrid.DisplayLayout.Bands[0];
        practiceContactCommonAccessGrid.Selected.Rows.Clear();
        IEnumerable gridRows = practiceContactsBand.GetRowEnumerator(GridRowType.DataRow);
        foreach (UltraGridRow row in gridRows) {
          PracticeContact practiceContact = row.ListObject as PracticeContact;
          if (practiceContact != null) {
            bool select = Array.BinarySearch(selectedPracticeContacts, practiceContact.ContactRow.contact_KEY) >= 0;
            if (practiceContact.Selected != select) {
              if (select) {
                practiceContact.Selected = true;
              }
            }
            if (practiceContact.ContactRow.contact_KEY.Equals(selectedRowKey)) {
              row.Selected = true;
              row.Activate();
            }
          }
        }
      }
    }

    private void _editContactToolStripMenuItem_Click(object sender, EventArgs e) {

      int activeContactRowKey = 0;
      if (practiceContactCommonAccessGrid.Selected.Rows.Count == 1) {
        UltraGridRow activeRow = practiceContactCommonAccessGrid.Selected.Rows[0];
        PracticeContact activeContact = activeRow.ListObject as PracticeContact;
        if (activeContact != null) {
          activeContactRowKey = activeContact.ContactRow.contact_KEY;
        }
      }

      ArrayList selectedPracticeContactsKeys = new ArrayList();
      foreach (PracticeContact contact in Contacts) {
        if (contact.Selected) {
          selectedPracticeContactsKeys.Add(contact.ContactRow.contact_KEY);
        }
      }
      int[] practiceContactRowKeys = new int[selectedPracticeContactsKeys.Count];
      selectedPracticeContactsKeys.CopyTo(practiceContactRowKeys);

      EditContact();
      RefreshData();
      SelectPracticeContacts(practiceContactRowKeys, activeContactRowKey);

      practiceContactCommonAccessGrid.Invalidate();
    }

    private void EditContact() {
      if (practiceContactCommonAccessGrid.Selected.Rows.Count == 1) {
        UltraGridRow selectedRow = practiceContactCommonAccessGrid.Selected.Rows[0];
        PracticeContact practiceContact = selectedRow.ListObject as PracticeContact;
        if (practiceContact != null) {
          object value = practiceContact.ContactRow.contact_KEY;
          OnTheFlyStarter otf = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen));
          otf.EditOnTheFly(this, "contact_KEY", value);
        }
      }
    }

    /// <summary>
    /// This method overrides the default behavor of printing preview of the grid.  The purpose is to modify
    /// the print pages layout.
    /// </summary>
    /// <param name="sender">an object representing the sender</param>
    /// <param name="e">an instance of the CancelablePrintPreviewEventArgs class</param>
    private void practiceContactCommonAccessGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e) {

      e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
      // Specifies whether a page is printed in portrait or landscape orientation.
      e.PrintDocument.DefaultPageSettings.Landscape = true;
      
      // Specifies the size of the margins.
      e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Top = 50;

      e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
      e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.VisibleRows;
      e.PrintLayout.Override.RowSizing = RowSizing.Free;

      // Iterating through each column of the grid.
      UltraGridBand band = e.PrintLayout.Bands[0];
      
      foreach (UltraGridColumn column in band.Columns) {
        column.PerformAutoResize(PerformAutoSizeType.AllRowsInBand);
      }
    }

    private void practiceContactCommonAccessGrid_InitializeRow(object sender, InitializeRowEventArgs e) {
      ContactMultipleSelectionScreen.InitializeRow(e, "ContactType", TypeIconColumnName);
    }

    private const string TypeIconColumnName = "TypeIcon";
        
    private void practiceContactCommonAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
      practiceContactCommonAccessGrid.CommonGridPreference = new CommonGridPreference();
      e.Layout.MaxRowScrollRegions = 1;
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

      UltraGridBand band = e.Layout.Bands[0];
      band.Override.AllowAddNew = AllowAddNew.No;
      band.Override.AllowColSizing = AllowColSizing.Free;
      band.Override.RowSelectors = DefaultableBoolean.False;
      band.Override.CellAppearance.FontData.Name = "Tahoma";

      // create the type icon column if it does not exist
      //
      if (!band.Columns.Contains(TypeIconColumnName)) {
        UltraGridColumn iconColumn = band.Columns.Add(TypeIconColumnName);
        iconColumn.Header.VisiblePosition = 2;
        iconColumn.Header.Caption = SetupStrings.ContactExportScreen_Type;
        iconColumn.CellActivation = Activation.NoEdit;
        iconColumn.CellAppearance.ImageHAlign = HAlign.Center;
        iconColumn.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
        iconColumn.SortComparer = new TelveTro.Practice.Controls.SmartControls.SmartCombo.ContactTypeComparer("ContactType");
        iconColumn.Hidden = false;
        iconColumn.Width = 50;
      }

      band.Columns["ContactType"].Hidden = true;
      band.Columns["Selected"].Header.Caption = SetupStrings.ContactExportScreen_Selected;
      band.Columns["FileAs"].SortIndicator = SortIndicator.Ascending;

      foreach (UltraGridColumn column in band.Columns) {
        column.Header.Caption = PracticeContact.PropertyNameToDisplayName(column.Key);
      }

      practiceContactCommonAccessGrid.Rows.Refresh(RefreshRow.FireInitializeRow, true, true);

      CommonGridSettings settings = new CommonGridSettings(Name);
      practiceContactCommonAccessGrid.GridSettings = settings;
    }

    /// <summary>
    /// Selects or deselects a row for the purposes of enabling
    /// grid commands which operate on rows.
    /// </summary>
    private void practiceContactCommonAccessGrid_MouseDown(object sender, MouseEventArgs e) {
      CommonAccessGrid theGrid = sender as CommonAccessGrid;
      Point mousePoint = new Point(e.X, e.Y);

      if (theGrid == null) {
        return;
      }

      //Determine the coordinates of the clicked mouse.
      UltraGridCell cell;
      UltraGridRow row;

      //See what element was clicked.
      UIElement element = theGrid.DisplayLayout.UIElement.ElementFromPoint(mousePoint);

      if (element != null) {
        cell = element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
        //If the element was a cell, and it was the left mouse button
        //being pushed down, and that cell was the Selected column (check box) just
        // do standard processing.
        if (e.Button == MouseButtons.Left && cell != null && cell.Column.Key.Equals("Selected", StringComparison.OrdinalIgnoreCase)) {
          return;
        }

        //Get the row information.
        row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));

        //Select the row if appropriate
        if (row == null || row.IsGroupByRow) {
          theGrid.Selected.Rows.Clear();
        }
        else if (!row.Selected || theGrid.Selected.Rows.Count > 1) {
          theGrid.Selected.Rows.Clear();
          row.Selected = true;
        }
      }
      else {
        theGrid.Selected.Rows.Clear();
      }
    }

    private void practiceContactCommonAccessGrid_CellChange(object sender, CellEventArgs e) {
      if (e.Cell.Column.Key.Equals("Selected", StringComparison.OrdinalIgnoreCase)) {
        bool anyContactIsSelected = !((bool)e.Cell.Value);
        if (!anyContactIsSelected) {
          foreach (PracticeContact contact in Contacts) {
            if (!e.Cell.Row.ListObject.Equals(contact) && contact.Selected) {
              anyContactIsSelected = true;
              break;
            }
          }
        }
        UpdateExportContactsButtion(anyContactIsSelected);
      }
    }

    private void _gridContextMenuStrip_Opening(object sender, CancelEventArgs e) {
      _editContactToolStripMenuItem.Visible = practiceContactCommonAccessGrid.Selected.Rows.Count == 1;
    }

    private void _outlookFolderTextBox_TextChanged(object sender, EventArgs e) {
      bool anyContactIsSelected = false;
      foreach (PracticeContact contact in Contacts) {
        if (contact.Selected) {
          anyContactIsSelected = true;
          break;
        }
      }
      UpdateExportContactsButtion(anyContactIsSelected);
    }
    #endregion

    #region Filter Event Handlers

    private Expression _currentFilter;
    public Expression ContactFilter {
      get { return _currentFilter; }
      set {
        if ((object)value == null && (object)_currentFilter == null) {
          return;
        }

        if (((object)value == null && (object)_currentFilter != null) || ((object)value != null && (object)_currentFilter == null) || !(value.Equals(_currentFilter))) {
          _currentFilter = value;
          OnContactFilterChanged();
        }
      }
    }

    private void OnContactFilterChanged() {
      UpdateExportContactsButtion(false);
      if (ContactFilterChanged != null) {
        ContactFilterChanged(this, new ContactFilterChangedEventArgs(ContactFilter));
      }
    }

    private void UpdateCurrentFilterExpression() {
      if (!(_filterControl.IsFilterReadyForUse && _filterControl.IsValid)) {
        ContactFilter = null;
        return;
      }

      Common.TypedDataSets.FilterConfigurationDataSet currentFilterDataSet = _filterControl.CurrentFilterDataSet;
      Common.TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow = currentFilterDataSet.Filter.FindByFilterID(_filterControl.CurrentFilterID);
      if (filterRow != null) {
        try {
          ContactFilter = PracticeSchema.ServiceManager.CurrentDataService.FilterToExpression(filterRow);
        }
        catch (OutlookComWrapperException outlookComWrapperException) {
          Common.Log.Logger.Warning(outlookComWrapperException);
          OutlookErrorForm.Show(this, outlookComWrapperException);
          ContactFilter = null;
        }
      }
      else {
        ContactFilter = null;
        return;
      }
    }

    private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e) {
      UpdateCurrentFilterExpression();
    }

    #endregion

    #region Event Declarations
    public event EventHandler<ContactFilterChangedEventArgs> ContactFilterChanged;
    #endregion

    private void ContactExportScreen_Load(object sender, EventArgs e) {
      _screenTitleLabel.Text = GlossaryTerms.Instance.Translate(_screenTitleLabel.Text);
    }
    #region Designer generated code

    private IContainer components;
    #region Instance declarations
    private System.Windows.Forms.BindingSource _practiceContactBindingSource;
    private TelveTro.Common.Controls.Grid.CommonAccessGrid practiceContactCommonAccessGrid;
    private Button _exportContactsButton;
    private CaptionLabel _outlookFolderLabel;
    private TextBox _outlookFolderTextBox;
    private Button _selectOutlookFolderButton;
    private ErrorProvider _errorProvider;
    private ContextMenuStrip _gridContextMenuStrip;
    private ToolStripMenuItem _selectAllToolStripMenuItem;
    private ToolStripMenuItem _deselectAllToolStripMenuItem;
    private ToolStripMenuItem _editContactToolStripMenuItem;
    private ToolStripMenuItem _printGridStripMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private FilterSingleLine _filterControl;
    private TelveTro.Common.Controls.OutlookNavPaneHeaderLabel _screenTitleLabel;
    #endregion

    #region Method definitions
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {

      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private TableLayoutPanel tableLayoutPanel1;

    #region InitializeComponent
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("PracticeContact", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ContactRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientID");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ContactType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Title");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Company");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WebPage");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileAs", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UniqueIdentifier");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessAddressRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessAddressLine1");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessCity");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessState");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessPostalCode");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessCountry");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomeAddressLine1");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomeCity");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomeState");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomePostalCode");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomeCountry");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherAddressRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherAddressLine1");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherCity");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherState");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherPostalCode");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherCountry");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryAddressRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BusinessTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FaxNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CarTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HomeTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn35 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MobileTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn36 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PagerNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn37 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OtherTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn38 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryTelephoneNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn39 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryEmailAddress");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn40 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EmailAddress");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn41 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email2Address");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email3Address");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn43 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email1DisplayName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn44 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email2DisplayName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn45 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email3DisplayName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn46 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LastModificationTime");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn47 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn48 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FirstName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn49 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MiddleName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn50 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LastName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn51 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Suffix");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn52 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Salutation");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn53 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryAddressLine1");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn54 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryAddressLine2");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn55 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryCity");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn56 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryState");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn57 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryPostalCode");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraDataColumn58 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrimaryCountry");
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      this.practiceContactCommonAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
      this._gridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
      this._selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._deselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._editContactToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._printGridStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._practiceContactBindingSource = new System.Windows.Forms.BindingSource(components);
      this._exportContactsButton = new System.Windows.Forms.Button();
      this._outlookFolderLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._outlookFolderTextBox = new System.Windows.Forms.TextBox();
      this._selectOutlookFolderButton = new System.Windows.Forms.Button();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(components);
      this._filterControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
      this._screenTitleLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.practiceContactCommonAccessGrid)).BeginInit();
      this._gridContextMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._practiceContactBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // practiceContactCommonAccessGrid
      // 
      this.tableLayoutPanel1.SetColumnSpan(this.practiceContactCommonAccessGrid, 3);
      this.practiceContactCommonAccessGrid.ContextMenuStrip = this._gridContextMenuStrip;
      this.practiceContactCommonAccessGrid.DataSource = this._practiceContactBindingSource;
      ultraDataColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn1.Header.VisiblePosition = 0;
      ultraDataColumn1.Hidden = true;
      ultraGridColumn1.Header.VisiblePosition = 1;
      ultraDataColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn5.Header.VisiblePosition = 3;
      ultraGridColumn2.Header.VisiblePosition = 2;
      ultraDataColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn7.Header.VisiblePosition = 11;
      ultraDataColumn7.Hidden = true;
      ultraDataColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn8.Header.VisiblePosition = 12;
      ultraDataColumn8.Hidden = true;
      ultraDataColumn9.Header.VisiblePosition = 13;
      ultraDataColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn10.Header.VisiblePosition = 4;
      ultraDataColumn11.Header.VisiblePosition = 17;
      ultraDataColumn11.Hidden = true;
      ultraDataColumn12.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn12.Header.VisiblePosition = 18;
      ultraDataColumn12.Hidden = true;
      ultraDataColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn13.Header.VisiblePosition = 19;
      ultraDataColumn13.Hidden = true;
      ultraDataColumn15.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn15.Header.VisiblePosition = 20;
      ultraDataColumn15.Hidden = true;
      ultraDataColumn16.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn16.Header.VisiblePosition = 21;
      ultraDataColumn16.Hidden = true;
      ultraDataColumn17.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn17.Header.VisiblePosition = 22;
      ultraDataColumn17.Hidden = true;
      ultraDataColumn18.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn18.Header.VisiblePosition = 23;
      ultraDataColumn18.Hidden = true;
      ultraDataColumn19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn19.Header.VisiblePosition = 24;
      ultraDataColumn19.Hidden = true;
      ultraDataColumn20.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn20.Header.VisiblePosition = 25;
      ultraDataColumn20.Hidden = true;
      ultraDataColumn21.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn21.Header.VisiblePosition = 26;
      ultraDataColumn21.Hidden = true;
      ultraDataColumn22.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn22.Header.VisiblePosition = 27;
      ultraDataColumn22.Hidden = true;
      ultraDataColumn23.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn23.Header.VisiblePosition = 28;
      ultraDataColumn23.Hidden = true;
      ultraDataColumn24.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn24.Header.VisiblePosition = 29;
      ultraDataColumn24.Hidden = true;
      ultraDataColumn25.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn25.Header.VisiblePosition = 30;
      ultraDataColumn25.Hidden = true;
      ultraDataColumn26.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn26.Header.VisiblePosition = 31;
      ultraDataColumn26.Hidden = true;
      ultraDataColumn27.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn27.Header.VisiblePosition = 32;
      ultraDataColumn27.Hidden = true;
      ultraDataColumn28.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn28.Header.VisiblePosition = 33;
      ultraDataColumn28.Hidden = true;
      ultraDataColumn29.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn29.Header.VisiblePosition = 34;
      ultraDataColumn29.Hidden = true;
      ultraDataColumn30.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn30.Header.VisiblePosition = 35;
      ultraDataColumn30.Hidden = true;
      ultraDataColumn31.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn31.Header.VisiblePosition = 36;
      ultraDataColumn31.Hidden = true;
      ultraDataColumn32.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn32.Header.VisiblePosition = 37;
      ultraDataColumn32.Hidden = true;
      ultraDataColumn33.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn33.Header.VisiblePosition = 38;
      ultraDataColumn33.Hidden = true;
      ultraDataColumn34.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn34.Header.VisiblePosition = 39;
      ultraDataColumn34.Hidden = true;
      ultraDataColumn35.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn35.Header.VisiblePosition = 40;
      ultraDataColumn35.Hidden = true;
      ultraDataColumn36.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn36.Header.VisiblePosition = 41;
      ultraDataColumn36.Hidden = true;
      ultraDataColumn37.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn37.Header.VisiblePosition = 42;
      ultraDataColumn37.Hidden = true;
      ultraDataColumn38.Header.VisiblePosition = 5;
      ultraDataColumn39.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn39.Header.VisiblePosition = 10;
      ultraDataColumn40.Header.VisiblePosition = 43;
      ultraDataColumn40.Hidden = true;
      ultraDataColumn41.Header.VisiblePosition = 44;
      ultraDataColumn41.Hidden = true;
      ultraGridColumn3.Header.VisiblePosition = 45;
      ultraGridColumn3.Hidden = true;
      ultraDataColumn43.Header.VisiblePosition = 14;
      ultraDataColumn44.Header.VisiblePosition = 15;
      ultraDataColumn45.Header.VisiblePosition = 16;
      ultraDataColumn46.Header.VisiblePosition = 46;
      ultraDataColumn46.Hidden = true;
      ultraDataColumn47.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
      ultraDataColumn47.Header.VisiblePosition = 47;
      ultraDataColumn47.Hidden = true;
      ultraDataColumn48.Header.VisiblePosition = 48;
      ultraDataColumn48.Hidden = true;
      ultraDataColumn49.Header.VisiblePosition = 49;
      ultraDataColumn49.Hidden = true;
      ultraDataColumn50.Header.VisiblePosition = 50;
      ultraDataColumn50.Hidden = true;
      ultraDataColumn51.Header.VisiblePosition = 51;
      ultraDataColumn51.Hidden = true;
      ultraDataColumn52.Header.VisiblePosition = 52;
      ultraDataColumn52.Hidden = true;
      ultraDataColumn53.Header.VisiblePosition = 6;
      ultraDataColumn54.Header.VisiblePosition = 53;
      ultraDataColumn54.Hidden = true;
      ultraDataColumn55.Header.VisiblePosition = 7;
      ultraDataColumn56.Header.VisiblePosition = 8;
      ultraDataColumn57.Header.VisiblePosition = 9;
      ultraDataColumn58.Header.VisiblePosition = 54;
      ultraDataColumn58.Hidden = true;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraGridColumn1,
            ultraDataColumn5,
            ultraGridColumn2,
            ultraDataColumn7,
            ultraDataColumn8,
            ultraDataColumn9,
            ultraDataColumn10,
            ultraDataColumn11,
            ultraDataColumn12,
            ultraDataColumn13,
            ultraDataColumn15,
            ultraDataColumn16,
            ultraDataColumn17,
            ultraDataColumn18,
            ultraDataColumn19,
            ultraDataColumn20,
            ultraDataColumn21,
            ultraDataColumn22,
            ultraDataColumn23,
            ultraDataColumn24,
            ultraDataColumn25,
            ultraDataColumn26,
            ultraDataColumn27,
            ultraDataColumn28,
            ultraDataColumn29,
            ultraDataColumn30,
            ultraDataColumn31,
            ultraDataColumn32,
            ultraDataColumn33,
            ultraDataColumn34,
            ultraDataColumn35,
            ultraDataColumn36,
            ultraDataColumn37,
            ultraDataColumn38,
            ultraDataColumn39,
            ultraDataColumn40,
            ultraDataColumn41,
            ultraGridColumn3,
            ultraDataColumn43,
            ultraDataColumn44,
            ultraDataColumn45,
            ultraDataColumn46,
            ultraDataColumn47,
            ultraDataColumn48,
            ultraDataColumn49,
            ultraDataColumn50,
            ultraDataColumn51,
            ultraDataColumn52,
            ultraDataColumn53,
            ultraDataColumn54,
            ultraDataColumn55,
            ultraDataColumn56,
            ultraDataColumn57,
            ultraDataColumn58});
      this.practiceContactCommonAccessGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      this.practiceContactCommonAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
      this.practiceContactCommonAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      appearance9.BackColor = System.Drawing.SystemColors.Control;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.RowAlternateAppearance = appearance9;
      appearance10.BorderColor = System.Drawing.SystemColors.ControlDark;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.RowAppearance = appearance10;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
      this.practiceContactCommonAccessGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
      this.practiceContactCommonAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.practiceContactCommonAccessGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.practiceContactCommonAccessGrid.Location = new System.Drawing.Point(3, 87);
      this.practiceContactCommonAccessGrid.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this.practiceContactCommonAccessGrid.Name = "practiceContactCommonAccessGrid";
      this.practiceContactCommonAccessGrid.ReadOnlyTemplateOnBottom = true;
      this.practiceContactCommonAccessGrid.Size = new System.Drawing.Size(1090, 353);
      this.practiceContactCommonAccessGrid.TabIndex = 1;
      this.practiceContactCommonAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.practiceContactCommonAccessGrid_InitializeLayout);
      this.practiceContactCommonAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.practiceContactCommonAccessGrid_InitializeRow);
      this.practiceContactCommonAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.practiceContactCommonAccessGrid_CellChange);
      this.practiceContactCommonAccessGrid.InitializePrintPreview += new Infragistics.Win.UltraWinGrid.InitializePrintPreviewEventHandler(this.practiceContactCommonAccessGrid_InitializePrintPreview);
      this.practiceContactCommonAccessGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.practiceContactCommonAccessGrid_MouseDown);
      // 
      // _gridContextMenuStrip
      // 
      this._gridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectAllToolStripMenuItem,
            this._deselectAllToolStripMenuItem,
            this.toolStripSeparator1,
            this._editContactToolStripMenuItem,
            this._printGridStripMenuItem});
      this._gridContextMenuStrip.Name = "_gridContextMenuStrip";
      this._gridContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this._gridContextMenuStrip.ShowImageMargin = false;
      this._gridContextMenuStrip.Size = new System.Drawing.Size(115, 98);
      this._gridContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this._gridContextMenuStrip_Opening);
      // 
      // _selectAllToolStripMenuItem
      // 
      this._selectAllToolStripMenuItem.Name = "_selectAllToolStripMenuItem";
      this._selectAllToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
      this._selectAllToolStripMenuItem.Click += new System.EventHandler(this._selectAllToolStripMenuItem_Click);
      // 
      // _deselectAllToolStripMenuItem
      // 
      this._deselectAllToolStripMenuItem.Name = "_deselectAllToolStripMenuItem";
      this._deselectAllToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
      this._deselectAllToolStripMenuItem.Click += new System.EventHandler(this._deselectAllToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(111, 6);
      // 
      // _editContactToolStripMenuItem
      // 
      this._editContactToolStripMenuItem.Name = "_editContactToolStripMenuItem";
      this._editContactToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
      this._editContactToolStripMenuItem.Click += new System.EventHandler(this._editContactToolStripMenuItem_Click);
      // 
      // _printGridStripMenuItem
      // 
      this._printGridStripMenuItem.Name = "_printGridStripMenuItem";
      this._printGridStripMenuItem.Size = new System.Drawing.Size(114, 22);
      this._printGridStripMenuItem.Click += new System.EventHandler(this._printGridStripMenuItem_Click);
      // 
      // _practiceContactBindingSource
      // 
      this._practiceContactBindingSource.DataSource = typeof(PracticeContact);
      // 
      // _exportContactsButton
      // 
      this._exportContactsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._exportContactsButton.AutoSize = true;
      this._exportContactsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.SetColumnSpan(this._exportContactsButton, 2);
      this._exportContactsButton.Enabled = false;
      this._exportContactsButton.Location = new System.Drawing.Point(989, 446);
      this._exportContactsButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 2);
      this._exportContactsButton.MinimumSize = new System.Drawing.Size(104, 23);
      this._exportContactsButton.Name = "_exportContactsButton";
      this._exportContactsButton.Size = new System.Drawing.Size(104, 23);
      this._exportContactsButton.TabIndex = 2;
      this._exportContactsButton.UseVisualStyleBackColor = true;
      this._exportContactsButton.Click += new System.EventHandler(this._exportContactsButton_Click);
      // 
      // _outlookFolderLabel
      // 
      this._outlookFolderLabel.AutoSize = true;
      this._outlookFolderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._outlookFolderLabel.Location = new System.Drawing.Point(3, 28);
      this._outlookFolderLabel.Name = "_outlookFolderLabel";
      this._outlookFolderLabel.Size = new System.Drawing.Size(165, 28);
      this._outlookFolderLabel.TabIndex = 4;
      // 
      // _outlookFolderTextBox
      // 
      this._outlookFolderTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._outlookFolderTextBox.Location = new System.Drawing.Point(174, 31);
      this._outlookFolderTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this._outlookFolderTextBox.Name = "_outlookFolderTextBox";
      this._outlookFolderTextBox.ReadOnly = true;
      this._outlookFolderTextBox.Size = new System.Drawing.Size(894, 20);
      this._outlookFolderTextBox.TabIndex = 5;
      this._outlookFolderTextBox.TextChanged += new System.EventHandler(this._outlookFolderTextBox_TextChanged);
      // 
      // _selectOutlookFolderButton
      // 
      this._selectOutlookFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._selectOutlookFolderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this._selectOutlookFolderButton.Location = new System.Drawing.Point(1071, 31);
      this._selectOutlookFolderButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
      this._selectOutlookFolderButton.Name = "_selectOutlookFolderButton";
      this._selectOutlookFolderButton.Size = new System.Drawing.Size(22, 22);
      this._selectOutlookFolderButton.TabIndex = 6;
      this._selectOutlookFolderButton.UseVisualStyleBackColor = true;
      this._selectOutlookFolderButton.Click += new System.EventHandler(this._selectOutlookFolderButton_Click);
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // _filterControl
      // 
      this.tableLayoutPanel1.SetColumnSpan(this._filterControl, 3);
      this._filterControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterControl.Location = new System.Drawing.Point(3, 59);
      this._filterControl.MinimumSize = new System.Drawing.Size(542, 24);
      this._filterControl.Name = "_filterControl";
      this._filterControl.ShowSearch = false;
      this._filterControl.Size = new System.Drawing.Size(1087, 24);
      this._filterControl.TabIndex = 7;
      // 
      // _screenTitleLabel
      // 
      this.tableLayoutPanel1.SetColumnSpan(this._screenTitleLabel, 4);
      this._screenTitleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._screenTitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._screenTitleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this._screenTitleLabel.Location = new System.Drawing.Point(0, 0);
      this._screenTitleLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
      this._screenTitleLabel.Name = "_screenTitleLabel";
      this._screenTitleLabel.Size = new System.Drawing.Size(1097, 26);
      this._screenTitleLabel.TabIndex = 8;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 4;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
      this.tableLayoutPanel1.Controls.Add(this.practiceContactCommonAccessGrid, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this._exportContactsButton, 1, 4);
      this.tableLayoutPanel1.Controls.Add(this._screenTitleLabel, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this._filterControl, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this._outlookFolderLabel, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this._outlookFolderTextBox, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this._selectOutlookFolderButton, 2, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 6;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(1097, 479);
      this.tableLayoutPanel1.TabIndex = 10;
      // 
      // ContactExportScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "ContactExportScreen";
      this.Size = new System.Drawing.Size(1097, 479);
      this.Load += new System.EventHandler(this.ContactExportScreen_Load);
      ((System.ComponentModel.ISupportInitialize)(this.practiceContactCommonAccessGrid)).EndInit();
      this._gridContextMenuStrip.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._practiceContactBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    #endregion

    #endregion
  }
}
