/*
 * Inserts each new tool at index zero of a popup menu tool's collection, so the most recently
 * added tool appears first.
 */
namespace TelveTro.Common.Shell.Adapters
{
	using Infragistics.Practices.CompositeUI.WinForms.UIElements;
	using Infragistics.Win.UltraWinToolbars;

	public class ReverseOrderToolsCollectionUIAdapter : ToolsCollectionUIAdapter
	{
		public ReverseOrderToolsCollectionUIAdapter(PopupMenuTool popupMenuTool)
			: base(popupMenuTool.Tools)
		{
		}

		protected override int GetNewElementIndex(ToolBase tool)
		{
			return 0;
		}
	}
}
