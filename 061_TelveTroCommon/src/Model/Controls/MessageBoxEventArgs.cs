/*
 * Event data for asking a view to show a message box: buttons, icon, default button, text and
 * caption describe the prompt, while DialogResult, the DialogResponse callback and
 * ActionToContinue carry the answer and the work to run once it is given.
 */
using System;

namespace TelveTro.Common.Model.Controls
{
    public class MessageBoxEventArgs : EventArgs
    {
        public CommonMessageBoxButtons Buttons
        {
            get
            {
                return _buttons;
            }
            set
            {
                _buttons = value;
            }
        }

        public CommonMessageBoxIcon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        public CommonMessageBoxDefaultButton DefaultButton
        {
            get { return _defaultButton; }
            set { _defaultButton = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Caption
        {
            get{ return _caption; }
            set{ _caption = value; }
        }

        public CommonDialogResult DialogResult
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }

        public DialogResponse DialogResponse
        {
            get { return _dialogResponse; }
            set { _dialogResponse = value; }
        }

        public Delegate ActionToContinue
        {
            get { return _actionToContinue; }
            set { _actionToContinue = value; }
        }

        /// <summary>
        /// Icon defaults to Information; the other enum fields start at their first member, so
        /// buttons default to Ok, the default button to Button1 and the result to None.
        /// </summary>
        private CommonMessageBoxIcon _icon = CommonMessageBoxIcon.Information;
        private CommonMessageBoxButtons _buttons;
        private CommonMessageBoxDefaultButton _defaultButton;
        private string _text;
        /// <summary>
        /// Caption starts as an empty string, while Text stays null until it is set.
        /// </summary>
        private string _caption = string.Empty;
        private CommonDialogResult _dialogResult;
        private DialogResponse _dialogResponse;
        private Delegate _actionToContinue;
    }
}
