// Missing from the tree: written from this program's calls (SmartCalculatorDropDown.DataFilterConvert).
using Infragistics.Win;

namespace TelveTro.Common.Controls.SmartControls
{
    /// <summary>The conversion arguments of an editor's data filter, copied so that other editors can share one converter.</summary>
    public class CommonEditorDataFilterConvertArgs
    {
        public CommonEditorDataFilterConvertArgs(EditorDataFilterConvertArgs args)
        {
            Direction = args.Direction;
            Value = args.Value;
            Context = args.Context;
            IsValid = args.IsValid;
            Handled = args.Handled;
        }

        public ConversionDirection Direction { get; private set; }
        public object Value { get; set; }
        public object Context { get; private set; }
        public bool IsValid { get; set; }
        public bool Handled { get; set; }
    }
}
