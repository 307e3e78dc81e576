/*
 * Modal property editor for an output format pattern string. It opens OutputFormatPatternForm with
 * the current value only when the context has a selection, and otherwise returns the value
 * unchanged.
 */
namespace TelveTro.Practice.Reports.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;

    internal class OutputFormatPatternEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
            return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object[] selections = DesignerLayout.GetSelections(context);
			if (selections != null)
            {
                // A null result from the form keeps the original value.
                string result = OutputFormatPatternForm.Show(value as string);
                if (result != null)
                {
                    return result;
                }
            }
            return value;

		}
    }
}
