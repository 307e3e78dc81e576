/*
 * Turns .NET literal values into SQL Server text for the shared SQL compiler. DateTime, byte
 * arrays, Guid and bool each become a constant scalar text generator, and any other value is left
 * unmatched. One instance, built by the static constructor and tied to the compiler's own
 * instance, serves both the compiler and LiteralToText, which renders a value straight to its
 * scalar text.
 */
using System;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public sealed class TSqlGenerationContext : Server.SqlCompiler.SqlGenerationContextBase
    {
        static TSqlGenerationContext()
        {
            Instance = new TSqlGenerationContext();
        }

        private TSqlGenerationContext()
            : base(Server.SqlCompiler.SqlCompiler.Instance)
        {
        }

        public static TSqlGenerationContext Instance { get; private set; }

        protected override bool TryCompileLiteral(
            Server.SqlCompiler.SqlGenerationContextBase componentsContext,
            object form,
            out Server.SqlCompiler.ISqlGenerationResult result)
        {
            DateTime? dateTimeForm;
            byte[] byteArrayForm;
            Guid? guidForm;
            bool? boolForm;
            // Each case returns as soon as its type matches; a null or unmatched form falls
            // through to a false return with a null result.
            if((dateTimeForm = form as DateTime?) != null) {
                var sqlText = DateTimeAsSqlServerSql(dateTimeForm.Value);
                result = new Server.SqlCompiler.ScalarSqlTextGenerator(
                    lastCorrelationNameSuffixUsed: 0,
                    text: sqlText,
                    type: new CommonScalarType(typeof(DateTime)),
                    referencedBindings: null,
                    isConstantExpression: true);
                return true;
            }
            if((byteArrayForm = form as byte[]) != null) { 
                // Each byte is appended as two lowercase hex digits after 0x, so {0x0A, 0xFF}
                // gives 0x0aff and an empty array gives just 0x.
                var sqlLiteralString = new System.Text.StringBuilder("0x");
                foreach(var b in byteArrayForm) {
                    sqlLiteralString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:x2}", b);
                }
                result = new Server.SqlCompiler.ScalarSqlTextGenerator(0, sqlLiteralString.ToString(), new CommonScalarType(typeof(byte[])), null, isConstantExpression: true);
                return true;
            }
            if ((guidForm = form as Guid?) != null) {
                // The Guid is written as a single-quoted string literal.
                result = new Server.SqlCompiler.ScalarSqlTextGenerator(0, InvariantCulture.Format("'{0}'", guidForm), new CommonScalarType(typeof(Guid)), null, isConstantExpression: true);
                return true;
            }
            if ((boolForm = form as bool?) != null) {
                var value = (bool)form;
                // Bool is written as an explicit bit conversion of the strings TRUE and FALSE, so
                // the expression is typed bit.
                result = new Server.SqlCompiler.ScalarSqlTextGenerator(
                    lastCorrelationNameSuffixUsed: 0,
                    text: value ? "CONVERT(bit, 'TRUE')" : "CONVERT(bit, 'FALSE')",
                    type: new CommonScalarType(typeof(bool)),
                    referencedBindings: null,
                    isConstantExpression: true);
                return true;
            }
            result = null;
            return false;
        }

        internal static string DateTimeAsSqlServerSql(DateTime dateTime)
        {
            // The fixed pattern keeps milliseconds, drops finer ticks and writes no offset, so
            // DateTimeKind has no effect; style 126 tells CONVERT to read this ISO 8601 form.
            var timeAsText = dateTime.ToString(
                "yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff",
                System.Globalization.CultureInfo.InvariantCulture);
            return InvariantCulture.Format("CONVERT(DATETIME, '{0}', 126)", timeAsText);
        }

        [CanBeNull]
        public static string LiteralToText([CanBeNull]object obj)
        {
            // A null compiled result is passed on as null; any other result must be scalar text,
            // or an InvalidOperationException is thrown.
            var compiled = Instance.CompileLiteral(obj, false);
            if(compiled == null) {
                return null;
            }
            var asScalar = compiled as Server.SqlCompiler.ScalarSqlTextGenerator;
            if(asScalar == null) {
                throw new InvalidOperationException(Translate.DeveloperInfo("Internal error: LiteralToText called for non-scalar."));
            }
            return asScalar.GetScalarText();
        }
    }
}
