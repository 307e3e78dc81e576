namespace TelveTro.Practice.Presentation.Help
{
	partial class HelpAboutScreen
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components =	null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if( disposing ) {
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
