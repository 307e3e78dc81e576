/*
 * Describes one column or value type as a CLR type plus an optional maximum precision, scale, null
 * allowance and string collation. It derives such descriptions from entity column descriptors,
 * from DataColumns together with their rows, or from loose sequences of values. Every way of
 * building one, including data-contract deserialization, ends in CleanupAndValidate, which
 * normalizes precision and scale for each type family and rejects combinations that don't fit.
 * GetMutualSuperType and InferTypeOfValues widen types through FindMutualSuperType, which accepts
 * a pair only when one CLR type is assignable from the other. MakeAppropriateDataColumn works the
 * other way: it writes a DataColumn whose MaxLength and "CommonCollation" extended property
 * InferTypeForDataColumn reads back.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
// ReSharper disable InconsistentNaming
    [DebuggerDisplay("{DebuggerDisplayString}")]
    [DataContract]
    public sealed partial class CommonScalarType : ICommonType
    {
        /// <summary>
        /// Builds the debugger label from the type name, then a "?" when nulls are allowed, then
        /// precision and scale, then collation. For example, a nullable unlimited string shows as
        /// "CommonScalarType: String?(max)" and a non-null decimal with precision 5 and scale 2
        /// shows as "CommonScalarType: Decimal(5,2)".
        /// </summary>
        public string DebuggerDisplayString
        {
            get
            {
# pragma warning disable CA1304
                string name = "CommonScalarType: " + ClrType.Name;
                if (AllowsNull)
                {
                    name += "?";
                }
                // After validation Scale is non-null only for decimals, so this branch prints both
                // numbers. A decimal with no precision leaves the first slot empty, as in "(,2)".
                if (Scale != null)
                {
                    name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}({1},{2})", name, Precision, Scale);
                }
                else if (Precision != null)
                {
                    // Int32.MaxValue is the unlimited marker that validation gives strings and
                    // arrays with no length, and it is shown as "max".
                    name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}({1})", name, (Precision == Int32.MaxValue) ? "max" : Precision.ToString());
                }
                if (Collation != null)
                {
                    name = StringFormatter.Format("{0}({1})", name, Collation);
                }
                return name;
# pragma warning restore CA1304
            }
        }
// ReSharper restore InconsistentNaming

        public static CommonScalarType InferTypeForEntityColumn(DataColumnDescriptor dataColumnDescriptor)
        {
            // pseudo-constructor
            var clrType = dataColumnDescriptor.Type;
            // A descriptor precision of -1 leaves precision null, which validation turns into
            // Int32.MaxValue. Decimals take only the scale here, so their precision stays null.
            int? precision = null, scale = null;
            if ((clrType == typeof(string) || clrType.IsArray) && dataColumnDescriptor.Precision != -1)
            {
                precision = dataColumnDescriptor.Precision;
            }
            else if (clrType == typeof(decimal))
            {
                scale = dataColumnDescriptor.Scale;
            }
            return new CommonScalarType(clrType, precision, scale, dataColumnDescriptor.AllowDBNull);
        }

        /// <summary>
        /// Uses the column's declared MaxLength for strings when one is set. Otherwise it measures
        /// the data: the longest non-empty string or array, or for decimals the largest digit count
        /// and largest scale seen in any row. This can cost a full scan of the table for each
        /// column.
        /// </summary>
        internal static CommonScalarType InferTypeForDataColumn(DataTable table, DataColumn column)
        {
            // pseudo-constructor
            var clrType = column.DataType;
            int? precision = null, scale = null;
            string infColl = null;
            if (column.MaxLength != -1 && clrType == typeof(String))
            {
                precision = column.MaxLength;
                // Collation is read only from the "CommonCollation" extended property, the key
                // that MakeAppropriateDataColumn writes. A property value that is not a string
                // yields null.
                infColl = column.ExtendedProperties["CommonCollation"] as string;
            }
            else if (clrType == typeof(String))
            {
                var colIdx = column.Ordinal;
                foreach (var row in table.Rows.OfType<DataRow>())
                {
                    var str = row[colIdx] as String;
                    // Null, DBNull (which fails the as-cast) and empty strings are skipped. A
                    // column with no non-empty string therefore leaves precision null, and
                    // validation makes it unlimited.
                    if (str == null || str.Length <= 0)
                    {
                        continue;
                    }

                    precision = Math.Max(precision ?? 0, str.Length);
                }
                infColl = column.ExtendedProperties["CommonCollation"] as string;
            }
            else if (clrType.IsArray)
            {
                var colIdx = column.Ordinal;
                foreach (var row in table.Rows.OfType<DataRow>())
                {
                    var val = row[colIdx] as Array;
                    if (val == null || val.Length <= 0)
                    {
                        continue;
                    }

                    precision = Math.Max(precision ?? 0, val.Length);
                }
            }
            else if (clrType == typeof(decimal))
            {
                var colIdx = column.Ordinal;
                foreach (var row in table.Rows.OfType<DataRow>())
                {
                    // DBNull and any other non-decimal cell fail the type test and are skipped.
                    decimal? val = (row[colIdx] is decimal) ? (decimal)row[colIdx] : (decimal?)null;
                    if (val == null)
                    {
                        continue;
                    }

                    int valPrecision;
                    int valScale;
                    GetDecimalValuePrecisionAndScale(val.Value, out valPrecision, out valScale);
                    // Precision and scale are maximized independently. Rows 123.4 and 0.05 give
                    // precision max(4,2)=4 and scale max(1,2)=2.
                    precision = Math.Max(precision ?? 0, valPrecision);
                    scale = Math.Max(scale ?? 0, valScale);
                }
            }

            return new CommonScalarType(clrType, precision, scale, column.AllowDBNull, collation: infColl);
        }

        public static void GetDecimalValuePrecisionAndScale(decimal value, out int precision, out int scale)
        {
            // The scale sits in bits 16 to 20 of the decimal's flags word, so trailing zeros
            // count: 1.50m has scale 2.
            scale = (Decimal.GetBits(value)[3] >> 16) & 0x1F; // 0x1F is 31 (5 bits)
            double absValue = (double)Math.Abs(value);
            // Integer digits are counted with Log10. 123.45 gives 2 + 1 + 2 = 5. Values below 1
            // have no integer digits, so 0.05 gives 2. Zero with scale 2 gives 3.
            precision = 
                absValue == 0.0 ? (scale + 1) : // 0.0 or -0.0 -> interpret as 0
                absValue < 1 ? scale :
                scale + 1 + (int) Math.Floor(Math.Log10(absValue));
        }

        /// <summary>
        /// Constructor for a CommonScalarType with the explicit arguments specified.
        /// </summary>
        /// <param name="clrType">The clrType to use for the datatype value.</param>
        /// <param name="precision">The precision to use for array and string types.</param>
        /// <param name="scale">The scale to use for decimal types.</param>
        /// <param name="allowsNull">True if this type allows null values.</param>
        /// <param name="collation">(Optional) an explicit collation for string types.</param>
        public CommonScalarType([NotNull] Type clrType, int? precision = null, int? scale = null, bool allowsNull = true, [CanBeNullAttribute]string collation = null)
        {
            ClrType = clrType;
            Precision = precision;
            Scale = scale;
            AllowsNull = allowsNull;
            // Interning lets equal collation names share one string instance.
            Collation = collation == null ? null : String.Intern(collation);
            // Normalization runs last, so the public constructor and deserialization follow the
            // same rules.
            CleanupAndValidate();
        }

        /// <summary>
        /// Constructor for deserializer.
        /// </summary>
        [UsedImplicitlyAttribute]
        private CommonScalarType() { }

        /// <summary>
        /// Runs after the data-contract serializer has filled the properties through the private
        /// constructor, and applies the same normalization and checks as the public constructor.
        /// </summary>
        [OnDeserialized]
        private void CleanupAndValidate(StreamingContext context)
        {
            CleanupAndValidate();
        }

        private void CleanupAndValidate()
        {
            // This is also reached after deserialization when ClrTypeName could not be resolved,
            // because Type.GetType returns null for a name it cannot find.
            if (ClrType == null)
            {
                throw new ArgumentNullException("clrType");
            }

            // Decimals keep whatever precision was given, which may be null, and default a missing
            // scale to 0. A scale above a given precision is rejected.
            if (ClrType == typeof(decimal))
            {
                Scale = Scale ?? 0;
                if (Scale < 0)
                {
                    throw new ArgumentOutOfRangeException("scale");
                }
                if (Precision != null && Scale > Precision)
                {
// ReSharper disable LocalizableElement
                    throw new ArgumentOutOfRangeException("scale", Translate.DeveloperInfo("Scale must not be greater than precision."));
// ReSharper restore LocalizableElement
                }
            }
            // ReSharper disable PossibleNullReferenceException
            else if (ClrType == typeof(string) || ClrType.IsArray)
            {
                // Strings and arrays treat -1 and null alike as no length limit and store it as
                // Int32.MaxValue, so precision is never null for them after this. Zero, or any
                // negative length other than -1, throws.
                if (Precision == -1)
                {
                    Precision = null;
                }
                Precision = Precision ?? Int32.MaxValue;
                if (Precision < 1)
                {
                    throw new ArgumentOutOfRangeException("precision");
                }
                Scale = null;
            }
            // ReSharper restore PossibleNullReferenceException
            else
            {
                // Precision and scale mean nothing for other types, so they are discarded rather
                // than rejected.
                Precision = null;
                Scale = null;
            }

            // ReSharper disable PossibleNullReferenceException
            if (ClrType != typeof(string) && Collation != null)
            {
                throw new ArgumentOutOfRangeException("collation", Translate.DeveloperInfo("Collation can only be supplied for string types."));
            }
            // ReSharper restore PossibleNullReferenceException
        }

        /// <summary>
        /// The CLR type that values of this type would take.
        /// Has no particular meaning in custom implementations of the provider.
        /// </summary>
        public Type ClrType { get; private set; }

        /// <summary>
        /// ClrType itself is not serialized. Its full name is written instead and resolved back
        /// with Type.GetType when deserializing.
        /// </summary>
        [DataMember(Order = 1)]
        private string ClrTypeName
        {
            get { return ClrType.FullName; }
            set { ClrType = Type.GetType(value); }
        }

        /// <summary>
        /// The <em>maximum</em> precision for values of this type.
        /// </summary>
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public int? Precision { get; private set; }

        /// <summary>
        /// The <em>maximum</em> scale of values of this type.
        /// </summary>
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public int? Scale { get; private set; }

        /// <summary>
        /// Values for this column is allowed to be null (here represented as DBNulls)
        /// </summary>
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public bool AllowsNull { get; private set; }

        /// <summary>
        /// The observed collation for string values (can be useful if you are doing results comparison).
        /// </summary>
        [CanBeNull, DataMember(Order = 5, EmitDefaultValue = false)]
        public string Collation { get; set; }

        /// <summary>
        /// Precision normalizes to Int32.MaxValue, making this an unlimited, nullable string.
        /// </summary>
        public static readonly CommonScalarType LargeString = new CommonScalarType(typeof(string));
        public static readonly CommonScalarType LargeStringNotNull = new CommonScalarType(typeof(string), allowsNull: false);
        /// <summary>
        /// A nullable int with no precision or scale.
        /// </summary>
        public static readonly CommonScalarType Integer = new CommonScalarType(typeof(int));

        /// <summary>
        /// Combines two column types into one that can hold values of both. Returns null when their
        /// CLR types are unrelated by assignment; int and long give null, because no numeric
        /// widening is applied.
        /// </summary>
        [CanBeNull, SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
        public static CommonScalarType GetMutualSuperType([CanBeNull]CommonScalarType a, [CanBeNull]CommonScalarType b)
        {
            if (a == null && b == null)
            {
                return null;
            }
            // A missing side only forces null allowance. The other side is returned as is when it
            // already allows nulls; otherwise a new instance is built from it with true passed for
            // null allowance.
            if (a == null)
            {
                return b.AllowsNull ? b : new CommonScalarType(b, null, null, true, null);
            }
            if (b == null)
            {
                return a.AllowsNull ? a : new CommonScalarType(a, null, null, true, null);
            }
            var mutualType = FindMutualSuperType(a.ClrType, b.ClrType);
            if (mutualType == null)
            {
                return null;
            }
            int? precision = null, scale = null;
            if (mutualType == typeof(string) || mutualType.IsArray)
            {
                // unlimited = int.MaxValue, therefore max of precisions always makes sense
                precision = Math.Max(a.Precision ?? 0, b.Precision ?? 0);
            }
            // Decimal precision stays null when neither side has one. Scale takes the larger side,
            // so scales 2 and 4 give 4.
            if (mutualType == typeof(decimal))
            {
                // unlimited is int.MaxValue - make sense
                if (a.Precision != null || b.Precision != null)
                {
                    precision = Math.Max(a.Precision ?? 0, b.Precision ?? 0);
                }
                // 0 - is least-upper bound - make sense
                scale = Math.Max(a.Scale ?? 0, b.Scale ?? 0);
            }
            // The result allows nulls if either input does. Collation is not carried into the
            // result.
            var allowsNull = a.AllowsNull || b.AllowsNull;
            return new CommonScalarType(mutualType, precision, scale, allowsNull);
        }

        /// <summary>
        /// Derives one type for a sequence of loose values. Nulls and DBNull only mark the result
        /// as nullable; the other values are folded through FindMutualSuperType, and then length or
        /// decimal digit bounds are measured over them. An empty sequence, or one holding only null
        /// or DBNull, gives null.
        /// </summary>
        [CanBeNull, SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
        public static CommonScalarType InferTypeOfValues(IEnumerable values)
        {
            Type mutualType = null;
            var allowsNull = false;
            // The values are enumerated up to three times, so a sequence that is not a collection
            // is materialized once to keep the later passes consistent with the first.
            values = values as ICollection ?? values.Cast<object>().ToArray();
            foreach (var value in values)
            {
                if (value == null || value is DBNull)
                {
                    allowsNull = true;
                    continue;
                }
                mutualType = FindMutualSuperType(mutualType, value.GetType());
            }
            if (mutualType == null)
            {
                return null;
            }
            int? precision = null;
            int? scale = null;
            if (mutualType == typeof(string))
            {
                // Non-string entries are ignored by Max, so ["ab", null, "abcd"] gives 4.
                precision = Max<string>(values, s => s.Length);
            }
            else if (mutualType.IsArray)
            {
                precision = Max<Array>(values, s => s.Length);
            }
            if (mutualType == typeof(decimal))
            {
                foreach (var value in values)
                {
                    // Boxed decimals unbox through the nullable cast. Anything else, including
                    // DBNull, comes out null and is skipped.
                    var dec = value as Nullable<decimal>;
                    if (dec == null)
                    {
                        continue;
                    }

                    int valPrecision;
                    int valScale;
                    GetDecimalValuePrecisionAndScale(dec.Value, out valPrecision, out valScale);
                    precision = Math.Max(precision ?? 0, valPrecision);
                    scale = Math.Max(scale ?? 0, valScale);
                }
            }
            CommonScalarType result = new CommonScalarType(mutualType, precision, scale, allowsNull);
            return result;
        }

        /// <summary>
        /// Returns the largest projected value over the elements that are of type T. The starting
        /// -1 marks that nothing matched, and that case is reported as Int32.MaxValue, the
        /// unlimited marker.
        /// </summary>
        private static int Max<T>(IEnumerable e, Func<T, int> value) where T : class
        {
            var curMax = -1;
            foreach (var el in e)
            {
                var sp = el as T;
                if (sp != null)
                {
                    curMax = Math.Max(curMax, value(sp));
                }
            }
            return curMax == -1 ? Int32.MaxValue : curMax;
        }

        /// <summary>
        /// Returns whichever of the two types is assignable from the other, such as Stream for
        /// Stream and MemoryStream, or null for unrelated types such as int and string. A null or
        /// DBNull side stands for no type and yields the other side.
        /// </summary>
        [CanBeNull, SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
        private static Type FindMutualSuperType(Type a, Type b)
        {
            if (a == null || a == typeof(DBNull))
            {
                return b;
            }
            if (b == null || b == typeof(DBNull))
            {
                return a;
            }
            if (a.IsAssignableFrom(b))
            {
                return a;
            }
            return b.IsAssignableFrom(a) ? b : null;
        }

        /// <summary>
        /// Builds a DataColumn that InferTypeForDataColumn can read back. An unlimited string
        /// stores Int32.MaxValue as MaxLength, which is read back as that same precision instead of
        /// triggering a row scan, and a non-empty collation is written to the "CommonCollation"
        /// extended property.
        /// </summary>
        public DataColumn MakeAppropriateDataColumn(string colName)
        {
            var dataColumn = new DataColumn(colName, ClrType);
            // A null precision maps to -1, the DataColumn value for no length limit. It is applied
            // only to strings.
            if (ClrType == typeof(string))
            {
                dataColumn.MaxLength = Precision ?? -1;
            }
            dataColumn.AllowDBNull = AllowsNull;
            if (!String.IsNullOrEmpty(Collation))
            {
                dataColumn.ExtendedProperties.Add("CommonCollation", Collation);
            }
            return dataColumn;
        }
    }
}
