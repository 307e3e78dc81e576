/*
 * Provides a numeric calculator drop-down that turns typed text into range-checked, rounded
 * decimals and formats decimals back into text, with the scale, style and digit count chosen by
 * its ImpliedDecimal mode. Every path converges on ConvertToDecimal, which parses through
 * TryParseFractionImpliedDecimal and returns an error message or an empty string, and on
 * ConvertToString, which formats. The control installs itself as its own editor data filter, where
 * Convert and DataFilterConvert handle editor, owner and display conversions. Any "Text" binding
 * gets DecimalToString and StringToDecimal, which share _erroredString so a rejected entry is
 * shown again instead of the bound value. OnValidating reports errors through an ErrorProvider or
 * a message box, and uses _ignoreValidation with a tab-control Selecting handler so a failed check
 * blocks the next tab switch exactly once.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Model.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Controls.SmartControls
{
  /// <summary>
  /// The constructor sets this instance as DataFilter, and OnPropertyChanged rejects any other
  /// filter unless it arrives through DataFilterWithFormatting.
  /// </summary>
  public class SmartCalculatorDropDown : UltraCalculatorDropDown, ISmartControl, IEditorDataFilter,
    IFormattedTextControl
  {
    /// <summary>
    /// Fallback digit count that DetermineDecimalDigits returns for any ImpliedDecimal value its
    /// switch does not list, None included.
    /// </summary>
    public new const int DECIMALDIGITSDEFAULT = 2;
    [NotNull] private System.ComponentModel.Container components;
    /// <summary>
    /// Static, so it is shared by every instance; when set, DetermineNoDecimalImply returns its
    /// result, and true makes parsing use zero implied decimals.
    /// </summary>
    public static ImpliedDecimalTest UserImpliedDecimalTest = null;
    /// <summary>
    /// DataFilterConvert calls this with the direction, the context and the parsed value; returning
    /// true negates the value before it is masked, formatted or scaled.
    /// </summary>
    public Func<ConversionDirection, object, decimal, bool> ShouldToggleSign;
    private bool _disposed;
    private ErrorProvider _errorProvider;
    private bool _ignoreControl;
    private bool _isEditable;
    private string _erroredString;
    /// <summary>
    /// True only while base.OnValidating runs; SetValue returns at once while it is set, so Value
    /// assignments made during base validation are dropped.
    /// </summary>
    private readonly DynamicallyBindable<bool> _validating = new DynamicallyBindable<bool>();
    /// <summary>
    /// Raised only inside the DataFilterWithFormatting setter, which is what lets OnPropertyChanged
    /// accept a DataFilter other than this control.
    /// </summary>
    private readonly DynamicallyBindable<bool> _settingValidDataFilter = new DynamicallyBindable<bool>(false);
    private bool _bindingDeterminesNullBehavior = true;
    private bool _ignoreValidation;
    private bool _isChangeable = true;
    private bool _setDirtyFlagOnValueChange = true;
    private bool _isShown = true;
    private bool _isShownFramework = true;
    /// <summary>
    /// Message waiting for ShowErrorMessage; UpdateErrorMessage compares against it so the same
    /// text is not posted twice while one is pending.
    /// </summary>
    private string _errorToShow;

    public delegate bool ImpliedDecimalTest(ImpliedDecimalType impliedDecimalType);

    /// <summary>
    /// Both factory overloads create the custom editor and hand it this control.
    /// </summary>
    protected override EditorWithText CreateEditorWithText()
    {
      return new SmartCalculatorDropDownEditor(this);
    }

    protected override EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner)
    {
      return new SmartCalculatorDropDownEditor(owner, this);
    }

    #region Constructors

    public SmartCalculatorDropDown()
    {
      InitializeComponent();

      // The runtime setup below is skipped in the designer, so none of these values are written at
      // design time.
      if (!ZenlelixEnvironment.InVisualStudio)
      {
        Appearance.TextHAlign = HAlign.Right;

        // Listening to the collection means a "Text" binding added by any caller, not only
        // BindControl, gets the format and parse handlers.
        DataBindings.CollectionChanged += DataBindings_CollectionChanged;
        DataFilter = this;

        // These bounds are the Int64 range divided by 10,000, so ConvertToDecimal range-checks
        // against them even when the caller sets no limits.
        MinValue = -922337203685477.5808M;
        MaxValue = 922337203685477.5807M;
        MaxLength = 25;
      }
    }

    #endregion

    private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      // The handler assumes the binding just added is the last one in the collection; the count
      // check covers an empty collection.
      if (e.Action == CollectionChangeAction.Add)
      {
        var c = DataBindings.Count;
        if (c == 0)
          return;

        var b = DataBindings[c - 1];
        if (b.PropertyName == "Text")
          AddFormatAndParseSupport(b);
      }
    }

    protected override void OnPropertyChanged(Infragistics.Win.PropertyChangedEventArgs e)
    {
      // Assigning this control back as the filter is always allowed; any other value throws unless
      // the _settingValidDataFilter flag is up.
      if ((e.ChangeInfo.FindPropId(PropertyID.DataFilter) != null) && !_settingValidDataFilter.Value &&
          DataFilter != this)
      {
        throw new NotSupportedException("DataFilter may not be changed.");
      }

      base.OnPropertyChanged(e);
    }

    #region Public Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IEditorDataFilter DataFilterWithFormatting
    {
      get { return DataFilter; }
      set
      {
        // The flag is raised only for the duration of the using block, so OnPropertyChanged lets
        // this single assignment through.
        using (_settingValidDataFilter.BoundTo(true))
        {
          DataFilter = value;
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new IEditorDataFilter DataFilter
    {
      get { return base.DataFilter; }
      set { base.DataFilter = value; }
    }

    /// <summary>
    /// Used to determine the database field caption the user sees when there's a problem with this control.  If this is blank, then we'll use the text from the <controlName>Label control.  You can also give the name of the control that you want us to match for the glossary text.
    /// </summary>
    [Browsable(true)]
    [Description(
      "Used to determine the database field caption the user sees when there's a problem with this control. If this is blank, then we'll use the text from the <controlName>Label control. You can also give the name of the control that you want us to match for the glossary text.")]
    [DefaultValue(null)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public string GlossaryErrorCaption
    {
      get; set;
    }

    /// <summary>
    /// Determines where to look to configure our 'implied decimal' behavior.
    /// </summary>
    [Browsable(true)]
    [Description("Determines where to look to configure our 'implied decimal' behavior.")]
    [DefaultValue(ImpliedDecimalType.None)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public ImpliedDecimalType ImpliedDecimal
    {
      get; set;
    }

    /// <summary>
    /// Determines if we use our bindings to determine how we handle null behavior.  If true, we ignore some design-time settings if they don't match our bound field's ability to store null.
    /// </summary>
    [Browsable(true)]
    [Description(
      "Determines if we use our bindings to determine how we handle null behavior. If true, we ignore some design-time settings if they don't match our bound field's ability to store null.")]
    [DefaultValue(true)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public bool BindingDeterminesNullBehavior
    {
      get { return _bindingDeterminesNullBehavior; }
      set { _bindingDeterminesNullBehavior = value; }
    }

    /// <summary>
    /// Determines if '$' are displayed for currency types or '%' displayed for percentages.
    /// </summary>
    [Browsable(true)]
    [Description("Determines if '$' are displayed for currency types or '%' displayed for percentages.")]
    [DefaultValue(false)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public bool UseSymbols
    {
      get; set;
    }

    #endregion

    #region Happy.C#

    protected override void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        _disposed = true;

        // Call the base disposable.
        base.Dispose(disposing);

        if (disposing)
        {
          EventsOptimized.Dispose();
          Events.Dispose();
        }
      }
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    #endregion

    [Browsable(true)]
    [Description("The min value this calculator will allow.")]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    [DefaultValue(null)]
    public decimal? MinValue
    {
      get; set;
    }

    [Browsable(true)]
    [Description("The max value this calculator will allow.")]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    [DefaultValue(null)]
    public decimal? MaxValue
    {
      get; set;
    }

    [Browsable(false)]
    [DefaultValue(false)]
    public bool IsMaskedColumn
    {
      get; set;
    }

    [Browsable(true)]
    [Description("The default value our control reverts to when the user clears out our current text value.")]
    [DefaultValue(null)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public string DefaultValue
    {
      get; set;
    }

    [Browsable(true)]
    [Description("The number of digits we will show to the right of the decimal point.")]
    [DefaultValue(null)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public int? DecimalDigits
    {
      get; set;
    }


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int? ResolvedDecimalDigits
    {
      // Passes overrideUnitPercent as true, so an explicit DecimalDigits is used unchanged for
      // UnitPercent; with DecimalDigits null and Percent mode the result is 4.
      get { return DetermineDecimalDigits(ImpliedDecimal, DecimalDigits, true, Formatter.CurrentCulture); }
    }

    [Browsable(true)]
    [Description("Flag that helps to control whether we support nullable values or not.")]
    [DefaultValue(false)]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public bool AllowDBNull
    {
      get; set;
    }

    [Browsable(true)]
    [DefaultValue(null)]
    [Description("Calculator error provider")]
    [MergableProperty(true)]
    [Category("CommonSettings")]
    public ErrorProvider CalculatorErrorProvider
    {
      get { return _errorProvider; }
      set { _errorProvider = value; }
    }

    public override object Value
    {
      get { return base.Value; }
      set
      {
        // Routing through SetValue means numbers and parseable strings are stored as formatted
        // text rather than as given.
        SetValue(value, Formatter.CurrentCulture);
      }
    }

    public decimal? DecimalValue
    {
      // Re-parses the current text with rounding and without range checks; a parse error gives
      // null, as does blank text when AllowDBNull allows null.
      get { return string.IsNullOrEmpty(ConvertToDecimal(GetText(Formatter.CurrentCulture), out var decimalValue, true, false, true, false, Formatter.CurrentCulture)) ? decimalValue : null; }
    }

    /// <summary>
    /// Non-empty parseable strings and numeric values are reformatted; empty strings, DBNull and
    /// unparseable text reach base.Value unchanged.
    /// </summary>
    private void SetValue(object value, [CanBeNull] CultureInfo currentCulture)
    {
      if (_validating.Value)
        return;

      if (value is string s)
      {
        if (s.Length > 0)
        {
          if (string.IsNullOrEmpty(ConvertToDecimal(s, out var decimalValue, true, false, true, false, currentCulture)))
          {
            if (ConvertToString(decimalValue, out s, overrideUnitPercent: true, provider: currentCulture))
              value = s;
          }
        }
      }
      else
      {
        var decimalValue = NumberToDecimal(value);
        if (decimalValue.HasValue)
        {
          if (ConvertToString(decimalValue, out s, overrideUnitPercent: true, provider: currentCulture))
            value = s;
        }
      }

      // With an ErrorProvider this clears its error; without one an empty message does nothing.
      UpdateErrorMessage(string.Empty);
      base.Value = value;
    }

    public string GetText([CanBeNull] CultureInfo currentCulture)
    {
      // A stored decimal is formatted fresh for the requested culture; any other value falls back
      // to the displayed Text.
      if (Value is decimal d)
      {
        if (ConvertToString(d, out var s, overrideUnitPercent: true, provider: currentCulture))
          return s;
      }

      return Text;
    }

    public void SetText([CanBeNull] string value, [CanBeNull] CultureInfo currentCulture)
    {
      SetValue(value, currentCulture);
    }


    #region ISmartControl Members

    [Browsable(true)]
    [Category("SmartControl")]
    [Description("Tells us if common code should ignore manipulating this controls editable state.")]
    [DefaultValue(false)]
    [MergableProperty(true)]
    public bool IgnoreControl
    {
      get { return _ignoreControl; }
      set
      {
        _ignoreControl = value;
        // Setting IgnoreControl, like IsChangeable below, also switches SupportInterface on.
        SupportInterface = true;
      }
    }

    [Browsable(false)]
    [Category("SmartControl")]
    [Description("Tells us if the view wants this control to be editable.")]
    [DefaultValue(false)]
    [MergableProperty(true)]
    public bool IsEditable
    {
      get { return _isEditable; }
      set
      {
        _isEditable = value;
        // When IgnoreControl is set, the stored flag changes but the Enabled state is left alone.
        if (!IgnoreControl)
        {
          UpdateControlState();
        }
      }
    }

    [Browsable(true)]
    [Category("SmartControl")]
    [Description("Use this to disable the control even when the view is in edit/add mode.")]
    [DefaultValue(true)]
    [MergableProperty(true)]
    public bool IsChangeable
    {
      get { return _isChangeable; }
      set
      {
        _isChangeable = value;
        SupportInterface = true;
        UpdateControlState();
      }
    }

    [Browsable(true)]
    [Category("SmartControl")]
    [Description(
      "Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.")]
    [DefaultValue(false)]
    [MergableProperty(true)]
    public bool SupportInterface
    {
      get; set;
    }

    [Browsable(true)]
    [Category("SmartControl")]
    [Description("Flag that determines if we cause the dirty flag to be set when our value is changed.")]
    [DefaultValue(true)]
    [MergableProperty(true)]
    public bool SetDirtyFlagOnValueChange
    {
      get { return _setDirtyFlagOnValueChange; }
      set { _setDirtyFlagOnValueChange = value; }
    }


    [Browsable(true)]
    [Category("SmartControl")]
    [Description("Use this to hide the control outside of the available services framework.")]
    [DefaultValue(true)]
    [MergableProperty(true)]
    public bool IsShown
    {
      get { return _isShown; }
      set
      {
        _isShown = value;
        UpdateControlVisibility();
      }
    }

    [Browsable(false)]
    [Category("SmartControl")]
    [Description("Tells us if the available services framework wants this control to be visible.")]
    [DefaultValue(true)]
    [MergableProperty(true)]
    public bool IsShownFramework
    {
      get { return _isShownFramework; }
      set
      {
        _isShownFramework = value;
        UpdateControlVisibility();
      }
    }

    /// <summary>
    /// Enabled requires both IsEditable and IsChangeable; enabling also clears ReadOnly, while
    /// disabling leaves ReadOnly as it was.
    /// </summary>
    private void UpdateControlState()
    {
      // Chase known related problem form with tab control, see
      // http://www.myitforum.com/forums/t/2018-disabling-tabcontrol-in-c-causes-child-controls-to-also-be-disabled.aspx
      Enabled = IsEditable && IsChangeable;
      if (Enabled)
        ReadOnly = false;
    }

    private void UpdateControlVisibility()
    {
      // Visible only when both the control's own flag and the framework flag allow it.
      Visible = IsShown && IsShownFramework;
    }

    #endregion

    /// <summary>
    /// Holds the text last rejected by StringToDecimal, and is null again after the next successful
    /// parse.
    /// </summary>
    public string ErrorString
    {
      get { return _erroredString; }
    }

    /// <summary>
    /// Only the numeric TypeCodes convert; strings, booleans, DBNull and null give null. A Double
    /// or Single outside decimal's range, or NaN, makes ToDecimal throw OverflowException.
    /// </summary>
    public static decimal? NumberToDecimal(object value)
    {
      if (value is IConvertible conv)
      {
        switch (conv.GetTypeCode())
        {
          case TypeCode.Byte:
          case TypeCode.Decimal:
          case TypeCode.Double:
          case TypeCode.Int16:
          case TypeCode.Int32:
          case TypeCode.Int64:
          case TypeCode.SByte:
          case TypeCode.Single:
          case TypeCode.UInt16:
          case TypeCode.UInt32:
          case TypeCode.UInt64:

            return conv.ToDecimal(null);
        }
      }

      return null;
    }

    /// <summary>
    /// For UnitPercent only, scales an editor value up to the owner value, for example 0.125
    /// becomes 12.5; other modes pass through.
    /// </summary>
    private decimal? AdjustUnitPercentUp(decimal? decimalValue)
    {
      if (decimalValue != null)
      {
        if (ImpliedDecimal == ImpliedDecimalType.UnitPercent)
          decimalValue = decimalValue.Value * 100;
      }
      return decimalValue;
    }

    /// <summary>
    /// The inverse of AdjustUnitPercentUp, for example an owner value of 12.5 becomes 0.125 in
    /// UnitPercent mode.
    /// </summary>
    private decimal? AdjustUnitPercentDown(decimal? decimalValue)
    {
      if (decimalValue != null)
      {
        if (ImpliedDecimal == ImpliedDecimalType.UnitPercent)
          decimalValue = decimalValue.Value / 100;
      }
      return decimalValue;
    }

    /// <summary>
    /// Uses ResolvedDecimalDigits, so General mode with no DecimalDigits skips rounding. Math.Round
    /// defaults to banker's rounding, so 2.345 at 2 digits gives 2.34.
    /// </summary>
    private decimal? Round(decimal? decimalValue)
    {
      if (decimalValue != null)
      {
        var dd = ResolvedDecimalDigits;
        if (dd != null)
          decimalValue = Math.Round(decimalValue.Value, dd.Value);
      }

      return decimalValue;
    }

    /// <summary>
    /// Returns false only when the parser fails; true with a null decimalValue means the parser
    /// produced no number.
    /// </summary>
    public static bool TryParseFractionImpliedDecimal(string stringValue, ImpliedDecimalType impliedDecimal,
      [NotNull]IFormatProvider provider, out decimal? decimalValue,
      int? decimalDigits = null, bool overrideUnitPercent = false, bool overrideDecimalImply = false, bool performRounding = true)
    {
      // A null provider is rejected before anything is parsed.
      if (provider == null)
        throw new NullReferenceException("provider was not provided");

      decimalValue = null;

      var defaultedDecimalDigits = DetermineDecimalDigits(impliedDecimal, decimalDigits, true, provider);
      // We don't want to invoke the convert tester if we're overriding anyway.
      var forceDecimal = overrideDecimalImply || DetermineNoDecimalImply(impliedDecimal) ? 0 : defaultedDecimalDigits.GetValueOrDefault();

      // forceDecimal is the implied-decimal count given to the parser: 0 when overridden or
      // forbidden by the user test, otherwise the resolved digits, or 0 when those are null.
      if (Formatter.TryParseFractionImpliedDecimal(stringValue, DetermineNumberStyle(impliedDecimal, overrideUnitPercent), forceDecimal, provider, out var i))
      {
        if (i != null)
        {
          // Rounding uses the digits resolved with overrideUnitPercent true, so UnitPercent keeps
          // its full DecimalDigits here.
          if (performRounding && defaultedDecimalDigits != null)
            i = Math.Round(i.Value, defaultedDecimalDigits.Value);
          decimalValue = i.Value;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns an empty string on success and a user-facing message otherwise; decimalValue is set
    /// only on full success and stays null for both errors and an allowed null.
    /// </summary>
    public string ConvertToDecimal(string stringValue, out decimal? decimalValue, bool overrideUnitPercent = false,
      bool overrideDecimalImply = false, bool performRounding = true, bool checkRange = true, [CanBeNull] IFormatProvider provider = null)
    {
      decimalValue = null;

      // Blank input is replaced by the configured default before parsing, so clearing the field
      // behaves like typing that default.
      if (string.IsNullOrWhiteSpace(stringValue))
        stringValue = DetermineDefaultValue();

      provider = provider ?? Formatter.CurrentCulture;

      if (!TryParseFractionImpliedDecimal(stringValue, ImpliedDecimal, provider, out var i, DecimalDigits,
          overrideUnitPercent, overrideDecimalImply, performRounding))
        return ControlStrings.SmartCalculatorDropDown_InvalidInputMessage;

      // A null parse is acceptable only when AllowDBNull is true; otherwise the user is asked for
      // a value.
      if (i == null)
        return AllowDBNull ? string.Empty : ControlStrings.SmartCalculatorDropDown_PleaseEnterAValueMessage;

      var d = i.Value;
      if (checkRange)
      {
        // The minimum is reported first; for example with MinValue 0, input "-5" produces the
        // greater-than-or-equal message showing 0 formatted in the control's style.
        if (!(MinBoundOkay(d) && MaxBoundOkay(d)))
        {
          string s;
          if (!MinBoundOkay(d))
          {
            // Bounds are formatted with the control's own ImpliedDecimal style and the current
            // culture, so the message matches the displayed numbers.
            ConvertToString(MinValue, out s);
            return StringFormatter.Format(ControlStrings.SmartCalculatorDropDown_PleaseEnterAValueGreaterThanOrEqualToMessage, s);
          }

          ConvertToString(MaxValue, out s);
          return StringFormatter.Format(ControlStrings.SmartCalculatorDropDown_PleaseEnterAValueLessThanOrEqualToMessage, s);
        }
      }

      decimalValue = d;
      return string.Empty;
    }

    /// <summary>
    /// A null bound means no limit on that side.
    /// </summary>
    private bool MinBoundOkay(decimal v)
    {
      return MinValue == null || v >= MinValue;
    }

    private bool MaxBoundOkay(decimal v)
    {
      return MaxValue == null || v <= MaxValue;
    }

    /// <summary>
    /// An empty DefaultValue counts as none; with AllowDBNull the result may be null, otherwise
    /// zero formatted with no decimals stands in.
    /// </summary>
    private string DetermineDefaultValue()
    {
      var s = DefaultValue;
      if (string.IsNullOrEmpty(s))
        s = null;

      if (AllowDBNull)
        return s;

      return s ?? Formatter.FormatNumber(0M, Formatter.CurrentCulture, 0);
    }

    /// <summary>
    /// An explicit DecimalDigits wins over the mode table; only when it is null does the mode pick
    /// the count.
    /// </summary>
    private static int? DetermineDecimalDigits(ImpliedDecimalType impliedDecimal, int? decimalDigits, bool overrideUnitPercent, [NotNull]IFormatProvider provider)
    {
      if (provider == null)
        throw new NullReferenceException("provider was not provided");
      // If we don't have our decimal digits by now, our implied decimal enum type gives us the info.
      if (decimalDigits == null)
      {
        switch (impliedDecimal)
        {
          case ImpliedDecimalType.Percent:
          case ImpliedDecimalType.UnitPercent:
            return 4;
          case ImpliedDecimalType.Default:
          case ImpliedDecimalType.Billing:
            return 5;
          case ImpliedDecimalType.Rate:
          case ImpliedDecimalType.Hours:
          case ImpliedDecimalType.ReceiptEntry:
            return Formatter.GetDefaultDecimalDigits(NumberStyle.Number, provider);
          case ImpliedDecimalType.General:
            return null;
          default:
            return DECIMALDIGITSDEFAULT;
        }
      }

      // UnitPercent values differ by a factor of 100 between owner and editor, so two digits are
      // dropped unless overridden; DecimalDigits 4 gives 2.
      if (!overrideUnitPercent && impliedDecimal == ImpliedDecimalType.UnitPercent)
        return decimalDigits.Value - 2;

      return decimalDigits.Value;
    }

    /// <summary>
    /// Returns false when no UserImpliedDecimalTest is installed, so implied decimals apply by
    /// default.
    /// </summary>
    private static bool DetermineNoDecimalImply(ImpliedDecimalType impliedDecimal)
    {
      var impliedDecimalType = impliedDecimal;
      var forbidToggleDecimal = false;

      if (UserImpliedDecimalTest != null) forbidToggleDecimal = UserImpliedDecimalTest(impliedDecimalType);

      return forbidToggleDecimal;
    }

    /// <summary>
    /// Percent parses as a plain number, UnitPercent uses percent style unless overridden, and
    /// every unlisted mode, including None and General, uses currency.
    /// </summary>
    private static NumberStyle DetermineNumberStyle(ImpliedDecimalType impliedDecimalType, bool overrideUnitPercent)
    {
      NumberStyle numberStyle;
      switch (impliedDecimalType)
      {
        case ImpliedDecimalType.Rate:
        case ImpliedDecimalType.Hours:
        case ImpliedDecimalType.ReceiptEntry:
        case ImpliedDecimalType.Billing:
          numberStyle = NumberStyle.Number;
          break;
        case ImpliedDecimalType.Default:
          numberStyle = NumberStyle.Currency;
          break;
        case ImpliedDecimalType.Percent:
          numberStyle = NumberStyle.Number;
          break;
        case ImpliedDecimalType.UnitPercent:
          numberStyle = overrideUnitPercent ? NumberStyle.Number : NumberStyle.Percent;
          break;
        default:
          numberStyle = NumberStyle.Currency;
          break;
      }

      return numberStyle;
    }

    /// <summary>
    /// Always returns true; a null value gives an empty string. An explicit decimalDigits wins,
    /// otherwise digits are resolved with the same overrideUnitPercent used for the style.
    /// </summary>
    public bool ConvertToString(decimal? decimalValue, out string stringValue, int? decimalDigits = null,
      bool overrideUnitPercent = false, [CanBeNull] IFormatProvider provider = null)
    {
      if (decimalValue == null)
      {
        stringValue = string.Empty;
        return true;
      }

      var value = decimalValue.Value;
      provider = provider ?? Formatter.CurrentCulture;

      stringValue = Formatter.Format(value, DetermineNumberStyle(ImpliedDecimal, overrideUnitPercent), provider,
        decimalDigits ?? DetermineDecimalDigits(ImpliedDecimal, DecimalDigits, overrideUnitPercent, provider), UseSymbols);
      return true;
    }

    protected override void OnValidating(CancelEventArgs e)
    {
      // Chase known related problem form with tab control, see
      // http://www.myitforum.com/forums/t/2018-disabling-tabcontrol-in-c-causes-child-controls-to-also-be-disabled.aspx
      var tabControl = FindParentTabControl();
      // The handler is detached first so repeated validations never stack more than one
      // subscription.
      if (tabControl != null)
        tabControl.Selecting -= StopTabControlSelecting;

      // One-shot flag set by StopTabControlSelecting: this validation is cancelled without
      // re-checking or showing another message, and the flag is reset.
      if (_ignoreValidation)
      {
        _ignoreValidation = false;
        e.Cancel = true;
      }
      else if (!e.Cancel)
      {
        var focusedControl = Tools.FindFocus();
        var text = Text;
        // When focus moves to a control that does not cause validation, invalid text is silently
        // replaced by DBNull or 0 and each binding commits its edit, with no message shown.
        if (focusedControl != null && !focusedControl.CausesValidation)
        {
          if (!String.IsNullOrEmpty(Validate(text, true)))
          {
            Value = AllowDBNull ? DBNull.Value : 0M;
            foreach (Binding binding in DataBindings)
            {
              binding.BindingManagerBase.EndCurrentEdit();
            }
          }
          return;
        }

        // On failure the whole text is selected and the error shown; the tab-control hook then
        // blocks the next tab switch so the user stays on this page.
        e.Cancel = !Validate(text, () => Select(0, (text.Length)), true);
        if (e.Cancel && tabControl != null)
          tabControl.Selecting += StopTabControlSelecting;
      }

      // Base validation runs under _validating, so SetValue ignores Value assignments made from
      // its handlers; it runs even when validation was cancelled above.
      using (_validating.BoundTo(true))
      {
        base.OnValidating(e);
      }
    }

    [CanBeNull]
    internal TabControl FindParentTabControl()
    {
      // Returns a TabControl only when it is reached directly after a TabPage in the parent chain;
      // a control not on a tab page gets null.
      var c = Parent;
      TabPage t = null;
      while (c != null)
      {
        var tabControl = c as TabControl;
        if ((tabControl != null) && (t != null)) return tabControl;

        t = c as TabPage;
        c = c.Parent;
      }

      return null;
    }

    /// <summary>
    /// Detaches itself so it fires once, cancels the tab change, and flags the next OnValidating to
    /// cancel quietly.
    /// </summary>
    private void StopTabControlSelecting(object sender, TabControlCancelEventArgs e)
    {
      ((TabControl)sender).Selecting -= StopTabControlSelecting;
      e.Cancel = true;
      _ignoreValidation = true;
    }

    /// <summary>
    /// Selection happens before the error is reported, so the offending text is highlighted when
    /// the message appears; success clears any previous error.
    /// </summary>
    internal bool Validate(string stringValue, Action selectTextDelegate, bool overrideUnitPercent)
    {
      var erroredWhat = Validate(stringValue, overrideUnitPercent);

      if (!String.IsNullOrEmpty(erroredWhat))
      {
        selectTextDelegate();
        UpdateErrorMessage(erroredWhat);
        return false;
      }

      UpdateErrorMessage(erroredWhat);

      return true;
    }

    /// <summary>
    /// Uses ConvertToDecimal's defaults apart from overrideUnitPercent, so range checking and
    /// rounding both apply.
    /// </summary>
    private string Validate(string stringValue, bool overrideUnitPercent)
    {
      return ConvertToDecimal(stringValue, out _, overrideUnitPercent);
    }

    private void UpdateErrorMessage(string error)
    {
      var errorProvider = CalculatorErrorProvider;
      // With an ErrorProvider every message, including an empty one that clears the icon, goes to
      // it.
      if (errorProvider != null)
      {
        errorProvider.SetError(this, error);
      }
      else if (!string.IsNullOrEmpty(error) && (error != _errorToShow))
      {
        _errorToShow = error;
        // When a handle exists or another thread is calling, the message box is posted with
        // BeginInvoke so it shows after the current event finishes; otherwise it shows at once.
        if (InvokeRequired || (Handle.ToInt32() != 0))
        {
          BeginInvoke(new MethodInvoker(ShowErrorMessage));
        }
        else
        {
          ShowErrorMessage();
        }
      }
    }

    /// <summary>
    /// Clearing the pending message afterwards lets the same text be shown again on a later
    /// failure.
    /// </summary>
    private void ShowErrorMessage()
    {
      MessageBox.Show(FindForm(), _errorToShow, BrandManager.GetProductName(Formatter.CurrentUICulture));
      _errorToShow = null;
    }

    // IEditorDataFilter implementation.
    public void DecimalToString(ConvertEventArgs e)
    {
      // Forwards to the Format handler with this control as sender.
      DecimalToString(this, e);
    }

    /// <summary>
    /// Format handler for string targets: after a failed parse it shows the rejected text again and
    /// selects it; otherwise non-numeric values such as DBNull format to an empty string.
    /// </summary>
    private void DecimalToString(object sender, ConvertEventArgs cevent)
    {
      if (cevent.DesiredType != typeof(string)) return;

      if (_erroredString != null)
      {
        cevent.Value = _erroredString;
        SelectAll();
        return;
      }

      if (ConvertToString(NumberToDecimal(cevent.Value), out var s))
        cevent.Value = s;
    }


    public void StringToDecimal(ConvertEventArgs e)
    {
      // Forwards to the Parse handler with this control as sender.
      StringToDecimal(this, e);
    }

    /// <summary>
    /// Parse handler for decimal and decimal? targets, with range checks: on failure the string is
    /// left in place and remembered for DecimalToString; an allowed null becomes null for decimal?
    /// and DBNull for decimal.
    /// </summary>
    private void StringToDecimal(object sender, ConvertEventArgs cevent)
    {
      if (cevent.DesiredType != typeof(decimal) && cevent.DesiredType != typeof(decimal?)) return;

      if (string.IsNullOrEmpty(ConvertToDecimal(cevent.Value as string, out var decimalValue, false, false, true, true)))
      {
        if (decimalValue != null)
          cevent.Value = decimalValue.Value;
        else if (cevent.DesiredType == typeof(decimal?))
          cevent.Value = null;
        else
          cevent.Value = DBNull.Value;

        _erroredString = null;
      }
      else
        _erroredString = cevent.Value.ToString();
    }

    /// <summary>
    /// Numbers are used as they are; strings are parsed without rounding or range checks, with
    /// implied decimals overridden only in the EditorToOwner direction; any other value is marked
    /// invalid and returned unchanged.
    /// </summary>
    public object DataFilterConvert(CommonEditorDataFilterConvertArgs commonConversionArgs,
      Func<bool> notOverridden)
    {
      var isParsing = commonConversionArgs.Direction == ConversionDirection.EditorToOwner;
      // If it's decimal we give it back to the caller.
      var decimalValue = NumberToDecimal(commonConversionArgs.Value);
      if (decimalValue == null)
      {
        // Convert whatever they give us to a decimal.
        if (!(commonConversionArgs.Value is string stringValue) || !string.IsNullOrEmpty(ConvertToDecimal(stringValue, out decimalValue, true, isParsing, false, false)))
        {
          commonConversionArgs.IsValid = false;
          return commonConversionArgs.Value;
        }
      }

      // Toggle the sign, if needed.
      if (decimalValue != null)
      {
        if (ShouldToggleSign != null)
          if (ShouldToggleSign(commonConversionArgs.Direction, commonConversionArgs.Context, decimalValue.Value))
            decimalValue = -decimalValue;
      }

      // Masked proof our data.
      if ((commonConversionArgs.Direction == ConversionDirection.EditorToDisplay) &&
          (IsMaskedColumn && notOverridden()))
      {
        commonConversionArgs.Handled = true;
        return string.IsNullOrEmpty(commonConversionArgs.Value.ToString())
          ? string.Empty
          : ControlStrings.SmartCalculatorDropDown_TextMask;
      }

      // Convert to our decimal value to a string with the appropriate number of decimal places.
      if ((commonConversionArgs.Direction == ConversionDirection.EditorToDisplay) ||
          (commonConversionArgs.Direction == ConversionDirection.DisplayToEditor))
      {
        // Digits resolved without the override drop two places for UnitPercent, while passing true
        // to ConvertToString keeps plain number style; UnitPercent with DecimalDigits 4 shows 2
        // places.
        int? dd = DetermineDecimalDigits(ImpliedDecimal, DecimalDigits, false, Formatter.CurrentCulture);
        if (ConvertToString(decimalValue, out var stringValue, dd, true))
        {
          commonConversionArgs.Handled = true;
          return stringValue;
        }
      }
      // Return the internal value based on the conversion direction.
      else if (decimalValue != null)
      {
        commonConversionArgs.Handled = true;
        switch (commonConversionArgs.Direction)
        {
          // For UnitPercent, an editor value of 0.125 reaches the owner as 12.5, and an owner
          // value of 12.34567 is rounded to 12.3457 and reaches the editor as 0.123457.
          case ConversionDirection.EditorToOwner: return AdjustUnitPercentUp(decimalValue.Value);
          case ConversionDirection.OwnerToEditor: return AdjustUnitPercentDown(Round(decimalValue.Value));
          default: return decimalValue.Value;
        }
      }

      // A null value in a non-display direction falls through unhandled with the original value.
      return commonConversionArgs.Value;
    }

    /// <summary>
    /// A null value short-circuits; the cell cast in the notOverridden delegate runs only for
    /// masked columns in display direction, because of the &amp;&amp; short-circuit.
    /// </summary>
    public object Convert(EditorDataFilterConvertArgs conversionArgs)
    {
      if (conversionArgs.Value == null)
        return null;

      var commonConversionArgs = new CommonEditorDataFilterConvertArgs(conversionArgs);

      var convertedValue = DataFilterConvert(commonConversionArgs,
        () => ((UltraGridCell)conversionArgs.Context).Appearance.ForeColor != OverrideConstants.OverrideTextColor);

      conversionArgs.IsValid = commonConversionArgs.IsValid;
      conversionArgs.Handled = commonConversionArgs.Handled;

      // An invalid conversion returns the original value, not the partly converted one.
      return !conversionArgs.IsValid ? conversionArgs.Value : convertedValue;
    }

    /// <summary>
    /// The error provider is stored before binding, so messages raised by later validation go to it
    /// instead of a message box.
    /// </summary>
    public void BindControl(object dataSource, string dataMember, ErrorProvider errorProvider)
    {
      var b = new Binding("Text", dataSource, dataMember);

      _errorProvider = errorProvider;
      AddFormatAndParseSupport(b);

      DataBindings.Add(b);
    }

    /// <summary>
    /// Removing before adding keeps exactly one subscription each, so the extra call from
    /// DataBindings_CollectionChanged on Add does no harm.
    /// </summary>
    public void AddFormatAndParseSupport(Binding b)
    {
      b.Format -= DecimalToString;
      b.Parse -= StringToDecimal;
      b.Format += DecimalToString;
      b.Parse += StringToDecimal;
    }

    /// <summary>
    /// Bindings are removed first, so the empty text cannot be pushed to any data source.
    /// </summary>
    public void ClearControl()
    {
      DataBindings.Clear();
      Text = string.Empty;
    }
  }

}
