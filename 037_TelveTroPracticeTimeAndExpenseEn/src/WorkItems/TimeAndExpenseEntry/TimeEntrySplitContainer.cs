/*
 * Remembers the height of a split container's bottom panel between sessions, stored as an integer
 * in client settings under a fixed screen key. LoadSplitSize restores the height and only then
 * hooks SplitterMoved, whose handler writes the new bottom height back after each move.
 */
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Settings.Client;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public class TimeEntrySplitContainer : KernelStackSpaceProtectionSplitContainer
	{
		//****************************************************************************
		private const string ScreenSettingsKey = "Actions.TimeAndExpenseEntry.SplitContainer";
		private const string BottomPanelSizeSettingsKey = "BottomPanelSize";

		private readonly CommonStringKeyValueSettings _stringSettings = new CommonStringKeyValueSettings(ScreenSettingsKey);

		//****************************************************************************
		public void LoadSplitSize()
		{
			// Unhooked while the splitter is positioned, so restoring the saved size does not
			// write itself back.
			SplitterMoved -= TimeEntrySplitContainer_SplitterMoved;

			// Load bottom panel size from client settings
			int size = _stringSettings.GetInt32(BottomPanelSizeSettingsKey) ?? Panel2MinSize;

			// Calculate split distance from desired size of bottom panel
			int splitterDistance = Height - size;
			// For example, a height of 400 and a saved size of 150 give a distance of 250. A saved
			// size at least as large as the height leaves the splitter where it is.
			if (splitterDistance > 0)
			{
				SplitterDistance = splitterDistance;
			}

			// Save size of bottom panel whenever splitter is dragged
			SplitterMoved += TimeEntrySplitContainer_SplitterMoved;
		}

		//****************************************************************************
		private void TimeEntrySplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Stores the bottom panel height, not the splitter distance, so the panel keeps its
			// size when the control is resized.
			_stringSettings.SetInt32(BottomPanelSizeSettingsKey, Height - SplitterDistance);
		}
	}
}
