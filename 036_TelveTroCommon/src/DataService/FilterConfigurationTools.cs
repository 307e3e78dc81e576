/*
 * Adds rows to a typed FilterConfigurationDataSet, always the data set that owns the row passed
 * in. AddFilterBase defines a filter field: one line-type row, optional range-type rows under it,
 * and a base-type row tying it to a filter type and a column. The AddFilterLine variants then
 * record one use of such a base type within a filter. That use is a line row holding from/to
 * values or a subfilter reference, plus one select row per selected value, each pointing back at
 * the new line.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataService
{
    internal static class FilterConfigurationTools
    {
        public static FilterConfigurationDataSet.FilterBaseTypeRow AddFilterBase(
            FilterConfigurationDataSet.FilterTypeRow filterTypeRow, string description, string lookupListName,
            string lookupValueMember, string filterColumn, KeyValuePair<string, string>[] filterRangeDescriptionLookupDisplayMemberPairs)
        {
            // The data set is reached through the filter type row, so that row must belong to a
            // table of a FilterConfigurationDataSet; otherwise the cast throws.
            FilterConfigurationDataSet filterConfiguration = (FilterConfigurationDataSet)filterTypeRow.Table.DataSet;

            FilterConfigurationDataSet.FilterLineTypeRow filterLineTypeRow = filterConfiguration.FilterLineType.NewFilterLineTypeRow();
            filterLineTypeRow.Description = description;
            filterLineTypeRow.LookupListName = lookupListName;
            filterLineTypeRow.LookupValueMember = lookupValueMember;
            // A new line type carries no subfilter type.
            filterLineTypeRow.SetSubfilterFilterTypeIDNull();

            // The line type row is added first, so the range and base rows below can be given it
            // as their parent row.
            filterConfiguration.FilterLineType.Rows.Add(filterLineTypeRow);

            // A null array adds no range rows; each pair adds one, with its key as the description
            // and its value as the lookup display member.
            if (filterRangeDescriptionLookupDisplayMemberPairs != null)
            {
                foreach (KeyValuePair<string, string> pair in filterRangeDescriptionLookupDisplayMemberPairs)
                {
                    FilterConfigurationDataSet.FilterRangeTypeRow filterRangeTypeRow = filterConfiguration.FilterRangeType.NewFilterRangeTypeRow();
                    filterRangeTypeRow.FilterLineTypeRow = filterLineTypeRow;
                    filterRangeTypeRow.Description = pair.Key;
                    filterRangeTypeRow.LookupDisplayMember = pair.Value;

                    filterConfiguration.FilterRangeType.Rows.Add(filterRangeTypeRow);
                }
            }

            FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow = filterConfiguration.FilterBaseType.NewFilterBaseTypeRow();
            filterBaseTypeRow.FilterTypeRow = filterTypeRow;
            filterBaseTypeRow.FilterLineTypeRow = filterLineTypeRow;
            // The base type reuses the line type's description.
            filterBaseTypeRow.Description = description;
            filterBaseTypeRow.FilterColumn = filterColumn;

            filterConfiguration.FilterBaseType.Rows.Add(filterBaseTypeRow);

            return filterBaseTypeRow;
        }

        public static FilterConfigurationDataSet.FilterLineRow AddFilterLineSingle(
            FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string value)
        {
            // A single value goes in FromValue, with an empty ToValue and no range type.
            return AddFilterLine(filterRow, filterBaseTypeRow, null, value, "", null, null);
        }

        public static FilterConfigurationDataSet.FilterLineRow AddFilterLineRange(
            FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow,
            FilterConfigurationDataSet.FilterRangeTypeRow filterRangeTypeRow, string fromValue, string toValue)
        {
            return AddFilterLine(filterRow, filterBaseTypeRow, filterRangeTypeRow, fromValue, toValue, null, null);
        }

        public static FilterConfigurationDataSet.FilterLineRow AddFilterLineSubfilter(
            FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow,
            FilterConfigurationDataSet.FilterRow subfilterRow)
        {
            return AddFilterLine(filterRow, filterBaseTypeRow, null, "", "", subfilterRow, null);
        }

        public static FilterConfigurationDataSet.FilterLineRow AddFilterLineSelected(
            FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, int[] selected)
        {
            // Selected values live in separate select rows, so the from and to values are empty.
            return AddFilterLine(filterRow, filterBaseTypeRow, null, "", "", null, selected);
        }

        /// <summary>
        /// Each wrapper supplies at most one of range, subfilter or selected values, though this
        /// method accepts any mix.
        /// </summary>
        internal static FilterConfigurationDataSet.FilterLineRow AddFilterLine(
            FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow,
            FilterConfigurationDataSet.FilterRangeTypeRow filterRangeTypeRow, string fromValue, string toValue, FilterConfigurationDataSet.FilterRow subfilterRow, int[] selected)
        {
            FilterConfigurationDataSet filterConfiguration = (FilterConfigurationDataSet)filterRow.Table.DataSet;

            FilterConfigurationDataSet.FilterLineRow filterLineRow = filterConfiguration.FilterLine.NewFilterLineRow();
            // Each new row is stamped with staff ID 0 and the local current time.
            filterLineRow.UpdateStaffID = 0;
            filterLineRow.UpdateDate = DateTime.Now;
            filterLineRow.FilterID = filterRow.FilterID;
            filterLineRow.FilterBaseTypeRow = filterBaseTypeRow;
            if (filterRangeTypeRow != null)
                filterLineRow.FilterRangeTypeRow = filterRangeTypeRow;
            // A subfilter overrides the passed values, so FromValue and ToValue are always empty
            // for it.
            if (subfilterRow != null)
            {
                filterLineRow.SubfilterFilterID = subfilterRow.FilterID;
                filterLineRow.FromValue = "";
                filterLineRow.ToValue = "";
            }
            else
            {
                filterLineRow.FromValue = fromValue;
                filterLineRow.ToValue = toValue;
            }

            // FilterLineID is read for the select rows only after this add, so they receive
            // whatever ID the row holds once it is in its table.
            filterConfiguration.FilterLine.AddFilterLineRow(filterLineRow);

            if (selected != null)
            {
                // Adds one select row per entry: an empty array adds none, and repeated values add
                // repeated rows.
                foreach (int i in selected)
                {
                    FilterConfigurationDataSet.FilterSelectRow filterSelectRow = filterConfiguration.FilterSelect.NewFilterSelectRow();
                    filterSelectRow.UpdateStaffID = 0;
                    filterSelectRow.UpdateDate = DateTime.Now;
                    filterSelectRow.FilterLineID = filterLineRow.FilterLineID;
                    filterSelectRow.Selected = i;

                    filterConfiguration.FilterSelect.AddFilterSelectRow(filterSelectRow);
                }
            }

            return filterLineRow;
        }
    }
}
