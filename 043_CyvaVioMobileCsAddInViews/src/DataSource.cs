/*
 * Abstract data contract that an add-in implements to supply data to the host through the
 * System.AddIn pipeline. All four methods are abstract, so each derived add-in must implement
 * every one; all but SupportedAddInVersions take the configuration string.
 */
namespace CyvaVio.MobileCs.AddInViews
{
	using System;
	using System.AddIn.Pipeline;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;

	using CyvaVio.MobileCs.Common.DataServiceContracts;

	[AddInBase]
	public abstract class DataSource
	{
		public abstract Version[] SupportedAddInVersions(string datasetConfigurationXml);

		/// <summary>
		/// Data is written to the caller's TextWriter; the return value is only a bool.
		/// </summary>
		public abstract bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream);

		public abstract DataSet GetFilteredQueryOutput(
			string logConnectionString, 
			string networkInstallationPath, 
			string firmDataPath,
			string configuration,
			HierarchicalQueryDescriptor queryDescriptor, 
			IDictionary<string, object> equalityRestrictions);

		public abstract DataTable GetClientAddresses(
			string logConnectionString,
			string networkInstallationPath,
			string firmDataPath,
			string configuration,
			DateTime dateLastChecked);
	}
}
