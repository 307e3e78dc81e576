/*
 * A toolbar text box that shows dark-gray placeholder text while it is empty. The
 * _isShowingNullText flag records whether the displayed text is the placeholder. Entering edit
 * mode clears the placeholder, and leaving edit mode with empty text restores it. The Text getter
 * returns empty while the placeholder is showing, so callers never read it as a value.
 */
using System;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Controls
{
    public class TextEntryTool : TextBoxTool
    {
        /// <summary>
        /// Starts as true so that assigning NullText shows the placeholder immediately.
        /// </summary>
        bool _isShowingNullText = true;
        string _nullText = string.Empty;

        public TextEntryTool(string key)
            : base(key)
        {
            AfterToolEnterEditMode += toolAfterToolEnterEditMode;
            AfterToolExitEditMode += toolAfterToolExitEditMode;
        }


        public EmbeddableTextBox EditorTextBox
        {
            // Assumes the tool's editor is an EditorWithText; any other editor type fails the
            // cast.
            get { return ((EditorWithText)Editor).TextBox; }
        }

        public string NullText
        {
            get { return _nullText; }
            set
            {
                if(_nullText != value)
                {
                    _nullText = value;
                    // A new placeholder is only displayed if the placeholder is currently showing;
                    // while user text is present, the value is just stored.
                    if(_isShowingNullText)
                        ShowNullText();
                }
            }
        }

        public new string Text
        {
            get { return _isShowingNullText ? string.Empty : base.Text; }
            set
            {
                // A whitespace-only value is treated as empty: "  " shows the placeholder, and
                // Text then returns "".
                if(string.IsNullOrWhiteSpace(value))
                    ShowNullText();
                else
                {
                    if(_isShowingNullText)
                        HideNullText();
                    // HideNullText clears the text and restores black before the real value is
                    // written.
                    base.Text = value;
                }
            }
        }

        void ShowNullText()
        {
            _isShowingNullText = true;
            base.Text = _nullText;
            SharedProps.AppearancesSmall.Appearance.ForeColor = Color.DarkGray;
        }

        void HideNullText()
        {
            _isShowingNullText = false;
            SharedProps.AppearancesSmall.Appearance.ForeColor = Color.Black;
            base.Text = string.Empty;
        }

        void toolAfterToolEnterEditMode(object sender, AfterToolEnterEditModeEventArgs args)
        {
            if(_isShowingNullText)
                HideNullText();
        }
        void toolAfterToolExitEditMode(Object sender, AfterToolExitEditModeEventArgs args)
        {
            // Because the flag is false after entering edit mode, this reads the user's actual
            // text.
            if(string.IsNullOrEmpty(Text))
                ShowNullText();
        }
    }
}
