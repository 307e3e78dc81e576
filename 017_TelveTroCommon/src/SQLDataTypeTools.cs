/*
 * Keeps one table of SQL Server column type names with their SqlDbType, DbType and CLR type, and
 * records whether a declaration takes a length or precision and a scale. It answers lookups in
 * either direction from that table. The static constructor fills two dictionaries from the table
 * before any method runs, and every public lookup goes through one of the two GetInfo overloads,
 * which throw on an unlisted name or SqlDbType. BuildSqlDataTypeString turns a SqlDbType plus
 * sizes back into a column declaration, and the Is...Type predicates classify SqlDbType values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace TelveTro.Common
{
    public static class SqlDataTypeTools
    {
        /// <summary>
        /// These are bit flags: HasPrecisionAndScale is the other two bits combined, so one row can
        /// mark both, and TypeUsesPrecision and TypeUsesScale each test only their own bit.
        /// </summary>
        [Flags]
        private enum Options
        {
            None = 0,
            HasPrecision = 1,
            HasScale = 2,
            HasPrecisionAndScale = 3
        }

        /// <summary>
        /// One row of the table; all fields are readonly and set only by the constructor.
        /// </summary>
        private sealed class TypeInfo
        {
            public readonly string SqlTypeName;

            public readonly SqlDbType SqlDbType;

            public readonly Type Type;

            public readonly Options Options;

            public readonly DbType DbType;

            public TypeInfo(string sqlTypeName, SqlDbType sqlDbType, DbType dbType, Type type, Options options)
            {
                SqlTypeName = sqlTypeName;
                SqlDbType = sqlDbType;
                Type = type;
                Options = options;
                DbType = dbType;
            }
        }

        #region accessors

        /// <summary>
        /// Keyed by type name without regard to case; each of the table's names appears here.
        /// </summary>
        private static readonly Dictionary<string, TypeInfo> _bySqlTypeName;

        /// <summary>
        /// Keyed by SqlDbType; where two names share a SqlDbType, only the first listed row is
        /// kept.
        /// </summary>
        private static readonly Dictionary<SqlDbType, TypeInfo> _bySqlDbType;

        #endregion

        static SqlDataTypeTools()
        {
            // Both decimal and numeric map to SqlDbType.Decimal, so name lookup accepts either,
            // while the reverse lookup answers decimal because it comes first. SqlDbType values
            // not listed, such as Xml or Date, are unknown to every lookup.
            var types = new[] {
                new TypeInfo("bigint",           SqlDbType.BigInt,           DbType.Int64,               typeof(long),      Options.None),
                new TypeInfo("binary",           SqlDbType.Binary,           DbType.Binary,              typeof(byte[]),    Options.HasPrecision),
                new TypeInfo("bit",              SqlDbType.Bit,              DbType.Boolean,             typeof(bool),      Options.None),
                new TypeInfo("char",             SqlDbType.Char,             DbType.AnsiStringFixedLength, typeof(string),  Options.HasPrecision),
                new TypeInfo("datetime",         SqlDbType.DateTime,         DbType.DateTime,            typeof(DateTime),  Options.None),
                new TypeInfo("decimal",          SqlDbType.Decimal,          DbType.Decimal,             typeof(decimal),   Options.HasPrecisionAndScale),
                new TypeInfo("numeric",          SqlDbType.Decimal,          DbType.Decimal,             typeof(decimal),   Options.HasPrecisionAndScale),
                new TypeInfo("float",            SqlDbType.Float,            DbType.Double,              typeof(double),    Options.None),
                new TypeInfo("image",            SqlDbType.Image,            DbType.Binary,              typeof(byte[]),    Options.None),
                new TypeInfo("int",              SqlDbType.Int,              DbType.Int32,               typeof(int),       Options.None),
                new TypeInfo("money",            SqlDbType.Money,            DbType.Currency,            typeof(decimal),   Options.None),
                new TypeInfo("nchar",            SqlDbType.NChar,            DbType.StringFixedLength,   typeof(string),    Options.HasPrecision),
                new TypeInfo("nvarchar",         SqlDbType.NVarChar,         DbType.String,              typeof(string),    Options.HasPrecision),
                new TypeInfo("ntext",            SqlDbType.NText,            DbType.String,              typeof(string),    Options.None),
                new TypeInfo("real",             SqlDbType.Real,             DbType.Single,              typeof(float),     Options.None),
                new TypeInfo("smalldatetime",    SqlDbType.SmallDateTime,    DbType.DateTime,            typeof(DateTime),  Options.None),
                new TypeInfo("smallint",         SqlDbType.SmallInt,         DbType.Int16,               typeof(short),     Options.None),
                new TypeInfo("smallmoney",       SqlDbType.SmallMoney,       DbType.Currency,            typeof(decimal),   Options.None),
                new TypeInfo("sql_variant",      SqlDbType.Variant,          DbType.Object,              typeof(object),    Options.None),
                new TypeInfo("text",             SqlDbType.Text,             DbType.AnsiString,          typeof(string),    Options.None),
                new TypeInfo("timestamp",        SqlDbType.Timestamp,        DbType.Binary,              typeof(byte[]),    Options.None),
                new TypeInfo("tinyint",          SqlDbType.TinyInt,          DbType.Byte,                typeof(byte),      Options.None),
                new TypeInfo("uniqueidentifier", SqlDbType.UniqueIdentifier, DbType.Guid,                typeof(Guid),      Options.None),
                new TypeInfo("varbinary",        SqlDbType.VarBinary,        DbType.Binary,              typeof(byte[]),    Options.HasPrecision),
                new TypeInfo("varchar",          SqlDbType.VarChar,          DbType.AnsiString,          typeof(string),    Options.HasPrecision)
            };

            // OrdinalIgnoreCase makes NVARCHAR and nvarchar the same key. Add throws on a repeated
            // name, so each name may appear only once in the table.
            _bySqlTypeName = new Dictionary<string, TypeInfo>(types.Length, StringComparer.OrdinalIgnoreCase);
            _bySqlDbType = new Dictionary<SqlDbType, TypeInfo>(types.Length);

            foreach (var type in types)
            {
                _bySqlTypeName.Add(type.SqlTypeName, type);
                // The ContainsKey guard lets the second Decimal row pass without Add throwing on
                // the duplicate key.
                if (!_bySqlDbType.ContainsKey(type.SqlDbType)) _bySqlDbType.Add(type.SqlDbType, type);
            }
        }

        private static TypeInfo GetInfo(string sqlTypeName)
        {
            TypeInfo info;
            // An unknown name throws a plain Exception rather than returning a default, and a null
            // name makes TryGetValue throw ArgumentNullException.
            if (!_bySqlTypeName.TryGetValue(sqlTypeName, out info))
                throw new Exception(StringFormatter.Format("Unrecognized SQL type '{0}'", sqlTypeName));
            return info;
        }

        private static TypeInfo GetInfo(SqlDbType type)
        {
            TypeInfo info;
            // Throws for any SqlDbType absent from the table.
            if (!_bySqlDbType.TryGetValue(type, out info))
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unrecognized SqlDbType type '{0}'", type));
            return info;
        }

        public static SqlDbType SqlDbTypeOf(string sqlTypeName)
        {
            return GetInfo(sqlTypeName).SqlDbType;
        }

        public static string SqlTypeNameOf(SqlDbType type)
        {
            return GetInfo(type).SqlTypeName;
        }

        public static DbType DbTypeOf(SqlDbType sqlDbType)
        {
            return GetInfo(sqlDbType).DbType;
        }

        public static Type TypeOf(SqlDbType sqlDbType)
        {
            return GetInfo(sqlDbType).Type;
        }

        /// <summary>
        /// The name lookup runs first, so an unlisted SqlDbType throws before any branch below is
        /// reached. Variable-length types switch to max above their size limit: NVarChar with 5000
        /// gives nvarchar(max) and with 4000 gives nvarchar(4000), while VarChar or VarBinary with
        /// 8001 gives max. Types that use neither size ignore both arguments, so Int with 10 and 2
        /// gives int.
        /// </summary>
        public static string BuildSqlDataTypeString(SqlDbType type, int precision, int scale)
        {
            var sql = SqlTypeNameOf(type);
            var prec = precision.ToString(CultureInfo.InvariantCulture);

            if (type == SqlDbType.NVarChar)
                return "nvarchar(" + (precision > 4000 ? "max" : prec) + ")";

            if (type == SqlDbType.VarChar)
                return "varchar(" + (precision > 8000 ? "max" : prec) + ")";

            if (type == SqlDbType.VarBinary)
                return "varbinary(" + (precision > 8000 ? "max" : prec) + ")";

            // Scale is tested before precision because decimal and numeric set both bits. The
            // other order would drop the scale and give only a precision, such as decimal(18) for
            // 18 and 2.
            if (TypeUsesScale(type))
                return StringFormatter.Format("{0}({1},{2})", sql, prec, scale.ToString(CultureInfo.InvariantCulture));

            if (TypeUsesPrecision(type))
                return StringFormatter.Format("{0}({1})", sql, prec);

            return sql;
        }

        public static bool TypeUsesPrecision(SqlDbType type)
        {
            // For HasPrecisionAndScale, 3 masked with 1 is 1, so decimal counts as using
            // precision.
            return (GetInfo(type).Options & Options.HasPrecision) == Options.HasPrecision;
        }

        public static bool TypeUsesScale(SqlDbType type)
        {
            return (GetInfo(type).Options & Options.HasScale) == Options.HasScale;
        }

        /// <summary>
        /// Decided by the mapped CLR type, so datetime and smalldatetime are true; an unlisted
        /// SqlDbType throws from the lookup.
        /// </summary>
        public static bool IsDateType(SqlDbType sqlDbType)
        {
            return TypeOf(sqlDbType) == typeof(DateTime);
        }

        /// <summary>
        /// A fixed switch that does not consult the table, so an unlisted SqlDbType returns false
        /// instead of throwing. Bit is not counted as numeric.
        /// </summary>
        public static bool IsNumericType(SqlDbType sqlDbType)
        {
            switch (sqlDbType)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.TinyInt:
                    return true;
            }
            return false;
        }

        public static bool IsStringType(SqlDbType sqlDbType)
        {
            // True for char, nchar, nvarchar, ntext, text and varchar, all of which map to string;
            // unlisted types throw.
            return TypeOf(sqlDbType) == typeof(string);
        }

        public static bool IsLargeValueType(SqlDbType sqlDbType)
        {
            // Only Image, NText and Text count; like IsNumericType, this never throws.
            switch (sqlDbType)
            {
                case SqlDbType.Image:
                case SqlDbType.NText:
                case SqlDbType.Text:
                    return true;
            }
            return false;
        }
    }
}
