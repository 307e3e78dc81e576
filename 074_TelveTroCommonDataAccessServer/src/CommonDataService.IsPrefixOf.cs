// Stand-in for the missing IsPrefixOf of CommonDataService, written from its callers: an index whose columns
// start another index's column list is redundant.
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server
{
	public abstract partial class CommonDataService
	{
		private static bool IsPrefixOf<T>(IList<T> prefix, IList<T> list)
		{
			return prefix.Count <= list.Count && prefix.SequenceEqual(list.Take(prefix.Count));
		}
	}
}
