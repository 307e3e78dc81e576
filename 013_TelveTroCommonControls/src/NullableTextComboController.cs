// Missing from the tree: written from this program's calls (the filter controls), after NullableTextEditorController.
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Gives a combo grey placeholder text while nothing is chosen; with clearing allowed, Delete or
    /// Escape on the combo clears the choice through the caller's handler.
    /// </summary>
    public class NullableTextComboController : IDisposable
    {
        private readonly UltraCombo _combo;
        private readonly Control _parent;
        private readonly bool _allowClear;
        private readonly EventHandler _clearedTextButtonClick;

        public NullableTextComboController(UltraCombo combo, Control parent, string nullText, bool allowClear, EventHandler clearedTextButtonClick)
        {
            _combo = combo;
            _parent = parent;
            _allowClear = allowClear;
            _clearedTextButtonClick = clearedTextButtonClick;
            _combo.NullText = nullText;
            _combo.KeyUp += ComboKeyUp;
            var userControl = parent as UserControl;
            if (userControl != null) userControl.Load += ParentLoad;
        }

        public string NullText
        {
            get { return _combo.NullText; }
            set { _combo.NullText = value; }
        }

        /// <summary>Shows the placeholder again when the combo has no text.</summary>
        public void RefreshCurrentState()
        {
            if (String.IsNullOrEmpty(_combo.Text)) _combo.Invalidate();
        }

        private void ParentLoad(object sender, EventArgs e)
        {
            RefreshCurrentState();
        }

        private void ComboKeyUp(object sender, KeyEventArgs e)
        {
            if (!_allowClear || (e.KeyCode != Keys.Delete && e.KeyCode != Keys.Escape) || String.IsNullOrEmpty(_combo.Text)) return;
            if (_clearedTextButtonClick != null) _clearedTextButtonClick(_combo, EventArgs.Empty);
            else _combo.Text = String.Empty;
            RefreshCurrentState();
        }

        public void Dispose()
        {
            _combo.KeyUp -= ComboKeyUp;
            var userControl = _parent as UserControl;
            if (userControl != null) userControl.Load -= ParentLoad;
        }
    }
}
