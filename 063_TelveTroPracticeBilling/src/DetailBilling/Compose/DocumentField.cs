/*
 * Represents one field placed in a document section, whose text lives in a column of the section's
 * DataRow rather than in the field itself. Reading Text pulls the row value, applies the output
 * format and handles rich text; writing validates the value, formats it, strips number group
 * separators and writes it back. A number field with AlignDecimals shows a suffix in a support
 * field that sits right after it in the same section, and every read or write of the field's text
 * refreshes that field. Suppression hides the field, shrinks its height, clears its row value and
 * can keep a hidden summary value. Tab navigation walks visible tab-stop fields across the
 * document's sections, and font and colors are serialized through string settings properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Custom;
using TelveTro.PracticeSchema.Enumerations;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
	{
	/// <summary>
	/// A control providing a data-bound visual element that plays a functional role.
	/// </summary>
	/// <remarks>
	/// <para>	
	///	The concrete type hierarchy is:
	///	<list type="bullet">
	///     <item>
	///         <description><b>DocumentControlBase</b></description>
	///     </item>
	///     <item>
	///        <description>DocumentField</description>
	///     </item>
	/// </list></para>
	/// </remarks>
	public class DocumentField : DocumentControlBase
		{
		/// <summary>
		/// With no owning section there is no document, so callers such as Invalidate and
		/// IsSummaryValue must cope with null.
		/// </summary>
		public override IDocument Document
			{
			get
				{
				if (this._section == null)
					{
					return null;
					}
				return this._section.Document;
				}
			}

		/// <summary>
		/// Back-reference to the owning section, which supplies the row, the position offset and
		/// the visibility of the section as a whole.
		/// </summary>
		[XmlIgnore]
		public DocumentSection Section
			{
			get { return this._section; }
			set { this._section = value; }
			}

		/// <summary>
		/// Gets or sets the <see cref="System.Drawing.Font"/> to apply to the text displayed by the control.
		/// </summary>
		/// <value>
		/// The <see cref="System.Drawing.Font"/> to apply to the text displayed by the control.
		/// </value>
		[XmlIgnore]
		public Font Font
			{
			get { return this._font; }
			// A null value is ignored, so Font is never null and the previous font stays in place.
			set
				{
				if (value == null)
					{
					return;
					}
				this._font = value;
				}
			}

		/// <summary>
		/// Serializable string form of Font, made through FontConverter, since Font itself is
		/// excluded from XML.
		/// </summary>
		public string FontSettings
			{
			get { return GetFontSettings(); }
			set { SetFontSettings(value); }
			}

		/// <summary>
		/// Gets or sets the read only state of a control.
		/// </summary>
		/// <value>
		/// If <see langword="true"/> then the control is read only; othetwise it is not.
		/// </value>
		public bool ReadOnly
			{
			get { return this._readOnly; }
			set { this._readOnly = value; }
			}

		/// <summary>
		/// Gets or sets the state of the <b>Tab</b> ket will select the next field.
		/// </summary>
		/// <value>
		/// If <see langword="true"/> then the <b>Tab</b> key will select the next control; otherwise it will not.
		/// </value>
		public bool TabStop
			{
			get { return this._tabStop; }
			set { this._tabStop = value; }
			}

		/// <summary>
		/// Gets or sets the state of the text.
		/// </summary>
		/// <value>
		/// If <see langword="true"/> then the text is initialized; othetwise it is not.
		/// </value>
		[XmlIgnore]
		public bool TextIsInitialized
			{
			// Starts true, and SetText sets it back to true after each successful write to the
			// row.
			get { return this._textIsInitialized; }
			set { this._textIsInitialized = value; }
			}

		/// <summary>
		/// For a decimal-alignment support field this holds the suffix text that
		/// GetOutputFormatSuffix returns.
		/// </summary>
		public string DefaultText
			{
			get { return this._defaultText; }
			set { this._defaultText = value; }
			}

		/// <summary>
		/// Gets or sets the background for a control.
		/// </summary>
		/// <value>
		/// The <see cref="System.Drawing.Color">Color</see> that represents the background color of the control. The default is <see cref="System.Drawing.Color.White"/>.
		/// </value>
		[XmlIgnore]
		public Color BackColor
			{
			get { return this._backColor; }
			set { this._backColor = value; }
			}

		public string BackColorSettings
			{
			get { return GetBackColorSettings(); }
			set { SetBackColorSettings(value); }
			}

		/// <summary>
		/// Gets or sets the foreground color (typically the color of the text) of a control.
		/// </summary>
		/// <value>
		/// The foreground <see cref="System.Drawing.Color">Color</see> used to display text and other computer-mediated visual <see cref="Image"/>s of a control.
		/// </value>
		[XmlIgnore]
		public Color ForeColor
			{
			get { return this._foreColor; }
			set { this._foreColor = value; }
			}

		public string ForeColorSettings
			{
			get { return GetForeColorSettings(); }
			set { SetForeColorSettings(value); }
			}

		/// <summary>
		/// Gets or sets output format type
		/// </summary>
		/// <value>
		/// Output format type.
		/// </value>
		public string OutputFormatType { get; set; }

		/// <summary>
		/// Gets or sets the output format for this field.
		/// </summary>
		/// <value>
		/// Specification for the output formatting of the text value in the data-bound control.
		/// </value>
		public string OutputFormat
			{
			get { return this._outputFormat; }
			set { this._outputFormat = value; }
			}

		public float OriginalHeight
			{
			get { return this._originalHeight; }
			set { this._originalHeight = value; }
			}

		public string Formula
			{
			get { return this._formula; }
			set { this._formula = value; }
			}

		public string SummaryFunction
			{
			get { return this._summaryFunction; }
			set { this._summaryFunction = value; }
			}

		/// <summary>
		/// Gets or sets the horizontal alignment of a control on a form, in a container,
		/// according to the specified <see cref="System.Windows.Forms.HorizontalAlignment">enumeration</see>.
		/// </summary>
		/// <value>
		/// One of the <see cref="System.Windows.Forms.HorizontalAlignment">enumeration</see> values. The default is <see cref="System.Windows.Forms.HorizontalAlignment.Left">Left</see>.
		/// </value>
		public HorizontalAlignment Alignment
			{
			get { return this._alignment; }
			set { this._alignment = value; }
			}

		public string ColumnName
			{
			get { return this._columnName; }
			set { this._columnName = value; }
			}

		/// <summary>
		/// Text is read from and written to the section's row; with no section it is null and text
		/// writes do nothing.
		/// </summary>
		public DataRow Row
			{
			get
				{
				if (Section != null)
					{
					return this.Section.Row;
					}
				return null;
				}
			}

		/// <summary>
		/// Gets or sets the current text in the DocumentField.
		/// </summary>
		/// <returns>
		/// The text in the editing control.
		/// </returns>
		[XmlIgnore]
		public string Text
			{
			get { return GetText(); }
			set { SetText(value); }
			}

		/// <summary>
		/// Gets the current plain text in the DocumentField.
		/// If rich text, the plain text in the rich text is returned.
		/// </summary>
		/// <returns>
		/// The text in the editing control.
		/// </returns>
		[XmlIgnore]
		public string PlainText
			{
			get { return GetPlainText(); }
			}

		/// <summary>
		/// Computed lazily from the current row value and then cached; SetText recomputes it and
		/// Suppress forces it to false.
		/// </summary>
		public bool IsRichText
			{
			get
				{
				if (!this._isRichText.HasValue)
					{
					string value = GetRowValueAsString();
					this._isRichText = ValueIsRichText(value);
					}
				return this._isRichText.Value;
				}
			}

		public bool IsSummary
			{
			get
				{
				return !string.IsNullOrEmpty(this._summaryFunction);
				}
			}

		/// <summary>
		/// Adds the section's offset, e.g. a field at (10, 5) in a section at (0, 200) is at (10,
		/// 205); without a section it is PointF.Empty.
		/// </summary>
		public PointF LocationInDocument
			{
			get
				{
				if (this._section == null)
					{
					return PointF.Empty;
					}
				return new PointF(Location.X + this._section.Location.X, Location.Y + this._section.Location.Y);
				}
			}

		public RectangleF BoundsInDocument
			{
			get { return GetBoundsInDocument(); }
			}

		/// <summary>
		/// The getter gives effective visibility: a hidden section hides the field whatever its own
		/// flag is.
		/// </summary>
		public bool Visible
			{
			get
				{
				if ((this._section != null) && !this._section.Visible)
					{
					return false;
					}
				return this._visible;
				}
			set
				{
				// Only a real change stores the flag and requests a repaint.
				if (this._visible != value)
					{
					this._visible = value;

					Invalidate();
					}
				}
			}

		public DocumentFieldDataType DataType
			{
			get { return this._dataType; }
			set { this._dataType = value; }
			}

		public bool AlignDecimals
			{
			get { return this._alignDecimals; }
			// Turning decimal alignment on requires a Number data type and a field that is not
			// itself a support field; turning it off is always allowed.
			set
				{
				if (value)
					{
					if (DataType != DocumentFieldDataType.Number)
						throw new InvalidOperationException("DataType != DocumentFieldDataType.Number");
					if (IsForAlignDecimalsSupport)
						throw new InvalidOperationException("IsForAlignDecimalsSupport == true");
					}
				this._alignDecimals = value;
				}
			}

		public bool IsForAlignDecimalsSupport
			{
			get
				{
				// Decided once from Name and cached, so renaming the field later does not change
				// the result.
				if (!this._isForAlignDecimalsSupport.HasValue)
					{
					this._isForAlignDecimalsSupport = CustomReport.IsAlignDecimalsControl(this.Name);
					}
				return this._isForAlignDecimalsSupport.Value;
				}
			}

		public bool IsSelectable
			{
			get { return GetIsSelectable(); }
			}

		/// <summary>
		/// Text counts as initialized until a write says otherwise.
		/// </summary>
		private bool _textIsInitialized = true;

		// Constructor Defaults
		private Color _backColor = Color.White;
		private Color _foreColor = Color.Black;
		private Font _font = SystemFonts.DefaultFont;
		private string _outputFormat = string.Empty;
		private string _formula = string.Empty;
		private string _columnName = string.Empty;
		private string _summaryFunction = string.Empty;
		private string _defaultText = string.Empty;
		private bool _visible = true;

		private DocumentSection _section;
		private bool _readOnly;
		private bool _tabStop;
		private HorizontalAlignment _alignment;
		private bool _alignDecimals;
		private float _originalHeight;

		private DocumentFieldDataType _dataType;
		/// <summary>
		/// Null means not yet computed from the row value.
		/// </summary>
		private bool? _isRichText;
		/// <summary>
		/// Text returned while the field is suppressed; it stays null unless Suppress captured a
		/// summary value.
		/// </summary>
		private string _hiddenSummaryValue;
		private bool? _isForAlignDecimalsSupport;

		/// <summary>
		/// Gets next field in the field order.
		/// Textblock fields that are in a text area are considered to come last.
		/// </summary>
		/// <returns>The next field in tab order.</returns>
		public DocumentField GetNextField(bool forward)
			{
			// A field outside any section has no neighbours, so null is returned instead of a
			// field.
			if (_section == null)
				{
				return null;
				}

			// Position within the section's field order, which drives both directions of the
			// search.
			int index = this.Section.Fields.IndexOf(this);
			if (forward)
				{
				// keep going down the current section.
				if (index != this.Section.Fields.Count - 1 && !this.Section.IsTextArea)
					{
					// Skipped when this is the section's last field or the section is a text area,
					// where only the text area field counts.
					for (int i = index + 1; i < this.Section.Fields.Count; i++)
						{
						DocumentField field = this.Section.Fields[i];
						if (field.Visible && field.TabStop)
							{
							return field;
							}
						}
					}

				// go to next section
				int newSectionIndex = this.Section.GetIndex();
				// Later sections are tried in order; a visible text area section yields its
				// TextAreaField at once, without the Visible and TabStop checks.
				if (newSectionIndex < (Document.Sections.Count - 1))
					{
					newSectionIndex++;
					do
						{
						DocumentSection newSection = Document.Sections[newSectionIndex];
						if (newSection.Visible)
							{
							if (newSection.IsTextArea)
								{
								return newSection.TextAreaField;
								}
							if (newSection.Fields.Count > 0)
								{
								foreach (DocumentField field in newSection.Fields)
									{
									if (field.Visible && field.TabStop)
										{
										return field;
										}
									}
								}
							}
						newSectionIndex++;
						}
					while (newSectionIndex < Document.Sections.Count);

					// No later candidate was found, so the focus stays on this field rather than
					// becoming null.
					return this;
					}
				return this;
				}

			// go backward
			// are we in a textarea or on the first field of a section?
			if (index != 0 && !this.Section.IsTextArea)
				{
				// Walks toward the start of the section, returning the nearest visible tab-stop
				// field.
				for (int i = index - 1; i > -1; i--)
					{
					DocumentField field = this.Section.Fields[i];
					if (field.Visible && field.TabStop)
						{
						return field;
						}
					}
				}

			// Backward search continues in earlier sections when the current one has no earlier
			// candidate.
			int newerSectionIndex = this.Section.GetIndex();

			// is there another section to the backward
			if (newerSectionIndex > 0)
				{
				newerSectionIndex--;
				do
					{
					DocumentSection newSection = Document.Sections[newerSectionIndex];
					if (newSection.Visible)
						{
						if (newSection.IsTextArea)
							{
							return newSection.TextAreaField;
							}
						if (newSection.Fields.Count > 0)
							{
							// Earlier sections are scanned from their last field, so moving
							// backward lands on the closest field.
							for (int i = newSection.Fields.Count - 1; i > -1; i--)
								{
								DocumentField field = newSection.Fields[i];
								if (field.Visible && field.TabStop)
									{
									return field;
									}
								}
							}
						}
					newerSectionIndex--;
					}
				while (newerSectionIndex > -1);

				return this;
				}
			return this;
			}

		/// <summary>
		/// Copies layout, formatting and data binding, but not the section, the row value or the
		/// cached rich text state.
		/// </summary>
		public DocumentField Clone()
			{
			DocumentField control = new DocumentField();
			control.Alignment = Alignment;
			control.BackColor = BackColor;
			control.Bounds = Bounds;
			control.ColumnName = ColumnName;
			control.DefaultText = DefaultText;
			control.Font = Font;
			control.ForeColor = ForeColor;
			control.Formula = Formula;
			control.Name = Name;
			control.OriginalHeight = OriginalHeight;
			control.OutputFormatType = OutputFormatType;
			control.OutputFormat = OutputFormat;
			control.ReadOnly = ReadOnly;
			control.SummaryFunction = SummaryFunction;
			control.TabStop = TabStop;
			control.DataType = DataType;
			// AlignDecimals is assigned after DataType and Name because its setter checks the data
			// type and the support-field flag derived from Name.
			control.AlignDecimals = AlignDecimals;
			control.PrintWhen = PrintWhen;

			// A new clone has no section, so Document is null and the source's effective
			// visibility, including a hidden section, is copied.
			if (control.Document == null)
				{
				control.Visible = Visible;
				}

			return control;
			}

		/// <summary>
		/// Derives the data type from the text box's output format, e.g. a Numeric format type
		/// gives Number and anything not Date or Numeric gives Text.
		/// </summary>
		internal void SetOutputFormatAndDataType(TextBox textBox, ReportData reportData)
			{
			String outputFormat = textBox.OutputFormat;
			CustomFormulaDataType dataType = CustomReportInvoiceComposed.GetOutputFormatDataType(outputFormat);
			this.DataType = dataType == CustomFormulaDataType.Date ?
				DocumentFieldDataType.Date : dataType == CustomFormulaDataType.Numeric ?
					DocumentFieldDataType.Number : DocumentFieldDataType.Text;
			this.OutputFormat = outputFormat;

			// Support fields keep only the format; other fields also take the format type and, for
			// numbers, the alignment setting, which needs DataType already set.
			if (!this.IsForAlignDecimalsSupport)
				{
				this.OutputFormatType = reportData.OutputFormatType(this.Name);
				if (DataType == DocumentFieldDataType.Number)
					{
					this.AlignDecimals = reportData.AlignDecimals(this.Name);
					}
				}
			}

		/// <summary>
		/// Valid only on support fields. A value is negative when it starts with "(" or parses
		/// below zero; text that fails to parse counts as not negative unless it has the
		/// parenthesis.
		/// </summary>
		internal string GetOutputFormatSuffix(string textValue)
			{
			if (!IsForAlignDecimalsSupport)
				{
				throw new InvalidOperationException();
				}
			bool valueIsNegative = false;
			try
				{
				valueIsNegative =
					 textValue.StartsWith("(", StringComparison.Ordinal) ||
					 CurrentCulture.ParseDecimal(textValue) < 0M;
				}
			catch (FormatException)
				{
				}

			var outputFormatSuffix = this.DefaultText;
			var outputFormatSuffixWithoutParen = outputFormatSuffix.Replace(")", string.Empty);
			// With DefaultText ")", the value "-5" gives ")" and "5" gives an empty suffix.
			return valueIsNegative ? outputFormatSuffix : outputFormatSuffixWithoutParen;
			}

		/// <summary>
		/// Balances a parenthesized negative, e.g. "(12.50" becomes "(12.50)" while "12.50" and
		/// "(12.50)" are unchanged.
		/// </summary>
		internal static string AppendCloseParenthesisIfMissing(string textValue)
			{
			if (textValue.StartsWith("(", StringComparison.Ordinal) &&
				 !textValue.EndsWith(")", StringComparison.Ordinal))
				{
				textValue += ")";
				}
			return textValue;
			}

		private static bool ValueIsRichText(string value)
			{
			return RtfConverter.StringIsRichText(value);
			}

		/// <summary>
		/// Null text is always invalid; rich text is reduced to plain text and an aligned number
		/// regains its closing parenthesis before checking.
		/// </summary>
		internal static bool ValueIsValid([NotNull] DocumentField field, string text)
			{
			if (field == null)
				{
				throw new ArgumentNullException("field");
				}

			if (text == null)
				{
				return false;
				}

			bool retVal = false;

			if (ValueIsRichText(text))
				{
				text = GetTextFromRtf(text);
				}

			text = PrepareDecimalAlignedNumberText(field, text);

			// Only Number values are actually parsed; Text and Date accept any non-null text, and
			// any other data type is rejected.
			switch (field._dataType)
				{
				case DocumentFieldDataType.Text:
					retVal = text != null;
					break;
				case DocumentFieldDataType.Number:
					decimal result;
					retVal = CurrentCulture.TryParseDecimal(text, out result);
					break;
				case DocumentFieldDataType.Date:
					retVal = (text != null);
					break;
				}

			return retVal;
			}

		internal static string GetTextFromRtf(string rtf)
			{
			using (var converter = new RtfConverter())
				{
				return converter.ConvertToText(rtf);
				}
			}

		/// <summary>
		/// Builds a converter from the existing RTF and passes it the new plain text to convert.
		/// </summary>
		private static string GetRtfFromText(string rtf, string text)
			{
			using (var converter = new RtfConverter(rtf))
				{
				return converter.ConvertFromText(text);
				}
			}

		/// <summary>
		/// Only the next field in the same section is considered, and only when it is marked as a
		/// support field.
		/// </summary>
		internal DocumentField GetAlignDecimalsSupportField()
			{
			if (!AlignDecimals)
				{
				return null;
				}
			int order = this.Section.Fields.IndexOf(this);
			if (order < this.Section.Fields.Count - 1)
				{
				var nextField = this.Section.Fields[order + 1];
				if (nextField.IsForAlignDecimalsSupport)
					{
					return nextField;
					}
				}
			return null;
			}

		/// <summary>
		/// Adds the amount to the field's current decimal value and writes the result through Text,
		/// so validation and formatting still apply.
		/// </summary>
		internal void UpdateText(decimal addAmount)
			{
			Text = CurrentCulture.ToString(DocumentUtility.GetFieldDecimalValue(this) + addAmount);
			}

		/// <summary>
		/// For rich text the new plain text is turned into RTF with the current rich value passed
		/// to the converter.
		/// </summary>
		internal void ChangeText(string text)
			{
			Text = IsRichText ? GetRtfFromText(Text, text) : text;
			}

		internal bool IsSummaryValue
			{
			get
				{
				// Needs a document; the field's Name must appear in the document's summary value
				// names.
				return Document.SummaryValueNames.Contains(Name);
				}
			}

		internal string PrintWhen { get; set; }

		internal bool IsSuppressed { get; private set; }

		internal bool IsSuppressedWithPersistentZero { get; private set; }

		/// <summary>
		/// When a dictionary is passed, it is keyed by field name and collects the number fields
		/// suppressed under each listed name.
		/// </summary>
		internal void Suppress(
			 Dictionary<string, List<DocumentField>> summaryValueSuppressedFields = null)
			{
			bool trackSummaryValues = summaryValueSuppressedFields != null;
			if (trackSummaryValues && IsForAlignDecimalsSupport)
				{
				// Suppressing the align decimals support field happens as
				// a result of suppressing its corresponding master field.
				return;
				}

			// Height goes to zero before hiding, and the row value is cleared afterwards.
			ZeroHeight();
			this.Visible = false;
			this._isRichText = false;

			if (trackSummaryValues && _dataType == DocumentFieldDataType.Number)
				{
				var alignDecimalsSupportField = GetAlignDecimalsSupportField();
				if (alignDecimalsSupportField != null)
					{
					// Called without a dictionary so the support field is not skipped by the early
					// return above.
					alignDecimalsSupportField.Suppress();
					}

				List<DocumentField> suppressedFields;
				if (summaryValueSuppressedFields.TryGetValue(this.Name, out suppressedFields))
					{
					suppressedFields.Add(this);
					// Captured before the row value is cleared below, otherwise the summary value
					// would be lost.
					this._hiddenSummaryValue = GetRowValueAsString();
					}
				}
			SetRowValue(DBNull.Value);
			this.IsSuppressed = true;
			}

		/// <summary>
		/// Only valid after Suppress captured a summary value; the hidden text becomes a formatted
		/// zero and the row value is cleared again.
		/// </summary>
		internal void SuppressWithPersistentZero()
			{
			if (this._hiddenSummaryValue == null)
				{
				throw new InvalidOperationException();
				}

			this._hiddenSummaryValue = GetFormattedText("0");
			SetRowValue(DBNull.Value);
			this.IsSuppressedWithPersistentZero = true;
			}

		/// <summary>
		/// A height change moves every field at or below the boundary by the same amount, then
		/// grows the section; e.g. a change of 12 moves them down 12 and adds 12 to the section
		/// height.
		/// </summary>
		protected override void ProcessHeightChange(float change)
			{
			// A text area field does not move other fields, but the section height still changes.
			if (!IsTextAreaField())
				{
				DocumentFieldCollection fieldsOffsetByChange = GetFieldsOffsetByHeightChange(change);
				foreach (DocumentField field in fieldsOffsetByChange)
					{
					field.Top += change;
					}
				}

			if (_section != null)
				{
				this.Section.Height += change;
				}
			}

		protected override void Invalidate()
			{
			if (this.AllowInvalidate && (Document != null))
				{
				this.Document.Invalidate(GetBoundsInDocument());
				}
			}

		private bool GetIsSelectable()
			{
			return Visible && TabStop && !IsForAlignDecimalsSupport;
			}

		/// <summary>
		/// An anchor is another field whose vertical span covers the current anchor; each match
		/// becomes the new anchor, so the boundary is the bottom of the outermost covering field.
		/// </summary>
		private DocumentFieldCollection GetFieldsOffsetByHeightChange(float change)
			{
			if (this._section == null)
				{
				throw new InvalidOperationException();
				}

			DocumentField horizontalAnchor = this;
			foreach (DocumentField field in this.Section.Fields)
				{
				if (!ReferenceEquals(field, this))
					{
					if ((horizontalAnchor.Top >= field.Top) &&
						 (horizontalAnchor.Bottom <= field.Bottom))
						{
						horizontalAnchor = field;
						}
					}
				}

			// With no anchor the boundary is this field's Bottom less the change, e.g. Bottom 120
			// and change 20 give 100, so fields with Top of 100 or more move.
			float topBoundary = (horizontalAnchor != this) ? horizontalAnchor.Bottom
				: horizontalAnchor.Bottom - change;

			var offsetFields = new DocumentFieldCollection();

			foreach (DocumentField field in this.Section.Fields)
				{
				if (!ReferenceEquals(field, this))
					{
					if (field.Top >= topBoundary)
						{
						offsetFields.Add(field);
						}
					}
				}
			return offsetFields;
			}

		/// <summary>
		/// A suppressed field shows its hidden value, or an empty string when none was captured.
		/// </summary>
		private string GetText()
			{
			if (IsSuppressed)
				{
				return this._hiddenSummaryValue ?? string.Empty;
				}

			string currentValue = GetRowValueAsString();
			if (currentValue.Length == 0)
				{
				return string.Empty;
				}

			// Rich number values are reformatted as plain text and put back into RTF; other rich
			// values are returned unchanged.
			bool valueIsRichText = this.IsRichText;
			if (valueIsRichText)
				{
				if (this._dataType == DocumentFieldDataType.Number)
					{
					string plainText = GetTextFromRtf(currentValue);
					plainText = GetFormattedText(plainText);
					if (AlignDecimals)
						{
						// Reading text also refreshes the support field, so a read can change that
						// field's text and visibility.
						UpdateAlignDecimalFieldForValue(currentValue);
						}
					return GetRtfFromText(currentValue, plainText);
					}
				else
					{
					return currentValue;
					}
				}

			if (AlignDecimals)
				{
				UpdateAlignDecimalFieldForValue(currentValue);
				}
			return GetFormattedText(currentValue);
			}

		[NotNull]
		private string GetRowValueAsString()
			{
			// DBNull becomes an empty string, so the result is never null.
			object obj = GetRowValue();
			if (!ReferenceEquals(obj, DBNull.Value))
				{
				return (string)obj;
				}
			return string.Empty;
			}

		/// <summary>
		/// No row, an empty column name or an unknown column all give DBNull instead of an error.
		/// </summary>
		private object GetRowValue()
			{
			if (this.Row != null)
				{
				try
					{
					if (!string.IsNullOrEmpty(ColumnName))
						{
						return Row[ColumnName];
						}
					}
				catch (ArgumentException)
					{
					}
				}
			return DBNull.Value;
			}

		/// <summary>
		/// Without a row or column name, or with an unknown column, the write is silently dropped.
		/// </summary>
		internal void SetRowValue(object value)
			{
			if (this.Row != null)
				{
				try
					{
					if (!string.IsNullOrEmpty(ColumnName))
						{
						Row[ColumnName] = value;
						}
					}
				catch (ArgumentException)
					{
					}
				}
			}

		/// <summary>
		/// Nothing happens unless the field has a row and a column name; invalid text throws
		/// ArgumentException before anything changes.
		/// </summary>
		private void SetText(string text)
			{
			if (this.Row != null)
				{
				if (!string.IsNullOrEmpty(this.ColumnName))
					{
					if (!ValueIsValid(this, text))
						{
						throw new ArgumentException("DocumentField.ValueIsValid() == false");
						}

					// While suppressed, the row is never written; only an already captured hidden
					// value is replaced.
					if (IsSuppressed)
						{
						if (this._hiddenSummaryValue != null)
							{
							this._hiddenSummaryValue = text;
							}
						return;
						}

					if (AlignDecimals)
						{
						UpdateAlignDecimalFieldForValue(text);
						}
					this._isRichText = ValueIsRichText(text);
					string newValue;
					if (this._isRichText.Value)
						{
						if (this._dataType == DocumentFieldDataType.Number)
							{
							string plainText = GetTextFromRtf(text);
							plainText = GetFormattedText(plainText);
							newValue = GetRtfFromText(text, plainText);
							}
						else
							{
							newValue = text;
							}
						}
					else
						{
						newValue = GetFormattedText(text);
						// Number values are stored without group separators, e.g. "1,234.50"
						// becomes "1234.50" when the culture's group separator is a comma.
						string groupSeparator = TelveTro.Common.Formatter.CurrentCulture.NumberFormat.NumberGroupSeparator;
						if (this.DataType == DocumentFieldDataType.Number &&
							 newValue.Contains(groupSeparator))
							{
							newValue = newValue.Replace(groupSeparator, string.Empty);
							}
						}
					// The row write comes before the initialized flag is set and the field is
					// repainted.
					SetRowValue(newValue);
					this._textIsInitialized = true;

					Invalidate();
					}
				}
			}

		/// <summary>
		/// Rich values are read straight from the row and returned without output formatting; plain
		/// values go through Text.
		/// </summary>
		private string GetPlainText()
			{
			if (IsRichText)
				{
				string plainText = GetTextFromRtf(GetRowValueAsString());
				if (AlignDecimals)
					{
					plainText = PrepareDecimalAlignedNumberText(this, plainText);
					}
				return plainText;
				}
			return Text;
			}

		/// <summary>
		/// Works out the suffix from the plain value and shows the support field only when that
		/// suffix is not empty.
		/// </summary>
		private void UpdateAlignDecimalFieldForValue(string text)
			{
			if (DataType != DocumentFieldDataType.Number)
				{
				return;
				}
			var alignDecimalsSupportField = GetAlignDecimalsSupportField();
			if (alignDecimalsSupportField != null)
				{
				bool sourceValueIsRichText = ValueIsRichText(text);
				string plainText = sourceValueIsRichText ? GetTextFromRtf(text) : text;
				string suffix = alignDecimalsSupportField.GetOutputFormatSuffix(plainText);
				bool suffixIsNotEmpty = suffix.Length > 0;
				if (sourceValueIsRichText & suffixIsNotEmpty)
					{
					// A rich suffix is wrapped in RTF and its \qc and \qr control words, RTF's
					// center and right alignment, are removed.
					suffix = GetRtfFromText(text, suffix).
						Replace("\\qc\\", "\\").
						Replace("\\qr\\", "\\");
					}
				// Repaints are turned off while text and visibility change; the finally block
				// turns them back on even if the Text setter throws.
				try
					{
					alignDecimalsSupportField.AllowInvalidate = false;
					alignDecimalsSupportField.Text = suffix;
					alignDecimalsSupportField.Visible = suffixIsNotEmpty;
					}
				finally
					{
					alignDecimalsSupportField.AllowInvalidate = true;
					}
				}
			}

		private static string PrepareDecimalAlignedNumberText(DocumentField field, string textValue)
			{
			if (field.DataType == DocumentFieldDataType.Number &&
				 field.AlignDecimals)
				{
				textValue = AppendCloseParenthesisIfMissing(textValue);
				}
			return textValue;
			}

		/// <summary>
		/// Same offset as LocationInDocument, using Left and Top, with the field's own size kept.
		/// </summary>
		private RectangleF GetBoundsInDocument()
			{
			if (this._section == null)
				{
				return RectangleF.Empty;
				}

			var point = new PointF(
				 this._section.Left + Left,
				 this._section.Top + Top);

			return new RectangleF(point, Size);
			}

		/// <summary>
		/// An empty output format returns the text untouched; otherwise the field's data type is
		/// mapped to the formula type used by the formatter.
		/// </summary>
		private string GetFormattedText(string text)
			{
			string outputFormatText = OutputFormat;
			if (string.IsNullOrEmpty(outputFormatText))
				{
				return text;
				}

			var dataType =
				DataType == DocumentFieldDataType.Date ?
					CustomFormulaDataType.Date :
				DataType == DocumentFieldDataType.Number ?
					CustomFormulaDataType.Numeric :
					CustomFormulaDataType.String;
			return CustomReportInvoiceComposed.GetFormattedText(text, dataType, outputFormatText);
			}

		/// <summary>
		/// Compared with Equals against the section's text area field; false without a section.
		/// </summary>
		private bool IsTextAreaField()
			{
			return _section != null && this.Equals(this.Section.TextAreaField);
			}

		#region FontSettings

		private string GetFontSettings()
			{
			TypeConverter converter = new FontConverter();
			return DocumentUtility.ConvertObjectToString(_font, converter);
			}

		/// <summary>
		/// A setting that converts to null falls back to the system default font.
		/// </summary>
		private void SetFontSettings(string fontSettings)
			{
			TypeConverter converter = new FontConverter();
			var font = (Font)DocumentUtility.ConvertStringToObject(fontSettings, converter);
			_font = font ?? SystemFonts.DefaultFont;
			}
		#endregion

		#region BackColorSettings

		private string GetBackColorSettings()
			{
			TypeConverter converter = new ColorConverter();
			return DocumentUtility.ConvertObjectToString(this._backColor, converter);
			}

		/// <summary>
		/// Colors are restored from their string form through ColorConverter.
		/// </summary>
		private void SetBackColorSettings(string colorSettings)
			{
			TypeConverter converter = new ColorConverter();
			_backColor = (Color)DocumentUtility.ConvertStringToObject(colorSettings, converter);
			}
		#endregion

		#region ForeColorSettings

		private string GetForeColorSettings()
			{
			TypeConverter converter = new ColorConverter();
			return DocumentUtility.ConvertObjectToString(this._foreColor, converter);
			}

		private void SetForeColorSettings(string colorSettings)
			{
			TypeConverter converter = new ColorConverter();
			_foreColor = (Color)DocumentUtility.ConvertStringToObject(colorSettings, converter);
			}
		#endregion
		}
	}
