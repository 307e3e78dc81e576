/*
 * Represents one header, detail or footer band of a group node, holding a field collection plus a
 * built-in text-area field bound to free_text. Document, data row and height bookkeeping all come
 * through the group node, so a section with no node has no document or row and an index of -1.
 * Visibility and text-area mode are cached in nullable fields that are read lazily from the row
 * and written back when set. Initialize applies print-when suppression and default text before
 * display. Clone copies layout and fields but not the node, errors or cached state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentSection : DocumentControlBase
    {
        private DocumentGroupNode _groupNode;
        private Color _backColor;
        private readonly DocumentFieldCollection _fields = new DocumentFieldCollection();
        /// <summary>
        /// A null value means the text-area state hasn't been read from the row yet.
        /// </summary>
        private bool? _isTextArea;
        private DocumentSectionType _type;
        private readonly DocumentField _textAreaField = new DocumentField();
        /// <summary>
        /// A null value means not yet read. It stays null when there is no row or the suppress
        /// column is DBNull, and a null value reads as visible.
        /// </summary>
        private bool? _visible;
        private bool _hasErrors;
        private const string TextAreaFieldName = "TextAreaField_7D43AE34_9CAD_44f4_8BCE_41711030F193";

        public DocumentSection(DocumentSectionType type)
            : this()
        {
            _type = type;
        }

        /// <summary>
        /// Prepares the text-area field bound to free_text; it joins Fields only when IsTextArea is
        /// set to true.
        /// </summary>
        public DocumentSection()
        {
            _textAreaField.Name = TextAreaFieldName;
            _textAreaField.Section = this;
            _textAreaField.TabStop = true;
            _textAreaField.Font = new Font(@"Arial", 10);
            _textAreaField.BackColor = Color.White;
            _textAreaField.ColumnName = "free_text";
            _textAreaField.DataType = DocumentFieldDataType.Text;
        }

        public override IDocument Document
        {
            // A section detached from any node reports no document.
            get { return _groupNode == null ? null : _groupNode.Document; }
        }
        public DocumentGroupNode GroupNode
        {
            get { return _groupNode; }
            set { _groupNode = value; }
        }

        public DocumentFieldCollection Fields
        {
            get { return _fields; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public string BackColorSettings
        {
            get { return GetBackColorSettings(); }
            set { SetBackColorSettings(value); }
        }
        public DataRow Row
        {
            get { return _groupNode == null ? null : _groupNode.Row; }
        }

        /// <summary>
        /// Excluded from XML serialization; on first read the value comes from whether the row's
        /// free_text is non-empty.
        /// </summary>
        [XmlIgnore]
        public bool IsTextArea
        {
            get { return GetIsTextAreaValue(); }
            set { SetIsTextAreaValue(value); }
        }

        public DocumentField TextAreaField
        {
            get { return _textAreaField; }
        }

        public DocumentSectionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Excluded from XML serialization; the value is backed by the row's suppress column for
        /// this section type.
        /// </summary>
        [XmlIgnore]
        public virtual bool Visible
        {
            get { return GetVisibleValue(); }
            set { SetVisibleValue(value); }
        }

        [XmlIgnore]
        public bool HasErrors
        {
            get { return _hasErrors; }
            set { SetHasErrors(value); }
        }

        /// <summary>
        /// Text-area sections and hidden sections are never validated.
        /// </summary>
        public bool CanBeValidated
        {
            get { return GetCanBeValidated(); }
        }
		
        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        /// <summary>
        /// Does nothing without a node, row and table. Suppression applies only when all three
        /// optional arguments are supplied. Every field still unsuppressed afterwards gets its
        /// DefaultText written to a null text column, and the section is hidden with zero height
        /// only when it has fields and every one ends up suppressed.
        /// </summary>
        internal void Initialize(DataRow currentRow = null, ReportDataView nextView = null, Dictionary<string, List<DocumentField>> summaryValueSuppressedFields = null)
        {
            if (GroupNode == null || GroupNode.Row == null || GroupNode.Row.Table == null)
            {
                return;
            }

            IsTextArea = GotTextArea(GroupNode.Row);
            var suppressAllFields = currentRow != null && nextView != null && summaryValueSuppressedFields != null;

            var hideSection = suppressAllFields && Fields.Count > 0;
            var suppressAllSectionFields = false;
            // Headers and details evaluate the section's print-when on currentRow. A footer
            // follows the nextView chain to the last row of the deepest view: view A ending in r3
            // leads to view B ending in r7, which has no next view, so r7 is evaluated. A false
            // result suppresses every field.
            if (suppressAllFields && this.PrintWhen != null)
            {
                var evalDataRow = currentRow;
                if (_type == DocumentSectionType.Footer)
                {
                    while (nextView != null)
                    {
                        var rows = nextView.RowsInGroup;
                        evalDataRow = rows[rows.Count - 1];
                        nextView = nextView.GetNextViewFromCurrentRow(evalDataRow);
                    }
                }
                suppressAllSectionFields = !CustomReport.EvaluatePrintWhenValue(evalDataRow[this.PrintWhen]);
            }

            foreach (var field in Fields)
            {
                // && binds tighter than ||, so this reads: the section-wide suppression, or a
                // field print-when that is false for currentRow. Field-level print-when uses
                // currentRow even in footers.
                if (suppressAllSectionFields || suppressAllFields && field.PrintWhen != null && !CustomReport.EvaluatePrintWhenValue(currentRow[field.PrintWhen]))
                {
                    field.Suppress(summaryValueSuppressedFields);
                }

                // One field left unsuppressed is enough to keep the section shown.
                if (!field.IsSuppressed)
                {
                    hideSection = false;
                    // Only a null value in an existing column is filled, so text already in the
                    // row is never overwritten.
                    if (field.DataType == DocumentFieldDataType.Text &&
                        GroupNode.Row.Table.Columns.Contains(field.ColumnName) &&
                        GroupNode.Row.IsNull(field.ColumnName))
                    {
                        GroupNode.Row[field.ColumnName] = field.DefaultText;
                    }
                }
            }

            if (hideSection)
            {
                // Visible = false also writes true into the row's suppress column.
                ZeroHeight();
                Visible = false;
            }
        }

        /// <summary>
        /// GroupNode, HasErrors and the cached visibility and text-area state aren't copied. The
        /// clone's text-area field is sized to this section's Size, and each cloned field is
        /// pointed at the clone.
        /// </summary>
        public DocumentSection Clone()
        {
            var thisClone = new DocumentSection();
            thisClone.BackColor = BackColor;
            thisClone.Bounds = Bounds;
            thisClone.Name = Name;
            thisClone.Type = Type;
            thisClone.TextAreaField.Size = Size;
            thisClone.PrintWhen = this.PrintWhen;
            
            foreach (var field in Fields)
            {
                var thisFieldClone = field.Clone();
                thisFieldClone.Section = thisClone;
                thisClone.Fields.Add(thisFieldClone);
            }

            return thisClone;
        }

        /// <summary>
        /// Movement is done by the group node, which moves its sections together.
        /// </summary>
        public void Move(int distance)
        {
            GroupNode.MoveSections(distance);
        }

        /// <summary>
        /// Returns -1 when the section is detached or absent from Document.Sections; the tree's
        /// move and clone code rejects a -1 from a header or footer.
        /// </summary>
        public int GetIndex()
        {
            return GroupNode == null ? -1 : Document.Sections.IndexOf(this);
        }

        /// <summary>
        /// A text-area section offers only its text-area field; otherwise the first selectable
        /// field is returned, or null when there is none.
        /// </summary>
        public DocumentField GetFirstSelectableField()
        {
            if (IsTextArea)
            {
                return TextAreaField;
            }
            foreach (var field in Fields)
            {
                if (field.IsSelectable)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Name of the row column whose value decides whether the whole section prints; Clone
        /// copies it.
        /// </summary>
        internal string PrintWhen { get; set; }

        /// <summary>
        /// Height changes accumulate on the owning node and are dropped while the section is
        /// detached.
        /// </summary>
        protected override void ProcessHeightChange(float change)
        {
            if (_groupNode != null)
            {
                _groupNode.Height += change;
            }
        }

        /// <summary>
        /// Repaints only on an actual change.
        /// </summary>
        private void SetHasErrors(bool hasErrors)
        {
            if (_hasErrors != hasErrors)
            {
                _hasErrors = hasErrors;
                Invalidate();
            }
        }

        private bool GetCanBeValidated()
        {
            return !IsTextArea && Visible;
        }

        /// <summary>
        /// Section types other than Detail and Footer fall back to the header column.
        /// </summary>
        private string GetSuppressColumnName()
        {
            switch (Type)
            {
                case DocumentSectionType.Header:
                    return "suppress_header";
                case DocumentSectionType.Detail:
                    return "suppress";
                case DocumentSectionType.Footer:
                    return "suppress_footer";
                default:
                    return "suppress_header";
            }
        }

        /// <summary>
        /// The DataRow indexer throws ArgumentException when the row has no free_text column.
        /// </summary>
        private static bool GotTextArea(DataRow dataRow)
        {
            return !string.IsNullOrEmpty(InvariantCulture.ToString(dataRow["free_text"]));
        }

        private bool GetIsTextAreaValue()
        {
            // The cache is filled only once a row exists; before that the property returns false
            // and stays uncached.
            if (!_isTextArea.HasValue && Row != null)
            {
                _isTextArea = GotTextArea(Row);
            }
            return _isTextArea.GetValueOrDefault();
        }

        /// <summary>
        /// Skipped only when the cached value already equals the new one, so the first assignment
        /// always runs. Turning the text area on replaces all fields with the text-area field, and
        /// turning it off blanks free_text and removes that field. Layout fields cleared earlier
        /// are not restored. Updates are batched while a document is attached.
        /// </summary>
        private void SetIsTextAreaValue(bool isTextArea)
        {
            if (_isTextArea.HasValue && (_isTextArea == isTextArea))
            {
                return;
            }

            if (Document != null)
            {
                Document.BeginUpdate();
            }
            try
            {
                _isTextArea = isTextArea;
                if (isTextArea)
                {
                    _textAreaField.Size = Size;
                    Fields.Clear();
                    Fields.Add(_textAreaField);
                }
                else
                {
                    if (Row != null)
                    {
                        // Blanking free_text keeps later row-based reads of IsTextArea false.
                        Row["free_text"] = string.Empty;
                    }
                    Fields.Remove(_textAreaField);
                }
                _textAreaField.Visible = isTextArea;
            }
            finally 
            {
                if (Document != null)
                {
                    Document.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Reads the suppress column once, inverted: a Detail row with suppress = true gives
        /// Visible false. The cast needs a boolean column, and a DBNull value leaves the cache
        /// empty.
        /// </summary>
        private bool GetVisibleValue()
        {
            if (!_visible.HasValue && Row != null)
            {
                var suppressSection = Row[GetSuppressColumnName()];
                if (suppressSection != DBNull.Value)
                {
                    _visible = !(bool)suppressSection;
                }
            }
            return _visible ?? true;
        }

        /// <summary>
        /// Stores the value and writes its inverse to the row's suppress column so it survives a
        /// reload, then repaints; the first assignment always runs.
        /// </summary>
        private void SetVisibleValue(bool visible)
        {
            if (_visible.HasValue && (_visible == visible))
            {
                return;
            }

            _visible = visible;

            if (Row != null)
            {
                Row[GetSuppressColumnName()] = !visible;
            }

            Invalidate();
        }

        /// <summary>
        /// Round-trips BackColor through ColorConverter's invariant string form.
        /// </summary>
        private string GetBackColorSettings()
        {
            return DocumentUtility.ConvertObjectToString(
                BackColor, new ColorConverter());
        }

        private void SetBackColorSettings(string colorSettings)
        {
            BackColor = (Color)DocumentUtility.ConvertStringToObject(
                colorSettings, new ColorConverter());
        }
    }
}
