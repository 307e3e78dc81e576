using System.Data;
using System.Globalization;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides <see cref="DataRow"/> validation services.
	/// </summary>
	public interface IColumnDescriptor
	{
		/// <summary>
		/// Gets the associated entity column descriptor.
		/// </summary>
		/// <value>The entity column descriptor.</value>
		DataColumnDescriptor EntityColumnDescriptor { get; }

		/// <summary>
		/// Gets a value indicating whether the contents of this column are unique.
		/// </summary>
		/// <value><see langword="true" /> if contents are unique; otherwise, <see langword="false" />.</value>
		bool Unique { get; }

		/// <summary>
		/// Validates the specified row.
		/// </summary>
		/// <param name="row">The row to be validated.</param>
		/// <param name="cultureInfo">The culture info.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		bool Validate(DataRow row, CultureInfo cultureInfo);

		/// <summary>
		/// Resolves any errors in the given row. Corrects errors automatically or displays an error message as required.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="tableModule">The table module.</param>
		/// <returns><see langword="true" /> if errors were corrected towards the validation function; otherwise, <see langword="false" />.</returns>
		bool ResolveErrors(DataRow row, ITableModule tableModule);
	}
}
