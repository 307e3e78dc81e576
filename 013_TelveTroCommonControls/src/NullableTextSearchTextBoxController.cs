using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

using System;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls.Grid;


namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Provides a control bridge bewteen a grouping criterion user filter control
    /// and a textbox supporting 'nullable' string input, e.g. original value may be null, but the textbox
    /// stores an empty string.
    /// </summary>
    public class NullableTextSearchTextBoxController: IDisposable
    {
        #region Members

        private readonly UserControl _parent;
        private readonly SearchUltraTextEditor _searchTextBox;

        //the contained defines whether the control should support editor button used to clear textbox content 
        private readonly bool _supportClearButton;
        //EventHandler to invoke whe cleat textbox content editor button is clicked
        private readonly EventHandler _clearedTextButtonClick;

        private const string ClearButtonKey = "FilterComboClear";

        private bool _disposed;

        #endregion Members

        #region .ctors

        /// <summary>
        /// Construct a NullableTextSearchTextBoxController managing the specified textbox.
        /// </summary>
        /// <param name="searchTextBox">A textbox managed by the controller.</param>
        /// <param name="parent">A parent container.</param>
        /// <param name="nullText">String to display when the controlled textbox is 'empty' due to null 
        /// original string</param>
        /// <param name="supportClearButton">Whether the controller sould provide texbox clearing button</param>
        /// <param name="clearedTextButtonClick">EventHandler to invoke on clearing texbox content button click</param>
        public NullableTextSearchTextBoxController(SearchUltraTextEditor searchTextBox, UserControl parent,
            string nullText, bool supportClearButton, EventHandler clearedTextButtonClick)
        {
            _parent = parent;
            _searchTextBox = searchTextBox;

            _supportClearButton = supportClearButton;
            _clearedTextButtonClick = clearedTextButtonClick;

            // These handlers are removed again in Dispose. Disposing the textbox triggers that
            // removal.
            searchTextBox.TextChanged += SearchTextBox_TextChanged;
            parent.Load += Parent_Load;

            ConfigureComboProperties(searchTextBox, nullText);
        }

        #endregion .ctors

        #region Methods

        /// <summary>
        /// Invetroy is made automatically whrn the controlled grid is loaded. 
        /// Inventory method needs to be run again when the combo is bound to new data.
        /// </summary>
        public void RefreshCurrentState()
        {
            InitializeCombo();
        }

        #endregion Methods

        #region Eventhandling

        private void ConfigureComboProperties(SearchUltraTextEditor searchTextBox, string nullText)
        {
            var clearEditorButtonAppearance = new Infragistics.Win.Appearance
                {
                    BackColor = Color.Transparent,
                    Image = Controls.Properties.Resources.BigRedX
                };

            var clearEditorButton = new EditorButton(ClearButtonKey)
            {
                Appearance = clearEditorButtonAppearance,
                ButtonStyle = (UIElementButtonStyle)17,
                Key = ClearButtonKey
            };

            // Inserted at position 0, so it is the first of the right-hand buttons. It is added
            // even when clearing is not supported, and is then kept hidden by InitializeCombo.
            searchTextBox.ButtonsRight.Insert(0, clearEditorButton);

            searchTextBox.CharacterCasing = CharacterCasing.Normal;
            searchTextBox.DisplayStyle = EmbeddableElementDisplayStyle.Default;
            searchTextBox.NullText = nullText;
            searchTextBox.KeyDown += SearchTextBox_KeyDown;
            searchTextBox.Enter += SearchTextBox_Enter;
            searchTextBox.EditorButtonClick += SearchTextBox_EditorButtonClick;
            searchTextBox.Leave += SearchTextBox_Leave;
            searchTextBox.Disposed += SearchTextBox_Disposed;
            searchTextBox.KeyChanged += SearchTextBox_KeyChanged;
        }

        /// <summary>
        /// Unlike the other visibility updates, this one does not check _supportClearButton.
        /// </summary>
        private void SearchTextBox_KeyChanged(object sender, EventArgs e)
        {
            //turn the clear textbox button visibleness on/off (invisible when the textbox is empty
            _searchTextBox.ButtonsRight[ClearButtonKey].Visible = !string.IsNullOrEmpty(_searchTextBox.Text);
        }

        private void Parent_Load(object sender, EventArgs e)
        {
            InitializeCombo();
        }

        private void InitializeCombo()
        {
            // Runs on parent Load and on RefreshCurrentState, so text set before either point is
            // reflected in the button and the colour.
            if (_supportClearButton)
                _searchTextBox.ButtonsRight[ClearButtonKey].Visible = !string.IsNullOrEmpty(_searchTextBox.Text);
            else
                _searchTextBox.ButtonsRight[ClearButtonKey].Visible = false;
            ManageFilterCombosColor();
        }

        /// <summary>
        /// Lets the textbox's own disposal release the controller's subscriptions.
        /// </summary>
        void SearchTextBox_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Leaving an empty box turns the text grey again after Enter set it to black.
        /// </summary>
        void SearchTextBox_Leave(object sender, EventArgs e)
        {
            ManageFilterCombosColor();

            //turn the clear textbox button visibleness on/off (invisible when the textbox is empty
            if(_supportClearButton)
                _searchTextBox.ButtonsRight[ClearButtonKey].Visible = !string.IsNullOrEmpty(_searchTextBox.Text);            
        }

        /// <summary>
        /// Only the clear button is handled here. The text itself is not changed; the supplied
        /// handler, if any, receives the controller as sender.
        /// </summary>
        void SearchTextBox_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {            
            if (e.Button.Key != ClearButtonKey)
                return;

            _searchTextBox.ButtonsRight[ClearButtonKey].Visible = false;

            if (_clearedTextButtonClick != null)
                _clearedTextButtonClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Typed text shows in black while the box has focus, even if it was empty.
        /// </summary>
        private void SearchTextBox_Enter(object sender, EventArgs e)
        {
            (_searchTextBox).Appearance.ForeColor = Color.Black;
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The clear button is re-evaluated only on Return, and only when clearing is
            // supported.
            if (!_supportClearButton || e.KeyData != Keys.Return)
                return;

            //turn the clear textbox button visibleness on/off (invisible when the textbox is empty
            _searchTextBox.ButtonsRight[ClearButtonKey].Visible = !string.IsNullOrEmpty(_searchTextBox.Text);
        }

        /// <summary>
        /// An empty box is drawn in dark grey so the null text appears dimmed. Any other text is
        /// drawn in black.
        /// </summary>
        private void ManageFilterCombosColor()
        {
            if (string.IsNullOrEmpty(_searchTextBox.Text))
            {
                (_searchTextBox).Appearance.ForeColor = Color.DarkGray;
            }
            else
            {
                (_searchTextBox).Appearance.ForeColor = Color.Black;
            }
        }

        private void SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            ManageFilterCombosColor();
        }

        #endregion EventHandling

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls, such as Dispose followed by the textbox's Disposed event, do nothing
            // after the first.
            if (_disposed)
                return;

            if (disposing)
            {
                _parent.Load -= Parent_Load;
                _searchTextBox.TextChanged -= SearchTextBox_TextChanged;
                _searchTextBox.KeyDown -= SearchTextBox_KeyDown;
                _searchTextBox.Enter -= SearchTextBox_Enter;
                _searchTextBox.EditorButtonClick -= SearchTextBox_EditorButtonClick;
                _searchTextBox.Leave -= SearchTextBox_Leave;
                _searchTextBox.Disposed -= SearchTextBox_Disposed;
                _searchTextBox.KeyChanged -= SearchTextBox_KeyChanged;
            }

            _disposed = true;
        }

        #endregion IDisposable implementation
    }
}
