using System;

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Value seen by the formula engine together with its type and what casting and formatting it
    /// permits.
    /// </summary>
    public interface ITypedValue
    {
        /// <summary>
        /// Type of the value
        /// </summary>
        TypedValueType Type { get; }

        /// <summary>
        /// Is conversion to any other data type than the actual type possible (via an explicit cast)?
        /// </summary>
        bool AllowConversionToAnyType { get; }

        /// <summary>
        /// Can formatting of any kind be applied to this type of value?
        /// </summary>
        bool AllowFormattingOfAnyKind { get; }
    }
}
