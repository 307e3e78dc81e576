/*
 * Declares the import dialog a presenter drives: it raises events for browse, OK, cancel and load,
 * exposes its prompt text, file path and title as strings, and can close itself or open a file
 * picker.
 */
using System;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
    public interface IImportTimeEntryDataView
    {
        #region Events (4) 

        event EventHandler<EventArgs> BrowseButtonClicked;

        event EventHandler<EventArgs> CancelButtonClicked;

        event EventHandler<EventArgs> LoadView;

        event EventHandler<EventArgs> OkButtonClicked;

        #endregion Events 

        #region Properties (3) 

        string DialogText { get; set; }

        string Path { get;set; }

        string Title { get; set; }

        #endregion Properties 

        #region Methods (2) 

        void Close();

        void ShowOpenFileDialog();

        #endregion Methods 
    }
}
