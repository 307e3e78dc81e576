/*
 * Hosts one FilterSingleLine filter bar, with its search box hidden, in a 596x30 panel, and
 * exposes that filter through a read-only property so callers can configure it.
 */
#region Usings

using System.Windows.Forms;

#endregion

namespace TelveTro.Practice.Presentation.View
{
	public class FirmDashboardTabFilterControl : UserControl
	{
		private System.ComponentModel.IContainer components;

		public FirmDashboardTabFilterControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// Returns the instance that InitializeComponent creates in the constructor; nothing here
		/// replaces it afterwards.
		/// </summary>
		public Common.Controls.Filters.FilterSingleLine FilterSingleLineControl
		{
			get { return filterSingleLine1; }
		}

		#endregion

		#region Methods

		private void InitializeComponent()
		{
			this.filterSingleLine1 = new Common.Controls.Filters.FilterSingleLine();
			this.SuspendLayout();
			// 
			// filterSingleLine1
			// 
			this.filterSingleLine1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.filterSingleLine1.Location = new System.Drawing.Point(3, 5);
			this.filterSingleLine1.Name = "filterSingleLine1";
			this.filterSingleLine1.ShowSearch = false;
			this.filterSingleLine1.Size = new System.Drawing.Size(536, 24);
			this.filterSingleLine1.TabIndex = 1;
			// 
			// FirmDashboardTabFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.filterSingleLine1);
			this.Name = "FirmDashboardTabFilterControl";
			this.Size = new System.Drawing.Size(596, 30);
			this.ResumeLayout(false);
		}

		#endregion

    #region Controls

		private Common.Controls.Filters.FilterSingleLine filterSingleLine1;

		#endregion
  }
}
