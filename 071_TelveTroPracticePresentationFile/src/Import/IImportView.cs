/*
 * Describes an import view through events it raises (LoadData, Import) and calls that update it:
 * loading, import enabling, wait and progress indicators, information or error messages, and
 * cleanup.
 */
using TelveTro.Common.ProgressIndicator;
using System;

namespace TelveTro.Practice.Presentation.File.Import
{
	/// <summary>
	/// Defines the contract for the Import View
	/// </summary>
	public interface IImportView
	{
		bool AllowImport { get; set; }
		void CleanUp();
		event EventHandler Import;
		void IndicateProgress(bool indicate);
		void IndicateWait(bool indicate);
		event EventHandler LoadData;
		void LoadView();
		IProgressIndicator ProgressIndicator { get; }
		void ShowInformation(string info);
		void ShowError(string error);
	}
}
