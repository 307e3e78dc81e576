/*
 * Sets or removes a custom error message stored under a string key.
 */
namespace TelveTro.Common.Models
{
	public interface IPropertyError
	{
		void SetCustomError(string key, string error);

		void RemoveCustomError(string key);
	}
}
