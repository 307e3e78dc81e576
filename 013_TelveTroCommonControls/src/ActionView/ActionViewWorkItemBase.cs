using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;

namespace TelveTro.Common.Controls.ActionView
{
	public abstract class ActionViewWorkItemBase : CommonWorkItemBase, IMementoWorkItem
	{
		/// <summary>
		/// Captures the state needed to rebuild this work item later; Restore takes the same
		/// memento back.
		/// </summary>
		public abstract IMemento GetRestorationInformation();
		public abstract void Restore(IMemento memento);

		/// <summary>
		/// Document title of the action view.
		/// </summary>
		public abstract string Title { get; set; }

		/// <summary>
		/// The name of the workspace to show the view.
		/// This controls where the view will be shown upon resetting the layout (e.g., QuickStart changes)
		/// </summary>
		public abstract string WorkSpaceNameForView { get; set; }
		
		/// <summary>
		/// the client size required for the complete action view
		/// </summary>
		public abstract Size ClientSize { get; }

		/// <summary>
		/// the title for the dialog that shows the entity. This is usually just a constant string.
		/// </summary>
		public abstract String DetailDialogTitle { get; set; }
	}
}
