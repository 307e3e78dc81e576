/*
 * Declares two void callback types: one takes no arguments, the other takes a grid.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public delegate void     SetFocusToActiveCell();
    public delegate void     UpdateEntryInformation(Common.Controls.Grid.CommonAccessGrid grid);
}
