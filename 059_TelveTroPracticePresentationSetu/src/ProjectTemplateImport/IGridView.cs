/*
 * Defines a grid of project template definitions with a selection-changed event, a refresh, and
 * activation of the first row.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public interface IGridView
    {
        event EventHandler RowSelectedChanged;

        List<ProjectTemplateDefinition> Rows { get; }

        void UpdateGrid();
        void ActivateFirstRow();
    }
}
