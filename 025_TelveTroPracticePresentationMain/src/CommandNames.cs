/*
 * Holds three string constants whose values match their own member names, giving callers one
 * shared spelling for each command.
 */
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.Presentation.Main
{
	public static class CommandNames
	{
		public const string ToolsRemoteEntryExport = "ToolsRemoteEntryExport";
		public const string FileImportTimeEntryData = "FileImportTimeEntryData";
		public const string SetupSystemConfigurationRemoteTimeEntry = "SetupSystemConfigurationRemoteTimeEntry";
	}
}
