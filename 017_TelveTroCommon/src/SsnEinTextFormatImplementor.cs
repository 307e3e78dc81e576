/*
 * Configures entry of SSN or EIN numbers, each with its own dashed pattern, and lets a localized
 * "applied for" phrase stand in for a number. The base class wraps the inherited validation,
 * formatting and key handling. The phrase is typed with one key, kept whole, removed with one
 * Delete or Backspace, and everything else goes to the inherited rules. Two linked flags decide
 * whether the phrase may be typed and whether it counts as valid.
 */
using System;
using System.Globalization;
using System.Text;

namespace TelveTro.Common
{
	public class SsnEinTextFormatImplementor : SsnEinTextFormatImplementorBase
	{
		public SsnEinTextFormatImplementor()
			: base(SsnTextFormatRule)
		{
			TextFormatRules.Add(SsnTextFormatRule);
			TextFormatRules.Add(EinTextFormatRule);
		}
	}

	public abstract class SsnEinTextFormatImplementorBase : TextFormatImplementor
	{
		#region Constructors (1) 

		protected SsnEinTextFormatImplementorBase(TextFormatRule defaultRule)
		{
            CanEnterAppliedFor = true;
            AppliedForIsValid = true;
            DefaultRule = defaultRule;
		}

		#endregion Constructors 

		#region Constants and fields (2) 

		private bool _canEnterAppliedFor;
		private bool _appliedForIsValid;

		#endregion Constants and fields 

		public static string GetAppliedForString(CultureInfo language)
		{
		    return CommonStrings.CommonTextFormatter_Applied_For(language);
		}

        /// <summary>
        /// Each read builds a new rule object, so the default rule and the one added to
        /// TextFormatRules are separate instances.
        /// </summary>
        protected static TextFormatRule SsnTextFormatRule
		{
			get
			{
				return new TextFormatRule("999-99-9999"); 
			}
		}

        protected static TextFormatRule EinTextFormatRule
        {
            get
            {
                return new TextFormatRule("99-9999999");
            }
        }

        public bool CanEnterAppliedFor
        {
            get { return _canEnterAppliedFor; } 
            // Together with the AppliedForIsValid setter this keeps CanEnterAppliedFor implying
            // AppliedForIsValid. Setting this true forces validity on, and clearing validity
            // forces this off. Each chain stops after one hop, because the forced value doesn't
            // trigger the other setter again.
            set
            {
                _canEnterAppliedFor = value;
                if (_canEnterAppliedFor)
                    AppliedForIsValid = true; // makes no sense to be able to enter a value that is invalid
            }
        }

		public bool AppliedForIsValid
		{
		    get { return _appliedForIsValid; } 
            set
            {
                _appliedForIsValid = value;
                if (!_appliedForIsValid)
                    CanEnterAppliedFor = false; // makes no sense to be able to enter a value that is invalid
            }
		}

        public static bool IsAppliedForString(string input, CultureInfo language)
        {
            return input.Equals(GetAppliedForString(language), StringComparison.OrdinalIgnoreCase);
        }

        internal static bool MatchesStartOfAppliedForString(string input, CultureInfo language)
        {
            // Case-insensitive prefix test: if the phrase were "Applied For", "app" would match.
            // An empty input always matches.
            return GetAppliedForString(language).StartsWith(input, StringComparison.OrdinalIgnoreCase);
        }

		private bool _defaultIsSsn; // true = SSN, false = EIN
		public bool DefaultIsSsn 
        { 
            get
            {
                return _defaultIsSsn;
            }
		    set
			{
				_defaultIsSsn = value;
                if (value)
                {
                    DefaultRule = SsnTextFormatRule;
                }
                else
                {
                    DefaultRule = EinTextFormatRule;
                }
			}
		}

		public bool DefaultIsEin { get { return !DefaultIsSsn; } set { DefaultIsSsn = !value; } }

		#region Overrides 

		public override string FormatRulesMessage
		{
			get
			{
				var culture = LanguageProvider.Language;
                // Uses "EIN/SSN" when the "TIN" lookup returns null.
                return StringFormatter.Format(CommonStrings.CommonTextFormatter_InvalidEIS_SSN(culture), BrandManager.GetString("TIN", culture) ?? "EIN/SSN");
			}
		}

	    public override bool ValidateChar(char c)
		{
			// Lets through only a character the phrase starts with, so the first key of the phrase
			// is accepted.
			if (CanEnterAppliedFor && MatchesStartOfAppliedForString(c.ToString(CultureInfo.InvariantCulture), LanguageProvider.Language))
				return true;

			return base.ValidateChar(c);
		}

		public override bool IsValid(string input, bool isFinal)
		{
			// An empty or null field is valid even when final.
			if (string.IsNullOrEmpty(input))
				return true;

			var culture = LanguageProvider.Language;
            if (IsAppliedForString(input, culture) && AppliedForIsValid)
				return true;

            // Partial phrases pass only while typing. A final value must be the whole phrase.
            if (!isFinal && MatchesStartOfAppliedForString(input, culture))
				return true;

			// don't allow these characters
            // For obvious reasons, the "A" and "a" characters are barred
            if (input == "A" || input == "a" || input == "-")
                return false;

			return base.IsValid(input, isFinal);
		}
		
	    public override string FormatOnKeyDown(string value, KeyCode keyCode, ref bool handled)
		{
			if (keyCode == KeyCode.Delete || keyCode == KeyCode.Back)
			{
				// Deleting from the full phrase clears the whole field rather than one character.
				if (AppliedForIsValid && IsAppliedForString(value, LanguageProvider.Language))
				{
					handled = true;
					return string.Empty;
				}
			}
			return base.FormatOnKeyDown(value, keyCode, ref handled);
		}
		
	    public override string FormatOnKeyPress(string value, ref int selectionStart, int selectionLength, char c, ref bool handled)
		{
		    var culture = LanguageProvider.Language;
            var result = value;

            // Typing a or A replaces the entire field with the phrase when both flags allow it.
            if (CanEnterAppliedFor && AppliedForIsValid && 'A'.Equals(char.ToUpper(c, CultureInfo.InvariantCulture)))
            {
                handled = true;
                return GetAppliedForString(culture);
            }

			// A field holding the phrase is discarded when an accepted character arrives, so the
			// key starts a fresh value at position 0. selectionLength is a by-value copy, so
			// resetting it affects only the inherited call below.
			if (IsAppliedForString(result, culture) && ValidateChar(c))
			{
				result = string.Empty;
				selectionStart = 0;
				selectionLength = 0;
			}

            // A '-' typed into an empty field also produces the phrase.
            if (string.IsNullOrEmpty(result) && c == '-')
			{
				handled = true;
				return GetAppliedForString(culture);
			}

			return base.FormatOnKeyPress(result, ref selectionStart, selectionLength, c, ref handled);
		}
		
	    public override string FormatText(string input, bool isFinal, ref int selectionStart)
        {
            var culture = LanguageProvider.Language;

		    // handle "Applied For" text
            if (IsAppliedForString(input, culture) && AppliedForIsValid)
		        return GetAppliedForString(culture);

		    return base.FormatText(input, isFinal, ref selectionStart);
		}
		
		#endregion Overrides 
	}
}
