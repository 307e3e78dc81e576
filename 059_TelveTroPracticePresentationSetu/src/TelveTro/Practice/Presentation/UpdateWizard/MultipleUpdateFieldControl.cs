// Missing project class, written from its callers (MultipleUpdateControl, the edit-multiple presenters,
// DefaultInvoiceReferenceNumberForm/Presenter, 063 EditMultipleInvoicePresenter): one row of a multiple
// update, a field list, the edit control of the chosen field (FieldItem.GetEditControl) and add/remove buttons.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    public class MultipleUpdateFieldControl : UserControl, ITranslator
    {
        private readonly ComboBox _fieldsComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 180 };
        private readonly Panel _editPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(4, 0, 4, 0) };
        private readonly Button _addButton = new Button { Dock = DockStyle.Right, Width = 24, Text = "+" };
        private readonly Button _removeButton = new Button { Dock = DockStyle.Right, Width = 24, Text = "-" };
        private readonly ToolTip _toolTip = new ToolTip();
        private Control _editControl;
        private FieldItem _currentFieldItem;

        public MultipleUpdateFieldControl()
        {
            Height = 24;
            Controls.Add(_editPanel);
            Controls.Add(_fieldsComboBox);
            Controls.Add(_addButton);
            Controls.Add(_removeButton);
            _fieldsComboBox.SelectedIndexChanged += (s, e) =>
            {
                // The item selected before this change stays readable while handlers run.
                PreviousFieldItem = _currentFieldItem;
                _currentFieldItem = _fieldsComboBox.SelectedItem as FieldItem;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            _addButton.Click += (s, e) => AddField?.Invoke(this, EventArgs.Empty);
            _removeButton.Click += (s, e) => RemoveField?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler SelectionChanged;
        public event EventHandler AddField;
        public event EventHandler RemoveField;
        public event CancelEventHandler EditControlValidating;

        public ComboBox FieldsComboBox => _fieldsComboBox;

        /// <summary>The field item selected before the current one, or null.</summary>
        public FieldItem PreviousFieldItem { get; private set; }

        /// <summary>The column name the edited value is stored under.</summary>
        public string ValueKeyName { get; set; }

        /// <summary>The edit control of the selected field; setting it replaces (and disposes) the previous one.</summary>
        public Control EditControl
        {
            get => _editControl;
            set
            {
                if (_editControl == value) return;
                if (_editControl != null)
                {
                    _editControl.Validating -= OnEditControlValidating;
                    _editPanel.Controls.Remove(_editControl);
                    _editControl.Dispose();
                }
                _editControl = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    value.Validating += OnEditControlValidating;
                    _editPanel.Controls.Add(value);
                }
            }
        }

        public bool AddButtonEnabled
        {
            get => _addButton.Enabled;
            set => _addButton.Enabled = value;
        }

        public bool RemoveButtonEnabled
        {
            get => _removeButton.Enabled;
            set => _removeButton.Enabled = value;
        }

        /// <summary>Adds the edited value(s) under their column names; false when the control holds no usable value.</summary>
        public bool FillValues(Hashtable values)
        {
            switch (_editControl)
            {
                case IMultiEditControl multiEdit:
                    return multiEdit.SaveValues(values);
                case IValueControl valueControl when !string.IsNullOrEmpty(ValueKeyName):
                    values[ValueKeyName] = valueControl.Value;
                    return true;
                default:
                    return false;
            }
        }

        public void PerformTranslation()
        {
            _toolTip.SetToolTip(_addButton, Strings.MultipleUpdateFieldControl_AddNewFieldControlButton);
            _toolTip.SetToolTip(_removeButton, Strings.MultipleUpdateFieldControl_RemoveFieldControlButton);
            (_editControl as ITranslator)?.PerformTranslation();
        }

        /// <summary>Entering any part of the row counts as the row getting focus (the parent refreshes its field list then).</summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            OnGotFocus(e);
        }

        private void OnEditControlValidating(object sender, CancelEventArgs e) => EditControlValidating?.Invoke(this, e);

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
