/*
 * Enum that chooses whether clearing a model list raises item-deleted notifications.
 */
namespace TelveTro.Common.Models
{
	public static class ModelListClearOptions
	{
		public enum ClearOptions
		{
			FireItemDeleted,
			DontFireItemDeleted
		}
	}
}
