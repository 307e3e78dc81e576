/*
 * Looks up a maximum length by property name, or no value.
 */
namespace TelveTro.Common.Models
{
	public interface IMaxLengthProvider
	{
		int? MaxLength(string propertyName);
	}
}
