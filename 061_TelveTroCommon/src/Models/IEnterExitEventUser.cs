/*
 * Hooks called on entering and leaving, given the value held at entry.
 */
namespace TelveTro.Common.Models
{
	public interface IEnterExitEventUser
	{
		void OnEnter(object originalValue);

		void OnExit();
	}
}
