/*
 * Shared enums and string constants with no logic of their own.
 */
using System;

namespace TelveTro.Common
{
    /// <summary>
    /// NotOfInterest comes first so the default value 0 means a key the code ignores.
    /// </summary>
    public enum KeyCode
    {
        NotOfInterest,
        Delete,
        Back
    }

    /// <summary>
    /// Other is first, so an unset value reads as Other.
    /// </summary>
    public enum CustomFieldviewListType
    {
        Other,
        City,
        Country,
        County,
        ZipCode,
        InactiveReason
    }

    /// <summary>
    /// Lowercase SQL Server type names; Variant is sql_variant, not variant.
    /// </summary>
    public static class SqlDataType
    {
        public const string BigInt = "bigint";
        public const string Binary = "binary";
        public const string Bit = "bit";
        public const string Char = "char";
        public const string DateTime = "datetime";
        public const string Decimal = "decimal";
        public const string Numeric = "numeric";
        public const string Float = "float";
        public const string Image = "image";
        public const string Int = "int";
        public const string Money = "money";
        public const string NChar = "nchar";
        public const string NVarChar = "nvarchar";
        public const string NText = "ntext";
        public const string Real = "real";
        public const string SmallDateTime = "smalldatetime";
        public const string SmallInt = "smallint";
        public const string SmallMoney = "smallmoney";
        public const string Variant = "sql_variant";
        public const string Text = "text";
        public const string Timestamp = "timestamp";
        public const string TinyInt = "tinyint";
        public const string UniqueIdentifier = "uniqueidentifier";
        public const string VarBinary = "varbinary";
        public const string VarChar = "varchar";
    }
}
