// Missing from the tree: written from this program's calls (the calculator editors derive from it).
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;

namespace TelveTro.Common.Controls
{
    /// <summary>The calculator drop-down's editor that selects all its text when editing starts.</summary>
    public class CalcDropDownEditorWithSelectAll : CalculatorEditor
    {
        public CalcDropDownEditorWithSelectAll(UltraCalculatorDropDown control) : base(control)
        {
            AfterEnterEditMode += (s, e) => SelectAll();
        }

        public CalcDropDownEditorWithSelectAll(EmbeddableEditorOwnerBase defaultOwner, UltraCalculatorDropDown control) : base(defaultOwner, control)
        {
            AfterEnterEditMode += (s, e) => SelectAll();
        }

        /// <summary>The calculator drop-down this editor edits.</summary>
        protected UltraCalculatorDropDown UltraCalculatorDropDown
        {
            get { return Control as UltraCalculatorDropDown; }
        }

        /// <summary>The text box that shows the editor's text.</summary>
        protected new TextBoxBase TextBox
        {
            get { return Control as TextBoxBase; }
        }

        /// <summary>Puts the keyboard focus back into the editor.</summary>
        protected void Focus()
        {
            if (Control != null) Control.Focus();
        }

        /// <summary>Called before the calculator drops down; setting cancel keeps it closed.</summary>
        protected virtual void OnBeforeDropDown(ref bool cancel)
        {
        }
    }
}
