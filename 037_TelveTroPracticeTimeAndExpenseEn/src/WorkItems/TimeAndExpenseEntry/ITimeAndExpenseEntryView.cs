/*
 * Declares the view contracts for time and expense entry screens. ITimeAndExpenseView is the small
 * base shared with the import and review views. ITimeAndExpenseEntryView adds the entry grid's
 * contract: record-state flags, Skip and Hide flags per field, description captions, and staff
 * billing rates. It also covers refresh and repaint calls, row-saving state keyed by sheet entry,
 * the time recap and links tabs, and solution button images. RefreshReason names two reasons a
 * refresh may be requested.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using JetBrains.Annotations;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Extended by the import, review and entry view interfaces, so code that needs only splitter
    /// loading and the showing hook can take any of them.
    /// </summary>
    public interface ITimeAndExpenseView
    {
        void LoadSplitterSize();
        void ShowingView();
    }

    public enum RefreshReason
    {
        UserIsLeavingScreen,
        CustomFieldsChanged
    }

    public interface ITimeAndExpenseEntryView : ITimeAndExpenseView
    {
        event EventHandler<EventArgs> UpdateCanceling;

        DataRowView         CurrentDataRowView          (bool includeUnmodifiedTemplateRow);
        bool                Approved                    { get; set; }
        bool                Posted                      { get; set; }
        bool                Billed                      { get; set; }
        bool                Transmitted                 { get; set; }

        void SetAmountOverriddenAndToolTip(bool isOverridden, decimal? calculatedAmount);

        bool                RecordEnabled               { get; set; }
        /// <summary>
        /// [UsedImplicitly] tells JetBrains analysis that AllowEntry is used in ways it cannot
        /// trace, such as reflection or data binding, so it is not flagged as unused.
        /// </summary>
        [UsedImplicitly]
        bool                AllowEntry                  { get; set; }
        bool                HasData                     { get; }
        /// <summary>
        /// Nullable, so these two button states have a third value, null, besides true and false;
        /// CustomFieldsButtonActive below is a plain bool.
        /// </summary>
        bool?               ProjectTaskButtonActive     { get; set; }
        bool?               EducationCourseButtonActive { get; set; }
        bool                CustomFieldsButtonActive    { get; set; }

        string              GalsaVelscription           { get; set; }
        string              EngagementDescription       { get; set; }
        string              ActivityDescription         { get; set; }
        string              ProjectDescription          { get; set; }

        /// <summary>
        /// Skip and Hide are separate flags for each field, so either can be set without the other.
        /// SkipSheetDate has no matching Hide flag.
        /// </summary>
        bool                SkipClient                  { get; set; }
        bool                HideClient                  { get; set; }
        bool                SkipEngagement              { get; set; }
        bool                HideEngagement              { get; set; }
        bool                SkipProject                 { get; set; }
        bool                HideProject                 { get; set; }
        bool                SkipActivity                { get; set; }
        bool                HideActivity                { get; set; }

        bool                SkipDate                    { get; set; }
        bool                HideDate                    { get; set; }
        bool                SkipSheetDate               { get; set; }
        bool                SkipRate                    { get; set; }
        bool                HideRate                    { get; set; }

        bool                SkipComment                 { get; set; }
        bool                HideComment                 { get; set; }
        bool                SkipBillerNote              { get; set; }
        bool                HideBillerNote              { get; set; }

        bool                HideCustomFields            { get; set; }
        bool                SkipCustomFields            { get; set; }
        bool                HideEducationCourseSelection{ get; set; }
        bool                SkipEducationCourseSelection{ get; set; }

        void UpdateProjectsVisible(bool value);

        bool                HashTotalsVisible           { get; set; }

        bool                HideGalsaVelscription       { get; set; }
        bool                HideEngagementDescription   { get; set; }
        bool                HideActivityDescription     { get; set; }
        bool                HideProjectDescription      { get; set; }

        bool                AllowRateOverride           { get; set; }

        bool AmountCellVisible { get; set; }

        ActivityMethod? ActivityMethodFilter { get; set; }
        ClientClass? ClientActivityClassTypeFilter { get; set; }

        bool RowSavingIcon { get; set; }

        BindingSource BindingSource { get; }

        int? GridResultLimit { get; }

        /// <summary>
        /// Unlike the import view's version, the staff key and effective date are non-nullable
        /// here, so callers need both values before calling.
        /// </summary>
        void SetUpStaffBillingRates([NotNull] int staffKey, DateTime effectiveDate, bool hasFixed);

        /// <summary>
        /// SafeRefreshData reports a bool outcome, while UnsafeRefreshData returns nothing. Which
        /// one to call depends on whether the caller needs that result.
        /// </summary>
        bool SafeRefreshData();
        void UnsafeRefreshData();
        void RefreshScreen();
        void ForceRepaint();
        void ResetCurrentEngagementList();
        void ResetCurrentProjectList();

        void GoToDefaultRecord();

        /// <summary>
        /// Showing and hiding are separate calls, so a caller that shows the throbber is left to
        /// hide it, including when the work in between fails.
        /// </summary>
        void ShowThrobber();
        void HideThrobber();

        Form FindParentForm();

        void UpdateLinksReadOnly();

        void SetActiveRowDirty();
        void RefreshCustomFieldsTab(bool fullBindingRefresh);

        void RefreshLinksTab();

        SortedColumnsCollection SortedColumns { get; }

        int? TimeRecapStaff { get; set; }
        DateTime? TimeRecapSheetDate { get; set; }

        int? SheetEntryKey { get; set; }

        DataSet BottomTabsDataSet { get; set; }

        bool SkipTaskSelectionButton { get; set; }
        bool HideTaskSelectionButton { get; set; }
        bool SkipTask { get; set; }
        bool HideTask { get; set; }

        void UpdateProjectSolutionButtonImage([NotNull] string solutionTypeName, [NotNull] string solutionPath);

        string ProjectSolutionButtonToolTip { get; set; }

        bool SkipProjectSolution { get; set; }

        void UpdateTaskSolutionButtonImage([NotNull] string solutionTypeName, [NotNull] string solutionPath);

        string TaskSolutionButtonToolTip { get; set; }

        bool SkipTaskSolution { get; set; }

        void RefreshTimeRecapGrid();
        /// <summary>
        /// [NotNull] here is for analysis only; implementations still receive whatever row the
        /// caller passes.
        /// </summary>
        void UpdateTimeRecap([NotNull]DataRow row);

        void ClearAndReloadLinks();

        /// <summary>
        /// One overload asks without a key and the other asks about a single sheet entry key.
        /// UpdateRowSaving below sets that per-key state.
        /// </summary>
        bool IsSavingRow();
        bool IsSavingRow(int sheetEntryKey);

        /// <summary>
        /// Keyed by sheet entry key, the same key that IsSavingRow(int) reads.
        /// </summary>
        void UpdateRowSaving(int sheetEntryKey, bool enable);

        /// <summary>
        /// Returns a bool the caller can check before going on.
        /// </summary>
        bool ExitEditMode();

        void InitializeColumns();

        void UpdateCustomFieldTabStops();

        void TabToNextCell(bool tabBackwards);

        bool IsColumnHidden([NotNull] string columnName);

        /// <summary>
        /// Takes the work as an Action, so the implementation decides when to run it relative to
        /// its own handling of the current row.
        /// </summary>
        void PerformActionPreservingCurrentRow(Action action);

        void UpdateUnitCaption();
    }
}
