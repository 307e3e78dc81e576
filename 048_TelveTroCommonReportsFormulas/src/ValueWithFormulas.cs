/*
 * Wraps a non-null object as a formula constant and exposes it through the same typed-value,
 * format, color and IConvertible interfaces as ValueWithEscapeCharacters, forwarding type and
 * policy questions to TypedValue's static helpers. Its text form is the plain invariant string of
 * the wrapped object, with nothing removed and nothing cached, and StringToEvaluate reuses that
 * text as the formula source unless a subclass overrides it. Conversions go straight to
 * System.Convert on the wrapped object, so any type checks come from that object's own
 * IConvertible.
 */
#region Using Directives

using System;
using System.Drawing;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
	/// A constant value.
	/// </summary>
	public class ValueWithFormulas : ITypedValue, IConvertible, IConversionController, IContainsValue, IContainsFormat, IContainsColor
    {
        /// <summary>
        /// Gets the formula text to evaluate.
        /// </summary>
        /// <value>The formula text to evaluate.</value>
        public virtual string StringToEvaluate
        {
            // Computed on every read through ToString, so a derived class that overrides ToString
            // also changes the formula text returned here.
            get { return ToString(); }
        }

        #region Private Fields
        /// <summary>
        /// The constant value.
        /// </summary>
        readonly object value;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the constant value.
        /// </summary>
        /// <value>The constant value.</value>
        [NotNull]
        public object Value
        {
            get { return value; }
        }

        public object ContainedValue
        {
            get
            {
                // One level of unwrapping only; a wrapped IContainsValue gives its ContainedValue,
                // anything else comes back unchanged.
                return TypedValue.GetContainedValue(Value);
            }
        }

        public bool CanConvertToDouble
        {
            get { return FormulaEngine.CanConvertToDouble(Value); }
        }

        public bool CanConvertToDateTime
        {
            get { return FormulaEngine.CanConvertToDateTime(Value); }
        }

        public bool CanConvertToBoolean
        {
            get { return FormulaEngine.CanConvertToBoolean(Value); }
        }

        [CanBeNull]
        public FormatBase Format
        {
            get { return TypedValue.GetFormatBase(Value); }
        }

        /// <summary>
        /// Gets the value color, if available; otherwise <see cref="Color.Empty"/>.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                var format = Format;
                // The format resolves the color against this wrapper, not against the inner value;
                // no format means Color.Empty.
                return format == null ? Color.Empty : format.GetForeColor(this);
            }
        }

        public TypedValueType Type
        {
            // A wrapped ITypedValue reports its own type; any other object, such as a double or a
            // string, is General.
            get { return TypedValue.GetValueType(Value); }
        }

        public bool AllowConversionToAnyType
        {
            // Returns true for any object that is not an ITypedValue.
            get { return TypedValue.GetAllowConversionToAnyType(Value); }
        }

        public bool AllowFormattingOfAnyKind
        {
            get { return TypedValue.GetAllowFormattingOfAnyKind(Value); }
        }

        #endregion // Public Properties

        #region Constructor

        public ValueWithFormulas([NotNull]object value)
        {
            // Null is rejected here rather than replaced, which lets Equals, GetHashCode and
            // ToString use Value without a check.
            if (value == null) throw new ArgumentNullException("value");
            this.value = value;
        }

        #endregion // Constructor

        #region Object Overrides
        public override bool Equals(object obj)
        {
            var other = obj as ValueWithFormulas;
            // Compares only the wrapped objects, matching GetHashCode, so this never equals a
            // ValueWithEscapeCharacters even around the same value.
            return other != null && Value.Equals(other.Value);
        }
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
        public override string ToString()
        {
            // Built again on each call, unlike ValueWithEscapeCharacters, which caches its text.
            var result = InvariantCulture.ToString(Value);
            return result;
        }
        #endregion // Object Overrides

        #region IConvertible Interface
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
            // Forwarded to the wrapped object's IConvertible; a wrapped string such as "42" is
            // parsed, and a wrapped TypedValue still applies its own type check and throws
            // TypedValueConversionException when it fails.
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
            return ToString();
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
            // Reports Empty whatever the wrapped object is.
            return TypeCode.Empty;
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(Value, conversionType, provider);
        }
        #endregion IConvertible Interface




    }
}
