using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Log;

namespace TelveTro.Common.Controls.IUI
{
	/// <summary>
	/// This class is the parent class of all controls that are hosted by a screen, and that work with
	/// the IScreenControl interface.
	/// </summary>
	public class ScreenControlBase : UserControl, IScreenControl
	{
		private System.ComponentModel.Container components;

		private ScreenContainerPanel screenContainer;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenContainerPanel ScreenContainer
		{
			get { return screenContainer; }
			set { screenContainer = value; }
		}

		public ScreenControlBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Called to dispose of resources held by this object.
		/// </summary>
		/// <param name="disposing">True if this object is being disposed, false otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released, and only on an explicit Dispose, not from a
			// finalizer.
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Overriden to provide help content to the UserControl.
		/// </summary>
		protected virtual ZenlelixHelp HelpProvider
		{
			// Null means no custom help; OnHelpRequested then leaves the request to the base
			// behaviour.
			get { return null; }
		}

		/// <summary>
		/// Helps form set the help context.
		/// </summary>
		/// <param name="hevent">The help event arguments.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (HelpProvider != null)
			{
				// Marking the event handled stops it moving up to parent controls, but
				// base.OnHelpRequested still runs and raises HelpRequested.
				hevent.Handled = true;
				HelpProvider.RequestHelp();
			}
			base.OnHelpRequested (hevent);
		}
	}
}
