/*
 * Enforces and repairs leading and trailing white space in SQL Server string columns through one
 * shared DbCommand. AddConstraints reads candidate columns from an embedded query and applies any
 * per-column WhiteSpaceExclusion. Where asked, it first counts existing white space to decide what
 * to permit, then adds a CHECK constraint for each side still forbidden. Trim rewrites rows in
 * place, stripping white space from the listed columns. Each statement clears the command's
 * parameters and replaces its CommandText first, so it never sees parameters left by the one
 * before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using System.Data.Common;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TelveTro.Common;

namespace TelveTro.Common.SchemaUpdateTools {
    public static class WhiteSpaceConstraintTools {
        /// <summary>
        /// Characters treated as white space; both the CHECK constraints and Trim match exactly
        /// this set, compared by code point under the binary collation.
        /// </summary>
        const string WhitespaceCharacters = "\t\n\u000b\u000c\r\u0020\u0085\u00A0\u1680\u2000\u2001\u2002\u2003\u2004\u2005\u2006\u2007\u2008\u2009\u200a\u200b\u2028\u2029\u3000";
        const string WhitespaceCharactersAsStringLiteral = "N'" + WhitespaceCharacters + "'";

        /// <summary>
        /// Materialises the query's rows before returning, so the reader is closed and the
        /// connection is free for the statements that follow; the Text CommandType set here stays
        /// in effect for AddConstraints' later commands.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        static ICollection<ColumnInfo> GetEligibleWhiteSpaceColumns([NotNull] DbCommand command) {
            var sql = SchemaTools.LoadResourceString("SQL.GetWhiteSpaceColumns.SQL");
            command.Parameters.Clear();
            command.CommandType = CommandType.Text;
            command.CommandText = sql;

            using (var dataSet = new DataSet()) {
                dataSet.Locale = CultureInfo.InvariantCulture;
                using (var reader = command.ExecuteReader()) {
                    dataSet.Load(reader, LoadOption.PreserveChanges, "Columns");
                }

                var columnInfo = dataSet.Tables[0];
                var results = new List<ColumnInfo>(columnInfo.Rows.Count);
                foreach (DataRow row in columnInfo.Rows) {
                    // Each row must carry non-null strings in these three columns; a DBNull here
                    // throws InvalidCastException.
                    var schema = (string)row["TABLE_SCHEMA"];
                    var table = (string)row["TABLE_NAME"];
                    var column = (string)row["COLUMN_NAME"];
                    results.Add(new ColumnInfo {
                        Schema = schema,
                        Table = table,
                        Column = column
                    });
                }

                return results;
            }
        }

        /// <summary>
        /// Per side, Allow permits white space outright, AllowOnAllIfExistsOnAny permits it only if
        /// some row already has it, and otherwise it is forbidden. Constraints are added WITH
        /// CHECK, so forbidding a side on a column whose data already has such white space makes
        /// ExecuteNonQuery fail.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        internal static void AddConstraints(
            [NotNull] DbCommand command,
            [CanBeNull] IEnumerable<WhiteSpaceExclusion> exclusions,
            [CanBeNull] Action<string, int> indicateProgress,
            [CanBeNull] Action<string> recordWarning) {
            // Keyed by the unquoted schema.table.column form of ColumnInfo.FullName with the
            // default case-sensitive comparer; a duplicate name makes Add throw ArgumentException.
            var exclusionDictionary = new Dictionary<string, WhiteSpaceExclusion>();
            if (exclusions != null) {
                foreach (var exclusion in exclusions) {
                    exclusionDictionary.Add(exclusion.FullyQualifiedColumnName, exclusion);
                }
            }

            var columns = GetEligibleWhiteSpaceColumns(command);
            var total = columns.Count;
            var current = 0;
            foreach (var column in columns) {
                if (indicateProgress != null) {
                    // Reports before each column: with 4 columns the values are 0, 25, 50 and 75,
                    // never 100. An empty list skips the loop, so total is never zero here;
                    // checked turns an overflow of current * 100 into an OverflowException.
                    indicateProgress(column.FullName, checked((current++ * 100) / total));
                }

                WhiteSpaceOptions leading = WhiteSpaceOptions.None;
                WhiteSpaceOptions trailing = WhiteSpaceOptions.None;
                WhiteSpaceExclusion exclusion;
                if (exclusionDictionary.TryGetValue(column.FullName, out exclusion)) {
                    leading = exclusion.Leading;
                    trailing = exclusion.Trailing;
                    // Matched entries are removed so whatever remains after the loop names columns
                    // the query did not return.
                    exclusionDictionary.Remove(column.FullName);
                }
                // Exact equality suffices because WhiteSpaceExclusion forbids combining Allow with
                // the other non-zero flags.
                var leadingAllowed = leading == WhiteSpaceOptions.Allow;
                var trailingAllowed = trailing == WhiteSpaceOptions.Allow;

                bool checkLeading = (leading & WhiteSpaceOptions.AllowOnAllIfExistsOnAny) != 0;
                bool checkTrailing = (trailing & WhiteSpaceOptions.AllowOnAllIfExistsOnAny) != 0;

                // Both counts come from one scan, but each is used only for a side whose flag
                // asked for it.
                if (checkLeading || checkTrailing) {

                    DbParameter leadingOutParameter = command.CreateParameter();
                    leadingOutParameter.ParameterName = "@leading_count";
                    leadingOutParameter.DbType = DbType.Int32;
                    leadingOutParameter.Direction = ParameterDirection.Output;
                    DbParameter trailingOutParameter = command.CreateParameter();
                    trailingOutParameter.ParameterName = "@trailing_count";
                    trailingOutParameter.DbType = DbType.Int32;
                    trailingOutParameter.Direction = ParameterDirection.Output;
                    // The new parameters replace whatever the previous statement left on the
                    // shared command.
                    command.Parameters.Clear();
                    command.Parameters.AddRange(new[] {
                        leadingOutParameter,
                        trailingOutParameter
                    });
                    // Counts rows whose value starts or ends with a listed character; NULL values
                    // make the NOT LIKE unknown and fall to ELSE 0, and COALESCE turns the NULL
                    // sum of an empty table into 0.
                    command.CommandText = string.Format(
                        CultureInfo.InvariantCulture,
                        "SELECT \r\n" +
                        "\t@leading_count = COALESCE(SUM(CASE WHEN NOT ({2}) THEN 1 ELSE 0 END), 0),\r\n" +
                        "\t@trailing_count = COALESCE(SUM(CASE WHEN NOT ({3}) THEN 1 ELSE 0 END), 0)\r\n" +
                        "FROM\r\n\t{0}.{1}",
                        QuoteName(column.Schema),
                        QuoteName(column.Table),
                        NoLeadingWhitespacePredicate(
                            QuoteName(column.Column),
                            WhitespaceCharactersAsStringLiteral),
                        NoTrailingWhitespacePredicate(
                            QuoteName(column.Column),
                            WhitespaceCharactersAsStringLiteral));
                    command.ExecuteNonQuery();

                    // Output values are available only after ExecuteNonQuery returns. A side is
                    // allowed when it was Allow, or when its check was requested and at least one
                    // row already has that white space.
                    leadingAllowed = leading == WhiteSpaceOptions.Allow || (checkLeading && (int)leadingOutParameter.Value > 0);
                    trailingAllowed = trailing == WhiteSpaceOptions.Allow || (checkTrailing && (int)trailingOutParameter.Value > 0);
                }

                var wantLeadingWarning = (leading & WhiteSpaceOptions.Warn) != 0;
                var wantTrailingWarning = (trailing & WhiteSpaceOptions.Warn) != 0;
                // A warning arises only for a side that has Warn and ended up allowed; since Warn
                // cannot accompany Allow, that means AllowOnAllIfExistsOnAny found existing white
                // space, e.g. a leading count of 3 gives "There is leading white space in
                // dbo.T.C".
                var whiteSpaceNotAllowed = LeadingAndTrailing(wantLeadingWarning && leadingAllowed, wantTrailingWarning && trailingAllowed);
                if (whiteSpaceNotAllowed.Length > 0 && recordWarning != null) {
                    recordWarning("There is " + whiteSpaceNotAllowed + " white space in " + column.FullName);
                }

                // Adds nothing when both sides ended up allowed.
                AddConstraint(command, column, leadingAllowed, trailingAllowed);
            }

            // Leftover exclusions name columns that were not found; the update is cancelled with
            // their names joined by commas, after the loop has already added constraints to the
            // found columns.
            if (exclusionDictionary.Count > 0) {
                var columnsNotFound = StringTools.ToSeparatedList(exclusionDictionary.Keys, ", ");
                throw new DatabaseUpdateCanceledException {
                    Kind = DatabaseUpdateCanceledExceptionKind.WhiteSpaceError,
                    AdditionalErrorText = columnsNotFound
                };
            }

        }

        /// <summary>
        /// Names the sides that are true, or returns an empty string when neither is, which callers
        /// treat as nothing to report.
        /// </summary>
        static string LeadingAndTrailing(bool leading, bool trailing) {
            if (leading && trailing) {
                return "leading and trailing";
            } else if (leading) {
                return "leading";
            } else if (trailing) {
                return "trailing";
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Brackets an identifier and doubles any closing bracket inside it, so a]b becomes [a]]b].
        /// </summary>
        static string QuoteName(string name) {
            return "[" + name.Replace("]", "]]") + "]";
        }

        static string NoLeadingWhitespacePredicate(string columnExpression, string whitespaceCharacters) {
            var predicate = " NOT LIKE N'['+" + whitespaceCharacters + "+']%' COLLATE Latin1_General_BIN2";
            predicate = columnExpression + predicate;
            return predicate;
        }

        /// <summary>
        /// Applies the leading test to the reversed value, turning its last character into the
        /// first.
        /// </summary>
        static string NoTrailingWhitespacePredicate(string columnExpression, string whitespaceCharacters) {
            //REVERSE works right to left!!
            return NoLeadingWhitespacePredicate("REVERSE(" + columnExpression + ")", whitespaceCharacters);
        }

        /// <summary>
        /// Joins the tests for the forbidden sides with AND; with both sides allowed it returns an
        /// empty string, which both callers avoid by passing at least one false.
        /// </summary>
        static string NoWhitespacePredicate(string columnExpression, bool allowLeading, bool allowTrailing, string whitespaceCharacters) {
            var predicate = "";
            if (!allowLeading) {
                predicate += NoLeadingWhitespacePredicate(columnExpression, whitespaceCharacters);
            }
            if (!allowLeading && !allowTrailing) {
                predicate += " AND ";
            }
            if (!allowTrailing) {
                predicate += NoTrailingWhitespacePredicate(columnExpression, whitespaceCharacters);
            }
            return predicate;
        }

        /// <summary>
        /// Strips leading and trailing white space from the listed columns in one UPDATE, touching
        /// only rows where at least one of them has it. Nothing is executed when columns is null or
        /// empty.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public static void Trim(
            DbCommand command,
            string schema,
            string table,
            IEnumerable<string> columns) {
            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            var declarations = new StringBuilder();
            var assignments = new StringBuilder();
            var predicates = new StringBuilder();

            // Spells @white as NCHAR calls from each character's code, e.g.
            // NCHAR(0x9)+NCHAR(0x20)+..., then drops the final plus sign.
            declarations.Append("DECLARE @white nvarchar(100); SET @white = ");
            foreach (var code in WhitespaceCharacters) {
                declarations.Append("NCHAR(0x" + ((short)code).ToString("x", CultureInfo.InvariantCulture) + ")+");
            }
            declarations.Length -= 1;
            declarations.AppendLine(";");
            declarations.AppendLine("DECLARE @pattern nvarchar(100);");
            // Matches the first character not in @white, so PATINDEX gives its 1-based position,
            // or 0 when the value is empty or all white space.
            declarations.AppendLine("SET @pattern = N'%[^' + @white + ']%' COLLATE Latin1_General_BIN2;");

            if (columns == null) {
                return;
            }

            // Advanced by hand so separators go only between columns, never after the last.
            var columnEnumerator = columns.GetEnumerator();
            if (!columnEnumerator.MoveNext()) {
                return;
            }

            while (true) {

                // For N'  ab ' the pattern finds position 3, and in the reversed value position 2;
                // the length is 5 - 2 - 1 = 2, giving SUBSTRING(value, 3, 2) = N'ab'. Appending
                // N'' makes DATALENGTH count nvarchar bytes, halved to characters, including
                // trailing spaces that LEN would drop.
                assignments.Append(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} = SUBSTRING(\r\n" +
                            "\t\t{0}, \r\n" +
                            "\t\tPATINDEX(@pattern, {0}) /* First non-whitespace character */,\r\n" +
                            "\t\tCASE WHEN PATINDEX(@pattern, {0}) = 0\r\n" +
                            "\t\t\tTHEN 0 /* First non-whitespace character was not found, return zero-length string */\r\n" +
                            "\t\t\tELSE (DATALENGTH({0} + N'') / 2) /* character count */\r\n" +
                            "\t\t\t\t- (PATINDEX(@pattern, {0}) - 1) /* number of leading non-whitespace characters */\r\n" +
                            "\t\t\t\t- (PATINDEX(@pattern, REVERSE({0})) - 1) /* number of trailing non-whitespace characters */\r\n" +
                            "\t\t\tEND)",
                        QuoteName(columnEnumerator.Current)));

                // Each column adds a test that it has leading or trailing white space; the tests
                // are joined with OR.
                predicates.AppendLine("NOT (" + NoWhitespacePredicate(QuoteName(columnEnumerator.Current), false, false, "@white") + ")");

                if (!columnEnumerator.MoveNext()) {
                    break;
                }
                assignments.Append("\r\n\t, ");
                predicates.AppendLine("OR");

            }
            command.Parameters.Clear();
            // {4}, the variable declarations, goes first so the UPDATE can use @white and
            // @pattern.
            command.CommandText = string.Format(
                CultureInfo.InvariantCulture,
                "-- Trim leading and trailing whitespace\r\n{4}\r\n" +
                "UPDATE \r\n" +
                "\t{0}.{1}\r\n" +
                "SET\r\n" +
                "\t{2}\r\n" +
                "WHERE\r\n" +
                "\t{3}",
                QuoteName(schema),
                QuoteName(table),
                assignments,
                predicates,
                declarations);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Each false flag forbids white space on that side of the column, as in AddConstraints.
        /// </summary>
        public static void AddConstraint(DbCommand command, string schema, string table, string column, bool allowLeading, bool allowTrailing) {
            AddConstraint(command, new ColumnInfo { Schema = schema, Table = table, Column = column }, allowLeading, allowTrailing);
        }

        /// <summary>
        /// {0} to {3} are the bracketed schema, table, constraint name and predicate; {4} to {6}
        /// are the same names with quotes doubled for string literals; {7} is the capitalised side
        /// phrase, used in the MS_Description text attached to the constraint.
        /// </summary>
        const string WhitespaceCheckConstraintText =
            "ALTER TABLE \r\n" +
            "\t{0}.{1} \r\n" +
            "WITH CHECK ADD \r\n" +
            "\tCONSTRAINT {2} \r\n" +
            "\tCHECK ({3});\r\n" +
            "\t\r\n" +
            "EXECUTE sp_addextendedproperty 'MS_Description', \r\n" +
            "\t'{7} whitespace is not allowed.', \r\n" +
            "\t'user', '{4}', \r\n" +
            "\t'table', '{5}', \r\n" +
            "\t'constraint', '{6}';";

        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        static void AddConstraint(DbCommand command, ColumnInfo columnInfo, bool allowLeading, bool allowTrailing) {
            // With allowLeading true and allowTrailing false, the check holds only the trailing
            // test and the description reads "Trailing whitespace is not allowed."
            if (!allowLeading || !allowTrailing) {
                var check = NoWhitespacePredicate(QuoteName(columnInfo.Column), allowLeading, allowTrailing, WhitespaceCharactersAsStringLiteral);
                var human = LeadingAndTrailing(!allowLeading, !allowTrailing);
                human = char.ToUpperInvariant(human[0]) + human.Substring(1);
                command.Parameters.Clear();
                // For table Person and column Name this gives CK_Person__Name$whitespace; the
                // schema is not part of the name.
                var name = string.Format(CultureInfo.InvariantCulture, "CK_{0}__{1}$whitespace", columnInfo.Table, columnInfo.Column);
                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture,
                    WhitespaceCheckConstraintText,
                    QuoteName(columnInfo.Schema),
                    QuoteName(columnInfo.Table),
                    QuoteName(name),
                    check,
                    columnInfo.Schema.Replace("'", "''"),
                    columnInfo.Table.Replace("'", "''"),
                    name.Replace("'", "''"),
                    human);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// FullName is the unquoted schema.table.column form used both as the exclusion key and in
        /// messages.
        /// </summary>
        class ColumnInfo {
            public string Schema { get; set; }

            public string Table { get; set; }

            public string Column { get; set; }

            public string FullName {
                get {
                    return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Schema, Table, Column);
                }
            }
        }

    }

    /// <summary>
    /// Per-column override for AddConstraints, matched by FullyQualifiedColumnName against the
    /// unquoted schema.table.column name.
    /// </summary>
    public class WhiteSpaceExclusion {
        public WhiteSpaceExclusion(string fullyQualifiedColumnName, WhiteSpaceOptions leading, WhiteSpaceOptions trailing) {
            FullyQualifiedColumnName = fullyQualifiedColumnName;
            Leading = leading;
            Trailing = trailing;
            // An invalid combination on either side throws, so no exclusion holding one is ever
            // returned.
            ValidateWhiteSpaceOptions(leading);
            ValidateWhiteSpaceOptions(trailing);
        }

        public string FullyQualifiedColumnName { get; private set; }

        public WhiteSpaceOptions Leading { get; private set; }

        public WhiteSpaceOptions Trailing { get; private set; }

        /// <summary>
        /// Rejects Allow with Warn and Allow with AllowOnAllIfExistsOnAny; Warn with
        /// AllowOnAllIfExistsOnAny, None or any single flag passes.
        /// </summary>
        static void ValidateWhiteSpaceOptions(WhiteSpaceOptions options) {
            var allow = (options & WhiteSpaceOptions.Allow) != 0;
            var allowOnAllIfAnyExceptions = (options & WhiteSpaceOptions.AllowOnAllIfExistsOnAny) != 0;
            if ((options & WhiteSpaceOptions.Warn) != 0 && allow) {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} and {1} cannot be combined.",
                        WhiteSpaceOptions.Allow,
                        WhiteSpaceOptions.Warn));
            }
            if (allow && allowOnAllIfAnyExceptions) {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} and {1} cannot be combined.",
                        WhiteSpaceOptions.Allow,
                        WhiteSpaceOptions.AllowOnAllIfExistsOnAny));
            }
        }
    }
}
