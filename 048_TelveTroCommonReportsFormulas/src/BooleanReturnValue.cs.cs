/*
 * Wraps a boolean formula result as a typed value that reports the Boolean type, allows conversion
 * to any type but no formatting, and implements IConvertible by passing the wrapped bool to
 * System.Convert. The constructor is private, so only the two shared instances True and False
 * exist. GetBooleanReturnValue maps a bool onto one of them, so results can be compared by
 * reference.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	public class BooleanReturnValue : ITypedValue, IConvertible
	{
		public static readonly BooleanReturnValue True = new BooleanReturnValue(true);

		public static readonly BooleanReturnValue False = new BooleanReturnValue(false);

		private readonly bool value;

		public TypedValueType Type => TypedValueType.Boolean;

		public bool AllowConversionToAnyType => true;

		public bool AllowFormattingOfAnyKind => false;

		private BooleanReturnValue(bool value)
		{
			this.value = value;
		}

		/// <summary>
		/// Returns a shared instance rather than allocating, so GetBooleanReturnValue(1 &gt; 0) is
		/// the same object as True.
		/// </summary>
		public static BooleanReturnValue GetBooleanReturnValue(bool value)
		{
			if (!value)
			{
				return False;
			}
			return True;
		}

		/// <summary>
		/// Prints uppercase TRUE or FALSE; IConvertible.ToString returns the same text whatever the
		/// provider.
		/// </summary>
		public override string ToString()
		{
			if (!value)
			{
				return "FALSE";
			}
			return "TRUE";
		}

		[CLSCompliant(false)]
		public ulong ToUInt64(IFormatProvider provider)
		{
			return Convert.ToUInt64(value);
		}

		[CLSCompliant(false)]
		public sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte(value);
		}

		public double ToDouble(IFormatProvider provider)
		{
			// Numeric conversions give 1 for True and 0 for False, so this returns 1.0 or 0.0.
			return Convert.ToDouble(value);
		}

		/// <summary>
		/// System.Convert has no bool-to-DateTime conversion, so this throws InvalidCastException
		/// for either value.
		/// </summary>
		public DateTime ToDateTime(IFormatProvider provider)
		{
			return Convert.ToDateTime(value);
		}

		public float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle(value);
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			return value;
		}

		public int ToInt32(IFormatProvider provider)
		{
			return Convert.ToInt32(value);
		}

		[CLSCompliant(false)]
		public ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16(value);
		}

		public short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16(value);
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			return ToString();
		}

		public byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte(value);
		}

		/// <summary>
		/// Like ToDateTime, this throws InvalidCastException for either value, since Convert has no
		/// bool-to-char conversion.
		/// </summary>
		public char ToChar(IFormatProvider provider)
		{
			return Convert.ToChar(value);
		}

		public long ToInt64(IFormatProvider provider)
		{
			return Convert.ToInt64(value);
		}

		/// <summary>
		/// Reports TypeCode.Empty rather than TypeCode.Boolean, even though the wrapped value is a
		/// bool.
		/// </summary>
		public TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal(value);
		}

		/// <summary>
		/// Converts the raw bool, not this wrapper, so asking for typeof(int) gives 1 for True and
		/// 0 for False.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			return Convert.ChangeType(value, conversionType, provider);
		}

		[CLSCompliant(false)]
		public uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32(value);
		}
	}
}
