// Missing from the tree: written from this program's calls.
namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    public delegate void InitializeRowPagedEventHandler(object sender, InitializeRowPagedEventArgs e);
}
