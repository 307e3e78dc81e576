using System.ComponentModel;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// Has no controls of its own; the components container is only created so Dispose has
	/// something to release.
	/// </summary>
	public class StaffTargetsOptionsForm : JalsaLiaForm
	{
		private IContainer components;

		public StaffTargetsOptionsForm()
		{
			// Windows Form Designer requires this call to be
			// used within the constructor.
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Clean up any resources being used.
			if (disposing)
			{
				// Only disposes components when disposing, leaving finalizer-time cleanup to the
				// base form.
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "StaffTargetsOptionsForm";
		}
	}
}
