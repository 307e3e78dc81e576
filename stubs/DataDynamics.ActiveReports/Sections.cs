// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace DataDynamics.ActiveReports
{
    /// <summary>A band of a report: its controls are printed once per occurrence of the section.</summary>
    public abstract class Section
    {
        protected Section(SectionType type) { Type = type; Name = type.ToString(); Controls = new ControlCollection(this); }
        public SectionType Type { get; }
        public string Name { get; set; }
        public ControlCollection Controls { get; }
        public float Height { get; set; } = 0.25f;
        public bool Visible { get; set; } = true;
        public Color BackColor { get; set; } = Color.Transparent;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }
        public NewPage NewPage { get; set; }
        internal ActiveReport Report { get; set; }
        public event EventHandler Format;
        public event EventHandler BeforePrint;
        public event EventHandler AfterPrint;
        internal void OnFormat() => Format?.Invoke(this, EventArgs.Empty);
        internal void OnBeforePrint() => BeforePrint?.Invoke(this, EventArgs.Empty);
        internal void OnAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);
        /// <summary>Adds a bookmark (table of contents entry) for the page being printed.</summary>
        public void AddBookmark(string label) => Report?.AddBookmark(label);
        public override string ToString() => Name;

        internal static Section Create(SectionType type)
        {
            switch (type)
            {
                case SectionType.ReportHeader: return new ReportHeader();
                case SectionType.PageHeader: return new PageHeader();
                case SectionType.GroupHeader: return new GroupHeader();
                case SectionType.GroupFooter: return new GroupFooter();
                case SectionType.PageFooter: return new PageFooter();
                case SectionType.ReportFooter: return new ReportFooter();
                default: return new Detail();
            }
        }
    }

    public class Detail : Section
    {
        public Detail() : base(SectionType.Detail) { }
        public int ColumnCount { get; set; } = 1;
        public ColumnDirection ColumnDirection { get; set; }
        public float ColumnSpacing { get; set; }
    }

    public class GroupHeader : Section
    {
        public GroupHeader() : base(SectionType.GroupHeader) { }
        /// <summary>The field whose change of value starts a new group.</summary>
        public string DataField { get; set; }
        public RepeatStyle RepeatStyle { get; set; }
    }

    public class GroupFooter : Section
    {
        public GroupFooter() : base(SectionType.GroupFooter) { }
        public bool PrintAtBottom { get; set; }
    }

    public class PageHeader : Section { public PageHeader() : base(SectionType.PageHeader) { } }
    public class PageFooter : Section { public PageFooter() : base(SectionType.PageFooter) { } }
    public class ReportHeader : Section { public ReportHeader() : base(SectionType.ReportHeader) { } }

    public class ReportFooter : Section
    {
        public ReportFooter() : base(SectionType.ReportFooter) { }
        public bool PrintAtBottom { get; set; }
    }

    /// <summary>The sections of a report, in print order.</summary>
    public class SectionCollection : IEnumerable
    {
        private readonly List<Section> _list = new List<Section>();
        private readonly ActiveReport _report;
        internal SectionCollection(ActiveReport report) { _report = report; }
        public int Count => _list.Count;
        public Section this[int index] => _list[index];
        public Section this[string name] => _list.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        public Section Add(SectionType type, string name)
        {
            var s = Section.Create(type);
            s.Name = name;
            int index = _list.Count;
            // Headers go before the detail, footers after it, each pair nested around the inner ones.
            int detail = _list.FindIndex(x => x.Type == SectionType.Detail);
            if (type == SectionType.ReportHeader) index = 0;
            else if (type == SectionType.PageHeader) index = _list.FindIndex(x => x.Type == SectionType.ReportHeader) + 1;
            else if (type == SectionType.GroupHeader && detail >= 0) index = detail;
            else if (type == SectionType.GroupFooter && detail >= 0) index = detail + 1;
            else if (type == SectionType.Detail) { int f = _list.FindIndex(x => x.Type == SectionType.GroupFooter || x.Type == SectionType.PageFooter || x.Type == SectionType.ReportFooter); index = f < 0 ? _list.Count : f; }
            else if (type == SectionType.PageFooter) { int f = _list.FindIndex(x => x.Type == SectionType.ReportFooter); index = f < 0 ? _list.Count : f; }
            Insert(index, s);
            return s;
        }
        public void Insert(int index, Section section) { section.Report = _report; _list.Insert(index, section); }
        public Section Insert(int index, SectionType type, string name) { var s = Section.Create(type); s.Name = name; Insert(index, s); return s; }
        /// <summary>Adds a group header and footer pair around the detail (inside the existing groups).</summary>
        public void InsertGroupHF()
        {
            int n = 1;
            while (this["GroupHeader" + n] != null || this["GroupFooter" + n] != null) n++;
            Add(SectionType.GroupHeader, "GroupHeader" + n);
            Add(SectionType.GroupFooter, "GroupFooter" + n);
        }
        public void Remove(Section section) { if (_list.Remove(section)) section.Report = null; }
        internal void Clear() { foreach (var s in _list) s.Report = null; _list.Clear(); }
        public int IndexOf(Section section) => _list.IndexOf(section);
        public IEnumerator GetEnumerator() => _list.ToArray().GetEnumerator();
        internal List<Section> List => _list;
    }

    /// <summary>The controls of a section, in drawing order.</summary>
    public class ControlCollection : IEnumerable
    {
        private readonly List<ARControl> _list = new List<ARControl>();
        private readonly Section _owner;
        internal ControlCollection(Section owner) { _owner = owner; }
        public int Count => _list.Count;
        public ARControl this[int index] => _list[index];
        public ARControl this[string name] => _list.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public int Add(ARControl control) { Insert(_list.Count, control); return _list.Count - 1; }
        public void AddRange(ARControl[] controls) { foreach (var c in controls) Add(c); }
        internal void Insert(int index, ARControl control)
        {
            if (control.Parent is Section old && old != _owner) old.Controls.Remove(control);
            control.Parent = _owner;
            _list.Insert(Math.Min(index, _list.Count), control);
        }
        public void Remove(ARControl control) { if (_list.Remove(control)) control.Parent = null; }
        public void Clear() { foreach (var c in _list) c.Parent = null; _list.Clear(); }
        public void CopyTo(ARControl[] array, int index) => _list.CopyTo(array, index);
        public IEnumerator GetEnumerator() => _list.ToArray().GetEnumerator();
    }
}
