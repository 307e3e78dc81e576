/*
 * Represents a boolean literal inside a parsed formula as a value item. Evaluating it yields the
 * shared BooleanReturnValue True or False instead of a raw bool. ShouldRecalculate is always false
 * because a literal depends on nothing that changes. StringRepresentation renders TRUE or FALSE.
 * The IConvertible members pass Value and the provider to System.Convert, so numeric targets give
 * 1 or 0.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public class BooleanValue : ValueItemBase, IConvertible
    {
        private readonly bool value;

        public bool Value => value;

        /// <summary>
        /// This text is written back into the formula, and its uppercase spelling matches
        /// BooleanReturnValue.ToString.
        /// </summary>
        public override string StringRepresentation
        {
            get
            {
                if (!value)
                {
                    return "FALSE";
                }
                return "TRUE";
            }
        }

        public BooleanValue(bool value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the shared singleton, so the result is the same object as
        /// BooleanReturnValue.GetBooleanReturnValue(value).
        /// </summary>
        public override object Evaluate()
        {
            if (!value)
            {
                return BooleanReturnValue.False;
            }
            return BooleanReturnValue.True;
        }

        /// <summary>
        /// Ignores every reason, including container and row changes, because the literal's result
        /// cannot change.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            return false;
        }

        /// <summary>
        /// For true this returns 1.0; the provider has no effect on bool conversions.
        /// </summary>
        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(Value, provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Value, provider);
        }

        [CLSCompliant(false)]
        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Value, provider);
        }

        /// <summary>
        /// Throws InvalidCastException for either value, since System.Convert has no
        /// bool-to-DateTime conversion; ToChar below behaves the same way.
        /// </summary>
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

        /// <summary>
        /// Returns TRUE or FALSE and ignores the provider, unlike the True/False spelling of
        /// bool.ToString.
        /// </summary>
        string IConvertible.ToString(IFormatProvider provider)
        {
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

        /// <summary>
        /// Reports TypeCode.Empty rather than Boolean, the same as BooleanReturnValue.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        /// <summary>
        /// Converts the underlying bool, so asking for typeof(string) gives "True", not the
        /// uppercase StringRepresentation.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(Value, conversionType, provider);
        }
    }
}
