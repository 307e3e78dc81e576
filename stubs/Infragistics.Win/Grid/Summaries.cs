// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Works out a custom summary row by row.</summary>
    public interface ICustomSummaryCalculator
    {
        void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows);
        void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row);
        object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows);
    }

    /// <summary>One summary (sum, count, ...) of a column.</summary>
    public class SummarySettings : KeyedSubObjectBase
    {
        private Appearance _app;
        public SummarySettings() { }
        public SummarySettings(string key, SummaryType type, ICustomSummaryCalculator calculator, UltraGridColumn source, SummaryPosition position, UltraGridColumn positionColumn)
        { Key = key; SummaryType = type; CustomSummaryCalculator = calculator; SourceColumn = source; SummaryPosition = position; SummaryPositionColumn = positionColumn; }
        public UltraGridBand Band { get; internal set; }
        public SummaryType SummaryType { get; set; }
        public UltraGridColumn SourceColumn { get; set; }
        public UltraGridColumn SummaryPositionColumn { get; set; }
        public SummaryPosition SummaryPosition { get; set; }
        public ICustomSummaryCalculator CustomSummaryCalculator { get; set; }
        public string DisplayFormat { get; set; }
        public string Formula { get; set; }
        /// <summary>
        /// Only stored here: neither Compute nor SummaryValuesCollection looks at it, while in the
        /// library a hidden summary is not shown.
        /// </summary>
        public bool Hidden { get; set; }
        public SummaryDisplayAreas SummaryDisplayArea { get; set; } = SummaryDisplayAreas.Default;
        public AppearanceBase Appearance { get => _app ?? (_app = new Appearance()); set => _app = value as Appearance; }
        public int Lines { get; set; } = 1;
        public string ToolTipText { get; set; }
        public int ShowCalculatingText { get; set; }
        public bool Refresh() { Band?.Layout?.Grid?.RefreshView(); return true; }

        /// <summary>The summary over the given rows (filtered-out and hidden rows left out).</summary>
        internal object Compute(RowsCollection rows)
        {
            var list = rows.Cast<UltraGridRow>().Where(r => !r.IsFilteredOut && !r.HiddenResolved).ToList();
            if (SummaryType == SummaryType.Custom && CustomSummaryCalculator != null)
            {
                CustomSummaryCalculator.BeginCustomSummary(this, rows);
                foreach (var r in list) CustomSummaryCalculator.AggregateCustomSummary(this, r);
                return CustomSummaryCalculator.EndCustomSummary(this, rows);
            }
            if (SummaryType == SummaryType.Count) return list.Count;
            var values = list.Select(r => SourceColumn == null ? null : r.GetCellValue(SourceColumn)).Where(v => v != null && v != DBNull.Value).ToList();
            decimal D(object v) { try { return Convert.ToDecimal(v); } catch { return 0m; } }
            switch (SummaryType)
            {
                case SummaryType.Sum: return values.Sum(D);
                case SummaryType.Average: return values.Count == 0 ? 0m : values.Average(D);
                case SummaryType.Minimum: return values.Count == 0 ? null : values.Min(v => (IComparable)v);
                case SummaryType.Maximum: return values.Count == 0 ? null : values.Max(v => (IComparable)v);
                default: return null;
            }
        }
    }

    public class SummarySettingsCollection : KeyedSubObjectsCollectionBase, IEnumerable<SummarySettings>
    {
        private readonly UltraGridBand _band;
        internal SummarySettingsCollection(UltraGridBand band) { _band = band; }
        public SummarySettings this[int index] => (SummarySettings)GetItem(index);
        public SummarySettings this[string key] => (SummarySettings)GetItem(key);
        public SummarySettings Add(string key, SummaryType type, UltraGridColumn source) => Add(key, type, null, source, SummaryPosition.UseSummaryPositionColumn, source);
        public SummarySettings Add(string key, SummaryType type, UltraGridColumn source, SummaryPosition position) => Add(key, type, null, source, position, source);
        public SummarySettings Add(SummaryType type, UltraGridColumn source) => Add(null, type, null, source, SummaryPosition.UseSummaryPositionColumn, source);
        public SummarySettings Add(SummaryType type, UltraGridColumn source, SummaryPosition position) => Add(null, type, null, source, position, source);
        public SummarySettings Add(string key, SummaryType type, ICustomSummaryCalculator calculator, UltraGridColumn source, SummaryPosition position, UltraGridColumn positionColumn)
        {
            var s = new SummarySettings(key ?? ("Summary" + Count), type, calculator, source, position, positionColumn) { Band = _band };
            InternalAdd(s); return s;
        }
        public SummarySettings Add(string key, string formula, SummaryPosition position, UltraGridColumn positionColumn)
        { var s = new SummarySettings(key, SummaryType.Formula, null, null, position, positionColumn) { Band = _band, Formula = formula }; InternalAdd(s); return s; }
        public void Remove(SummarySettings s) => InternalRemove(s);
        public void Remove(string key) { var i = IndexOf(key); if (i >= 0) List.RemoveAt(i); }
        public void Clear() => InternalClear();
        IEnumerator<SummarySettings> IEnumerable<SummarySettings>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<SummarySettings> GetEnumerator() { foreach (SummarySettings s in List.ToList()) yield return s; }
    }

    /// <summary>A computed summary of one rows collection.</summary>
    public class SummaryValue
    {
        internal SummaryValue(SummarySettings settings, RowsCollection rows) { SummarySettings = settings; Rows = rows; }
        public SummarySettings SummarySettings { get; }
        public RowsCollection Rows { get; }
        public string Key => SummarySettings.Key;
        public object Value => SummarySettings.Compute(Rows);
        public string SummaryText { get { var v = Value; return v == null ? string.Empty : SummarySettings.DisplayFormat != null ? string.Format(SummarySettings.DisplayFormat, v) : v.ToString(); } }
        public AppearanceBase Appearance => SummarySettings.Appearance;
        /// <summary>
        /// An empty body in this stub: Value is worked out again from the rows on every read,
        /// whereas in the library this call is what makes a summary value recalculate.
        /// </summary>
        public void Refresh() { }
    }

    public class SummaryValuesCollection : IEnumerable<SummaryValue>, IEnumerable
    {
        private readonly RowsCollection _rows;
        internal SummaryValuesCollection(RowsCollection rows) { _rows = rows; }
        private IEnumerable<SummaryValue> Values => _rows.Band == null ? Enumerable.Empty<SummaryValue>() : _rows.Band.Summaries.Cast<SummarySettings>().Select(s => new SummaryValue(s, _rows));
        public int Count => _rows.Band?.Summaries.Count ?? 0;
        public SummaryValue this[int index] => Values.ElementAt(index);
        public SummaryValue this[string key] => Values.FirstOrDefault(v => v.Key == key);
        public SummaryValue this[SummarySettings settings] => new SummaryValue(settings, _rows);
        public IEnumerator<SummaryValue> GetEnumerator() => Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // ---- filtering ----

    public enum FilterComparisionOperator { Equals, NotEquals, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, Like, NotLike, Match, DoesNotMatch, StartsWith, DoesNotStartWith, EndsWith, DoesNotEndWith, Contains, DoesNotContain, Custom }
    public enum FilterLogicalOperator { And, Or }

    /// <summary>One condition a row's value must meet.</summary>
    public class FilterCondition : SubObjectBase
    {
        public FilterCondition() { }
        public FilterCondition(FilterComparisionOperator op, object compareValue) { ComparisionOperator = op; CompareValue = compareValue; }
        public FilterCondition(UltraGridColumn column, FilterComparisionOperator op, object compareValue) : this(op, compareValue) { Column = column; }
        public UltraGridColumn Column { get; set; }
        public FilterComparisionOperator ComparisionOperator { get; set; }
        public object CompareValue { get; set; }
        public virtual bool MeetsCriteria(UltraGridRow row)
        {
            var v = Column == null ? null : row.GetCellValue(Column);
            var cv = CompareValue;
            string vs = v == null || v == DBNull.Value ? string.Empty : v.ToString(), cs = cv?.ToString() ?? string.Empty;
            int Cmp() { try { if (v is IComparable c && cv != null && v != DBNull.Value) return c.CompareTo(Convert.ChangeType(cv, v.GetType())); } catch { } return string.Compare(vs, cs, StringComparison.CurrentCultureIgnoreCase); }
            switch (ComparisionOperator)
            {
                case FilterComparisionOperator.Equals: return Cmp() == 0;
                case FilterComparisionOperator.NotEquals: return Cmp() != 0;
                case FilterComparisionOperator.LessThan: return Cmp() < 0;
                case FilterComparisionOperator.LessThanOrEqualTo: return Cmp() <= 0;
                case FilterComparisionOperator.GreaterThan: return Cmp() > 0;
                case FilterComparisionOperator.GreaterThanOrEqualTo: return Cmp() >= 0;
                case FilterComparisionOperator.StartsWith: return vs.StartsWith(cs, StringComparison.CurrentCultureIgnoreCase);
                case FilterComparisionOperator.DoesNotStartWith: return !vs.StartsWith(cs, StringComparison.CurrentCultureIgnoreCase);
                case FilterComparisionOperator.EndsWith: return vs.EndsWith(cs, StringComparison.CurrentCultureIgnoreCase);
                case FilterComparisionOperator.DoesNotEndWith: return !vs.EndsWith(cs, StringComparison.CurrentCultureIgnoreCase);
                case FilterComparisionOperator.Contains: return vs.IndexOf(cs, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case FilterComparisionOperator.DoesNotContain: return vs.IndexOf(cs, StringComparison.CurrentCultureIgnoreCase) < 0;
                case FilterComparisionOperator.Like: return System.Text.RegularExpressions.Regex.IsMatch(vs, "^" + System.Text.RegularExpressions.Regex.Escape(cs).Replace("\\*", ".*").Replace("\\?", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                case FilterComparisionOperator.NotLike: return !new FilterCondition(Column, FilterComparisionOperator.Like, cv).MeetsCriteria(row);
                case FilterComparisionOperator.Match: return System.Text.RegularExpressions.Regex.IsMatch(vs, cs);
                case FilterComparisionOperator.DoesNotMatch: return !System.Text.RegularExpressions.Regex.IsMatch(vs, cs);
                default: return true;
            }
        }
    }

    public class FilterConditionsCollection : IEnumerable<FilterCondition>, IEnumerable
    {
        private readonly List<FilterCondition> _list = new List<FilterCondition>();
        private readonly ColumnFilter _owner;
        internal FilterConditionsCollection(ColumnFilter owner) { _owner = owner; }
        public int Count => _list.Count;
        public FilterCondition this[int index] => _list[index];
        public FilterCondition Add(FilterComparisionOperator op, object compareValue) { var c = new FilterCondition(_owner.Column, op, compareValue); _list.Add(c); _owner.Changed(); return c; }
        public int Add(FilterCondition condition) { if (condition.Column == null) condition.Column = _owner.Column; _list.Add(condition); _owner.Changed(); return _list.Count - 1; }
        public void Remove(FilterCondition condition) { _list.Remove(condition); _owner.Changed(); }
        public void Clear() { _list.Clear(); _owner.Changed(); }
        public IEnumerator<FilterCondition> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>The filter conditions on one column.</summary>
    public class ColumnFilter : SubObjectBase
    {
        internal ColumnFilter(UltraGridColumn column) { Column = column; FilterConditions = new FilterConditionsCollection(this); }
        public UltraGridColumn Column { get; }
        public FilterConditionsCollection FilterConditions { get; }
        public FilterLogicalOperator LogicalOperator { get; set; }
        public void ClearFilterConditions() => FilterConditions.Clear();
        public bool MeetsCriteria(UltraGridRow row)
        {
            if (FilterConditions.Count == 0) return true;
            return LogicalOperator == FilterLogicalOperator.And ? FilterConditions.All(c => c.MeetsCriteria(row)) : FilterConditions.Any(c => c.MeetsCriteria(row));
        }
        internal void Changed() => Column?.Layout?.Grid?.RefreshRows(false);
    }

    public class ColumnFiltersCollection : IEnumerable<ColumnFilter>, IEnumerable
    {
        private readonly Dictionary<UltraGridColumn, ColumnFilter> _filters = new Dictionary<UltraGridColumn, ColumnFilter>();
        private readonly UltraGridBand _band;
        internal ColumnFiltersCollection(UltraGridBand band) { _band = band; }
        public ColumnFilter this[UltraGridColumn column] { get { if (!_filters.TryGetValue(column, out var f)) _filters[column] = f = new ColumnFilter(column); return f; } }
        public ColumnFilter this[string key] => this[_band.Columns[key]];
        public ColumnFilter this[int index] => this[_band.Columns[index]];
        public int Count => _band.Columns.Count;
        public FilterLogicalOperator LogicalOperator { get; set; }
        public void ClearAllFilters() { foreach (var f in _filters.Values) f.FilterConditions.Clear(); }
        internal bool MeetsCriteria(UltraGridRow row)
        {
            var active = _filters.Values.Where(f => f.FilterConditions.Count > 0).ToList();
            if (active.Count == 0) return true;
            return LogicalOperator == FilterLogicalOperator.And ? active.All(f => f.MeetsCriteria(row)) : active.Any(f => f.MeetsCriteria(row));
        }
        public IEnumerator<ColumnFilter> GetEnumerator() => _band.Columns.Cast<UltraGridColumn>().Select(c => this[c]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
