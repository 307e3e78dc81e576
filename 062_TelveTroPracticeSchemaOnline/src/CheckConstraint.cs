/*
 * Describes a SQL Server CHECK constraint whose name has the form CK_<table>__<column>, optionally
 * followed by $<label>. The constructor splits that name into table, column and label and keeps
 * the clause and message it is given. The three factory methods build the clause from the column
 * parsed out of the name. Each factory clause allows NULL or a datetime from 1900-01-01 up to
 * 2079-01-01, and the two stricter ones also zero out finer time parts.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TelveTro.PracticeSchema.Online
{
    public class CheckConstraint
    {
        /// <summary>
        /// The table group is lazy, so it ends at the first "__". For "CK_Invoice__due_date$Due",
        /// TableName is "Invoice", ColumnName is "due_date" and Label is "Due". Without a "$" part,
        /// the column takes the rest of the name.
        /// </summary>
        private static readonly Regex NameSplitter = new Regex(@"^CK_(.+?)__(.+?)(\$(.+))?$");
        public string ConstraintSchema { get; private set; }
        public string ConstraintName { get; private set; }
        public string TableName { get; private set; }
        public string ColumnName { get; private set; }
        public string Label { get; private set; }
        public string CheckClause { get; private set; }
        public string InvariantErrorMessage { get; private set; }

        public CheckConstraint(string name, string checkClause, [Localizable(false)] string invariantErrorMessage)
        {
            // If the name does not match, Captures is empty and indexing Captures[0] throws, so no
            // object is built. ConstraintSchema is always "dbo".
            var match = NameSplitter.Match(name);
            ConstraintSchema = "dbo";
            TableName = match.Groups[1].Captures[0].Value;
            ColumnName = match.Groups[2].Captures[0].Value;
            Label = match.Groups[4].Success ? match.Groups[4].Captures[0].Value : "";
            ConstraintName = name;
            CheckClause = checkClause;
            InvariantErrorMessage = invariantErrorMessage;
        }

        /// <summary>
        /// The condition is put in as-is before the 2079 bound. The default "&lt; " leaves that
        /// bound out; "&lt;= " would include it.
        /// </summary>
        public static CheckConstraint DateOnlyAndWithinRange(string constraintName, string condition = "< ")
        {
            string checkClause = string.Format(CultureInfo.InvariantCulture,
                "([{0}] IS NULL OR (\r\n    [{0}] >= CONVERT([datetime], '1900-01-01', 0) \r\nAND [{0}] {1} CONVERT([datetime], '2079-01-01', 0) \r\nAND DATEPART(hour,        [{0}]) = 0 \r\nAND DATEPART(minute,      [{0}]) = 0 \r\nAND DATEPART(second,      [{0}]) = 0 \r\nAND DATEPART(millisecond, [{0}]) = 0))", NameSplitter.Match(constraintName).Groups[2].Captures[0].Value, condition);
            return new CheckConstraint(constraintName, checkClause, "Date only and between 1900 and 2079.");
        }

        public static CheckConstraint MinutesOnlyWithinRange(string constraintName, string condition = "< ")
        {
            string checkClause = string.Format(CultureInfo.InvariantCulture,
                "([{0}] IS NULL OR (\r\n    [{0}] >= CONVERT([datetime], '1900-01-01', 0) \r\nAND [{0}] {1} CONVERT([datetime], '2079-01-01', 0) \r\nAND DATEPART(second,      [{0}]) = 0 \r\nAND DATEPART(millisecond, [{0}]) = 0))", NameSplitter.Match(constraintName).Groups[2].Captures[0].Value, condition);
            return new CheckConstraint(constraintName, checkClause, "Whole minutes only and between 1900 and 2079.");
        }

        public static CheckConstraint DateTimeWithinRange(string constraintName, string condition = "< ")
        {
            // The name is matched three times here, and each match gives the same column.
            string checkClause =
                $"([{NameSplitter.Match(constraintName).Groups[2].Captures[0].Value}] IS NULL OR (\r\n    [{NameSplitter.Match(constraintName).Groups[2].Captures[0].Value}] >= CONVERT([datetime], '1900-01-01', 0) \r\nAND [{NameSplitter.Match(constraintName).Groups[2].Captures[0].Value}] {condition} CONVERT([datetime], '2079-01-01', 0)))";
            return new CheckConstraint(constraintName, checkClause, "Between 1900 and 2079.");
        }
    }
}
