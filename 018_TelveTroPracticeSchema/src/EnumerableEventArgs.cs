/*
 * Event arguments carrying a sequence of items, assigned after construction.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.PracticeSchema
{
	public class EnumerableEventArgs<T> : EventArgs
	{
		public EnumerableEventArgs()
		{
		}

		public IEnumerable<T> Items { get; set; }
	}
}
