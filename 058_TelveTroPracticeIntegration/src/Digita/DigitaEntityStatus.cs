/*
 * Status codes for an entity's integration state; the values skip 5 and 8, and Error is 99.
 */
namespace TelveTro.Practice.Integration.Digita
{
	public enum DigitaEntityStatus
	{
		None = 0,
		EntityUpdated = 1,
		EntityLastUpdated = 2,
		EntityUpdating = 3,
		UpdateAvailable = 4,
		EntityNotLinked = 6,
		Checking = 7,
		IntegrationDisabled = 9,
		SynchronizationDisabled = 10,
		EntityDeleted = 11,
   		IntegrationIdle = 12,
		Error = 99,
	}
}
