/*
 * Declares provider contracts for the current client (optional key and identifier), the last error
 * text, the toolbars manager and a dual list control holder.
 */
namespace TelveTro.Practice.Presentation
{
	public interface ICurrentClientProvider
	{
		int? ClientKey { get; }
		string ClientId { get; }
	}

    //IErrorProvider

    public interface IErrorProvider
    {
        string GetLastError();
    }

    //IToolBarsProvider

    public interface IToolBarsProvider
    {
        Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ToolBars { get; }
    }

    public interface IDualListController
    {
        TelveTro.Practice.Controls.DualListControl Control { get; set; }
    }
}
