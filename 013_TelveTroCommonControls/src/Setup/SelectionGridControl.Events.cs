namespace TelveTro.Common.Controls.Setup
{
    public partial class SelectionGridControl
    {
    }
}
