/*
 * Replaces everything in a detail section with one centered, bold message text box as wide as the
 * given print width. It also fixes the section at one column and a height of 1.0, lets it grow but
 * not shrink, and makes it visible.
 */
using System.Drawing;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Custom
{
	internal static class NoDataSubReport
	{
		internal static void ReplaceDetailWithTextBox(Detail detail, float printWidth)
		{
			var textBox = ReportUtility.CreateTextBox();
			textBox.Text = ReportStrings.NoDataSubReport_Text;
			textBox.Size = new SizeF(printWidth, .375F);
			textBox.Location = new PointF(0, 0.3125F);
			textBox.Font = new Font("Arial", 24, FontStyle.Bold);
			textBox.Alignment = TextAlignment.Center;
			textBox.VerticalAlignment = VerticalTextAlignment.Middle;

			detail.Controls.Clear();
			detail.Controls.Add(textBox);
			detail.CanGrow = textBox.CanGrow = true;
			detail.CanShrink = textBox.CanShrink = false;
			detail.ColumnCount = 1;
			detail.Height = 1.0F;
			detail.Visible = true;
		}
	}
}
