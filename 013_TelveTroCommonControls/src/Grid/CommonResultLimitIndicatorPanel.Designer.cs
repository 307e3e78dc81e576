using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Grid
{
	public partial class CommonResultLimitIndicatorPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private readonly Panel _panelForBorderColor;
		private readonly Label _leftLabel;
		private readonly Label _rightLabel;
		private readonly Panel _spacingPanel;
		private readonly PictureBox _pictureBox;
		private readonly Button _getMoreItemsButton;
		private EventHandler _resultLimitIncreased;
		private int _resultLimit;
		private int _resultLimitIncrementSize;
		private ToolTip _toolTip;
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			_toolTip = new ToolTip(components);
            SuspendLayout();
			// 
			// toolTip
			// 
			_toolTip.AutomaticDelay = 0;
			ResumeLayout(false);

		}
		#endregion
	}
}
