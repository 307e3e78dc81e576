/*
 * Shows time and expense sheet entries for review in a two-band grid: each top-level row
 * summarizes one staff member's sheet for a date, and its child rows are the individual entries.
 * Loading, approving, posting and working out which actions are enabled are all handed to
 * ReviewPresenter. The view reloads by assigning the DataSource property, which rebinds the grid
 * and then calls Presenter.InitializeView. Summary rows carry a "Selected" checkbox that drives
 * approve, post, unapprove and unpost, while highlighted child rows drive the active-row info and
 * the edit command. The filter line, the two "only" checkboxes, the result-limit panel, sort
 * changes and user-preference changes all lead to reloads, and Refresh(bool, bool) carries
 * checkbox marks and expansion across a reload. Presenter must be assigned before OnLoad runs,
 * because OnLoad and the DataSource setter both call it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.SmartParts;

#pragma warning disable 1591

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

    [SmartPart]
    public partial class ReviewView : SmartUserControl, IReviewView, ITimeAndExpenseView, ITranslator
    {
        /// <summary>
        /// Raised when the edit button in a summary row's CompTime cell is clicked. The event args
        /// carry that row's model, which is null if the row's list object is not a
        /// TimeEntry_SheetEntrySummaryModel, because the handler casts with "as".
        /// </summary>
        public event EventHandler<ModelEventArgs<TimeEntry_SheetEntrySummaryModel>> CompTimeButtonClicked;

        /// <summary>
        /// The grid settings (CommonGridSettings in reviewGrid_InitializeLayout) and the filter
        /// settings (CommonFilterSettings in OnLoad) both persist under this one key.
        /// </summary>
        private const string GridSettingsKey = "TimeEntry.TimeExpenseReviewGrid.1";

        /// <summary>
        /// Raised from BeforeRowExpanded, before the grid expands a summary row, and only when the
        /// row's list object is a summary model.
        /// </summary>
        public event EventHandler<ModelEventArgs<TimeEntry_SheetEntrySummaryModel>> RowExpanding;

        /// <summary>
        /// Set by InitializeData after its first load, so that later calls refresh instead of
        /// rebinding. OnLoad loads data on its own and leaves this flag unset.
        /// </summary>
        private bool _initialDataLoaded;
        /// <summary>
        /// Created in InitializeComponent, which also assigns _infoPanel to it as its InfoTab. It
        /// shows the time recap for the active summary row and holds the links and custom-fields
        /// tabs.
        /// </summary>
        private TimeAndExpenseBottomInfoTabs _bottomInfoTabs;
        private TimeExpenseStandardInfoPanel _infoPanel;

        /// <summary>
        /// The context menu and its items are built in the constructor rather than in
        /// InitializeComponent. Presenter.UpdateContextMenu sets their enabled states each time the
        /// menu pops up, through the *State properties.
        /// </summary>
        private readonly ContextMenu contextMenu;
        private readonly MenuItem approvedSelectedToolStripMenuItem;
        private readonly MenuItem postSelectedToolStripMenuItem;
        private readonly MenuItem toolStripSeparator1;
        private readonly MenuItem unapproveSelectedToolStripMenuItem;
        private readonly MenuItem unpostSelectedToolStripMenuItem;
        private readonly MenuItem toolStripSeparator2;
        private readonly MenuItem selectAllToolStripMenuItem;
        private readonly MenuItem deselectAllToolStripMenuItem;
        private readonly MenuItem toolStripSeparator3;
        private readonly MenuItem printGridToolStripMenuItem;
        private readonly MenuItem toolStripSeparator4;
        /// <summary>
        /// Starts disabled. It is enabled only through EditSelectedEntriesState.
        /// </summary>
        private readonly MenuItem editSelectedEntriesStripMenuItem;

        /// <summary>
        /// Container for designer-created components such as bindingSource; it is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Shared by the summary TotalHours column and the detail Units column. Its DataFilter is
        /// assigned in reviewGrid_InitializeLayout, not here.
        /// </summary>
        private readonly UltraTextEditor _hoursTextEditor = new UltraTextEditor();
        /// <summary>
        /// Shared by three amount columns: TimeAmount, ExpenseAmount and the detail Amount column.
        /// Its DataFilter takes its digit count from the culture's currency settings.
        /// </summary>
        private readonly UltraTextEditor _amountTextEditor = new UltraTextEditor();
        private readonly UltraTextEditor _unitsTextEditor = new UltraTextEditor();
        private readonly UltraTextEditor _unitPriceTextEditor = new UltraTextEditor();
        /// <summary>
        /// True only while a print preview is open. reviewGrid_AfterSortChange checks it so that
        /// sort events during preview do not queue a reload.
        /// </summary>
        private readonly DynamicallyBindable<bool> _isPrintPreviewingGrid = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// The menu items are created and wired here, and the grid handlers that
        /// InitializeComponent does not attach are added here too.
        /// </summary>
        public ReviewView()
        {
            // Must run first, because the lines below use reviewGrid and _tableLayoutPanel, which
            // are created here.
            InitializeComponent();

            contextMenu = new ContextMenu();
            approvedSelectedToolStripMenuItem = new MenuItem();
            postSelectedToolStripMenuItem = new MenuItem();
            toolStripSeparator1 = new MenuItem();
            unapproveSelectedToolStripMenuItem = new MenuItem();
            unpostSelectedToolStripMenuItem = new MenuItem();
            toolStripSeparator2 = new MenuItem();
            editSelectedEntriesStripMenuItem = new MenuItem();
            toolStripSeparator3 = new MenuItem();
            selectAllToolStripMenuItem = new MenuItem();
            deselectAllToolStripMenuItem = new MenuItem();
            toolStripSeparator4 = new MenuItem();
            printGridToolStripMenuItem = new MenuItem();
            // The order in AddRange sets the on-screen order, and each Index assigned below
            // repeats that item's position: 0 is approve and 11 is print.
            contextMenu.MenuItems.AddRange(new[]
                {
                    approvedSelectedToolStripMenuItem,
                    postSelectedToolStripMenuItem,
                    toolStripSeparator1,
                    unapproveSelectedToolStripMenuItem,
                    unpostSelectedToolStripMenuItem,
                    toolStripSeparator2,
                    editSelectedEntriesStripMenuItem,
                    toolStripSeparator3,
                    selectAllToolStripMenuItem,
                    deselectAllToolStripMenuItem,
                    toolStripSeparator4,
                    printGridToolStripMenuItem
                });

            approvedSelectedToolStripMenuItem.Index = 0;
            approvedSelectedToolStripMenuItem.Click += approvedSelectedToolStripMenuItem_Click;
            postSelectedToolStripMenuItem.Index = 1;
            postSelectedToolStripMenuItem.Click += postSelectedToolStripMenuItem_Click;
            toolStripSeparator1.Index = 2;
            // In WinForms a MenuItem whose Text is "-" is drawn as a separator line. The same
            // applies to the other three separators.
            toolStripSeparator1.Text = "-";
            unapproveSelectedToolStripMenuItem.Index = 3;
            unapproveSelectedToolStripMenuItem.Click += unapproveSelectedToolStripMenuItem_Click;
            unpostSelectedToolStripMenuItem.Index = 4;
            unpostSelectedToolStripMenuItem.Click += unpostSelectedToolStripMenuItem_Click;
            toolStripSeparator2.Index = 5;
            toolStripSeparator2.Text = "-";
            editSelectedEntriesStripMenuItem.Enabled = false;
            editSelectedEntriesStripMenuItem.Index = 6;
            editSelectedEntriesStripMenuItem.Click += editSelectedEntriesStripMenuItem_Click;
            toolStripSeparator3.Index = 7;
            toolStripSeparator3.Text = "-";
            selectAllToolStripMenuItem.Index = 8;
            selectAllToolStripMenuItem.Click += selectAllToolStripMenuItem_Click;
            deselectAllToolStripMenuItem.Index = 9;
            deselectAllToolStripMenuItem.Click += deselectAllToolStripMenuItem_Click;
            toolStripSeparator4.Index = 10;
            toolStripSeparator4.Text = "-";
            printGridToolStripMenuItem.Index = 11;
            printGridToolStripMenuItem.Click += printGridToolStripMenuItem_Click;

            // Attaches the context menu to the grid, then adds row initialization, layout,
            // selection and activation handlers on top of those wired in InitializeComponent.
            reviewGrid.ContextMenu = contextMenu;
            reviewGrid.InitializeRow += reviewGrid_InitializeRow;
            reviewGrid.InitializeLayout += reviewGrid_InitializeLayout;
            reviewGrid.AfterSelectChange += reviewGrid_AfterSelectChange;
            reviewGrid.AfterRowActivate += reviewGrid_AfterRowActivate;

            // Popup fires every time the menu opens, so enabled states always match the marks and
            // selection at that moment.
            contextMenu.Popup += contextMenu_Popup;
            // Moves the checkbox panel between rows of the table when the width changes; see
            // _tableLayoutPanel_Resize.
            _tableLayoutPanel.Resize += _tableLayoutPanel_Resize;
        }

        /// <summary>
        /// Runs when the result-limit panel reports a larger limit. It copies the panel's limit
        /// into the work item's LinkInfo and then reloads.
        /// </summary>
        private void _resultLimitIndicatorPanel_ResultLimitIncreased(object sender, EventArgs e)
        {
            // Presenter.WorkItem is cast directly, so a work item of any other type throws
            // InvalidCastException here.
            TimeAndExpenseWorkItem workItem = (TimeAndExpenseWorkItem)Presenter.WorkItem;
            workItem.LinkInfo.ReviewResultLimit = GridResultLimit;
            // The limit is stored first; Refresh(true) then reloads data with the current filter.
            Refresh(true);
        }

        /// <summary>
        /// Activating any row, including a child entry row, climbs to its top-level summary row, so
        /// the time recap always reflects the whole sheet for that staff member and date.
        /// </summary>
        private void reviewGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // ActiveRow is read without a null check, so this relies on the event firing only once
            // a row is active.
            UltraGridRow row = reviewGrid.ActiveRow;
            while (row.ParentRow != null)
            {
                row = row.ParentRow;
            }
            TimeEntry_SheetEntrySummaryModel sheetEntrySummaryModel = row.ListObject as TimeEntry_SheetEntrySummaryModel;
            // Skips models whose underlying DataRow is Detached, that is, no longer in a table,
            // and skips list objects that are not summary models.
            if (sheetEntrySummaryModel != null && sheetEntrySummaryModel.DataSourceRow.RowState != DataRowState.Detached)
            {
                _bottomInfoTabs.SetTimeRecapData(sheetEntrySummaryModel.StaffKey, sheetEntrySummaryModel.SheetDate);
            }
        }

        /// <summary>
        /// Gives the presenter both sets it needs: checkbox-marked summary rows for approve/post,
        /// and grid-highlighted detail rows for edit.
        /// </summary>
        private void contextMenu_Popup(object sender, EventArgs e)
        {
            Presenter.UpdateContextMenu(MarkedSheetEntrySummaryRows, SelectedSheetEntryRows);
        }

        private void reviewGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            SelectionChanged();
        }

        /// <summary>
        /// Tells the presenter the active detail row, but only when exactly one detail row is
        /// highlighted. Take(2) is enough to tell one from many without walking the whole
        /// selection. For example, three highlighted entries give two items, so null is passed; no
        /// highlighted detail rows also gives null.
        /// </summary>
        private void SelectionChanged()
        {
            List<TimeEntry_SheetEntryModel> selectedTimeRows = SelectedSheetEntryRows.Take(2).ToList();
            if (selectedTimeRows.Count == 1)
            {
                Presenter.InitializeActiveRow(selectedTimeRows[0]);
            }
            else
            {
                Presenter.InitializeActiveRow(null);
            }
        }

        /// <summary>
        /// Column setup for the summary band. A new array is built on each read. In each entry the
        /// first lambda sets only the header caption and the second sets activation, style or
        /// editor. reviewGrid_InitializeLayout and PerformTranslation both consume this list.
        /// </summary>
        private IEnumerable<ColumnConfiguration> SummaryRowColumnConfiguration
        {
            get
            {
                return new[]
                    {
                        new ColumnConfiguration("Selected", col =>
                                                                {
                                                                    col.Header.Caption =
                                                                        TimeAndExpenseEntryStrings.
                                                                            DisconnectedExportView_CheckboxColumnHeader;
                                                                }, col =>
                                                                       {
                                                                           // Selected is the only summary column set to
                                                                           // AllowEdit; all the others are ActivateOnly. Its
                                                                           // edits reach reviewGrid_CellChange.
                                                                           col.CellActivation = Activation.AllowEdit;
                                                                           // Descending is also set again on the band at the
                                                                           // end of reviewGrid_InitializeLayout, after the grid
                                                                           // settings are assigned.
                                                                           col.SortIndicator = SortIndicator.Descending;
                                                                       }),
                        new ColumnConfiguration("StaffId", col =>
                                                               {
                                                                   col.Header.Caption =
                                                                       GlossaryTerms.Instance.GetGlossaryTerm(
                                                                           CustomTerm.STAFF_TERM).Singular;
                                                               }, col => { col.CellActivation = Activation.ActivateOnly; }),
                        new ColumnConfiguration("SheetDate", col =>
                                                                 {
                                                                     col.Header.Caption =
                                                                         Formatter.CurrentUICulture.GetCaption(
                                                                             "Sheet_Entry",
                                                                             "sheet_date");
                                                                 }, col => { col.CellActivation = Activation.ActivateOnly; }),
                        new ColumnConfiguration("EntryCount", col =>
                                                                  {
                                                                      col.Header.Caption =
                                                                          TimeAndExpenseEntryStrings.ReviewView_EntriesColumnHeader;
                                                                  }, col => { col.CellActivation = Activation.ActivateOnly; }),
                        new ColumnConfiguration("CompTime", col =>
                                                                {
                                                                    col.Header.Caption =
                                                                        TimeAndExpenseEntryStrings.ReviewView_CompTimeColumnHeader
                                                                        ;
                                                                }, col =>
                                                                       {
                                                                           // Formats the value as implied-decimal hours, using
                                                                           // the scale of StaffBenefitEntryEntity.Hours. The
                                                                           // EditButton style gives the cell the button whose
                                                                           // click reviewGrid_ClickCellButton handles.
                                                                           // reviewGrid_InitializeRow then overrides activation
                                                                           // per row.
                                                                           col.SetColumnCalculator(
                                                                               ImpliedDecimalType.Hours, false,
                                                                               StaffBenefitEntryEntity.Hours.Scale,
                                                                               null, null);
                                                                           col.Style = ColumnStyle.EditButton;
                                                                           col.CellActivation = Activation.ActivateOnly;
                                                                       }),
                        new ColumnConfiguration("TotalHours", col =>
                                                                  {
                                                                      // The caption follows the user's time entry method
                                                                      // and is read each time the configuration is
                                                                      // applied. The detail Units column uses the same
                                                                      // switch.
                                                                      if (UserPreferences.Instance.TimeEntryMethod == TimeStyle.Minutes)
                                                                      {
                                                                          col.Header.Caption = TimeAndExpenseEntryStrings.ReviewView_TotalMinutesColumnHeader;
                                                                      }
                                                                      else
                                                                      {
                                                                          col.Header.Caption = TimeAndExpenseEntryStrings.ReviewView_TotalHoursColumnHeader;
                                                                      }                   
                                                                  }, col =>
                                                                      {
                                                                          // Uses the hours editor, whose data filter is built
                                                                          // with true as its third argument, unlike the units
                                                                          // editor.
                                                                          col.EditorComponent = _hoursTextEditor;
                                                                          col.CellAppearance.TextHAlign = HAlign.Right;
                                                                          col.CellActivation = Activation.ActivateOnly;
                                                                      }
                        ),
                        new ColumnConfiguration("TotalUnits", col =>
                                                                  {
                                                                      col.Header.Caption =
                                                                          TimeAndExpenseEntryStrings.
                                                                              ReviewView_TotalUnitsColumnHeader;
                                                                  }, col =>
                                                                         {
                                                                             col.EditorComponent = _unitsTextEditor;
                                                                             col.CellAppearance.TextHAlign =
                                                                                 HAlign.Right;
                                                                             col.CellActivation = Activation.ActivateOnly;
                                                                         }),
                        new ColumnConfiguration("TimeAmount", col =>
                                                                  {
                                                                      col.Header.Caption =
                                                                          TimeAndExpenseEntryStrings.
                                                                              ReviewView_TimeAmountColumnHeader;
                                                                  }, col =>
                                                                         {
                                                                             col.EditorComponent = _amountTextEditor;
                                                                             col.CellAppearance.TextHAlign =
                                                                                 HAlign.Right;
                                                                             col.CellActivation = Activation.ActivateOnly;
                                                                         }),
                        new ColumnConfiguration("ExpenseAmount", col =>
                                                                     {
                                                                         col.Header.Caption =
                                                                             TimeAndExpenseEntryStrings.
                                                                                 ReviewView_ExpenseAmountColumnHeader;
                                                                     }, col =>
                                                                            {
                                                                                col.EditorComponent = _amountTextEditor
                                                                                    ;
                                                                                col.CellAppearance.TextHAlign =
                                                                                    HAlign.Right;
                                                                                col.CellActivation = Activation.ActivateOnly;
                                                                            }),
                        new ColumnConfiguration("Approved", col =>
                                                                {
                                                                    col.Header.Caption =
                                                                        TimeAndExpenseEntryStrings.
                                                                            ReviewView_ApprovedColumnHeader;
                                                                }, col => { col.CellActivation = Activation.ActivateOnly; }),
                        new ColumnConfiguration("Posted", col =>
                                                              {
                                                                  col.Header.Caption =
                                                                      TimeAndExpenseEntryStrings.
                                                                          ReviewView_PostedColumnHeader;
                                                              }, col => { col.CellActivation = Activation.ActivateOnly; })
                    };
            }
        }

        /// <summary>
        /// Column setup for the detail band, in the same two-lambda form as the summary band. ID
        /// columns are fixed at width 70. The four description columns start hidden or shown
        /// according to UserPreferences at the moment this list is applied, and the Hide*
        /// properties can toggle them later.
        /// </summary>
        private IEnumerable<ColumnConfiguration> SheetEntryRowColumnConfiguration
        {
            get
            {
                return new[]
                    {
                        new ColumnConfiguration("ClientID", col =>
                                                                {
                                                                    col.Header.Caption =
                                                                        GlossaryTerms.Instance.GetGlossaryTerm(
                                                                            CustomTerm.CLIENT_TERM).Singular;
                                                                }, col =>
                                                                       {
                                                                           col.CellActivation =
                                                                               Activation.ActivateOnly;
                                                                           col.Width = 70;
                                                                       }),
                        new ColumnConfiguration("GalsaVelscription", col =>
                                                                         {
                                                                             col.Header.Caption = StringFormatter.Format(
                                                                                 TimeAndExpenseEntryStrings.
                                                                                     ReviewView_GalsaVelscriptionColumnHeader,
                                                                                 GlossaryTerms.Instance.GetGlossaryTerm(
                                                                                     CustomTerm.CLIENT_TERM).Singular)
                                                                                 ;
                                                                         }, col =>
                                                                                {
                                                                                    col.CellActivation =
                                                                                        Activation.ActivateOnly;
                                                                                    // Hidden when the user's preference says so. The
                                                                                    // HideGalsaVelscription property sets the same flag
                                                                                    // afterwards.
                                                                                    col.Hidden =
                                                                                        UserPreferences.Instance.
                                                                                            EntryGalsaVelscriptionHide;
                                                                                }),
                        new ColumnConfiguration("EngagementID", col =>
                                                                    {
                                                                        col.Header.Caption =
                                                                            GlossaryTerms.Instance.
                                                                                GetGlossaryTerm(
                                                                                    CustomTerm.ENGAGEMENT_TERM).
                                                                                Singular;
                                                                    }, col =>
                                                                           {
                                                                               col.CellActivation = Activation.ActivateOnly;
                                                                           }),
                        new ColumnConfiguration("EngagementDescription", col =>
                                                                             {
                                                                                 col.Header.Caption =
                                                                                     StringFormatter.Format(
                                                                                         TimeAndExpenseEntryStrings.
                                                                                             ReviewView_EngagementDescriptionColumnHeader,
                                                                                         GlossaryTerms.Instance.
                                                                                             GetGlossaryTerm(
                                                                                                 CustomTerm.
                                                                                                     ENGAGEMENT_TERM).
                                                                                             Singular);
                                                                             }, col =>
                                                                                    {
                                                                                        col.CellActivation =
                                                                                            Activation.ActivateOnly;
                                                                                        col.Hidden =
                                                                                            UserPreferences.Instance.
                                                                                                EntryEngagementDescriptionHide;
                                                                                    }),
                        new ColumnConfiguration("ProjectID", col =>
                                                                 {
                                                                     col.Header.Caption =
                                                                         GlossaryTerms.Instance.GetGlossaryTerm(
                                                                             CustomTerm.PROJECT_TERM).Singular;
                                                                 }, col =>
                                                                        {
                                                                            col.CellActivation = Activation.ActivateOnly;
                                                                            col.Width = 70;
                                                                        }),
                        new ColumnConfiguration("ProjectDescription", col =>
                                                                          {
                                                                              col.Header.Caption =
                                                                                  StringFormatter.Format(
                                                                                      TimeAndExpenseEntryStrings.
                                                                                          ReviewView_ProjectDescriptionColumnHeader,
                                                                                      GlossaryTerms.Instance.
                                                                                          GetGlossaryTerm(
                                                                                              CustomTerm.PROJECT_TERM
                                                                                              ).Singular);
                                                                          }, col =>
                                                                                 {
                                                                                     col.CellActivation =
                                                                                         Activation.ActivateOnly;
                                                                                     col.Hidden =
                                                                                         UserPreferences.Instance.
                                                                                             EntryProjectDescriptionHide;
                                                                                 }),
                        new ColumnConfiguration("ActivityID", col =>
                                                                  {
                                                                      col.Header.Caption =
                                                                          GlossaryTerms.Instance.GetGlossaryTerm(
                                                                              CustomTerm.ACTIVITY_TERM).Singular;
                                                                  }, col =>
                                                                         {
                                                                             col.CellActivation = Activation.ActivateOnly;
                                                                             col.Width = 70;
                                                                         }),
                        new ColumnConfiguration("ActivityDescription", col =>
                                                                           {
                                                                               col.Header.Caption =
                                                                                   StringFormatter.Format(
                                                                                       TimeAndExpenseEntryStrings.
                                                                                           ReviewView_ActivityDescriptionColumnHeader,
                                                                                       GlossaryTerms.Instance.
                                                                                           GetGlossaryTerm(
                                                                                               CustomTerm.ACTIVITY_TERM)
                                                                                           .Singular);
                                                                           }, col =>
                                                                                  {
                                                                                      col.CellActivation =
                                                                                          Activation.ActivateOnly;
                                                                                      col.Hidden =
                                                                                          UserPreferences.Instance.
                                                                                              EntryActivityDescriptionHide;
                                                                                  }),
                        new ColumnConfiguration("EntryDate", col =>
                                                                 {
                                                                     col.Header.Caption =
                                                                         Formatter.CurrentUICulture.GetCaption(
                                                                             "Sheet_Entry",
                                                                             "entry_date");
                                                                 }, col =>
                                                                        {
                                                                            col.CellActivation = Activation.ActivateOnly;
                                                                            col.Width = 70;
                                                                        }),
                        new ColumnConfiguration("BillingRateTypeDescription", col =>
                                                                                  {
                                                                                      col.Header.Caption =
                                                                                          TimeAndExpenseEntryStrings.
                                                                                              TimeExpenseEntrySmartGridBase_TimeEntryRatesColumnHeader
                                                                                          ;
                                                                                  }, col =>
                                                                                         {
                                                                                             col.CellActivation =
                                                                                                 Activation.ActivateOnly;
                                                                                         }),
                        new ColumnConfiguration("Units", col =>
                                                             {
                                                                 // The same minutes-or-hours caption choice as the
                                                                 // summary TotalHours column.
                                                                 if (UserPreferences.Instance.TimeEntryMethod ==
                                                                     TimeStyle.Minutes)
                                                                 {
                                                                     col.Header.Caption =
                                                                         TimeAndExpenseEntryStrings.
                                                                             DisconnectedImportView_MinutesUnitsColumnHeader;
                                                                 }
                                                                 else
                                                                 {
                                                                     col.Header.Caption =
                                                                         TimeAndExpenseEntryStrings.
                                                                             DisconnectedExportView_HoursUnitsColumnHeader;
                                                                 }
                                                             }, col =>
                                                                    {
                                                                        col.CellActivation = Activation.ActivateOnly;
                                                                        // Shares _hoursTextEditor, and so its data filter,
                                                                        // with the summary TotalHours column.
                                                                        col.EditorComponent = _hoursTextEditor;                
                                                                    }),
                        new ColumnConfiguration("UnitPrice", col =>
                                                                 {
                                                                     col.Header.Caption =
                                                                         TimeAndExpenseEntryStrings.
                                                                             ExpenseEntryGrid_UnitPriceColumnHeader;
                                                                 }, col =>
                                                                        {
                                                                            col.CellActivation = Activation.ActivateOnly;
                                                                            // The unit-price editor gets a
                                                                            // TimeEntryUnitPriceDataFilter using the scale of
                                                                            // the UnitPrice column descriptor.
                                                                            col.EditorComponent = _unitPriceTextEditor;
                                                                        }),
                        new ColumnConfiguration("Amount", col =>
                                                              {
                                                                  col.Header.Caption =
                                                                      TimeAndExpenseEntryStrings.
                                                                          DisconnectedExportView_AmountColumnHeader;
                                                              }, col =>
                                                                     {
                                                                         col.CellActivation = Activation.ActivateOnly;
                                                                         col.EditorComponent = _amountTextEditor;
                                                                     }),
                        new ColumnConfiguration("Comment", col =>
                                                               {
                                                                   col.Header.Caption =
                                                                       TimeAndExpenseEntryStrings.
                                                                           DisconnectedExportView_CommentColumnHeader;
                                                               }, col => { col.CellActivation = Activation.ActivateOnly; })
                        ,
                        new ColumnConfiguration("BillerNote", col =>
                                                                  {
                                                                      col.Header.Caption =
                                                                          TimeAndExpenseEntryStrings.
                                                                              DisconnectedExportView_BillerNoteColumnHeader;
                                                                  }, col => { col.CellActivation = Activation.ActivateOnly; })
                        ,
                        new ColumnConfiguration("ApprovedStaffId", col =>
                                                                       {
                                                                           col.Header.Caption =
                                                                               Formatter.CurrentUICulture.GetCaption(
                                                                                   "Sheet_Entry",
                                                                                   "approved__staff_KEY");
                                                                       }, col => { col.CellActivation = Activation.ActivateOnly; }),
                        new ColumnConfiguration("PostedStaffId", col =>
                                                                     {
                                                                         col.Header.Caption =
                                                                             Formatter.CurrentUICulture.GetCaption(
                                                                                 "Sheet_Entry",
                                                                                 "posted__staff_KEY");
                                                                     }, col => { col.CellActivation = Activation.ActivateOnly; })
                    };
            }
        }

        /// <summary>
        /// Rebuilds the grid's look and both bands whenever the grid lays out a new binding.
        /// Nothing runs in design mode, where there is no presenter or bound data.
        /// </summary>
        private void reviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // Cleared here; a new CommonGridSettings is assigned only after every band and column
            // has been configured below.
            reviewGrid.GridSettings = null;

            // These override the values set in InitializeComponent: a Control back color instead
            // of Window, and default borders instead of dotted ones.
            reviewGrid.DisplayLayout.Appearance.BackColor = SystemColors.Control;
            reviewGrid.DisplayLayout.Appearance.BorderColor = SystemColors.InactiveCaption;
            reviewGrid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Default;
            reviewGrid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Default;
            reviewGrid.DisplayLayout.Appearance.BorderColor = SystemColors.ControlDark;

            // The summary band is keyed by its model's type name and the detail band by the list
            // property's name. The other members of this class look the bands up by the same two
            // keys.
            UltraGridBand band = e.Layout.Bands[typeof(TimeEntry_SheetEntrySummaryModel).Name];
            // ExternalSortMulti tells the grid to show sort indicators without reordering rows
            // itself. reviewGrid_AfterSortChange reloads the data instead, and the SortedColumns
            // property exposes the chosen columns.
            band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

            // In the detail band a click selects the whole row and drag or Shift/Ctrl extends the
            // selection, while cells and columns cannot be selected. These row selections are what
            // SelectedSheetEntryRows reads.
            UltraGridBand detailBand = e.Layout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)];
            detailBand.Override.AllowColSizing = AllowColSizing.Free;
            detailBand.Override.CellClickAction = CellClickAction.RowSelect;
            detailBand.Override.SelectTypeCell = SelectType.None;
            detailBand.Override.SelectTypeCol = SelectType.None;
            detailBand.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;

            // Hours and units both use the scale of the Units column descriptor and differ only in
            // the third flag passed to the filter.
            _hoursTextEditor.DataFilter = new TimeImpliedDecimalDataFilter(SheetEntryEntity.UnitsColumnDescriptor.Scale,
                                                                           NumberStyle.Number, true, null);
            _unitsTextEditor.DataFilter = new TimeImpliedDecimalDataFilter(SheetEntryEntity.UnitsColumnDescriptor.Scale
                                                                           , NumberStyle.Number, false, null);
            _unitPriceTextEditor.DataFilter =
                new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
            // Amounts use the culture's currency digit count, for example 2 under en-US, so the
            // amount editor displays two decimal places there.
            _amountTextEditor.DataFilter = new TimeImpliedDecimalDataFilter(
                Formatter.CurrentCulture.NumberFormat.CurrencyDecimalDigits, NumberStyle.Number, false,
                null);
            // The summary band gets no extra per-column callback.
            GridEffects.InitializeLayout(band, SummaryRowColumnConfiguration, null);
            // For each column passed to this callback, the key is looked up among the presenter's
            // custom-field query columns. A visible match gets its hidden and tab-stop state from
            // the user's preference row for that custom field key. A key with no match, or a match
            // marked Invisible, is hidden.
            GridEffects.InitializeLayout(detailBand, SheetEntryRowColumnConfiguration, col =>
                                                                                          {
                                                                                              CustomFieldValueColumn queryColumn = Presenter.
                                                                                                  CustomFieldValueQueryReference
                                                                    .Columns[col.Key, false];
                                                                                              if (queryColumn != null &&
                                                                                                  !queryColumn.Invisible)
                                                                                              {
                                                                                                  UserPreferenceCustomField
                                                                                                          customField =
                                                                                                              UserPreferences
                                                                                                      .Instance
                                                                                                      .GetCustomFieldDataRow
                                                                                                      (queryColumn.
                                                                                                              CustomFieldRow
                                                                                                              .Field
                                                                                                              <int>(
                                                                                                                  CustomFieldEntity
                                                                                                                      .
                                                                                                                      CustomFieldKey))
                                                                                                      ;
                                                                                                  TimeExpenseEntrySmartGridBase.
                                                                                                      UpdateCustomFieldColumnHiddenAndTabStop(
                                                                                                          queryColumn,
                                                                                                          col,
                                                                                                          customField,
                                                                                                          true);
                                                                                              }
                                                                                              else
                                                                                              {
                                                                                                  col.Hidden = true;
                                                                                              }
                                                                                          });

            GridEffects.ApplyBooleanCheckImageColumnEffect(detailBand);

            // Re-attaches persisted grid settings under GridSettingsKey, now that the layout has
            // been built.
            reviewGrid.GridSettings = new CommonGridSettings(GridSettingsKey);

            // Set again after the settings object is assigned, so the Selected column ends the
            // layout showing a descending indicator.
            band.Columns["Selected"].SortIndicator = SortIndicator.Descending;

        }

        /// <summary>
        /// Static handler, run for each row the grid initializes. Only rows in the summary band are
        /// touched, and a list object in that band that is not a summary model throws
        /// ArgumentException.
        /// </summary>
        private static void reviewGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.ListObject != null && e.Row.Band.Key == typeof(TimeEntry_SheetEntrySummaryModel).Name)
            {
                TimeEntry_SheetEntrySummaryModel sheetEntrySummaryModel = e.Row.ListObject as TimeEntry_SheetEntrySummaryModel;
                if (sheetEntrySummaryModel == null)
                {
                    throw new ArgumentException("Row must be of type TimeEntry_SheetEntrySummaryModel");
                }

                // Comp time that is not active disables the CompTime cell, and with it the cell
                // button. Active comp time leaves the cell activatable but not editable.
                if (sheetEntrySummaryModel.CompTimeActive)
                {
                    e.Row.Cells["CompTime"].Activation = Activation.ActivateOnly;
                }
                else
                {
                    e.Row.Cells["CompTime"].Activation = Activation.Disabled;
                }

                // Hides this row's TimeAmount cell unless the current user holds the WIP amount
                // view privilege. The check is evaluated again for every row as it initializes.
                e.Row.Cells["TimeAmount"].Hidden = !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View);
            }
        }

        /// <summary>
        /// Top-level rows whose Selected checkbox flag is set, as distinct from rows highlighted in
        /// the grid. The query is lazy, so each enumeration reads the current flags; non-summary
        /// list objects are skipped.
        /// </summary>
        private IEnumerable<TimeEntry_SheetEntrySummaryModel> MarkedSheetEntrySummaryRows =>
            reviewGrid.DisplayLayout.Rows.Select(
                ultraGridRow => ultraGridRow.ListObject as TimeEntry_SheetEntrySummaryModel)
                .Where(sheetEntrySummaryModel => sheetEntrySummaryModel != null && sheetEntrySummaryModel.Selected)
                .Select(sheetEntrySummaryModel => sheetEntrySummaryModel);

        /// <summary>
        /// Grid-highlighted rows that belong to the detail band. Highlighted summary rows are
        /// ignored. The query is lazy and casts with a hard cast, so a detail list object of
        /// another type throws when enumerated.
        /// </summary>
        private IEnumerable<TimeEntry_SheetEntryModel> SelectedSheetEntryRows
        {
            get
            {
                UltraGridBand detailsBand = reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)];
                return
                    reviewGrid.Selected.Rows.Cast<UltraGridRow>()
                        .Where(selectedRow => selectedRow.Band == detailsBand)
                        .Select(selectedRow => (TimeEntry_SheetEntryModel)selectedRow.ListObject);
            }
        }

        /// <summary>
        /// On first load, refreshes the filter line, loads the "Sheet_Entry" filter definitions
        /// with settings stored under the grid's key, subscribes to preference changes, and binds
        /// the first data set. It then marks the view initialized.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _filterSingleLine.RefreshFilter();

            _filterSingleLine.LoadFilter(new LoadFilterArgs
                                             {
                                                 FilterListName = "Sheet_Entry",
                                                 ApplyFilterEventHandler = FilterSingleLine_ApplyFilter
                                                 ,
                                                 FilterSettings = new CommonFilterSettings(GridSettingsKey)
                                             });


            // Removing before adding keeps exactly one subscription if OnLoad runs more than once.
            // Dispose removes it again.
            UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
            UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;

            // Loads with the filter line's current filter. FilterSingleLine_ApplyFilter handles
            // later filter applications.
            DataSource = Presenter.LoadSheetEntryData(_filterSingleLine.CurrentFilter);
            IsInitialized = true;
        }

        /// <summary>
        /// The first call binds fresh data. Later calls go through Refresh(true), which also
        /// refreshes the filter line, repaints and re-syncs the active row with the presenter.
        /// </summary>
        public void InitializeData()
        {
            _filterSingleLine.RefreshFilter();
            if (!_initialDataLoaded)
            {
                DataSource = Presenter.LoadSheetEntryData(_filterSingleLine.CurrentFilter);

                _initialDataLoaded = true;
            }
            else
            {
                Refresh(true);
            }
        }

        /// <summary>
        /// Moves keyboard focus into the grid, and only if focus actually arrived and there are
        /// rows, activates the first one. The PrevCell/NextCell step runs with SelectChange events
        /// turned off, so it does not reach SelectionChanged. The finally block turns them back on
        /// even if an action throws, and NextRow then runs with events enabled.
        /// </summary>
        public void SetFocusToFirstRecord()
        {
            reviewGrid.Select();
            reviewGrid.Focus();
            if (reviewGrid.Focused && reviewGrid.Rows.Count > 0)
            {
                reviewGrid.SuspendLayout();
                reviewGrid.Rows[0].Activate();
                try
                {
                    reviewGrid.EventManager.SetEnabled(GridEventIds.SelectChange, false);
                    reviewGrid.PerformAction(UltraGridAction.PrevCell);
                    reviewGrid.PerformAction(UltraGridAction.NextCell);
                }
                finally
                {
                    reviewGrid.EventManager.SetEnabled(GridEventIds.SelectChange, true);
                }
                reviewGrid.PerformAction(UltraGridAction.NextRow);
                reviewGrid.ResumeLayout();
            }
        }

        /// <summary>
        /// The getter returns null if the binding source holds anything other than a summary
        /// BindingList.
        /// </summary>
        private BindingList<TimeEntry_SheetEntrySummaryModel> DataSource
        {
            get { return (bindingSource.DataSource as BindingList<TimeEntry_SheetEntrySummaryModel>); }
            set
            {
                // The grid's source is cleared before the list is swapped and set back afterwards,
                // so the grid binds afresh to the new list. InitializeView runs last, once the new
                // rows are in place.
                reviewGrid.DataSource = null;
                bindingSource.DataSource = value;
                reviewGrid.DataSource = bindingSource;
                Presenter.InitializeView();
            }
        }

        /// <summary>
        /// The setter checks that the band and column exist, so it can run before any data is
        /// bound. Passing true also shows the projects box, but passing false never hides it. The
        /// getter has no existence check and returns false in design mode.
        /// </summary>
        public bool ProjectVisible
        {
            set
            {
                if (reviewGrid.DisplayLayout.Bands.Exists("SheetEntryBindingList") &&
                    reviewGrid.DisplayLayout.Bands["SheetEntryBindingList"].Columns.Exists("ProjectID"))
                {
                    reviewGrid.DisplayLayout.Bands["SheetEntryBindingList"].
                        Columns["ProjectID"].Hidden = !value;
                }

                if (value)
                {
                    _infoPanel.ShowProjectsBox();
                }
            }
            get
            {
                if (DesignMode)
                {
                    return false;
                }

                return !reviewGrid.DisplayLayout.Bands["SheetEntryBindingList"].Columns["ProjectID"].Hidden;
            }
        }

        /// <summary>
        /// Read at the moment the *State setters run, so change these before setting the states.
        /// Changing them later does not update controls already enabled.
        /// </summary>
        public bool AllowPost { get; set; }

        public bool AllowApprove { get; set; }

        public bool LinksTabVisible
        {
            get => _bottomInfoTabs.LinksTabCanBeVisible;
            set => _bottomInfoTabs.LinksTabCanBeVisible = value;
        }

        public bool CustomFieldsTabVisible
        {
            get => _bottomInfoTabs.CustomFieldsTabCanBeVisible;
            set => _bottomInfoTabs.CustomFieldsTabCanBeVisible = value;
        }

        public bool TimeRecapTabVisible
        {
            get => _bottomInfoTabs.TimeRecapTabCanBeVisible;
            set => _bottomInfoTabs.TimeRecapTabCanBeVisible = value;
        }

        /// <summary>
        /// Read by the ResultLimitIncreased handler and stored in the work item before a reload.
        /// </summary>
        public int GridResultLimit => _resultLimitIndicatorPanel.ResultLimit;

        /// <summary>
        /// Setting a different value raises the checkbox's CheckedChanged event, which reloads the
        /// grid.
        /// </summary>
        public bool UnapprovedOnly
        {
            get { return unapprovedOnlyCheckBox.Checked; }
            set { unapprovedOnlyCheckBox.Checked = value; }
        }

        public bool UnpostedOnly
        {
            get { return unpostedOnlyCheckBox.Checked; }
            set { unpostedOnlyCheckBox.Checked = value; }
        }

        public ReviewPresenter Presenter { get; set; }

        /// <summary>
        /// Backs the edit menu item only; it has no permission gate.
        /// </summary>
        public bool EditSelectedEntriesState
        {
            get { return editSelectedEntriesStripMenuItem.Enabled; }
            set { editSelectedEntriesStripMenuItem.Enabled = value; }
        }

        /// <summary>
        /// The stored state is value AND AllowApprove, so the getter can return false right after
        /// true was set. For example, with AllowApprove false, setting true leaves both the button
        /// and the menu item disabled.
        /// </summary>
        public bool ApproveSelectedState
        {
            get { return approveSelectedButton.Enabled; }
            set
            {
                approveSelectedButton.Enabled = value && AllowApprove;
                approvedSelectedToolStripMenuItem.Enabled = value && AllowApprove;
            }
        }

        /// <summary>
        /// The same gating as approve, but against AllowPost, applied to both the button and the
        /// menu item.
        /// </summary>
        public bool PostSelectedState
        {
            get { return postSelectedButton.Enabled; }
            set
            {
                postSelectedButton.Enabled = value && AllowPost;
                postSelectedToolStripMenuItem.Enabled = value && AllowPost;
            }
        }

        /// <summary>
        /// Gated by AllowApprove and affects only the menu item, since there is no unapprove
        /// button.
        /// </summary>
        public bool UnapproveSelectedState
        {
            get { return unapproveSelectedToolStripMenuItem.Enabled; }
            set { unapproveSelectedToolStripMenuItem.Enabled = value && AllowApprove; }
        }

        /// <summary>
        /// Gated by AllowPost and affects only the menu item.
        /// </summary>
        public bool UnpostSelectedState
        {
            get { return unpostSelectedToolStripMenuItem.Enabled; }
            set { unpostSelectedToolStripMenuItem.Enabled = value && AllowPost; }
        }

        /// <summary>
        /// This property and the description properties below it pass straight through to the info
        /// panel.
        /// </summary>
        public string GalsaVelscription
        {
            get => _infoPanel.GalsaVelscription;
            set => _infoPanel.GalsaVelscription = value;
        }

        public string EngagementDescription
        {
            get => _infoPanel.EngagementDescription;
            set => _infoPanel.EngagementDescription = value;
        }

        public string ActivityDescription
        {
            get => _infoPanel.ActivityDescription;
            set => _infoPanel.ActivityDescription = value;
        }

        public string ProjectDescription
        {
            get => _infoPanel.ProjectDescription;
            set => _infoPanel.ProjectDescription = value;
        }

        public string StaffDescription
        {
            get => _infoPanel.StaffDescription;
            set => _infoPanel.StaffDescription = value;
        }

        /// <summary>
        /// Unlike ProjectVisible, these Hide* properties index the detail band and column directly,
        /// so they need the grid to be bound with that column present.
        /// </summary>
        public virtual bool HideGalsaVelscription
        {
            get { return (reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].Columns["GalsaVelscription"].Hidden); }
            set
            {
                reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].
                    Columns["GalsaVelscription"].Hidden = value;
            }
        }

        /// <summary>
        /// Shows or hides the CompTime column on the summary band. Per-row enabling is set
        /// separately in reviewGrid_InitializeRow.
        /// </summary>
        public virtual bool CompTimeVisible
        {
            get
            {
                var uiBand = reviewGrid.DisplayLayout.Bands[typeof(TimeEntry_SheetEntrySummaryModel).Name];
                return !uiBand.Columns["CompTime"].Hidden;
            }
            set
            {
                var uiBand = reviewGrid.DisplayLayout.Bands[typeof(TimeEntry_SheetEntrySummaryModel).Name];
                uiBand.Columns["CompTime"].Hidden = !value;
            }
        }

        public virtual bool HideEngagementDescription
        {
            get { return (reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].Columns["EngagementDescription"].Hidden); }
            set
            {
                reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].
                    Columns["EngagementDescription"].Hidden = value;
            }
        }

        public virtual bool HideActivityDescription
        {
            get { return (reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].Columns["ActivityDescription"].Hidden); }
            set
            {
                reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].
                    Columns["ActivityDescription"].Hidden = value;
            }
        }

        public virtual bool HideProjectDescription
        {
            get { return (reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].Columns["ProjectDescription"].Hidden); }
            set
            {
                reviewGrid.DisplayLayout.Bands[nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)].
                    Columns["ProjectDescription"].Hidden = value;
            }
        }

        /// <summary>
        /// Loads with the filter carried in the event args rather than the filter line's
        /// CurrentFilter, under a wait cursor.
        /// </summary>
        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                DataSource = Presenter.LoadSheetEntryData(e);
            }
        }

        /// <summary>
        /// Rebinds with the current filter whenever the checkbox changes, including changes made
        /// through the UnapprovedOnly setter.
        /// </summary>
        private void unapprovedOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                DataSource = Presenter.LoadSheetEntryData(_filterSingleLine.CurrentFilter);
            }
        }

        private void unpostedOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                DataSource = Presenter.LoadSheetEntryData(_filterSingleLine.CurrentFilter);
            }
        }

        /// <summary>
        /// The four actions differ only in the two flags passed to UpdateSelectedEntries: post
        /// passes (true, true), approve (true, null), unapprove (false, false) and unpost (null,
        /// false). Each then recomputes enabled states from the marked rows and repaints the grid.
        /// The context-menu handlers below repeat the button ones.
        /// </summary>
        private void postSelectedButton_Click(object sender, EventArgs e)
        {
            // Works on checkbox-marked summary rows in grid order, not on highlighted detail rows.
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), true, true);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        private void approveSelectedButton_Click(object sender, EventArgs e)
        {
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), true, null);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        /// <summary>
        /// Passes the keys of the highlighted detail rows to the presenter. Only when it returns
        /// true does the view reload, keeping marks and expansion.
        /// </summary>
        private void editSelectedEntriesStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Presenter.EditSelectedEntries(SelectedSheetEntryRows.Select(model => model.SheetEntryKEY)))
            {
                Refresh(true, true);
            }
        }

        /// <summary>
        /// Ignores preference changes while the view is hidden. When it is visible, it reloads and
        /// keeps marks and expansion.
        /// </summary>
        private void Instance_UserPreferencesChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                Refresh(true, true);
            }
        }

        /// <summary>
        /// Only edits to the Selected checkbox matter here.
        /// </summary>
        private void reviewGrid_CellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == "Selected")
            {
                // UpdateData commits the in-progress checkbox edit to the model before
                // MarkedSheetEntrySummaryRows reads the Selected flags; without it the presenter
                // would see the previous value.
                reviewGrid.UpdateData();
                Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            }
        }

        private void approvedSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), true, null);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        private void postSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), true, true);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        private void unapproveSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), false, false);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        private void unpostSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.UpdateSelectedEntries(GetSortedSelectedRows(), null, false);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
        }

        /// <summary>
        /// Marks every summary row in the bound list, refreshes enabled states, repaints and
        /// returns focus to the first record. Deselect all does the same with false.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.ModifySelectState(DataSource, true);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
            SetFocusToFirstRecord();
        }

        private void deselectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter.ModifySelectState(DataSource, false);
            Presenter.UpdateApprovedPostedEnabled(MarkedSheetEntrySummaryRows);
            reviewGrid.Refresh();
            SetFocusToFirstRecord();
        }

        /// <summary>
        /// The flag is held true for the preview's duration, so any sort change raised while
        /// printing does not queue a reload.
        /// </summary>
        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (_isPrintPreviewingGrid.BoundTo(true))
            {
                reviewGrid.PrintPreviewSafely();
            }
        }

        /// <summary>
        /// Reloads while keeping which summary rows were marked and expanded. Without
        /// preserveGridView it is a plain Refresh(reloadData).
        /// </summary>
        public void Refresh(bool reloadData, bool preserveGridView)
        {
            if (!preserveGridView)
            {
                Refresh(reloadData);
                return;
            }
            // Maps (staff key, sheet date) to a bit set: 1 means marked and 2 means expanded, so a
            // row that is both is stored as 3. Rows with neither are not stored. A composite key
            // is used because a reload creates new row objects. If two rows share a key, the later
            // row's state wins.
            var groupsGridState = new Dictionary<Tuple<int, DateTime>, int>();
            // BeginUpdate suspends grid painting across the reload and restore. EndUpdate sits in
            // finally so painting resumes even if something throws.
            reviewGrid.BeginUpdate();
            try
            {
                foreach (UltraGridRow ultraGridRow in reviewGrid.DisplayLayout.Rows)
                {
                    // The hard cast and StaffKey.Value both throw if a top-level row is not a
                    // summary model or has no staff key.
                    var row = (TimeEntry_SheetEntrySummaryModel) ultraGridRow.ListObject;
                    var state = (row.Selected ? 1 : 0) + (ultraGridRow.IsExpanded ? 2 : 0);
                    if (state != 0)
                    {
                        groupsGridState[new Tuple<int, DateTime>(row.StaffKey.Value, row.SheetDate)] = state;
                    }
                }
                // With reloadData false the same row objects remain, and the loop below simply
                // re-applies their state.
                Refresh(reloadData);
                foreach (UltraGridRow ultraGridRow in reviewGrid.DisplayLayout.Rows)
                {
                    var row = (TimeEntry_SheetEntrySummaryModel) ultraGridRow.ListObject;
                    var key = new Tuple<int, DateTime>(row.StaffKey.Value, row.SheetDate);
                    if (groupsGridState.TryGetValue(key, out var state))
                    {
                        // A saved 1-bit re-marks the row; a row not marked before is left as the
                        // reload returned it.
                        if ((state & 1) == 1)
                        {
                            row.Selected = true;
                        }
                        if ((state & 2) == 2)
                        {
                            // ExpandAll opens the row and all of its descendants, which raises
                            // BeforeRowExpanded and so RowExpanding.
                            ultraGridRow.ExpandAll();
                        }
                    }
                }
            }
            finally
            {
                reviewGrid.EndUpdate();
            }
        }

        /// <summary>
        /// When reloadData is true, it rebinds from the current filter under a wait cursor. It
        /// always refreshes the filter line, repaints the control and re-syncs the presenter's
        /// active row with the current grid selection.
        /// </summary>
        public void Refresh(bool reloadData)
        {
            if (reloadData)
            {
                using (new TemporaryWaitCursor())
                {
                    DataSource = Presenter.LoadSheetEntryData(_filterSingleLine.CurrentFilter);
                }
            }

            _filterSingleLine.RefreshFilter();

            // The parameterless Refresh is the control's own repaint, not one of the overloads
            // above.
            Refresh();
            SelectionChanged();
        }

        /// <summary>
        /// A search restriction on the sheet entry key, built from the filter line's current filter
        /// through the current data service.
        /// </summary>
        public Expression FilterLineExpression =>
            FilterTools.BuildSearchFilterRestriction(ServiceManager.CurrentDataService, Fields.SheetEntryKey, _filterSingleLine.CurrentFilter);

        /// <summary>
        /// The summary band's sorted columns. Because the grid sorts externally, the sort order has
        /// to be taken from here.
        /// </summary>
        public SortedColumnsCollection SortedColumns => reviewGrid.DisplayLayout.Bands[typeof(TimeEntry_SheetEntrySummaryModel).Name].SortedColumns;

        public int? BottomTabsSheetEntryKey
        {
            get { return _bottomInfoTabs.SheetEntryKey; }
            set { _bottomInfoTabs.SheetEntryKey = value; }
        }

        public DataSet BottomTabsDataSet
        {
            get { return _bottomInfoTabs.DataSet; }
            set { _bottomInfoTabs.DataSet = value; }
        }

        /// <summary>
        /// Set true only at the end of OnLoad.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// When the panel is too narrow to fit the filter line's minimum width, both checkboxes and
        /// 10 pixels, the checkbox panel drops one row below the filter, into column 1 of row 1.
        /// Otherwise it sits beside the filter. With the sizes set in InitializeComponent the
        /// threshold is 640 + 15 + 15 + 10 = 680, so a width of 708 keeps one row and 670 wraps.
        /// </summary>
        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                var currentCellPosition = _tableLayoutPanel.GetCellPosition(_filterSingleLine);

                if (_tableLayoutPanel.Width < (_filterSingleLine.MinimumSize.Width + unpostedOnlyCheckBox.Width + unapprovedOnlyCheckBox.Width + 10))
                {                                        
                    _tableLayoutPanel.SetCellPosition(_checkBoxFlowLayoutPanel, new TableLayoutPanelCellPosition(currentCellPosition.Column + 1, currentCellPosition.Row + 1));
                }
                else
                {
                    _tableLayoutPanel.SetCellPosition(_checkBoxFlowLayoutPanel, new TableLayoutPanelCellPosition(currentCellPosition.Column + 1, currentCellPosition.Row));
                }
            }            
        }

        /// <summary>
        /// Only the CompTime column's button is handled. The model is taken with "as", so it can be
        /// null in the raised event.
        /// </summary>
        private void reviewGrid_ClickCellButton(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == "CompTime")
            {
                TimeEntry_SheetEntrySummaryModel sheetEntry = e.Cell.Row.ListObject as TimeEntry_SheetEntrySummaryModel;
                OnCompTimeButtonClicked(sheetEntry);
            }
        }

        /// <summary>
        /// Because sorting is external, a sort change on the summary band queues Refresh(true)
        /// through BeginInvoke, so the reload runs after the grid has finished its sort handling.
        /// Nothing happens during print preview, for detail-band sorts, or when the view has no
        /// form.
        /// </summary>
        private void reviewGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            var form = FindForm();
            if (form != null && !_isPrintPreviewingGrid.Value && e.Band.Key == typeof(TimeEntry_SheetEntrySummaryModel).Name)
            {
                form.BeginInvoke(new Action<bool>(Refresh), true);
            }
        }

        /// <summary>
        /// The delegate is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot cause a null invocation. Subclasses can override to intercept
        /// the event.
        /// </summary>
        protected virtual void OnCompTimeButtonClicked(TimeEntry_SheetEntrySummaryModel sheetEntrySummaryModel)
        {
            var handler = CompTimeButtonClicked;
            handler?.Invoke(this, new ModelEventArgs<TimeEntry_SheetEntrySummaryModel>() {Model = sheetEntrySummaryModel});
        }

        /// <summary>
        /// Raises RowExpanding only for summary rows. The expansion is never cancelled here.
        /// </summary>
        private void reviewGrid_BeforeRowExpanded(object sender, CancelableRowEventArgs e)
        {
            TimeEntry_SheetEntrySummaryModel row = e.Row.ListObject as TimeEntry_SheetEntrySummaryModel;
            if (row != null) 
            {
                OnRowExpanding(row);
            }
        }

        protected virtual void OnRowExpanding(TimeEntry_SheetEntrySummaryModel summaryModel)
        {
            EventHandler<ModelEventArgs < TimeEntry_SheetEntrySummaryModel >>
            handler = RowExpanding;
            handler?.Invoke(this, new ModelEventArgs<TimeEntry_SheetEntrySummaryModel>() {Model = summaryModel});
        }

        /// <summary>
        /// Returns the checkbox-marked summary models in the order of the first band's top-level
        /// rows, as a materialized list. OfType skips list objects of any other type, and an empty
        /// list comes back when nothing is marked.
        /// </summary>
        private ICollection<TimeEntry_SheetEntrySummaryModel> GetSortedSelectedRows()
        {
            return reviewGrid.DisplayLayout.Bands[0].Layout.Rows.Select<UltraGridRow, object>((UltraGridRow row) => row.ListObject)
                .OfType<TimeEntry_SheetEntrySummaryModel>()
                .Where(x => x.Selected)
                .ToList();
        }

        /// <summary>
        /// This method and the result-limit methods below pass straight through to the child panels
        /// and the split container.
        /// </summary>
        public void SetResultLimitVisible(bool value)
        {
            _resultLimitIndicatorPanel.Visible = value;
        }

        public void LoadSplitterSize()
        {
            _splitContainer.LoadSplitSize();
        }

        public void ShowingView()
        {
            _bottomInfoTabs.LoadTimeRecapGridFilterSelection();
        }

        public void ResetResultLimit()
        {
            _resultLimitIndicatorPanel.ResetResultLimit();
        }

        public void RestoreResultLimit(int value)
        {
            _resultLimitIndicatorPanel.RestoreResultLimit(value);
        }

        /// <summary>
        /// Applies localized text to the checkboxes, buttons, menu items and column headers of both
        /// bands. The bands are found with FirstOrDefault, so a band that does not exist yet is
        /// passed on as null. Rows are then reloaded from the data source so displayed cell text is
        /// produced again.
        /// </summary>
        public void PerformTranslation()
        {
            unapprovedOnlyCheckBox.Text = TimeAndExpenseEntryStrings.ReviewView_UnapprovedOnlyCheckBox;
            unpostedOnlyCheckBox.Text = TimeAndExpenseEntryStrings.ReviewView_UnpostedOnlyCheckBox;
            approveSelectedButton.Text = TimeAndExpenseEntryStrings.ReviewView_ApproveSelectedButtonText;
            postSelectedButton.Text = TimeAndExpenseEntryStrings.ReviewView_PostSelectedButtonText;
            GridEffects.PerformTranslation(reviewGrid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault(b => b.Key == typeof(TimeEntry_SheetEntrySummaryModel).Name),
                                              SummaryRowColumnConfiguration);
            GridEffects.PerformTranslation(reviewGrid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault(b => b.Key == nameof(TimeEntry_SheetEntrySummaryModel.SheetEntryBindingList)),
                                              SheetEntryRowColumnConfiguration);
            reviewGrid.Rows.Refresh(RefreshRow.ReloadData);
            approvedSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_ApproveSelectedButtonText;
            postSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_PostSelectedButtonText;
            unapproveSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_UnapproveSelectedMenuItemText;
            unpostSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_UnpostSelectedMenuItemText;
            editSelectedEntriesStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_EditSelectedTimeExpenseEntriesMenuItemText;
            selectAllToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_SelectAllMenuItemText;
            deselectAllToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_DeselectAllMenuItemText;
            printGridToolStripMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_PrintGridMenuItemText;
        }

        /// <summary>
        /// Explicit interface implementation that lets IReviewView callers reach the control's
        /// FindForm.
        /// </summary>
        Form IReviewView.FindForm()
        {
            return base.FindForm();
        }

        /// <summary>
        /// The UserPreferences singleton outlives this view, so the handler is removed whether or
        /// not disposing is true; otherwise the singleton would keep referencing the view and call
        /// into it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the child controls. The table lays them out with the filter line and checkbox
        /// panel in row 0 and the hidden result-limit panel in row 2. Row 3 holds the split
        /// container with the grid above the info tabs, and takes all remaining height. Row 4 holds
        /// the approve and post buttons. Both "only" checkboxes start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            this.postSelectedButton = new Infragistics.Win.Misc.UltraButton();
            this.approveSelectedButton = new Infragistics.Win.Misc.UltraButton();
            this._checkBoxFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.unpostedOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.unapprovedOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._splitContainer = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeEntrySplitContainer();
            this.reviewGrid = new TelveTro.Common.Controls.SmartControls.Grid.SmartGridBase();
            this.panel3 = new System.Windows.Forms.Panel();
            this._bottomInfoTabs = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeAndExpenseBottomInfoTabs();
            this._infoPanel = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeExpenseStandardInfoPanel();
            this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.smartPanelControl.SuspendLayout();
            this._checkBoxFlowLayoutPanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reviewGrid)).BeginInit();
            this.panel3.SuspendLayout();
            this._buttonFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.smartPanelControl.Size = new System.Drawing.Size(708, 405);
            // 
            // postSelectedButton
            // 
            this.postSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.postSelectedButton.AutoSize = true;
            this.postSelectedButton.Location = new System.Drawing.Point(598, 3);
            this.postSelectedButton.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.postSelectedButton.MinimumSize = new System.Drawing.Size(100, 23);
            this.postSelectedButton.Name = "postSelectedButton";
            this.postSelectedButton.Size = new System.Drawing.Size(100, 23);
            this.postSelectedButton.TabIndex = 1;
            this.postSelectedButton.Click += new System.EventHandler(this.postSelectedButton_Click);
            // 
            // approveSelectedButton
            // 
            this.approveSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.approveSelectedButton.AutoSize = true;
            this.approveSelectedButton.Location = new System.Drawing.Point(492, 3);
            this.approveSelectedButton.MinimumSize = new System.Drawing.Size(100, 23);
            this.approveSelectedButton.Name = "approveSelectedButton";
            this.approveSelectedButton.Size = new System.Drawing.Size(100, 23);
            this.approveSelectedButton.TabIndex = 0;
            this.approveSelectedButton.Click += new System.EventHandler(this.approveSelectedButton_Click);
            // 
            // _checkBoxFlowLayoutPanel
            // 
            this._checkBoxFlowLayoutPanel.AutoSize = true;
            this._checkBoxFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._checkBoxFlowLayoutPanel.Controls.Add(this.unpostedOnlyCheckBox);
            this._checkBoxFlowLayoutPanel.Controls.Add(this.unapprovedOnlyCheckBox);
            this._checkBoxFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._checkBoxFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._checkBoxFlowLayoutPanel.Location = new System.Drawing.Point(665, 1);
            this._checkBoxFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(1);
            this._checkBoxFlowLayoutPanel.Name = "_checkBoxFlowLayoutPanel";
            this._checkBoxFlowLayoutPanel.Size = new System.Drawing.Size(42, 31);
            this._checkBoxFlowLayoutPanel.TabIndex = 2;
            this._checkBoxFlowLayoutPanel.WrapContents = false;
            // 
            // unpostedOnlyCheckBox
            // 
            this.unpostedOnlyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.unpostedOnlyCheckBox.AutoSize = true;
            this.unpostedOnlyCheckBox.Checked = true;
            this.unpostedOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.unpostedOnlyCheckBox.Location = new System.Drawing.Point(24, 3);
            this.unpostedOnlyCheckBox.Name = "unpostedOnlyCheckBox";
            this.unpostedOnlyCheckBox.Size = new System.Drawing.Size(15, 14);
            this.unpostedOnlyCheckBox.TabIndex = 1;
            this.unpostedOnlyCheckBox.UseVisualStyleBackColor = true;
            this.unpostedOnlyCheckBox.CheckedChanged += new System.EventHandler(this.unpostedOnlyCheckBox_CheckedChanged);
            // 
            // unapprovedOnlyCheckBox
            // 
            this.unapprovedOnlyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.unapprovedOnlyCheckBox.AutoSize = true;
            this.unapprovedOnlyCheckBox.Checked = true;
            this.unapprovedOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.unapprovedOnlyCheckBox.Location = new System.Drawing.Point(3, 3);
            this.unapprovedOnlyCheckBox.Name = "unapprovedOnlyCheckBox";
            this.unapprovedOnlyCheckBox.Size = new System.Drawing.Size(15, 14);
            this.unapprovedOnlyCheckBox.TabIndex = 0;
            this.unapprovedOnlyCheckBox.UseVisualStyleBackColor = true;
            this.unapprovedOnlyCheckBox.CheckedChanged += new System.EventHandler(this.unapprovedOnlyCheckBox_CheckedChanged);
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.AutoSize = true;
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Padding = new System.Windows.Forms.Padding(1);
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(661, 27);
            this._filterSingleLine.TabIndex = 1;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._checkBoxFlowLayoutPanel, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._splitContainer, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._buttonFlowLayoutPanel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 6;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(708, 405);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = Color.FromArgb(255,145,0);
            this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 2);
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 36);
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(0, 3, 1, 3);
            this._resultLimitIndicatorPanel.MinimumSize = new System.Drawing.Size(0, 27);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(707, 27);
            this._resultLimitIndicatorPanel.TabIndex = 0;
            this._resultLimitIndicatorPanel.Visible = false;
            this._resultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler(this._resultLimitIndicatorPanel_ResultLimitIncreased);
            // 
            // _splitContainer
            // 
            this._tableLayoutPanel.SetColumnSpan(this._splitContainer, 2);
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._splitContainer.Location = new System.Drawing.Point(0, 67);
            this._splitContainer.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.reviewGrid);
            this._splitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.panel3);
            this._splitContainer.Panel2MinSize = 140;
            this._splitContainer.Size = new System.Drawing.Size(708, 304);
            this._splitContainer.SplitterDistance = 160;
            this._splitContainer.TabIndex = 0;
            this._splitContainer.TabStop = false;
            // 
            // reviewGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.reviewGrid.DisplayLayout.Appearance = appearance1;
            this.reviewGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.reviewGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.reviewGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.reviewGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.reviewGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalBump;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.reviewGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.reviewGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.reviewGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.reviewGrid.DisplayLayout.Override.ActiveCellAppearance = appearance9;
            appearance10.BackColor = System.Drawing.SystemColors.Highlight;
            appearance10.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.reviewGrid.DisplayLayout.Override.ActiveRowAppearance = appearance10;
            this.reviewGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.reviewGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.reviewGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.reviewGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.reviewGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            this.reviewGrid.DisplayLayout.Override.CardAreaAppearance = appearance11;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            appearance12.TextTrimming = Infragistics.Win.TextTrimming.Character;
            this.reviewGrid.DisplayLayout.Override.CellAppearance = appearance12;
            this.reviewGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.reviewGrid.DisplayLayout.Override.CellPadding = 0;
            appearance13.BackColor = System.Drawing.SystemColors.Control;
            appearance13.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance13.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance13.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalBump;
            appearance13.BorderColor = System.Drawing.SystemColors.Window;
            this.reviewGrid.DisplayLayout.Override.GroupByRowAppearance = appearance13;
            appearance14.TextHAlignAsString = "Left";
            this.reviewGrid.DisplayLayout.Override.HeaderAppearance = appearance14;
            this.reviewGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance15.BackColor = System.Drawing.SystemColors.Control;
            this.reviewGrid.DisplayLayout.Override.RowAlternateAppearance = appearance15;
            appearance16.BackColor = System.Drawing.SystemColors.Window;
            appearance16.BorderColor = System.Drawing.Color.Silver;
            this.reviewGrid.DisplayLayout.Override.RowAppearance = appearance16;
            this.reviewGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance17.BackColor = System.Drawing.SystemColors.ControlLight;
            this.reviewGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance17;
            this.reviewGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.reviewGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.reviewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reviewGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.reviewGrid.Location = new System.Drawing.Point(0, 0);
            this.reviewGrid.Name = "reviewGrid";
            this.reviewGrid.ReadOnlyTemplateOnBottom = true;
            this.reviewGrid.Size = new System.Drawing.Size(706, 160);
            this.reviewGrid.TabIndex = 0;
            this.reviewGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.reviewGrid_BeforeRowExpanded);
            this.reviewGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.reviewGrid_CellChange);
            this.reviewGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.reviewGrid_ClickCellButton);
            this.reviewGrid.AfterSortChange += reviewGrid_AfterSortChange;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._bottomInfoTabs);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(708, 140);
            this.panel3.TabIndex = 0;
            // 
            // _bottomInfoTabs
            // 
            this._bottomInfoTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomInfoTabs.InfoTab = this._infoPanel;
            this._bottomInfoTabs.Location = new System.Drawing.Point(0, 0);
            this._bottomInfoTabs.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._bottomInfoTabs.Name = "_bottomInfoTabs";
            this._bottomInfoTabs.ParentKey = "ReviewView";
            this._bottomInfoTabs.Size = new System.Drawing.Size(708, 140);
            this._bottomInfoTabs.TabIndex = 0;
            // 
            // _infoPanel
            // 
            this._infoPanel.BackColor = System.Drawing.Color.Transparent;
            this._infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._infoPanel.Location = new System.Drawing.Point(8, 0);
            this._infoPanel.Margin = new System.Windows.Forms.Padding(0);
            this._infoPanel.Name = "_infoPanel";
            this._infoPanel.Size = new System.Drawing.Size(696, 114);
            this._infoPanel.TabIndex = 0;
            // 
            // _buttonFlowLayoutPanel
            // 
            this._buttonFlowLayoutPanel.AutoSize = true;
            this._buttonFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this._buttonFlowLayoutPanel, 2);
            this._buttonFlowLayoutPanel.Controls.Add(this.postSelectedButton);
            this._buttonFlowLayoutPanel.Controls.Add(this.approveSelectedButton);
            this._buttonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(3, 374);
            this._buttonFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 2, 6, 2);
            this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(699, 29);
            this._buttonFlowLayoutPanel.TabIndex = 3;
            // 
            // ReviewView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ReviewView";
            this.Size = new System.Drawing.Size(708, 405);
            this.smartPanelControl.ResumeLayout(false);
            this._checkBoxFlowLayoutPanel.ResumeLayout(false);
            this._checkBoxFlowLayoutPanel.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reviewGrid)).EndInit();
            this.panel3.ResumeLayout(false);
            this._buttonFlowLayoutPanel.ResumeLayout(false);
            this._buttonFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The two-band grid that everything in this view reads and writes. Its data arrives only
        /// through bindingSource.
        /// </summary>
        SmartGridBase reviewGrid;
        /// <summary>
        /// Assigned to the grid in the DataSource setter; its list is replaced on every reload.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource;
        private Infragistics.Win.Misc.UltraButton approveSelectedButton;
        private Infragistics.Win.Misc.UltraButton postSelectedButton;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel _checkBoxFlowLayoutPanel;
        /// <summary>
        /// The filter line. Every reload reads its CurrentFilter.
        /// </summary>
        public FilterSingleLine _filterSingleLine;
        private System.Windows.Forms.CheckBox unapprovedOnlyCheckBox;
        private System.Windows.Forms.CheckBox unpostedOnlyCheckBox;
        private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
        private TimeEntrySplitContainer _splitContainer;
        private System.Windows.Forms.FlowLayoutPanel _buttonFlowLayoutPanel;
    }
}
