/*
 * Checks, restricts and reformats text-box input against small pattern expressions chosen by
 * FormatType, or hands each public call to a TextFormatImplementor when one is set. Setting Format
 * rebuilds the expression list through SetValidExpressions, which parses each pattern string into
 * a TestExpression made of TestExpressionPart runs; IsValid, FormatText and the key-press helpers
 * then walk those parts over the input characters. Patterns use '9' for a digit, 'A' for an
 * uppercase letter, 'a' for any letter, 'N' for uppercase letter or digit, 'n' for letter or
 * digit, '*' for anything, '[c]' or '[c(k)]' for a variable run of up to k, and a leading 'X' to
 * skip one input character. SSN and EIN formats also accept a localized Applied For string,
 * governed by AppliedForIsValid and CanEnterAppliedFor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common
{
  /// <summary>
  /// Class that sets parameters for a textbox for what formats are valid input, auto-formats the
  /// textbox text based on what format is applied, and also test whether text in a textbox is valid
  /// and has been formatted correctly.
  /// </summary>
  public class CommonTextFormatter : Component, ICommonTextFormatter
  {
    /// <summary>
    /// Static, so it is shared by every instance; it is read only inside the Format setter, so it
    /// affects only formatters whose Format is assigned after it changes.
    /// </summary>
    static public bool UseCommonImplementors { get; set; }

    /// <summary>
    /// This is the mechanism for handling multiple languages in a TextFormatter.
    /// Subclasses can provide a more specific implementation of ILanguageProvider.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ILanguageProvider LanguageProvider { get; set; }

    /// <summary>
    /// This is for alternative behavior of TextFormatter (or of a class that wraps it).
    /// </summary>
    public TextFormatImplementor Implementor { get; set; }

    private void EnsureNotUsingAnImplementor()
    {
      
    }

    #region Properties (Additions to System.Windows.Forms.TextBox, and overrides)

    /// <summary>
    /// Kept in step with the SSN/EIN implementor's default when one exists; FormatSssnOrEin reads
    /// this field directly to choose where dashes go.
    /// </summary>
    private FormatType _ssnOrEinDefaultFormat = FormatType.Ein;
    /// <summary>
    /// -1 means no cap; any other value caps the MaxLength computed from the expressions.
    /// </summary>
    private int _maxLength = -1;
    [Category("Format")]
    [Description("The format of the text in the textbox.")]
    [DefaultValue(FormatType.None)]
    public FormatType Format
    {
      get { return _format; }
      set
      {
        // The field is stored first because the implementor choice and SetValidExpressions below
        // both read Format.
        _format = value;

        // Phone and PhoneAndFax get a PhoneTextFormatImplementor and SsnOrEin gets an
        // SsnEinTextFormatImplementor; whichever implementor is then set receives this component's
        // LanguageProvider, or a new one bound to Formatter.CurrentUICulture when none is set.
        if (UseCommonImplementors)
        {
          if (_format == FormatType.Phone || _format == FormatType.PhoneAndFax)
            Implementor = new PhoneTextFormatImplementor();
          if (_format == FormatType.SsnOrEin)
            Implementor = new SsnEinTextFormatImplementor();
          if (Implementor != null)
          {
            if (LanguageProvider != null)
              Implementor.LanguageProvider = LanguageProvider;
            else
              Implementor.LanguageProvider = new LanguageProvider(() => Formatter.CurrentUICulture);
          }
        }

        // Passing null loads the default patterns for the new format and clears LiteralChars, so
        // custom expressions given to SetValidExpressions must be set after Format, not before.
        SetValidExpressions(null);
      }
    }

    [Category("Format")]
    [Description("The default format of the text in this textbox when Format is SsnOrEin.")]
    [DefaultValue(FormatType.Ein)]
    public FormatType SsnOrEinDefaultFormat
    {
      get
      {
        // With an SSN/EIN implementor its DefaultIsEin wins over the field.
        var impl = Implementor as SsnEinTextFormatImplementorBase;
        return impl != null
          ? (impl.DefaultIsEin
               ? FormatType.Ein
               : FormatType.Ssn)
          : _ssnOrEinDefaultFormat;
      }
      set
      {
        // Only Ein and Ssn are accepted; anything else throws InvalidEnumArgumentException before
        // any state changes.
        if (value != FormatType.Ein && value != FormatType.Ssn)
        {
          throw new InvalidEnumArgumentException("Ein and Ssn are the only valid values for this property.");
        }

        var impl = Implementor as SsnEinTextFormatImplementorBase;
        if (impl != null)
        {
          impl.DefaultIsSsn = value == FormatType.Ssn;
        }

        // The field is written even when an implementor took the value, so FormatSssnOrEin, which
        // reads the field, sees the same default.
        _ssnOrEinDefaultFormat = value;
      }
    }


    [Category("Behavior")]
    [Description("The minimum length of a valid string in the textbox.")]
    [DefaultValue(0)]
    public int MinLength
    {
      get { return _minLength; }
      set
      {
        // Negative values are clamped to 0, so a length check against MinLength never sees a
        // negative bound.
        if (value < 0)
          value = 0;

        _minLength = value;
      }
    }

    [Browsable(false)]
    public int MaxLength
    {
      get
      {
        // Takes the longest expression, literals included, then caps it by _maxLength. Example:
        // the phone patterns give 8 and 12, so 12; with _maxLength 10 the result is 10, and with
        // _maxLength 20 it stays 12.
        int max = 0;
        foreach (var expression in Expressions)
        {
          if (expression.MaxLength > max)
          {
            max = expression.MaxLength;
          }
        }
        if (_maxLength == -1 || max < _maxLength)
        {
          return max;
        }

        return _maxLength;
      }
      set { _maxLength = value; }
    }
    
    /// <summary>
    /// Reason recorded by DirectDepositVoucherIdIsValid and read by FormatErrorText to pick the
    /// matching message.
    /// </summary>
    private enum DirectDepositVoucherIdErrorType
    {
      None,
      AlternatingAlphanumerics,
      InvalidCharacters,
      MissingNumericBlock
    }

    private DirectDepositVoucherIdErrorType DirectDepositVoucherIdError
    {
      get { return _ddvError; }
      set { _ddvError = value; }
    }

    private string ConvertFormatForError(string input)
    {
      // Turns a digit pattern into the placeholder shown to users, for example "99-9999999"
      // becomes "##-#######".
      return input.Replace("9", "#");
    }

    [Browsable(false)]
    public string FormatErrorText
    {
      get
      {
        // An implementor's message takes priority over every format case below. The cases
        // dereference LanguageProvider, so it must be set when there is no implementor.
        if (Implementor != null)
          return Implementor.FormatRulesMessage;

        switch (Format)
        {
          case FormatType.COAX:
            return CommonStrings.CommonTextFormatter_COAX(LanguageProvider.Language);
          case FormatType.Ein:
            // Brand strings fall back to fixed labels when BrandManager returns null; the pattern
            // shown is the same brand-specific one used for validation.
            return StringFormatter.Format(CommonStrings.CommonTextFormatter_EIN(LanguageProvider.Language), new[] { BrandManager.GetString("EIN", LanguageProvider.Language) ?? "EIN", ConvertFormatForError(GetEinFormatForBrand()) });
          case FormatType.Ssn:
            return StringFormatter.Format(CommonStrings.CommonTextFormatter_SSN(LanguageProvider.Language), new[] { BrandManager.GetString("SSN", LanguageProvider.Language) ?? "SSN", ConvertFormatForError(GetSsnFormatForBrand()) });
          case FormatType.SsnOrEin:
            var einFormat = GetEinFormatForBrand();
            var ssnFormat = GetSsnFormatForBrand();

            return StringFormatter.Format(CommonStrings.CommonTextFormatter_SSNorEIN(LanguageProvider.Language),
              new[]
              {
                BrandManager.GetString("TIN", LanguageProvider.Language) ?? "EIN/SSN",
                ConvertFormatForError(einFormat), 
                ConvertFormatForError(ssnFormat)
              });
          case FormatType.Phone:
            return CommonStrings.CommonTextFormatter_Phone(LanguageProvider.Language);
          case FormatType.PhoneAndFax:
            return CommonStrings.CommonTextFormatter_PhoneAndFax(LanguageProvider.Language);
          case FormatType.PhoneNoAreaCode:
            return CommonStrings.CommonTextFormatter_PhoneNoAreaCode(LanguageProvider.Language);
          case FormatType.PhoneWithAreaCode:
            return CommonStrings.CommonTextFormatter_PhoneWithAreaCode(LanguageProvider.Language);
          case FormatType.ZipCode:
            return StringFormatter.Format(CommonStrings.CommonTextFormatter_ZipCode(LanguageProvider.Language), new[] { BrandManager.GetString("Zip_Code", LanguageProvider.Language) ?? "Zip" });
          case FormatType.NumericText:
            // The message embeds the current MinLength as an invariant-culture number.
            return StringFormatter.Format(CommonStrings.CommonTextFormatter_NumericText(LanguageProvider.Language), new[] { MinLength.ToString(System.Globalization.CultureInfo.InvariantCulture) });
          case FormatType.RoutingTransitNumber:
            return CommonStrings.CommonTextFormatter_RoutingTransitNumber(LanguageProvider.Language);
          case FormatType.DirectDepositVoucherId:
            // Depends on the error stored by the most recent DirectDepositVoucherIdIsValid call;
            // with no stored error the general message is returned.
            if (DirectDepositVoucherIdError == DirectDepositVoucherIdErrorType.InvalidCharacters)
              return CommonStrings.CommonTextFormatter_DirectDepositVoucherId_InvalidCharacters(LanguageProvider.Language);
            if (DirectDepositVoucherIdError == DirectDepositVoucherIdErrorType.AlternatingAlphanumerics)
              return CommonStrings.CommonTextFormatter_DirectDepositVoucherId_AlternatingAlphanumerics(LanguageProvider.Language);
            if (DirectDepositVoucherIdError == DirectDepositVoucherIdErrorType.MissingNumericBlock)
              return CommonStrings.CommonTextFormatter_DirectDepositVoucherId_MissingNumericBlock(LanguageProvider.Language);
            return CommonStrings.CommonTextFormatter_DirectDepositVoucherId(LanguageProvider.Language);
          case FormatType.CustomFieldsDescription:
            return CommonStrings.CommonTextFormatter_CustomFieldsDescription(LanguageProvider.Language);
          // These formats have no rule message; a format not listed here throws
          // NotImplementedException.
          case FormatType.None:
          case FormatType.ZenlelixClientId:
          case FormatType.UserDefined:
            return string.Empty;
          default:
            throw new NotImplementedException("Format type not supported.");
        }
      }
    }

    private bool _appliedForIsValid = true;
    [Category("Ein/Ssn")]
    [Description("If this is an Ein or Ssn textbox, indicates whether \"Applied For\" is a valid entry.")]
    [DefaultValue(true)]
    public bool AppliedForIsValid
    {
      get
      {
        var impl = Implementor as SsnEinTextFormatImplementorBase;
        return impl != null ? impl.AppliedForIsValid : _appliedForIsValid;
      }
      // Without an SSN/EIN implementor, turning this off also turns off CanEnterAppliedFor,
      // keeping the rule that Applied For can be typed only when it is valid. The two setters call
      // each other only in directions that stop after one step, so they do not loop.
      set
      {
        var impl = Implementor as SsnEinTextFormatImplementorBase;
        if (impl != null)
        {
          impl.AppliedForIsValid = value;
        }
        else
        {
          _appliedForIsValid = value;
          if (!_appliedForIsValid)
          {
            CanEnterAppliedFor = false;
          }
        }
      }
    }

    private bool _canEnterAppliedFor = true;
    [Category("Ein/Ssn")]
    [Description("If this is an Ein or Ssn textbox, indicates whether the user is allowed to enter \"Applied For\" as a valid value.  You can still programmatically set the value to \"Applied For\".")]
    [DefaultValue(true)]
    public bool CanEnterAppliedFor
    {
      get { return _canEnterAppliedFor; }
      // The getter always reads the field, even when the setter forwards to an implementor.
      // Without an implementor, turning this on also turns on AppliedForIsValid.
      set
      {
        var impl = Implementor as SsnEinTextFormatImplementorBase;
        if (impl != null)
        {
          impl.CanEnterAppliedFor = value;
        }
        else
        {
          _canEnterAppliedFor = value;
          if (_canEnterAppliedFor)
          {
            AppliedForIsValid = true;
          }
        }
      }
    }
    #endregion

    public CommonTextFormatter(System.ComponentModel.IContainer container)
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      container.Add(this);
      InitializeComponent();
    }

    public CommonTextFormatter()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && _components != null)
      {
        _components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private System.ComponentModel.Container _components;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      _components = new System.ComponentModel.Container();
    }
    #endregion

    #region Public Methods For Children

    /// <summary>
    /// Pattern syntax characters; ValidateChar refuses these as typed punctuation even when they
    /// appear in a pattern's text, where they act as syntax.
    /// </summary>
    private readonly char[] _expressionLiteralChars = "[]()1234567890".ToCharArray();
    /// <summary>
    /// Default literal characters: separators that formatting inserts and that are removed before
    /// length checks.
    /// </summary>
    private readonly char[] _stringLiteralChars = "()/- ".ToCharArray();
    /// <summary>
    /// Used for COAX and UserDefined, so only parentheses count as literals there.
    /// </summary>
    private readonly char[] _coaStringLiteralChars = "()".ToCharArray();

    /// <summary>
    /// Default pattern strings for each format. UserDefined yields none, so every non-empty value
    /// fails IsValid until SetValidExpressions receives patterns; an unlisted format throws.
    /// </summary>
    private static IEnumerable<string> GetValidExpressionsByFormat(FormatType format)
    {
      var list = new List<string>();
      switch (format)
      {
        case FormatType.COAX:
          list.Add("[*(60)]");
          break;
        case FormatType.Ssn:
          list.Add(GetSsnFormatForBrand());
          break;
        case FormatType.Ein:
          list.Add(GetEinFormatForBrand());
          break;
        case FormatType.SsnOrEin:
          list.Add(GetSsnFormatForBrand());
          list.Add(GetEinFormatForBrand());
          break;
        case FormatType.Phone:
          list.Add("999-9999");
          list.Add("999-999-9999");
          break;
        case FormatType.PhoneAndFax:
          list.Add("999-9999");
          list.Add("999-999-9999");
          break;
        case FormatType.PhoneNoAreaCode:
          list.Add("999-9999");
          break;
        case FormatType.PhoneWithAreaCode:
          list.Add("999-999-9999");
          break;
        case FormatType.ZipCode:
          list.Add("99999");
          list.Add("99999-9999");
          list.Add("A9A 9A9");
          break;
        case FormatType.ZenlelixClientId:
          list.Add("[N(11)]");
          break;
        case FormatType.NumericText:
          list.Add("[9]");
          break;
        case FormatType.RoutingTransitNumber:
          list.Add("999999999");
          // The leading X lets the first input character pass unchecked while typing; on leaving,
          // this format ignores the patterns and uses RoutingNumberIsValid instead.
          list.Add("X99999-999");
          break;
        case FormatType.DirectDepositVoucherId:
          // Skips the first character and then accepts any run of letters or digits while typing;
          // on leaving, DirectDepositVoucherIdIsValid decides.
          list.Add("X[n]");
          break;
        case FormatType.CustomFieldsDescription:
          list.Add("[*]");
          break;
        case FormatType.None:
          list.Add("[*]");
          break;
        case FormatType.UserDefined:
          break;
        default:
          throw new NotImplementedException();
      }

      return list;
    }

    private static string GetSsnFormatForBrand()
    {
      var brandId = BrandManager.BrandId;
      // Every SSN/EIN pattern, error message and dash position derives from this method and
      // GetEinFormatForBrand, so brand "DT" changes all of them together.
      return brandId == "DT" ? "999-999-999" : "999-99-9999";
    }

    private static string GetEinFormatForBrand()
    {
      var brandId = BrandManager.BrandId;
      return brandId == "DT" ? "999999999" : "99-9999999";
    }

    /// <summary>
    /// Determines whether a char is valid input for this textbox, based on the newly changed TextFormat Property.
    /// </summary>
    /// <param name="c">The current character to check.</param>
    /// <returns>true if valid.</returns>
    public bool ValidateChar(char c)
    {
      // Delegation comes first, which also keeps IsSsnFormatOrEinFormat from throwing below.
      if (Implementor != null)
        return Implementor.ValidateChar(c);

      // Any character that could begin the Applied For text in the current language is allowed, so
      // the phrase can be typed.
      if (IsSsnFormatOrEinFormat() && CanEnterAppliedFor &&
          SsnEinTextFormatImplementorBase.MatchesStartOfAppliedForString(c.ToString(System.Globalization.CultureInfo.InvariantCulture), LanguageProvider.Language))
        return true;

      // A letter or digit is allowed when some pattern contains a class that MatchesCharacter
      // would accept for it; a digit, for example, is allowed by '9', 'N', 'n' or '*'.
      if (c >= '0' && c <= '9')
      {
        return IsExpressionChar(new[] { 'N', 'n', '9', '*' });
      }
      else if (c >= 'A' && c <= 'Z')
        return IsExpressionChar(new[] { 'A', 'a', 'N', 'n', '*' });
      else if (c >= 'a' && c <= 'z')
        return IsExpressionChar(new[] { 'a', 'n', '*' });
      else if (Format == FormatType.COAX)
      {
        // COAX permits only these four punctuation characters; its '*' pattern is not consulted
        // for them.
        return c == '.' || c == '/' || c == '-' || c == ' ' ? true : false;
      }
      else
      {
        // A '*' anywhere in the patterns accepts every character; otherwise punctuation is allowed
        // only if it appears in some pattern's text, such as '-' for "999-9999", while syntax
        // characters like brackets never are.
        if (IsExpressionChar('*'))
          return true;

        foreach (var literalChar in _expressionLiteralChars)
        {
          if (c == literalChar)
            return false;
        }

        return IsExpressionChar(c);
      }
    }

    /// <summary>
    /// Pass the current string in the textbox to this function and it will let you know if the formatting is wrong.
    /// </summary>
    /// <param name="value">Text string to verify as being correctly formatted.</param>
    /// <param name="leaving">Are we running IsValid when we are moving out of the text control that is being checked with this formatter.</param>
    /// <returns>True if the text that was passed in is correctly formatted based on the TextFormat Property.</returns>
    public bool IsValid(string value, bool leaving)
    {
      if (Implementor != null)
        return Implementor.IsValid(value, leaving);

      // An empty or null value counts as valid; otherwise the value must match at least one
      // expression.
      if (string.IsNullOrEmpty(value))
        return true;

      foreach (TestExpression expression in Expressions)
      {
        if (IsValid(value, leaving, expression))
          return true;
      }

      return false;
    }

    #endregion

    /// <summary>
    /// Checks one expression with rules that depend on leaving: while typing, partial input that
    /// could still grow into a match passes; when leaving, lengths and completeness are enforced.
    /// </summary>
    private bool IsValid(string value, bool leaving, TestExpression expression)
    {
      EnsureNotUsingAnImplementor();

      if (value.Length == 0)
        return true;

      // Applied For is accepted in en-US first, then in the current language if that differs;
      // while typing, any prefix of it passes too. A lone "A", "a" or "-" that matched neither is
      // rejected.
      if (IsSsnFormatOrEinFormat())
      {
        var culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        if (SsnEinTextFormatImplementorBase.IsAppliedForString(value, culture) && AppliedForIsValid)
          return true;

        if (!leaving && SsnEinTextFormatImplementorBase.MatchesStartOfAppliedForString(value, culture))
          return true;

        if (culture.Name != LanguageProvider.Language.Name)
        {
          culture = LanguageProvider.Language;

          if (SsnEinTextFormatImplementorBase.IsAppliedForString(value, culture) && AppliedForIsValid)
            return true;

          if (!leaving && SsnEinTextFormatImplementorBase.MatchesStartOfAppliedForString(value, culture))
            return true;
        }

        if (value == "A" || value == "a" || value == "-")
          return false;
      }

      // Routing and Direct Deposit values return here, so on leaving they skip MinLength and the
      // pattern walk entirely.
      if (leaving)
      {
        if (Format == FormatType.RoutingTransitNumber)
        {
          return RoutingNumberIsValid(value);
        }

        if (Format == FormatType.DirectDepositVoucherId)
          return DirectDepositVoucherIdIsValid(value);

        if (value.Length < MinLength)
          return false;
      }

      if (Format == FormatType.CustomFieldsDescription)
        if (!IsValidCustomFieldsDescription(value))
          return false;

      // Lengths are compared without literal characters. Example: "123-45-6789" leaves 9
      // characters, within 9..9 for "999-99-9999"; "12345" passes while typing but fails on
      // leaving.
      string trimmedValue = RemoveStringLiterals(value);
      if ((leaving && trimmedValue.Length < expression.MinLengthNoLiterals) ||
          trimmedValue.Length > expression.MaxLengthNoLiterals)
        return false;

      ////Just an advisory that the order here is pretty important.  
      ////Always update/iterate over char first, then expression.
      char[] valueChars = value.ToCharArray();
      int currentCharIndex = 0;

      //Allows us to jump to the start of a DirectDepositVoucherId without defining a weird
      //relationship between the string literal and what index was the start of the number block
      if (expression.Expression.Length > 0 && expression.Expression[0] == 'X')
        ++currentCharIndex;

      // Counts characters consumed by non-literal parts, so a value made only of separators fails
      // on leaving.
      int numberOfNotLiteralChars = 0;

      // Each part advances currentCharIndex. Fixed parts stop early at the end of input and
      // variable parts stop at the first mismatch, both without failing, and a missing literal is
      // skipped, so "5551234" walks "999-9999" as 3, 0 and 4 characters. A wrong literal or a
      // wrong character class returns false.
      foreach (TestExpressionPart expressionPart in expression.ExpressionParts)
      {
        int currentCharIndexBeforeValidateText = currentCharIndex;
        if (!expressionPart.ValidateText(valueChars, ref currentCharIndex))
        {
          return false;
        }

        if (!expressionPart.IsLiteral)
          numberOfNotLiteralChars += currentCharIndex - currentCharIndexBeforeValidateText;
      }

      if (leaving && numberOfNotLiteralChars == 0)
        return false;

      // Characters left over after the last part mean the value is longer than, or shaped
      // differently from, the pattern.
      if (currentCharIndex < valueChars.Length)
        return false;

      return true;
    }

    /// <summary>
    /// Allows letters and digits as char methods define them, plus space, hyphen, comma, apostrophe
    /// and slash; an empty value passes.
    /// </summary>
    private static bool IsValidCustomFieldsDescription(IEnumerable<char> value)
    {
      foreach (var ch in value)
      {
        if (!char.IsLetterOrDigit(ch) && ch != ' ' && ch != '-' && ch != ',' && ch != '\'' && ch != '/')
          return false;
      }
      return true;
    }

    /// <summary>
    /// Accepts letters and digits with at most one switch between a letter run and a digit run, in
    /// either order, and requires at least one digit. Traces: "AB12" and "12AB" pass; "A1B" fails
    /// with AlternatingAlphanumerics, "AB-1" with InvalidCharacters, "ABC" with
    /// MissingNumericBlock. Each outcome overwrites the stored error, so a pass clears it.
    /// </summary>
    private bool DirectDepositVoucherIdIsValid(IEnumerable<char> value)
    {
      EnsureNotUsingAnImplementor();

      var isInLetterBlock = false;
      var isInNumberBlock = false;
      var wasInLetterBlock = false;
      var wasInNumberBlock = false;
      var numbersFound = false;

      //Direct Deposit Voucher Id must be in the form:
      //   [LLDDLL]
      //   [DDLLLL]
      //   [LLLLDD]
      //   [XLLLLD]
      //   [XDDLLL]
      foreach (var c in value)
      {
        // isInNumberBlock is set only for digits that follow letters; a letter arriving after that
        // is a second switch and fails. The letter branch mirrors this.
        if (char.IsDigit(c))
        {
          numbersFound = true;
          if (wasInLetterBlock)
          {
            if (isInLetterBlock)
            {
              DirectDepositVoucherIdError = DirectDepositVoucherIdErrorType.AlternatingAlphanumerics;
              return false;
            }
            isInNumberBlock = true;
          }
          wasInNumberBlock = true;
        }
        else if (char.IsLetter(c))
        {
          if (wasInNumberBlock)
          {
            if (isInNumberBlock)
            {
              DirectDepositVoucherIdError = DirectDepositVoucherIdErrorType.AlternatingAlphanumerics;
              return false;
            }
            isInLetterBlock = true;
          }
          wasInLetterBlock = true;
        }
        else
        {
          //Not a letter, not a number
          DirectDepositVoucherIdError = DirectDepositVoucherIdErrorType.InvalidCharacters;
          return false;
        }
      }

      if (!numbersFound)
      {
        DirectDepositVoucherIdError = DirectDepositVoucherIdErrorType.MissingNumericBlock;
        return false;
      }

      DirectDepositVoucherIdError = DirectDepositVoucherIdErrorType.None;
      return true;
    }

    private int _minLength;

    private DirectDepositVoucherIdErrorType _ddvError;
    /// <summary>
    /// For callers with no caret to track; the position starts at 0 and is discarded.
    /// </summary>
    public string FormatText(string current, bool leaving)
    {
      var selectionStart = 0;
      return FormatText(current, leaving, ref selectionStart);
    }

    /// <summary>
    /// Formats the string that is passed in to the FormatTExpression that is passed in.
    /// </summary>
    /// <param name="current">The current string to format.</param>
    /// <param name="leaving">Whether or not the control is losing focus (the cursor is leaving this control)</param>
    /// <param name="selectionStart">The cursor position - just passed by reference so that it can be incremented as necessary if any of the expression/s are literals</param>
    /// <returns></returns>
    public string FormatText(string current, bool leaving, ref int selectionStart)
    {
      if (Implementor != null)
        return Implementor.FormatText(current, leaving, ref selectionStart);

      // Blank SSN/EIN input returns the empty string.
      string trimmedCurrent = current.Trim();
      if (trimmedCurrent.Length == 0 && (Format == FormatType.Ssn || Format == FormatType.Ein || Format == FormatType.SsnOrEin))
        return trimmedCurrent;

      if (current.Length == 0 || Format == FormatType.None)
        return current;

      TestExpression currentExpression;

      // Any text IsAppliedForString accepts in the current language is replaced by the canonical
      // Applied For string.
      if (IsSsnFormatOrEinFormat())
      {
        var culture = LanguageProvider.Language;
        var appliedFor = SsnEinTextFormatImplementorBase.GetAppliedForString(culture);
        if (SsnEinTextFormatImplementorBase.IsAppliedForString(current, culture) && AppliedForIsValid)
          return appliedFor;
      }

      // SSN-or-EIN values and routing numbers are reformatted only on leaving, each by its own
      // rules; while typing the text is returned unchanged.
      if (Format == FormatType.SsnOrEin)
      {
        return leaving ? FormatSssnOrEin(current) : current;
      }

      if (Format == FormatType.RoutingTransitNumber)
      {
        return leaving ? FormatRoutingTransitNumber(current) : current;
      }

      //No need for minimal formatting for these FormatTypes
      if (Format == FormatType.DirectDepositVoucherId)
        return current;

      if (Format == FormatType.CustomFieldsDescription)
        return current;

      // Generic formats change only on leaving and only when exactly one expression matches.
      // Example: "5551234" for Phone matches "999-9999" but is too short for "999-999-9999", so it
      // becomes "555-1234"; a value matching both or neither is left alone.
      if (leaving)
      {
        //Record all possible matching expressions
        var matchingExpressions = new List<TestExpression>();
        foreach (TestExpression expression in Expressions)
        {
          if (IsValid(current, true, expression))
            matchingExpressions.Add(expression);
        }
        //Only if one expression has been found to match, format to that expression
        if (matchingExpressions.Count == 1)
          currentExpression = matchingExpressions[0];
        else //There is no single matching expression, so don't modify the text at all.
          return current;
      }
      else
        return current;

      // Chooses between inserting literals into the raw text and rebuilding the text from its
      // literal-free characters.
      if (DoMinimalFormatting)
      {
        return BuildMinimalFormattedText(current, currentExpression, ref selectionStart);
      }

      return BuildNormalFormattedText(current, currentExpression, ref selectionStart);
    }

    /// <summary>
    /// First moves the caret left once for each literal character before it, then rebuilds the text
    /// part by part from the literal-free characters, moving the caret right over each literal
    /// inserted before it. Example: "5551234" with caret 7 against "999-9999": no literals are
    /// removed, "555" is built, the '-' part moves the caret to 8, and the result is "555-1234"
    /// with caret 8.
    /// </summary>
    private string BuildNormalFormattedText(string current, TestExpression currentExpression, ref int selectionStart)
    {
      var indexOfLiteralChar = 0;
      var offset = 0;
      var literalChars = DetermineLiteralCharsToUse();

      while (indexOfLiteralChar != -1)
      {
        // IndexOfAny on the remaining substring gives a relative index, hence the offset
        // accumulation and the extra step past each literal found.
        indexOfLiteralChar = current.Substring(offset).IndexOfAny(literalChars);
        if (indexOfLiteralChar != -1)
        {
          offset += indexOfLiteralChar;
          if (selectionStart > offset && selectionStart > 0)
            selectionStart--;

          offset++;
        }
      }

      string stringWithoutLiterals = RemoveStringLiterals(current);
      string formattedText = string.Empty;
      offset = 0;

      foreach (var expressionPart in currentExpression.ExpressionParts)
      {
        if (expressionPart.IsLiteral && selectionStart > formattedText.Length)
          selectionStart += expressionPart.MaxLength;

        // Fixed non-literal parts take exactly MaxLength characters, so this relies on the earlier
        // match having supplied enough characters.
        formattedText += expressionPart.FormatText(stringWithoutLiterals, ref offset);
      }

      return formattedText;
    }

    /// <summary>
    /// Walks the parts over the original text, keeping literals already typed and inserting missing
    /// ones, and stops once the input is used up so no trailing literal is added. Example:
    /// "5551234" against "999-9999" gives "555", then '-' with the offset unchanged because no dash
    /// is at index 3, then "1234".
    /// </summary>
    private string BuildMinimalFormattedText(string current, TestExpression currentExpression, ref int selectionStart)
    {
      string formattedText = string.Empty;
      var offset = 0;

      foreach (TestExpressionPart expressionPart in currentExpression.ExpressionParts)
      {
        if (offset >= current.Length)
          break;

        if (expressionPart.IsLiteral && selectionStart > formattedText.Length)
          selectionStart += expressionPart.MaxLength;

        formattedText += expressionPart.FormatText(current, ref offset);
      }

      return formattedText;
    }

    /// <summary>
    /// Normalizes an SSN or EIN on leaving. Spaces are removed; if the length and dash places
    /// already match a pattern the text is kept; otherwise the dashes are stripped and re-inserted
    /// where the default pattern has them.
    /// </summary>
    private string FormatSssnOrEin(string current)
    {
      EnsureNotUsingAnImplementor();

      if (Format != FormatType.SsnOrEin)
        throw new InvalidOperationException("You should not call this function unless FormatType == SsnOrEin.");

      // Only the en-US Applied For spelling is checked here; FormatText already handled the
      // current language.
      var culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
      var appliedForString = SsnEinTextFormatImplementorBase.GetAppliedForString(culture);
      if (SsnEinTextFormatImplementorBase.IsAppliedForString(current, culture) && AppliedForIsValid)
        return appliedForString;

      var trimmedString = current.Trim();
      if (trimmedString.Length == 0)
        return trimmedString;

      current = current.Replace(" ", "");

      // The dash positions reported by StringTools.IndexOfAll are compared as a sequence, so both
      // the count and the places of the dashes must agree.
      var indexOfAllDashes = StringTools.IndexOfAll(current, '-', System.Globalization.CultureInfo.InvariantCulture).ToArray();

      foreach (TestExpression expression in Expressions)
      {
        if (current.Length == expression.Expression.Length && indexOfAllDashes.SequenceEqual(StringTools.IndexOfAll(expression.Expression, '-', System.Globalization.CultureInfo.InvariantCulture)))
          return current;
      }

      current = current.Replace("-", "");

      var unformattedSsnEin = current;
      var formatExpression = _ssnOrEinDefaultFormat == FormatType.Ssn ? GetSsnFormatForBrand() : GetEinFormatForBrand();
      // Dashes are inserted left to right, each insert shifting the rest. Example with SSN default
      // "999-99-9999": "123456789" becomes "123-456789", then "123-45-6789". A position past the
      // current length stops insertion, so "12" stays "12" while "123" becomes "123-".
      foreach (int index in StringTools.IndexOfAll(formatExpression, '-', System.Globalization.CultureInfo.InvariantCulture))
      {
        if (index > unformattedSsnEin.Length)
          break;
        unformattedSsnEin = unformattedSsnEin.Insert(index, "-");
      }

      // If the dashed form is longer than MaxLength the dash-free text is returned instead; for
      // example ten digits with an SSN default give 12 characters, over the 11 of the longest
      // non-"DT" pattern.
      if (unformattedSsnEin.Length <= MaxLength)
        return unformattedSsnEin;

      return current;
    }

    /// <summary>
    /// Keeps at most the first nine characters, so "1234567890" becomes "123456789".
    /// </summary>
    private static string FormatRoutingTransitNumber(string s)
    {
      if (s.Length <= 9)
        return s;

      return s.Substring(0, 9);
    }

    /// <summary>
    /// Valid forms are exactly nine characters with no dash, or nine characters with a single dash
    /// at index 5, such as "12345-678".
    /// </summary>
    private static bool RoutingNumberIsValid(string s)
    {
      var firstDashIndex = s.IndexOf('-');
      var lastDashIndex = s.LastIndexOf('-');
      if (firstDashIndex == 5 && lastDashIndex == 5 && s.Length == 9)
        return true;
      if (firstDashIndex == -1 && s.Length == 9)
        return true;
      return false;
    }

    /// <summary>
    /// Removes every character of the current literal set; with the default set "(555) 123-4567"
    /// becomes "5551234567".
    /// </summary>
    private string RemoveStringLiterals(string s)
    {
      EnsureNotUsingAnImplementor();

      var charList = DetermineLiteralCharsToUse();
      foreach (var literalChar in charList)
      {
        s = s.Replace(literalChar.ToString(System.Globalization.CultureInfo.InvariantCulture), "");
      }
      return s;
    }

    /// <summary>
    /// Searches the raw pattern text, bracket syntax and length digits included, so '(' is found in
    /// "[*(60)]".
    /// </summary>
    private bool IsExpressionChar(char c)
    {
      EnsureNotUsingAnImplementor();

      foreach (var expression in Expressions)
      {
        if (expression.Expression.IndexOf(c) != -1)
          return true;
      }

      return false;
    }

    /// <summary>
    /// True when any of the given characters occurs in any pattern.
    /// </summary>
    private bool IsExpressionChar(IEnumerable<char> chars)
    {
      EnsureNotUsingAnImplementor();

      foreach (var c in chars)
      {
        if (IsExpressionChar(c))
          return true;
      }

      return false;
    }

    #region Helper Methods

    /// <summary>
    /// Throws when an SSN/EIN implementor is set, so callers must delegate to the implementor
    /// before reaching here; the callers in this class check Implementor first.
    /// </summary>
    protected bool IsSsnFormatOrEinFormat()
    {
      if (Implementor != null && Implementor is SsnEinTextFormatImplementorBase)
        throw new InvalidOperationException("Shouldn't call this when using an SSN/EIN implementor.");

      return Format == FormatType.Ein || Format == FormatType.Ssn || Format == FormatType.SsnOrEin;
    }

    /// <summary>
    /// True when no pattern contains 'a', 'n' or '*', meaning a typed lowercase letter could never
    /// match; ZipCode's "A9A 9A9" patterns qualify.
    /// </summary>
    protected bool IsAllUppercase()
    {
      return (IsExpressionChar('a') == false) && IsExpressionChar('n') == false && IsExpressionChar('*') == false;
    }

    /// <summary>
    /// Backspace or Delete on an accepted Applied For value clears the whole value and sets
    /// handled, so the phrase is removed as a unit.
    /// </summary>
    protected string FormatOnKeyDown(string value, KeyCode keyCode, ref bool handled)
    {
      if (Implementor != null)
        return Implementor.FormatOnKeyDown(value, keyCode, ref handled);

      if (Format == FormatType.None)
        return value;

      if (keyCode == KeyCode.Delete || keyCode == KeyCode.Back)
      {
        if (IsSsnFormatOrEinFormat() && AppliedForIsValid && SsnEinTextFormatImplementorBase.IsAppliedForString(value, LanguageProvider.Language))
        {
          value = string.Empty;
          handled = true;
        }
      }
      return value;
    }

    /// <summary>
    /// Predicts the text after the key press and sets handled when the key must not go through; the
    /// returned value is the text before the key, possibly replaced by Applied For or emptied.
    /// </summary>
    protected string FormatOnKeyPress(string value, ref int selectionStart, int selectionLength, char c, ref bool handled)
    {
      if (Implementor != null)
        return Implementor.FormatOnKeyPress(value, ref selectionStart, selectionLength, c, ref handled);

      var adjustedValue = value;
      var originalChar = c;

      if (IsSsnFormatOrEinFormat())
      {
        var culture = LanguageProvider.Language;
        var appliedFor = SsnEinTextFormatImplementorBase.GetAppliedForString(culture);

        // With Applied For allowed, typing 'A' or 'a' substitutes the whole Applied For string at
        // once.
        if (CanEnterAppliedFor && AppliedForIsValid)
        {
          if (originalChar == 'A' || originalChar == 'a')
          {
            handled = true;
            adjustedValue = appliedFor;
            return adjustedValue;
          }
        }

        // A valid key typed over Applied For starts from an empty value, so the key replaces the
        // phrase.
        if (SsnEinTextFormatImplementorBase.IsAppliedForString(adjustedValue, culture))
        {
          if (ValidateChar(originalChar))
          {
            adjustedValue = string.Empty;
          }
        }
      }

      // Lowercase letters are checked as uppercase when no pattern accepts lowercase; the
      // converted character is used only for the checks below.
      if (originalChar >= 'a' && originalChar <= 'z' && IsAllUppercase())
        originalChar = originalChar.ToString(System.Globalization.CultureInfo.InvariantCulture).ToUpper(System.Globalization.CultureInfo.InvariantCulture)[0];

      string textWithKeyPress;
      // When the selection reaches past the adjusted text, as after emptying Applied For, the
      // predicted text is the key alone; otherwise the key replaces the selected span.
      if ((selectionStart + selectionLength) > adjustedValue.Length)
        textWithKeyPress = originalChar.ToString(System.Globalization.CultureInfo.InvariantCulture);
      else
        textWithKeyPress = adjustedValue.Substring(0, selectionStart) + originalChar.ToString(System.Globalization.CultureInfo.InvariantCulture) + adjustedValue.Substring(selectionStart + selectionLength);

      // A lone '-' also becomes Applied For when Applied For can be entered.
      if (IsSsnFormatOrEinFormat() && CanEnterAppliedFor && textWithKeyPress == "-")
      {
        handled = true;
        return SsnEinTextFormatImplementorBase.GetAppliedForString(LanguageProvider.Language);
      }
      else if (!char.IsControl(originalChar))
      {
        // Control keys always pass; printable keys are blocked when the character is not allowed
        // or the predicted text fails the typing-time check.
        if (!ValidateChar(originalChar) || !IsValid(textWithKeyPress, false))
        {
          handled = true;
        }
      }
      return adjustedValue;
    }

    /// <summary>
    /// Read only by FormatText on leaving.
    /// </summary>
    public bool DoMinimalFormatting { get; set; }
    /// <summary>
    /// Used only when Format is UserDefined; SetValidExpressions overwrites it on every call,
    /// including the one from the Format setter.
    /// </summary>
    public char[] LiteralChars { get; set; }

    /// <summary>
    /// Replaces all expressions; with no patterns given, the defaults of the current Format are
    /// loaded. Each pattern is parsed once with the literal set chosen here, so changing
    /// LiteralChars directly afterwards does not re-parse existing expressions, though
    /// RemoveStringLiterals uses the new set at once.
    /// </summary>
    public void SetValidExpressions(IEnumerable<string> expressions = null, char[] literalChars = null)
    {
      if (expressions == null)
      {
        expressions = GetValidExpressionsByFormat(Format);
      }

      LiteralChars = literalChars;
      if (_expressions == null)
      {
        _expressions = new List<TestExpression>();
      }

      _expressions.Clear();

      var charsToUse = DetermineLiteralCharsToUse();

      foreach (string expression in expressions)
      {
        _expressions.Add(new TestExpression(expression, charsToUse));
      }
    }

    /// <summary>
    /// Most formats use the default literals; COAX and UserDefined use only parentheses, and
    /// UserDefined uses LiteralChars instead when those are set.
    /// </summary>
    private char[] DetermineLiteralCharsToUse()
    {
      char[] charsToUse = _stringLiteralChars;
      if (Format == FormatType.COAX || Format == FormatType.UserDefined)
        charsToUse = _coaStringLiteralChars;

      if (Format == FormatType.UserDefined && LiteralChars != null)
        charsToUse = LiteralChars;
      return charsToUse;
    }

    #endregion

    #region Private static class overrides and internal classes

    private FormatType _format;
    private List<TestExpression> _expressions;

    /// <summary>
    /// Built lazily from the current Format on first use if SetValidExpressions has not run yet.
    /// </summary>
    private IEnumerable<TestExpression> Expressions
    {
      get
      {
        if (_expressions == null)
          SetValidExpressions();
        return _expressions;
      }
    }

    #endregion

    /// <summary>
    /// Parsed form of one pattern string, holding its ordered parts and length bounds. MaxLength
    /// sums every part, while the NoLiterals bounds sum only non-literal parts, with variable
    /// blocks adding 0 to the minimum. Example: "999-99-9999" parses to 999, -, 99, -, 9999, giving
    /// MaxLength 11 and both no-literal bounds 9.
    /// </summary>
    private class TestExpression
    {
      private readonly string _expression;
      private readonly List<TestExpressionPart> _expressionParts = new List<TestExpressionPart>();
      private readonly char[] _literalChars;

      public TestExpression(string expression, char[] literalChars)
      {
        _expression = expression;
        _literalChars = literalChars;
        ParseOutTestExpression();

        foreach (var part in _expressionParts)
        {
          MaxLength += part.MaxLength;
          if (!part.IsLiteral)
          {
            MinLengthNoLiterals += part.MinLength;
            MaxLengthNoLiterals += part.MaxLength;
          }
        }
      }

      /// <summary>
      /// Splits the pattern into runs: a bracketed block taken whole, a run of literal characters,
      /// or a run of other pattern characters, where a change of kind closes the current run. A
      /// leading 'X' is skipped. Because brackets are handled first, the parentheses inside
      /// "[*(60)]" are not split out as literals.
      /// </summary>
      private void ParseOutTestExpression()
      {
        string partialExpression = string.Empty;
        var thisTestIsALiteralCharBlock = false;

        for (int i = 0; i < _expression.Length; i++)
        {
          char c = _expression[i];

          if (i == 0 && c == 'X')
            continue;

          if (c == '[')
          {
            string substring = _expression.Substring(i);
            int endBracketIndex = substring.IndexOf(']');

            if (endBracketIndex != -1)
            {
              if (!string.IsNullOrEmpty(partialExpression))
                _expressionParts.Add(new TestExpressionPart(partialExpression, _literalChars, thisTestIsALiteralCharBlock));

              partialExpression = substring.Substring(0, endBracketIndex + 1);
              thisTestIsALiteralCharBlock = false;

              _expressionParts.Add(new TestExpressionPart(partialExpression, _literalChars, false));
              partialExpression = string.Empty;
              // Jumps to the ']' so the loop's increment continues after the block.
              i += endBracketIndex;
            }
            else
              throw new InvalidOperationException("This expression is not in a valid format! There's a left bracket but no right bracket!");
          }
          else if (_literalChars.Contains(c))
          {
            if (!string.IsNullOrEmpty(partialExpression) && thisTestIsALiteralCharBlock == false)
            {
              _expressionParts.Add(new TestExpressionPart(partialExpression, _literalChars, false));
              partialExpression = string.Empty;
            }

            thisTestIsALiteralCharBlock = true;
            partialExpression += c.ToString();
          }
          else
          {
            if (string.IsNullOrEmpty(partialExpression) == false && thisTestIsALiteralCharBlock)
            {
              _expressionParts.Add(new TestExpressionPart(partialExpression, _literalChars, true));
              partialExpression = string.Empty;
            }

            thisTestIsALiteralCharBlock = false;
            partialExpression += c.ToString();
          }
        }

        // Flushes the final run with its kind.
        if (string.IsNullOrEmpty(partialExpression) == false)
          _expressionParts.Add(new TestExpressionPart(partialExpression, _literalChars, thisTestIsALiteralCharBlock));
      }

      // ReSharper disable once UseNameofExpression
      public override string ToString() { return _expression; }

      public IEnumerable<TestExpressionPart> ExpressionParts { get { return _expressionParts; } }

      public string Expression { get { return _expression; } }

      public int MaxLength { get; private set; }
      public int MinLengthNoLiterals { get; private set; }
      public int MaxLengthNoLiterals { get; private set; }
    }

    /// <summary>
    /// One run of a pattern: a fixed run of class characters, a literal run, or a bracketed
    /// variable block. It both validates characters from a position and rebuilds formatted text,
    /// advancing the shared position by what it consumes.
    /// </summary>
    private class TestExpressionPart
    {
      private readonly string _part;
      private char? _variableBlockChar;
      private readonly char[] _literalChars;

      public TestExpressionPart(string part, char[] literalChars, bool isBlockOfLiterals)
      {
        _part = part;
        _literalChars = literalChars;
        IsLiteral = isBlockOfLiterals;

        // For "[c(k)]" the block character is c and MaxLength is k, so "[*(60)]" gives '*' and 60;
        // for "[c]" MaxLength is int.MaxValue. A non-numeric k makes Convert.ToInt32 throw.
        if (_part.StartsWith("[", StringComparison.Ordinal) && _part.EndsWith("]", StringComparison.Ordinal))
        {
          MinLength = 0;
          _variableBlockChar = _part[1];

          var maxLengthEndIndex = _part.IndexOf(')');

          //This should have a length of at least 3
          if (_part.Length > 3 && _part[2] == '(' && maxLengthEndIndex != -1)
          {
            var maxLengthString = _part.Substring(3, maxLengthEndIndex - 3);
            MaxLength = Convert.ToInt32(maxLengthString, System.Globalization.CultureInfo.InvariantCulture);
          }
          else
            MaxLength = int.MaxValue;
        }
        else
        {
          // For fixed and literal runs both bounds equal the run length.
          MaxLength = MinLength = _part.Length;
        }
      }

      public bool IsLiteral { get; private set; }
      public int MinLength { get; private set; }
      public int MaxLength { get; private set; }

      /// <summary>
      /// Variable blocks are checked first, so a bracketed part never takes the literal path.
      /// </summary>
      public bool ValidateText(char[] valueChars, ref int pos)
      {
        if (_variableBlockChar.HasValue)
          return ValidateVariableLengthText(valueChars, ref pos);

        if (IsLiteral)
          return ValidateLiteralText(valueChars, ref pos);
        return ValidateFixedText(valueChars, ref pos);
      }

      /// <summary>
      /// Compares each character with the class at the same offset, stopping after MaxLength
      /// characters or at the end of input; reaching the end early is not a failure, which lets
      /// partial typing pass.
      /// </summary>
      private bool ValidateFixedText(char[] valueChars, ref int pos)
      {
        int i;
        for (i = pos; i < valueChars.Length; i++)
        {
          var partPos = i - pos;
          if (partPos == MaxLength)
            break;

          char c = valueChars[i];

          if (MatchesCharacter(c, _part[partPos]) == false)
            return false;
        }

        pos = i;
        return true;
      }

      /// <summary>
      /// A non-literal character ends the part without failing, so an omitted separator is
      /// tolerated, but a different literal in its place fails: "555/1234" against "999-9999" fails
      /// because '/' is a literal but not '-'.
      /// </summary>
      private bool ValidateLiteralText(char[] valueChars, ref int pos)
      {
        int i;
        for (i = pos; i < valueChars.Length; i++)
        {
          var partPos = i - pos;
          if (partPos == MaxLength)
            break;

          char c = valueChars[i];

          if (!_literalChars.Contains(c))
            break;

          if (c != _part[partPos])
            return false;
        }

        pos = i;
        return true;
      }

      /// <summary>
      /// Consumes characters until MaxLength, the end of input, a literal or a class mismatch, and
      /// never fails; a '*' block consumes anything, literals included, up to MaxLength.
      /// </summary>
      private bool ValidateVariableLengthText(char[] valueChars, ref int pos)
      {
        int i;
        for (i = pos; i < valueChars.Length; i++)
        {
          var partPos = i - pos;

          if (partPos == MaxLength)
            break;

          //There are certain cases in which we have a literal character following the variable block.
          //In that case we should break out of this block as soon as we find a literal char.

          if (_variableBlockChar != '*')
          {
            char c = valueChars[i];
            if (_literalChars.Contains(c) || !MatchesCharacter(c, _variableBlockChar.Value))
              break;
          }
        }

        pos = i;
        return true;
      }

      /// <summary>
      /// Class table: digits match N, n, 9 and *; uppercase letters match A, a, N, n and *;
      /// lowercase letters match a, n and *; anything else matches only *. Only ASCII letters and
      /// digits count here.
      /// </summary>
      private bool MatchesCharacter(char c, char regularExpressionChar)
      {
        if (c >= '0' && c <= '9')
          return "Nn9*".Contains(regularExpressionChar);
        if (c >= 'A' && c <= 'Z')
          return "AaNn*".Contains(regularExpressionChar);
        if (c >= 'a' && c <= 'z')
          return "an*".Contains(regularExpressionChar);
        return regularExpressionChar == '*';
      }

      /// <summary>
      /// Literal parts are always emitted; if the input already has them at pos they are skipped,
      /// which matters for minimal formatting on raw text.
      /// </summary>
      public string FormatText(string input, ref int pos)
      {
        if (_variableBlockChar.HasValue)
          return FormatVariableLengthText(input, ref pos);

        if (IsLiteral)
        {
          //Advance past this string literal block if we are at it
          if (input.Substring(pos).StartsWith(_part, StringComparison.Ordinal))
            pos += MaxLength;

          return _part;
        }

        return FormatRegularText(input, ref pos);
      }

      /// <summary>
      /// Copies the characters a variable block accepts; unlike validation, a '*' block also stops
      /// at a literal character here.
      /// </summary>
      private string FormatVariableLengthText(string input, ref int pos)
      {
        int i;

        var finalizedPart = string.Empty;
        for (i = pos; i < input.Length; i++)
        {
          var partPos = i - pos;
          if (partPos == MaxLength)
            break;

          char c = input[i];

          if (_literalChars.Contains(c))
          {
            break;
          }

          if (_variableBlockChar.HasValue && MatchesCharacter(c, _variableBlockChar.Value) == false)
          {
            break;
          }

          finalizedPart += c.ToString();
        }
        pos = i;
        return finalizedPart;
      }

      /// <summary>
      /// Takes exactly MaxLength characters from pos without checking them; Substring throws if
      /// fewer remain, so callers pass input already matched against this expression.
      /// </summary>
      private string FormatRegularText(string input, ref int pos)
      {
        var finalizedPart = string.Empty;

        var startIndex = pos;
        pos += MaxLength;
        finalizedPart = input.Substring(startIndex, MaxLength);

        return finalizedPart;
      }
    }
  }
}
