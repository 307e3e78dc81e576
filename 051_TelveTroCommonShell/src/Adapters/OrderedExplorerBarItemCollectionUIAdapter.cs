namespace TelveTro.Common.Shell.Adapters
{
	using Infragistics.Practices.CompositeUI.WinForms.UIElements;
	using Infragistics.Win.UltraWinExplorerBar;

	public class OrderedExplorerBarItemCollectionUIAdapter : ExplorerBarItemsCollectionUIAdapter
	{
		public OrderedExplorerBarItemCollectionUIAdapter(UltraExplorerBarItemsCollection collection)
			: base(collection)
		{
		}

		/// <summary>
		/// Inserts before the first item whose integer Tag is missing or not less than the new
		/// item's. Example: tags 1, 3, 5 with a new 3 gives index 1. An untagged new item goes at
		/// the end.
		/// </summary>
		protected override int GetNewElementIndex(UltraExplorerBarItem item)
		{
			int? newNumber = item.Tag as int?;

			if (newNumber == null)
				return this.Items.Count;

			int index = this.Items.Count;

			for (int loop = 0; loop < this.Items.Count; loop += 1)
			{
				var itemAtLoopNumber = this.Items[loop].Tag as int?;

				// if the new number being stored is less than or equal to the number of the
				// item at the index location, then store the new item there.

				if (itemAtLoopNumber != null && (itemAtLoopNumber < newNumber))
					continue;

				index = loop;
				break;
			}

			return index;
		}
	}
}
