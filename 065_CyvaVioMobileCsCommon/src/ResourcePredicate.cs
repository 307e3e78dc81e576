/*
 * Parses a 'when' expression of the form [not] [isNull|isZero] column and turns it into a test on
 * data rows. The constructor records the column, the negation and the test kind, and
 * MakePredicateDelegate then binds them to a column ordinal and returns the delegate.
 */
using System.Data;
using System.Text.RegularExpressions;
using System;

namespace CyvaVio.MobileCs.Common
{
    public class ResourcePredicate
    {
        private readonly TestType _testType;
        private readonly bool _negate;

        /// <summary>
        /// Keywords are case-sensitive and each must be followed by whitespace. For example, "not
        /// isZero Qty" gives a negated zero test on Qty, while a bare "isZero" is read as a column
        /// name with a bool test.
        /// </summary>
        private static readonly Regex _predicateRegex = new Regex(
            @"^\s*(?<not>not\s+)?(((?<isNull>isNull)|(?<isZero>isZero))\s+)?(?<column_name>\w+)\s*$",
            RegexOptions.Compiled);

        public ResourcePredicate(string predicateString)
        {
            if (predicateString == null)
            {
                // A null string means no condition: ColumnName stays null and the delegate accepts
                // every row.
                _testType = TestType.None;
                return;
            }

            var match = _predicateRegex.Match(predicateString);
            if (!match.Success)
            {
                throw new Exception("Resource generator 'when' attribute value is invalid.");
            }

            _negate = match.Groups["not"].Success;
            ColumnName = match.Groups["column_name"].Value;

            if (match.Groups["isNull"].Success)
            {
                _testType = TestType.NullTest;
                return;
            }

            if (match.Groups["isZero"].Success)
            {
                _testType = TestType.ZeroTest;
                return;
            }

            _testType = TestType.BoolTest;
        }

        public string ColumnName { get; private set; }

        public Func<IDataRecord, bool> MakePredicateDelegate(Func<string, int> columnNameToOrdinal)
        {
            if (_testType == TestType.None)
            {
                return unused => true;
            }

            // The ordinal is looked up once here and captured, so calls made for each row do no
            // name lookup.
            var columnOrdinal = columnNameToOrdinal(ColumnName);
            switch (_testType)
            {
                case TestType.BoolTest:
                    return _negate
                        ? (Func<IDataRecord, bool>)((context) => !context.GetBoolean(columnOrdinal))
                        : ((context) => context.GetBoolean(columnOrdinal));
                case TestType.NullTest:
                    return _negate
                        ? (Func<IDataRecord, bool>)((context) => !context.IsDBNull(columnOrdinal))
                        : ((context) => context.IsDBNull(columnOrdinal));
                case TestType.ZeroTest:
                    // The zero test reads the column with GetInt32, so it expects an integer
                    // column.
                    return _negate
                        ? (Func<IDataRecord, bool>)((context) => context.GetInt32(columnOrdinal) != 0)
                        : ((context) => context.GetInt32(columnOrdinal) == 0);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        enum TestType
        {
            None,
            BoolTest,
            NullTest,
            ZeroTest
        }
    }
}
