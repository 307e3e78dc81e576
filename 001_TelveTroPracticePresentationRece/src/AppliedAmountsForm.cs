/*
 * Runs a modal dialog that spreads one receipt's amount over a client's ledger entries. The
 * constructor builds an AppliedAmountViewModel from the receipt row and binds it through a
 * BindingSource to a four-band Infragistics grid, where AppliedAmount is the only column that can
 * be edited. Summary check boxes switch the grid between a flat Details band and the grouped
 * SummaryModels and SummaryDetails bands. OK, or Yes in the closing prompt, runs Save. Save
 * validates, then either saves the view model directly or, for one brand id, first creates or
 * edits linked invoices, receipts and applications through facades, and removes what it created
 * when a step or the view model save fails. A context menu runs online bill pay actions on the
 * selected or active top-level rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.ReceiptDistribution;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Strings = TelveTro.Practice.Resources.Strings;

using JetBrains.Annotations;
using Image = System.Drawing.Image;
using Loader = TelveTro.Practice.Images.Loader;

using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.TypedDataSets;

namespace TelveTro.Practice.Presentation.ReceiptEntry {
  using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

  /// <summary>
  /// One view model serves the form for its whole life. The root grid band
  /// "LedgerEntryApplications" has one row per ledger entry the receipt can be applied to. Its
  /// child bands are "Details" and "SummaryModels", and "SummaryDetails" sits under
  /// "SummaryModels".
  /// </summary>
  public class AppliedAmountsForm : JalsaLiaForm {
    /// <summary>
    /// Only CancelClick sets this flag. While it is true, OnFormClosing skips both validation and
    /// the unsaved-changes prompt, so leaving through Cancel never reaches Save.
    /// </summary>
    private bool _userCanceled;
    /// <summary>
    /// This is the single data source for the dialog: the binding source, the grid, the header
    /// editors and every save path all read and write this instance.
    /// </summary>
    private readonly AppliedAmountViewModel _viewModel;
    /// <summary>
    /// Builds one check box per summary option in the top flow panel. It is kept so
    /// PerformTranslation can rename the boxes when the UI language changes.
    /// </summary>
    private readonly SummarizeByCheckBoxBuilder _summaryCheckBoxBuilder;
    /// <summary>
    /// Guards GridAfterSortChange. The handler sets it while it adds the AutoApplySort sort column,
    /// so a nested raise of the same event returns at once instead of adding the column again.
    /// </summary>
    private bool _addingSortedColumns;
    private IContainer components;
    private CommonAccessGrid _grid;
    private CaptionLabel _appliedAmountLabel;
    private CaptionLabel _amountLabel;
    private CaptionLabel _typeLabel;
    private CaptionLabel _clientLabel;
    private CaptionHeaderLabel _entryInformationHeaderLabel;
    private CaptionUltraCheckEditor _includeZeroUltraCheckEditor;
    private Button _cancelButton;
    private Button _okButton;
    private Button _autoApplyButton;
    private SmartCalculatorDropDown _appliedAmountSmartCalculatorDropDown;
    private SmartCalculatorDropDown _amountSmartCalculatorDropDown;
    private UltraTextEditor _typeUltraTextEditor;
    private UltraTextEditor _clientUltraTextEditor;
    private BindingSource applyReceiptDistributionScreenViewModelBindingSource;
    private FlowLayoutPanel flowLayoutPanel1;
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel flowLayoutPanel2;
    private MenuItem _markInvoicesPaidOnNetClientMenuItem;
    private MenuItem _markInvoicesUnpaidOnNetClientMenuItem;
    private MenuItem _removeFromOnlineBillPayMenuItem;
    private ContextMenu _contextMenu;
    /// <summary>
    /// Loaded once and shared by every root row whose HasOnlineInvoice value is true;
    /// GridInitializeRow assigns or clears it per row.
    /// </summary>
    private readonly Image _onlineInvoiceImage = Loader.LoadImage("NetClient_16x16");

    /// <summary>
    /// The order matters. InitializeComponent must run first because it creates the grid and
    /// binding source and sets Name. The view model is created and filled before it becomes the
    /// binding source's DataSource, so the grid binds to loaded rows. The band layout can only be
    /// adjusted after binding has created the bands.
    /// </summary>
    public AppliedAmountsForm(ICommonDataService dataService, DataRow receiptRow) {
      InitializeComponent();
      // None keeps the dialog open until Save sets OK or the user answers No in the closing
      // prompt, which sets Cancel.
      DialogResult = DialogResult.None;

      // Name is the value set in InitializeComponent, so options are read under the same key that
      // OnFormClosing later writes them back to.
      SummaryOptions summaryOptions = SummaryOptions.GetSummaryOptionsFromClientSettings(Name);

      _viewModel = new AppliedAmountViewModel(dataService, receiptRow, summaryOptions);
      // This is set before the first RefreshData so that pro forma entries are part of the initial
      // load.
      _viewModel.IncludeProformas = true;
      // The handler is attached before RefreshData and before binding, so a change to
      // IncludeZeroBalanceItems made by the bound check box reloads the data and reapplies the
      // Balance filter.
      _viewModel.PropertyChanged += ViewModelPropertyChanged;

      _viewModel.RefreshData();

      // Binding the instance here makes the grid build its four bands and raise InitializeLayout
      // and InitializeRow. The band lookups below depend on those bands existing.
      applyReceiptDistributionScreenViewModelBindingSource.DataSource = _viewModel;

      _summaryCheckBoxBuilder = new SummarizeByCheckBoxBuilder(flowLayoutPanel1, _viewModel.SummaryOptions);
      // The check boxes are painted from the options just read from client settings, so a user's
      // last choice of grouping is restored.
      _summaryCheckBoxBuilder.PaintOptions();

      // This brings the band and column visibility in line with the restored options before the
      // form is first shown.
      ShowOrHideSummaryColumnsAndBand();

      // The handler is attached last, so the initial PaintOptions call cannot trigger a redundant
      // layout pass.
      _viewModel.SummaryOptions.OptionChanged += SummaryOptions_OptionChanged;
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // BeginInvoke defers the focus logic until the load message has been handled, when the bound
      // grid already has its active row.
      BeginInvoke(new MethodInvoker(() => {
        // The edit-entry path runs only when a row is active and no cell is. Both other cases, no
        // active row or a cell already active, fall to the else branch.
        if (_grid.ActiveRow != null && _grid.ActiveCell == null)
        {
          // Both moves have to succeed before the second AboveCell and EnterEditMode run. If
          // either move fails, the grid stays wherever the moves stopped and no cell enters edit
          // mode.
          if (_grid.PerformAction(UltraGridAction.AboveCell) && _grid.PerformAction(UltraGridAction.NextColInBand))
          {
            _grid.PerformAction(UltraGridAction.AboveCell);
            _grid.PerformAction(UltraGridAction.EnterEditMode);
          }
        }
        else
        {
          // With nothing to edit, focus goes to Cancel rather than to a grid cell.
          _cancelButton.Focus();
        }
      }));
    }

    /// <summary>
    /// Each SummaryOption.PropertyName has to be a column key in both the SummaryDetails and
    /// SummaryModels bands, because the indexers are used directly. A checked option shows its
    /// column on the grouped SummaryModels rows and hides it from the SummaryDetails rows beneath
    /// them. For example, checking the StaffId option shows StaffId on each group row and removes
    /// it from that group's detail rows.
    /// </summary>
    private void ShowOrHideSummaryColumnsAndBand() {
      bool showSummary = false;

      foreach (SummaryOption summaryOption in _viewModel.SummaryOptions.Options) {
        UltraGridColumn summaryDetailsColumn = _grid.DisplayLayout.Bands["SummaryDetails"].Columns[summaryOption.PropertyName];
        summaryDetailsColumn.Hidden = summaryOption.Checked;

        UltraGridColumn summaryModelsColumn = _grid.DisplayLayout.Bands["SummaryModels"].Columns[summaryOption.PropertyName];
        summaryModelsColumn.Hidden = !summaryOption.Checked;

        // A single checked option is enough to switch the whole grid into grouped mode.
        if (summaryOption.Checked)
          showSummary = true;
      }

      // The two bands are exclusive. With no option checked the flat Details band is shown;
      // otherwise SummaryModels is shown and Details is hidden.
      _grid.DisplayLayout.Bands["SummaryModels"].Hidden = !showSummary;
      _grid.DisplayLayout.Bands["Details"].Hidden = showSummary;
    }

    /// <summary>
    /// This is raised by the option set whenever a check box changes, so the grid switches between
    /// flat and grouped display immediately.
    /// </summary>
    private void SummaryOptions_OptionChanged(object sender, EventArgs e) {
      ShowOrHideSummaryColumnsAndBand();
    }

    private void GridError(object sender, ErrorEventArgs e) {
      // Only data errors on an AppliedAmount cell are handled here. Errors on other cells, and
      // errors that have no cell, keep the grid's own handling.
      if (e.DataErrorInfo.Cell != null && e.DataErrorInfo.Cell.Column.Key == "AppliedAmount") {
        MessageBox.Show(this, e.DataErrorInfo.Exception.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));
        // Cancelling stops the grid from showing its own error dialog after the message box has
        // reported the exception text.
        e.Cancel = true;
      }
    }

    /// <summary>
    /// The view model decides the distribution. The grid updates through its binding to the view
    /// model rather than through any code in this form.
    /// </summary>
    private void AutoApplyButtonClick(object sender, EventArgs e) {
      _viewModel.AutoApply();
    }

    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
      // The include-zero check box is bound with OnPropertyChanged, so this runs as soon as the
      // box is toggled. The data is reloaded first and the Balance filter is applied to the new
      // rows afterwards.
      if (e.PropertyName == "IncludeZeroBalanceItems") {
        _viewModel.RefreshData();
        SwitchZeroBalanceFilter();
      }
    }

    private void SwitchZeroBalanceFilter() {
      // The filter sits on the root band's Balance column, so only top-level rows are hidden;
      // child rows under a visible entry are not filtered.
      ColumnFilter filter = _grid.Rows.ColumnFilters["Balance"];

      if (_includeZeroUltraCheckEditor.Checked) {
        // Clearing every condition shows zero-balance rows again.
        filter.FilterConditions.Clear();
      }
      else {
        // A NotEquals 0.00 condition hides root rows whose balance is exactly zero. For example,
        // an invoice with a 0.00 balance disappears while one with a -15.00 balance stays.
        filter.FilterConditions.Add(FilterComparisionOperator.NotEquals, 0.00m);
      }
    }

    private void GridInitializeRow(object sender, InitializeRowEventArgs e) {
      // Each band is told apart by comparing its key with the row's band key. The top band gets
      // the most handling: it sets editability, the expansion indicator and the online invoice
      // image.
      if (_grid.DisplayLayout.Bands["LedgerEntryApplications"].Key == e.Row.Band.Key) {
        var model = (LedgerEntryApplicationModel)e.Row.ListObject;
        // An entry that is already settled has its AppliedAmount cell set to ActivateOnly. The
        // cell can still be selected but not edited.
        if (model.Balance == 0.00m) {
          e.Row.Cells["AppliedAmount"].Activation = Activation.ActivateOnly;
        }

        // Only invoices show an expansion indicator, so child detail rows can only be opened under
        // invoice entries.
        if (model.LedgerEntryType != LedgerEntryType.Invoice) {
          e.Row.ExpansionIndicator = ShowExpansionIndicator.Never;
        }

        UltraGridCell onlineInvoiceCell = e.Row.Cells["HasOnlineInvoice"];
        // Comparing with true.Equals treats null or DBNull as false instead of throwing on a cast.
        if (true.Equals(onlineInvoiceCell.Value)) {
          onlineInvoiceCell.Appearance.ImageBackground = _onlineInvoiceImage;
          onlineInvoiceCell.ToolTipText = StringFormatter.Format(FacadeStrings.NetClient_InvoicePrintedToNetClientCSToolTip, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
        } else {
          // This branch clears the image and tooltip explicitly, because a reinitialised row could
          // otherwise keep the image from an earlier state.
          onlineInvoiceCell.Appearance.ImageBackground = null;
          onlineInvoiceCell.ToolTipText = string.Empty;
        }
      }
      else if (_grid.DisplayLayout.Bands["Details"].Key == e.Row.Band.Key
        || _grid.DisplayLayout.Bands["SummaryDetails"].Key == e.Row.Band.Key) {
        // Detail rows are shown in two bands, Details and SummaryDetails, and both lock
        // AppliedAmount from the same model flag.
        var dm = (DetailModel)e.Row.ListObject;
        if (dm.AppliedAmountIsReadOnly) {
          e.Row.Cells["AppliedAmount"].Activation = Activation.ActivateOnly;
        }
      }
      else if (_grid.DisplayLayout.Bands["SummaryModels"].Key == e.Row.Band.Key) {
        // Group rows lock their AppliedAmount from the SummaryModel's own flag, separately from
        // the flags on their detail rows.
        var sm = (SummaryModel)e.Row.ListObject;
        if (sm.AppliedAmountIsReadOnly) {
          e.Row.Cells["AppliedAmount"].Activation = Activation.ActivateOnly;
        }
      }

    }

    /// <summary>
    /// Keys that are not listed keep whatever caption they already have. This method is static and
    /// is called both from GridInitializeLayout and from PerformTranslation, so captions follow the
    /// current UI culture and glossary terms each time.
    /// </summary>
    private static void GridSetCaption(UltraGridColumn column) {
      string key = column.Key;
      switch (key) {
        case "Reference":
          // Captions for Reference, EntryDate and AppliedAmount come from schema metadata, while
          // most others come from resource strings or glossary terms.
          column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", "reference");
          break;
        case "OriginalAmount":
          column.Header.Caption = ReceiptEntryStrings.ReceiptEntryGrid_OriginalAmountColumnText;
          break;
        case "Balance":
          column.Header.Caption = Strings.AppliedAmountsForm_BalanceCaption;
          break;
        case "InvoiceComponent":
          column.Header.Caption = Strings.SummaryOptions_InvoiceComponentCaption;
          break;
        case "EntryType":
          column.Header.Caption = Strings.AppliedAmountsForm_Entry_Type;
          break;
        case "Description":
          column.Header.Caption = Strings.AppliedAmountsForm_DescriptionCaption;
          break;
        case "EntryDate":
          column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", "entry_date");
          break;
        case "AppliedAmount":
          column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry_Application", (string)LedgerEntryApplicationEntity.AppliedAmount);
          break;
        case "TaxingAuthorityDescription":
          column.Header.Caption = Strings.SummaryOptions_TaxingAuthorityCaption;
          break;
        case "ActivityMethod":
          column.Header.Caption = Strings.AppliedAmountsForm_ActivityMethodType;
          break;
        case "ProjectTemplateId":
          column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
          break;
        case "EngagementTemplateId":
          column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
          break;
        case "ActivityId":
          column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
          break;
        case "StaffId":
          column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
          break;
        case "ClientId":
          column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
          break;
        case "HasOnlineInvoice":
          column.Header.Caption = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
          break;
      }
    }

    private void GridInitializeLayout(object sender, InitializeLayoutEventArgs e) {
      // The grid settings are detached while every column is reset. A new CommonGridSettings with
      // the fixed key "ApplyReceiptDistribution" is attached only after all bands are laid out.
      _grid.GridSettings = null;
      foreach (UltraGridBand band in e.Layout.Bands) {
        if (band.Key == "LedgerEntryApplications") {
          // Row selectors are switched on only for the root band, overriding the grid-wide False.
          // This lets whole entries be selected for the context menu actions.
          band.Override.RowSelectors = DefaultableBoolean.True;
        }
        foreach (UltraGridColumn column in band.Columns) {
          // Every column starts read-only, 70 wide and out of the tab order. The switch below then
          // widens or unlocks the known keys.
          column.CellActivation = Activation.NoEdit;
          column.Width = 70;
          column.TabStop = false;
          GridSetCaption(column);
          switch (column.Key) {
            case "InvoiceComponent":
              column.Width = 84;
              break;
            case "EntryType":
              column.Width = 89;
              break;
            case "Description":
              column.Width = 90;
              break;
            case "EntryDate":
              column.Width = 66;
              break;
            case "OriginalAmount":
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false);
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.Width = 90;
              break;
            case "Balance":
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false);
              column.CellAppearance.TextHAlign = HAlign.Right;
              break;
            case "AppliedAmount":
              // AppliedAmount is the only column made editable and the only tab stop. Tab
              // therefore moves from one applied amount to the next.
              column.CellActivation = Activation.AllowEdit;
              // This is the same billing calculator setup as the amount columns, but the returned
              // drop-down is kept and restyled as a state button without memory buttons, then set
              // as the column's editor.
              var smartDropDown = GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false);
              smartDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.StateButton;
              smartDropDown.CalculatorShowMemoryButtons = false;
              column.EditorComponent = smartDropDown;
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.TabStop = true;

              break;
            case "ActivityMethod":
              column.Width = 54;
              break;
            case "HasOnlineInvoice":
              column.CellAppearance.ImageHAlign = HAlign.Center;
              column.CellAppearance.ForegroundAlpha = Alpha.Transparent;
              column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
              column.CellDisplayStyle = CellDisplayStyle.PlainText;
              // The column only shows an image. ActivateOnly together with the Image style keeps
              // its bool value from being edited.
              column.CellActivation = Activation.ActivateOnly;
              // The column is hidden outright when the firm has online bill pay switched off.
              column.Hidden = !FirmSettings.Instance.OnlineBillPayEnabled;
              break;
            case "Reference":
              break;
            default:
              // Any key not named above is hidden. Bound keys such as FromLedgerEntryKey,
              // ReceiptRow and Sign stay out of view.
              column.Hidden = true;
              break;
          }
        }
        if(band.Key == "LedgerEntryApplications") {
          // This subscribes to the grid-wide AfterSortChange event. The handler itself filters to
          // this band's key.
          band.Layout.Grid.AfterSortChange += GridAfterSortChange;

          band.Columns["Description"].Header.VisiblePosition = 0;
          band.Columns["Reference"].Header.VisiblePosition = 1;
          band.Columns["EntryDate"].Header.VisiblePosition = 2;
          band.Columns["OriginalAmount"].Header.VisiblePosition = 3;
          band.Columns["Balance"].Header.VisiblePosition = 4;
          band.Columns["AppliedAmount"].Header.VisiblePosition = 5;
          // The default sort is EntryDate, then AutoApplySort, then EntryNumber. The false
          // argument means ascending.
          band.SortedColumns.Add("EntryDate", false);
          band.SortedColumns.Add("AutoApplySort", false);
          band.SortedColumns.Add("EntryNumber", false);
        }
        else {
          // Every band other than the root has to contain all thirteen of these keys. Details,
          // SummaryModels and SummaryDetails each define them, and the indexers would fail on a
          // band that lacks one.
          band.Columns["InvoiceComponent"].Header.VisiblePosition = 0;
          band.Columns["EntryType"].Header.VisiblePosition = 1;
          band.Columns["ClientId"].Header.VisiblePosition = 2;
          band.Columns["EngagementTemplateId"].Header.VisiblePosition = 3;
          band.Columns["ProjectTemplateId"].Header.VisiblePosition = 4;
          band.Columns["StaffId"].Header.VisiblePosition = 5;
          band.Columns["ActivityId"].Header.VisiblePosition = 6;
          band.Columns["ActivityMethod"].Header.VisiblePosition = 7;
          band.Columns["EntryDate"].Header.VisiblePosition = 8;
          band.Columns["TaxingAuthorityDescription"].Header.VisiblePosition = 9;
          band.Columns["OriginalAmount"].Header.VisiblePosition = 10;
          band.Columns["Balance"].Header.VisiblePosition = 11;
          band.Columns["AppliedAmount"].Header.VisiblePosition = 12;
        }
      }
      _grid.GridSettings = new CommonGridSettings("ApplyReceiptDistribution");
    }

    /// <summary>
    /// The hit test at the cursor prefers a cell, then a row. If the element under the mouse
    /// belongs to neither, it falls back to the active cell and then the active row. When no UI
    /// element is at the cursor, both outputs stay null. A found cell leaves row null, so at most
    /// one output is set.
    /// </summary>
    private void GetRowAndCellFromPoint(out UltraGridRow row, out UltraGridCell cell) {
      UltraGridCell currentCell = null;
      UltraGridRow currentRow = null;

      Point mouse_at = _grid.PointToClient(Cursor.Position);
      UIElement element_at_mouse = _grid.DisplayLayout.UIElement.ElementFromPoint(mouse_at);

      if (element_at_mouse != null) {
        currentCell = (UltraGridCell)element_at_mouse.GetContext(typeof(UltraGridCell));
        if (currentCell == null) {
          currentRow = (UltraGridRow)element_at_mouse.GetContext(typeof(UltraGridRow));
        }
        if ((currentRow == null) && (currentCell == null)) {
          currentCell = _grid.ActiveCell;
          if (currentCell == null)
            currentRow = _grid.ActiveRow;
        }
      }

      cell = currentCell;
      row = currentRow;
    }

    private void _contextMenu_Popup(object sender, EventArgs e) {
      GetRowAndCellFromPoint(out var row, out var cell);
      if (cell == null) {
        // Right-clicking a row without a cell, such as a row selector, activates that row so the
        // menu acts on it.
        row?.Activate();
      }
      else {
        cell.Activate();
        // Right-clicking a cell activates it and enters edit mode, as a left click would.
        _grid.PerformAction(UltraGridAction.EnterEditMode);
      }

      if(!FirmSettings.Instance.OnlineBillPayEnabled) {
        // With online bill pay off, the menu items are removed from the menu for good. Later
        // popups then find an empty menu and return here.
        _contextMenu.MenuItems.Clear();
        return;
      }

      // The three actions are enabled together, and only when at least one selected or active root
      // row has an online invoice.
      bool enabled = SelectedOrActiveLedgerEntryApplicationModels().Any(m => m.HasOnlineInvoice);
      _markInvoicesPaidOnNetClientMenuItem.Enabled = enabled;
      _markInvoicesUnpaidOnNetClientMenuItem.Enabled = enabled;
      _removeFromOnlineBillPayMenuItem.Enabled = enabled;
    }

    /// <summary>
    /// When a header click changes the sort on the root band, AutoApplySort is added back as a sort
    /// column. This keeps it in the sort after any user-chosen sort.
    /// </summary>
    private void GridAfterSortChange(object sender, BandEventArgs e) {
      if(_addingSortedColumns) {
        return;
      }

      if(e.Band.Key != "LedgerEntryApplications") {
        return;
      }

      _addingSortedColumns = true;
      e.Band.SortedColumns.Add("AutoApplySort", false);
      _addingSortedColumns = false;
    }

    /// <summary>
    /// There is no closing event to cancel here, so null is passed. The OK button has no
    /// DialogResult of its own, so the form closes only when Save sets DialogResult to OK.
    /// </summary>
    private void OkClick(object sender, EventArgs e) {
      Save(null);
    }

    /// <summary>
    /// The button's DialogResult of Cancel closes the form. Because CausesValidation is false, no
    /// pending cell or field validation blocks the close.
    /// </summary>
    private void CancelClick(object sender, EventArgs e) {
      _userCanceled = true;
    }

    /// <summary>
    /// e is the FormClosing argument when Save is called from the close prompt, and null when it is
    /// called from OK. Any failure sets e.Cancel, so a close that started the save is stopped and
    /// the user stays on the form.
    /// </summary>
    private void Save([CanBeNull] CancelEventArgs e) {
      // A failed validation, or a failure to move focus to OK, returns without saving or setting
      // DialogResult. The form then stays open.
      if (!ValidateChildrenAndFocusOkButton()) {
        return;
      }

      // This brand id routes saving through the pro forma path. That path calls _viewModel.Save
      // itself, and only when its own steps complete.
      if (BrandManager.BrandId == "DPM") {
        if (!SaveGarrirelProformaApplication()) {
          // A false result with no view model errors means a pro forma step did not complete, and
          // that step has already shown its message. The close is cancelled and Save returns here.
          // When the view model has errors, execution falls through so DisplayErrors reports them.
          if (!_viewModel.HasErrors && e != null) {
            e.Cancel = true;
          }
          if (!_viewModel.HasErrors) {
            return;
          }
        }
      } else {
        _viewModel.Save();
      }


      if (_viewModel.HasErrors) {
        DisplayErrors();
        if (e != null) {
          e.Cancel = true;
        }
      }
      else {
        // Setting OK on a modal form closes it, and the caller receives OK only after a save
        // without errors.
        DialogResult = DialogResult.OK;
      }
    }

    /// <summary>
    /// Each row is handled until the first one whose helper reports an incomplete chain. The flag
    /// named saved is true in exactly that case, because both helpers return true when they did not
    /// finish. Created invoices and receipts are tracked in the dictionaries, so every one made
    /// during this call can be removed if anything fails. The method returns true only when every
    /// row completed and the view model saved without errors.
    /// </summary>
    private bool SaveGarrirelProformaApplication() {
      // Maps each FromLedgerEntryKey to the amount to restore after RefreshData. Add throws on a
      // repeated key, so each row's key has to be distinct.
      var appliedAmounts = new Dictionary<int, decimal>();
      var createdInvoices = new Dictionary<int, LedgerEntryType>();
      var createdReceipts = new Dictionary<int, int>();
      var successMsg = string.Empty;
      var errorMsg = string.Empty;
      var saved = false;

      foreach (LedgerEntryApplicationModel applicationModel in _viewModel.LedgerEntryApplications) {
        // After the first incomplete row, the remaining rows are skipped entirely, and nothing is
        // recorded for them.
        if (!saved) {
          var le = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.LedgerEntryKey == applicationModel.FromLedgerEntryKey));
          // A pro forma that already links to an original entry is being re-applied, so its
          // existing chain is edited. A payment request with a non-zero amount gets a new chain.
          // Every other row just keeps its applied amount.
          if (le != null && (LedgerEntrySubtype)le["ledger_entry_subtype_KEY"] == LedgerEntrySubtype.Proforma && le["garrirel_proforma__ledger_entry_KEY"] != DBNull.Value) {
            saved = GarrirelEditProformaApplication(applicationModel, le, createdInvoices, createdReceipts, appliedAmounts, ref successMsg, ref errorMsg);
          }
          else if (le != null && (LedgerEntrySubtype)le["ledger_entry_subtype_KEY"] == LedgerEntrySubtype.PaymentRequest && applicationModel.AppliedAmount != 0) {
            saved = GarrirelCreateProformaApplication(applicationModel, createdInvoices, createdReceipts, appliedAmounts, ref successMsg, ref errorMsg);
          }
          else {
            appliedAmounts.Add(applicationModel.FromLedgerEntryKey, applicationModel.AppliedAmount);
          }
        }
      }

      if (!saved) {
        // The helpers write new ledger rows outside the view model, so it is reloaded before
        // saving. The reload replaces the models, which is why the recorded amounts are copied
        // back in the next loop.
        _viewModel.RefreshData();
      }

      foreach (LedgerEntryApplicationModel applicationModel in _viewModel.LedgerEntryApplications) {
        if(appliedAmounts.ContainsKey(applicationModel.FromLedgerEntryKey)) {
            // Amounts are matched by key. An amount recorded under a newly created invoice's key
            // therefore lands on whichever reloaded row carries that key.
            applicationModel.AppliedAmount = appliedAmounts[applicationModel.FromLedgerEntryKey];
        }
      }
      if (!saved) {
        _viewModel.Save();
      }

      // The single | evaluates both sides. Rollback runs after a view model save error or an
      // incomplete chain, and covers every row handled in this call, including rows whose own
      // chain had completed.
      if (_viewModel.HasErrors | saved) {

        // Receipts are deleted first, each together with its application to the invoice stored as
        // the dictionary value. Only then are the invoices those receipts pointed at removed.
        foreach (KeyValuePair<int, int> createdReceipt in createdReceipts) {
          DataRow createdReceiptRow = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.LedgerEntryKey == createdReceipt.Key));
          if (createdReceiptRow != null) {
            GarrirelDeleteReceiptAndApplication(createdReceiptRow, (int)createdReceiptRow[LedgerEntryEntity.ClientKeyColumnDescriptor], createdReceipt.Value);
          }
        }
        // All tracked invoices are unposted in one pass before any of them is deleted in the next
        // pass.
        foreach (KeyValuePair<int, LedgerEntryType> createdInvoice in createdInvoices) {
          if (createdInvoice.Value == LedgerEntryType.Invoice) {
            var invoice = new InvoiceModel(createdInvoice.Key);
            GarrirelUnpostProformaRelatedInvoice(invoice);
          }
        }
        foreach (KeyValuePair<int, LedgerEntryType> createdInvoice in createdInvoices) {
          if (createdInvoice.Value == LedgerEntryType.Invoice) {
            var invoice = new InvoiceModel(createdInvoice.Key);
            GarrirelDeleteProformaRelatedInvoice(invoice);
          }
        }

        // When the failure came from a chain step rather than from the view model, the first
        // recorded data error is shown. If there is none, a generic pro forma error is shown
        // instead. View model errors are left for Save to display.
        if(saved && !_viewModel.HasErrors) {
          if (string.IsNullOrEmpty(errorMsg)) {
            errorMsg = ReceiptEntryStrings.ReceiptEntry_Proforma_Error;
          }
          MessageBox.Show(null, errorMsg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        return false;
      }

      // The success messages from every completed chain are shown once, as a single message box.
      if (!string.IsNullOrEmpty(successMsg)) {
        MessageBox.Show(this, successMsg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
      }

      return true;
    }

    /// <summary>
    /// Create new linked prorelated versions of invoice and receipt.
    /// Create new prorelated invoice
    /// Create new pr related receipt
    /// Create application from new receipt to new prorelated invoice
    /// </summary>
    private static bool GarrirelCreateProformaApplication(LedgerEntryApplicationModel applicationModel, Dictionary<int, LedgerEntryType> createdInvoices, Dictionary<int, int> createdReceipts, Dictionary<int, decimal> appliedAmounts, ref string successMsg, ref string errorMsg) {
      // The flag starts true and means "not finished". It turns false only when the last
      // application is saved, and the caller reads true as failure.
      bool returnSaved = true;
      
      InvoiceModel oldProforma = new InvoiceModel(applicationModel.FromLedgerEntryKey);
      // Create new versions of the invoice and receipt with relId
      int newRelatedKey = oldProforma.DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
      // The tag combines the original's number with the newly allocated key. For example, number
      // 1205 and key 88431 give "1205/88431". The related invoice's comments then get "/Rel", the
      // receipts' internal comments get "/RelRec" and "/ProRec", and the second invoice's
      // reference gets "/Inv". The second invoice uses that same key, and the edit path rebuilds
      // this tag from its key and linked number to find these rows again.
      string oldKeyAndRelId = oldProforma.InvoiceNumberAsString + "/" + newRelatedKey.ToString(CultureInfo.CurrentCulture);

      // First comes the ProFormaRelated invoice under a second fresh key, with amounts negated
      // from the applied details. A null result means a sheet entry date could not be billed, and
      // that message was already shown.
      var newRelatedProforma = GarrirelCreateInvoice(oldProforma, LedgerEntrySubtype.ProFormaRelated, oldProforma.DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance), applicationModel, string.Empty, oldKeyAndRelId + "/Rel");
      if(newRelatedProforma != null) {
        newRelatedProforma.DataService.Update2(newRelatedProforma.DataSet);

        if (!newRelatedProforma.DataSet.HasErrors) {
          createdInvoices.Add(newRelatedProforma.InvoiceKEY, LedgerEntryType.Invoice); // Track the invoice created
          // The receipt amount is the negation of the related invoice's Amount. For example, an
          // Amount of -500.00 gives a receipt of 500.00. The receipt links back to the original
          // pro forma's key.
          var newRelatedReceiptKey = GarrirelCreatePWOReceipt(newRelatedProforma, oldProforma.InvoiceKEY, applicationModel, ReceiptEntryStrings.ReceiptEntry_Proforma_ReceiptAgainstPR, oldKeyAndRelId + "/RelRec", 0.00m - newRelatedProforma.Amount); // create prrel receipt
          if (newRelatedReceiptKey != -1) {
            // The value records which invoice the receipt is applied to, so rollback can delete
            // the receipt together with that application.
            createdReceipts.Add(newRelatedReceiptKey, newRelatedProforma.InvoiceKEY); // Track the receipt and what it's applied to

            if (GarrirelCreatePWOApplication(newRelatedProforma, newRelatedReceiptKey, newRelatedProforma.InvoiceKEY, newRelatedProforma.Amount)) { //create application of the receipt to the prrel

              // Next comes a Proforma-subtype invoice under newRelatedKey, with positive amounts
              // and the tagged reference, commented with the original number.
              var newRelatedInvoice = GarrirelCreateInvoice(oldProforma, LedgerEntrySubtype.Proforma, newRelatedKey, applicationModel, oldKeyAndRelId + "/Inv", ReceiptEntryStrings.ReceiptEntry_Proforma_InvoiceComment + oldProforma.InvoiceNumberAsString);
              
              if (newRelatedInvoice != null) {
                newRelatedInvoice.DataService.Update2(newRelatedInvoice.DataSet);
                if (!newRelatedInvoice.DataSet.HasErrors) {

                  createdInvoices.Add(newRelatedInvoice.InvoiceKEY, LedgerEntryType.Invoice);
                  int newRelatedInvoiceReceiptKey = GarrirelCreatePWOReceipt(newRelatedInvoice, oldProforma.InvoiceKEY, applicationModel, ReceiptEntryStrings.ReceiptEntry_Proforma_ReceiptAgainstProforma, oldKeyAndRelId + "/ProRec", 0.00m - newRelatedInvoice.Amount);

                  if (newRelatedInvoiceReceiptKey != -1) {
                    // The grid row is redirected. Its applied amount becomes the new invoice's
                    // Amount, and its FromLedgerEntryKey column is pointed at the new invoice, so
                    // the view model save applies the user's receipt there.
                    applicationModel.AppliedAmount = newRelatedInvoice.Amount;
                    createdReceipts.Add(newRelatedInvoiceReceiptKey, oldProforma.InvoiceKEY);
                    // The original entry's key is captured before the row is redirected. The final
                    // application below goes from the second receipt to this original key.
                    int fromReceiptKey = applicationModel.FromLedgerEntryKey;
                    applicationModel.LedgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = newRelatedInvoice.InvoiceKEY;
                    appliedAmounts.Add(newRelatedInvoice.InvoiceKEY, applicationModel.AppliedAmount);
                    if (GarrirelCreatePWOApplication(newRelatedInvoice, newRelatedInvoiceReceiptKey, fromReceiptKey, applicationModel.AppliedAmount)) {
                      successMsg = successMsg + StringFormatter.Format(ReceiptEntryStrings.ReceiptEntry_Proforma_Applied, newRelatedInvoice.InvoiceNumberAsString, oldProforma.InvoiceNumberAsString);
                      // Reaching this line means both receipts and both applications were saved.
                      // Only here does the method report completion.
                      returnSaved = false;
                    }
                  }
                } else {
                  errorMsg = DataSetTools.GetFirstError(newRelatedInvoice.DataSet);
                }
              }
            }
          }
        } else {
          errorMsg = DataSetTools.GetFirstError(newRelatedProforma.DataSet);
        }
      }
      if (returnSaved) {
        // On any incomplete chain, the amount recorded for the row's current key is zeroed. The
        // indexer is used, so an existing entry is overwritten instead of throwing.
        appliedAmounts[applicationModel.FromLedgerEntryKey] = 0.00m;
      }

      return returnSaved;
    }

    /// <summary>
    /// Updates the related pro forma invoice to match the updated pro forma
    /// </summary>
    private static bool GarrirelEditProformaApplication(LedgerEntryApplicationModel applicationModel, DataRow le, Dictionary<int, LedgerEntryType> createdInvoices, Dictionary<int, int> createdReceipts, Dictionary<int, decimal> appliedAmounts, ref string successMsg, ref string errorMsg) {
      // As in the create path, true means the chain did not finish. When the applied amount equals
      // the pro forma's current Amount, nothing is changed and the amount is recorded unchanged.
      bool savedSuccess = false;

      InvoiceModel newProforma = new InvoiceModel((int)le["ledger_entry_KEY"]);

      decimal origAmount = newProforma.Amount;
      if (newProforma.Amount != applicationModel.AppliedAmount) {

        savedSuccess = true;

        #region Edit Related Pro Forma
        // related pro forma
        var newPr = new InvoiceModel((int)le["garrirel_proforma__ledger_entry_KEY"]);
        // This rebuilds the create path's tag from the linked original's number and this pro
        // forma's key, which the create path allocated as newRelatedKey.
        var relId = newPr.InvoiceNumberAsString + "/" + ((int)le["ledger_entry_KEY"]).ToString(CultureInfo.CurrentCulture);

        // new pro forma rel invoice
        var newPrRel = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.Comments == relId + "/Rel"));
        // new pro forma rel receipt
        var newPrRelReceipt = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.InternalComments == relId + "/RelRec"));
        // This row is the linked original entry itself, found by key. Its presence is required
        // before the ProRec receipt and the current receipt's application are removed.
        var newPrReceipt = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.LedgerEntryKey == (int)le["garrirel_proforma__ledger_entry_KEY"]));
        // new receipt to pro forma application
        var newProRelReceipt = ServiceManager.CurrentDataService.QueryRow(Entities.LedgerEntry.Restrict(Fields.InternalComments == relId + "/ProRec"));

        if (newPrRel != null) {
          if (newPrRelReceipt != null) {

            // Removing the old RelRec receipt and its application to the related invoice has to
            // succeed before the amounts change. If it fails, the original amount is kept and the
            // method returns incomplete.
            if (GarrirelDeleteReceiptAndApplication(newPrRelReceipt, (int)newPr.ClientKEY, (int)newPrRel["ledger_entry_KEY"]) == false) {
              appliedAmounts.Add(applicationModel.FromLedgerEntryKey, origAmount);
              return savedSuccess;
            }
          }

          // If no "/Rel" invoice is found, none of this runs. The method then records the original
          // amount and returns incomplete without an error message, so the caller shows the
          // generic one.
          var invoiceToUpdate = new InvoiceModel((int)newPrRel["ledger_entry_KEY"]);

          if (applicationModel.AppliedAmount != 0) {
            // The related invoice is rewritten with negated amounts. For a zero amount it is left
            // as is, because further down it is deleted instead.
            GarrirelEditProformaRelatedInvoice(invoiceToUpdate, applicationModel, true);
          }
          if (!invoiceToUpdate.DataSet.HasErrors) {
            if (newPrReceipt != null) {
              if (newProRelReceipt != null) {
                if (GarrirelDeleteReceiptAndApplication(newProRelReceipt, (int)newPr.ClientKEY, (int)newPrReceipt["ledger_entry_KEY"]) == false) {
                  appliedAmounts.Add(applicationModel.FromLedgerEntryKey, origAmount);
                  return savedSuccess;
                }
              }
              // delete the application from the receipt

              DataRow receiptRow = applicationModel.ReceiptRow;
              // Only the user's receipt's application to this pro forma is deleted, not the
              // receipt. The pro forma then carries no application while it is rewritten.
              if (GarrirelDeleteReceiptAndApplication(receiptRow, (int)newPr.ClientKEY, (int)le["ledger_entry_KEY"], true) == true) {

                if (applicationModel.AppliedAmount != 0) {
                  GarrirelEditProformaRelatedInvoice(newProforma, applicationModel, false);
                }

                #endregion
                #region Edit Pro Forma
                if (!newProforma.DataSet.HasErrors) {
                  // A zero amount removes the whole chain. Both invoices are unposted and then
                  // deleted, and the row counts as completed.
                  if (applicationModel.AppliedAmount == 0) {
                    GarrirelUnpostProformaRelatedInvoice(invoiceToUpdate);
                    GarrirelUnpostProformaRelatedInvoice(newProforma);
                    GarrirelDeleteProformaRelatedInvoice(invoiceToUpdate);
                    GarrirelDeleteProformaRelatedInvoice(newProforma);
                    successMsg = successMsg + StringFormatter.Format(ReceiptEntryStrings.ReceiptEntry_Proforma_ApplyZero, newProforma.InvoiceNumberAsString, newPr.InvoiceNumberAsString);
                    savedSuccess = false;
                  }
                  else {
                    // The RelRec receipt is rebuilt at the negated new related amount and applied
                    // to the related invoice at that amount.
                    var newPrReceiptKey = GarrirelCreatePWOReceipt(newPr, newPr.InvoiceKEY, applicationModel, ReceiptEntryStrings.ReceiptEntry_Proforma_ReceiptAgainstPR, relId + "/RelRec", 0.00m - invoiceToUpdate.Amount); // create prrel receipt at new amount

                    if (newPrReceiptKey != -1) {
                      createdReceipts.Add(newPrReceiptKey, invoiceToUpdate.InvoiceKEY);
                      if (GarrirelCreatePWOApplication(invoiceToUpdate, newPrReceiptKey, invoiceToUpdate.InvoiceKEY, invoiceToUpdate.Amount)) {
                        invoiceToUpdate.DataSet.AcceptChanges();

                        // The ProRec receipt is created at the related invoice's Amount, not its
                        // negation. It is then applied to the linked original at the negated
                        // amount.
                        var newProReceiptKey = GarrirelCreatePWOReceipt(newProforma, newPr.InvoiceKEY, applicationModel, ReceiptEntryStrings.ReceiptEntry_Proforma_ReceiptAgainstProforma, relId + "/ProRec", invoiceToUpdate.Amount); // pro receipt application
                        if (newProReceiptKey != -1) {
                          createdReceipts.Add(newProReceiptKey, newPr.InvoiceKEY);
                          if (GarrirelCreatePWOApplication(newPr, newProReceiptKey, newPr.InvoiceKEY, 0.00m - invoiceToUpdate.Amount)) {
                            newProforma.DataSet.AcceptChanges();

                            successMsg = successMsg + StringFormatter.Format(ReceiptEntryStrings.ReceiptEntry_Proforma_ApplicationChanged, newProforma.InvoiceNumberAsString, newPr.InvoiceNumberAsString);

                            savedSuccess = false;

                          }
                        }
                      }
                    }
                  }

                  if (!savedSuccess && applicationModel.AppliedAmount != 0) {
                    // After completing with a non-zero amount, the row's applied amount is taken
                    // from the related invoice. For example, a related Amount of -300.00 gives
                    // 300.00.
                    applicationModel.AppliedAmount = 0.00m - invoiceToUpdate.Amount;
                  }
                }
                else {
                  errorMsg = DataSetTools.GetFirstError(newProforma.DataSet);
                }
                #endregion

                if (savedSuccess) {
                  // When the rewrite did not finish, both invoices are queued for the caller's
                  // unpost and delete. The recorded amount becomes zero because those invoices
                  // will be gone.
                  createdInvoices.Add(invoiceToUpdate.InvoiceKEY, LedgerEntryType.Invoice);
                  createdInvoices.Add(newProforma.InvoiceKEY, LedgerEntryType.Invoice);

                  origAmount = 0.00m;
                }
              }
            }
          }
          else {
            // The related invoice could not be rewritten. The ProRec receipt and the current
            // receipt's application to this pro forma are removed, both invoices are queued for
            // removal, and the first data error is kept for the caller.
            if (newProRelReceipt != null) {
              GarrirelDeleteReceiptAndApplication(newProRelReceipt, (int)newPr.ClientKEY, (int)newPrReceipt["ledger_entry_KEY"]);
            }

            DataRow receiptRow = applicationModel.ReceiptRow;
            GarrirelDeleteReceiptAndApplication(receiptRow, (int)newPr.ClientKEY, (int)le["ledger_entry_KEY"], true);

            createdInvoices.Add(invoiceToUpdate.InvoiceKEY, LedgerEntryType.Invoice);
            createdInvoices.Add(newProforma.InvoiceKEY, LedgerEntryType.Invoice);

            origAmount = 0.00m;
            errorMsg = DataSetTools.GetFirstError(invoiceToUpdate.DataSet);
          }
        }
      }

      // An incomplete row records the original amount, or zero once its invoices are queued for
      // removal. A completed row records its possibly adjusted applied amount.
      if (savedSuccess) {
        appliedAmounts.Add(applicationModel.FromLedgerEntryKey, origAmount);
      }
      else {
        appliedAmounts.Add(applicationModel.FromLedgerEntryKey, applicationModel.AppliedAmount);
      }

      return savedSuccess;
    }

    /// <summary>
    /// Each billing decision is matched to a detail row by several fields together: entry type
    /// label, activity method, engagement, activity, entry date and sheet entry key. The invoice
    /// component then picks which field receives the applied amount. negateAmount is true for the
    /// related invoice, whose stored values carry the opposite sign. For example, a detail with
    /// original 200.00 matches a bill amount of -200.00, and applying 150.00 sets the bill amount
    /// to -150.00.
    /// </summary>
    private static void GarrirelEditProformaRelatedInvoice(InvoiceModel invoiceProRel, LedgerEntryApplicationModel applicationModel, bool negateAmount) {
      foreach (BillingDecisionModel bdm in invoiceProRel.BillingDecisions) {
        foreach (IDetailModel idm in applicationModel.Details) {
          var dm = (DetailModel)idm;
          if (dm.EntryType == GarrirelGetBillingDecisionSheetEntryTypeDescription(bdm, invoiceProRel.DataService)) { // this might be a finicky way to find the matching sheetentry
            if (dm.ActivityMethod == bdm.ActivityMethod.ToString() && dm.EngagementTemplateId == bdm.SheetEntry.EngagementTemplateId && dm.ActivityId == bdm.SheetEntry.ActivityId) {
              if (dm.EntryDate == bdm.SheetEntry.EntryDate.GetValueOrDefault() && dm.SheetEntryKey == bdm.SheetEntryKEY) {
                // The negated comparison reads BillAmountAsDecimal, while the plain comparison
                // reads BillAmount.
                if ((0.00m - dm.OriginalAmount == bdm.BillAmountAsDecimal && negateAmount || dm.OriginalAmount == bdm.BillAmount && !negateAmount)
                  && dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_BilledAmount(invoiceProRel.DataService.LanguageProvider.Language)) {

                  if (negateAmount) {
                    bdm.BillAmount = 0.00m - dm.AppliedAmount;
                  }
                  else {
                    bdm.BillAmount = dm.AppliedAmount;
                  }
                  // A new bill amount clears the carry-over. An adjustment takes the same signed
                  // value as its adjustment, and a non-adjustment has its adjustment cleared.
                  bdm.Carryover = 0.00m;
                  if (bdm.IsAdjustment) {
                    if (negateAmount) {
                      bdm.Adjustment = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      bdm.Adjustment = dm.AppliedAmount;
                    }
                  }
                  else {
                    bdm.Adjustment = 0.00m;
                  }
                  // Here continue moves on to the next detail row for the same billing decision,
                  // so one decision can collect several components.
                  continue;
                }

                if (0.00m - dm.OriginalAmount == bdm.SalesTax && negateAmount || dm.OriginalAmount == bdm.SalesTax && !negateAmount) {
                  if (dm.InvoiceComponent == invoiceProRel.DataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.Tax).Singular) {
                    if (negateAmount) {
                      bdm.SalesTax = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      bdm.SalesTax = dm.AppliedAmount;
                    }
                    continue;
                  }
                }

                // Discounts work with the opposite sign to the other components. On the plain
                // invoice, a detail whose negation equals the discount matches, and the discount
                // is set to the negated applied amount. On the related invoice, the two values
                // have to match directly, and the discount is set to the applied amount as is.
                if (0.00m - dm.OriginalAmount == bdm.Discount && !negateAmount || dm.OriginalAmount == bdm.Discount && negateAmount) {
                  if (dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_Discount(invoiceProRel.DataService.LanguageProvider.Language)) {

                    if (negateAmount) {
                      bdm.Discount = dm.AppliedAmount;
                    }
                    else {
                      bdm.Discount = 0.00m - dm.AppliedAmount;
                    }
                    continue;
                  }
                }

                if (0.00m - dm.OriginalAmount == bdm.Surcharge && negateAmount || dm.OriginalAmount == bdm.Surcharge && !negateAmount) {
                  if (dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_Surcharge(invoiceProRel.DataService.LanguageProvider.Language)) {

                    if (negateAmount) {
                      bdm.Surcharge = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      bdm.Surcharge = dm.AppliedAmount;
                    }
                    continue;
                  }
                }

                if (0.00m - dm.OriginalAmount == bdm.ServiceTax && negateAmount || dm.OriginalAmount == bdm.ServiceTax && !negateAmount) {
                  if (dm.InvoiceComponent == invoiceProRel.DataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.ServiceCharge).Singular) {

                    if (negateAmount) {
                      bdm.ServiceTax = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      bdm.ServiceTax = dm.AppliedAmount;
                    }

                  }
                }
              }
            }
          }
        }
      }

      // The decisions are completed and configured before Update2 writes the dataset. Errors land
      // in the DataSet, and callers check them through HasErrors.
      invoiceProRel.DefaultNewBillingDecisionRows();
      invoiceProRel.PrepareForSave();

      InvoiceModel.ConfigureDataSet(invoiceProRel.DataSet);

      invoiceProRel.DataService.Update2(invoiceProRel.DataSet);
    }

    /// <summary>
    /// This clears the posted and approved staff and dates and saves the result. Callers always run
    /// it on an invoice before deleting that invoice.
    /// </summary>
    private static void GarrirelUnpostProformaRelatedInvoice(InvoiceModel invoice) {
      invoice.Posted_staffKEY = null;
      invoice.PostedDate = null;
      invoice.Approved_staffKEY = null;
      invoice.ApprovedDate = null;

      invoice.PrepareForSave();

      InvoiceModel.ConfigureDataSet(invoice.DataSet);
      invoice.DataService.Update2(invoice.DataSet);
    }

    /// <summary>
    /// The facade is loaded with just this one invoice, which is then deleted through the facade's
    /// own save.
    /// </summary>
    private static void GarrirelDeleteProformaRelatedInvoice(InvoiceModel invoice) {
      BillingReviewInvoicesFacade invFacade = new BillingReviewInvoicesFacade();
      invFacade.Initialize();
      invFacade.Load(invoice.InvoiceKEY);
      List<int> invoicesToDeleteList = new List<int>();
      invoicesToDeleteList.Add(invoice.InvoiceKEY);
      invFacade.DeleteInvoices(invoicesToDeleteList);
      invFacade.Save();
      invFacade.AcceptChanges();
    }

    /// <summary>
    /// There are two modes. By default the receipt is looked up in the facade loaded for the
    /// client, its first application whose From key matches is deleted, and then the receipt row
    /// itself is deleted. With deleteOnlyApplication, the passed row is used as it is, and the
    /// first application loaded for invoiceKEY is deleted whatever its From key. If none is loaded,
    /// nothing is deleted but the save still runs. A null or unfound receipt returns false with no
    /// message.
    /// </summary>
    private static bool GarrirelDeleteReceiptAndApplication(DataRow leReceipt, int clientKEY, int invoiceKEY, bool deleteOnlyApplication = false) {
      if (leReceipt != null) {
        var receiptEntryFacade = new ReceiptEntryFacade();
        receiptEntryFacade.Initialize();
        receiptEntryFacade.LoadLedgerEntries(clientKEY);
        receiptEntryFacade.LoadLedgerEntryApplications(invoiceKEY);

        // In application-only mode, no facade lookup is needed because the receipt row itself is
        // never deleted.
        DataRow receiptInFacade = deleteOnlyApplication ? leReceipt : receiptEntryFacade.LedgerEntryTable.Rows.Find((int)leReceipt["ledger_entry_KEY"]);
        if (receiptInFacade != null) {
          foreach (DataRow lea in receiptEntryFacade.LedgerEntryApplicationTable.Rows) {
            if (deleteOnlyApplication) {
              lea.Delete();
              break;
            }

            if (object.Equals(lea[LedgerEntryApplicationEntity.FromLedgerEntryKey], receiptInFacade["ledger_entry_KEY"])) {
              lea.Delete();
              break;
            }
          }
          if (!deleteOnlyApplication) {
            DataRow leFacade = receiptEntryFacade.LedgerEntryTable.Rows.Find((int)leReceipt["ledger_entry_KEY"]);
            leFacade.Delete();
          }

          // When the save fails, the row error is shown, or the column error if there is no row
          // error. The changes are then rejected and false is returned.
          if (receiptEntryFacade.Save()) {
            receiptEntryFacade.AcceptChanges();

            return true;
          } else {
            string message = receiptEntryFacade.GetRowError();
            
            if (message.Length <= 0) {
              message = receiptEntryFacade.GetColumnError();
            }

            if (message.Length > 0) {
              MessageBox.Show(message, BrandManager.GetProductName(Formatter.CurrentUICulture));
            }

            receiptEntryFacade.RejectChanges();
          }
        }
      }

      return false;
    }

    /// <summary>
    /// The label returned here has to match DetailModel.EntryType exactly, in the data service's
    /// language, for the matching in the edit and create methods to find a detail row. Types that
    /// are not listed fall back to the enum's localized description.
    /// </summary>
    private static string GarrirelGetBillingDecisionSheetEntryTypeDescription(BillingDecisionModel bdm, ICommonDataService dataService) {
      switch (bdm.SheetEntryType) {
        case SheetEntryType.Standard:
          return PracticeSchemaStrings.DetailModel_EntryType_Standard(dataService.LanguageProvider.Language);
        case SheetEntryType.RecoveredWIP:
          return PracticeSchemaStrings.DetailModel_EntryType_RecoveredWIP(dataService.LanguageProvider.Language);
        case SheetEntryType.BillableRecoveredWIP:
          return PracticeSchemaStrings.DetailModel_EntryType_BillableRecoveredWIP(dataService.LanguageProvider.Language);
        case SheetEntryType.BillingAdjustment:
          return PracticeSchemaStrings.DetailModel_EntryType_Adjustment(dataService.LanguageProvider.Language);
        case SheetEntryType.ProgressBilling:
          return PracticeSchemaStrings.DetailModel_EntryType_Progress(dataService.LanguageProvider.Language);
      }

      return EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, bdm.SheetEntryType);
    }

    /// <summary>
    /// Builds a new, unsaved invoice for the pro forma's client with one zeroed billing decision
    /// per pro forma decision, then copies in the applied amounts from matching detail rows.
    /// ProFormaRelated gets the negated values, except for discounts, which work the other way. It
    /// returns null as soon as one sheet entry date cannot be billed. Callers save the returned
    /// dataset with Update2.
    /// </summary>
    private static InvoiceModel GarrirelCreateInvoice(InvoiceModel proformaInvoice, LedgerEntrySubtype subType, int key, LedgerEntryApplicationModel applicationModel, string reference, string comments, DataSet ds = null) {
      var newInvoice = new InvoiceModel(ds ?? new DetailBillingDataSet());

      var newInvoiceInfo = new InvoiceInfo();
      newInvoiceInfo.IsNew = true;
      newInvoiceInfo.PrincipalClientKey = (int)proformaInvoice.ClientKEY;
      newInvoiceInfo.PrincipalId = proformaInvoice.ClientId;
      newInvoiceInfo.InvoiceNumber = 0;
      newInvoiceInfo.InvoiceKey = 0;

      newInvoice.LoadNew(newInvoiceInfo);

      // The reference is cut to the column's precision. For example, with a precision of 10,
      // "1205/88431/Inv" would be stored as "1205/88431".
      if (reference.Length > InvoiceEntity.ReferenceColumnDescriptor.Precision) {
        reference = reference.Substring(0, InvoiceEntity.ReferenceColumnDescriptor.Precision);
      }
      newInvoice.Comments = comments;
      newInvoice.Reference = reference;
      newInvoice.InvoiceKEY = key;
      newInvoice.GarrirelProformaLedgerEntryKey = proformaInvoice.InvoiceKEY;
      newInvoice.TotalAdjusted = 0.00m;

      // The invoice date is the receipt's entry date, raised to the pro forma's date if it is
      // earlier. For example, with the receipt on day 3 and the pro forma on day 10, the invoice
      // is dated day 10. Its tax point override then becomes the receipt's own override, or day 3
      // if the receipt has none.
      newInvoice.InvoiceDate = (DateTime)applicationModel.ReceiptRow["entry_date"];
      if (newInvoice.InvoiceDate < proformaInvoice.InvoiceDate) {
        newInvoice.InvoiceDate = proformaInvoice.InvoiceDate;
        if(applicationModel.ReceiptRow["garrirel_tax_point_date_override"] == DBNull.Value) {
          newInvoice.GarrirelTaxPointDateOverride = (DateTime)applicationModel.ReceiptRow["entry_date"];
        } else {
          newInvoice.GarrirelTaxPointDateOverride = (DateTime)applicationModel.ReceiptRow["garrirel_tax_point_date_override"];
        }
      }

      newInvoice.DueDate = newInvoice.InvoiceDate;
      newInvoice.ResolveWipDate();

      newInvoice.Posted_staffKEY = proformaInvoice.Posted_staffKEY;
      // The new invoice is posted and approved today, under the pro forma's posting and approving
      // staff.
      newInvoice.PostedDate = DateTime.Today;
      newInvoice.Approved_staffKEY = proformaInvoice.Approved_staffKEY;
      newInvoice.ApprovedDate = DateTime.Today;

      foreach (BillingDecisionModel bdm in proformaInvoice.BillingDecisions) {
        DataTable bdTable = newInvoice.DataSet.Tables["Billing_Decision"];
        DataRow bdRow = bdTable.NewRow();
        var newBillingDecision = new BillingDecisionModel(bdRow);

        newBillingDecision.SheetEntryKEY = bdm.SheetEntryKEY;
        newBillingDecision.BillAmount = 0.00m;

        newBillingDecision.CreateNewRowIfNull = true;

        newBillingDecision.InvoiceKEY = newInvoice.InvoiceKEY;
        newBillingDecision.Update_staffKEY = bdm.Update_staffKEY;
        newBillingDecision.Adjustment = 0.00m;
        newBillingDecision.Carryover = 0.00m;
        newBillingDecision.DataService = bdm.DataService;
        newBillingDecision.RecurringBill = false;
        newBillingDecision.SalesTax = 0.00m;
        newBillingDecision.ServiceTax = 0.00m;
        newBillingDecision.Surcharge = 0.00m;
        newBillingDecision.BillingDecisionGuid = Guid.NewGuid();
        newBillingDecision.UnitsClosed = 0.00m;
        newBillingDecision.Discount = 0.00m;

        // A decision whose sheet entry date this invoice cannot bill stops the build. The message
        // is shown and null is returned, so no invoice is created and the caller records the chain
        // as incomplete.
        if (!newInvoice.CanBillSheetEntryDate(bdm.SheetEntry.EntryDate)) {
          MessageBox.Show(StringFormatter.Format(ReceiptEntryStrings.ReceiptEntry_Proforma_FutureWIP, proformaInvoice.InvoiceNumberAsString), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
          return null;
        }

        SheetEntryModel adjustmentEntry = null;
        // An adjustment gets its own new BillingAdjustment sheet entry on the new invoice's entry
        // date, and the new decision points at it instead of the original sheet entry. Its amount
        // is set further down from the matched detail.
        if (bdm.IsAdjustment) {
          DataTable seTable = newInvoice.DataSet.Tables["Sheet_Entry"];
          DataRow seRow = seTable.NewRow();
          adjustmentEntry = new SheetEntryModel(seRow);
          adjustmentEntry.SheetEntryKEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
          adjustmentEntry.ClientKEY = bdm.SheetEntry.ClientKEY;
          adjustmentEntry.EngagementKEY = bdm.SheetEntry.EngagementKEY;
          adjustmentEntry.ProjectKEY = bdm.SheetEntry.ProjectKEY;
          adjustmentEntry.ActivityKEY = bdm.SheetEntry.ActivityKEY;
          adjustmentEntry.StaffKEY = bdm.SheetEntry.StaffKEY;
          adjustmentEntry.SheetEntryType = SheetEntryType.BillingAdjustment;
          adjustmentEntry.AmountIsOverridden = false;
          adjustmentEntry.BillerNote = string.Empty;
          adjustmentEntry.Comment = string.Empty;
          adjustmentEntry.EntryDate = newInvoice.EntryDate;
          adjustmentEntry.SheetDate = adjustmentEntry.EntryDate;

          seTable.Rows.Add(seRow);
          newBillingDecision.SheetEntryKEY = adjustmentEntry.SheetEntryKEY;
        }

        bdTable.Rows.Add(bdRow);
        newBillingDecision.InitializeTaxes();

        foreach (IDetailModel idm in applicationModel.Details) {
          var dm = (DetailModel)idm;
          if (dm.EntryType == GarrirelGetBillingDecisionSheetEntryTypeDescription(bdm, newInvoice.DataService)) { // this might be a finicky way to find the matching sheetentry
            if (dm.ActivityMethod == bdm.ActivityMethod.ToString() && dm.EngagementTemplateId == bdm.SheetEntry.EngagementTemplateId && dm.ActivityId == bdm.SheetEntry.ActivityId) {
              if (dm.EntryDate == bdm.SheetEntry.EntryDate.GetValueOrDefault() && dm.SheetEntryKey == bdm.SheetEntryKEY) {
                // The comparison uses the source decision bdm, not the new one. The new decision
                // stays zeroed unless one of the component checks below matches.
                if (dm.OriginalAmount == bdm.BillAmount && dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_BilledAmount(newInvoice.DataService.LanguageProvider.Language)) {

                  if (subType == LedgerEntrySubtype.ProFormaRelated) {
                    newBillingDecision.BillAmount = 0.00m - dm.AppliedAmount;
                  }
                  else {
                    newBillingDecision.BillAmount = dm.AppliedAmount;
                  }

                  if (bdm.IsAdjustment) {
                    adjustmentEntry.Amount = dm.AppliedAmount;
                  }

                  newBillingDecision.Carryover = 0.00m;
                  if (bdm.IsAdjustment) {
                    if (subType == LedgerEntrySubtype.ProFormaRelated) {
                      newBillingDecision.Adjustment = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      newBillingDecision.Adjustment = dm.AppliedAmount;
                    }
                  }
                  else {
                    newBillingDecision.Adjustment = 0.00m;
                  }
                }
                else {
                  if (dm.OriginalAmount == bdm.SalesTax && dm.InvoiceComponent == newInvoice.DataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.Tax).Singular) {
                    if (subType == LedgerEntrySubtype.ProFormaRelated) {
                      newBillingDecision.SalesTax = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      newBillingDecision.SalesTax = dm.AppliedAmount;
                    }
                  }
                  else if (0.00m - dm.OriginalAmount == bdm.Discount && dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_Discount(newInvoice.DataService.LanguageProvider.Language)) {
                    if (subType == LedgerEntrySubtype.ProFormaRelated) {
                      newBillingDecision.Discount = dm.AppliedAmount;
                    }
                    else {
                      newBillingDecision.Discount = 0.00m - dm.AppliedAmount;
                    }
                  }
                  else if (dm.OriginalAmount == bdm.Surcharge && dm.InvoiceComponent == PracticeSchemaStrings.DetailModel_InvoiceComponent_Surcharge(newInvoice.DataService.LanguageProvider.Language)) {
                    if (subType == LedgerEntrySubtype.ProFormaRelated) {
                      newBillingDecision.Surcharge = 0.00m - dm.AppliedAmount;
                    }
                    else {
                      newBillingDecision.Surcharge = dm.AppliedAmount;
                    }
                  }
                  else if (dm.OriginalAmount == bdm.ServiceTax) {
                    if (dm.InvoiceComponent == newInvoice.DataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.ServiceCharge).Singular) {
                      if (subType == LedgerEntrySubtype.ProFormaRelated) {
                        newBillingDecision.ServiceTax = 0.00m - dm.AppliedAmount;
                      }
                      else {
                        newBillingDecision.ServiceTax = dm.AppliedAmount;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      newInvoice.DefaultNewBillingDecisionRows();
      newInvoice.PrepareForSave();

      // The subtype is set after PrepareForSave.
      newInvoice.LedgerEntrySubtype = subType;

      // If the date and override fail the VAT period check, the override is replaced by the
      // receipt's override, or by the invoice date when the receipt has none.
      if (!TelveTro.PracticeSchema.TableModules.Invoice.ValidateInvoiceDateAgainstVatPeriod(ServiceManager.CurrentDataService, newInvoice.InvoiceDate, newInvoice.GarrirelTaxPointDateOverride)) {
        if (applicationModel.ReceiptRow["garrirel_tax_point_date_override"] == DBNull.Value) {
          newInvoice.GarrirelTaxPointDateOverride = newInvoice.InvoiceDate;
        } else {
          newInvoice.GarrirelTaxPointDateOverride = (DateTime)applicationModel.ReceiptRow["garrirel_tax_point_date_override"];
        }
      }

      InvoiceModel.ConfigureDataSet(newInvoice.DataSet);

      return newInvoice;
    }

    /// <summary>
    /// Builds a write-off receipt for the invoice's client, copying bank, dates and client fields
    /// from the user's receipt row. The internal comments carry the tag that the edit path searches
    /// on. It returns the new key, or -1 when the facade save fails or an InvalidOperationException
    /// is thrown. Other exceptions reach the caller.
    /// </summary>
    private static int GarrirelCreatePWOReceipt(InvoiceModel invoice, int invoiceKeyToLinkTo, LedgerEntryApplicationModel applicationModel, string comments, string internalComments, decimal amount) {
      int returnKey = -1;

      try {
        var receiptEntryFacade = new ReceiptEntryFacade();
        receiptEntryFacade.Initialize();
        receiptEntryFacade.LoadLedgerEntries((int)invoice.ClientKEY);
        DataRow newReceiptEntry = receiptEntryFacade.LedgerEntryTable.NewRow();

        // The key is allocated before the save. When the save fails it is discarded and -1 is
        // returned, so callers only check for -1.
        returnKey = invoice.DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);

        newReceiptEntry["ledger_entry_KEY"] = returnKey;
        newReceiptEntry["control_date"] = applicationModel.ReceiptRow["control_date"];
        newReceiptEntry["bank_account_KEY"] = applicationModel.ReceiptRow["bank_account_KEY"];
        newReceiptEntry["bank_account__description"] = applicationModel.ReceiptRow["bank_account__description"];
        newReceiptEntry["entry_date"] = applicationModel.ReceiptRow["entry_date"];
        newReceiptEntry["garrirel_tax_point_date_override"] = applicationModel.ReceiptRow["garrirel_tax_point_date_override"];
        newReceiptEntry["ledger_entry_type_KEY"] = LedgerEntryType.ProformaWriteOff;
        newReceiptEntry["ledger_entry_subtype_KEY"] = LedgerEntrySubtype.PrepaidWithOrder;
        newReceiptEntry["comments"] = comments;
        newReceiptEntry["internal_comments"] = internalComments;
        newReceiptEntry["client_KEY"] = applicationModel.ReceiptRow["client_KEY"];
        newReceiptEntry["client__client_id"] = applicationModel.ReceiptRow["client__client_id"];
        newReceiptEntry["client__description"] = applicationModel.ReceiptRow["client__description"];
        newReceiptEntry["amount"] = amount;
        newReceiptEntry["garrirel_proforma__ledger_entry_KEY"] = invoiceKeyToLinkTo;

        receiptEntryFacade.LedgerEntryTable.Rows.Add(newReceiptEntry);

        if (receiptEntryFacade.Save()) {
          receiptEntryFacade.AcceptChanges();
        }
        else {
          returnKey = -1;
        }
      }
      catch (InvalidOperationException) {
        returnKey = -1;
      }

      return returnKey;
    }

    /// <summary>
    /// Saves one application from fromReceiptKey to toInvoiceKey for the given amount. It returns
    /// true only if the facade save succeeds, and an InvalidOperationException becomes false.
    /// </summary>
    private static bool GarrirelCreatePWOApplication(InvoiceModel invoice, int fromReceiptKey, int toInvoiceKey, decimal amount) {
      bool savedSuccess = false;
      try {
        var receiptEntryFacade = new ReceiptEntryFacade();
        receiptEntryFacade.Initialize();
        receiptEntryFacade.LoadLedgerEntries((int)invoice.ClientKEY);
        receiptEntryFacade.LoadLedgerEntryApplications(fromReceiptKey);
        DataRow newApplication = receiptEntryFacade.LedgerEntryApplicationTable.NewRow();
        newApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey] = fromReceiptKey;
        newApplication[LedgerEntryApplicationEntity.ToLedgerEntryKey] = toInvoiceKey;
        newApplication[LedgerEntryApplicationEntity.AppliedAmount] = amount;

        // create negative id's for new pro-related apps
        int appId = -1;
        // New application keys are negative. The first one for a target invoice is -1, and each
        // later one is one below the lowest existing key for that target. For example, existing
        // keys -1 and -2 give -3, while a lowest existing key of 500 still gives -1.
        if (receiptEntryFacade.LedgerEntryApplicationTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LedgerEntryApplicationEntity.ToLedgerEntryKey, toInvoiceKey)).Length > 0) {
          int newAppId = (int)receiptEntryFacade.LedgerEntryApplicationTable.Compute(StringFormatter.Format("Min({0})", LedgerEntryApplicationEntity.LedgerEntryApplicationKey), string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LedgerEntryApplicationEntity.ToLedgerEntryKey, toInvoiceKey));
          if (newAppId <= appId) {
            appId = newAppId - 1;
          }
        }

        newApplication[LedgerEntryApplicationEntity.LedgerEntryApplicationKey] = appId;
        // Sign is set to -1 on each application row this method creates.
        newApplication["Sign"] = -1;

        receiptEntryFacade.LedgerEntryApplicationTable.Rows.Add(newApplication);

        if (receiptEntryFacade.Save()) {
          receiptEntryFacade.AcceptChanges();
          savedSuccess = true;
        }

      }
      catch (InvalidOperationException) {

      }

      return savedSuccess;
    }

    /// <summary>
    /// ValidateChildren pushes edits bound with OnValidation into the view model. Moving focus to
    /// OK then makes the grid, which commits on lost focus, write its pending cell edit before
    /// anything is saved. If either step fails, the method returns false.
    /// </summary>
    private bool ValidateChildrenAndFocusOkButton() {
      if (!ValidateChildren()) {
        return false;
      }

      if (!_okButton.Focus()) {
        return false;
      }

      return true;
    }

    private void DisplayErrors() {
      if (_viewModel.HasErrors) {
        var message = new System.Text.StringBuilder();
        // Error texts are appended one after another with no separator between them.
        foreach (string error in _viewModel.Errors) {
          message.Append(error);
        }
        MessageBox.Show(this, message.ToString(), BrandManager.GetProductName(Formatter.CurrentUICulture));
      }
    }

    private void _removeFromOnlineBillPayMenuItem_Click(object sender, EventArgs e) {
      RemoveOnlineInvoicesFromSelections();
    }

    private void _markInvoicesUnpaidOnNetClientMenuItem_Click(object sender, EventArgs e) {
      MarkInvoicesPaidOrUnpaidOnNetClient(false);
    }

    private void _markInvoicesPaidOnNetClientMenuItem_Click(object sender, EventArgs e) {
      MarkInvoicesPaidOrUnpaidOnNetClient(true);
    }

    private void MarkInvoicesPaidOrUnpaidOnNetClient(bool markAsPaid) {
      // Keys are entry numbers and values are online invoice GUID strings. Rows without a GUID are
      // skipped. ToDictionary throws if two selected rows share an entry number.
      IDictionary<int, string> invoices = SelectedOrActiveLedgerEntryApplicationModels()
        .Select(ledgerEntryApplicationModel => new {ledgerEntryApplicationModel, guid = ledgerEntryApplicationModel.OnlineInvoiceGuid})
        .Where(e => e.guid.HasValue)
        .Select(e => new {e.ledgerEntryApplicationModel.EntryNumber, guid = e.guid.Value})
        .ToDictionary(e => e.EntryNumber, e => e.guid.ToString());
      var service = new OnlineBillPayService(ServiceManager.CurrentDataService.License.FirmId);
      service.MarkInvoicesPaidOrUnpaidOnNetClient(this, invoices, markAsPaid);
    }

    private void RemoveOnlineInvoicesFromSelections() {
      List<LedgerEntryApplicationModel> models = SelectedOrActiveLedgerEntryApplicationModels().Where(m => m.HasOnlineInvoice).ToList();

      var service = new OnlineBillPayService(ServiceManager.CurrentDataService.License.FirmId);
      // The service receives the FromLedgerEntryKey of each selected row that has an online
      // invoice.
      IEnumerable<int> failedInvoices = service.RemoveOnlineInvoicesFromSelections(this, models.Select(m => m.FromLedgerEntryKey));

      IEnumerable<LedgerEntryApplicationModel> failedModels = models.Where(model => failedInvoices.Contains(model.FromLedgerEntryKey));
      // Each model whose key appears in the set the service returns has HasOnlineInvoice set to
      // false, which disables the menu actions for it on the next popup.
      failedModels.ToList().ForEach(m => m.HasOnlineInvoice = false);
    }


    protected override void OnFormClosing(FormClosingEventArgs e) {
      // The summary options are written back on every close attempt, including one that is later
      // cancelled, under the same Name key the constructor read.
      SummaryOptions.SaveSummaryOptionsFromClientSettings(_viewModel.SummaryOptions, Name);

      // Closing without Cancel requires valid input first. A failed validation keeps the form open
      // without asking about saving.
      if (!_userCanceled && !ValidateChildrenAndFocusOkButton()) {
        e.Cancel = true;
      }
      else if (!_userCanceled && _viewModel.HasChanges) {
        // Yes saves and may cancel the close through e. No closes with Cancel and discards the
        // changes. Cancel keeps the form open.
        DialogResult dr = MessageBox.Show(this, Strings.AppliedAmountsForm_SaveChanges, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        if (dr == DialogResult.Yes) {
          Save(e);
        }
        else if (dr == DialogResult.No) {
          DialogResult = DialogResult.Cancel;
        }
        else if (dr == DialogResult.Cancel) {
          e.Cancel = true;
        }
      }

      base.OnFormClosing(e);
    }

    public override void PerformTranslation() {
      base.PerformTranslation();
      _clientLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
      // Every column in every band gets its caption again, so captions switch language along with
      // the rest of the form.
      foreach (var column in _grid.DisplayLayout.Bands.Cast<UltraGridBand>().SelectMany(band => band.Columns.Cast<UltraGridColumn>(), (band, column) => column)) {
        GridSetCaption(column);
      }
      _summaryCheckBoxBuilder.RefreshCheckBoxNames();
      _includeZeroUltraCheckEditor.Text = Strings.AppliedAmountsForm_IncludeZeroBalance;
      _cancelButton.Text = Strings.Cancel;
      _okButton.Text = Strings.OK;
      _autoApplyButton.Text = Strings.AppliedAmountsForm_AutoApply;
      _appliedAmountLabel.Text = Strings.AppliedAmountsForm_AppliedAmount;
      _amountLabel.Text = Strings.AppliedAmountsForm_Amount;
      _typeLabel.Text = Strings.AppliedAmountsForm_Type;
      _clientLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
      _entryInformationHeaderLabel.Text = Strings.AppliedAmountsForm_EntryInformation;
      Text = Strings.AppliedAmountsForm_AppliedAmounts;
      _markInvoicesPaidOnNetClientMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_markInvoicesPaidOnNetClientContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
      _markInvoicesUnpaidOnNetClientMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_markInvoicesUnPaidOnNetClientContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
      _removeFromOnlineBillPayMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_removeFromOnlineBillPayContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
    }

    /// <summary>
    /// Only rows backed by the root model are kept. Selected child detail or summary rows are
    /// dropped, and the result is evaluated lazily.
    /// </summary>
    private static IEnumerable<LedgerEntryApplicationModel> ToLedgerEntryApplicationModels(IEnumerable<UltraGridRow> rowsCollection) {
      IEnumerable<LedgerEntryApplicationModel> selectedLedgerEntryApplicationModels =
        rowsCollection
          .Where(row => row.ListObject is LedgerEntryApplicationModel)
          .Select(row => (LedgerEntryApplicationModel) row.ListObject);
      return selectedLedgerEntryApplicationModels;
    }

    /// <summary>
    /// A selection takes priority over the active row. An active child row produces an empty result
    /// after filtering, as does having no row active at all.
    /// </summary>
    private IEnumerable<LedgerEntryApplicationModel> SelectedOrActiveLedgerEntryApplicationModels() {
      if (_grid.Selected.Rows.Count > 0) {
        return ToLedgerEntryApplicationModels(_grid.Selected.Rows.Cast<UltraGridRow>());
      }

      if (_grid.ActiveRow != null) {
        return ToLedgerEntryApplicationModels(new[] {_grid.ActiveRow});
      }

      return Enumerable.Empty<LedgerEntryApplicationModel>();
    }

    /// <summary>
    /// Declares the four bands, with SummaryDetails placed under SummaryModels, and binds the grid
    /// to the view model's LedgerEntryApplications. It blocks adding and deleting rows and sets
    /// multi-column sorting on header clicks. It binds the zero-balance check box with
    /// OnPropertyChanged and the header fields as read-only. It makes OK the accept button and
    /// Cancel the cancel button, so Enter runs OkClick and Esc takes the cancel path.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("LedgerEntryApplications", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LedgerEntryApplicationRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ReceiptRow");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FromLedgerEntryKey");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ToLedgerEntryKey");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AutoApplySort");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LedgerEntryType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Balance");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OriginalAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Reference");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Details");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SummaryModels");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HasOnlineInvoice");
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Details", 0);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ComponentColumnName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Parent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OriginalAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Balance");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sign");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceComponent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Collected");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityMethod");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaxingAuthorityDescription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollection");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn35 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollectionRoundingError");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn36 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollectionRounded");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn37 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaxingAuthorityType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn38 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmountIsReadOnly");
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand3 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SummaryModels", 0);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn39 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Parent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn40 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SummaryDetails");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn41 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OriginalAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn42 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Balance");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn43 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmountIsReadOnly");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn44 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn45 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn46 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceComponent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn47 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn48 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn49 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn50 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn51 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn52 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityMethod");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn53 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn54 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaxingAuthorityDescription");
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand4 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SummaryDetails", 2);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn55 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ComponentColumnName");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn56 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Parent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn57 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn58 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OriginalAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn59 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Balance");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn60 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sign", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn61 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceComponent");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn62 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Collected");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn63 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn64 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn65 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn66 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn67 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn68 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectTemplateId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn69 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn70 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityMethod");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn71 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaxingAuthorityDescription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn72 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollection");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn73 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollectionRoundingError");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn74 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProposedCollectionRounded");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn75 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaxingAuthorityType");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn76 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AppliedAmountIsReadOnly");
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      _grid = new CommonAccessGrid();
      applyReceiptDistributionScreenViewModelBindingSource = new System.Windows.Forms.BindingSource(components);
      _includeZeroUltraCheckEditor = new CaptionUltraCheckEditor();
      _appliedAmountSmartCalculatorDropDown = new SmartCalculatorDropDown();
      _amountSmartCalculatorDropDown = new SmartCalculatorDropDown();
      _typeUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      _clientUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      _cancelButton = new System.Windows.Forms.Button();
      _okButton = new System.Windows.Forms.Button();
      _autoApplyButton = new System.Windows.Forms.Button();
      _appliedAmountLabel = new CaptionLabel();
      _amountLabel = new CaptionLabel();
      _typeLabel = new CaptionLabel();
      _clientLabel = new CaptionLabel();
      _markInvoicesPaidOnNetClientMenuItem = new System.Windows.Forms.MenuItem();
      _markInvoicesUnpaidOnNetClientMenuItem = new System.Windows.Forms.MenuItem();
      _removeFromOnlineBillPayMenuItem = new System.Windows.Forms.MenuItem();
      _contextMenu = new System.Windows.Forms.ContextMenu();
      _entryInformationHeaderLabel = new CaptionHeaderLabel();
      flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)_grid).BeginInit();
      ((System.ComponentModel.ISupportInitialize)applyReceiptDistributionScreenViewModelBindingSource).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_includeZeroUltraCheckEditor).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_appliedAmountSmartCalculatorDropDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_amountSmartCalculatorDropDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_typeUltraTextEditor).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_clientUltraTextEditor).BeginInit();
      tableLayoutPanel1.SuspendLayout();
      flowLayoutPanel2.SuspendLayout();
      SuspendLayout();
      // 
      // _grid
      // 
      _grid.ContextMenu = _contextMenu;
      _grid.DataMember = "LedgerEntryApplications";
      _grid.DataSource = applyReceiptDistributionScreenViewModelBindingSource;
      ultraGridColumn1.Header.VisiblePosition = 0;
      ultraGridColumn2.Header.VisiblePosition = 1;
      ultraGridColumn3.Header.VisiblePosition = 2;
      ultraGridColumn4.Header.VisiblePosition = 3;
      ultraGridColumn5.Header.VisiblePosition = 4;
      ultraGridColumn6.Header.VisiblePosition = 5;
      ultraGridColumn7.Header.VisiblePosition = 6;
      ultraGridColumn8.Header.VisiblePosition = 7;
      ultraGridColumn9.Header.VisiblePosition = 8;
      ultraGridColumn10.Header.VisiblePosition = 9;
      ultraGridColumn11.Header.VisiblePosition = 10;
      ultraGridColumn12.Header.VisiblePosition = 11;
      ultraGridColumn13.Header.VisiblePosition = 13;
      ultraGridColumn14.Header.VisiblePosition = 14;
      ultraGridColumn15.Header.VisiblePosition = 12;
      ultraGridColumn16.Header.VisiblePosition = 15;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16});
      ultraGridColumn17.Header.VisiblePosition = 0;
      ultraGridColumn18.Header.VisiblePosition = 1;
      ultraGridColumn19.Header.VisiblePosition = 2;
      ultraGridColumn20.Header.VisiblePosition = 3;
      ultraGridColumn21.Header.VisiblePosition = 4;
      ultraGridColumn22.Header.VisiblePosition = 5;
      ultraGridColumn23.Header.VisiblePosition = 6;
      ultraGridColumn24.Header.VisiblePosition = 7;
      ultraGridColumn25.Header.VisiblePosition = 8;
      ultraGridColumn26.Header.VisiblePosition = 9;
      ultraGridColumn27.Header.VisiblePosition = 10;
      ultraGridColumn28.Header.VisiblePosition = 11;
      ultraGridColumn29.Header.VisiblePosition = 12;
      ultraGridColumn30.Header.VisiblePosition = 13;
      ultraGridColumn31.Header.VisiblePosition = 14;
      ultraGridColumn32.Header.VisiblePosition = 15;
      ultraGridColumn33.Header.VisiblePosition = 16;
      ultraGridColumn34.Header.VisiblePosition = 17;
      ultraGridColumn35.Header.VisiblePosition = 18;
      ultraGridColumn36.Header.VisiblePosition = 19;
      ultraGridColumn37.Header.VisiblePosition = 20;
      ultraGridColumn38.Header.VisiblePosition = 21;
      ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25,
            ultraGridColumn26,
            ultraGridColumn27,
            ultraGridColumn28,
            ultraGridColumn29,
            ultraGridColumn30,
            ultraGridColumn31,
            ultraGridColumn32,
            ultraGridColumn33,
            ultraGridColumn34,
            ultraGridColumn35,
            ultraGridColumn36,
            ultraGridColumn37,
            ultraGridColumn38});
      ultraGridColumn39.Header.VisiblePosition = 0;
      ultraGridColumn40.Header.VisiblePosition = 15;
      ultraGridColumn41.Header.VisiblePosition = 1;
      ultraGridColumn42.Header.VisiblePosition = 2;
      ultraGridColumn43.Header.VisiblePosition = 3;
      ultraGridColumn44.Header.VisiblePosition = 4;
      ultraGridColumn45.Header.VisiblePosition = 5;
      ultraGridColumn46.Header.VisiblePosition = 6;
      ultraGridColumn47.Header.VisiblePosition = 7;
      ultraGridColumn48.Header.VisiblePosition = 8;
      ultraGridColumn49.Header.VisiblePosition = 9;
      ultraGridColumn50.Header.VisiblePosition = 10;
      ultraGridColumn51.Header.VisiblePosition = 11;
      ultraGridColumn52.Header.VisiblePosition = 12;
      ultraGridColumn53.Header.VisiblePosition = 13;
      ultraGridColumn54.Header.VisiblePosition = 14;
      ultraGridBand3.Columns.AddRange(new object[] {
            ultraGridColumn39,
            ultraGridColumn40,
            ultraGridColumn41,
            ultraGridColumn42,
            ultraGridColumn43,
            ultraGridColumn44,
            ultraGridColumn45,
            ultraGridColumn46,
            ultraGridColumn47,
            ultraGridColumn48,
            ultraGridColumn49,
            ultraGridColumn50,
            ultraGridColumn51,
            ultraGridColumn52,
            ultraGridColumn53,
            ultraGridColumn54});
      ultraGridColumn55.Header.VisiblePosition = 0;
      ultraGridColumn56.Header.VisiblePosition = 1;
      ultraGridColumn57.Header.VisiblePosition = 2;
      ultraGridColumn58.Header.VisiblePosition = 3;
      ultraGridColumn59.Header.VisiblePosition = 4;
      ultraGridColumn60.Header.VisiblePosition = 5;
      ultraGridColumn61.Header.VisiblePosition = 6;
      ultraGridColumn62.Header.VisiblePosition = 7;
      ultraGridColumn63.Header.VisiblePosition = 8;
      ultraGridColumn64.Header.VisiblePosition = 9;
      ultraGridColumn65.Header.VisiblePosition = 10;
      ultraGridColumn66.Header.VisiblePosition = 11;
      ultraGridColumn67.Header.VisiblePosition = 12;
      ultraGridColumn68.Header.VisiblePosition = 13;
      ultraGridColumn69.Header.VisiblePosition = 14;
      ultraGridColumn70.Header.VisiblePosition = 15;
      ultraGridColumn71.Header.VisiblePosition = 16;
      ultraGridColumn72.Header.VisiblePosition = 17;
      ultraGridColumn73.Header.VisiblePosition = 18;
      ultraGridColumn74.Header.VisiblePosition = 19;
      ultraGridColumn75.Header.VisiblePosition = 20;
      ultraGridColumn76.Header.VisiblePosition = 21;
      ultraGridBand4.Columns.AddRange(new object[] {
            ultraGridColumn55,
            ultraGridColumn56,
            ultraGridColumn57,
            ultraGridColumn58,
            ultraGridColumn59,
            ultraGridColumn60,
            ultraGridColumn61,
            ultraGridColumn62,
            ultraGridColumn63,
            ultraGridColumn64,
            ultraGridColumn65,
            ultraGridColumn66,
            ultraGridColumn67,
            ultraGridColumn68,
            ultraGridColumn69,
            ultraGridColumn70,
            ultraGridColumn71,
            ultraGridColumn72,
            ultraGridColumn73,
            ultraGridColumn74,
            ultraGridColumn75,
            ultraGridColumn76});
      _grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      _grid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
      _grid.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
      _grid.DisplayLayout.BandsSerializer.Add(ultraGridBand4);
      _grid.DisplayLayout.MaxColScrollRegions = 1;
      _grid.DisplayLayout.MaxRowScrollRegions = 1;
      _grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
      _grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
      _grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      _grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      appearance1.BackColor = System.Drawing.SystemColors.Control;
      _grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
      appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
      _grid.DisplayLayout.Override.RowAppearance = appearance2;
      _grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      _grid.Dock = System.Windows.Forms.DockStyle.Fill;
      _grid.Location = new System.Drawing.Point(0, 16);
      _grid.Name = "_grid";
      _grid.ReadOnlyTemplateOnBottom = true;
      _grid.Size = new System.Drawing.Size(584, 215);
      _grid.TabIndex = 1;
      _grid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
      _grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(GridInitializeLayout);
      _grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(GridInitializeRow);
      _grid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(GridError);
      // 
      // _contextMenu
      // 
      _contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            _markInvoicesPaidOnNetClientMenuItem,
            _markInvoicesUnpaidOnNetClientMenuItem,
            _removeFromOnlineBillPayMenuItem});
      _contextMenu.Popup += new System.EventHandler(_contextMenu_Popup);
      // 
      // _markInvoicesPaidOnNetClientMenuItem
      // 
      _markInvoicesPaidOnNetClientMenuItem.Index = 0;
      _markInvoicesPaidOnNetClientMenuItem.Click += new System.EventHandler(_markInvoicesPaidOnNetClientMenuItem_Click);
      // 
      // _markInvoicesUnpaidOnNetClientMenuItem
      // 
      _markInvoicesUnpaidOnNetClientMenuItem.Index = 1;
      _markInvoicesUnpaidOnNetClientMenuItem.Click += new System.EventHandler(_markInvoicesUnpaidOnNetClientMenuItem_Click);
      // 
      // _removeFromOnlineBillPayMenuItem
      // 
      _removeFromOnlineBillPayMenuItem.Index = 2;
      _removeFromOnlineBillPayMenuItem.Click += new System.EventHandler(_removeFromOnlineBillPayMenuItem_Click);
      // 
      // applyReceiptDistributionScreenViewModelBindingSource
      // 
      applyReceiptDistributionScreenViewModelBindingSource.DataSource = typeof(AppliedAmountViewModel);
      // 
      // _includeZeroUltraCheckEditor
      // 
      _includeZeroUltraCheckEditor.AutoSize = true;
      _includeZeroUltraCheckEditor.DataBindings.Add(new System.Windows.Forms.Binding("Checked", applyReceiptDistributionScreenViewModelBindingSource, "IncludeZeroBalanceItems", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      _includeZeroUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      _includeZeroUltraCheckEditor.Location = new System.Drawing.Point(96, 87);
      _includeZeroUltraCheckEditor.Name = "_includeZeroUltraCheckEditor";
      _includeZeroUltraCheckEditor.Size = new System.Drawing.Size(254, 41);
      _includeZeroUltraCheckEditor.TabIndex = 3;
      _includeZeroUltraCheckEditor.UseMnemonics = true;
      // 
      // _appliedAmountSmartCalculatorDropDown
      // 
      _appliedAmountSmartCalculatorDropDown.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _appliedAmountSmartCalculatorDropDown.DataBindings.Add(new System.Windows.Forms.Binding("Text", applyReceiptDistributionScreenViewModelBindingSource, "AppliedAmount", false, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null));
      _appliedAmountSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.Billing;
      _appliedAmountSmartCalculatorDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
      _appliedAmountSmartCalculatorDropDown.Location = new System.Drawing.Point(471, 60);
      _appliedAmountSmartCalculatorDropDown.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
      _appliedAmountSmartCalculatorDropDown.MaximumSize = new System.Drawing.Size(100, 0);
      _appliedAmountSmartCalculatorDropDown.Name = "_appliedAmountSmartCalculatorDropDown";
      _appliedAmountSmartCalculatorDropDown.ReadOnly = true;
      _appliedAmountSmartCalculatorDropDown.Size = new System.Drawing.Size(100, 21);
      _appliedAmountSmartCalculatorDropDown.TabIndex = 11;
      _appliedAmountSmartCalculatorDropDown.TabStop = false;
      // 
      // _amountSmartCalculatorDropDown
      // 
      _amountSmartCalculatorDropDown.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _amountSmartCalculatorDropDown.DataBindings.Add(new System.Windows.Forms.Binding("Text", applyReceiptDistributionScreenViewModelBindingSource, "Amount", false, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null));
      _amountSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.Billing;
      _amountSmartCalculatorDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
      _amountSmartCalculatorDropDown.Location = new System.Drawing.Point(471, 32);
      _amountSmartCalculatorDropDown.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
      _amountSmartCalculatorDropDown.MaximumSize = new System.Drawing.Size(100, 0);
      _amountSmartCalculatorDropDown.Name = "_amountSmartCalculatorDropDown";
      _amountSmartCalculatorDropDown.ReadOnly = true;
      _amountSmartCalculatorDropDown.Size = new System.Drawing.Size(100, 21);
      _amountSmartCalculatorDropDown.TabIndex = 10;
      _amountSmartCalculatorDropDown.TabStop = false;
      // 
      // _typeUltraTextEditor
      // 
      _typeUltraTextEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _typeUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", applyReceiptDistributionScreenViewModelBindingSource, "ReceiptTypeDescription", true));
      _typeUltraTextEditor.Location = new System.Drawing.Point(96, 59);
      _typeUltraTextEditor.Name = "_typeUltraTextEditor";
      _typeUltraTextEditor.ReadOnly = true;
      _typeUltraTextEditor.Size = new System.Drawing.Size(254, 21);
      _typeUltraTextEditor.TabIndex = 9;
      _typeUltraTextEditor.TabStop = false;
      // 
      // _clientUltraTextEditor
      // 
      _clientUltraTextEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _clientUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", applyReceiptDistributionScreenViewModelBindingSource, "GalsaVelscription", true));
      _clientUltraTextEditor.Location = new System.Drawing.Point(96, 31);
      _clientUltraTextEditor.Name = "_clientUltraTextEditor";
      _clientUltraTextEditor.ReadOnly = true;
      _clientUltraTextEditor.Size = new System.Drawing.Size(254, 21);
      _clientUltraTextEditor.TabIndex = 8;
      _clientUltraTextEditor.TabStop = false;
      // 
      // _cancelButton
      // 
      _cancelButton.AutoSize = true;
      _cancelButton.CausesValidation = false;
      _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      _cancelButton.Location = new System.Drawing.Point(144, 12);
      _cancelButton.Name = "_cancelButton";
      _cancelButton.Size = new System.Drawing.Size(75, 23);
      _cancelButton.TabIndex = 5;
      _cancelButton.Click += new System.EventHandler(CancelClick);
      // 
      // _okButton
      // 
      _okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      _okButton.Location = new System.Drawing.Point(63, 12);
      _okButton.Name = "_okButton";
      _okButton.Size = new System.Drawing.Size(75, 23);
      _okButton.TabIndex = 4;
      _okButton.Click += new System.EventHandler(OkClick);
      // 
      // _autoApplyButton
      // 
      _autoApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _autoApplyButton.AutoSize = true;
      _autoApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      _autoApplyButton.Location = new System.Drawing.Point(15, 96);
      _autoApplyButton.MinimumSize = new System.Drawing.Size(75, 23);
      _autoApplyButton.Name = "_autoApplyButton";
      _autoApplyButton.Size = new System.Drawing.Size(75, 23);
      _autoApplyButton.TabIndex = 2;
      _autoApplyButton.Click += new System.EventHandler(AutoApplyButtonClick);
      // 
      // _appliedAmountLabel
      // 
      _appliedAmountLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _appliedAmountLabel.AutoSize = true;
      _appliedAmountLabel.Location = new System.Drawing.Point(356, 63);
      _appliedAmountLabel.Name = "_appliedAmountLabel";
      _appliedAmountLabel.Size = new System.Drawing.Size(109, 13);
      _appliedAmountLabel.TabIndex = 4;
      // 
      // _amountLabel
      // 
      _amountLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _amountLabel.AutoSize = true;
      _amountLabel.Location = new System.Drawing.Point(356, 35);
      _amountLabel.Name = "_amountLabel";
      _amountLabel.Size = new System.Drawing.Size(109, 13);
      _amountLabel.TabIndex = 3;
      // 
      // _typeLabel
      // 
      _typeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _typeLabel.AutoSize = true;
      _typeLabel.Location = new System.Drawing.Point(15, 63);
      _typeLabel.Name = "_typeLabel";
      _typeLabel.Size = new System.Drawing.Size(75, 13);
      _typeLabel.TabIndex = 2;
      // 
      // _clientLabel
      // 
      _clientLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _clientLabel.AutoSize = true;
      _clientLabel.Location = new System.Drawing.Point(15, 35);
      _clientLabel.Name = "_clientLabel";
      _clientLabel.Size = new System.Drawing.Size(75, 13);
      _clientLabel.TabIndex = 1;
      // 
      // _entryInformationHeaderLabel
      // 
      _entryInformationHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      _entryInformationHeaderLabel.AutoSize = true;
      tableLayoutPanel1.SetColumnSpan(_entryInformationHeaderLabel, 4);
      _entryInformationHeaderLabel.Location = new System.Drawing.Point(15, 7);
      _entryInformationHeaderLabel.Name = "_entryInformationHeaderLabel";
      _entryInformationHeaderLabel.Size = new System.Drawing.Size(554, 13);
      _entryInformationHeaderLabel.TabIndex = 0;
      // 
      // flowLayoutPanel1
      // 
      flowLayoutPanel1.AutoSize = true;
      flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      flowLayoutPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
      flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
      flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(5, 8, 0, 8);
      flowLayoutPanel1.Size = new System.Drawing.Size(584, 16);
      flowLayoutPanel1.TabIndex = 0;
      // 
      // tableLayoutPanel1
      // 
      tableLayoutPanel1.AutoSize = true;
      tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      tableLayoutPanel1.ColumnCount = 6;
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
      tableLayoutPanel1.Controls.Add(_includeZeroUltraCheckEditor, 2, 3);
      tableLayoutPanel1.Controls.Add(_entryInformationHeaderLabel, 1, 0);
      tableLayoutPanel1.Controls.Add(flowLayoutPanel2, 3, 3);
      tableLayoutPanel1.Controls.Add(_appliedAmountSmartCalculatorDropDown, 4, 2);
      tableLayoutPanel1.Controls.Add(_clientLabel, 1, 1);
      tableLayoutPanel1.Controls.Add(_autoApplyButton, 1, 3);
      tableLayoutPanel1.Controls.Add(_typeUltraTextEditor, 2, 2);
      tableLayoutPanel1.Controls.Add(_amountSmartCalculatorDropDown, 4, 1);
      tableLayoutPanel1.Controls.Add(_clientUltraTextEditor, 2, 1);
      tableLayoutPanel1.Controls.Add(_appliedAmountLabel, 3, 2);
      tableLayoutPanel1.Controls.Add(_amountLabel, 3, 1);
      tableLayoutPanel1.Controls.Add(_typeLabel, 1, 2);
      tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      tableLayoutPanel1.Location = new System.Drawing.Point(0, 231);
      tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.RowCount = 4;
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      tableLayoutPanel1.Size = new System.Drawing.Size(584, 131);
      tableLayoutPanel1.TabIndex = 5;
      // 
      // flowLayoutPanel2
      // 
      flowLayoutPanel2.AutoSize = true;
      flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      tableLayoutPanel1.SetColumnSpan(flowLayoutPanel2, 3);
      flowLayoutPanel2.Controls.Add(_cancelButton);
      flowLayoutPanel2.Controls.Add(_okButton);
      flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      flowLayoutPanel2.Location = new System.Drawing.Point(353, 84);
      flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      flowLayoutPanel2.Name = "flowLayoutPanel2";
      flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
      flowLayoutPanel2.Size = new System.Drawing.Size(231, 47);
      flowLayoutPanel2.TabIndex = 6;
      // 
      // AppliedAmountsForm
      // 
      AcceptButton = _okButton;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      CancelButton = _cancelButton;
      ClientSize = new System.Drawing.Size(584, 362);
      Controls.Add(_grid);
      Controls.Add(tableLayoutPanel1);
      Controls.Add(flowLayoutPanel1);
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(600, 400);
      Name = "AppliedAmountsForm";
      SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Controls.SetChildIndex(flowLayoutPanel1, 0);
      Controls.SetChildIndex(tableLayoutPanel1, 0);
      Controls.SetChildIndex(_grid, 0);
      ((System.ComponentModel.ISupportInitialize)_grid).EndInit();
      ((System.ComponentModel.ISupportInitialize)applyReceiptDistributionScreenViewModelBindingSource).EndInit();
      ((System.ComponentModel.ISupportInitialize)_includeZeroUltraCheckEditor).EndInit();
      ((System.ComponentModel.ISupportInitialize)_appliedAmountSmartCalculatorDropDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)_amountSmartCalculatorDropDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)_typeUltraTextEditor).EndInit();
      ((System.ComponentModel.ISupportInitialize)_clientUltraTextEditor).EndInit();
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      flowLayoutPanel2.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    protected override void Dispose(bool disposing) {
      // Disposing the container releases the binding source, which InitializeComponent created
      // inside it.
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
