/*
 * Tests the query-expression layer and the filter support built on it. Operator overloads on field
 * references build s-expression trees whose ToString shows their structure, and OrderedQuery keeps
 * a query apart from its ordering. The filter helpers map stored column names, judge whether a
 * filter is empty and check row ownership. Each test builds its input in memory, including typed
 * FilterConfigurationDataSet rows, with no data service behind it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using Xunit;

namespace Program.Tests.P036
{
    public class QueryExpressionTests
    {
        [Fact]
        public void AFilteredSortedQueryIsBuiltAsOneExpressionTree()
        {
            var name = new FieldReference("client_name");
            var active = new FieldReference("is_active");
            // == and & on references build tree nodes, not booleans; DropAllBut wraps the
            // restricted table and keeps only the listed columns.
            Expression restricted = new TableReference("Client").Restrict(active == true & name.Like("A%")).DropAllBut(name, active);

            var query = new OrderedQuery(restricted, Expression.Descending(name));

            Assert.Equal("(DropAllBut (Restrict #<Client> (And (= is_active #T) (Like client_name \"A%\"))) client_name is_active)",
                query.QueryExpression.ToString());
            // The ordering converts to DataView sort syntax: the column name in brackets followed
            // by DESC.
            Assert.Equal("[client_name] DESC", OrderingListElement.SequenceToDataViewSortString(query.Order));
        }

        [Fact]
        public void AndOrWithAMissingSideKeepTheOtherSideSoConditionsFoldFromNothing()
        {
            Expression condition = null;
            foreach (var field in new[] { "a", "b" })
                condition = condition & new FieldReference(field) == 1;

            Assert.Equal("(And (= a 1) (= b 1))", condition.ToString());
        }

        [Fact]
        public void SubtractingFromANegationKeepsTheNegation()
        {
            var a = new FieldReference("a");
            var b = new FieldReference("b");

            // A negation stays a node of its own inside the subtraction, while a - b - c flattens
            // into one subtraction with three operands.
            Assert.Equal("(- (- a) b)", (-a - b).ToString());
            Assert.Equal("(- a b c)", (a - b - new FieldReference("c")).ToString());
        }

        [Fact]
        public void StoredColumnNamesBecomeDataSetNamesWithIdForKey()
        {
            // Words split at underscores are capitalised and joined, and a KEY suffix becomes ID;
            // a doubled underscore collapses like a single one, so update__staff_KEY gives
            // UpdateStaffID.
            Assert.Equal("FilterLineID", FilterProvider.ConvertColumnName("filter_line_KEY"));
            Assert.Equal("UpdateStaffID", FilterProvider.ConvertColumnName("update__staff_KEY"));
            Assert.Equal("MatchAll", FilterProvider.ConvertColumnName("match_all"));
        }

        [Fact]
        public void AFilterCountsAsEmptyUntilOneOfItsLinesNamesWhatItFilters()
        {
            var data = new FilterConfigurationDataSet();
            var filter = data.Filter.NewFilterRow();
            filter.Description = "Active clients";
            filter.FilterTypeID = 1;
            data.Filter.AddFilterRow(filter);
            var line = data.FilterLine.NewFilterLineRow();
            line.FilterID = filter.FilterID;
            data.FilterLine.AddFilterLineRow(line);

            // A null row counts as empty, and so does a filter whose only line has no
            // FilterBaseTypeID yet.
            Assert.True(FilterTools.IsFilterEmpty(null));
            Assert.True(FilterTools.IsFilterEmpty(filter));
            line.FilterBaseTypeID = 7;
            Assert.False(FilterTools.IsFilterEmpty(filter));
        }

        [Fact]
        public void AppliedFilterRowsMustComeFromTheDataSetTheyArePassedWith()
        {
            var data = new FilterConfigurationDataSet();
            var other = new FilterConfigurationDataSet();
            var foreignRow = other.Filter.NewFilterRow();
            foreignRow.FilterTypeID = 1;
            other.Filter.AddFilterRow(foreignRow);

            // The row belongs to a different DataSet, so the constructor rejects it and names that
            // parameter.
            var error = Assert.Throws<ArgumentException>(() => new ApplyFilterEventArgs(data, foreignRow, null, null, null, default(SearchStringOptions), null));
            Assert.Equal("filterFilterRow", error.ParamName);
        }

        [Fact]
        public void ColumnDescriptorsAreLookedUpByNameAndANameMayNotRepeat()
        {
            var key = FilterEntity.FilterKeyColumnDescriptor;
            Assert.Same(key, FilterEntity.Instance.ColumnDescriptors["filter_KEY"]);
            // Passing the same descriptor twice repeats its name and is refused.
            Assert.Throws<ArgumentException>(() => new DataColumnDescriptorCollection(key, key));
        }

        [Fact]
        public void AnOrderingElementMustBeAnOrderSymbolFollowedByOneExpression()
        {
            // A list holding only the Descending symbol has no expression after it.
            Assert.Throws<ArgumentException>(() => new OrderingListElement(TelveTro.Common.Collections.SingleList.Make(Symbols.Descending)));
            // Reverse turns an ascending element into a descending one.
            Assert.False(Expression.Ascending(new FieldReference("x")).Reverse().IsAscending);
        }
    }
}
