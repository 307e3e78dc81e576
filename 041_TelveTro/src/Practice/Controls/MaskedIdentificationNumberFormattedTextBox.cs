/*
 * A text box for identification numbers that keeps the real value in SavedValue and can show a
 * masked copy. When security is on and masking is requested, it shows 'x' for each digit before
 * the last four positions. Each read of Text runs MaskText. The Text setter and OnValidating write
 * back to SavedValue only text that holds no mask character, so a masked display is never saved.
 * When a binding to SavedValue is added, Format and Parse handlers swap the applied-for string
 * between en-US and the UI language, so the bound source holds the en-US form.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System.Text;
using System.Linq;

namespace TelveTro.Practice.Controls
{
	[DefaultProperty("Text")]
	[DefaultBindingProperty("SavedValue")]
	public class MaskedIdentificationNumberFormattedTextBox : FormattedTextBox
	{
		#region Consts

		/// <summary>
		/// Replaces masked digits; any text containing this character counts as masked and is
		/// refused by the Text setter and OnValidating.
		/// </summary>
		private const char MaskChar = 'x';

		#endregion

		#region Private Data Members

		private bool _applyMask;
		private bool _readOnly;
		/// <summary>
		/// Starts empty so SavedValue reads as an empty string until a value is assigned.
		/// </summary>
		private string _savedValue = string.Empty;
		#endregion

		#region Construction

		public MaskedIdentificationNumberFormattedTextBox()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Properties

		[DefaultValue(false)]
		public bool ApplyMask
		{
			[UsedImplicitly]
			get { return _applyMask; }
			set { _applyMask = value; }
		}

		[DefaultValue(false)]
		public bool CanEdit
		{
			[UsedImplicitly]
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		#endregion

		#region Public Events

		[UsedImplicitly]
		public event EventHandler SavedValueChanged;

		#endregion

		#region Public Properties and Methods

		[UsedImplicitly]
		[DefaultValue("")]
		public string SavedValue
		{
			get { return _savedValue; }
			// Writes base.Text directly, bypassing the mask check in the Text setter, and raises
			// SavedValueChanged on every assignment, even when the value is unchanged.
			set
			{
				_savedValue = value;
				base.Text = value;
				OnSavedValueChanged();
			}
		}

		#endregion

		private void OnSavedValueChanged()
		{
			var handler = SavedValueChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns the saved value unmasked when there is no authorization, security is off,
		/// masking is off, or the box is editable and focused. Otherwise each digit before the last
		/// four positions of text becomes MaskChar: "123-45-6789" gives "xxx-xx-6789". An empty
		/// saved value returns text unchanged.
		/// </summary>
		public static string MaskText(AuthorizationToken authorization, bool applyMask, bool canEdit, bool focused, string savedValue, string text)
		{
			bool isSecurityOn = authorization != null && authorization.SecurityEnabled;

            // If our security isn't on, if we don't need to mask, get out fast
			if (!isSecurityOn || !applyMask || (canEdit && focused))
			{
				return savedValue ?? string.Empty;
			}
			if (!string.IsNullOrEmpty(savedValue))
			{
				var sb = new StringBuilder(text.Length);
				for (int i = 0; i < text.Length; ++i)
				{
					char c = text[i];
					if (char.IsDigit(c) && i < text.Length - 4)
					{
						sb.Append(MaskChar);
					}
					else
					{
						sb.Append(c);
					}
				}
				return sb.ToString();
			}
			return text;
		}

		public override string Text
		{
			get
			{
				// If we don't have authorization yet, don't worry, this works
				// for us
				string text = MaskText(ServiceManager.TryGetCurrentAuthorization, ApplyMask, CanEdit, Focused, SavedValue, base.Text);
				return text;
			}
			set
			{
                // Refuses masked text so a displayed "xxx-xx-6789" cannot overwrite the real
                // value.
                if (!value.ToCharArray().Any(c => c == MaskChar))
					SavedValue = value;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			SelectAll();
		}

		protected override void OnDataBindingsChanged(CollectionChangeAction action)
		{
			if (!ApplyMask)
			{
                // When unmasked, an existing saved value is checked again each time a binding is
                // added or refreshed.
                if (action == CollectionChangeAction.Add || action == CollectionChangeAction.Refresh)
				{
					if (!String.IsNullOrEmpty(SavedValue))
						IsValid(SavedValue, true);
				}
			}

            if (action == CollectionChangeAction.Add)
			{
				int count = DataBindings.Count;
				if (count == 0) return;
				// Only the newest binding is inspected, since Add appends it at the end of the
				// collection.
				Binding binding = DataBindings[count - 1];
				if (binding.PropertyName == "SavedValue")
				{
					AddFormatAndParseSupport(binding);
				}
			}
		}

		private static void UpdateValue(ConvertEventArgs e, CultureInfo sourceLanguage, CultureInfo destinationLanguage)
		{
			// Only used for SSN/EIN masked text boxes, so value will always be a string (even if null)
			var value = e.Value as string;

			// The match ignores case under the formatter's culture; any other value, including
			// null or empty, passes through unchanged.
			if (!String.IsNullOrEmpty(value) && Formatter.CurrentCulture.CompareInfo.Compare(
				value, SsnEinTextFormatImplementorBase.GetAppliedForString(sourceLanguage), CompareOptions.IgnoreCase) == 0)
			{
				e.Value = SsnEinTextFormatImplementorBase.GetAppliedForString(destinationLanguage);
			}
		}

		private void AddFormatAndParseSupport(Binding b)
		{
			b.Format += Binding_Format;
			b.Parse += Binding_Parse;
		}

		private void Binding_Format(object sender, ConvertEventArgs e)
		{
			UpdateValue(e, CultureInfo.GetCultureInfo("en-US"), TextFormatter.LanguageProvider.Language);
		}
		private void Binding_Parse(object sender, ConvertEventArgs e)
		{
			UpdateValue(e, TextFormatter.LanguageProvider.Language, CultureInfo.GetCultureInfo("en-US"));
		}


		protected override void OnValidating(CancelEventArgs e)
		{
			string textValue = base.Text;
			// Text is committed, and base validation raised, only for unmasked, editable text that
			// differs from the saved value; assigning Text stores it through SavedValue.
			if (!textValue.ToCharArray().Any(c => c == MaskChar) && CanEdit && _savedValue != textValue)
			{
				Text = textValue;
				base.OnValidating(e);
			}
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
        }
		#endregion
	}
}
