/*
 * Describes a window with import, accept and reject actions over a grid of
 * DisconnectedExportSheetEntry models that carry custom fields. It raises events for button
 * clicks, row activation and updates, layout and refresh requests. It exposes the setters that the
 * driving code uses to fill description captions, hide columns, filter and rate staff, and bind
 * custom fields. Through ITimeAndExpenseView it also offers splitter loading and a showing hook,
 * and as an IWin32Window it can own dialogs.
 */
using System;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using JetBrains.Annotations;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Core.Facade;
using Infragistics;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.WebService;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public interface IDisconnectedImportView : IWin32Window, ITimeAndExpenseView
    {
        event EventHandler<EventArgs>               ImportButtonClicked;
        event EventHandler<EventArgs>               AcceptButtonClicked;
        event EventHandler<RowEventArgs>            ProjectTaskButtonClicked;
        event EventHandler<RowEventArgs>            CustomFieldButtonClicked;
        event EventHandler<EventArgs>               SelectAllButtonClicked;
        event EventHandler<EventArgs>               DeselectAllButtonClicked;
        event EventHandler<EventArgs>               RejectButtonClicked;
        event EventHandler<EventArgs>               LoadView;
        event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;
        event EventHandler<InitializeRowEventArgs>  InitializeRow;
        event EventHandler<DataCancelEventArgs<bool>> DataRefreshRequested;
        /// <summary>
        /// CancelableRowEventArgs gives handlers a Cancel flag for the row being updated, so a
        /// handler can stop the update; the activation events below use plain RowEventArgs.
        /// </summary>
        event EventHandler<CancelableRowEventArgs>  UpdatingRow;
        /// <summary>
        /// Activation comes as before and after pairs, so handlers can act on a row both before and
        /// after the active row changes.
        /// </summary>
        event EventHandler<RowEventArgs>            BeforeRowActivate;
        event EventHandler<RowEventArgs>            AfterRowActivate;
        event EventHandler<RowEventArgs>            BeforeRowDeactivate;
        event EventHandler<CellEventArgs>           AfterCellUpdate;

        FilterSingleLine FilterSingleLine       { get; }
        IGridSettings    GridSettings           { get; }

        /// <summary>
        /// Holds the same DisconnectedExportSheetEntry model as the export view, but in a
        /// CustomFieldModelCollection rather than a ModelList.
        /// </summary>
        CustomFieldModelCollection<DisconnectedExportSheetEntry> DataSource { get; set; }

        bool    AcceptRejectButtonEnabled   { get; set; }

        /// <summary>
        /// [NotNull] is a JetBrains annotation read by code analysis. It adds no check when the
        /// method runs, so implementations receive whatever the caller passes.
        /// </summary>
        void    SetColumnHidden([NotNull] string columnKey, bool value);
        /// <summary>
        /// Unlike the entry view's version, the staff key and effective date are nullable here.
        /// </summary>
        void    SetUpStaffBillingRates(int? staffKey, DateTime? effectiveDate, bool hasFixed);
        void    SetStaffKeyFilter(int? staffKey);
        void    SetStaffOtherOfficeSecurityFilter(Privilege privilege);
        void    SetActiveRowDirty();
        bool    IsVisible();
        void    SetProjectsEnabled(bool enabled);

        string ProjectDescription               { get; set; }
        string StaffDescription                 { get; set; }
        string EngagementDescription            { get; set; }
        string GalsaVelscription                { get; set; }
        string ActivityDescription              { get; set; }

        void SetCustomFieldsBinding(ModelBaseWithCustomFields model);

        Form FindForm();

        void ReinitializeRows();

        void InitializeCustomFieldColumn([NotNull] string columnKey, [NotNull] CustomFieldValueColumn cfc);

        void PerformTranslation();

        CustomFieldValueQueryReference CustomFieldValueQueryReference { get; set; }
    }
}
