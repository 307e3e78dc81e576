/*
 * Defines what a window listing sheet entries for export offers to the code driving it. It raises
 * events for user actions and grid activity, and exposes the filter line and grid settings. Its
 * data source is a list of DisconnectedExportSheetEntry models, and it has two settable flags. As
 * an IWin32Window, an implementation can be passed as the owner of message boxes and dialogs.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.WebService;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public interface IDisconnectedExportView : IWin32Window
    {
        event EventHandler<EventArgs>               ShowExportedRowsChanged;
        event EventHandler<EventArgs>               ExportButtonClicked;
        event EventHandler<EventArgs>               SelectAllButtonClicked;
        event EventHandler<EventArgs>               DeselectAllButtonClicked;
        event EventHandler<EventArgs>               LoadView;
        event EventHandler<InitializeRowEventArgs>  InitializeRow;
        event EventHandler<CellEventArgs>           AfterCellUpdate;
        event EventHandler<EventArgs>               DataRefreshRequested;

        FilterSingleLine            FilterSingleLine    { get; }
        IGridSettings               GridSettings        { get; }

        /// <summary>
        /// Typed as ModelList, so the grid is given whole DisconnectedExportSheetEntry models
        /// rather than raw rows.
        /// </summary>
        ModelList<DisconnectedExportSheetEntry>     DataSource          { get; set; }

        /// <summary>
        /// ShowExportedRows has a matching ShowExportedRowsChanged event for changes made in the
        /// window; ExportButtonEnabled has no such event.
        /// </summary>
        bool    ShowExportedRows    { get; set; }
        bool    ExportButtonEnabled { get; set; }

        Form FindForm();
    }
}
