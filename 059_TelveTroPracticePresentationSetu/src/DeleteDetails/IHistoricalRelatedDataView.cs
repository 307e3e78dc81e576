/*
 * Defines a view showing an error message and a DataSet in an Infragistics grid, raising grid
 * layout and print events.
 */
using System;
using System.Data;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal interface IHistoricalRelatedDataView
    {
        event InitializeLayoutEventHandler GridInitializeLayout;

        event EventHandler PrintGrid;

        string ErrorMessage { get; set; }
        DataSet ErrorDataSource { get; set; }
    }
}
