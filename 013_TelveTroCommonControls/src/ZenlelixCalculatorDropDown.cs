/*
 * Calculator drop-down that accepts numbers written with percent signs and, when the simple
 * calculator opens, seeds it with the number already in the text box. The control creates the
 * custom editor through both factory overloads. The editor's InitControlToDropValue parses the
 * text with the control's TryParseDirect and replays it into the calculator as button presses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;


namespace TelveTro.Common.Controls
{
  /// <summary>
  /// Enables percentages to be entered directly and calculated if necessary.
  /// </summary>
  /// <seealso cref="UltraCalculatorDropDown" />
  public class ZenlelixCalculatorDropDown : UltraCalculatorDropDown
  {
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    protected override EditorWithText CreateEditorWithText()
    {
      return new ZenlelixCalculatorDropDownEditor(this);
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    protected override EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner)
    {
      return new ZenlelixCalculatorDropDownEditor(owner, this);
    }

	/// <summary>
	/// Removes every '%' anywhere in the text before parsing. NumberStyles.Any under the current
	/// culture accepts signs, currency symbols, group separators, parentheses and exponents.
	/// Example: "12,5%" in a culture with a comma decimal gives 12.5. A null argument throws in
	/// Replace; the editor calls this only after an IsNullOrWhiteSpace check.
	/// </summary>
	public virtual Boolean TryParseDirect( String s, out decimal value )
	{
		return decimal.TryParse(s.Replace("%", string.Empty), NumberStyles.Any, CultureInfo.CurrentCulture, out value);
	}
  }


  /// <summary>
  /// Enables percentages to be entered directly and calculated if necessary when they are dropped down.
  /// </summary>
  /// <seealso cref="UltraCalculatorDropDown" />
  /// <seealso cref="ZenlelixCalculatorDropDown" />
  public class ZenlelixCalculatorDropDownEditor : CalcDropDownEditorWithSelectAll
  {
    private readonly ZenlelixCalculatorDropDown _control;

    public ZenlelixCalculatorDropDownEditor(ZenlelixCalculatorDropDown control)
      : base(control)
    {
      _control = control;
    }

    public ZenlelixCalculatorDropDownEditor(EmbeddableEditorOwnerBase defaultOwner, ZenlelixCalculatorDropDown control)
      : base(defaultOwner, control)
    {
      _control = control;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public override EmbeddableEditorBase Clone(EmbeddableEditorOwnerBase defaultOwner)
    {
      // The control reference is shared; it is only used to determine whether drop down events need handling.
      ZenlelixCalculatorDropDownEditor cloneEditor = new ZenlelixCalculatorDropDownEditor(defaultOwner, _control);

      cloneEditor.InitializeFrom(this);

      return cloneEditor;
    }

    /// <summary>
    /// Only the simple calculator style is seeded; other styles use the base behaviour alone. The
    /// style is switched to editable around the base call and restored in finally, even if the base
    /// throws.
    /// </summary>
    protected override void InitControlToDropValue()
    {
      var control = UltraCalculatorDropDown as ZenlelixCalculatorDropDown;

      // only handle simple control
      if (control == null || control.CaclulatorDropDownStyle != CaclulatorDropDownStyle.SimpleCalculator)
      {
        base.InitControlToDropValue();
        return;
      }

      // remove hack to invoke change event if needed
      try
      {
        control.CaclulatorDropDownStyle = CaclulatorDropDownStyle.EditableCalculator;

        base.InitControlToDropValue();
      }
      finally
      {
        control.CaclulatorDropDownStyle = CaclulatorDropDownStyle.SimpleCalculator;
      }

      Calculator.Clear();

      try
      {
        decimal value;

        string text = TextBox.Text;
        if (!string.IsNullOrWhiteSpace(text) && control.TryParseDirect(text, out value) && value != decimal.Zero)
        {
          // The absolute value is formatted in the invariant culture, so the string holds only
          // digits and '.', each a calculator button. The sign is applied afterwards. Example:
          // -12.5 presses "1", "2", ".", "5", "+/-", "=". Zero or unparsable text leaves the
          // calculator cleared.
          string valString = Math.Abs(value).ToString(CultureInfo.InvariantCulture);
          
          int index;
          for (index = 0; index < valString.Length; index++)
          {
            char ch = valString[index];
            Calculator.PushButton(ch.ToString());
          }

          if (value < decimal.Zero)
          {
            Calculator.PushButton("+/-");
          }

          Calculator.PushButton("=");
        }
      }
      catch
      {
        // A failed button press clears the calculator rather than leaving a partial entry.
        Calculator.Clear();
      }


    }
  }
}
