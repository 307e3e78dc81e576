/*
 * Turns the current filter and search state into query Expressions. BuildRestriction ANDs an
 * optional system filter and shortcut filter with a restriction from the filter row and the search
 * text. That restriction is widened with an IN over key values that must stay visible. Search text
 * is matched against each selected search field: dates, decimals and ints are parsed with the data
 * service's format provider, binary columns never match, and other columns use exact equality or
 * an escaped LIKE pattern. ParseSelected maps a filter method or localized text to a nullable
 * boolean.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelveTro.Common.Controls.Filters;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService {
    public static class FilterTools {
        /// <summary>
        /// Holds the inputs that BuildRestriction and BuildExpression read.
        /// </summary>
        public class BuildExpressionArgs {
            [CanBeNull]
            public ApplyFilterEventArgs CurrentFilter { get; set; }
            [NotNull]
            public Expression Expression { get; set; }
            [CanBeNull]
            public Expression SystemFilter { get; set; }
            [CanBeNull]
            public Expression ShortcutFilter { get; set; }
            [NotNull]
            public FieldReference TableKeyReference { get; set; }
            [NotNull]
            public FieldReference PrimaryKeyField { get; set; }
            [CanBeNull]
            public IEnumerable<object> SavedKeyValues { get; set; }
            [CanBeNull]
            public object OnTheFlyKeyValue { get; set; }
        }

        /// <summary>
        /// The filter method is checked first; otherwise the text is compared against localized
        /// strings for selected, true and yes, or their opposites, and null is returned when
        /// nothing matches.
        /// </summary>
        public static bool? ParseSelected(FilterMethod filterMethod, string fromValue, [NotNull] CultureInfo language) {
            bool? value = null;
            if (filterMethod == FilterMethod.IsSelected) {
                value = true;
            } else if (filterMethod == FilterMethod.IsNotSelected) {
                value = false;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_IsSelectedMethod(language)) == 0) {
                value = true;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_IsNotSelectedMethod(language)) == 0) {
                value = false;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_SearchTrue(language)) == 0) {
                value = true;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_SearchFalse(language)) == 0) {
                value = false;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_SearchYes(language)) == 0) {
                value = true;
            } else if (language.CompareInfo.Compare(fromValue, DataServiceStrings.SingleFilterControl_SearchNo(language)) == 0) {
                value = false;
            }
            return value;
        }

        public static Expression BuildExpression(ICommonDataService dataService, BuildExpressionArgs buildExpressionArgs) {
            return buildExpressionArgs.Expression.Restrict(BuildRestriction(dataService, buildExpressionArgs));
        }

        public static Expression BuildRestriction(ICommonDataService dataService, BuildExpressionArgs buildExpressionArgs) {
            // SystemFilter and ShortcutFilter may be null here, so the result depends on how the
            // Expression operators treat null operands.
            Expression expression = buildExpressionArgs.SystemFilter & buildExpressionArgs.ShortcutFilter;
            if (buildExpressionArgs.CurrentFilter != null) {
                Expression filterExpression = BuildSearchFilterRestriction(dataService, buildExpressionArgs.TableKeyReference, buildExpressionArgs.CurrentFilter);
                // The must-show keys are ORed in only when a search or filter restriction exists,
                // so they widen a restriction and never add one of their own.
                if (!ReferenceEquals(filterExpression, null)) {
                    filterExpression |= BuildMustShowRestriction(buildExpressionArgs.PrimaryKeyField, buildExpressionArgs.OnTheFlyKeyValue, buildExpressionArgs.SavedKeyValues);
                }
                return expression & filterExpression;
            } else {
                return expression;
            }
        }

        [CanBeNull]
        public static Expression BuildSearchFilterRestriction([NotNull] ICommonDataService dataService, [NotNull] FieldReference tableKeyReference, [CanBeNull] ApplyFilterEventArgs currentFilter) {
            if (currentFilter == null) {
                return null;
            } else {
                // The filter row restriction and the search restriction must both hold.
                return BuildFilterRestriction(dataService, tableKeyReference, currentFilter.FilterFilterRow) &
                       BuildSearchRestriction(dataService, tableKeyReference, currentFilter);
            }
        }

        /// <summary>
        /// For an on-the-fly key of 7 and saved keys 3 and 4, this gives PrimaryKeyField IN (7, 3,
        /// 4); with no values it returns null.
        /// </summary>
        private static Expression BuildMustShowRestriction(FieldReference primaryKeyField, object onTheFlyKeyValue, IEnumerable<object> savedKeyValues) {
            var values = new List<Expression>();
            if (onTheFlyKeyValue != null) {
                values.Add(new Expression(onTheFlyKeyValue));
            }
            if (savedKeyValues != null) {
                foreach (var v in savedKeyValues) {
                    values.Add(new Expression(v));
                }
            }
            if (values.Count > 0) {
                return primaryKeyField.In(values);
            }
            return null;
        }

        public static Expression BuildSearchRestriction([NotNull] ICommonDataService dataService, [NotNull] FieldReference tableKeyReference, [CanBeNull] ApplyFilterEventArgs currentFilter) {
            if (dataService == null) {
                throw new ArgumentNullException("dataService");
            }
            if (ReferenceEquals(tableKeyReference, null)) {
                throw new ArgumentNullException("tableKeyReference");
            }
            if (currentFilter == null || string.IsNullOrEmpty(currentFilter.Search)) {
                return null;
            }

            // The search filter row's restriction is the starting point, and each selected search
            // field ORs in its own match.
            var filterExpression = BuildFilterRestriction(dataService, tableKeyReference, currentFilter.SearchFilterRow);
            foreach (var searchField in currentFilter.SelectedAdditionalSearchFields) {
                var searchExpression = CreateSearchExpression(dataService, currentFilter.Search, new FieldReference(searchField.ColumnName), searchField.Type, currentFilter.SearchOption);
                filterExpression |= searchExpression;
            }
            // An entered search that produced no condition becomes a false expression, so it
            // matches no rows.
            if (ReferenceEquals(filterExpression, null)) {
                return (Expression)false;
            }
            return filterExpression;
        }

        public static bool IsFilterEmpty([CanBeNull] TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow) {
            if (filterRow == null) {
                return true; // No filter data is the same as no filter.
            }
            if (filterRow.GetFilterLineRowsByFilterFilterLine().All(filterLineRow => filterLineRow.IsFilterBaseTypeIDNull())) {
                return true; // Despite some rows, none of them is actually filtering anything else.
            }
            return false;
        }

        private static Expression BuildFilterRestriction([NotNull] ICommonDataService dataService, [NotNull] FieldReference tableKeyReference,
            [CanBeNull] TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow) {
            if (dataService == null) {
                throw new ArgumentNullException("dataService");
            }
            if (ReferenceEquals(tableKeyReference, null)) {
                throw new ArgumentNullException("tableKeyReference");
            }
            // An empty filter adds no restriction, so null is returned.
            if (IsFilterEmpty(filterRow)) {
                return null;
            }

            // The table key must appear in the key set that FilterToExpression produces for the
            // filter row.
            return tableKeyReference.In(dataService.FilterToExpression(filterRow));
        }

        private static Expression CreateSearchExpression([NotNull] ICommonDataService dataService, string searchString, FieldReference fieldReference, Type dataType, SearchStringOptions searchStringOptions) {
            Expression filterExpression = null;
            // The format provider comes from the data service's service container and governs how
            // dates and numbers in the search text are parsed.
            IFormatProvider formatProvider = dataService.Services.GetInstance<IFormatProvider>();
            if (dataType == typeof(DateTime)) {
                DateTime searchDate;
                DateTimeStyles dateTimeStyles = DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AssumeLocal;
                // Unparsable dates, and dates outside the SQL Server range, add no condition, so
                // this field then returns null.
                if (DateTime.TryParse(searchString, formatProvider, dateTimeStyles, out searchDate) && DateTimeTools.IsDateInSqlServerDateRange(searchDate)) {
                    // A date with no time part matches the whole day, from midnight up to but not
                    // including the next midnight; a date with a time matches that instant
                    // exactly.
                    if (searchDate.TimeOfDay == TimeSpan.Zero) {
                        filterExpression = fieldReference >= searchDate & fieldReference < searchDate.AddDays(1);
                    } else {
                        filterExpression = fieldReference == searchDate;
                    }
                }
            } else if (dataType == typeof(decimal)) {
                decimal searchDecimal;
                NumberStyles numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                                            NumberStyles.AllowTrailingSign | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint |
                                            NumberStyles.AllowThousands;
                // These styles accept surrounding whitespace, a sign on either side, parentheses
                // for negatives and thousands separators, so "(5)" parses as -5.
                if (decimal.TryParse(searchString, numberStyles, formatProvider, out searchDecimal)) {
                    filterExpression = fieldReference == searchDecimal;
                }
            } else if (dataType == typeof(int)) {
                int searchInt;
                NumberStyles numberStyles = NumberStyles.Integer;
                // NumberStyles.Integer allows only whitespace and a leading sign, so text like
                // "1,000" fails and adds no condition.
                if (int.TryParse(searchString, numberStyles, formatProvider, out searchInt)) {
                    filterExpression = fieldReference == searchInt;
                }
            } else if (dataType == typeof(byte[])) {
                // A search on a binary type is a waste of time as we can't search efficiently and we can't know the string representation.
                filterExpression = false;
            } else if (searchStringOptions == SearchStringOptions.Exact) {
                // Exact matching compares strings directly, and any other column type is first
                // coerced to a string of length 4000.
                if (dataType == typeof(string)) {
                    filterExpression = fieldReference == searchString;
                } else {
                    filterExpression = fieldReference.Coerce(new CommonScalarType(typeof(string), 4000, null, true, null)) == searchString;
                }
            } else {
                // Wildcards are allowed, and are added according to the search option.
                var escapedSearchString = new System.Text.StringBuilder();
                // Every character except % is prefixed with a backslash, so the user's % stays a
                // wildcard while every other character is escaped; for example, "a_b%" becomes
                // \a\_\b%.
                foreach (var ch in searchString) {
                    if (ch == '%') {
                        escapedSearchString.Append(ch); // Do not escape *this* wildcard.
                    } else {
                        // Escape every other character.
                        escapedSearchString.AppendFormat(@"\{0}", ch);
                    }
                }
                string like;
                // EndsWith and any option not listed here put % only in front.
                switch (searchStringOptions) {
                    case SearchStringOptions.BeginsWith:
                        like = StringFormatter.Format("{0}%", escapedSearchString.ToString());
                        break;
                    case SearchStringOptions.Contains:
                        like = StringFormatter.Format("%{0}%", escapedSearchString.ToString());
                        break;
                    case SearchStringOptions.EndsWith:
                    default:
                        like = StringFormatter.Format("%{0}", escapedSearchString.ToString());
                        break;
                }
                // The escape character passed here matches the backslash prefix added above.
                filterExpression = fieldReference.Like((Expression)like, '\\');
            }
            return filterExpression;
        }
    }
}
