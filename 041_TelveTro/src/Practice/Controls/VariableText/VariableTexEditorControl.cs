/*
 * A user control that wraps a multiline text editor with a button docked to its right, and exposes
 * the editor through IValueControl. Value, Text, MaxLength and AcceptsReturn pass straight through
 * to the editor; ReadOnly also disables the button. The button opens InsertVariableDateForm and
 * pastes the chosen formula text at the caret. The editor's text changes are raised again as this
 * control's TextChanged.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls.Extensions;

namespace TelveTro.Practice.Controls.VariableText
{
    public partial class VariableTexEditorControl : UserControl, IValueControl
    {
        public VariableTexEditorControl()
        {
            InitializeComponent();


            // The button image is loaded only at run time, not inside the designer.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _insertVariableDateButton.Image = TelveTro.Practice.Images.Loader.LoadImage("CalendarViewNew", ResourceLoader.ImageTypes.Icon);
            }
        }

        #region IValueControl Members

        /// <summary>
        /// Handlers are attached directly to the editor's event, so the sender they receive is the
        /// editor, not this control.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add { _descriptionUltraTextEditor.ValueChanged += value; }
            remove { _descriptionUltraTextEditor.ValueChanged -= value; }
        }

        /// <summary>
        /// The IValueControl events map onto this control's own Leave and KeyUp events, not onto
        /// the editor's.
        /// </summary>
        event EventHandler IValueControl.Leave
        {
            add { Leave += value; }
            remove { Leave -= value; }
        }

        event KeyEventHandler IValueControl.KeyUp
        {
            add { KeyUp += value; }
            remove { KeyUp -= value; }
        }

        public object Value
        {
            get { return _descriptionUltraTextEditor.Value; }
            set { _descriptionUltraTextEditor.Value = value; }
        }

        public override string Text
        {
            get { return _descriptionUltraTextEditor.Text; }
            set { _descriptionUltraTextEditor.Text = value; }
        }

        public string TextForLabel { get { return Text; } }


        public bool AcceptsReturn
        {
            get { return _descriptionUltraTextEditor.AcceptsReturn; }
            set { _descriptionUltraTextEditor.AcceptsReturn = value; }
        }

   


        public bool ReadOnly
        {
            get { return _descriptionUltraTextEditor.ReadOnly; }
            set
            {
                _descriptionUltraTextEditor.ReadOnly = value;
                _insertVariableDateButton.Enabled = !value;
            }
        }



        public int MaxLength
        {
            get { return _descriptionUltraTextEditor.MaxLength; }
            set { _descriptionUltraTextEditor.MaxLength = value; }
        }

        #endregion

        private void InsertVariableDateButton_Click(Object sender, EventArgs e)
        {
            using (var form = new InsertVariableDateForm())
            {
                // Nothing is inserted if the dialog is cancelled or returns empty formula text.
                if (DialogResult.OK == form.ShowDialog(this))
                {

                    //add text to details box
                    string selectedText = form.FormulaText;
                    if (!string.IsNullOrEmpty(selectedText))
                    {
                        // Technique to insert new text at cursor.
                        // Save cursor position
                        // Change focus to the control
                        // Paste text - automatically goes to cursor position
                        // Select the text which was just pasted
                        // Deselect the control
                        var textEditorControl = _descriptionUltraTextEditor;
                        // The caret position is read before the paste, because Paste moves it.
                        int selectionStart = textEditorControl.SelectionStart;

                        this.SetClipboardData(selectedText);
                        textEditorControl.Paste();

                        textEditorControl.Select();
                        // This places the caret just after the inserted text with nothing
                        // selected: for example, a caret at 5 with 8 inserted characters ends at
                        // 13.
                        textEditorControl.Select(selectionStart + selectedText.Length, 0);
                    }
                }
            }
        }


        private void DescriptionUltraTextEditor_TextChanged(object sender, EventArgs e) {
            // Without this relay, code watching this control's TextChanged would not see edits
            // made in the editor.
            this.OnTextChanged(EventArgs.Empty);
        }

        #region ITranslate Members

        /// <summary>
        /// Sets the button's tooltip from the localized string resources.
        /// </summary>
        public void PerformTranslation()
        {
            _toolTip.SetToolTip(_insertVariableDateButton, Resources.Strings.VariableTexEditorControl_InsertVariableDateTooltip);
        }

        #endregion
    }
}
