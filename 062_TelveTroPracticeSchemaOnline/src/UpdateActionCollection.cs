/*
 * Keys update actions by BeforeVersion; KeyedCollection rejects a second action with an equal
 * BeforeVersion.
 */
using System;
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema.Online
{
	internal sealed class UpdateActionCollection : KeyedCollection<Version, IUpdateAction>
	{
		protected override Version GetKeyForItem(IUpdateAction item)
		{
			return item.BeforeVersion;
		}
	}
}
