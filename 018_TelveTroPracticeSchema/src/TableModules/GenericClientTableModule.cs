namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Generic Client Table Module
	/// </summary>
	public class GenericClientTableModule : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="tableName">Table Name</param>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public GenericClientTableModule(string tableName, DataSet data, IDataService dataService) :
			base(data, tableName, dataService) {
		}
	}
}
