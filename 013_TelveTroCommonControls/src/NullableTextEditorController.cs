/*
 * Adds a clear button and a go button to a text editor, shows or hides them as the text and the
 * chosen style require, and passes button clicks to two handlers supplied by the caller. The
 * constructor picks a pair of delegates for the style, adds the buttons and subscribes to editor
 * events; the parent's Load then sets the first button state. In Persists mode a go click leaves
 * the clear button showing until the user clears. In Forgets mode only the go button exists, and a
 * click raises both handlers and then hides it.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.Properties;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Common.Controls
{
    public class NullableTextEditorController
    {
        /// <summary>
        /// Persists adds a clear button that stays after a search; Forgets adds no clear button.
        /// </summary>
        public enum NullableTextEditorControllerStyle
        {
            Persists,
            Forgets
        }

        private readonly SafeUltraTextEditor _ultraTextEditor;
        private readonly EventHandler _clearedTextButtonClick;
        private readonly EventHandler _goButtonClick;
        /// <summary>
        /// This delegate and the one below are chosen once, in the constructor, so that
        /// RefreshCurrentState and ClickVisibleButton act for the right style without checking it
        /// again.
        /// </summary>
        private readonly Action _initializeCombo;
        private readonly Action<string> _buttonClick;

        /// <summary>
        /// If parent is null, the first button state is not set until RefreshCurrentState is
        /// called.
        /// </summary>
        public NullableTextEditorController(SafeUltraTextEditor ultraTextEditor
                                            , UserControl parent
                                            , string nullText
                                            , EventHandler clearedTextButtonClick
                                            , EventHandler goButtonClick
                                            , NullableTextEditorControllerStyle style = NullableTextEditorControllerStyle.Persists)
        {
            _ultraTextEditor = ultraTextEditor;
            _clearedTextButtonClick = clearedTextButtonClick;
            _goButtonClick = goButtonClick;

            // KeyUp is subscribed for both styles, unlike the events wired in
            // ConfigureComboProperties.
            _ultraTextEditor.KeyUp += TextEditorKeyUp;

            if (parent != null)
            {
                parent.Load += ParentLoad;
            }

            if (style == NullableTextEditorControllerStyle.Persists)
            {
                _buttonClick = PersistsButtonClick;
                _initializeCombo = PersistsInitializeCombo;
            }
            else
            {
                _buttonClick = ForgetsButtonClick;
                _initializeCombo = ForgetsInitializeCombo;
            }

            ConfigureComboProperties(nullText, style);
        }

        public void RefreshCurrentState()
        {
            _initializeCombo();
        }

        /// <summary>
        /// Moves the editor back to "edited, not yet searched": the clear button is hidden and go
        /// shows only for non-empty text. For example, typing "abc" after a search swaps clear for
        /// go.
        /// </summary>
        public void UpdateAsIfTextChanged()
        {
            _ultraTextEditor.ButtonsRight[SearchTextBoxClearKey].Visible = false;
            UpdateAsIfForgetsTextChanged();
        }

        /// <summary>
        /// Clear takes priority over go. The Contains check lets this run in Forgets mode, where
        /// there is no clear button. If neither button is visible, nothing happens.
        /// </summary>
        public void ClickVisibleButton()
        {
            if (_ultraTextEditor.ButtonsRight.Contains(SearchTextBoxClearKey) && _ultraTextEditor.ButtonsRight[SearchTextBoxClearKey].Visible)
            {
                _buttonClick(SearchTextBoxClearKey);
            }
            else if (_ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible)
            {
                _buttonClick(SearchTextBoxGoKey);
            }
        }

        /// <summary>
        /// Each key is used both to create a button and to find it in ButtonsRight, so the two uses
        /// must stay the same.
        /// </summary>
        private static string SearchTextBoxClearKey => "SearchTextBoxClear";
        private static string SearchTextBoxGoKey => "SearchTextBoxGo";

        public string NullText
        {
            get => _ultraTextEditor.NullText;
            set => _ultraTextEditor.NullText = value;
        }

        private void ConfigureComboProperties(string nullText, NullableTextEditorControllerStyle style)
        {
            if (style == NullableTextEditorControllerStyle.Persists)
            {
                var searchTextBoxClear = new EditorButton(SearchTextBoxClearKey)
                {
                    Appearance = new Infragistics.Win.Appearance { BackColor = System.Drawing.Color.Transparent, Image = Resources.BigRedX },
                    ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton,
                    Key = SearchTextBoxClearKey,
                    Text = ""
                };
                _ultraTextEditor.ButtonsRight.Add(searchTextBoxClear);
            }
            var searchTextBoxGo = new EditorButton(SearchTextBoxGoKey)
            {
                Appearance = new Infragistics.Win.Appearance { BackColor = System.Drawing.Color.Transparent, Image = Resources.view },
                ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton,
                Key = SearchTextBoxGoKey,
                Text = ""
            };
            _ultraTextEditor.ButtonsRight.Add(searchTextBoxGo);

            // When the editor is empty, the null text is shown in dark gray.
            _ultraTextEditor.NullText = nullText;
            var nullTextAppearance = new Infragistics.Win.Appearance { ForeColor = System.Drawing.Color.DarkGray };
            _ultraTextEditor.NullTextAppearance = nullTextAppearance;

            // Only Persists commits state on Leave and Enter; Forgets reacts only to value changes
            // and clicks.
            if (style == NullableTextEditorControllerStyle.Persists)
            {
                _ultraTextEditor.Leave += UltraTextEditorLeave;
                _ultraTextEditor.EditorButtonClick += UltraTextEditorPersistsEditorButtonClick;
                _ultraTextEditor.KeyDown += UltraTextEditorPersistsKeyDown;
                _ultraTextEditor.ValueChanged += UltraTextEditorPersistsValueChanged;
            }
            else
            {
                _ultraTextEditor.EditorButtonClick += UltraTextEditorForgetsEditorButtonClick;
                _ultraTextEditor.ValueChanged += UltraTextEditorForgetsValueChanged;
            }
        }
        
        private void ParentLoad(object sender, EventArgs e)
        {
            _initializeCombo();
        }

        private void PersistsInitializeCombo()
        {
            UpdateClearButtonBasedOnTextValue();
        }

        private void ForgetsInitializeCombo() 
        {
            UpdateAsIfForgetsTextChanged();
        }

        /// <summary>
        /// Shows clear for non-empty text and always hides go. Because of this, leaving the editor
        /// or pressing Enter hides go even when the text was edited but never searched.
        /// </summary>
        private void UpdateClearButtonBasedOnTextValue()
        {
            _ultraTextEditor.ButtonsRight[SearchTextBoxClearKey].Visible = !string.IsNullOrEmpty(_ultraTextEditor.Text);
            _ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible = false;
        }

        private void UltraTextEditorPersistsEditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            PersistsButtonClick(e.Button.Key);
        }

        /// <summary>
        /// The controller does not empty the text itself on clear; it only hides both buttons and
        /// raises the cleared handler. A go click swaps go for clear before raising the go handler.
        /// Any other key is ignored.
        /// </summary>
        private void PersistsButtonClick(string buttonKey)
        {
            if (buttonKey == SearchTextBoxClearKey)
            {
                _ultraTextEditor.ButtonsRight[SearchTextBoxClearKey].Visible = false;
                _ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible = false;
                _clearedTextButtonClick?.Invoke(this, EventArgs.Empty);
            }
            else if (buttonKey == SearchTextBoxGoKey)
            {
                _ultraTextEditor.ButtonsRight[SearchTextBoxClearKey].Visible = true;
                _ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible = false;
                _goButtonClick?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UltraTextEditorForgetsEditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            ForgetsButtonClick(e.Button.Key);
        }

        /// <summary>
        /// The clear key throws because this mode never adds that button. A go click raises the go
        /// handler and then the cleared handler, in that order, and hides go until the text changes
        /// again.
        /// </summary>
        private void ForgetsButtonClick(string buttonKey)
        {
            if (buttonKey == SearchTextBoxClearKey)
            {
                throw new InvalidOperationException("The clear key should never be available in forgets mode");
            }
            else if (buttonKey == SearchTextBoxGoKey)
            {
                _goButtonClick?.Invoke(this, EventArgs.Empty);
                _clearedTextButtonClick?.Invoke(this, EventArgs.Empty);
                _ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible = false;
            }
        }

        /// <summary>
        /// Any change to the value, including one made in code, puts Persists back into the "not
        /// yet searched" state.
        /// </summary>
        private void UltraTextEditorPersistsValueChanged(object sender, EventArgs e)
        {
            UpdateAsIfTextChanged();
        }

        private void UltraTextEditorForgetsValueChanged(object sender, EventArgs e)
        {
            UpdateAsIfForgetsTextChanged();
        }

        private void UpdateAsIfForgetsTextChanged()
        {
            _ultraTextEditor.ButtonsRight[SearchTextBoxGoKey].Visible = !string.IsNullOrEmpty(_ultraTextEditor.Text);
        }

        private void UltraTextEditorLeave(object sender, EventArgs e)
        {
            UpdateClearButtonBasedOnTextValue();
        }

        /// <summary>
        /// KeyData must equal Enter exactly, so Shift+Enter or Ctrl+Enter does not commit the
        /// state.
        /// </summary>
        private void UltraTextEditorPersistsKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                UpdateClearButtonBasedOnTextValue();
            }
        }

        /// <summary>
        /// KeyCode ignores modifiers, so Shift+Tab also selects all. The EnterAsTab preference is
        /// read on each key up, so a change to it applies at once.
        /// </summary>
        private void TextEditorKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab || (e.KeyCode == Keys.Enter && CommonServiceManager.UserPreferenceService.EnterAsTab))
            {
                _ultraTextEditor.SelectAll();
            }
        }
    }
}
