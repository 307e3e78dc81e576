/*
 * Wraps any object, substituting an empty string for null, as a formula constant whose text form
 * has escape characters stripped. Questions about type, format and conversion policy are forwarded
 * to the static helpers on TypedValue, so a wrapped ITypedValue supplies its own Type and flags,
 * while any other object reads as General with both flags true. ToString builds the stripped
 * invariant string once and caches it; the IConvertible members instead convert the raw wrapped
 * object, so numeric and date conversions see the value before escapes are removed.
 */
#region Using Directives

using System;
using System.Drawing;
using JetBrains.Annotations;

#endregion // Using Directives

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
	/// A constant value that may contain escape characters.
	/// Escape characters will be removed when <see cref="ToString"/> is called.
	/// </summary>
    public class ValueWithEscapeCharacters : ITypedValue, IConvertible, IConversionController, IContainsValue, IContainsFormat, IContainsColor
    {
        #region Private Fields
        /// <summary>
        /// The constant value.
        /// </summary>
        readonly object value;

        /// <summary>
        /// Lazily filled by ToString; null means not yet computed, and because value is readonly
        /// the cached text stays valid for the object's lifetime.
        /// </summary>
        [CanBeNull]
        string stringRepresentation;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the constant value.
        /// </summary>
        /// <value>The constant value.</value>
        public object Value
        {
            get { return value; }
        }

        public object ContainedValue
        {
            get
            {
                // Unwraps exactly one level: a wrapped TypedValue holding 5.0 yields 5.0, while an
                // object that is not IContainsValue is returned as is.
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
                // Unlike TypedValue, which asks the wrapped value for its color, this asks the
                // format to compute the color for this wrapper; with no format the result is
                // Color.Empty.
                return format == null ? Color.Empty : format.GetForeColor(this);
            }
        }

        public TypedValueType Type
        {
            get { return TypedValue.GetValueType(Value); }
        }

        public bool AllowConversionToAnyType
        {
            // True whenever the wrapped object is not an ITypedValue, so plain strings and numbers
            // are never restricted.
            get { return TypedValue.GetAllowConversionToAnyType(Value); }
        }

        public bool AllowFormattingOfAnyKind
        {
            get { return TypedValue.GetAllowFormattingOfAnyKind(Value); }
        }

        #endregion // Public Properties

        #region Constructor

        public ValueWithEscapeCharacters([CanBeNull]object value)
        {
            // Substituting an empty string keeps Value non-null, which Equals, GetHashCode and
            // ToString rely on; as a result a wrapper built from null equals one built from an
            // empty string.
            if (value == null) value = string.Empty;
            this.value = value;
        }

        #endregion // Constructor

        #region Object Overrides
        public override bool Equals(object obj)
        {
            var other = obj as ValueWithEscapeCharacters;
            // Equality and the hash both come from the wrapped object only, so two wrappers around
            // equal values behave as the same dictionary key.
            return other != null && Value.Equals(other.Value);
        }
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
        public override string ToString()
        {
            if (stringRepresentation == null)
            {
                var stringValue = InvariantCulture.ToString(Value);
                stringRepresentation = Formula.RemoveEscapeCharacters(stringValue);
            }

            return stringRepresentation;
        }
        #endregion // Object Overrides

        #region IConvertible Interface
        public double ToDouble(IFormatProvider provider)
        {
            // Convert forwards to the wrapped object's IConvertible; a wrapped TypedValue
            // therefore still applies its own type check, while a wrapped string is parsed with
            // the provider, e.g. "1.5" under an invariant provider gives 1.5.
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
            // Returns the cached, escape-stripped text, so for a string containing escapes this
            // differs from the raw Value.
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
            return TypeCode.Empty;
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // ChangeType routes through the wrapped object, so conversion rules are those of the
            // raw value, not of the escape-stripped text.
            return Convert.ChangeType(Value, conversionType, provider);
        }
        #endregion IConvertible Interface
    }
}
