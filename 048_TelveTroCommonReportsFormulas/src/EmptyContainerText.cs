/*
 * Provides one shared, stateless value typed as a string that reads as empty text and converts to
 * the default of each primitive type. Callers reach it through Instance, and the private
 * constructor keeps it the only instance.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// An empty container (literal) text.
	/// </summary>
	public class EmptyContainerText : ITypedValue, IConvertible
	{
		public static EmptyContainerText Instance
		{
            get { return instance; }
		}

		private EmptyContainerText()
		{	//prevent instances
		}

		public TypedValueType Type
		{
			get	{return TypedValueType.String;}
		}

		public bool AllowConversionToAnyType
		{
			// Conversion to any type is allowed, but formatting is refused.
			get{return true;}
		}

		public bool AllowFormattingOfAnyKind
		{
			get{return false;}
		}

		public override string  ToString()
		{
			return string.Empty;
		}


		#region IConvertible Members

		public bool ToBoolean(IFormatProvider provider)
		{
			return false;
		}

		public byte ToByte(IFormatProvider provider)
		{
			return 0;
		}

		public char ToChar(IFormatProvider provider)
		{
			// Returns the null character.
			return '\x0000';
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			// Returns the default DateTime, which is its minimum value.
			return new DateTime();
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return Decimal.Zero;
		}

		public double ToDouble(IFormatProvider provider)
		{
			return 0;
		}

		public short ToInt16(IFormatProvider provider)
		{
			return 0;
		}

		public int ToInt32(IFormatProvider provider)
		{
			return 0;
		}

		public long ToInt64(IFormatProvider provider)
		{
			return 0;
		}

		[CLSCompliant(false)]
		public sbyte ToSByte(IFormatProvider provider)
		{
			return 0;
		}

		public float ToSingle(IFormatProvider provider)
		{
			return 0;
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			return ToString();
		}

		public object ToType(Type conversionType, IFormatProvider provider)
		{
			// Unlike the typed members above, this passes the empty string to Convert.ChangeType,
			// so the result depends on that method rather than being a fixed zero.
			return Convert.ChangeType(String.Empty, conversionType, provider);
		}

		[CLSCompliant(false)]
		public ushort ToUInt16(IFormatProvider provider)
		{
			return 0;
		}

		[CLSCompliant(false)]
		public uint ToUInt32(IFormatProvider provider)
		{
			return 0;
		}

		[CLSCompliant(false)]
		public ulong ToUInt64(IFormatProvider provider)
		{
			return 0;
		}

		public TypeCode GetTypeCode()
		{
			// Reports TypeCode.Empty even though Type says String.
			return TypeCode.Empty;
		}
        #endregion

        #region Member Variables
        /// <summary>
        /// This static initializer runs before Instance can first be read, so Instance never
        /// returns null.
        /// </summary>
        private static readonly EmptyContainerText instance =
            new EmptyContainerText();
        #endregion Members
    }
}
