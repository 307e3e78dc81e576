/*
 * Names the four workspaces an action view can place content in.
 */
namespace TelveTro.Common.Model.ActionView
{
    public enum WorkspaceType
    {
        Top,
        Detail,
        Bottom,
        ItemDetail
    }
}
