namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>Proportional widths for <c>GridColumnDescriptor.Width</c> (the usual column is 1 or 2 units).</summary>
    public static class GridColumnWidth
    {
        public const int Single = 1;
        public const int Double = 2;
        public const int Triple = 3;
    }
}
