using System;
using System.Data;

namespace TelveTro.Common.DataService {
	/// <summary>
	/// Container object that allows customers to obtain the raw updateData when encountering
	/// an UpdateException during SaveData operations.
	/// </summary>
	public class ReportUpdateDataException: Exception {
		/// <summary>
		/// Constructor for the exception that can be used to debug/inspect updates under the Visual
		/// Studio Debugger.
		/// </summary>
		/// <param name="updateDataWithErrors">The <see cref="DataSet"/> that was used in the failed update.</param>
		public ReportUpdateDataException(DataSet updateDataWithErrors) :
			base("The contained DataSet was returned with errors during the database update portion of the report batch.") {
			// The DataSet is kept by reference so its row errors can be inspected after the failed
			// update.
			_updateDataWithErrors = updateDataWithErrors;
		}

		/// <summary>
		/// The <see cref="DataSet"/> containing the original updates being applied.
		/// </summary>
		public DataSet UpdateDataWithErrors {
			get {return _updateDataWithErrors;}
		}

		/// <summary>
		/// Set only in the constructor and exposed read-only.
		/// </summary>
		private DataSet _updateDataWithErrors;
	}
}
