using System.Data;

namespace TelveTro.Common.Models
{
	/// <summary>
	/// Lets us know all models must have the ability to delete themselves
	/// </summary>
	public interface IModel
	{
		DataRow DataSourceRow { get; set; }

		/// <summary>
		/// Returns a bool, so callers must check whether the delete succeeded.
		/// </summary>
		bool DeleteRecord();

		void ResetDataSourceRow();

		string GetDataPropertyName(string propertyName);

		bool HasErrors();
	}
}
