#region Using Directives

using System.Drawing;
using JetBrains.Annotations;
using System.Runtime.Serialization;
using System;

#endregion // Using Directives

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Represents a value in a formula in a report. The value can store the current color, format and value.
    /// </summary>
    public class TypedValue : ITypedValue, IConvertible, IConversionController, IContainsValue, IContainsFormat, IContainsColor
    {
        #region Private fields

        /// <summary>
        /// The type of the value.
        /// </summary>
        readonly TypedValueType type;
        /// <summary>
        /// The value.
        /// </summary>
        readonly object value;
        /// <summary>
        /// Indicates whether the value be converted to any value type, or just the data type indicated by <see cref="TypedValue.Type"/> .
        /// </summary>
        readonly bool allowConversionToAnyType;
        /// <summary>
        /// Indicates whether any kind of value can be formatted, or only those based on <see cref="FormatBase"/> .
        /// </summary>
        readonly bool allowFormattingOfAnyKind;

        #endregion Private fields

        #region Public Properties

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        public TypedValueType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value
        {
            get { return value; }
        }

        public object ContainedValue
        {
            get
            {
                return GetContainedValue(Value);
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

        /// <summary>
        /// Gets a value indicating whether the value be converted to any value type, or just the data type indicated by <see cref="TypedValue.Type"/> .
        /// </summary>
        public bool AllowConversionToAnyType { get { return allowConversionToAnyType; } }

        /// <summary>
        /// Gets a value indicating whether any kind of value can be formatted, or only those based on <see cref="FormatBase"/> .
        /// </summary>
        /// <value>
        /// 	<c>true</c> if any kind of value can be formatted; otherwise, <c>false</c> .
        /// </value>
        public bool AllowFormattingOfAnyKind { get { return allowFormattingOfAnyKind; } }

        [CanBeNull]
        public FormatBase Format
        {
            get { return GetFormatBase(Value); }
        }

        /// <summary>
        /// Gets the value color, if available; otherwise <see cref="Color.Empty"/>.
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get
            {
                var foreColorContainer = Value as IContainsColor;
                if (foreColorContainer != null) return foreColorContainer.ForeColor;

                return System.Drawing.Color.Empty;
            }
        }
        #endregion // Fields

        #region Constructor
        public TypedValue(TypedValueType type, object value)
            : this(type, value, false, false)
        {
        }
        public TypedValue(TypedValueType type, object value, bool allowConversionToAnyType, bool allowFormattingOfAnyKind)
        {
            this.type = type;
            this.value = value;
            this.allowConversionToAnyType = allowConversionToAnyType;
            this.allowFormattingOfAnyKind = allowFormattingOfAnyKind;
        }
        #endregion // Constructor

        #region Object Overrides
        public override bool Equals(object obj)
        {
            var other = obj as TypedValue;
            // Equality needs the same Type and the same Value.
            return other != null && this == other;
        }
        public static bool operator ==(TypedValue left, TypedValue right)
        {
            // Two null references are equal; one null and one instance are not.
            if (object.ReferenceEquals(left, null) && object.ReferenceEquals(right, null)) return true;

            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
                return left.Type == right.Type && object.Equals(left.Value, right.Value);

            return false;
        }
        public static bool operator !=(TypedValue left, TypedValue right)
        {
            return !(left == right);
        }
        public override int GetHashCode()
        {
            return type.GetHashCode() ^ (value == null ? 0 : value.GetHashCode());
        }
        public override string ToString()
        {
            var result = InvariantCulture.ToString(Value);
            return result;
        }
        #endregion // Object Overrides

        #region IConvertible Interface
        [CLSCompliant(false)]
        public ulong ToUInt64(IFormatProvider provider)
        {
            // A number conversion is allowed only for the Number type unless
            // AllowConversionToAnyType is set.
            ValidateConversionToNumber();
            return Convert.ToUInt64(Value, provider);
        }

        [CLSCompliant(false)]
        public sbyte ToSByte(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToSByte(Value, provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToDouble(Value, provider);
        }
        public DateTime ToDateTime(IFormatProvider provider)
        {
            // Dates need the Date type unless any conversion is allowed; otherwise the caller gets
            // a TypedValueConversionException.
            if (!AllowConversionToAnyType && Type != TypedValueType.Date)
                throw new TypedValueConversionException(TypedValueType.Date, Type);

            return Convert.ToDateTime(Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToSingle(Value, provider);
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Booleans need the Boolean type unless any conversion is allowed.
            if (!AllowConversionToAnyType && Type != TypedValueType.Boolean)
                throw new TypedValueConversionException(TypedValueType.Boolean, Type);

            return Convert.ToBoolean(Value, provider);
        }


        public int ToInt32(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToInt32(Value, provider);
        }

        [CLSCompliant(false)]
        public ushort ToUInt16(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToUInt16(Value, provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToInt16(Value, provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            // The provider is ignored; the text is always culture-invariant.
            return ToString();
        }

        public byte ToByte(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToByte(Value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            // Char conversion is checked like a number conversion, so a String-typed value is
            // refused.
            ValidateConversionToNumber();
            return Convert.ToChar(Value, provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToInt64(Value, provider);
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToDecimal(Value, provider);
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // ToType is never supported, whatever the type flags say.
            throw new InvalidOperationException();
        }
        [CLSCompliant(false)]
        public uint ToUInt32(IFormatProvider provider)
        {
            ValidateConversionToNumber();
            return Convert.ToUInt32(Value, provider);
        }

        #endregion IConvertible Interface

        #region Internal Static Methods
        internal static object GetContainedValue(object value)
        {
            var containsValue = value as IContainsValue;
            // Only one level is unwrapped; the contained value is not unwrapped again.
            if (containsValue != null) return containsValue.ContainedValue;

            return value;
        }

        [CanBeNull]
        internal static FormatBase GetFormatBase(object value)
        {
            var containsFormat = value as IContainsFormat;
            if (containsFormat != null) return containsFormat.Format;

            return null;
        }

        internal static TypedValueType GetValueType(object value)
        {
            var typedValue = value as ITypedValue;
            if (typedValue != null) return typedValue.Type;

            // A value without type information counts as General.
            return TypedValueType.General;
        }

        internal static bool GetAllowConversionToAnyType(object value)
        {
            var typedValue = value as ITypedValue;
            // A value without type information allows every conversion and every kind of
            // formatting.
            return typedValue == null || typedValue.AllowConversionToAnyType;
        }

        internal static bool GetAllowFormattingOfAnyKind(object value)
        {
            var typedValue = value as ITypedValue;
            return typedValue == null || typedValue.AllowFormattingOfAnyKind;
        }
        #endregion Internal Static 

        #region Private Methods
        void ValidateConversionToNumber()
        {
            // The shared check for every numeric IConvertible method; it throws before Convert
            // sees the value.
            if (!AllowConversionToAnyType && Type != TypedValueType.Number)
                throw new TypedValueConversionException(TypedValueType.Number, Type);
        }
        #endregion PrivateMethods
    }

    /// <summary>
    /// Carries the expected and the actual type so the caller can turn a refused conversion into a
    /// formula error.
    /// </summary>
    [Serializable]
    public sealed class TypedValueConversionException : ApplicationException
    {
        #region Public Properties

        /// <summary>
        /// Gets the expected type for the conversion.
        /// </summary>
        /// <value>The expected type.</value>
        public TypedValueType ExpectedType { get; private set; }

        /// <summary>
        /// Gets the value's type for the conversion.
        /// </summary>
        /// <value>The actual type.</value>
        public TypedValueType ValueType { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedValueConversionException"/> class .
        /// </summary>
        /// <param name="expectedType">The expected type.</param>
        /// <param name="valueType">Type of the value passed.</param>
        public TypedValueConversionException(TypedValueType expectedType, TypedValueType valueType)
            : this(expectedType, valueType, DoNotTranslate.ErrorMessage_TypedValueConversionError)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedValueConversionException"/> class .
        /// </summary>
        /// <param name="expectedType">The expected type.</param>
        /// <param name="valueType">Type of the value passed.</param>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public TypedValueConversionException([NotNull]TypedValueType expectedType, [NotNull]TypedValueType valueType, [NotNull]string message, Exception innerException = null)
            : base(message, innerException)
        {
            ExpectedType = expectedType;
            ValueType = valueType;

        }
        #endregion Constructors

        /// <summary>
        /// Deserialisation constructor; it reads the same keys that GetObjectData writes.
        /// </summary>
        TypedValueConversionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ExpectedType = (TypedValueType)info.GetValue("ExpectedType", typeof(TypedValueType));
            ValueType = (TypedValueType)info.GetValue("ValueType", typeof(TypedValueType));
        }
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The type objects themselves are written, so TypedValueType must be serialisable for
            // this to succeed.
            info.AddValue("ExpectedType", ExpectedType);
            info.AddValue("ValueType", ValueType);
        }
    }
}
