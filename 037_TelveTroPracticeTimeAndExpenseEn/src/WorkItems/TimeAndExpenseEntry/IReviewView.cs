/*
 * Defines a review window over sheet entry summaries. It raises comp-time and row-expanding events
 * carrying the affected TimeEntry_SheetEntrySummaryModel. It exposes a filter expression,
 * unapproved-only and unposted-only switches, description captions with hide flags, and the states
 * of the approve, post, unapprove and unpost selection controls. It holds its ReviewPresenter
 * through a settable property. Through ITimeAndExpenseView it also offers splitter loading and a
 * showing hook.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public interface IReviewView : IWin32Window, ITimeAndExpenseView
    {
        /// <summary>
        /// Both events pass the row's summary model in ModelEventArgs, so handlers get the model
        /// directly rather than a grid row.
        /// </summary>
        event EventHandler<ModelEventArgs<TimeEntry_SheetEntrySummaryModel>>
            CompTimeButtonClicked;

        event EventHandler<ModelEventArgs<TimeEntry_SheetEntrySummaryModel>>
            RowExpanding;

        /// <summary>
        /// The reloadData argument decides whether data is reloaded as part of the refresh.
        /// </summary>
        void Refresh(bool reloadData);
        void SetFocusToFirstRecord();

        Expression       FilterLineExpression { get; }

        bool             UnapprovedOnly       { get; set; }
        bool             UnpostedOnly         { get; set; }

        string           GalsaVelscription    { get; set; }
        string           EngagementDescription             { get; set; }
        string           ActivityDescription  { get; set; }
        string           ProjectDescription   { get; set; }
        string           StaffDescription     { get; set; }

        bool             HideGalsaVelscription  { get; set; }
        bool             HideEngagementDescription           { get; set; }
        bool             HideActivityDescription{ get; set; }
        bool             HideProjectDescription { get; set; }

        bool             ProjectVisible          { get; set; }
        bool             CompTimeVisible         { get; set; }

        bool             ApproveSelectedState   { get; set; }
        bool             PostSelectedState      { get; set; }
        bool             UnapproveSelectedState { get; set; }
        bool             UnpostSelectedState    { get; set; }

        bool             AllowPost              { get; set; }
        bool             AllowApprove           { get; set; }

        /// <summary>
        /// Set from outside, giving the view a reference back to its presenter.
        /// </summary>
        ReviewPresenter  Presenter           { get; set; }

        Form             FindForm();
    }
}
