/*
 * Single validation hook that reports whether the model passed as a bool.
 */
namespace TelveTro.Common.Models
{
	public interface IValidateModel
	{
		bool Validate();
	}
}
