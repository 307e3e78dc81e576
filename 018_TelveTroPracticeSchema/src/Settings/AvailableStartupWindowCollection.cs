/*
 * Holds available startup windows in a collection indexed by each window's Key value.
 */
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema.Settings
{
	public class AvailableStartupWindowCollection : KeyedCollection<string, IAvailableStartupWindow>
	{
		protected override string GetKeyForItem(IAvailableStartupWindow item)
		{
			return item.Key;
		}
	}
}
