/*
 * Offers a shortcut filter with a checkbox; when it is checked, FilterExpression excludes rows
 * whose tracking description is Cancelled or Completed. The checkbox state is loaded from and
 * saved to string settings under the given settings key. Each user change raises ControlChanged so
 * the owner can read FilterExpression again. When an InformationIconInfo is supplied, its values
 * are read again on every visibility change to show the icon with its tooltip and, while it is
 * visible, to force the checkbox on and lock it. PerformTranslation sets the label text and scales
 * both controls to the screen DPI.
 */
using JetBrains.Annotations;
using System;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Images;

namespace TelveTro.Practice.Controls.Grid
{
	internal class OpenProjectsOnlyShortcutFilterControl : FlowLayoutPanel, IShortcutFilterControl, ITranslator
	{
		#region InformationIconInfo
		/// <summary>
		/// Passed in by the caller and read again in OnVisibleChanged, so the caller can change
		/// these values after construction and have them take effect.
		/// </summary>
		internal class InformationIconInfo
		{
			public Boolean Visible { get; set; }
			public String ToolTipTitle { get; set; }
			public String ToolTipText { get; set; }
		}
		#endregion

		private const String OpenProjectsOnlySettingsKey = "OpenProjectsOnly";

		private readonly CommonStringKeyValueSettings _stringSettings;
		private readonly Func<String> _checkboxTextFunc;
		private readonly UltraCheckEditor _checkBox;
		private readonly Label _informationIcon;
		private readonly Infragistics.Win.UltraWinToolTip.UltraToolTipManager _toolTipManager;
		private readonly InformationIconInfo _info;

		/// <summary>
		/// These sizes are for 96 DPI. PerformTranslation resets to them before each scaling, so
		/// repeated calls do not compound the scale.
		/// </summary>
		private readonly Size _baseCheckBoxSize = new Size(20, 15);
		private readonly Size _baseInfoIconSize = new Size(22, 22);

		/// <summary>
		/// While false, checkbox changes are neither saved to settings nor reported through
		/// ControlChanged.
		/// </summary>
		private readonly DynamicallyBindable<Boolean> _saveCheckChanges = new DynamicallyBindable<Boolean>(true);

		public OpenProjectsOnlyShortcutFilterControl(String settingsKey, [NotNull] Func<String> checkboxTextFunc, InformationIconInfo info = null)
		{
			if (checkboxTextFunc == null) throw new ArgumentNullException("checkboxTextFunc");

			_checkboxTextFunc = checkboxTextFunc;
			_info = info;

			_stringSettings = new CommonStringKeyValueSettings(settingsKey);

			// Information Icon
			if (_info != null)
			{
				_informationIcon = new Label();
				_informationIcon.Image = Loader.LoadImage("Information", ImageTypes.GridIcon);
				_informationIcon.BackColor = SystemColors.Info;
				_informationIcon.Paint += new PaintEventHandler(_informationIcon_Paint);
				_informationIcon.Size = _baseInfoIconSize;
				_informationIcon.Margin = new Padding(0, 0, 10, 0);
				_informationIcon.Visible = _info.Visible;
				Controls.Add(_informationIcon);
			}
			
			// Checkbox
			_checkBox = new UltraCheckEditor();
			_checkBox.Size = _baseCheckBoxSize;
			// A missing setting leaves the box unchecked.
			_checkBox.Checked = _stringSettings.GetBoolean(OpenProjectsOnlySettingsKey) ?? false;
			_checkBox.CheckedChanged += new EventHandler(UltraCheckEditorShortcutFilterControl_CheckedChanged);
			Controls.Add(_checkBox);

			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			
			_toolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(Container);
		}

		private void _informationIcon_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder(e.Graphics, _informationIcon.DisplayRectangle, Color.FromArgb((255), (145), (000)), ButtonBorderStyle.Solid);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Deal with Information Control being controlled by external coupled filter
			if (_info != null)
			{
				_informationIcon.Visible = _info.Visible;
				_toolTipManager.SetUltraToolTip(_informationIcon, new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo { ToolTipTitle = _info.ToolTipTitle, ToolTipText = _info.ToolTipText });

				if (_info.Visible)
				{
					// Forcing the box on must not overwrite the user's stored choice or raise
					// ControlChanged, so saving is suspended only for this single assignment.
					using (_saveCheckChanges.BoundTo(false))
					{
						_checkBox.Checked = true;
					}
					// Disabled so the user cannot clear a check that the coupled information state
					// requires.
					_checkBox.Enabled = false;
				}
				else
				{
					_checkBox.Enabled = true;
				}
			}
		}

		private void UltraCheckEditorShortcutFilterControl_CheckedChanged(object sender, EventArgs e)
		{
			if (_saveCheckChanges.Value)
			{
				_stringSettings.SetBoolean(OpenProjectsOnlySettingsKey, _checkBox.Checked);
				OnControlChanged();
			}
		}

		public Control ToControl()
		{
			return this;
		}

		public Expression FilterExpression
		{
			get
			{
				// Returns null while the checkbox is clear; when it is checked, the expression
				// excludes the two closed tracking descriptions.
				Expression openProjectsRestriction = null;
				if (_checkBox.Checked)
				{
					openProjectsRestriction &= Expression.Constant(Fields.TrackingDescriptionKey.NotIn(new Expression[]
					{
						TrackingDescription.Cancelled,
						TrackingDescription.Completed
					}));
				}

				return openProjectsRestriction;
			}
		}

		public event EventHandler ControlChanged;
		public void OnControlChanged()
		{
			EventHandler handler = ControlChanged;
			handler?.Invoke(this, EventArgs.Empty);
		}

		#region ITranslator Members
		public void PerformTranslation()
		{
			_checkBox.Text = _checkboxTextFunc();

			using (Graphics g = CreateGraphics())
			{
				// Example: at 144 DPI both factors are 1.5, so the 20 by 15 checkbox is scaled by
				// 1.5. Its width then grows by the measured text width, rounded up.
				var scaleFactorX = g.DpiX / 96;
				var scaleFactorY = g.DpiY / 96;

				// Checkbox scaling and increasing width
				_checkBox.Size = _baseCheckBoxSize;
				_checkBox.Scale(new SizeF(scaleFactorX, scaleFactorY));
				_checkBox.Width += ((Int32)Math.Ceiling(g.MeasureString(_checkBox.Text, Font).Width));

				if (_info != null)
				{
					// Information icon scaling
					_informationIcon.Size = _baseInfoIconSize;
					_informationIcon.Scale(new SizeF(scaleFactorX, scaleFactorY));
				}
			}
		}
		#endregion

		protected override void Dispose(Boolean disposing)
		{
			// Detaches the checked handler that the constructor attached.
			_checkBox.CheckedChanged -= new EventHandler(UltraCheckEditorShortcutFilterControl_CheckedChanged);

			base.Dispose(disposing);
		}
	}
}
