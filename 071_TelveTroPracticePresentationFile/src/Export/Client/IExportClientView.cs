/*
 * Declares the client export screen its presenter reads: a grid of rows, the filter row, three
 * destination flags (file cabinet, toolbox, other) with a path for each, an application-folder
 * flag for the file cabinet, and the destination list.
 */
using System;
using System.Collections.Generic;

using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    /// <summary>
    /// Interfaces the export client view.
    /// </summary>
    public interface IExportClientView:IExportView
    {
        event EventHandler SelectedDestinationsChanged;

        IGridView<GridRow> Grid { get; }
        FilterConfigurationDataSet.FilterRow FilterRow { get; }

        bool ExportToFileCabinet { get; }
        bool ExportToToolbox { get; }
        bool ExportToOther { get; }

        bool CreateApplicationFolderInFileCabinet { get; }

        string FileCabinetPath { get; }
        string ToolboxPath { get; }
        string OtherPath { get; }

        List<ExportDestination> ExportDestinations { get; }

    }
}
