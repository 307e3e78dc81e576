/*
 * A base smart-part view that coordinates saving and the sizing of its top and bottom workspaces
 * through the composite UI event broker. A save first publishes a work-item-scoped request to end
 * the current edit, then a cancel-save request; either one can veto the save through a
 * CancelEventArgs. Preparing a top or bottom view sets that workspace's height and walks each of
 * its smart parts recursively, marking every ISmartControl editable and calling an overridable
 * visibility hook. The workspace and label properties are plain virtual auto-properties, so
 * derived classes must supply the real controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Model.Controls;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Controls.ActionView
{
	[SmartPart]
	public class ActionViewBase : UserControl, ISaveableView, ISingleFilterControlUser
	{
		#region Constructors
		public ActionViewBase()
		{
			InitializeComponent();
		}
		#endregion
		
		#region Events
		[EventPublication("Cancel save", PublicationScope.WorkItem)]
		public event EventHandler<CancelEventArgs> CabCancelSave;

		[EventPublication("End current edit on focused control", PublicationScope.WorkItem)]
		public event EventHandler<CancelEventArgs> CabItemDetailEndCurrentEditOnFocusedControl;

		[EventSubscription("Search filter, height changed")]
		public void OnSearchFilterHeightChanged(object sender, DataEventArgs<int> e)
		{
			// The broker passes the filter's new height in e.Data; TopDeckWorkspace must be
			// non-null, which the base auto-property is not unless a subclass or caller sets it.
			TopDeckWorkspace.Height = e.Data;
		}
		#endregion

		#region Properties
		public virtual CommonDeckWorkspace TopDeckWorkspace { get; set; }
		public virtual CommonDeckWorkspace BottomDeckWorkspace { get; set; }
		public virtual OutlookNavPaneHeaderLabel ViewDockTextLabel { get; set; }
		#endregion

		#region ISaveableView Members
		bool ISaveableView.SaveRecord()
		{
			var e = new CancelEventArgs();
			// The handler is copied to a local so the null check and the call see the same
			// invocation list.
			EventHandler<CancelEventArgs> endCurrentEditHandler = CabItemDetailEndCurrentEditOnFocusedControl;
			if (endCurrentEditHandler != null)
				endCurrentEditHandler(this, e);

			// If ending the edit is cancelled, the save stops here and the cancel-save event is
			// never raised.
			if (e.Cancel)
				return false;

			// With no cancel-save subscribers the save simply succeeds.
			if (CabCancelSave != null)
			{
				var cancelArgs = new CancelEventArgs();
				CabCancelSave(this, cancelArgs);
				// All subscribers share one args object, so the result reflects Cancel as it
				// stands after the last handler runs.
				return (cancelArgs.Cancel == false);
			}
			return true;
		}
		#endregion

		#region Public methods
		public virtual void SetTextLabel(string label)
		{
			// Unlike Title, this tolerates a missing label.
			if (ViewDockTextLabel != null)
				ViewDockTextLabel.Text = label;
		}

		public virtual void PrepareTopView(Size largestViewExtents)
		{
			// Only the height is taken from the largest extents; the current width is kept.
			TopDeckWorkspace.Size = new Size(TopDeckWorkspace.Size.Width, largestViewExtents.Height);
			SetControlStatuses(TopDeckWorkspace);
		}

		public virtual void PrepareBottomView(Size largestViewExtents)
		{
			BottomDeckWorkspace.Size = new Size(BottomDeckWorkspace.Size.Width, largestViewExtents.Height);
			SetControlStatuses(BottomDeckWorkspace);
		}

		public virtual string Title
		{
			get { return ViewDockTextLabel.Text; }
			set
			{
				ViewDockTextLabel.Visible = (string.IsNullOrEmpty(value) == false);
				ViewDockTextLabel.Text = value;
			}
		}
		#endregion

		#region Private methods
		private void SetControlStatuses(IWorkspace workspace)
		{
			// Smart parts that are not Controls are skipped.
			foreach (var window in workspace.SmartParts)
			{
                var control = window as Control;
				if (control != null)
					SetControlStatus(control);
			}
		}

		/// <summary>
		/// Depth-first walk: every descendant is visited, and each ISmartControl is made editable
		/// before the visibility hook can change it.
		/// </summary>
		private void SetControlStatus(Control control)
		{
			var label = control as ISmartControl;
			if (label != null)
			{
                label.IsEditable = true;

                SetControlVisibility(label);
			}

			foreach (Control childControl in control.Controls)
				SetControlStatus(childControl);
		}

		/// <summary>
		/// Empty hook; derived views override it to decide per-control visibility.
		/// </summary>
		protected virtual void SetControlVisibility(ISmartControl smartControl)
		{
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Injected by the composite UI container when the view is built.
		/// </summary>
		[ServiceDependency]
		public virtual WorkItem WorkItem { get; set; }

		public Action<Control> SingleFilterControlAction { get; set; }
		#endregion

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// ActionView
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "ActionView";
			Size = new Size(592, 464);
			ResumeLayout(false);
		}
		#endregion
	}
}
