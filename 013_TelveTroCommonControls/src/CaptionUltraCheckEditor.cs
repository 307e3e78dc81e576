// Missing from the tree: written from this program's calls.
using System.ComponentModel;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls
{
    /// <summary>A check box whose caption may hold glossary tokens.</summary>
    public class CaptionUltraCheckEditor : Infragistics.Win.UltraWinEditors.UltraCheckEditor, ITranslator
    {
        private string _caption;
        private bool _addColon;

        public CaptionUltraCheckEditor()
        {
            CaptionText.Follow(this, this);
        }

        /// <summary>True shows a colon after the caption.</summary>
        [DefaultValue(false)]
        public bool AddColon
        {
            get { return _addColon; }
            set { _addColon = value; PerformTranslation(); }
        }

        /// <summary>Set with the caption (glossary tokens allowed); read back as shown.</summary>
        public override string Text
        {
            get { return base.Text; }
            set { _caption = value; PerformTranslation(); }
        }

        public void PerformTranslation()
        {
            base.Text = CaptionText.Translate(_caption, _addColon);
        }
    }
}
