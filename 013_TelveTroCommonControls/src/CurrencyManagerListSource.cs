using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
	/// <summary>
	/// A list control's data source that hands it a binding manager already made (such as one taken for
	/// "Table" of a data set), so that selecting an item moves that manager's position. Mono's list
	/// controls take no "Table.Column" members; through this source they bind to "Column" alone.
	/// </summary>
	public sealed class CurrencyManagerListSource : IListSource, ICurrencyManagerProvider
	{
		public CurrencyManagerListSource(BindingManagerBase bindingManager)
		{
			CurrencyManager = (CurrencyManager)bindingManager;
		}

		public CurrencyManager CurrencyManager { get; }

		public bool ContainsListCollection => false;

		public IList GetList() => CurrencyManager.List;

		public CurrencyManager GetRelatedCurrencyManager(string dataMember) => string.IsNullOrEmpty(dataMember) ? CurrencyManager : null;
	}
}
