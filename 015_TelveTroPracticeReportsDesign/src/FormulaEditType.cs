namespace TelveTro.Practice.Reports.Design
{
    /// <summary>What the formula editor form is opened to edit.</summary>
    internal enum FormulaEditType
    {
        EditTextBox,
        EditPrintWhen,
        EditCustom,
        AddCustom,
        ChartSeries
    }
}
