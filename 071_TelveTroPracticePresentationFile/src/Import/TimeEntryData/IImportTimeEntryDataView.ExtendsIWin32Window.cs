/*
 * Describes a time entry data import dialog through button and load events, editable path, text
 * and title, an open-file call and Close.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
	/// <summary>
	/// Extending IWin32Window gives an implementation a window handle, so it can be passed as the
	/// owner of other Windows Forms dialogs.
	/// </summary>
	public interface IImportTimeEntryDataView : IWin32Window
	{
		event EventHandler<EventArgs> BrowseButtonClicked;
		event EventHandler<EventArgs> OkButtonClicked;
		event EventHandler<EventArgs> CancelButtonClicked;
		event EventHandler<EventArgs> LoadView;

		string Path { get; set; }
		string DialogText { get; set; }
		string Title { get; set; }

		/// <summary>
		/// Show open file dialog.
		/// </summary>
		void ShowOpenFileDialog();

		void Close();
	}
}
