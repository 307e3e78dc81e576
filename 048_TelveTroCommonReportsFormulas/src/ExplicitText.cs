namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// The text supplied by the user in quotes
	/// </summary>
	public class ExplicitText : ValueItemBase, ITypedValue, IConversionController
	{
		/// <summary>
		/// Quoted literal text, always typed as String and barred from conversion and formatting.
		/// </summary>
		private readonly TypedValue theValue;
		private readonly string text;

		public string Text
		{
			get{return text;}
		}

		public override string StringRepresentation
		{
			get
			{
				// A leading apostrophe marks the text as a literal when written back.
				return "'" + Text;
			}
		}

		public TypedValueType Type
		{
			get{return theValue.Type;}
		}

		public bool AllowConversionToAnyType
		{
			get{return theValue.AllowConversionToAnyType;}
		}

		public bool AllowFormattingOfAnyKind
		{
			get{return theValue.AllowFormattingOfAnyKind;}
		}


		public bool CanConvertToDouble
		{	get {return false;}
		}

		public bool CanConvertToDateTime
		{	get {return false;}
		}

		public bool CanConvertToBoolean
		{	get {return false;}
		}


		public ExplicitText(string text)
		{
			this.text = text;
			// Both flags false, so this text never converts to another type or takes a format.
			this.theValue = new TypedValue(TypedValueType.String, text, false, false);
		}

		/// <summary>
		/// Returns the text as a typed string value.
		/// </summary>
		public override object Evaluate()
		{
			return theValue;
		}

		/// <summary>
		/// Explicit text never needs to be recalculated.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return false;
		}

	}
}
