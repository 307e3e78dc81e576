/*
 * Holds a single double as a constant formula item built on ValueItemBase. Evaluate hands back the
 * stored number, and ShouldRecalculate refuses every reason, so the inherited InvalidateValue
 * always returns false and never clears EvaluatedValue or raises OnValueInvalidated. The
 * IConvertible members pass the double straight to System.Convert with the caller's provider, and
 * the text form comes from the InvariantCulture helper.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary> A value in a formula. Implements IConvertible.  </summary>
    public class Value : ValueItemBase, IConvertible
    {
        /// <summary> The value. </summary>
        readonly double value;

        /// <summary> Gets the string representation. </summary>
        /// <value> The string representation. </value>
        public override string StringRepresentation
        {
            get { return InvariantCulture.ToString(value); }
        }

        /// <summary> Initializes a new instance of the <see cref="Value"/> class.  </summary>
        /// <param name="value">  The value.  </param>
        public Value(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the double boxed; a boxed double carries no IContainsFormat, so the inherited
        /// ValueFormat yields null for this item.
        /// </summary>
        public override object Evaluate()
        {
            return value;
        }

        /// <summary>
        /// A constant never depends on the reason, so Recalculate on it just re-reads the same
        /// number.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            return false;
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(value, provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(value, provider);
        }
        [CLSCompliant(false)]
        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(value, provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(value, provider);
        }

        /// <summary>
        /// Any nonzero value, NaN included, gives true; only 0.0 gives false.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(value, provider);
        }

        /// <summary>
        /// Convert rounds halves to even and throws OverflowException outside the target range,
        /// e.g. 2.5 gives 2, 3.5 gives 4, and 3e10 fails.
        /// </summary>
        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(value, provider);
        }

        [CLSCompliant(false)]
        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(value, provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(value, provider);
        }

        [CLSCompliant(false)]
        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(value, provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return StringRepresentation;
        }

        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(value, provider);
        }

        [CLSCompliant(false)]
        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value, provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(value, provider);
        }

        /// <summary>
        /// Reports Empty rather than Double, so callers switching on the type code cannot tell that
        /// a number is stored.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        /// <summary>
        /// ChangeType dispatches through the double's own IConvertible, so the same rounding and
        /// overflow rules as the typed methods apply.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(value, conversionType, provider);
        }
    }
}
