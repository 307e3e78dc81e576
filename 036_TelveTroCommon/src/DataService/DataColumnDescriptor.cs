namespace TelveTro.Common.DataService
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// Describes a column in a <see cref="DataTable"/> or a corresponding column to an <see cref="IEntity"/>.
    /// </summary>
    public class DataColumnDescriptor
    {
        private readonly string _columnName;
        private readonly SqlDbType _dataType;
        private readonly int _precision;
        private readonly int _scale;
        private readonly string _collation;
        private readonly object? _defaultValue;
        private readonly DataColumnDescriptorOptions _options;


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class and allows 
        /// the developer to set whether the column allows database nulls and is persisted.
        /// </summary>
        public DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, object? defaultValue, bool allowDBNull, bool persisted) :
            this(columnName, dataType, precision, scale, defaultValue, allowDBNull, persisted, true)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class and allows 
        /// the developer to set whether the column is persisted and provided.  The 'provided' 
        /// argument is used only internally.
        /// </summary>
        private DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, object? defaultValue, bool allowDBNull, bool persisted, bool provided) :
            this(columnName, dataType, precision, scale, string.Empty, defaultValue, allowDBNull, persisted, provided)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class and allows 
        /// the developer to set whether the column is persisted and provided.  The 'provided' 
        /// argument is used only internally.
        /// </summary>
        private DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, string? collation, object? defaultValue, bool allowDBNull, bool persisted,
                                    bool provided) :
            this(columnName, dataType, precision, scale, collation, defaultValue,
                (DataColumnDescriptorOptions) ((allowDBNull ? (int) DataColumnDescriptorOptions.AllowDBNull : 0) |
                                               (persisted ? 0 : (int) DataColumnDescriptorOptions.NotPersisted) |
                                               (provided ? 0 : (int) DataColumnDescriptorOptions.NotProvided)))
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class.
        /// </summary>
        public DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, object? defaultValue)
            : this(columnName, dataType, precision, scale, defaultValue, DataColumnDescriptorOptions.None)
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class.
        /// </summary>
        public DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, object? defaultValue, DataColumnDescriptorOptions options)
            : this(columnName, dataType, precision, scale, null, defaultValue, options)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnDescriptor"/> class.
        /// </summary>
        public DataColumnDescriptor(string columnName, SqlDbType dataType, int precision, int scale, string? collation, object? defaultValue, DataColumnDescriptorOptions options)
        {
            _columnName = columnName;
            _dataType = dataType;
            _precision = precision;
            _scale = scale;
            _collation = collation;
            _defaultValue = defaultValue;
            _options = options;            
        }
        

        /// <summary>
        /// Gets whether or not database nulls are allowed.
        /// </summary>
        public bool AllowDBNull
        {
            get { return (_options & DataColumnDescriptorOptions.AllowDBNull) == DataColumnDescriptorOptions.AllowDBNull; }
        }


        /// <summary>
        /// Gets whether or not the data in this column is naturally sorted. 
        /// </summary>
        public bool NotNaturallySorted
        {
            get { return (_options & DataColumnDescriptorOptions.NotNaturallySorted) == DataColumnDescriptorOptions.NotNaturallySorted; }
        }


        /// <summary>
        /// Gets the column name.
        /// </summary>
        public string ColumnName
        {
            get { return _columnName; }
        }


        /// <summary>
        /// Gets the data type.
        /// </summary>
        public SqlDbType DataType
        {
            get { return _dataType; }
        }


        /// <summary>
        /// Gets the default value.
        /// </summary>
        public object? DefaultValue
        {
            get { return _defaultValue; }
        }


        /// <summary>
        /// Gets whether or not the data supplied by this column should be persisted.
        /// </summary>
        public bool Persisted
        {
            get { return (_options & DataColumnDescriptorOptions.NotPersisted) != DataColumnDescriptorOptions.NotPersisted; }
        }


        /// <summary>
        /// Gets the options surrounding this tablet column.
        /// </summary>
        public DataColumnDescriptorOptions Options
        {
            get { return _options; }
        }


        /// <summary>
        /// Gets whether or not default data is provided for this column.
        /// </summary>
        public bool Provided
        {
            get { return (_options & DataColumnDescriptorOptions.NotProvided) != DataColumnDescriptorOptions.NotProvided; }
        }


        /// <summary>
        /// Gets the precision.  This is the total number of characters that the data can hold.
        /// For numeric fields, this number would include the digits that appear to the right 
        /// of the decimal point.
        /// </summary>
        public int Precision
        {
            get { return _precision; }
        }


        /// <summary>
        /// Gets the scale.  This is the number of numeric digits that appear after the decimal 
        /// point.  If this field is not in use, it should be 0.
        /// </summary>
        public int Scale
        {
            get { return _scale; }
        }


        /// <summary>
        /// Gets the collation.
        /// </summary>
        public string? Collation
        {
            get { return _collation; }
        }


        /// <summary>
        /// Gets the corresponding .NET type of this column based on the underlying data type.
        /// </summary>
        public Type Type
        {
            get { return TypeOf(DataType); }
        }


        /// <summary>
        /// Takes a schema row returned from a query for information_schema.columns and converts
        /// it into a <see cref="DataColumnDescriptor"/>.
        /// </summary>
        public static DataColumnDescriptor CreateFromInformationSchema(DataRow schemaRow, bool persisted)
        {
            // Each schema field is cast directly, so a row whose COLUMN_NAME or DATA_TYPE is
            // DBNull or of another type throws an InvalidCastException here.
            string columnName = (string) schemaRow["COLUMN_NAME"];
            SqlDbType dataType = SqlDataTypeTools.SqlDbTypeOf((string) schemaRow["DATA_TYPE"]);
            int precision;

            if (SqlDataTypeTools.IsStringType(dataType))
            {
                // String types take their size from CHARACTER_MAXIMUM_LENGTH, boxed as an int; a
                // DBNull length gives a precision of 0.
                precision = schemaRow["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : (int) schemaRow["CHARACTER_MAXIMUM_LENGTH"];
            }
            else
            {
                // NUMERIC_PRECISION is unboxed as a byte, so this cast throws if the schema row
                // holds that value as any other type.
                precision = schemaRow["NUMERIC_PRECISION"] == DBNull.Value ? 0 : (byte) schemaRow["NUMERIC_PRECISION"];
            }

            // NUMERIC_SCALE is unboxed as an int here, unlike the byte used for precision just
            // above.
            int scale = schemaRow["NUMERIC_SCALE"] == DBNull.Value ? 0 : (int) schemaRow["NUMERIC_SCALE"];

            // These fixed values replace whatever the schema row reported, so bit, datetime and
            // smalldatetime columns always get the same precision and scale.
            if (dataType == SqlDbType.Bit)
            {
                precision = 1;
            }
            else if (dataType == SqlDbType.DateTime)
            {
                precision = 23;
                scale = 3;
            }
            else if (dataType == SqlDbType.SmallDateTime)
            {
                precision = 16;
            }

            DataColumnDescriptorOptions options = DataColumnDescriptorOptions.None;

            // Only the exact, case-sensitive text "YES" marks the column nullable; DBNull or any
            // other text leaves the options at None.
            if (schemaRow["IS_NULLABLE"] != DBNull.Value && ((string) schemaRow["IS_NULLABLE"]) == "YES")
            {
                options = DataColumnDescriptorOptions.AllowDBNull;
            }

            string? collation = schemaRow["COLLATION_NAME"] == DBNull.Value ? null : (string) schemaRow["COLLATION_NAME"];
            // The persisted flag is folded into the options as its inverse, NotPersisted, so the
            // default (no flags) means persisted.
            DataColumnDescriptorOptions persistedOption = persisted ? DataColumnDescriptorOptions.None : DataColumnDescriptorOptions.NotPersisted;
            object? defaultValue = CreateDefaultFromInformationSchema(dataType, schemaRow["COLUMN_DEFAULT"]);
            // The checked cast throws an OverflowException when the scale is outside 0 to 255,
            // before any descriptor is built.
            DataColumnDescriptor descriptor = new DataColumnDescriptor(columnName, dataType, precision, checked((byte) scale), collation, defaultValue, options | persistedOption);
            return descriptor;
        }


        /// <summary>
        /// Uses the default information from the table columns and translates it into a .NET native type.
        /// </summary>
        private static object? CreateDefaultFromInformationSchema(SqlDbType type, object? defaultValue)
        {
            // A missing default comes back as null, while the special cases below return
            // DBNull.Value, so callers can tell "no default" from "default of NULL".
            if (defaultValue == DBNull.Value)
            {
                return null;
            }

            // sql inserts a GetDate() for the database default value - this is not relevant for our client - and would actually
            // convert this column to 'DBNull' which is 'not allowed' according to the data service.  When ever we see this condition, we'll
            // convert the default to NULL.
            if (SqlDataTypeTools.IsDateType(type))
            {
                // Date and uniqueidentifier columns return DBNull.Value before any parsing, so
                // their default expression text is never examined.
                return DBNull.Value;
            }

            // uniqueidentifiers use newid() as a default value - we can simply return null in this instance,
            if (SqlDbType.UniqueIdentifier == type)
            {
                return DBNull.Value;
            }

            // convert default value to string for simple parsing.
            string? s = (string?) defaultValue;

            // peel off parens surrounding the expression.
            while (s!.StartsWith("(", StringComparison.Ordinal) && s.EndsWith(")", StringComparison.Ordinal))
            {
                // Removes one outer pair of parens per pass, for example "((0))" becomes "(0)" and
                // then "0". A value with parens only at one end stops the loop.
                s = s.Substring(1, s.Length - 2);
            }

            // note that "(NULL)" is not the same as NULL.
            // the first is a value of string "NULL" and the second is a database NULL.
            if (String.Compare(s, "null", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The comparison ignores case, so "NULL", "null" and "Null" all become
                // DBNull.Value.
                return DBNull.Value;
            }

            // convert 0 and 1 to false and true for bit values
            if (type == SqlDbType.Bit)
            {
                // Only the exact text "1" is true; "0" and any other text give false.
                return s == "1";
            }

            // convert text to an empty default
            if (type == SqlDbType.Text || type == SqlDbType.NText)
            {
                // For text and ntext columns the declared default is ignored and an empty string
                // is always returned.
                return "";
            }

            // blanks ('') are not appear as '0x'.
            // so we can assume that anything other than '0x' means they've entered a non-blank default value
            // for a binary column.
            if (type == SqlDbType.VarBinary || type == SqlDbType.Image)
            {
                // Only the literal "0x" is accepted, giving an empty byte array; any other binary
                // default throws.
                if (s == "0x")
                {
                    return new byte[] {};
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Default value of '{0}' is invalid for data type {1}.  Use '(null)' or '(0x)'.",
                                                              defaultValue, type));
                }
            }

            // 'N-prefixed' strings are unicode strings, but when used in a default, they simply start with a 'N' character.
            // if this is the case, remove the leading 'N'.
            if (s.StartsWith("N'", StringComparison.Ordinal) && s.EndsWith("'", StringComparison.Ordinal))
            {
                // Only the leading N is removed, so "N'abc'" becomes "'abc'" and the quote
                // stripping below then returns abc.
                s = s.Substring(1);
            }

            // strip surrounding quotes of default value strings
            if (s.StartsWith("'", StringComparison.Ordinal) && s.EndsWith("'", StringComparison.Ordinal))
            {
                // A quoted default is returned as a string whatever the column type, so for
                // example "'5'" on an int column gives the string "5" and not an int.
                return s.Substring(1, s.Length - 2);
            }

            // for decimal, int and smallint use ToDecimal/ToInt32/ToInt16
            if (type == SqlDbType.Decimal)
            {
                return Convert.ToDecimal(s, CultureInfo.InvariantCulture);
            }

            if (type == SqlDbType.Int || type == SqlDbType.SmallInt)
            {
                // Both int and smallint defaults come back as Int32, not Int16.
                return Convert.ToInt32(s, CultureInfo.InvariantCulture);
            }
                       
            // Any type not handled above (for example bigint or float) throws here, which also
            // stops CreateFromInformationSchema for that column.
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Don't know what to do with default '{0}' for type {1}", defaultValue, type));
        }


        /// <summary>
        /// Converts the value to the preferred type that the column would contain if it were
        /// loaded by the database service.  This is typically used when a column is out of
        /// sync with the database data, or needs to be converted from a string (e.g. when 
        /// reading from an XML snapshot of a data set with 'ReadXml').
        /// </summary>
        public object? ConvertValue(object? value)
        {
            // Both null and DBNull map to null, so the result never holds DBNull.Value.
            if (value == null)
            {
                return null;
            }

            if (value is DBNull)
            {
                return null;
            }

            // if it's an empty string, return nothing (unless this is a string type)
            string? s = value as string;

            // An empty string becomes null for every non-string type, but stays an empty string
            // for string types.
            if (s != null && s.Length == 0 && !IsStringDataType())
            {
                return null;
            }

            switch (DataType)
            {
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                case SqlDbType.BigInt:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case SqlDbType.Binary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp:
                case SqlDbType.VarBinary:
                    // Binary types are not converted: any value that is not a byte array comes
                    // back as null.
                    return value as byte[];
                case SqlDbType.Bit:
                    return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case SqlDbType.Int:
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case SqlDbType.Real:
                    return Convert.ToSingle(value, CultureInfo.InvariantCulture);
                case SqlDbType.Float:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case SqlDbType.SmallInt:
                    return Convert.ToInt16(value, CultureInfo.InvariantCulture);
                case SqlDbType.TinyInt:
                    return Convert.ToByte(value, CultureInfo.InvariantCulture);
                case SqlDbType.UniqueIdentifier:
                    return ToGuid(value);
                case SqlDbType.Variant:
                    return value;
                default:
                    // Types with no case here, for example Xml or Date, throw even when the value
                    // itself could be converted.
                    throw new ArgumentException("Invalid data type", "value");
            }
        }


        /// <summary>
        /// Accepts a Guid, a string in a format the Guid constructor parses, or a byte array; the
        /// Guid constructor throws for a badly formed string or a byte array that is not 16 bytes
        /// long.
        /// </summary>
        private static Guid ToGuid(object value)
        {
            if (value is Guid)
            {
                return ((Guid) value);
            }

            string? s = value as string;

            if (s != null)
            {
                return new Guid(s);
            }

            byte[]? b = value as byte[];

            if (b != null)
            {
                return new Guid(b);
            }

            throw new ArgumentException("value cannot be converted to a Guid.", "value");
        }


        /// <summary>
        /// Returns whether or not this is a date type.
        /// </summary>
        public bool IsDateDataType()
        {
            return SqlDataTypeTools.IsDateType(DataType);
        }


        /// <summary>
        /// Returns whether or not this is a numeric type.
        /// </summary>
        public bool IsNumericDataType()
        {
            return SqlDataTypeTools.IsNumericType(DataType);
        }


        /// <summary>
        /// Returns whether or not this is a string type.
        /// </summary>
        public bool IsStringDataType()
        {
            return SqlDataTypeTools.IsStringType(DataType);
        }


        /// <summary>
        /// Takes a <see cref="SqlDbType"/> value and converts it into a .NET type.
        /// </summary>
        private static Type TypeOf(SqlDbType sqlDbType)
        {            
            return SqlDataTypeTools.TypeOf(sqlDbType);            
        }


        /// <summary>
        /// Converts <paramref name="d"/> to a string by returning the column name.
        /// </summary>
        public static implicit operator string(DataColumnDescriptor? d)
        {
            if (d == null)
            {
                // The conversion throws rather than return null, so an implicit conversion never
                // gives a null column name.
                throw new ArgumentNullException(nameof(d), "Cannot convert null to string.");
            }

            return d.ColumnName;
        }
        

        /// <summary>
        /// Returns the column name.
        /// </summary>
        public override string ToString()
        {
            return ColumnName;
        }
    }
}
