/*
 * Builds a row of summary-option check boxes inside a given container. PaintOptions clears the
 * container, adds a caption label and then one check box per option, each bound two-way to that
 * option's Checked property. RefreshCheckBoxNames then sets each box's text from its option's
 * description. PaintOptions must run first, because RefreshCheckBoxNames finds each option through
 * the check box's Tag.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade.ReceiptDistribution;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	class SummarizeByCheckBoxBuilder
	{
		private readonly SummaryOptions _summaryOptions;
		private readonly Control _control;
		public SummarizeByCheckBoxBuilder(Control control, SummaryOptions summaryOptions)
		{
			_summaryOptions = summaryOptions;
			_control = control;
		}

		public void PaintOptions()
		{
			_control.Controls.Clear();
			int tabIndex = 0;
			var captionLabel = new CaptionLabel
				{
					Text = Strings.SummarizeByCheckBoxBuilder_SummarizeDetailBy,
					AddColon = false,
					Dock =  DockStyle.Left,
					AutoSize = true,
					Padding = new Padding(0, 0, 0, 0)
				};
			_control.Controls.Add(captionLabel);
			
			foreach (var option in _summaryOptions.Options)
			{
				var checkBox = new CaptionUltraCheckEditor
				               	{
				               		AutoSize = true,
				               		TabIndex = tabIndex++,
				               		Tag = option,
				               		Visible = true,
				               		Padding = new Padding(0, 0, 0, 0),
				               		Dock =  DockStyle.Left
				               	};
				
				// OnPropertyChanged pushes the new value to the option as soon as the box is
				// toggled, not when focus leaves it.
				checkBox.DataBindings.Add("Checked", option, "Checked", false, DataSourceUpdateMode.OnPropertyChanged);
				_control.Controls.Add(checkBox);
			}
		}

		public void RefreshCheckBoxNames()
		{
			foreach (Control control in _control.Controls)
			{
				var checkBox = control as CaptionUltraCheckEditor;
				if (checkBox != null)
				{
					// Check box text is set only here, since PaintOptions leaves it empty; the
					// caption label is skipped by the type test.
					control.Text = ((SummaryOption) control.Tag).Description();
				}
			}
		}
	}
}
