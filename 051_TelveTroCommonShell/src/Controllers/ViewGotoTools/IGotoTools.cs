/*
 * Declares the internal contract for go-to tools that build elements into toolstrip and menu
 * extension sites, add items from memento work items, report the checked toolbar item's index, and
 * get or set mementos by index.
 */
namespace TelveTro.Common.Shell.Controllers.ViewGotoTools
{
	using System;


	using TelveTro.Common.Controls.CommonShell;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Shell.WorkItems;
	using Infragistics.Win.UltraWinToolbars;
	using Microsoft.Practices.CompositeUI.Utility;
	using Microsoft.Practices.CompositeUI.WinForms;

	internal interface IGotoTools
	{
		/// <summary>
		/// Raised when a toolbar item is clicked; its event data carries an int value.
		/// </summary>
		event EventHandler<DataEventArgs<int>> ToolbarItemClicked;

		int Count { get; }

		void BuildToolStripUIElement(MainWorkItem mainWorkItem, UIElementInfo uiElementInfo, string extensionSite);

		void BuildMenuUIElement(MainWorkItem mainWorkItem, UIElementInfo uiElementInfo, string extensionSite);

		void AfterUIElementsAreBuilt();

		bool UiElementsExist();

		void RemoveUiElementsWithRegardToCheckedItem();

		void RemoveAllUiElements();

		bool AddItem(IMementoWorkItem workItem);

		int IndexOfCheckedToolbarItem();

		IMemento GetMemento(int index);

		void SetMemento(int index, IMemento memento);

		void CheckItem(int index);

		void SetSpecialMementoBehavior();
	}

}
