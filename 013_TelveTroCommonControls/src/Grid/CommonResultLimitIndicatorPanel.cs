/*
 * Shows a bordered notice strip for a result list that was cut off at a limit, with an icon, a
 * left message, a right message and an optional button that raises the limit. The host must call
 * Initialize before the control is created, because OnCreateControl throws while the limit is
 * still zero outside Visual Studio. A button click adds the increment to ResultLimit and raises
 * ResultLimitIncreased, and subscribing to that event is what shows the button. PerformTranslation
 * pulls texts from the delegate properties, refreshes the tooltips and recomputes the minimum
 * width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls.Grid
{
	public partial class CommonResultLimitIndicatorPanel : Panel, ITranslator
	{
		public CommonResultLimitIndicatorPanel()
		{
			InitializeComponent();
            Dock = DockStyle.Fill;
            // The orange back color shows through the one-pixel padding as a border around the
            // info-colored inner panel.
            BackColor = Color.FromArgb(255, 145, 0);
            Padding = new Padding(1);
            _panelForBorderColor = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.Info };
			_leftLabel = new Label { AutoSize = true, Dock = DockStyle.Left, Visible = false ,Width = 300,Padding = new Padding(0, 5, 0, 0)};
            _spacingPanel = new Panel { Dock = DockStyle.Fill };
            _rightLabel = new Label { AutoSize = true, Dock = DockStyle.Right, Visible = false ,TextAlign = ContentAlignment.TopRight ,Padding = new Padding(0, 5, 5, 0)};
            _getMoreItemsButton = new Button {AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink ,Dock = DockStyle.Right ,Visible = false, Width = 90, TextAlign = ContentAlignment.MiddleCenter,UseVisualStyleBackColor = true};
			_pictureBox = new PictureBox {Padding = new Padding(3, 3, 2, 0), Width = 20, Visible = true ,Dock = DockStyle.Left, Image = Properties.Resources.Information16x16};

			_getMoreItemsButton.Click += GetMoreItemsButtonClick;

			Controls.Add(_panelForBorderColor);
            _panelForBorderColor.Controls.Add(_rightLabel);
			_panelForBorderColor.Controls.Add(_getMoreItemsButton);
            _panelForBorderColor.Controls.Add(_spacingPanel);
			_panelForBorderColor.Controls.Add(_leftLabel);
			// Docked controls are laid out from the last added to the first, so the icon, added
			// last, sits at the far left ahead of the left label.
			_panelForBorderColor.Controls.Add(_pictureBox);
			
			
			
			// These are default text sources; a host may replace them or set them to null, and
			// PerformTranslation reads them each time it runs.
			GetLeftText = GetResultLimitedText;
			GetToolTipMessage = GetToolTipMessageText;
		}

		private static string GetToolTipMessageText()
		{
			return StringFormatter.Format(ControlStrings.CommonResultLimitIndicatorPanel_ToolTip, Environment.NewLine);
		}

		private static string GetResultLimitedText()
		{
			return ControlStrings.CommonResultLimitIndicatorPanel_ResultsLimitedText;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Func<string> GetToolTipMessage { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Func<string> GetLeftText { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Func<string> GetRightText { get; set; }

		/// <summary>
		/// Sets both the current and the default limit without raising ResultLimitIncreased; for
		/// example, Initialize(100, 50) starts at 100 and each click adds 50.
		/// </summary>
		public void Initialize(int resultLimit, int resultLimitIncrementSize)
		{
			DefaultResultLimit = _resultLimit = resultLimit;
			_resultLimitIncrementSize = resultLimitIncrementSize;
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// A zero limit means Initialize was not called, which is allowed only at design time.
			if (_resultLimit == 0 && !ZenlelixEnvironment.InVisualStudio)
			{
				throw new InvalidOperationException(ControlStrings.CommonResultLimitIndicatorPanel_OnCreateControlInvalidOperationExceptionText);
			}
		}

		/// <summary>
		/// Padding and BackColor are fixed by the constructor, so the designer never writes them
		/// out.
		/// </summary>
		public bool ShouldSerializePadding()
		{
			return false;
		}

		public bool ShouldSerializeBackColor()
		{
			return false;
		}

		#region Result Limit

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ResultLimit
		{
			get
			{
				return _resultLimit;
			}
			// Only the button click goes through this setter, so only an increase raises
			// ResultLimitIncreased.
			private set
			{
				_resultLimit = value;
				if (_resultLimitIncreased != null)
				{
					_resultLimitIncreased(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Writes the field directly, so no ResultLimitIncreased handlers run and
		/// DefaultResultLimit keeps its value.
		/// </summary>
		public void RestoreResultLimit(int resultLimit)
		{
			_resultLimit = resultLimit;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DefaultResultLimit { get; private set; }
		
		public void ResetResultLimit()
		{
			_resultLimit = DefaultResultLimit;
		}

		[DefaultValue("")]
		public string LeftText
		{
			get { return _leftLabel.Text; }
			set
			{
				_leftLabel.Text = value;
				// A null or empty text hides the label.
				_leftLabel.Visible = !String.IsNullOrEmpty(value);
			}
		}

		[DefaultValue("")]
		public string RightText
		{
			get
			{
				return _rightLabel.Text;
			}
			set
			{
				_rightLabel.Text = value;

				_rightLabel.Visible = !String.IsNullOrEmpty(value);
			}
		}

		[DefaultValue("")]
		public string IconToolTip
		{
			get
			{
				return _toolTip.GetToolTip(_pictureBox);
			}
		    set
			{
				_toolTip.SetToolTip(_pictureBox, value);
			}
		}

		/// <summary>
		/// Adding a handler shows the button and removing one hides it; both recompute the minimum
		/// width, which includes the button's preferred width.
		/// </summary>
		public event EventHandler ResultLimitIncreased
		{
			add
			{
				_getMoreItemsButton.Visible = true;
				_resultLimitIncreased += value;
			    SetWidth();
				
			}
			remove
			{
				_getMoreItemsButton.Visible = false;
				_resultLimitIncreased -= value;
				SetWidth();
			}
		}

		public bool IsGetMoreItemsButtonFocused()
		{
			return _getMoreItemsButton.Focused;
		}		
		
		#endregion

		/// <summary>
		/// For example, a limit of 100 with an increment of 50 becomes 150 after one click and 200
		/// after two.
		/// </summary>
		private void GetMoreItemsButtonClick(object sender, EventArgs e)
		{
			ResultLimit += _resultLimitIncrementSize;
		}

		#region ITranslator Members

		public void PerformTranslation()
		{
			if (GetLeftText != null)
			{
				LeftText = GetLeftText();
				_toolTip.ToolTipTitle = LeftText; 
			}

			if (GetToolTipMessage != null)
			{
				var toolTipMessage = GetToolTipMessage();
				_toolTip.SetToolTip(_pictureBox, toolTipMessage);
				_toolTip.SetToolTip(_leftLabel, toolTipMessage);
			}
			else
			{
				// Without a message source every tooltip is cleared, including one set through
				// IconToolTip.
				_toolTip.RemoveAll();
			}

			if (GetRightText != null)
			{
				RightText = GetRightText();
			}

			_getMoreItemsButton.Text = ControlStrings.CommonResultLimitIndicatorPanel_GetMoreItemsButtonText;

			SetWidth();
		}

		#endregion

		/// <summary>
		/// The preferred widths of the icon, both labels and the button are summed, and the spacing
		/// panel is left out so it can shrink to nothing; a height of 0 leaves the height
		/// unbounded.
		/// </summary>
		private void SetWidth()
		{
		    var minWidth = _pictureBox.PreferredSize.Width + _leftLabel.PreferredSize.Width +
		                   _rightLabel.PreferredSize.Width +
		                   _getMoreItemsButton.PreferredSize.Width;
            MinimumSize = new Size(minWidth,0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches the handler attached in the constructor.
				_getMoreItemsButton.Click -= GetMoreItemsButtonClick;
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
