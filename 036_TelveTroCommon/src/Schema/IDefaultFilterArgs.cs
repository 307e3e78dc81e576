using System.ComponentModel;

namespace TelveTro.Common.Schema
{
	/// <summary>
	/// Provides filter default values.
	/// </summary>
	public interface IDefaultFilterArgs
	{
		/// <summary>
		/// Gets or sets the default filter base type.
		/// </summary>
		/// <value>The filter base type id.</value>
		[DefaultValue( null )]
		int? FilterBaseTypeId { get; set; }

		/// <summary>
		/// Gets or sets the default filter range type.
		/// </summary>
		/// <value>The filter base type id.</value>
		[DefaultValue( null )]
		int? FilterRangeTypeId { get; set; }
	}
}
