using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
	/// <summary>
	/// Represents a Windows text box control that accepts numeric values.
	/// </summary>
	public class NumericTextBox : TelveTro.Common.Controls.ZenlelixTextBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The min value that can be entered.
		/// </summary>
		private double minValue =  Int32.MinValue;

		/// <summary>
		/// The max value that can be entered.
		/// </summary>
		private double maxValue = Int32.MaxValue;

		/// <summary>
		/// defines the type of numeric to validate.
		/// </summary>
		private NumericTypeStyle numericType = NumericTypeStyle.Int;

		/// <summary>
		/// indicates if negatives should be displayed in parentheses.
		/// </summary>
		private bool negativesInParentheses = false;

		/// <summary>
		/// indicates if the color of negative # should be different than the color of
		/// positive #s.
		/// </summary>
		private System.Drawing.Color negativeValueColor = System.Drawing.Color.Black;

		/// <summary>
		/// Indicates if the text box will format numbers to a fixed number of decimal
		/// places.
		/// </summary>
		private bool fixedDecimalPlaces = false;

		/// <summary>
		/// The number of decimal places that will be displayed for this number.
		/// This property is ignored in FixedDecimalPlaces is set to false.
		/// </summary>
		private int numDecimalPlaces = 2;

		/// <summary>
		/// indicates whether the 1000's separator will be displayed.
		/// </summary>
		private bool show1000sSeparator = true;

		/// <summary>
		/// Indicates if a zero value will be displayed.
		/// </summary>
		private bool displayZero = false;

		/// <summary>
		/// The error message that displays when the value is less than the min value.
		/// </summary>
		private const string defaultMinValueErrorMessage = "Value must be greater than <MinValue>.";

		/// <summary>
		/// The error message that displays when the value is less than the min value.
		/// </summary>
		private string minValueErrorMessage = "Value must be greater than <MinValue>.";

		/// <summary>
		/// The color of positive values.
		/// </summary>
		private System.Drawing.Color positiveValueColor;

		/// <summary>
		/// Indicates whether the user is doing data entry or if it's something else, like
		/// leaving the textbox.
		/// </summary>
		private bool doingDataEntry = false;

		#region Properties
		/// <summary>
		/// The min value that can be entered.
		/// </summary>
		[DefaultValue(Int32.MinValue)]
		[Category("Behavior"), Description("The minimum valid value that can be entered in the textbox.")]
		public double MinValue
		{
			get
			{
				return minValue;
			}
			set
			{ 
				// The clamp depends on NumericType at the time of setting, so set NumericType
				// before MinValue; changing the type later does not re-clamp the stored limit.
				if (numericType == NumericTypeStyle.Int)
				{
					if (value > Int32.MinValue)
					{
						minValue = value;
					}
					else 
					{
						minValue = Int32.MinValue;
					}
				} 
				else if (numericType == NumericTypeStyle.Long)
				{
					if (value > Int64.MinValue)
					{
						minValue = value;
					}
					else
					{
						minValue = Int64.MinValue;
					}
				}
				else if (numericType == NumericTypeStyle.Double)
				{
					if (value > Double.MinValue)
					{
						minValue = value;
					}
					else
					{
						minValue = Double.MinValue;
					}
				} 
				else if (numericType == NumericTypeStyle.Float)
				{
					if (value > Single.MinValue)
					{
						minValue = value;
					}
					else
					{
						minValue = Single.MinValue;
					}
				}
			}
		}

		/// <summary>
		/// The max value that can be entered.
		/// </summary>
		[DefaultValue(Int32.MaxValue)]
		[Category("Behavior"), Description("The maximum valid value that can be entered in the textbox.")]
		public double MaxValue
		{
			get { return maxValue; }
			set
			{ 
				// A negative maximum is raised to 0, so the upper limit can never be below zero.
				if (value < 0)
				{ 
					value = 0;
				}

				// As with MinValue, the clamp uses the current NumericType, so assign the type
				// first.
				if (numericType == NumericTypeStyle.Int)
				{
					if (value < Int32.MaxValue)
					{
						maxValue = value;
					}
					else
					{
						maxValue = Int32.MaxValue;
					}
				} 
				else if (numericType == NumericTypeStyle.Long)
				{
					if (value < Int64.MaxValue)
					{
						maxValue = value;
					}
					else
					{
						maxValue = Int64.MaxValue;
					}
				}
				else if (numericType == NumericTypeStyle.Double)
				{
					if (value < Double.MaxValue)
					{
						maxValue = value;
					}
					else
					{
						maxValue = Double.MaxValue;
					}
				} 
				else if (numericType == NumericTypeStyle.Float)
				{
					if (value < Single.MaxValue)
					{
						maxValue = value;
					}
					else
					{
						maxValue = Single.MaxValue;
					}
				}
			}
		}

		/// <summary>
		/// The data type of the value in the textbox.
		/// </summary>
		[DefaultValue(NumericTypeStyle.Int)]
		[Category("Behavior"), Description("The data type of the value in the textbox.")]
		public NumericTypeStyle NumericType
		{
			get
			{
				return numericType;
			}
			set
			{ 
				numericType = value;
			}
		}

		/// <summary>
		/// Indicates whether negative values should be displayed in parentheses.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance"), Description("Indicates whether negative values should be displayed in parentheses.")]
		public bool NegativesInParentheses
		{
			get
			{ 
				return negativesInParentheses;
			}
			set
			{ 
				negativesInParentheses = value;
			}
		}

		/// <summary>
		/// Indicates the color of negative values.
		/// </summary>
		[Category("Appearance"), Description("Indicates the color of negative values.")]
		public System.Drawing.Color NegativeValueColor
		{
			get 
			{ 
				return negativeValueColor;
			}
			set 
			{
				negativeValueColor = value;
			}
		}

		/// <summary>
		/// Determines whether the NegativeValueColor property should be serialized.
		/// </summary>
		/// <returns>true if it should be serialized, false otherwise</returns>
		public bool ShouldSerializeNegativeValueColor()
		{ 
			return this.NegativeValueColor != System.Drawing.Color.Black;
		}

		/// <summary>
		/// Resets the NegativeValueColor property.
		/// </summary>
		public void ResetNegativeValueColor()
		{
			this.NegativeValueColor = System.Drawing.Color.Black;
		}

		/// <summary>
		/// Indicates if the text box will format numbers to a fixed number of decimal
		/// places.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance"), Description("Indicates if the text box will format numbers to a fixed number of decimal places.")]
		public bool FixedDecimalPlaces
		{
			get { return fixedDecimalPlaces; }
			set { fixedDecimalPlaces = value; }
		}

		/// <summary>
		/// The number of decimal places that will be displayed for this number.
		/// This property is ignored in FixedDecimalPlaces is set to false.
		/// </summary>
		[DefaultValue(2)]
		[Category("Appearance"), 
			Description("The number of decimal places that will be displayed for this number.  This property is ignored in FixedDecimalPlaces is set to false.")]
		public int NumDecimalPlaces
		{ 
			get
			{ 
				return numDecimalPlaces;
			}
			set
			{
				if (value < 0)
					value = 0;
				numDecimalPlaces = value;
			}
		}

		/// <summary>
		/// Indicates whether the 1000's separator will be inserted.
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance"), Description("Indicates whether the 1000's separator will be inserted.")]
		public bool Show1000sSeparator
		{
			get
			{
				return show1000sSeparator;
			}
			set
			{
				this.show1000sSeparator = value;
			}
		}

		/// <summary>
		/// Indicates if a zero value will be displayed.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behavior"), Description("Indicates if a zero value will be displayed.")]
		public bool DisplayZero
		{
			get
			{
				return this.displayZero;
			}
			set
			{
				this.displayZero = value;
			}
		}

		/// <summary>
		/// The text of this control as an int.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public int Integer
		{ 
			get
			{ 
				try
				{
					return Int32.Parse(Text, NumberStyles.Integer | NumberStyles.AllowThousands | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
				} 
				catch (FormatException)
				{
					return 0;
				}
			}
			set
			{ 
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The text of this control as a long.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public long LongInteger
		{ 
			get
			{ 
				try
				{
					return Int64.Parse(Text, NumberStyles.Integer | NumberStyles.AllowThousands | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
				} 
				catch (FormatException)
				{
					return 0;
				} 
			}
			set
			{ 
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The text of this control as a float.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float Float
		{ 
			get
			{ 
				try
				{
					return Single.Parse(Text, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
				} 
				catch (FormatException)
				{
					return 0;
				}
			}
			set
			{ 
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The text of this control as a double.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Double
		{ 
			get
			{ 
				try
				{
					return Double.Parse(Text, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
				} 
				catch (FormatException)
				{
					return 0;
				}
			}
			set
			{ 
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The error message that displays when the value is less than the min value.
		/// </summary>
		[DefaultValue(defaultMinValueErrorMessage)]
		[Category("Behavior"), Description("The error message that displays when the value is less than the min value.")]
		public string MinValueErrorMessage
		{
			get
			{ 
				return minValueErrorMessage;
			}
			set
			{ 
				minValueErrorMessage = value;
			}
		}

		/// <summary>
		/// Specifies how text is aligned in a text box control.
		/// </summary>
		[DefaultValue(System.Windows.Forms.HorizontalAlignment.Right)]
		public HorizontalAlignment TextAlign
		{
            get
            {
                if (Appearance.TextHAlign == Infragistics.Win.HAlign.Center)
                {
                    return HorizontalAlignment.Center;
                }
                else if (Appearance.TextHAlign == Infragistics.Win.HAlign.Left)
                {
                    return HorizontalAlignment.Left;
                }
                else
                {
                    return HorizontalAlignment.Right;
                }
            }
            set
            {
                if (value == HorizontalAlignment.Center)
                {
                    Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
                }
                else if (value == HorizontalAlignment.Left)
                {
                    Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
                }
                else
                {
                    Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
                }
            }
        }

		#endregion

		/// <summary>
		/// The last valid text entered.
		/// </summary>
		private string value = String.Empty;

		/// <summary>
		/// Initializes a new instance of the NumericTextBox class as part of a container.
		/// </summary>
		/// <param name="container">The IContainer that contains this control.</param>
		public NumericTextBox(System.ComponentModel.IContainer container) 
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			container.Add(this);
			
			InitializeComponent();
			positiveValueColor = ForeColor;
			value = Text;
		}

		/// <summary>
		/// Initializes a new instance of the NumericTextBox class.
		/// </summary>
		public NumericTextBox()
		{
			InitializeComponent();
			positiveValueColor = ForeColor;
			value = Text;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the object.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Event Handlers
		/// <summary>
		/// Designer generated code
		/// </summary>
		private void InitializeComponent()
		{
			TextAlign = HorizontalAlignment.Right;
		}
		
		/// <summary>
		/// The control's parent has changed.
		/// </summary>
		/// <param name="e">The source of the event.</param>
		protected override void OnParentChanged(EventArgs e)
		{ 
            // A control left empty shows a zero once it is placed on a parent, when zeros are to
            // be displayed.
            if (displayZero && Text.Length == 0)
			{ 
				string zeroString = "0";
				FormatDecimalPlaces(ref zeroString);
				Text = zeroString;
			}
			base.OnParentChanged(e);
		}

		/// <summary>
		/// The control has been entered.
		/// </summary>
		/// <param name="e">The source of the event.</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "<Pending>")]
		protected override void OnEnter(EventArgs e)
		{
			// A read-only or disabled box keeps its formatted text, with parentheses and
			// separators, on entry.
			if (this.ReadOnly == true || this.Enabled == false)
			{
				base.OnEnter(e);
				return;
			}

			// Set before any Text change here, so OnTextChanged and FormatCommonStrings treat the
			// edits as data entry and do not clear zeros or add parentheses.
			this.doingDataEntry = true;
			string text = this.Text;

			// remove any negative formatting
			FormatNegative(ref text, false);

			if (displayZero)
			{ 
				double val = 0;
				try
				{
					val = Convert.ToDouble(text, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					val = 0;
				}

				// A zero is cleared on entry so the user types over an empty box.
				if (val == 0)
				{ 
					this.Text = "";
					base.OnEnter(e);
					return;
				}
			}

			if (text != this.Text)
			{
				this.Text = text;
			}

			base.OnEnter(e);
		}

		/// <summary>
		/// The text of the control has changed.
		/// </summary>
		/// <param name="e">The source of the event.</param>
		protected override void OnTextChanged(EventArgs e)
		{ 
			// if this value is valid, use it, else restore the last valid value
			if (IsValid(Text, false))
			{ 
				// The last accepted text is kept so that an invalid change can be rolled back
				// below.
				this.value = Text;
			}
			else if (!IsWholeNumberType(numericType) && value.IndexOf('.') != -1 && Text.IndexOf('.') == -1)
			{ 
				// if only a decimal place has been removed, ignore it
				 Text = value.Split('.') [ 0 ];

                if (this.IsInEditMode)
				{ 
					this.SelectionStart = this.Text.Length;
				}
			} 
			else
			{ 
				// Setting Text from inside OnTextChanged raises this handler again; the stored
				// value is valid, so the second pass takes the first branch and ends.
				Text = value;
			}

			string text = this.Text;
			FormatNegative(ref text, false);
			
			// remember selection start if needed
			int selectionStart = -1;
            if (this.IsInEditMode)
			{ 
                selectionStart = this.SelectionStart;
			}

			if (this.show1000sSeparator) 
			{ 
				// The out parameter always overwrites the selection captured above, so the caret
				// position comes from the separator logic when separators are on.
				AddCommasToValue(ref text, out selectionStart);
			}

			double textVal = 0;
			FormatCommonStrings(ref text);

			// try to convert to double
			if (text.Length > 0 && text != "-" && text != ".")
			{
				try 
				{ 
					textVal = Convert.ToDouble(text, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{ 
					textVal = 0;
				}
			}

			if (textVal < 0)
			{
				ForeColor = negativeValueColor;
			}
			else
			{ 
				ForeColor = positiveValueColor;
			}

			// Parentheses are only applied when not entering data, so the user always edits a
			// plain leading minus sign.
			FormatNegative(ref text, !doingDataEntry);

			if (text != Text)
			{ 
				Text = text;
			}

			// Restores the caret after Text was replaced, since assigning Text moves the caret.
			if (IsInEditMode && selectionStart >= 0)
			{ 
				SelectionStart = selectionStart;
			}

			base.OnTextChanged(e);
		}

		/// <summary>
		/// A key is pressed.  Skip separators.
		/// </summary>
		/// <param name="e">The source of the event.</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "<Pending>")]
		protected override void OnKeyDown(KeyEventArgs e)
		{ 
			// If not data entry mode or the control is readonly, that's the custom 
			// behavior we need.
			if (this.ReadOnly == true || this.Enabled == false || this.IsInEditMode == false)
			{ 
				base.OnKeyDown(e);
				return;
			}
	
			// Moves the caret past a separator so Delete removes the digit after it and not the
			// comma, which would be put back straight away.
			if (e.KeyCode == Keys.Delete)
			{ 
				// skip over the comma
                while (this.SelectionStart < this.Text.Length && this.SelectionLength == 0 &&
                    this.Text.Substring(this.SelectionStart, 1).IndexOf(',') == 0)
                {
                    this.SelectionStart = this.SelectionStart + 1;
                }
			} 
			else if (e.KeyCode == Keys.Back)
			{
				// skip over the comma
				while (this.SelectionStart > 0 && this.SelectionLength == 0 && 
                    this.Text.Substring(this.SelectionStart - 1, 1).IndexOf(',') == 0)
                {
                    this.SelectionStart = this.SelectionStart - 1;
                }
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// A key is pressed.
		/// </summary>
		/// <param name="e">The source of the event.</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "<Pending>")]
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// If not data entry mode or the control is read-only then that's the normal behavior
			// we need.
			if (this.ReadOnly == true || this.Enabled == false || this.IsInEditMode == false)
			{ 
				base.OnKeyPress(e);
				return;
			}

			char c = e.KeyChar;
			// Builds the text as it would be after the key press replaces the current selection,
			// so the range check sees the result and not the old text.
			string newText = this.Text.Substring(0, this.SelectionStart) + c.ToString(CultureInfo.InvariantCulture) +
				this.Text.Substring(this.SelectionStart + this.SelectionLength);

			// allow control chars, but validate non-control chars
			if (!Char.IsControl(c))
			{ 
				// check if the character is a valid input char, and if the new numeric values will be valid.
				if (!ValidateChar(c) || !IsValid(newText, false))
				{
					e.Handled = true;
				}
			}
	
			base.OnKeyPress(e);
		}

		/// <summary>
		/// The control is being left.
		/// </summary>
		/// <param name="e">Provides cancel data for the event.</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "<Pending>")]
		protected override void OnValidating(CancelEventArgs e)
		{ 
			// Cleared first so the formatting below runs in leaving mode: zeros may be cleared and
			// parentheses applied.
			this.doingDataEntry = false;
			if (this.Text.Length > 0)
			{
				double parsedValue = 0;
				try
				{ 
					// Text still holds separators and may hold parentheses here, so this parse can
					// fail and count the value as 0; a zero is never checked against MinValue.
					parsedValue = Convert.ToDouble(this.Text, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					parsedValue = 0;
				}

				// Only the minimum is checked here; the maximum is enforced while typing, because
				// IsValid rejects values over it on each key press.
				if (parsedValue != 0 && parsedValue < this.MinValue)
				{
					string message = this.MinValueErrorMessage;
					// The "<MinValue>" placeholder in the message is replaced with the limit, for
					// example "Value must be greater than 10.".
					message = message.Replace("<MinValue>", this.MinValue.ToString(CultureInfo.InvariantCulture));
					ErrorProvider.SetError(this, message);
					// Cancelling keeps focus in the box until the value reaches the minimum or the
					// box is cleared.
					e.Cancel = true;
					base.OnValidating (e);
					return;
				}
				else
				{	// if number entered is valid, then clear errror on this control
					ErrorProvider.SetError(this, "");
				}

				string text = base.Text;
				FormatNegative(ref text, false);
				FormatCommonStrings(ref text);
				// Done before decimal formatting: "007.5" becomes "7.5", then with 2 fixed places
				// "7.50".
				RemoveLeadingZeroes(ref text);
	
				// if not a whole number, format decimal places.  The return statement above insures
				// the text here will be valid
				if (!IsWholeNumberType(numericType))
				{
					FormatDecimalPlaces(ref text);
				}

				if (negativesInParentheses)
				{
					FormatNegative(ref text, true);
				}
			
				if (text != base.Text)
				{ 
					this.Text = text;
				}
			} 
			else if (this.displayZero)
			{ 
				// display a zero here
				string zeroString = "0";

				FormatDecimalPlaces(ref zeroString);

				this.Text = zeroString;
			}


			base.OnValidating (e);
		}

		/// <summary>
		/// OnValidated event
		/// </summary>
		/// <param name="e">The source of the event.</param>
		protected override void OnValidated(EventArgs e) 
		{ 
			// if possible from a shift tab action
			if (this.Focused)
			{ 
				// If focus stayed in the box after validation, data-entry mode is turned back on
				// so later edits are not reformatted as if leaving.
				this.doingDataEntry = true;
			}

			base.OnValidated (e);
		}

		/// <summary>
		/// OnLeave event
		/// </summary>
		/// <param name="e">The source of the event.</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "<Pending>")]
		protected override void OnLeave(EventArgs e)
		{
			this.doingDataEntry = false;
			base.OnLeave (e);
		}

		/// <summary>
		/// Raises the DataBindingsChanged event when bindings are changed -- also checks for the change action to be an add
		/// and revalidates the data to make sure it's displayed correctly.
		/// </summary>
		/// <param name="action">One of the CollectionChangeAction values.</param>
        [SuppressMessage("Microsoft.Security.Xaml", "CA2153:AvoidHandlingPlatformExceptions", Justification = "<Pending>")]
		protected override void OnDataBindingsChanged(System.ComponentModel.CollectionChangeAction action)
		{ 
			if (action == CollectionChangeAction.Add || action == CollectionChangeAction.Refresh)
			{ 
				string text = this.Text;
				// Bound values are normalised; a zero becomes empty unless DisplayZero is set.
				RemoveLeadingZeroes(ref text);

				// set valid text
				if (!IsValid(text, true))
				{
					Text = "";
				}
				else if (this.Text != text)
				{ 
					this.Text = text;
				}
			}

			base.OnDataBindingsChanged (action);
		}
		#endregion
			
		/// <summary>
		/// Validates that a keypress corresponds to a valid character.
		/// </summary>
		/// <param name="c">The character to validate.</param>
		/// <returns>True if the char is valid.</returns>
		protected override bool ValidateChar(char c)
		{ 
			// -, ., or 0-9
			if ((c >= '0' && c <= '9') || 
				(!IsWholeNumberType(numericType) && numDecimalPlaces > 0 && c == '.') ||
				(this.minValue < 0 && c  == '-'))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true if the passed value is valid.
		/// </summary>
		/// <param name="val">The string to validate.</param>
		/// <param name="leaving">Indicates if the control is leaving.</param>
		/// <returns>True if the string is a valid increment/decrement value.</returns>
		protected override bool IsValid(string val, bool leaving)
		{   
			if (val == null || val.Length == 0)
			{ 
				return true;
			}

			FormatNegative(ref val, false);

			// more than one dot not allowed
			if (val.Split('.').Length > 2)
			{ 
				return false;
			}

			// check for - or . when data entry is done
			if (leaving)
			{ 
				// On leaving, a lone sign is not a number; while typing it is allowed below as the
				// start of a negative value.
				if (val == "-" || val == "-.")
				{ 
					return false;
				}
			}
			else
			{ 
				// but the - or . is valid when doing data entry
				if (!IsWholeNumberType(numericType))
				{ 
					if (val == ".")
					{ 
						return true;
					}

					if (minValue < 0 && val == "-.")
					{ 
						return true;
					}
				}

				// A lone minus is only allowed while typing and only when the minimum is negative.
				if (minValue < 0 && val == "-")
				{ 
					return true;
				}
			}

			// parse as a double, then range check
			val = val.Replace(",", "");

			double parsedValue;
			try
			{ 
				parsedValue = Convert.ToDouble(val, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{ 
				return false;
			}

			if (numericType == NumericTypeStyle.Double)
			{ 
				// The minimum is only checked when leaving, so typing "-" then digits toward a
				// larger negative is never blocked part way; zero is exempt from the minimum.
				if ((leaving && parsedValue != 0 && (parsedValue < minValue || parsedValue < Double.MinValue)) || 
					parsedValue > maxValue || parsedValue > Double.MaxValue)
				{ 
					return false;
				}
			} 
			else if (numericType == NumericTypeStyle.Int)
			{ 
				if ((leaving && parsedValue != 0 && (parsedValue < minValue || parsedValue < Int32.MinValue)) || 
					parsedValue > maxValue || parsedValue > Int32.MaxValue)
				{ 
					return false;
				}
			} 
			else if (numericType == NumericTypeStyle.Long)
			{ 
				if ((leaving && parsedValue != 0 && (parsedValue < minValue || parsedValue < Int64.MinValue)) ||
					parsedValue > maxValue || parsedValue > Int64.MaxValue)
				{ 
					return false;
				}
			} 
			else if (numericType == NumericTypeStyle.Float)
			{ 
				if ((leaving && parsedValue != 0 && (parsedValue < minValue || parsedValue < Single.MinValue)) ||
					parsedValue > maxValue || parsedValue > Single.MaxValue)
				{ 
					return false;
				}
			} 
			else
			{
				// Only the four listed types are handled; any other NumericType value throws while
				// typing.
				throw new NotSupportedException("Numeric type not supported.");
			}

			return true;
		}

		/// <summary>
		/// Formats a string including empty and zero values.
		/// </summary>
		/// <param name="val">The string to format.</param>
		private void FormatCommonStrings(ref string val) 
		{ 
			if (val.Length == 0)
			{ 
				return;
			}

			// If this value is invalid, clear it and start over
			if (!IsValid(val, !doingDataEntry))
			{ 
				val = "";
				return;
			}

			// values only need to be cleared if data entry is not active
			// this to not clear anything out if user is editing the control
			if (!doingDataEntry)
			{ 
				// If this is a zero, either display a zero or clear it out
				double parsedValue = 0;
				try
				{ 
					parsedValue = Convert.ToDouble(val, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{ 
					val = "";
					return;
				}

				// if it's zero, remove it
				if (parsedValue == 0)
				{ 
					// Any zero form such as "0.00" or "-0" becomes "0" or empty; decimal
					// formatting is applied later in OnValidating.
					val = this.displayZero ? "0" : "";
				}
			}
		}

		/// <summary>
		/// It there are decimals, format them in a common way.
		/// </summary>
		/// <param name="val">The string to format.</param>
		private void FormatDecimalPlaces(ref string val)
		{ 
			// If number is not set to fixed decimal places, then return
			if (!this.FixedDecimalPlaces)
			{ 
				return;
			}

			// Seeded with 1 at scale 1, but TryParse overwrites it with zero on failure, so text
			// that is not a number is formatted as 0 with the fixed decimals.
			decimal valueAsDecimal = new decimal(0, 0, 0, false, 1);
			// The parse uses the invariant culture, and the output below is always "en-US" with no
			// group separator, so a number with 2 places comes out as "1234.50".
			decimal.TryParse(val, NumberStyles.Number, CultureInfo.InvariantCulture, out valueAsDecimal);

			// Rounds before formatting so the "N" format only pads zeros: 1.005 with 2 places
			// becomes 1.00 by banker's rounding.
			valueAsDecimal = Math.Round(valueAsDecimal, this.NumDecimalPlaces);

			// A new writable culture is built each time so that changing its digit count and
			// separator does not affect any shared culture.
			CultureInfo cultureInfo = new CultureInfo("en-US", false);
			NumberFormatInfo nfi = cultureInfo.NumberFormat;
			nfi.NumberDecimalDigits = this.NumDecimalPlaces;
			nfi.NumberGroupSeparator = String.Empty;

			val = valueAsDecimal.ToString("N", nfi);
		}

		/// <summary>
		/// Removes leading zeroes unless displayZero is off.
		/// </summary>
		/// <param name="val">The string to format.</param>
		private void RemoveLeadingZeroes(ref string val) 
		{ 
			// remove leading zeroes	
			string text = val.Replace(",", "");
			FormatNegative(ref text, false);

			double parsedValue = 0;
			if (text.Length > 0)
			{
				try
				{ 
					parsedValue = Convert.ToDouble(text, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{ 
					// If it's not a number, just treat it as zero
					parsedValue = 0;
				}
			}
			// remove any leading zeroes unless displayZero is on.
			if (parsedValue == 0 && !displayZero)
			{ 
				val = "";
				return;
			}

			long longNum;
			if (numericType == NumericTypeStyle.Long && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out longNum))
			{
				val = longNum.ToString(CultureInfo.InvariantCulture);
				return;
			}

			// Formatting the parsed double drops leading zeros but also separators and any fixed
			// trailing zeros; "1,000.50" becomes "1000.5".
			val = parsedValue.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds commas to the passed string, if they're needed.
		/// </summary>
		/// <param name="val">The value to add commans to.</param>
		/// <param name="selectionStart">The current selection start.</param>
		private void AddCommasToValue(ref string val, out int selectionStart) 
		{ 
			// remove minus sign, if there, it will have to be added again at the end
			FormatNegative(ref val, false);

			// split into decimal pieces
			string[]  arr = val.Split('.');

			// see if inserting the comma before the selection start is ok
			bool insertAtCurrentSelection = this.IsInEditMode && this.SelectionStart > arr[0].Length;

			// if editing, remember place in the word this selection is at, measured for example
			// by the # of chars before (not counting commas) the current selection.
			selectionStart = 0;
			if (!insertAtCurrentSelection)
			{ 
				int numberOfCharsInfrontOfSelectionStart = 0;

				// see how many chars there are before selection start
				int j = 0;
				foreach (char charInText in arr[0].ToCharArray())
				{ 
					// Counts digits before the caret, leaving out commas, so the caret can be
					// placed again after the commas are regrouped.
					if (this.IsInEditMode && j >= this.SelectionStart)
					{ 
						break;
					}

					if (charInText != ',') 
					{ 
						numberOfCharsInfrontOfSelectionStart++;
					}

					j++;
				}
                selectionStart = numberOfCharsInfrontOfSelectionStart;
			}

			val = val.Replace(",", "");
			arr = val.Split('.');

			string integerString = String.Empty;

			int digitsToWrite = arr[0].Length;
			int integerLength = arr[0].Length;
			int charCount = 0;
			foreach (char c in arr[0].ToCharArray())
			{ 
				if (c != '-')
				{ 
					// digitsToWrite counts the digits still to write including this one; a comma goes before
					// each digit that starts a group of three, except the first. For "1234567",
					// commas go before 2 and 5, giving "1,234,567".
					if (digitsToWrite != integerLength && digitsToWrite % 3 == 0)
					{ 
						integerString += "," + c;

						// add +1 to compensate for comma insertion
						if (!insertAtCurrentSelection && charCount <= selectionStart)
						{ 
							selectionStart = selectionStart + 1;
						}
					}
					else
					{ 
						integerString += c;
					}
				} 
				else
				{ 
					integerString += c;
					// The minus sign is not a digit, so the starting length is reduced to keep the
					// first digit from getting a leading comma.
					integerLength--;
				}

				digitsToWrite--;
				charCount++;
			}

			// add decimal place back if there was one
			if (arr.Length == 2)
            {
                val = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", integerString, arr[1]);
            }
			else
			{ 
				val = integerString;
			}	

			// restore old selection if doing editing
			if (insertAtCurrentSelection && this.IsInEditMode)
			{ 
				selectionStart = this.SelectionStart;
			}
		}

		/// <summary>
		/// Formats the string for a negative number with or without parentheses
		/// as specified.
		/// </summary>
		/// <param name="val">The string to format.</param>
		/// <param name="useParentheses">True to use parentheses as specified by the negativesInParentheses property.</param>
		private void FormatNegative(ref string val, bool useParentheses) 
		{ 
			// Used to handle negatives in parentheses
			if (negativesInParentheses && useParentheses)
			{ 
				if (val.StartsWith("-", StringComparison.CurrentCulture))
				{ 
					val = "(" + val.Substring(1) + ")";
				}
			} 
			else if (val.StartsWith("(", StringComparison.CurrentCulture) && val.EndsWith(")", StringComparison.CurrentCulture))
			{ 
				val = "-" + val.Substring(1, val.Length - 2);
			}
		}

		/// <summary>
		/// Helper to determine if the numericType value is a whole number.
		/// </summary>
		/// <param name="numericType">The numeric type to query on.</param>
		/// <returns>True if it's an int or a long; False otherwise.</returns>
		private bool IsWholeNumberType(NumericTypeStyle numericType) 
		{ 
			return numericType == NumericTypeStyle.Long || numericType == NumericTypeStyle.Int;
		}
	}
}
