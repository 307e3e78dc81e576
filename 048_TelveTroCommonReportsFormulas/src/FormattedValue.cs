/*
 * Pairs a value with an optional format and exposes the pair as a typed, convertible value. Type
 * facts and unwrapping are delegated to TypedValue helpers, and conversion checks go to
 * FormulaEngine, all applied to the wrapped value. Numeric and date conversions call Convert on
 * the raw value and ignore the format, while string output gives the formatted text. That text is
 * built on first request and cached, which is sound because value and format are readonly.
 */
using System;
using System.Drawing;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Value with a specific format.
	/// </summary>
	public class FormattedValue : ITypedValue, IConvertible, IConversionController, IContainsValue, IContainsFormat, IContainsColor
	{
		private readonly object value;
		/// <summary>
		/// Holds the cached text; it is valid only once needToFormatText is false.
		/// </summary>
		private string stringRepresentation;
		private bool needToFormatText = true;
		private readonly FormatBase format;

		/// <summary>
		/// This is the real value.  Actually, it could be the simple value or the
		/// value wrapped in a TypedValue manager.
		/// </summary>
		public object Value
		{
			get{return value;}
		}

		public object ContainedValue
		{
			// Value may be a TypedValue wrapper, so TypedValue is asked for the inner value.
			get{return TypedValue.GetContainedValue(Value);}
		}

		public bool CanConvertToDouble
		{	get {return FormulaEngine.CanConvertToDouble(Value);}
		}

		public bool CanConvertToDateTime
		{	get {return FormulaEngine.CanConvertToDateTime(Value);}
		}

		public bool CanConvertToBoolean
		{	get {return FormulaEngine.CanConvertToBoolean(Value);}
		}

		public string StringRepresentation
		{
			get
			{
				// The first read formats and caches the text; later reads return the cache even if
				// it is null. With no format, the text falls back to InvariantCulture.ToString.
				if (needToFormatText)
				{
					if (Format != null)
						stringRepresentation = Format.FormatValue(Value);
					else
						stringRepresentation = InvariantCulture.ToString(Value);
					needToFormatText = false;
				}
				return stringRepresentation;
			}
		}

		public FormatBase Format
		{
			get{return format;}
		}

		public Color ForeColor
		{
			get
			{
				if (Format == null)
					return Color.Empty;
				// The format receives this wrapper, not the raw Value; FormatBase.GetForeColor
				// returns Color.Empty unless a subclass overrides it.
				return Format.GetForeColor(this);
			}
		}


		public TypedValueType Type
		{
			get{return TypedValue.GetValueType(Value);}
		}

		public bool AllowConversionToAnyType
		{
			get{return TypedValue.GetAllowConversionToAnyType(Value);}
		}

		public bool AllowFormattingOfAnyKind
		{
			get{return TypedValue.GetAllowFormattingOfAnyKind(Value);}
		}

		public FormattedValue(object value,
							  FormatBase format)
		{
			this.format = format;
			this.value = value;
			needToFormatText = true;
		}

		public override string ToString()
		{
			// Returns the formatted text, not the raw value's own ToString.
			return StringRepresentation;
		}

		public double ToDouble(IFormatProvider provider)
		{
			// Converts the raw Value, so the format has no effect on the number returned.
			return Convert.ToDouble(Value, provider);
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal(Value, provider);
		}

        #region IConvertible Members

        [CLSCompliant(false)]
		public ulong ToUInt64(IFormatProvider provider)
		{
			return Convert.ToUInt64(Value, provider);
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			return Convert.ToDateTime(Value, provider);
		}

		public float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle(Value, provider);
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			return Convert.ToBoolean(Value, provider);
		}

		public int ToInt32(IFormatProvider provider)
		{
			return Convert.ToInt32(Value, provider);
		}

		[CLSCompliant(false)]
		public ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16(Value, provider);
		}

		public short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16(Value, provider);
		}

		[CLSCompliant(false)]
		public sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte(Value, provider);
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			// The provider is ignored; the cached formatted text is returned.
			return StringRepresentation;
		}

		public byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte(Value, provider);
		}

		public char ToChar(IFormatProvider provider)
		{
			return Convert.ToChar(Value, provider);
		}

		[CLSCompliant(false)]
		public uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32(Value, provider);
		}

		public long ToInt64(IFormatProvider provider)
		{
			return Convert.ToInt64(Value, provider);
		}

		public TypeCode GetTypeCode()
		{
			// Reports TypeCode.Empty whatever the wrapped value's type is.
			return TypeCode.Empty;
		}

		public object ToType(Type conversionType,
							 IFormatProvider provider)
		{
			// This converts the raw Value, so a target of string gives the value's own text rather
			// than StringRepresentation.
			return Convert.ChangeType(Value, conversionType, provider);
		}
        #endregion IConvertible Members
	}
}
