/*
 * Declares the base export screen contract: an export switch, Export and LoadData events, progress
 * and wait indicators, a progress indicator object, and information and error messages.
 */
using System;

using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Practice.Presentation.File.Export
{
    #region IExportView
    /// <summary>
    /// Interfaces the export view.
    /// </summary>
    public interface IExportView 
    {
        bool AllowExport { get; set; }

        void CleanUp();

        event EventHandler Export;
        void IndicateProgress(bool indicate);
        void IndicateWait(bool indicate);

        event EventHandler LoadData;
        void LoadView();

        IProgressIndicator ProgressIndicator { get; }

        void ShowInformation(string info);
        void ShowError(string error);
    }
    #endregion
}
